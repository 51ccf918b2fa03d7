/*
 * Applies a boxer's innate fight skills during a round. Setup stores the scene controller and both
 * boxers, allocates one on/off flag per skill and subscribes CheckSkillTriggers to the
 * controller's RoundTimer event. On each tick, each skill's suffix decides whether its trigger has
 * started or ended, and only a change of state calls ActivateSkillEffects. That method scales one
 * stat chosen by the prefix, either on this boxer's model directly or on the opponent's, where the
 * opponent's own FightBoxerSkill computes the new value. Both boxers' components must be set up
 * before a tick reaches an opponent effect.
 */
using System.Collections.Generic;
using UnityEngine;

namespace wcbm
{
    public class FightBoxerSkill : MonoBehaviour
    {
        private FightSceneController controller;
        private FightBoxerController boxerController;
        private IList<Skill> boxerSkills;
        /// <summary>
        /// Runs parallel to boxerSkills and is true while that skill's effect is applied, so each
        /// multiplier is applied once per activation and removed once instead of compounding on
        /// every tick.
        /// </summary>
        private bool[] skillStates;
        [SerializeField] private FightBoxerController opponentController;
        /// <summary>
        /// The opponent object's own skill component; its boxerController is the opponent boxer,
        /// which is why it can compute changes on the opponent's model.
        /// </summary>
        private FightBoxerSkill opponentFightSkill;

        public void Setup(FightSceneController controller)
        {
            this.controller = controller;
            boxerController = GetComponent<FightBoxerController>();
            // The opponent must carry a FightBoxerSkill, and that component's Setup must also run
            // before opponent-targeted effects fire, because Setup fills its boxerController.
            opponentFightSkill = opponentController.GetComponent<FightBoxerSkill>();

            boxerSkills = boxerController.Boxer.GetInnateSkills();
            // Each index of skillStates matches the same index in boxerSkills, and
            // CheckSkillTriggers reads both with one index.
            skillStates = new bool[boxerSkills.Count];
            ResetSkillStates();

            // From here on, each RoundTimer invocation passes the timer value to
            // CheckSkillTriggers until UnsubscribeToRoundTimerEvent removes the handler.
            controller.RoundTimer += CheckSkillTriggers;
        }

