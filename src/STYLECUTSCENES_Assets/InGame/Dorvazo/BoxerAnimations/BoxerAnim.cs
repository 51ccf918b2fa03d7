namespace wcbm
{
    /// <summary>
    /// Boxer animations. The name is part of the spritesheet names ({part}_{O|S}_{anim}_{index}).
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
        HookLRAJab,
        RightJab,
        LeanBack,
        DuckToLeft,
        DuckToRight
    }
}
