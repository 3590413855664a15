// Plain stand-in of the lobby server and the game server, written for this project: one console
// program on 127.0.0.1 that answers what the client sends. No persistence, no security.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ExitGames.Client.Photon;
using MMO.Common;
using MMO.Common.NetData;
using MMO.Common.Operations;

namespace Server
{
    /// <summary>
    /// One connected client: its connection, and the avatar it plays once in the world.
    /// </summary>
    public class Client
    {
        public WireConnection Connection;
        public Account Account;
        public Avatar Avatar;

        public void Send(Data data)
        {
            Connection.Send(new WireMessage { Kind = WireMessageKind.Event, Code = (byte)data.Type, Parameters = data.To() });
        }
    }

    public delegate void OperationHandler(Client client, Dictionary<byte, object> request, Dictionary<byte, object> response);

    /// <summary>
    /// Accepts clients and serves their operations on one thread, in arrival order.
    /// </summary>
    public class Host
    {
        private readonly TcpListener m_listener;
        private readonly List<Client> m_clients = new List<Client>();
        private readonly List<Client> m_accepted = new List<Client>();
        private readonly Dictionary<EType, OperationHandler> m_handlers = new Dictionary<EType, OperationHandler>();
        private volatile bool m_bStopped;

        public event Action<Client> ClientClosed;

        public readonly World World;
        public readonly Lobby Lobby;

        public Host(int port)
        {
            m_listener = new TcpListener(IPAddress.Loopback, port);
            World = new World(this);
            Lobby = new Lobby(this);
            new Hangar(this);
            new Upgrades(this);
            new Shop(this);
            new Social(this);
        }

        public int Port { get { return ((IPEndPoint)m_listener.LocalEndpoint).Port; } }

        public void Handle(EType type, OperationHandler handler)
        {
            m_handlers[type] = handler;
        }

        /// <summary>
        /// Registers a handler that reads the request into TReq and sends back TResp.
        /// </summary>
        public void Handle<TReq, TResp>(EType type, Action<Client, TReq, TResp> handler)
            where TReq : OperationData, new()
            where TResp : OperationData, new()
        {
            Handle(type, (client, data, response) =>
            {
                var request = new TReq();
                request.From(data);
                var result = new TResp();
                handler(client, request, result);
                foreach (var pair in result.To())
                    response[pair.Key] = pair.Value;
            });
        }

        public void Start()
        {
            m_listener.Start();
            new Thread(AcceptLoop) { IsBackground = true, Name = "Server accept" }.Start();
            new Thread(Run) { IsBackground = true, Name = "Server loop" }.Start();
        }

        public void Stop()
        {
            m_bStopped = true;
            m_listener.Stop();
        }

        private void AcceptLoop()
        {
            while (!m_bStopped)
            {
                TcpClient tcp;
                try
                {
                    tcp = m_listener.AcceptTcpClient();
                }
                catch (SocketException)
                {
                    return;
                }
                lock (m_accepted)
                    m_accepted.Add(new Client { Connection = new WireConnection(tcp) });
            }
        }

        private void Run()
        {
            while (!m_bStopped)
            {
                lock (m_accepted)
                {
                    m_clients.AddRange(m_accepted);
                    m_accepted.Clear();
                }

                foreach (var client in m_clients.ToArray())
                {
                    WireMessage message;
                    while (client.Connection.TryReceive(out message))
                    {
                        if (message.Kind == WireMessageKind.OperationRequest)
                            Serve(client, message);
                    }
                    if (client.Connection.IsClosed)
                    {
                        m_clients.Remove(client);
                        World.Leave(client);
                        if (ClientClosed != null)
                            ClientClosed(client);
                    }
                }
                World.Update();
                Thread.Sleep(5);
            }
        }

        private void Serve(Client client, WireMessage message)
        {
            var type = (EType)message.Code;
            var response = new Dictionary<byte, object>();
            short code = (short)ReturnCode.Ok;
            OperationHandler handler;
            if (!m_handlers.TryGetValue(type, out handler))
            {
                code = (short)ReturnCode.OperationNotSupported;
            }
            else
            {
                try
                {
                    handler(client, message.Parameters, response);
                }
                catch (Exception e)
                {
                    Console.WriteLine("Server: " + type + " failed: " + e.Message);
                    code = (short)ReturnCode.InvalidOperationParameter;
                }
            }

            object id;
            if (message.Parameters.TryGetValue((byte)OperationEnvData.OperationId, out id))
                response[(byte)OperationEnvData.OperationId] = id;
            client.Connection.Send(new WireMessage { Kind = WireMessageKind.OperationResponse, Code = message.Code, ReturnCode = code, Parameters = response });
        }
    }

    /// <summary>
    /// Server.exe [port] [week=SECONDS] [match=SECONDS] [web=PORT [version=TEXT] [message=TEXT]]
    /// [login:password[:golds:money[:accountType]] ...]: the week event's length (a week by default),
    /// a battle's length (five minutes by default); the web host's port, with the version and the
    /// message that it serves (the protocol id and none by default); the accounts given log in with
    /// a password (with those balances and type, 777 or 999 a moderator); any new device gets an
    /// account of its own.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 5055;
            var host = new Host(port);
            Web web = null;
            foreach (var arg in args.Skip(1))
            {
                if (arg.StartsWith("web="))
                {
                    web = new Web(int.Parse(arg.Substring(4)));
                    continue;
                }
                if (arg.StartsWith("version="))
                {
                    web.Version = arg.Substring(8);
                    continue;
                }
                if (arg.StartsWith("message="))
                {
                    web.Message = arg.Substring(8);
                    continue;
                }
                if (arg.StartsWith("week="))
                {
                    Shop.WeekLength = TimeSpan.FromSeconds(int.Parse(arg.Substring(5)));
                    continue;
                }
                if (arg.StartsWith("match="))
                {
                    World.MatchMs = int.Parse(arg.Substring(6)) * 1000L;
                    continue;
                }
                var fields = arg.Split(':');
                var account = host.Lobby.AddAccount(fields[0], fields[1]);
                if (fields.Length > 3)
                {
                    account.Golds = int.Parse(fields[2]);
                    account.Money = int.Parse(fields[3]);
                }
                if (fields.Length > 4)
                    account.AccountType = int.Parse(fields[4]);
            }
            host.Start();
            Console.WriteLine("Server stand-in listening on 127.0.0.1:" + host.Port);
            if (web != null)
            {
                web.Start();
                Console.WriteLine("Web host stand-in listening on 127.0.0.1:" + web.Port);
            }
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
