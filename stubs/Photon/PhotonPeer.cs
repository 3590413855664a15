// Stand-in for the Photon client library (ExitGames.Client.Photon), written for this project from
// the calls the game makes; it is not the maker's code.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Sockets;
using System.Threading;

namespace ExitGames.Client.Photon
{
    /// <summary>
    /// A client connection over TCP (whatever the protocol says) speaking WireFormat. The network is
    /// read in the background; responses, events and status changes reach the listener only inside
    /// Service, in the order they happened.
    /// </summary>
    public class PhotonPeer
    {
        private enum State
        {
            Disconnected,
            Connecting,
            Connected
        }

        private const int PingIntervalMs = 1000;

        private readonly IPhotonPeerListener m_listener;
        private readonly Stopwatch m_clock = Stopwatch.StartNew();
        private readonly object m_lock = new object();
        // Callbacks that do not come from a received message (status changes, connect errors).
        private readonly Queue<Action> m_pending = new Queue<Action>();
        // Requests made while Service dispatches; they go out at the end of that Service, as
        // Photon sends its outgoing commands.
        private readonly List<WireMessage> m_outgoing = new List<WireMessage>();
        private bool m_bInService;

        private State m_state = State.Disconnected;
        // Raised by every Connect and Disconnect, so a connect attempt that finishes late is dropped.
        private int m_iAttempt;
        private WireConnection m_connection;
        private int m_iLastPingTime;
        private int m_iRoundTripTime;
        private bool m_bServerTimeKnown;
        private int m_iServerTime;
        private int m_iServerTimeTakenAt;

        public byte ChannelCount { get; set; }

        /// <summary>
        /// Milliseconds from the last ping to its answer; 0 until the first answer.
        /// </summary>
        public int RoundTripTime { get { return m_iRoundTripTime; } }

        /// <summary>
        /// The server clock from the last ping answer moved on by the local time since; 0 until then.
        /// </summary>
        public int ServerTimeInMilliSeconds
        {
            get { return m_bServerTimeKnown ? m_iServerTime + (LocalTime - m_iServerTimeTakenAt) : 0; }
        }

        private int LocalTime { get { return (int)m_clock.ElapsedMilliseconds; } }

        public PhotonPeer(IPhotonPeerListener listener, ConnectionProtocol protocolType)
        {
            m_listener = listener;
        }

        /// <summary>
        /// Starts connecting to "host:port" (the host may be in brackets) in the background. Gives
        /// false when the address has no port or the peer is not disconnected.
        /// </summary>
        public bool Connect(string serverAddress, string applicationName)
        {
            if (string.IsNullOrEmpty(serverAddress))
                return false;
            int colon = serverAddress.LastIndexOf(':');
            int port;
            if (colon <= 0 || !int.TryParse(serverAddress.Substring(colon + 1), out port))
                return false;
            string host = serverAddress.Substring(0, colon).Trim('[', ']');

            int attempt;
            lock (m_lock)
            {
                if (m_state != State.Disconnected)
                    return false;
                m_state = State.Connecting;
                attempt = ++m_iAttempt;
            }

            var thread = new Thread(() => ConnectInBackground(host, port, applicationName, attempt));
            thread.IsBackground = true;
            thread.Name = "PhotonPeer connect";
            thread.Start();
            return true;
        }

        /// <summary>
        /// Closes the connection (or drops a connect in progress); the listener hears
        /// StatusCode.Disconnect on the next Service. Does nothing when already disconnected.
        /// </summary>
        public void Disconnect()
        {
            WireConnection connection;
            lock (m_lock)
            {
                if (m_state == State.Disconnected)
                    return;
                m_state = State.Disconnected;
                ++m_iAttempt;
                connection = m_connection;
                m_connection = null;
                m_pending.Enqueue(() => m_listener.OnStatusChanged(StatusCode.Disconnect));
            }
            if (connection != null)
                connection.Close();
        }

