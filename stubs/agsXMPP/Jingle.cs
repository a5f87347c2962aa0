// Stand-in for agsXMPP (not served here): the Jingle elements.
using System.Net;
using agsXMPP.protocol.client;

namespace agsXMPP.protocol.extensions.jingle;

public enum JingleAction
{
    description_info,
    transport_info,
    session_terminate,
}

public enum DescriptionMedia
{
    vnc_view,
    vnc_control,
}

public enum CandidateProtocol
{
    udp,
}

public enum CandidateType
{
    host,
    srflx,
}

public class JingleIq : IQ
{
    public JingleIq(IqType type, Jid to, Jid from) : base(type, to, from)
    {
        Add(Jingle);
    }

    public Jingle Jingle { get; } = new();
}

public class Jingle : Element
{
    public JingleAction Action { set => Set("action", value); }
    public Jid Initiator { set => Set("initiator", value); }
    public string Sid { set => Set("sid", value); }
}

public class Content : Element
{
}

public class Description : Element
{
    public DescriptionMedia Media { set => Set("media", value); }
}

public class Transport : Element
{
    public void AddCandidate(Candidate candidate) => Add(candidate);
}

public class Candidate : Element
{
    public IPAddress Ip { set => Set("ip", value); }
    public int Port { set => Set("port", value); }
    public CandidateProtocol Protocol { set => Set("protocol", value); }
    public CandidateType Type { set => Set("type", value); }
}

public class Reason : Element
{
    public Reason(string reason)
    {
        Add(reason);
    }
}
