// Stand-in for the Muxy GameLink wire packet (Muxy.GameLink.Packet): one JSON message between the SDK and the service,
// a request (action, request id, parameters) or a reply or push (action, request id, data or error).
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Muxy.GameLink.Packet
{
    public class Message
    {
        [JsonProperty("action")]
        public string Action { get; set; }

        [JsonProperty("request_id")]
        public int RequestId { get; set; }

        [JsonProperty("params", NullValueHandling = NullValueHandling.Ignore)]
        public Dictionary<string, string> Params { get; set; }

        [JsonProperty("data", NullValueHandling = NullValueHandling.Ignore)]
        public Dictionary<string, string> Data { get; set; }

        [JsonProperty("error", NullValueHandling = NullValueHandling.Ignore)]
        public string Error { get; set; }

        public string ToJson()
        {
            return JsonConvert.SerializeObject(this, Formatting.None);
        }

        public static Message FromJson(string json)
        {
            return JsonConvert.DeserializeObject<Message>(json);
        }
    }
}
