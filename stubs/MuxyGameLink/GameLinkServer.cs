// Stand-in for the Muxy GameLink service (Muxy.GameLink), kept in this process: sign-in by PIN or refresh token,
// purchase and datastream subscriptions, broadcasts. Purchases and datastream events come in through Purchase and PublishDatastream.
using System;
using System.Collections.Generic;
using Muxy.GameLink.Packet;

namespace Muxy.GameLink
{
    public static class GameLinkServer
    {
        private class Session
        {
            public bool Authenticated;
            public bool PurchasesSubscribed;
            public bool DatastreamSubscribed;
            public readonly Queue<string> Outbox = new Queue<string>();
        }

        private static readonly Dictionary<int, Session> sessions = new Dictionary<int, Session>();
        private static int nextSession = 1;

        public static int Open()
        {
            int id = nextSession++;
            sessions[id] = new Session();
            return id;
        }

        public static void Close(int session)
        {
            sessions.Remove(session);
        }

        // Takes one request; its reply waits in the session's outbox with any pushes.
        public static void Send(int session, string requestJson)
        {
            if (!sessions.TryGetValue(session, out Session state))
            {
                return;
            }

            Message request = Message.FromJson(requestJson);
            Message reply = new Message { Action = request.Action, RequestId = request.RequestId };
            Dictionary<string, string> parameters = request.Params ?? new Dictionary<string, string>();

            switch (request.Action)
            {
                case "authenticate":
                    parameters.TryGetValue("pin", out string pin);
                    parameters.TryGetValue("refresh", out string refresh);
                    // Any non-empty PIN or refresh token signs the session in here, and the tokens
                    // in the reply are random; the Muxy service checks the PIN or refresh token
                    // and rejects ones it did not issue.
                    if (string.IsNullOrEmpty(pin) && string.IsNullOrEmpty(refresh))
                    {
                        state.Authenticated = false;
                        reply.Error = "Invalid PIN or refresh token";
                        break;
                    }
                    state.Authenticated = true;
                    reply.Data = new Dictionary<string, string>
                    {
                        { "jwt", "jwt-" + Guid.NewGuid().ToString("N") },
                        { "refresh", string.IsNullOrEmpty(refresh) ? "refresh-" + Guid.NewGuid().ToString("N") : refresh }
                    };
                    break;
                case "subscribe":
                    if (!state.Authenticated)
                    {
                        reply.Error = "Not authenticated";
                        break;
                    }
                    parameters.TryGetValue("target", out string target);
                    state.PurchasesSubscribed |= target == "purchases";
                    state.DatastreamSubscribed |= target == "datastream";
                    reply.Data = new Dictionary<string, string> { { "ok", "true" } };
                    break;
                case "broadcast":
                    if (!state.Authenticated)
                    {
                        reply.Error = "Not authenticated";
                        break;
                    }
                    // The topic and JSON of a broadcast are dropped here and only an ok reply is
                    // sent, while the Muxy service passes a broadcast on to the extension's
                    // viewers.
                    reply.Data = new Dictionary<string, string> { { "ok", "true" } };
                    break;
                default:
                    reply.Error = "Unknown action " + request.Action;
                    break;
            }

            state.Outbox.Enqueue(reply.ToJson());
        }

        public static List<string> Receive(int session)
        {
            var messages = new List<string>();
            if (sessions.TryGetValue(session, out Session state))
            {
                while (state.Outbox.Count > 0)
                {
                    messages.Add(state.Outbox.Dequeue());
                }
            }
            return messages;
        }

        // A viewer's purchase, pushed to every signed-in session subscribed to purchases. The stand-in knows a viewer by name only.
        public static void Purchase(string userName, string sku)
        {
            var push = new Message
            {
                Action = "transaction",
                Data = new Dictionary<string, string>
                {
                    { "id", Guid.NewGuid().ToString("N") },
                    { "sku", sku },
                    { "userId", userName },
                    { "userName", userName }
                }
            };
            foreach (Session state in sessions.Values)
            {
                if (state.Authenticated && state.PurchasesSubscribed)
                {
                    state.Outbox.Enqueue(push.ToJson());
                }
            }
        }

        // An extension's datastream event, pushed to every signed-in session subscribed to the datastream.
        public static void PublishDatastream(string json)
        {
            var push = new Message { Action = "datastream", Data = new Dictionary<string, string> { { "json", json } } };
            foreach (Session state in sessions.Values)
            {
                if (state.Authenticated && state.DatastreamSubscribed)
                {
                    state.Outbox.Enqueue(push.ToJson());
                }
            }
        }
    }
}
