/*
 * Main gym menu. Each button handler plays a sound, then either opens another gym layout through
 * the gym controller or leaves for another scene. Start can restrict the menu during a story
 * training step and shows the training tutorial if it hasn't been completed. selectionIndex
 * remembers which training or facility entry was opened last, so OnActivated can restore it. Each
 * controller-button override does nothing unless this is the controller's current layout.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace wcbm
{
    public class GymMainLayout : LayoutController
    {
        /// <summary>
        /// Index into selectables restored on activation: 0 after stat training, 1 after skill
        /// training, 2 after facility improvement.
        /// </summary>
        private int selectionIndex;
        public GymSceneController Controller => controller as GymSceneController;

        protected override void Start()
        {
            base.Start();
            // While the story's Training action is active, every selectable except the first is
            // disabled.
            if (StoryManager.GetActionIdentifier("Training"))
            {
                foreach (var selectable in selectables)
                {
                    selectable.enabled = false;
                }
                selectables[0].enabled = true;
            }

            if (!GameData.GetTutorialCompleted(TutorialType.TrainingSystem.ToString()))
            {
                // Makes the first entry the selection and stores it as the current selection
                // before the training tutorial is shown.
                App.InputManager.StoreSelection(selectables[0].gameObject);
                App.InputManager.StoreCurrentSelection();
                App.TutorialManager.ShowTutorial(TutorialType.TrainingSystem);
            }
        }

        public override void OnActivated()
        {
            // If the current selection already belongs to this layout it is kept; otherwise the
            // remembered entry is selected.
            foreach (var item in selectables)
            {
                if (App.InputManager.GetCurrentSelection() == item.gameObject)
                {
                    return;
                }
            }
            App.InputManager.StoreSelection(selectables[selectionIndex].gameObject);
        }

        public void OnSelectStatTrainingFirstPage(StatTrainingFirstLayout layout)
        {
            App.AudioManager.PlaySfx("window pop up");
            selectionIndex = 0;
            Controller.ChangeLayout(layout);
        }

        public void OnSelectSkillTraining(SkillTrainingLayout layout)
        {
            App.AudioManager.PlaySfx("window pop up");
            selectionIndex = 1;
            Controller.ChangeLayout(layout);
        }

        public void OnSelectListOfBoxers()
        {
            App.AudioManager.PlaySfx("window pop up");
            // Opening the boxer list leaves selectionIndex unchanged.
            Controller.OpenBoxerList();
        }

        public void OnSelectFacilityImprovement()
        {
            App.AudioManager.PlaySfx("window pop up");
            selectionIndex = 2;
            Controller.OpenFacilityImprovement();
        }

        public void OnSelectOffice()
        {
            App.AudioManager.PlaySfx("window transition 1");
            App.GameManager.UnloadAndGo(SceneName.Office);
        }
        
        public void OnSelectClinic()
        {
            App.AudioManager.PlaySfx("window transition 1");
            // Entering needs a hired doctor; otherwise an alert is shown, and its Continue
            // reselects the last input.
            if (!GameData.GetDoctor().isHired)
            {
                App.AlertManager.ShowAlert("No Doctor", "You need to hire a doctor first!", "Continue", () => App.InputManager.ReselectLastInput());
                return;
            }
            
            App.GameManager.UnloadAndGo(SceneName.Clinic);
        }

        public void OnSelectLounge()
        {
            App.AudioManager.PlaySfx("window transition 1");
            // Entering needs a hired therapist; otherwise an alert is shown, and its Continue
            // reselects the last input.
            if (!GameData.GetTherapist().isHired)
            {
                App.AlertManager.ShowAlert("No Therapist", "You need to hire a therapist first!", "Continue", () => App.InputManager.ReselectLastInput());
                return;
            }
            
            App.GameManager.UnloadAndGo(SceneName.Lounge);
        }

        public void OnSelectOptions()
        {
            App.AudioManager.PlaySfx("window pop up");
            App.InputManager.StoreCurrentSelection();
            // HighlightSelectable is passed to ShowOptions as its callback.
            App.GameManager.ShowOptions(HighlightSelectable);
        }

        public override void Back(Action callback = null)
        {
            // Backing out of the main menu leaves for the office, but only while this layout is
            // current.
            if (Controller.CurrentLayout == this)
            {
                OnSelectOffice();   
            }
        }

        public override void NorthButton()
        {
            if (Controller.CurrentLayout == this)
            {
                // Shortcut to the clinic, ignored while the Clinic or Lounge scene is already
                // open.
                if (!App.GameManager.CheckSceneOpen(SceneName.Clinic.ToString()))
                {
                    if (!App.GameManager.CheckSceneOpen(SceneName.Lounge.ToString()))
                        OnSelectClinic();
                }
            }
        }
        
        public override void EastButton()
        {
            if (Controller.CurrentLayout == this)
            {
                // Shortcut to the lounge, ignored while the Clinic or Lounge scene is already
                // open.
                if (!App.GameManager.CheckSceneOpen(SceneName.Clinic.ToString()))
                {
                    if (!App.GameManager.CheckSceneOpen(SceneName.Lounge.ToString()))
                        OnSelectLounge();
                }
            }
        }

        public override void HighlightSelectable()
        {
            // Skipped unless this is the controller's current layout.
            if (Controller.CurrentLayout != this) return;
            base.HighlightSelectable();
        }
    }
}
