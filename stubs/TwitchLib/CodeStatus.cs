// Stand-in for TwitchLib.Api.Helix.Models.Entitlements.CodeStatus (TwitchLib): the state of one entitlement code as Helix reports it.
using Newtonsoft.Json;

namespace TwitchLib.Api.Helix.Models.Entitlements
{
    public class CodeStatus
    {
        [JsonProperty(PropertyName = "code")]
        public string Code { get; protected set; }

        [JsonProperty(PropertyName = "status")]
        public string Status { get; protected set; }
    }
}
