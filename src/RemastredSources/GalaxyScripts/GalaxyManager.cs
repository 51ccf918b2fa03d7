/*
 * Static access to the Galaxy SDK user's ID, plus one shared listener whose callbacks only log
 * whether stats and achievements were retrieved.
 */
using Galaxy.Api;
using UnityEngine;

public static class GalaxyManager
{
    /// <summary>
    /// A getter, so the SDK is queried on every read and the ID is not cached.
    /// </summary>
    public static GalaxyID GetGalaxyID => GalaxyInstance.User().GetGalaxyID();

    /// <summary>
    /// A single instance created once and kept for the whole process.
    /// </summary>
    public static StatsAndAchievementsListener StatsListener { get; } = new StatsAndAchievementsListener();

    public class StatsAndAchievementsListener : IUserStatsAndAchievementsRetrieveListener
    {
        public override void OnUserStatsAndAchievementsRetrieveSuccess(GalaxyID userID)
        {
            Debug.Log("Galaxy Stats and Achievements retrieved");
        }

        public override void OnUserStatsAndAchievementsRetrieveFailure(GalaxyID userID, FailureReason failureReason)
        {
            Debug.Log(string.Format("Galaxy Stats and Achievements retrieve failed: {0}", failureReason));
        }
    }
}
