/*
 * Applies one boxer's innate skills during a fight by watching the round timer and toggling stat
 * modifiers on that boxer or on its opponent. Setup caches both boxers' components, sizes one
 * on/off flag per skill and subscribes CheckSkillTriggers to the scene controller's RoundTimer
 * event. On each tick, every skill's suffix condition is tested against the timer, hit points,
 * tiredness or the shared crit/block/dodge flags. ActivateSkillEffects then scales a stat by its
 * prefix, routing opponent debuffs through the opponent's own component via SkillEffectToOpponent.
 * Both boxers carry this component and read and clear the same controller flags, each from its own
 * side.
 */
using System.Collections.Generic;
using UnityEngine;

namespace wcbm
{
    public class FightBoxerSkill : MonoBehaviour
    {
        /// <summary>
        /// Scene controller that raises RoundTimer and owns the crit, block and dodge flags shared
        /// by both boxers.
        /// </summary>
        private FightSceneController controller;
        private FightBoxerController boxerController;
        /// <summary>
        /// Innate skills read in Setup; the index of each matches its entry in skillStates.
        /// </summary>
        private IList<Skill> boxerSkills;
        /// <summary>
        /// One flag per skill, true while its effect is applied, so each effect is applied once on
        /// entering its condition and undone once on leaving it.
        /// </summary>
        private bool[] skillStates;
        /// <summary>
        /// Assigned in the Inspector; Setup reads its FightBoxerSkill, so it must carry one.
        /// </summary>
        [SerializeField] private FightBoxerController opponentController;
        private FightBoxerSkill opponentFightSkill;
        /// <summary>
        /// Picks which side's flags in the scene controller count as this boxer's own and which as
        /// the opponent's.
        /// </summary>
        private bool isOpponent;

        /// <summary>
        /// Must run before the first RoundTimer tick: skillStates is allocated here, and the
        /// subscription comes last so no tick arrives before the skills are loaded.
        /// </summary>
        public void Setup(FightSceneController controller)
        {
            this.controller = controller;
            boxerController = GetComponent<FightBoxerController>();
            opponentFightSkill = opponentController.GetComponent<FightBoxerSkill>();
            // True only when this component sits on the boxer the scene controller holds as
            // OpponentController; otherwise it plays the player's side.
            isOpponent = boxerController == controller.OpponentController;

            boxerSkills = boxerController.Boxer.GetInnateSkills();
            skillStates = new bool[boxerSkills.Count];
            ResetSkillStates();

            controller.RoundTimer += CheckSkillTriggers;
        }

