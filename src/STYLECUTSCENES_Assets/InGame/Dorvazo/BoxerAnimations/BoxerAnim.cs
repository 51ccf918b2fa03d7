namespace wcbm
{
    /// <summary>
    /// Boxer animations. The name is part of the spritesheet names ({part}_{O|S}_{anim}_{index}).
    /// The punch and evade names the fight logic plays are other names of the drawn animations.
    /// </summary>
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
        HookLRAJab = Jab,
        RightJab = Cross,
        LeanBack = Step,
        DuckToLeft = WeaveLeft,
        DuckToRight = WeaveRight
    }
}
