/*
 * Sends one STUN Binding Request over UDP to port 3478 on the host named by the StunServer
 * environment variable, or localhost, then puts the socket's local endpoint and the reply's
 * XOR-MAPPED-ADDRESS into a StunInfo.
 */
using System.Net;
using System.Net.Sockets;
using BraraVan.Infrastructure.Models;

namespace BraraVan.P2PServices.Services;

/// <summary>
/// Finds this machine's UDP endpoint as seen by the STUN server named by the setting StunServer.
/// </summary>
public static class StunService
{
    public static StunInfo GetStunInfo()
    {
        using var udp = new UdpClient(AddressFamily.InterNetwork);
        udp.Connect(Environment.GetEnvironmentVariable("StunServer") ?? "localhost", 3478);
        // Header: type 1 (Binding Request), body length 0, the magic cookie 0x2112A442, then a
        // 12-byte random transaction id.
        udp.Send([0, 1, 0, 0, 0x21, 0x12, 0xA4, 0x42, .. Guid.NewGuid().ToByteArray()[..12]]);
        IPEndPoint server = null;
        // Blocks until a datagram arrives, since no receive timeout is set.
        var response = udp.Receive(ref server);
        var info = new StunInfo { HostIPEndPoint = (IPEndPoint)udp.Client.LocalEndPoint };
        // Attributes start after the 20-byte header; each one takes 4 header bytes plus its length
        // rounded up to a multiple of 4, so a length of 5 advances 12.
        for (var i = 20; i + 12 <= response.Length; i += 4 + ((response[i + 2] << 8 | response[i + 3]) + 3) / 4 * 4)
        {
            // XOR-MAPPED-ADDRESS
            if (response[i] == 0 && response[i + 1] == 0x20)
            {
                var address = response[(i + 8)..(i + 12)];
                for (var k = 0; k < 4; k++)
                {
                    // Undoes the XOR with the magic cookie (header bytes 4 to 7); the port below
                    // uses the cookie's first two bytes.
                    address[k] ^= response[4 + k];
                }
                info.NatIPEndPoint = new IPEndPoint(new IPAddress(address), (response[i + 6] ^ 0x21) << 8 | (response[i + 7] ^ 0x12));
            }
        }
        return info;
    }
}
