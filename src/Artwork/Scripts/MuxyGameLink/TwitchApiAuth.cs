using UnityEngine;

namespace wcbm
{
    /// <summary>
    /// The game's Twitch API sign-in: the code the streamer enters on Twitch to link the game, and whether
    /// the game holds an access token. One instance lives across scenes.
    /// </summary>
    public class TwitchApiAuth : MonoBehaviour
    {
        public static TwitchApiAuth instance;

        [SerializeField] private string userCode;
        [SerializeField] private string accessToken;

        public string UserCode => userCode;
        public bool IsAuthenticated => !string.IsNullOrEmpty(accessToken);

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
            else
            {
                Destroy(this);
            }
        }
    }
}
