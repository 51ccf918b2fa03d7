/*
 * Builds one boxer's fight stats once, in the constructor, by passing each adjusted attribute
 * through the stat settings' conversion methods. GetUpdatedStat does the adjusting: it scales the
 * raw attribute by the boxer's next-fight modifier, adds career-mode trainer bonuses and the
 * trinket bonus, then applies low-energy and spoiled penalties. Trainer bonuses depend on the
 * controller's appliedStaffFightEffects flag, which the constructor sets only after every stat is
 * computed. Opponents skip both trainer and trinket adjustments.
 */
using System;
using System.Linq;
using NoxLibrary;
using UnityEngine;

namespace wcbm
{
    [Serializable]
    public class FightBoxerModel
    {
        private Boxer _boxer;
        private Trinket _trinket;
        private bool isOpponent;
        private FightBoxerController controller;

        public float CriticalChance { get; set; }
        public float BlockChance { get; set; }
        public float BlockAmount { get; set; }
        public float BlockBreaking { get; set; }
        public float BlockResist { get; set; }
        public float BaseDamage { get; set; }
        /// <summary>
        /// With the default multiplier of 2, a base damage of 10 gives a critical hit of 20.
        /// </summary>
        public float CriticalDamage => CriticalDamageMultiplier * BaseDamage;
        public float CriticalDamageMultiplier { get; set; } = 2f;
        /// <summary>
        /// Expected damage per punch: with base 10, crit chance 0.2 and multiplier 2 this is 10 +
        /// 0.2 × 1 × 10 = 12.
        /// </summary>
        public float AverageDamage => BaseDamage + CriticalChance * (CriticalDamageMultiplier - 1) * BaseDamage;
        public float PunchInterval { get; set; }
        public float StanceSwitchDelay { get; set; }
        public float StaminaLoss { get; set; }
        public float HitAccuracy { get; set; }
        public float Dodging { get; set; }
        public float Hp { get; set; }
        public float Stamina { get; set; }
        public float StaminaRecovery { get; set; }

        public Trinket Trinket
        {
            get { return _trinket; }
        }

        public FightBoxerModel(FightBoxerController controller, BoxerStatsSettings boxerSettings, bool isOpponent = false)
        {
            this.controller = controller;
            _boxer = controller.Boxer;

            // Picks the first owned trinket equipped to this boxer on the current game date, or
            // null if there is none.
            this._trinket = GameData.GetOwnedTrinkets().FirstOrDefault(x => x.EquippedBoxerId == _boxer.GetId() && x.EquippedDate == GameData.GetCurrentDate());

            this.isOpponent = isOpponent;

            CriticalChance = boxerSettings.GetCritChance(GetUpdatedStat(BoxerAttributes.Accuracy));
            BlockChance = boxerSettings.GetBlockChance(GetUpdatedStat(BoxerAttributes.Blocking));
            BlockAmount = boxerSettings.GetBlockAmount(GetUpdatedStat(BoxerAttributes.Blocking));
            BlockBreaking = boxerSettings.GetBlockBreaking(GetUpdatedStat(BoxerAttributes.Strength));
            BlockResist = boxerSettings.GetBlockResisting(GetUpdatedStat(BoxerAttributes.Strength));

            BaseDamage = boxerSettings.GetBaseDamage(GetUpdatedStat(BoxerAttributes.Strength),
                GetUpdatedStat(BoxerAttributes.Accuracy), GetUpdatedStat(BoxerAttributes.Footwork));
            // The settings value is divided by 1000, so 500 becomes 0.5; the stance switch delay
            // below is scaled the same way.
            PunchInterval = boxerSettings.GetPunchInterval(GetUpdatedStat(BoxerAttributes.Speed)) / 1000f;
            StanceSwitchDelay = boxerSettings.GetStanceSwitch(GetUpdatedStat(BoxerAttributes.Footwork)) / 1000f;
            StaminaLoss = boxerSettings.GetStaminaLoss(GetUpdatedStat(BoxerAttributes.Technique));
            HitAccuracy = boxerSettings.GetAccuracy(GetUpdatedStat(BoxerAttributes.Speed),
                GetUpdatedStat(BoxerAttributes.Accuracy));
            Dodging = boxerSettings.GetDodging(GetUpdatedStat(BoxerAttributes.Speed),
                GetUpdatedStat(BoxerAttributes.Footwork));
            Hp = boxerSettings.GetHp(GetUpdatedStat(BoxerAttributes.Endurance));
            Stamina = boxerSettings.GetStamina(GetUpdatedStat(BoxerAttributes.Endurance));
            StaminaRecovery = boxerSettings.GetStaminaRecovery(GetUpdatedStat(BoxerAttributes.Technique));
            // Set only after all stats are read, so each GetUpdatedStat call above sees the flag's
            // earlier value. A later model built on this controller gets no trainer bonus.
            controller.appliedStaffFightEffects = true;

            LogStats();

        }

        private float GetUpdatedStat(BoxerAttributes statType)
        {
            float modifier = _boxer.GetStatModifierOnNextFight();

            // Trainer bonuses apply only in career mode, only to the player's boxer, and only
            // while the controller's flag is still false.
            if (GameData.GetGameMode() == GameMode.CareerMode && !controller.appliedStaffFightEffects && !isOpponent)
            {
                Trainer trainer = GameData.GetTrainer();

                if (trainer != null)
                {
                    switch (trainer.name)
                    {
                        case "Anthony Robinson":
                            // For this trainer, one attribute can get both branches. The
                            // highest-stat bonus is added first and the lowest-stat penalty is
                            // then subtracted.
                            if (statType == _boxer.GetHighestStatType())
                            {
                                modifier += trainer.paidDouble ? 0.1f : 0.05f;
                            }
                            if (statType == _boxer.GetLowestStatType())
                            {
                                modifier -= 0.05f;
                            }
                            break;
                        case "Dale Cook":
                            modifier += trainer.paidDouble ? 0.2f : 0.1f;
                            break;
                        case "Ivan Nguyen":
                            if (statType == _boxer.GetLowestStatType())
                                modifier += trainer.paidDouble ? 0.2f : 0.1f;
                            break;
                    }
                }
            }

            // The modifier multiplies the raw attribute value, so a modifier of 1.1 raises a stat
            // of 50 to 55.
            float final = (_boxer.GetStatValueByBoxerAttributes(statType)) * modifier;

            if (_trinket != null && !isOpponent)
            {
                // The trinket bonus is computed from the already modified value. The active event
                // adds a further quarter of it, so a bonus of 4 becomes 5.
                float bonus = _trinket.GetStatBonus(statType, final);
                if (DailyEventManager.AnEerieFeeling.IsActive())
                {
                    final += bonus + (bonus * 0.25f);
                }
                else
                {
                    final += bonus;
                }

            }
            if (_boxer.GetEnergy() <= 30)
            {
                // The energy cast to int gives a factor of (energy × 2 + 25) / 100. Energy 20
                // gives 0.65, 30 gives 0.85 and 0 gives 0.25.
                float diff = (int)_boxer.GetEnergy() * 2;
                diff += 25;
                diff *= 0.01F;
                final *= diff;
            }

            // Each spoiled unit cuts the stat by 5% compounding, so 2 units give 0.95² ≈ 0.9025.
            final *= Mathf.Pow(0.95f, _boxer.GetSpoiledAmount());

            return final;
        }

        private void LogStats()
        {

        }
    }

}
