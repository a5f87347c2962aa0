/*
 * Drives two shells, alice and bob, against a live XMPP server on localhost, and drives the STUN
 * lookup against a live STUN server. Both shells and one queue are static and shared by every
 * test: Bob's incoming requests and Alice's Jingle replies are added to the queue, and Take
 * removes them in arrival order and checks each one's type, action and media.
 */
using System.Collections.Concurrent;
using agsXMPP;
using agsXMPP.protocol.client;
using agsXMPP.protocol.extensions.jingle;
using BraraVan.Infrastructure.Models;
using BraraVan.Modules.Vnc;
using BraraVan.P2PServices.Services;
using Xunit;

public class VncTests
{
    private static readonly Shell Alice = new("alice", "secret");
    private static readonly Shell Bob = new("bob", "secret");
    private static readonly BlockingCollection<IQ> Received = new();
    private static readonly RosterInfo ToBob = new() { Jid = new Jid("bob@localhost") };

    static VncTests()
    {
        Bob.Connection.OnIq += (sender, iq, data) => Received.Add(iq);
        Alice.Vnc.JingleIqCallback += (sender, iq, data) => Received.Add(iq);
    }

    private static IQ Take(string expected)
    {
        // Waits at most 5 seconds, so a missing stanza fails the test instead of hanging it.
        Assert.True(Received.TryTake(out var iq, 5000));
        // Reads the first action and media attributes anywhere in the iq; a view request gives
        // "set description-info vnc-view", and a result with neither attribute trims to just
        // "result".
        Assert.Equal(expected, $"{iq.Type} {Attribute(iq, "action")} {Attribute(iq, "media")}".Trim());
        return iq;
    }

    private static string Attribute(IQ iq, string name) => (string)iq.Descendants().SelectMany(e => e.Attributes(name)).FirstOrDefault();

    [Fact]
    public void ModuleLoadsAndServiceComposes()
    {
        Assert.IsType<VncModule>(Assert.Single(Alice.Modules));
    }

    [Fact]
    public void ViewRequestCarriesStunEndpointsAndGetsResultOrErrorReplies()
    {
        var id = Alice.Vnc.RequestVncView(ToBob, out var stun);
        // ToBob is shared, so the request must not leave a resource on its Jid.
        Assert.Null(ToBob.Jid.Resource);
        var request = Take("set description-info vnc-view");
        Assert.Equal(id, request.Id);
        var candidates = request.Descendants().Where(e => e.Name.LocalName == "candidate").Select(c => $"{c.Attribute("protocol").Value} {c.Attribute("type").Value} {c.Attribute("ip").Value}:{c.Attribute("port").Value}");
        Assert.Equal(new[] { "udp host " + stun.HostIPEndPoint, "udp srflx " + stun.NatIPEndPoint }, candidates);
        Bob.Vnc.ResponseResult(new RosterInfo { Jid = new Jid("alice@localhost") }, id);
        Assert.Equal(id, Take("result").Id);
        // A full Jid with a resource that has no session must come back as an error.
        Alice.Vnc.RequestVncView(new RosterInfo { Jid = new Jid("bob@localhost/elsewhere") }, out _);
        Take("error");
    }

    [Fact]
    public void AcceptControlAndStopReachTheSameContactInOneSession()
    {
        Alice.Vnc.AcceptVncViewRequest(ToBob, out _);
        // The session id is kept so the terminate message can be checked against the same session.
        var sid = Attribute(Take("set transport-info vnc-view"), "sid");
        Alice.Vnc.RequestVncControl(out _);
        Take("set description-info vnc-control");
        Alice.Vnc.AcceptVncControlRequest(out _);
        Take("set transport-info vnc-control");
        Alice.Vnc.StopVnc(new Reason(SessionTerminateReason.StopControl.ToString()));
        var stop = Take("set session-terminate");
        Assert.Equal(sid, Attribute(stop, "sid"));
        Assert.Equal("StopControl", stop.Value);
    }

    [Fact]
    public void StunFindsTheHostEndpointWithNoNatBetween()
    {
        var stun = StunService.GetStunInfo();
        Assert.Equal(stun.HostIPEndPoint, stun.NatIPEndPoint);
    }
}
