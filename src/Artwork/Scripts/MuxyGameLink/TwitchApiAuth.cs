// Stand-in for the game's Twitch sign-in (Twitch's own OAuth service, not rebuilt here): it holds no user code and no
// access token, so the game is never signed in to Twitch through it.
using UnityEngine;

namespace wcbm
{
    public class TwitchApiAuth : MonoBehaviour
    {
        public static TwitchApiAuth instance;

        public string UserCode => null;
        public bool IsAuthenticated => false;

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
