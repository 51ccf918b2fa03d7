/*
 * Lists the boxer animations; Idle is 0 and the following names count up in order.
 */
namespace wcbm
{
    public enum BoxerAnim
    {
        Idle,
        BlockHit,
        Blocking,
        CleanHit,
        Cross,
        Duck,
        HitLeft,
        HitRight,
        Jab,
        KO,
        LeftHook,
        RightHook,
        Step,
        Tired,
        WeaveLeft,
        WeaveRight,
        DeclaredWinner,
        DeclaredLoser,
        /// <summary>
        /// These aliases reuse earlier values, so HookLRAJab equals Jab and the two cannot be told
        /// apart at runtime.
        /// </summary>
        HookLRAJab = Jab,
        RightJab = Cross,
        LeanBack = Step,
        DuckToLeft = WeaveLeft,
        DuckToRight = WeaveRight
    }
}
