using System.ComponentModel.Composition;
using agsXMPP;

namespace BraraVan.Infrastructure.Common;

/// <summary>
/// Holds the XMPP connection that the modules share.
/// </summary>
[Export]
public class XMPPManager
{
    public XmppClientConnection XmppCon { get; } = new();
}
