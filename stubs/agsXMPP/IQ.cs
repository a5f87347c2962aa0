// Stand-in for agsXMPP (not served here): the iq stanza.
using System.Xml.Linq;

namespace agsXMPP.protocol.client;

public enum IqType
{
    get,
    set,
    result,
    error,
}

public class IQ : XElement
{
    public IQ(IqType type, Jid to, Jid from) : base(XName.Get("iq", "jabber:client"))
    {
        SetAttributeValue("type", type);
        SetAttributeValue("to", to);
        SetAttributeValue("from", from);
        Id = Guid.NewGuid().ToString();
    }

    public IQ(XElement stanza) : base(stanza)
    {
    }

    public string Id
    {
        get => (string)Attribute("id");
        set => SetAttributeValue("id", value);
    }

    public IqType Type => Enum.Parse<IqType>((string)Attribute("type"));
}
