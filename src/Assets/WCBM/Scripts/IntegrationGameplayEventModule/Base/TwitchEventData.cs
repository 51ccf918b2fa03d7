/*
 * Carries custom event data: redeemer name and id, or winning poll index.
 */
using UnityEngine;

namespace IntegrationGameplayEventModule{
    public class TwitchEventData : Object
    {

        public string userName;
        public string userId;

        public int choiceIndex;
    }
}
