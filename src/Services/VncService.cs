using System;
using System.ComponentModel.Composition;
using agsXMPP;
using BraraVan.Infrastructure.Interfaces;
using Microsoft.Practices.Prism.Logging;
using agsXMPP.protocol.extensions.jingle;
using BraraVan.P2PServices.Services;
using agsXMPP.protocol.client;
using BraraVan.Infrastructure.Common;
using BraraVan.Infrastructure.Models;

namespace BraraVan.Modules.Vnc.Services
{
    [InheritedExport(typeof(IVncService))]
    public class VncService : IVncService
    {
        private readonly XMPPManager _manager;
        private readonly ILoggerFacade _logger;
        private Jid _from;
        private Jid _to;
        private string jingleSid;
        private StunInfo localInfo;
        private RosterInfo _roster;
        public event IqCB JingleIqCallback;
        [ImportingConstructor]
        public VncService(XMPPManager manager, ILoggerFacade logger)
        {
            _manager = manager;
            _logger = logger;
            // One session id per service instance, so every request, accept and terminate sent by
            // this instance carries the same Sid.
            jingleSid = Guid.NewGuid().ToString();
            _from = _manager.XmppCon.MyJID;
        }
        private void InitRoster(RosterInfo roster)
        {
            _roster = roster;
            _to = new Jid(_roster.Jid.ToString());
            // A bare contact JID gets this connection's own resource, on the assumption that the
            // peer runs under the same resource name.
            if (string.IsNullOrEmpty(_to.Resource))
            {
                _to.Resource = _manager.XmppCon.Resource;
            }
        }
        public string RequestVncView(RosterInfo roster, out StunInfo stunInfo)
        {
            InitRoster(roster);
            // A new request goes out as description-info, while accepting it uses transport-info;
            // the peer tells the two apart by this action.
            var jingleIq = GetVncJingleIq(DescriptionMedia.vnc_view, JingleAction.description_info, out stunInfo);
            _manager.XmppCon.IqGrabber.SendIq(jingleIq, VncJingleIqCallback);
            return jingleIq.Id;
        }
        /// <summary>
        /// Acknowledges a received request by echoing its iq id in an empty result.
        /// </summary>
        public void ResponseResult(RosterInfo roster, string jingIqId)
        {
            InitRoster(roster);
            var jingleIq = new JingleIq(IqType.result, _to, _from);
            jingleIq.Id = jingIqId;
            _manager.XmppCon.IqGrabber.SendIq(jingleIq, VncJingleIqCallback);
        }
        /// <summary>
        /// Replies are passed on only when a handler is subscribed; otherwise they are dropped.
        /// </summary>
        private void VncJingleIqCallback(object sender, IQ iq, object data)
        {
            if (JingleIqCallback != null)
            {
                JingleIqCallback(sender, iq, data);
            }
        }
        public void AcceptVncViewRequest(RosterInfo roster, out StunInfo stunInfo)
        {
            InitRoster(roster);
            var jingleIq = GetVncJingleIq(DescriptionMedia.vnc_view, JingleAction.transport_info, out stunInfo);
            _manager.XmppCon.IqGrabber.SendIq(jingleIq, VncJingleIqCallback);
        }
        private JingleIq GetVncJingleIq(DescriptionMedia media, JingleAction action, out StunInfo stunInfo)
        {
            // Address discovery runs on every request and accept, and the caller receives the same
            // endpoints that are sent to the peer.
            localInfo = StunService.GetStunInfo();
            stunInfo = localInfo;
            JingleIq jingleIq = new JingleIq(IqType.set, _to, _from);
            jingleIq.Jingle.Action = action;
            jingleIq.Jingle.Initiator = _from;
            jingleIq.Jingle.Sid = jingleSid;
            Description des = new Description();
            des.Media = media;

            Transport trans = new Transport();
            // Local host endpoint first, then the public endpoint found by discovery, both offered
            // as UDP candidates.
            Candidate lendpoint = new Candidate()
            {
                Ip = localInfo.HostIPEndPoint.Address,
                Port = localInfo.HostIPEndPoint.Port,
                Protocol = CandidateProtocol.udp,
                Type = CandidateType.host
            };
            Candidate nendpoint = new Candidate()
            {
                Ip = localInfo.NatIPEndPoint.Address,
                Port = localInfo.NatIPEndPoint.Port,
                Protocol = CandidateProtocol.udp,
                Type = CandidateType.srflx
            };
            trans.AddCandidate(lendpoint);
            trans.AddCandidate(nendpoint);
            var content = new Content();
            content.AddChild(des);
            content.AddChild(trans);
            jingleIq.Jingle.AddChild(content);
            return jingleIq;
        }
        /// <summary>
        /// Reuses the contact set by the last view call or ResponseResult; calling this first
        /// leaves the recipient null.
        /// </summary>
        public string RequestVncControl(out StunInfo stunInfo)
        {
            var jingleIq = GetVncJingleIq(DescriptionMedia.vnc_control, JingleAction.description_info, out stunInfo);
            _manager.XmppCon.IqGrabber.SendIq(jingleIq, VncJingleIqCallback);
            return jingleIq.Id;
        }
        public void AcceptVncControlRequest(out StunInfo stunInfo)
        {
            var jingleIq = GetVncJingleIq(DescriptionMedia.vnc_control, JingleAction.transport_info, out stunInfo);
            _manager.XmppCon.IqGrabber.SendIq(jingleIq, VncJingleIqCallback);
        }
        /// <summary>
        /// 停止
        /// </summary>
        public void StopVnc(Reason reason)
        {
            // Termination uses the current contact and session id, so it only reaches a peer after
            // one of the view calls or ResponseResult.
            var jingleIq = new JingleIq(IqType.set, _to, _from);
            jingleIq.Jingle.Action = JingleAction.session_terminate;
            jingleIq.Jingle.Initiator = _from;
            jingleIq.Jingle.Sid = jingleSid;
            var content = new Content();
            content.AddChild(reason);
            jingleIq.Jingle.AddChild(content);
            _manager.XmppCon.IqGrabber.SendIq(jingleIq, VncJingleIqCallback);
        }
    }
}
