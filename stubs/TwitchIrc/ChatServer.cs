// Stand-in for the Twitch chat server (irc.chat.twitch.tv) that TwitchChatManager reads over TCP: a plain IRC server on
// loopback. It takes NICK, USER, JOIN, PART, PRIVMSG, PING and QUIT, and relays each PRIVMSG to the channel's other members
// as Twitch does (":nick!nick@nick.tmi.twitch.tv PRIVMSG #channel :text"); like Twitch without the membership
// capability it sends no welcome, JOIN or PART lines.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace TwitchIrc
{
    public static class ChatServer
    {
        private class Client
        {
            public TcpClient Tcp;
            public StreamWriter Writer;
            public string Nick = "";
            public readonly HashSet<string> Channels = new HashSet<string>();
        }

        private static readonly object gate = new object();
        private static readonly List<Client> clients = new List<Client>();
        private static TcpListener listener;
        private static bool started;

        /// <summary>Listens at host:port, once per process. If another stand-in on this machine already serves that port, it
        /// is left to serve it (it relays the same lines), and this one takes the port over once that one has gone, so that
        /// the game's next connection still finds a server.</summary>
        public static void Start(string host, int port)
        {
            lock (gate)
            {
                if (started)
                {
                    return;
                }
                started = true;
            }
            bool listening = Listen(host, port);
            new Thread(() =>
            {
                while (!listening)
                {
                    Thread.Sleep(100);
                    listening = Listen(host, port);
                }
                AcceptLoop();
            }) { IsBackground = true, Name = "IRC stand-in" }.Start();
        }

        private static bool Listen(string host, int port)
        {
            var candidate = new TcpListener(IPAddress.Parse(host), port);
            try
            {
                candidate.Start();
            }
            catch (SocketException e) when (e.SocketErrorCode == SocketError.AddressAlreadyInUse)
            {
                return false;
            }
            listener = candidate;
            return true;
        }

        private static void AcceptLoop()
        {
            while (true)
            {
                TcpClient tcp = listener.AcceptTcpClient();
                var client = new Client
                {
                    Tcp = tcp,
                    Writer = new StreamWriter(tcp.GetStream(), new UTF8Encoding(false)) { NewLine = "\r\n", AutoFlush = true }
                };
                lock (gate)
                {
                    clients.Add(client);
                }
                new Thread(() => Serve(client)) { IsBackground = true, Name = "IRC stand-in client" }.Start();
            }
        }

        private static void Serve(Client client)
        {
            try
            {
                var reader = new StreamReader(client.Tcp.GetStream(), Encoding.UTF8);
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (!Handle(client, line))
                    {
                        break;
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            lock (gate)
            {
                clients.Remove(client);
            }
            client.Tcp.Close();
        }

        // One line from a client; false when the client quits.
        private static bool Handle(Client client, string line)
        {
            string command = line;
            string rest = "";
            int space = line.IndexOf(' ');
            if (space >= 0)
            {
                command = line.Substring(0, space);
                rest = line.Substring(space + 1);
            }

            lock (gate)
            {
                // PASS and CAP go unanswered here and any login is accepted, while Twitch checks
                // the PASS token and answers CAP REQ.
                switch (command.ToUpperInvariant())
                {
                    case "NICK":
                        client.Nick = rest.Trim().ToLowerInvariant();
                        break;
                    case "JOIN":
                        foreach (string channel in rest.Trim().Split(','))
                        {
                            client.Channels.Add(channel.ToLowerInvariant());
                        }
                        break;
                    case "PART":
                        client.Channels.Remove(rest.Trim().ToLowerInvariant());
                        break;
                    case "PING":
                        Send(client, "PONG " + rest);
                        break;
                    case "PRIVMSG":
                        int colon = rest.IndexOf(" :", StringComparison.Ordinal);
                        if (colon < 0)
                        {
                            break;
                        }
                        string target = rest.Substring(0, colon).Trim().ToLowerInvariant();
                        string text = rest.Substring(colon + 2);
                        string relayed = ":" + client.Nick + "!" + client.Nick + "@" + client.Nick + ".tmi.twitch.tv PRIVMSG " + target + " :" + text;
                        foreach (Client member in clients.ToArray())
                        {
                            if (member != client && member.Channels.Contains(target))
                            {
                                Send(member, relayed);
                            }
                        }
                        break;
                    case "QUIT":
                        return false;
                }
            }
            return true;
        }

        private static void Send(Client client, string line)
        {
            try
            {
                client.Writer.WriteLine(line);
            }
            catch (IOException)
            {
                clients.Remove(client);
            }
            catch (ObjectDisposedException)
            {
                clients.Remove(client);
            }
        }
    }
}
