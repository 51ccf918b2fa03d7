/*
 * Previews a boxer's energy after the scheduled trainings on the gym screen. On enable it reads
 * the selected boxer's energy, sets both bars to it and starts a loop that, every 0.75 seconds,
 * adds rest-day gains, subtracts skill and workout costs, clamps the result to 0 to 100 and
 * redraws the yellow bar and the text. The red bar stays at the starting energy, so the gap
 * between the two bars shows the change.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace wcbm
{
    public class StatTrainingEnergyDrain : MonoBehaviour
    {
        [SerializeField] private GymSceneController controller;
        [SerializeField] private Image fillYellowBar;
        [SerializeField] private Image fillRedBar;

        [SerializeField] private TMP_Text energyTextValue;
        [SerializeField] private Color textColorDefault;
        [SerializeField] private Color textColorWarning;
        [SerializeField] private Color textColorGain;

        private float energyOfBoxer;
        private Trainer trainer;
        private bool isEnabled;

        private float energyValueChange;

        /// <summary>
        /// Returns the previewed energy as a 0 to 1 fill fraction, not in 0 to 100 points.
        /// </summary>
        public float ActualEnergy => fillYellowBar.fillAmount;

        private void OnEnable()
        {
            energyOfBoxer = controller.SelectedBoxer.GetEnergy();
            fillYellowBar.fillAmount = energyOfBoxer / 100;
            fillRedBar.fillAmount = energyOfBoxer / 100;
            energyTextValue.text = energyOfBoxer.ToString();
            

            trainer = GameData.GetTrainer();
            // The cost of a regular workout is the size of the game's per-workout decrease plus 4
            // when the trainer has one particular name.
            energyValueChange = Mathf.Abs(App.GameManager.ENERGY_DECREASE_PER_WORKOUT) + (trainer.name == "Jeanne Patel" ? 4 : 0);
            isEnabled = true;

            StartCoroutine(CalculateEnergyRoutine());
        }

        private void OnDisable()
        {
            isEnabled = false;
            StopCoroutine(CalculateEnergyRoutine());
        }

        private IEnumerator CalculateEnergyRoutine()
        {
            while (isEnabled)
            {
                Training[] scheduledTrainings = controller.SelectedBoxer.GetScheduledTrainings();
                // Each pass starts again from the energy read on enable, so schedule edits show up
                // but later changes to the boxer's energy do not.
                float energyEstimate = energyOfBoxer;

                float gainedAmount = 0;
                float spentAmount = 0;

                foreach (Training training in scheduledTrainings)
                {
                    switch (training.workout)
                    {
                        case WorkoutType.RestDay:
                            gainedAmount += Mathf.Abs(App.GameManager.ENERGY_GAIN_PER_REST);
                            break;
                        case WorkoutType.SkillTraining:
                            spentAmount += Mathf.Abs(App.GameManager.ENERGY_DECREASE_PER_SKILL);
                            break;
                        case WorkoutType.FightDay:
                            // Fight days cost nothing; continue moves on to the next training.
                            continue;
                        default:
                            spentAmount += Mathf.Abs(energyValueChange);
                            break;
                    }
                }

                // For example, starting energy 50 with two rest days gaining 10 each and one
                // workout costing 15 gives 50 + 20 - 15 = 55.
                energyEstimate = Mathf.Clamp(energyEstimate + gainedAmount - spentAmount, 0, 100);

                UpdateVisuals(energyEstimate);
                yield return new WaitForSeconds(0.75f);
            }
        }

        private void UpdateVisuals(float energyEstimate)
        {
            // The gain color is checked first, so an estimate above the starting energy never
            // shows the warning color; otherwise 30 or less warns.
            if (energyEstimate > energyOfBoxer)
            {
                energyTextValue.color = textColorGain;
            }
            else if (energyEstimate <= 30)
            {
                energyTextValue.color = textColorWarning;
            }
            else
            {
                energyTextValue.color = textColorDefault;
            }

            fillYellowBar.fillAmount = Mathf.Clamp01(energyEstimate / 100);
            energyTextValue.text = energyEstimate.ToString() + " / 100";
        }
    }
}
