// Stand-in for MuxyGameLink.WebsocketTransport (Muxy GameLink SDK): carries an SDK's messages to the in-process GameLink service
// and back on each Update; with debug on, every message sent and received is also given to the SDK's debug callbacks.
using Muxy.GameLink;

namespace MuxyGameLink
{
    public class WebsocketTransport
    {
        private readonly bool debug;
        private int session;

        public WebsocketTransport(bool debug)
        {
            this.debug = debug;
        }

        public void OpenAndRunInStage(SDK sdk, Stage stage)
        {
            Stop();
            session = GameLinkServer.Open();
            if (debug)
            {
                sdk.DebugMessage("connected to " + stage);
            }
        }

        public void Update(SDK sdk)
        {
            if (session == 0)
            {
                return;
            }

            foreach (string request in sdk.TakeOutgoing())
            {
                if (debug)
                {
                    sdk.DebugMessage("send len=" + request.Length + " " + request);
                }
                GameLinkServer.Send(session, request);
            }

            foreach (string message in GameLinkServer.Receive(session))
            {
                if (debug)
                {
                    sdk.DebugMessage("recv len=" + message.Length + " " + message);
                }
                sdk.ReceiveMessage(message);
            }
        }

        public void Stop()
        {
            if (session != 0)
            {
                GameLinkServer.Close(session);
                session = 0;
            }
        }
    }
}
