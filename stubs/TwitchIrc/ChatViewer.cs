// Stand-in for a viewer's chat client on the Twitch channel: signs in to the IRC stand-in under the viewer's name, joins the
// channel, says one line and leaves. It returns once the server has relayed the line (the PONG to its PING comes after it).
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace TwitchIrc
{
    public static class ChatViewer
    {
        public static void Say(string host, int port, string channel, string user, string message)
        {
            using var tcp = new TcpClient(host, port);
            var reader = new StreamReader(tcp.GetStream(), Encoding.UTF8);
            var writer = new StreamWriter(tcp.GetStream(), new UTF8Encoding(false)) { NewLine = "\r\n" };
            string name = user.ToLowerInvariant();
            writer.WriteLine("NICK " + name);
            writer.WriteLine("USER " + name + " 8 * :" + name);
            writer.WriteLine("JOIN #" + channel.ToLowerInvariant());
            writer.WriteLine("PRIVMSG #" + channel.ToLowerInvariant() + " :" + message);
            writer.WriteLine("PING :said");
            writer.Flush();
            string line;
            while ((line = reader.ReadLine()) != null && !line.StartsWith("PONG"))
            {
            }
            writer.WriteLine("QUIT");
            writer.Flush();
        }
    }
}
