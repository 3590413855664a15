/*
 * Holds the network settings the client connects with: three static channel values shared by every
 * instance, and per-instance application, server and world names. DeterminatedServerAddress turns
 * the configured "host:port" text into an address string. It does a DNS lookup only when the text
 * does not start with a digit and carries a port, and it brackets IPv6 results as
 * "[address]:port".
 */
using System;
using System.Net;
using System.Net.Sockets;

using UnityEngine;

using MMO.Common.Utils;

namespace MMO.Client.Unity
{
    [Serializable]
    public class NetSettings
    {
        static NetSettings()
        {
            // Diagnostics and operations both go out on channel 0 unless these statics are
            // reassigned.
            ChannelCount = 3;
            DiagnosticsChannel = 0;
            OperationChannel = 0;
        }

        public static byte ChannelCount { get; set; }
        public static byte DiagnosticsChannel { get; set; }
        public static byte OperationChannel { get; set; }

        //------------------------------------------------------------------------------------------------------
        public string ApplicationName { get; set; }
        public string ServerAddress { get; set; }
        public string WorldName { get; set; }

        public string DeterminatedServerAddress
        {
            get
            {
                if (string.IsNullOrEmpty(ServerAddress)) return string.Empty;

                // if IPv6 or IPv4 address (or string starting with number) don't DNS query it
                if (Char.IsDigit(ServerAddress[0])) return ServerAddress;

                // separate address and port
                string[] props = ServerAddress.Split(new string[] { ":" }, StringSplitOptions.None);
                if (props.Length == 0) return string.Empty;
                // With no colon the host name is returned as written, without a DNS lookup.
                if (props.Length == 1) return props[0];
                // Only the first resolved address is used, and a port that is not a number makes
                // int.Parse throw further down.
                var locAdr = Dns.GetHostAddresses(props[0]);
                if (locAdr.Length == 0) return string.Empty;

                // convert ip4 to ip6 if need (ios)
                if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    if (!locAdr[0].IsIPv4MappedToIPv6 && locAdr[0].AddressFamily == AddressFamily.InterNetwork)
                    {
                        var iP6Add = locAdr[0].MapToIPv6();
                        if (iP6Add.AddressFamily == AddressFamily.InterNetworkV6) // check if map success
                        {
                            string addrWithPort6 = string.Format("[{0}]:{1}", iP6Add.ToString(), int.Parse(props[1]));
                            return addrWithPort6;
                        }
                    }
                }
                IPEndPoint ipAddress = new IPEndPoint(locAdr[0], int.Parse(props[1]));
                // IPv6 bug in current net stack
                if (ipAddress.AddressFamily == AddressFamily.InterNetworkV6)
                    return string.Format("[{0}]:{1}", ipAddress.Address, ipAddress.Port);
                else
                    return ipAddress.ToString();
            }
        }
    }
}