        /// <summary>
        /// Invoked on each RoundTimer tick with the current timer value. Each case only acts when
        /// its condition and the skill's flag disagree, so repeated ticks under the same condition
        /// do nothing.
        /// </summary>
        private void CheckSkillTriggers(int timer)
        {
            // Ref locals alias the controller's fields, so the assignments below that clear these
            // flags write straight back to the shared controller state.
            ref bool didCrit = ref isOpponent ? ref controller.DidOpponentCrit : ref controller.DidPlayerCrit;
            ref bool didBlock = ref isOpponent ? ref controller.DidOpponentBlock : ref controller.DidPlayerBlock;
            ref bool didDodge = ref isOpponent ? ref controller.DidOpponentDodge : ref controller.DidPlayerDodge;
            // These swap sides: for the opponent component they point at the player's flags, so
            // the opponent's Rage reads the same field the player's Strike reads.
            ref bool opponentDidCrit = ref isOpponent ? ref controller.DidPlayerCrit : ref controller.DidOpponentCrit;
            ref bool opponentDidBlock = ref isOpponent ? ref controller.DidPlayerBlock : ref controller.DidOpponentBlock;
            ref bool opponentDidDodge = ref isOpponent ? ref controller.DidPlayerDodge : ref controller.DidOpponentDodge;
            for (int i = 0, count = boxerSkills.Count; i < count; i++)
            {
                var curSkill = boxerSkills[i];

                switch (curSkill.suffix)
                {
                    // Active while the timer reads 13 or more; a tick at 12 turns the effect off.
                    case SkillSuffix.Start:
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
                    // Tracks this boxer's own hit point fraction: for example 25 of 100 gives
                    // 0.25, which turns the effect on, and healing above 0.3 turns it off again.
                    case SkillSuffix.Luck:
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
                    // Switched on when this boxer tires but only switched off when the timer
                    // reaches zero, so recovering mid-round keeps the bonus.
                    case SkillSuffix.Brace:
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
                    // The reverse of Brace: on while this boxer is not tired, off as soon as it
                    // tires, and on again after it recovers.
                    case SkillSuffix.Tempo:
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
                    // Same as Luck but measured on the opponent's hit points, so this boxer gains
                    // while the opponent is at 30 percent or less.
                    case SkillSuffix.Bully:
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
                    // Uses the opponent's tiredness and, like Brace, holds until the timer reaches
                    // zero.
                    case SkillSuffix.Opening:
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
                    // Triggered by this boxer's own crit flag and held until the timer reaches
                    // zero; the flag is cleared only when the effect ends, so it stays raised for
                    // the rest of the round.
                    case SkillSuffix.Strike:
                        if (didCrit && !skillStates[i])
                        {
                            skillStates[i] = true;
                            ActivateSkillEffects(curSkill.prefix, skillStates[i]);
                        }
                        else if (timer <= 0 && skillStates[i])
                        {
                            skillStates[i] = false;
                            // Clears the shared controller field; the other boxer's Rage reads the
                            // same field, so whichever component handles the zero tick first
                            // clears it for both.
                            didCrit = false;
                            ActivateSkillEffects(curSkill.prefix, skillStates[i]);
                        }

                        break;
                    // Same pattern as Strike, keyed on this boxer's block flag.
                    case SkillSuffix.Interrupt:
                        if (didBlock && !skillStates[i])
                        {
                            skillStates[i] = true;
                            ActivateSkillEffects(curSkill.prefix, skillStates[i]);
                        }
                        else if (timer <= 0 && skillStates[i])
                        {
                            skillStates[i] = false;
                            didBlock = false;
                            ActivateSkillEffects(curSkill.prefix, skillStates[i]);
                        }

                        break;
                    // Same pattern as Strike, keyed on this boxer's dodge flag.
                    case SkillSuffix.Poise:
                        if (didDodge && !skillStates[i])
                        {
                            skillStates[i] = true;
                            ActivateSkillEffects(curSkill.prefix, skillStates[i]);
                        }
                        else if (timer <= 0 && skillStates[i])
                        {
                            skillStates[i] = false;
                            didDodge = false;
                            ActivateSkillEffects(curSkill.prefix, skillStates[i]);
                        }

                        break;
                    // Keyed on the opponent's crit flag, which this component also clears at round
                    // end.
                    case SkillSuffix.Rage:
                        if (opponentDidCrit && !skillStates[i])
                        {
                            skillStates[i] = true;
                            ActivateSkillEffects(curSkill.prefix, skillStates[i]);
                        }
                        else if (timer <= 0 && skillStates[i])
                        {
                            skillStates[i] = false;
                            opponentDidCrit = false;
                            ActivateSkillEffects(curSkill.prefix, skillStates[i]);
                        }

                        break;
                    // Keyed on the opponent's block flag, which this component also clears at
                    // round end.
                    case SkillSuffix.Counter:
                        if (opponentDidBlock && !skillStates[i])
                        {
                            skillStates[i] = true;
                            ActivateSkillEffects(curSkill.prefix, skillStates[i]);
                        }
                        else if (timer <= 0 && skillStates[i])
                        {
                            skillStates[i] = false;
                            opponentDidBlock = false;
                            ActivateSkillEffects(curSkill.prefix, skillStates[i]);
                        }

                        break;
                    // Keyed on the opponent's dodge flag, which this component also clears at
                    // round end.
                    case SkillSuffix.Whiff:
                        if (opponentDidDodge && !skillStates[i])
                        {
                            skillStates[i] = true;
                            ActivateSkillEffects(curSkill.prefix, skillStates[i]);
                        }
                        else if (timer <= 0 && skillStates[i])
                        {
                            skillStates[i] = false;
                            opponentDidDodge = false;
                            ActivateSkillEffects(curSkill.prefix, skillStates[i]);
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Applies a prefix when activate is true and undoes it when false by dividing by the same
        /// factor; for example, BaseDamage 10 goes to 11 and back to 10, up to float rounding.
        /// Because changes multiply, several active skills can end in any order.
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
                // A factor of 0.9 shortens the interval between punches, so this buffs rather than
                // weakens.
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
                // Opponent-side prefixes from here on: the opponent's component computes the new
                // value from the opponent's own model, so that component's Setup must already have
                // run.
                case SkillPrefix.Tough:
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
        /// Returns the modified value of this boxer's stat for a debuff applied by the other boxer;
        /// the caller writes it back into this boxer's model. Most stats are cut by 0.9, while Cold
        /// stretches PunchInterval by 1.1, slowing punches. Dividing on deactivation restores the
        /// value.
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
                // Reached only for prefixes without an opponent case; ActivateSkillEffects never
                // passes those here.
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Clears the bookkeeping only; stat changes already applied to either model stay in place.
        /// </summary>
        public void ResetSkillStates()
        {
            for (int i = 0; i < skillStates.Length; i++)
                skillStates[i] = false;
        }

        /// <summary>
        /// Detaches the tick handler so a destroyed component is no longer called by the scene
        /// controller.
        /// </summary>
        public void UnsubscribeToRoundTimerEvent()
        {
            controller.RoundTimer -= CheckSkillTriggers;
        }

        /// <summary>
        /// Unity calls this when the object is destroyed, dropping the event subscription made in
        /// Setup.
        /// </summary>
        private void OnDestroy()
        {
            UnsubscribeToRoundTimerEvent();
        }
    }
}
