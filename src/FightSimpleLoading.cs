/*
 * A loading screen that restarts each time it is enabled. It waits at least minimumDuration
 * seconds in scaled time, then waits until no boxer sprite in the scene reports an animation still
 * loading. It then sets LoadingFinished and deactivates itself, which other code can poll before
 * starting the fight.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

namespace wcbm {
public class FightSimpleLoading : MonoBehaviour {
    [SerializeField] private float minimumDuration = 1f;

    public bool LoadingFinished { get; private set; }

    private void OnEnable() {
        LoadingFinished = false;
        StartCoroutine(LoadingRoutine());
    }

    private IEnumerator LoadingRoutine() {
        yield return new WaitForSeconds(minimumDuration);
        // Polled every frame. It searches the whole scene and checks every BoxerAnim on each
        // sprite, and a missing definition counts as loaded.
        yield return new WaitWhile(IsLoadingSprites);
        LoadingFinished = true;
        gameObject.SetActive(false);
    }

    private static bool IsLoadingSprites() {
        var anims = (BoxerAnim[])Enum.GetValues(typeof(BoxerAnim));
        return FindObjectsOfType<BoxerAnimatableSprite>()
            .Any(sprite => anims.Any(anim => sprite.GetBoxerAnimDefinition(anim)?.Loading ?? false));
    }

    /// <summary>
    /// Clears the finished state once the fight intro has started, ready for the next loading.
    /// </summary>
    public void Reset() {
        LoadingFinished = false;
    }
}
}
