/*
 * A gym layout in which the player picks a boxer from the shared boxer list and pays for a skill
 * training. Selecting a boxer in the list stores it on the GymSceneController. Submit checks that
 * boxer against the controller's rules, shows an alert for the first rule that fails, and
 * otherwise opens the paid prompt with the cost. Both prompt callbacks clear the confirming flag
 * and restore the stored input selection; only a paid result schedules the training.
 */
using UnityEngine;

namespace wcbm
{
    public class SkillTrainingLayout : BoxerListLayout
    {
        [Header("SKILL TRAINING RELATED")]
        [SerializeField] private SkillTrainingPrompt skillTrainingPrompt;
        [SerializeField] private int skillTrainingCost = 1000;

        /// <summary>
        /// Set while the prompt is open so that Submit can't open a second one; each prompt
        /// callback clears it.
        /// </summary>
        private bool isConfirming;

        /// <summary>
        /// Hides the base Controller behind the gym controller; it is null when the base controller
        /// is another type, and every use here expects a GymSceneController.
        /// </summary>
        public new GymSceneController Controller => controller as GymSceneController;

        protected override void Start()
        {
            base.Start();
            boxerListUI.SetTitle(LocalizationManager.RealtimeTextLocalization("SKILL TRAINING"));
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Subscribed in OnEnable and removed in OnDisable, so a disabled layout stops changing
            // the selected boxer.
            boxerListUI.OnBoxerSelected += OnBoxerSelected;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            boxerListUI.OnBoxerSelected -= OnBoxerSelected;
        }

        public override void Submit()
        {
            if (Controller.BlockInput || isConfirming || App.TutorialManager.IsOpen) return;

            Boxer boxer = Controller.SelectedBoxer;
            if (boxer == null) return;

            if (Controller.HasSkillTrainingToday())
            {
                ShowInfo("This boxer is already in a skill training session.");
                return;
            }
            if (Controller.HasSkillInCurrentTier())
            {
                ShowInfo("This boxer has already learned a skill in the current tier.");
                return;
            }
            if (Controller.CheckFightSchedule())
            {
                ShowInfo("New skills can't be trained during a week where a fight is scheduled.");
                return;
            }
            // Both checks must pass before the prompt opens.
            if (!Controller.CheckAvailableSkills() || Controller.GetRandomChosenSkill() == null)
            {
                ShowInfo("There are no skills this boxer can learn yet.");
                return;
            }

            isConfirming = true;
            // Stored so that the callbacks can put focus back where it was once the prompt closes.
            App.InputManager.StoreCurrentSelection();
            skillTrainingPrompt.ShowMessage(boxer, GetCost(boxer), OnSkillTrainingResult, OnSkillTrainingDeclined);
        }

        private int GetCost(Boxer boxer)
        {
            // The Skill Training Discount event halves the first skill training of each boxer for a week.
            return DailyEventManager.SkillTrainingDiscount.IsActive(boxer) ? skillTrainingCost / 2 : skillTrainingCost;
        }

        private void OnBoxerSelected(Boxer boxer)
        {
            Controller.SelectedBoxer = boxer;
        }

        private void OnSkillTrainingResult(bool paid)
        {
            isConfirming = false;

            if (paid)
            {
                Controller.ScheduleSkillTraining();
                boxerListUI.UpdateTrainingSchedule();
                App.AudioManager.PlaySfx("UI-enter confirm");
            }

            App.InputManager.ReselectLastInput();
        }

        private void OnSkillTrainingDeclined()
        {
            isConfirming = false;
            App.InputManager.ReselectLastInput();
        }

        private void ShowInfo(string message)
        {
            App.InputManager.StoreCurrentSelection();
            App.AlertManager.ShowAlert("Skill Training", message, "Continue", App.InputManager.ReselectLastInput);
        }
    }
}
