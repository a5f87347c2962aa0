using System.Net;
using agsXMPP;

namespace BraraVan.Infrastructure.Models;

/// <summary>
/// A contact.
/// </summary>
public class RosterInfo
{
    public Jid Jid { get; set; }
}

/// <summary>
/// This machine's UDP endpoint, and the same as a STUN server sees it.
/// </summary>
public class StunInfo
{
    public IPEndPoint HostIPEndPoint { get; set; }
    public IPEndPoint NatIPEndPoint { get; set; }
}
