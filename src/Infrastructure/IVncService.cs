/*
 * Contract for one VNC session with a contact: each request or acceptance also hands back this
 * machine's STUN endpoints, requests return the id that ResponseResult answers, and replies come
 * through JingleIqCallback.
 */
using agsXMPP;
using agsXMPP.protocol.extensions.jingle;
using BraraVan.Infrastructure.Models;

namespace BraraVan.Infrastructure.Interfaces;

/// <summary>
/// Negotiates desktop viewing and remote control with one contact.
/// </summary>
public interface IVncService
{
    event IqCB JingleIqCallback;
    string RequestVncView(RosterInfo roster, out StunInfo stunInfo);
    void ResponseResult(RosterInfo roster, string jingIqId);
    void AcceptVncViewRequest(RosterInfo roster, out StunInfo stunInfo);
    string RequestVncControl(out StunInfo stunInfo);
    void AcceptVncControlRequest(out StunInfo stunInfo);
    void StopVnc(Reason reason);
}
