// Stand-in for agsXMPP (not served here): a plain XMPP client over TCP.
using System.Collections.Concurrent;
using System.Net.Sockets;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using agsXMPP.protocol.client;

namespace agsXMPP;

public delegate void IqCB(object sender, IQ iq, object data);

public class Jid(string jid)
{
    public string Resource { get; set; } = jid.Split('/', 2).ElementAtOrDefault(1);

    public override string ToString() => jid.Split('/')[0] + (string.IsNullOrEmpty(Resource) ? "" : "/" + Resource);
}

public class Element : XElement
{
    public Element() : base("element")
    {
        Name = XName.Get(GetType().Name.ToLower(), "urn:xmpp:jingle:1");
    }

    public void AddChild(XElement child) => Add(child);

    protected void Set(string name, object value) => SetAttributeValue(name, value is Enum ? value.ToString().Replace('_', '-') : value);
}

public class IqGrabber(XmppClientConnection connection)
{
    public void SendIq(IQ iq, IqCB callback) => connection.Send(iq, callback);
}

public class XmppClientConnection
{
    private readonly ConcurrentDictionary<string, IqCB> _callbacks = new();
    private NetworkStream _stream;
    private XmlReader _reader;

    public event IqCB OnIq;
    public string Server { get; set; }
    public string Username { get; set; }
    public string Password { get; set; }
    public string Resource { get; set; }
    public Jid MyJID { get; private set; }
    public IqGrabber IqGrabber => new(this);

    /// <summary>
    /// This stub blocks until login and binding finish and throws on a refused login, while
    /// agsXMPP's Open connects in the background and reports through events.
    /// </summary>
    public void Open()
    {
        _stream = new TcpClient(Server, 5222).GetStream();
        OpenStream();
        Send($"<auth xmlns='urn:ietf:params:xml:ns:xmpp-sasl' mechanism='PLAIN'>{Convert.ToBase64String(Encoding.UTF8.GetBytes($"\0{Username}\0{Password}"))}</auth>");
        if (Read().First().Name.LocalName != "success")
        {
            throw new IOException("login refused");
        }
        OpenStream();
        Send($"<iq type='set' id='bind'><bind xmlns='urn:ietf:params:xml:ns:xmpp-bind'><resource>{Resource}</resource></bind></iq>");
        MyJID = new Jid(Read().First().Value);
        new Thread(Receive) { IsBackground = true }.Start();
    }

    internal void Send(IQ iq, IqCB callback)
    {
        _callbacks[iq.Id] = callback;
        Send(iq.ToString(SaveOptions.DisableFormatting));
    }

    private void Send(string xml) => _stream.Write(Encoding.UTF8.GetBytes(xml));

    private void OpenStream()
    {
        Send($"<stream:stream to='{Server}' xmlns='jabber:client' xmlns:stream='http://etherx.jabber.org/streams' version='1.0'>");
        _reader = XmlReader.Create(_stream);
        _reader.MoveToContent();
        Read().First();
    }

    private IEnumerable<XElement> Read()
    {
        while (_reader.Read() && _reader.MoveToContent() == XmlNodeType.Element)
        {
            yield return XElement.Load(_reader.ReadSubtree());
        }
    }

    private void Receive()
    {
        foreach (var iq in Read().Where(e => e.Name.LocalName == "iq").Select(e => new IQ(e)))
        {
            if (iq.Type is IqType.get or IqType.set)
            {
                // Here results and errors go only to their callback, while agsXMPP raises OnIq for
                // every iq.
                OnIq?.Invoke(this, iq, null);
            }
            else if (_callbacks.TryRemove(iq.Id, out var callback))
            {
                callback(this, iq, null);
            }
        }
    }
}
