// Stand-in for a network module, the device that ABCC40_GSD scans for and reads; this machine has
// none. It answers the discovery request on UDP port 3250 with its own version, station name,
// address and mask, and serves the module's ADI list over HTTP on port 80:
//   mono ModuleStandIn.exe ADI-LIST.json [--name STATION-NAME] [--old]
// The list file holds the ADIs in the metadata2 form. --old makes it an older module that has no
// metadata2.json (HTTP 404).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;

namespace ModuleStandIn
{
    public class Program
    {
        private const int HicpPort = 3250;
        private const string Version = "1.05.02";
        private readonly JavaScriptSerializer json = new JavaScriptSerializer();
        private readonly object[] adis;
        private readonly string stationName;
        private readonly bool old;

        private Program(string adiListPath, string stationName, bool old)
        {
            this.adis = (object[])this.json.DeserializeObject(File.ReadAllText(adiListPath));
            this.stationName = stationName;
            this.old = old;
        }

        public static void Main(string[] args)
        {
            int nameAt = Array.IndexOf(args, "--name");
            var program = new Program(args[0], nameAt >= 0 ? args[nameAt + 1] : "module-stand-in", args.Contains("--old"));
            new Thread(program.AnswerDiscovery) { IsBackground = true }.Start();
            program.ServeHttp("http://+:80/");
        }

        /// <summary>Answers each discovery request (header 0xabc1, type 0) with one reply.</summary>
        private void AnswerDiscovery()
        {
            using (var socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
            {
                socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                socket.Bind(new IPEndPoint(IPAddress.Any, HicpPort));
                var request = new byte[2000];
                while (true)
                {
                    EndPoint sender = new IPEndPoint(IPAddress.Any, 0);
                    int length = socket.ReceiveFrom(request, ref sender);
                    if (length >= 20 && request[0] == 0xc1 && request[1] == 0xab && request[16] == 0)
                    {
                        socket.SendTo(this.BuildReply(request.Skip(8).Take(6).ToArray()), sender);
                    }
                }
            }
        }

        /// <summary>
        /// A 21-byte header (header, destination and source MAC, flags, type 1, length, two
        /// authentication fields), then entries of type, length and payload: 0x01 version,
        /// 0x02 station name, 0x04 address and 0x05 mask, the octets last to first.
        /// </summary>
        private byte[] BuildReply(byte[] requesterMac)
        {
            var nic = NetworkInterface.GetAllNetworkInterfaces().First(item => item.OperationalStatus == OperationalStatus.Up && item.NetworkInterfaceType != NetworkInterfaceType.Loopback);
            var unicast = nic.GetIPProperties().UnicastAddresses.First(item => item.Address.AddressFamily == AddressFamily.InterNetwork);
            var entries = Entry(0x01, Encoding.ASCII.GetBytes(Version))
                .Concat(Entry(0x02, Encoding.ASCII.GetBytes(this.stationName)))
                .Concat(Entry(0x04, unicast.Address.GetAddressBytes().Reverse()))
                .Concat(Entry(0x05, unicast.IPv4Mask.GetAddressBytes().Reverse()))
                .ToArray();
            var mac = nic.GetPhysicalAddress().GetAddressBytes();
            return BitConverter.GetBytes((ushort)0xabc1)
                .Concat(requesterMac.Concat(new byte[6]).Take(6))
                .Concat(mac.Concat(new byte[6]).Take(6))
                .Concat(new byte[] { 0x00, 0x01 })
                .Concat(BitConverter.GetBytes((ushort)entries.Length))
                .Concat(new byte[3])
                .Concat(entries)
                .ToArray();
        }

        private static IEnumerable<byte> Entry(byte type, IEnumerable<byte> payload)
        {
            var bytes = payload.ToArray();
            return new[] { type, (byte)bytes.Length }.Concat(bytes);
        }

        /// <summary>Serves info.json, metadata2.json and metadata.json until the process ends.</summary>
        private void ServeHttp(string prefix)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            while (true)
            {
                var context = listener.GetContext();
                string body = this.Answer(context.Request.Url.AbsolutePath, context.Request.QueryString["offset"], context.Request.QueryString["count"]);
                context.Response.StatusCode = body == null ? 404 : 200;
                var bytes = Encoding.UTF8.GetBytes(body ?? "Not found");
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        /// <summary>The JSON text for a path, or null where this module has no such file.</summary>
        private string Answer(string path, string offset, string count)
        {
            if (path == "/adi/info.json")
            {
                return this.json.Serialize(new Dictionary<string, object> { { "dataformat", 0 }, { "numadis", this.adis.Length }, { "webversion", 1 } });
            }

            var slice = this.adis.Skip(int.Parse(offset ?? "0")).Take(int.Parse(count ?? "0")).Cast<Dictionary<string, object>>();
            if (path == "/adi/metadata2.json" && !this.old)
            {
                return this.json.Serialize(slice);
            }

            if (path == "/adi/metadata.json")
            {
                // The older form has one data type and one access value per ADI.
                return this.json.Serialize(slice.Select(adi => new Dictionary<string, object>
                {
                    { "instance", adi["instance"] },
                    { "name", adi["name"] },
                    { "numelements", adi["numelements"] },
                    { "datatype", ((object[])adi["datatype"])[0] },
                    { "min", adi["min"] },
                    { "max", adi["max"] },
                    { "access", ((object[])adi["descriptor"])[0] }
                }));
            }

            return null;
        }
    }
}
