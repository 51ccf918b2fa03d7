// Stand-in for Galaxy.Api.IUserStatsAndAchievementsRetrieveListener (GOG Galaxy SDK): told whether a user's stats and achievements were fetched.
namespace Galaxy.Api
{
    public abstract class IUserStatsAndAchievementsRetrieveListener
    {
        public enum FailureReason
        {
            FAILURE_REASON_UNDEFINED
        }

        public abstract void OnUserStatsAndAchievementsRetrieveSuccess(GalaxyID userID);

        public abstract void OnUserStatsAndAchievementsRetrieveFailure(GalaxyID userID, FailureReason failureReason);
    }
}