        /// <summary>
        /// Hands everything that has arrived to the listener, then sends the requests made meanwhile
        /// and a ping when one is due.
        /// </summary>
        public void Service()
        {
            m_bInService = true;
            while (true)
            {
                Action pending = null;
                WireMessage message = null;
                bool bEndedByServer = false;
                lock (m_lock)
                {
                    if (m_pending.Count > 0)
                    {
                        pending = m_pending.Dequeue();
                    }
                    else if (m_connection != null && !m_connection.TryReceive(out message) && m_connection.IsClosed)
                    {
                        bEndedByServer = true;
                        m_connection = null;
                        m_state = State.Disconnected;
                        ++m_iAttempt;
                    }
                }

                if (pending != null)
                    pending();
                else if (message != null)
                    Dispatch(message);
                else if (bEndedByServer)
                    m_listener.OnStatusChanged(StatusCode.DisconnectByServer);
                else
                    break;
            }
            m_bInService = false;

            WireConnection connection = null;
            int now = LocalTime;
            lock (m_lock)
            {
                if (m_state == State.Connected)
                {
                    foreach (var request in m_outgoing)
                        m_connection.Send(request);
                }
                m_outgoing.Clear();
                if (m_state == State.Connected && now - m_iLastPingTime >= PingIntervalMs)
                {
                    connection = m_connection;
                    m_iLastPingTime = now;
                }
            }
            if (connection != null)
                connection.Send(new WireMessage { Kind = WireMessageKind.Ping, ClientTime = now });
        }

        /// <summary>
        /// Gives false when not connected or when the send fails. The reliable flag is ignored: TCP
        /// delivers everything.
        /// </summary>
        public bool OpCustom(byte customOpCode, Dictionary<byte, object> customOpParameters, bool sendReliable)
        {
            WireConnection connection;
            var message = new WireMessage { Kind = WireMessageKind.OperationRequest, Code = customOpCode, Parameters = customOpParameters };
            lock (m_lock)
            {
                connection = m_state == State.Connected ? m_connection : null;
                if (connection != null && m_bInService)
                {
                    m_outgoing.Add(message);
                    return true;
                }
            }
            if (connection == null)
                return false;
            return connection.Send(message);
        }

        private void ConnectInBackground(string host, int port, string applicationName, int attempt)
        {
            var client = new TcpClient();
            try
            {
                client.Connect(host, port);
                WireFormat.WriteMessage(client.GetStream(), new WireMessage { Kind = WireMessageKind.Init, ApplicationName = applicationName });
            }
            catch (Exception e)
            {
                client.Close();
                lock (m_lock)
                {
                    if (attempt != m_iAttempt)
                        return;
                    m_state = State.Disconnected;
                    string text = "Connect to " + host + ":" + port + " failed: " + e.Message;
                    m_pending.Enqueue(() => m_listener.DebugReturn(DebugLevel.ERROR, text));
                    m_pending.Enqueue(() => m_listener.OnStatusChanged(StatusCode.ExceptionOnConnect));
                    m_pending.Enqueue(() => m_listener.OnStatusChanged(StatusCode.Disconnect));
                }
                return;
            }

            lock (m_lock)
            {
                if (attempt != m_iAttempt)
                {
                    client.Close();
                    return;
                }
                // Queued before the reader starts, so Connect comes before any message.
                m_pending.Enqueue(() => m_listener.OnStatusChanged(StatusCode.Connect));
                m_connection = new WireConnection(client);
                m_state = State.Connected;
                m_iLastPingTime = LocalTime - PingIntervalMs;
            }
        }

        private void Dispatch(WireMessage message)
        {
            switch (message.Kind)
            {
                case WireMessageKind.OperationResponse:
                    m_listener.OnOperationResponse(new OperationResponse
                    {
                        OperationCode = message.Code,
                        ReturnCode = message.ReturnCode,
                        DebugMessage = message.DebugMessage,
                        Parameters = message.Parameters
                    });
                    break;
                case WireMessageKind.Event:
                    m_listener.OnEvent(new EventData { Code = message.Code, Parameters = message.Parameters });
                    break;
                case WireMessageKind.Pong:
                    int now = LocalTime;
                    m_iRoundTripTime = now - message.ClientTime;
                    m_iServerTime = message.ServerTime + m_iRoundTripTime / 2;
                    m_iServerTimeTakenAt = now;
                    m_bServerTimeKnown = true;
                    break;
                default:
                    m_listener.DebugReturn(DebugLevel.WARNING, "Unexpected message from the server: " + message.Kind);
                    break;
            }
        }
    }
}
