// Stand-in for the datastream event body the game's Muxy extension sends (read with JsonUtility): poll votes or a profile picture URL.
using System;

namespace MuxyGameLink
{
    [Serializable]
    public class DatastreamEvent
    {
        public int[] pollData = new int[0];
        public string profileURL = "";
    }
}
