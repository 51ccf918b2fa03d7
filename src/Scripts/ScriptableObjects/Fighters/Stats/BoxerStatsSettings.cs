/*
 * Holds serialized effect ranges in a ScriptableObject singleton and turns boxer stat values into
 * combat effects. Each getter passes one to three stats, each paired with the range named after
 * the effect and that stat, to a GetStatEffect overload. The FloatRange overloads unpack Min and
 * Max and defer to the float overloads. There, every stat goes through the same fixed progression
 * call and is then mapped with its own Min and Max, and results from several stats are plain
 * averages.
 */
using UnityEngine;
using NoxLibrary;

[CreateAssetMenu(fileName = "BoxerStatsSettings", menuName = "ScriptableObjects/Settings/Boxer Stats")]
public class BoxerStatsSettings : SingletonSO<BoxerStatsSettings>
{
    /// <summary>
    /// Each field is named effect_stat and supplies the Min and Max used when that stat is mapped
    /// for that effect.
    /// </summary>
    [SerializeField] private FloatRange critChance_Accuracy;
    [SerializeField] private FloatRange blockChance_Blocking;
    [SerializeField] private FloatRange blockAmount_Blocking;
    [SerializeField] private FloatRange blockBreaking_Strength;
    [SerializeField] private FloatRange blockResisting_Strength;
    [SerializeField] private FloatRange baseDamage_Strength;
    [SerializeField] private FloatRange baseDamage_Accuracy;
    [SerializeField] private FloatRange baseDamage_Footwork;
    [SerializeField] private FloatRange punchInterval_Speed;
    [SerializeField] private FloatRange stanceSwitchDelay_Footwork;
    [SerializeField] private FloatRange staminaLoss_Technique;
    [SerializeField] private FloatRange Accuracy_Speed;
    [SerializeField] private FloatRange Accuracy_Accuracy;
    [SerializeField] private FloatRange Dodging_Speed;
    [SerializeField] private FloatRange Dodging_Footwork;
    [SerializeField] private FloatRange HP_Endurance;
    [SerializeField] private FloatRange Stamina_Endurance;
    [SerializeField] private FloatRange StaminaRecovery_Technique;

    public float GetCritChance(float accuracy)
    {
        return GetStatEffect(accuracy, critChance_Accuracy);
    }

    public float GetBlockChance(float blocking)
    {
        return GetStatEffect(blocking, blockChance_Blocking);
    }

    public float GetBlockAmount(float blocking)
    {
        return GetStatEffect(blocking, blockAmount_Blocking);
    }

    public float GetBlockBreaking(float strength)
    {
        return GetStatEffect(strength, blockBreaking_Strength);
    }

    public float GetBlockResisting(float strength)
    {
        return GetStatEffect(strength, blockResisting_Strength);
    }

    public float GetBaseDamage(float strength, float accuracy, float footwork)
    {
        // Strength, accuracy and footwork count equally: per-stat effects of 10, 20 and 30 give
        // 20.
        return GetStatEffect(strength, baseDamage_Strength, accuracy, baseDamage_Accuracy, footwork, baseDamage_Footwork);
    }

    public float GetPunchInterval(float speed)
    {
        return GetStatEffect(speed, punchInterval_Speed);
    }

    public float GetStanceSwitch(float footwork)
    {
        return GetStatEffect(footwork, stanceSwitchDelay_Footwork);
    }

    public float GetStaminaLoss(float technique)
    {
        return GetStatEffect(technique, staminaLoss_Technique);
    }
    public float GetAccuracy(float speed, float accuracy)
    {
        // Averages the speed-driven and accuracy-driven effects; for example, 0.2 and 0.4 give
        // 0.3.
        return GetStatEffect(speed, Accuracy_Speed, accuracy, Accuracy_Accuracy);
    }

    public float GetDodging(float speed, float footwork)
    {
        return GetStatEffect(speed, Dodging_Speed, footwork, Dodging_Footwork);
    }

    public float GetHp(float endurance)
    {
        return GetStatEffect(endurance, HP_Endurance);
    }

    public float GetStamina(float endurance)
    {
        return GetStatEffect(endurance, Stamina_Endurance);
    }

    public float GetStaminaRecovery(float technique)
    {
        return GetStatEffect(technique, StaminaRecovery_Technique);
    }

    public float GetStatEffect(float statValue, FloatRange effectRange)
    {
        // Only unpacks the range; the mapping itself happens in the float overload.
        return GetStatEffect(statValue, effectRange.Min, effectRange.Max);
    }

    public float GetStatEffect(float statValueA, FloatRange effectRangeA, float statValueB, FloatRange effectRangeB)
    {
        return GetStatEffect(statValueA, effectRangeA.Min, effectRangeA.Max, statValueB, effectRangeB.Min, effectRangeB.Max);
    }
    public float GetStatEffect(float statValueA, FloatRange effectRangeA, float statValueB, FloatRange effectRangeB, float statValueC, FloatRange effectRangeC)
    {
        return GetStatEffect(statValueA, effectRangeA.Min, effectRangeA.Max, statValueB, effectRangeB.Min, effectRangeB.Max, statValueC, effectRangeC.Min , effectRangeC.Max);
    }

    // NOTE: This is specifically made for increasing stat progressions
    public float GetStatEffect(float statValue, float minEffect, float maxEffect)
    {
        // The progression arguments are fixed, so every getter's stats follow the same curve, and
        // only minEffect and maxEffect differ between effects.
        return Mathn.ToAbsolute(MegaFormulas.OverallProgression(statValue, 0, 1, 0, 100, 50, 0.5f), minEffect, maxEffect);
    }

    public float GetStatEffect(float statValueA, float minEffectA, float maxEffectA, float statValueB, float minEffectB, float maxEffectB)
    {
        // Each stat is mapped through its own range before averaging, so the two ranges may differ
        // in scale.
        return (GetStatEffect(statValueA, minEffectA, maxEffectA) + GetStatEffect(statValueB, minEffectB, maxEffectB)) / 2f;
    }
    public float GetStatEffect(float statValueA, float minEffectA, float maxEffectA, float statValueB, float minEffectB, float maxEffectB, float statValueC, float minEffectC, float maxEffectC)
    {
        // Same as the two-stat form with a divisor of 3, so each stat carries a third of the
        // result.
        return (GetStatEffect(statValueA, minEffectA, maxEffectA) + GetStatEffect(statValueB, minEffectB, maxEffectB) + GetStatEffect(statValueC, minEffectC, maxEffectC)) / 3f;
    }


}
