// Plain stand-in of the game's web host, written for this project: the version, the message and the
// region router that the start fetches, as plain HTTP on 127.0.0.1 at a port of its own.
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Server
{
    /// <summary>
    /// Answers a GET by the last part of its path: "versionex.php" the version (by default the
    /// protocol id that the lobby speaks), "message" the message (none by default), "router.php" the
    /// address of this machine, where the lobby listens.
    /// </summary>
    public class Web
    {
        private readonly TcpListener m_listener;

        public string Version = MMO.Common.Operations.Login.PROTOCOL_ID;
        public string Message = string.Empty;

        public Web(int port)
        {
            m_listener = new TcpListener(IPAddress.Loopback, port);
        }

        public int Port { get { return ((IPEndPoint)m_listener.LocalEndpoint).Port; } }

        public void Start()
        {
            m_listener.Start();
            new Thread(AcceptLoop) { IsBackground = true, Name = "Web accept" }.Start();
        }

        private void AcceptLoop()
        {
            while (true)
            {
                using (var tcp = m_listener.AcceptTcpClient())
                using (var stream = tcp.GetStream())
                {
                    var reader = new StreamReader(stream, Encoding.ASCII);
                    var path = reader.ReadLine().Split(' ')[1].Split('?')[0];
                    while (!string.IsNullOrEmpty(reader.ReadLine()))
                    {
                    }

                    string body = Answer(path.Substring(path.LastIndexOf('/') + 1));
                    var bytes = Encoding.UTF8.GetBytes(body ?? string.Empty);
                    var head = Encoding.ASCII.GetBytes((body != null ? "HTTP/1.1 200 OK" : "HTTP/1.1 404 Not Found")
                        + "\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: " + bytes.Length + "\r\nConnection: close\r\n\r\n");
                    stream.Write(head, 0, head.Length);
                    stream.Write(bytes, 0, bytes.Length);
                }
            }
        }

        private string Answer(string name)
        {
            switch (name)
            {
                case "versionex.php":
                    return Version;
                case "message":
                    return Message;
                case "router.php":
                    return IPAddress.Loopback.ToString();
            }
            return null;
        }
    }
}
