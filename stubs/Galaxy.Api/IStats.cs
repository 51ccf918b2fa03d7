// Stand-in for Galaxy.Api.IStats (GOG Galaxy SDK): the signed-in user's stats and achievements, kept in this process:
// fetched only for the signed-in user, achievements set locally and kept as stored once StoreStatsAndAchievements runs while signed in.
using System.Collections.Generic;

namespace Galaxy.Api
{
    public class IStats
    {
        private readonly HashSet<string> setAchievements = new HashSet<string>();
        private readonly HashSet<string> storedAchievements = new HashSet<string>();

        public void RequestUserStatsAndAchievements(GalaxyID userID, IUserStatsAndAchievementsRetrieveListener listener = null)
        {
            bool ownUser = userID != null && userID.Equals(GalaxyInstance.User().GetGalaxyID());
            if (GalaxyInstance.User().SignedIn && ownUser)
            {
                listener?.OnUserStatsAndAchievementsRetrieveSuccess(userID);
            }
            else
            {
                listener?.OnUserStatsAndAchievementsRetrieveFailure(userID, IUserStatsAndAchievementsRetrieveListener.FailureReason.FAILURE_REASON_UNDEFINED);
            }
        }

        public void SetAchievement(string name)
        {
            setAchievements.Add(name);
        }

        public void StoreStatsAndAchievements()
        {
            if (GalaxyInstance.User().SignedIn)
            {
                storedAchievements.UnionWith(setAchievements);
            }
        }
    }
}
