/*
 * Logs each Galaxy authentication outcome. On success it asks Galaxy for the stats and
 * achievements of the ID that GalaxyManager supplies, and GalaxyManager's stats listener receives
 * the reply.
 */
using Galaxy.Api;
using UnityEngine;

public class AuthListener : IAuthListener
{
    public override void OnAuthFailure(FailureReason failureReason)
    {
        Debug.Log(string.Format("Galaxy Auth {0}", failureReason));
    }

    public override void OnAuthLost()
    {
        Debug.Log("Galaxy Auth Lost");
    }

    public override void OnAuthSuccess()
    {
        Debug.Log("Galaxy Auth Success");
        GalaxyInstance.Stats().RequestUserStatsAndAchievements(GalaxyManager.GetGalaxyID, GalaxyManager.StatsListener);
    }
}