        /// <summary>
        /// Each suffix pairs an on-condition with an off-condition, and checking the flag on both
        /// sides makes the pair fire only on changes. Start, Luck, Tempo, Bully and Rival switch
        /// off when their condition reverses; the others stay on until the timer reaches zero or
        /// below.
        /// </summary>
        private void CheckSkillTriggers(int timer)
        {
            for (int i = 0, count = boxerSkills.Count; i < count; i++)
            {
                var curSkill = boxerSkills[i];

                switch (curSkill.suffix)
                {
                    case SkillSuffix.Start:
                        // The skill is active while the timer is 13 or more and switches off as
                        // soon as it drops below: a value of 13 turns it on and 12 turns it off.
                        if (timer >= 13 && !skillStates[i])
                        {
                            skillStates[i] = true;
                            ActivateSkillEffects(curSkill.prefix, skillStates[i]);
                        }
                        else if (timer < 13 && skillStates[i])
                        {
                            skillStates[i] = false;
                            ActivateSkillEffects(curSkill.prefix, skillStates[i]);
                        }

                        break;
                    case SkillSuffix.Luck:
                        // This is the boxer's own HP ratio. At 30 of 100 HP the ratio is 0.3,
                        // which counts as low and activates the skill, and any rise above 0.3
                        // deactivates it again.
                        float boxerHPPercentage = boxerController.CurHP / boxerController.MaxHP;
                        if (boxerHPPercentage <= 0.3f && !skillStates[i])
                        {
                            skillStates[i] = true;
                            ActivateSkillEffects(curSkill.prefix, skillStates[i]);
                        }
                        else if (boxerHPPercentage > 0.3f && skillStates[i])
                        {
                            skillStates[i] = false;
                            ActivateSkillEffects(curSkill.prefix, skillStates[i]);
                        }

                        break;
                    case SkillSuffix.Brace:
                        // The skill turns on once this boxer gets tired, but it only turns off
                        // when the timer reaches zero or below, even if GotTired becomes false
                        // earlier.
                        if (boxerController.GotTired && !skillStates[i])
                        {
                            skillStates[i] = true;
                            ActivateSkillEffects(curSkill.prefix, skillStates[i]);
                        }
                        else if (timer <= 0 && skillStates[i])
                        {
                            skillStates[i] = false;
                            ActivateSkillEffects(curSkill.prefix, skillStates[i]);
                        }

                        break;
                    case SkillSuffix.Tempo:
                        // This is the inverse of Brace's trigger: the skill is on while this boxer
                        // is not tired and off as soon as it is.
                        if (!boxerController.GotTired && !skillStates[i])
                        {
                            skillStates[i] = true;
                            ActivateSkillEffects(curSkill.prefix, skillStates[i]);
                        }
                        else if (boxerController.GotTired && skillStates[i])
                        {
                            skillStates[i] = false;
                            ActivateSkillEffects(curSkill.prefix, skillStates[i]);
                        }

                        break;
                    case SkillSuffix.Bully:
                        // Uses the same 30 percent threshold as Luck, measured on the opponent.
                        float opponentHPPercentage = opponentController.CurHP / opponentController.MaxHP;
                        if (opponentHPPercentage <= 0.3f && !skillStates[i])
                        {
                            skillStates[i] = true;
                            ActivateSkillEffects(curSkill.prefix, skillStates[i]);
                        }
                        else if (opponentHPPercentage > 0.3f && skillStates[i])
                        {
                            skillStates[i] = false;
                            ActivateSkillEffects(curSkill.prefix, skillStates[i]);
                        }

                        break;
                    case SkillSuffix.Opening:
                        // Works like Brace but follows the opponent's tiredness.
                        if (opponentController.GotTired && !skillStates[i])
                        {
                            skillStates[i] = true;
                            ActivateSkillEffects(curSkill.prefix, skillStates[i]);
                        }
                        else if (timer <= 0 && skillStates[i])
                        {
                            skillStates[i] = false;
                            ActivateSkillEffects(curSkill.prefix, skillStates[i]);
                        }

                        break;
                    case SkillSuffix.Rival:
                        // The skill is on while the opponent is not tired and off once the
                        // opponent tires.
                        if (!opponentController.GotTired && !skillStates[i])
                        {
                            skillStates[i] = true;
                            ActivateSkillEffects(curSkill.prefix, skillStates[i]);
                        }
                        else if (opponentController.GotTired && skillStates[i])
                        {
                            skillStates[i] = false;
                            ActivateSkillEffects(curSkill.prefix, skillStates[i]);
                        }

                        break;
                    case SkillSuffix.Strike:
                        // Event skills read a flag on the shared scene controller. When the timer
                        // runs out, the skill turns off and clears that flag, and every other
                        // reader of the controller then also sees it as false.
                        if (controller.DidPlayerCrit && !skillStates[i])
                        {
                            skillStates[i] = true;
                            ActivateSkillEffects(curSkill.prefix, skillStates[i]);
                        }
                        else if (timer <= 0 && skillStates[i])
                        {
                            skillStates[i] = false;
                            // Without this reset, the flag would still be set and would turn the
                            // skill back on at the next tick.
                            controller.DidPlayerCrit = false;
                            ActivateSkillEffects(curSkill.prefix, skillStates[i]);
                        }

                        break;
                    // Interrupt and Poise follow the Strike pattern, using the player's block and
                    // dodge flags.
                    case SkillSuffix.Interrupt:
                        if (controller.DidPlayerBlock && !skillStates[i])
                        {
                            skillStates[i] = true;
                            ActivateSkillEffects(curSkill.prefix, skillStates[i]);
                        }
                        else if (timer <= 0 && skillStates[i])
                        {
                            skillStates[i] = false;
                            controller.DidPlayerBlock = false;
                            ActivateSkillEffects(curSkill.prefix, skillStates[i]);
                        }

                        break;
                    case SkillSuffix.Poise:
                        if (controller.DidPlayerDodge && !skillStates[i])
                        {
                            skillStates[i] = true;
                            ActivateSkillEffects(curSkill.prefix, skillStates[i]);
                        }
                        else if (timer <= 0 && skillStates[i])
                        {
                            skillStates[i] = false;
                            controller.DidPlayerDodge = false;
                            ActivateSkillEffects(curSkill.prefix, skillStates[i]);
                        }

                        break;
                    // Rage, Counter and Whiff mirror the player cases, using the opponent's crit,
                    // block and dodge flags.
                    case SkillSuffix.Rage:
                        if (controller.DidOpponentCrit && !skillStates[i])
                        {
                            skillStates[i] = true;
                            ActivateSkillEffects(curSkill.prefix, skillStates[i]);
                        }
                        else if (timer <= 0 && skillStates[i])
                        {
                            skillStates[i] = false;
                            controller.DidOpponentCrit = false;
                            ActivateSkillEffects(curSkill.prefix, skillStates[i]);
                        }

                        break;
                    case SkillSuffix.Counter:
                        if (controller.DidOpponentBlock && !skillStates[i])
                        {
                            skillStates[i] = true;
                            ActivateSkillEffects(curSkill.prefix, skillStates[i]);
                        }
                        else if (timer <= 0 && skillStates[i])
                        {
                            skillStates[i] = false;
                            controller.DidOpponentBlock = false;
                            ActivateSkillEffects(curSkill.prefix, skillStates[i]);
                        }

                        break;
                    case SkillSuffix.Whiff:
                        if (controller.DidOpponentDodge && !skillStates[i])
                        {
                            skillStates[i] = true;
                            ActivateSkillEffects(curSkill.prefix, skillStates[i]);
                        }
                        else if (timer <= 0 && skillStates[i])
                        {
                            skillStates[i] = false;
                            controller.DidOpponentDodge = false;
                            ActivateSkillEffects(curSkill.prefix, skillStates[i]);
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// An effect is applied by multiplying a stat and removed by dividing by the same factor,
        /// which restores the value up to float rounding: BaseDamage 10 becomes 11, then 11 / 1.1 =
        /// 10. Self prefixes raise this boxer's stat by a factor of 1.1, except PunchInterval,
        /// which is scaled by 0.9. The other prefixes hand the calculation to the opponent's
        /// component and write the result onto the opponent's model.
        /// </summary>
        private void ActivateSkillEffects(SkillPrefix prefix, bool activate)
        {
            switch (prefix)
            {
                case SkillPrefix.Strong:
                    boxerController.Model.BaseDamage = activate ? boxerController.Model.BaseDamage * 1.1f : boxerController.Model.BaseDamage / 1.1f;
                    break;
                case SkillPrefix.Resilient:
                    boxerController.Model.BlockAmount = activate ? boxerController.Model.BlockAmount * 1.1f : boxerController.Model.BlockAmount / 1.1f;
                    break;
                case SkillPrefix.Quick:
                    boxerController.Model.PunchInterval = activate ? boxerController.Model.PunchInterval * .9f : boxerController.Model.PunchInterval / .9f;
                    break;
                case SkillPrefix.Precise:
                    boxerController.Model.HitAccuracy = activate ? boxerController.Model.HitAccuracy * 1.1f : boxerController.Model.HitAccuracy / 1.1f;
                    break;
                case SkillPrefix.Evasive:
                    boxerController.Model.Dodging = activate ? boxerController.Model.Dodging * 1.1f : boxerController.Model.Dodging / 1.1f;
                    break;
                case SkillPrefix.Steadfast:
                    boxerController.Model.StaminaRecovery = activate ? boxerController.Model.StaminaRecovery * 1.1f : boxerController.Model.StaminaRecovery / 1.1f;
                    break;
                case SkillPrefix.Hindering:
                    boxerController.Model.BlockChance = activate ? boxerController.Model.BlockChance * 1.1f : boxerController.Model.BlockChance / 1.1f;
                    break;
                case SkillPrefix.Fatal:
                    boxerController.Model.CriticalChance = activate ? boxerController.Model.CriticalChance * 1.1f : boxerController.Model.CriticalChance / 1.1f;
                    break;
                case SkillPrefix.Tough:
                    // SkillEffectToOpponent reads the current value from the opponent's own
                    // boxerController, so the returned number is the opponent's stat scaled, not
                    // this boxer's.
                    opponentController.Model.BaseDamage = opponentFightSkill.SkillEffectToOpponent(prefix, activate);
                    break;
                case SkillPrefix.Rending:
                    opponentController.Model.BlockAmount = opponentFightSkill.SkillEffectToOpponent(prefix, activate);
                    break;
                case SkillPrefix.Cold:
                    opponentController.Model.PunchInterval = opponentFightSkill.SkillEffectToOpponent(prefix, activate);
                    break;
                case SkillPrefix.Flashy:
                    opponentController.Model.HitAccuracy = opponentFightSkill.SkillEffectToOpponent(prefix, activate);
                    break;
                case SkillPrefix.Charming:
                    opponentController.Model.Dodging = opponentFightSkill.SkillEffectToOpponent(prefix, activate);
                    break;
                case SkillPrefix.Faint:
                    opponentController.Model.StaminaRecovery = opponentFightSkill.SkillEffectToOpponent(prefix, activate);
                    break;
                case SkillPrefix.Bare:
                    opponentController.Model.BlockChance = opponentFightSkill.SkillEffectToOpponent(prefix, activate);
                    break;
                case SkillPrefix.Erratic:
                    opponentController.Model.CriticalChance = opponentFightSkill.SkillEffectToOpponent(prefix, activate);
                    break;
            }
        }

        /// <summary>
        /// Computes, from this component's own boxer model, the value that a debuff should leave.
        /// The stat is multiplied by 0.9 on activation and divided by 0.9 on removal, except
        /// PunchInterval, which uses 1.1 the same way. The method only returns the number and the
        /// caller assigns it: a CriticalChance of 0.2 becomes 0.18 under Erratic and 0.18 / 0.9 =
        /// 0.2 afterwards.
        /// </summary>
        public float SkillEffectToOpponent(SkillPrefix prefix, bool activate)
        {
            switch (prefix)
            {
                case SkillPrefix.Tough:
                    return activate ? boxerController.Model.BaseDamage * .9f : boxerController.Model.BaseDamage / .9f;
                case SkillPrefix.Rending:
                    return activate ? boxerController.Model.BlockAmount * .9f : boxerController.Model.BlockAmount / .9f;
                case SkillPrefix.Cold:
                    return activate ? boxerController.Model.PunchInterval * 1.1f : boxerController.Model.PunchInterval / 1.1f;
                case SkillPrefix.Flashy:
                    return activate ? boxerController.Model.HitAccuracy * .9f : boxerController.Model.HitAccuracy / .9f;
                case SkillPrefix.Charming:
                    return activate ? boxerController.Model.Dodging * .9f : boxerController.Model.Dodging / .9f;
                case SkillPrefix.Faint:
                    return activate ? boxerController.Model.StaminaRecovery * .9f : boxerController.Model.StaminaRecovery / .9f;
                case SkillPrefix.Bare:
                    return activate ? boxerController.Model.BlockChance * .9f : boxerController.Model.BlockChance / .9f;
                case SkillPrefix.Erratic:
                    return activate ? boxerController.Model.CriticalChance * .9f : boxerController.Model.CriticalChance / .9f;
                // Reached only for prefixes that target the caller's own boxer, which
                // ActivateSkillEffects never sends here.
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Clears the flags only; a multiplier already applied to a model is not reversed.
        /// </summary>
        public void ResetSkillStates()
        {
            for (int i = 0; i < skillStates.Length; i++)
                skillStates[i] = false;
        }

        /// <summary>
        /// Stops CheckSkillTriggers from running on later RoundTimer ticks; OnDestroy also calls
        /// this.
        /// </summary>
        public void UnsubscribeToRoundTimerEvent()
        {
            controller.RoundTimer -= CheckSkillTriggers;
        }

        private void OnDestroy()
        {
            UnsubscribeToRoundTimerEvent();
        }
    }
}
