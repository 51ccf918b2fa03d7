// Stand-in for MuxyGameLink.SDK (Muxy GameLink SDK): builds requests for the service, matches replies to their callbacks
// and hands pushed purchases and datastream events to the registered callbacks. A transport carries the messages.
using System.Collections.Generic;
using Muxy.GameLink.Packet;

namespace MuxyGameLink
{
    public class SDK
    {
        public delegate void AuthenticationCallback(AuthenticationResponse response);
        public delegate void TransactionCallback(Transaction transaction);
        public delegate void DatastreamCallback(DatastreamUpdate update);
        public delegate void PollUpdateResponseCallback(PollUpdateResponse response);
        public delegate void DebugMessageCallback(string message);

        private readonly string clientId;
        private readonly Queue<string> outgoing = new Queue<string>();
        private readonly Dictionary<int, AuthenticationCallback> pendingAuthentications = new Dictionary<int, AuthenticationCallback>();
        private readonly List<TransactionCallback> transactionCallbacks = new List<TransactionCallback>();
        private readonly List<DatastreamCallback> datastreamCallbacks = new List<DatastreamCallback>();
        private readonly List<PollUpdateResponseCallback> pollUpdateCallbacks = new List<PollUpdateResponseCallback>();
        private readonly List<DebugMessageCallback> debugCallbacks = new List<DebugMessageCallback>();
        private bool authenticated;
        private int nextRequestId = 1;

        public SDK(string clientId)
        {
            this.clientId = clientId;
        }

        public bool IsAuthenticated()
        {
            return authenticated;
        }

        public void AuthenticateWithPIN(string pin, AuthenticationCallback callback)
        {
            pendingAuthentications[Send("authenticate", "pin", pin)] = callback;
        }

        public void AuthenticateWithRefreshToken(string refreshToken, AuthenticationCallback callback)
        {
            pendingAuthentications[Send("authenticate", "refresh", refreshToken)] = callback;
        }

        public void SubscribeToAllPurchases()
        {
            Send("subscribe", "target", "purchases");
        }

        public void SubscribeToDatastream()
        {
            Send("subscribe", "target", "datastream");
        }

        public void SendBroadcast(string topic, string json)
        {
            Send("broadcast", "topic", topic, "json", json);
        }

        public void OnTransaction(TransactionCallback callback)
        {
            transactionCallbacks.Add(callback);
        }

        public void OnDatastream(DatastreamCallback callback)
        {
            datastreamCallbacks.Add(callback);
        }

        public void OnPollUpdate(PollUpdateResponseCallback callback)
        {
            pollUpdateCallbacks.Add(callback);
        }

        public void OnDebugMessage(DebugMessageCallback callback)
        {
            debugCallbacks.Add(callback);
        }

        private int Send(string action, params string[] keysAndValues)
        {
            var parameters = new Dictionary<string, string> { { "client_id", clientId } };
            for (int i = 0; i + 1 < keysAndValues.Length; i += 2)
            {
                parameters[keysAndValues[i]] = keysAndValues[i + 1];
            }

            int requestId = nextRequestId++;
            outgoing.Enqueue(new Message { Action = action, RequestId = requestId, Params = parameters }.ToJson());
            return requestId;
        }

        // The requests waiting for the transport.
        internal List<string> TakeOutgoing()
        {
            var messages = new List<string>(outgoing);
            outgoing.Clear();
            return messages;
        }

        internal void DebugMessage(string message)
        {
            foreach (var callback in debugCallbacks.ToArray())
            {
                callback(message);
            }
        }

        // One message from the service: a reply to a request or a push.
        internal void ReceiveMessage(string json)
        {
            Message message = Message.FromJson(json);
            Dictionary<string, string> data = message.Data ?? new Dictionary<string, string>();

            switch (message.Action)
            {
                case "authenticate":
                    authenticated = message.Error == null;
                    if (pendingAuthentications.TryGetValue(message.RequestId, out AuthenticationCallback authenticationCallback))
                    {
                        pendingAuthentications.Remove(message.RequestId);
                        authenticationCallback?.Invoke(new AuthenticationResponse(message.Error == null ? null : new Error(message.Error)));
                    }
                    break;
                case "transaction":
                    int.TryParse(Value(data, "cost"), out int costValue);
                    var transaction = new Transaction
                    {
                        Id = Value(data, "id"),
                        SKU = Value(data, "sku"),
                        DisplayName = Value(data, "displayName"),
                        Cost = costValue,
                        UserId = Value(data, "userId"),
                        UserName = Value(data, "userName")
                    };
                    foreach (var callback in transactionCallbacks.ToArray())
                    {
                        callback(transaction);
                    }
                    break;
                case "datastream":
                    var update = new DatastreamUpdate();
                    update.Events.Add(new DatastreamUpdate.Event { Json = Value(data, "json") });
                    foreach (var callback in datastreamCallbacks.ToArray())
                    {
                        callback(update);
                    }
                    break;
                case "poll_update":
                    int.TryParse(Value(data, "count"), out int count);
                    var pollUpdate = new PollUpdateResponse { Count = count };
                    foreach (var callback in pollUpdateCallbacks.ToArray())
                    {
                        callback(pollUpdate);
                    }
                    break;
            }
        }

        private static string Value(Dictionary<string, string> data, string key)
        {
            return data.TryGetValue(key, out string value) ? value : "";
        }
    }
}
