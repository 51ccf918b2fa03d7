/*
 * Main clinic menu layout that turns button selections into controller calls or scene changes.
 * Treatment and facility improvement go through ClinicSceneController, while Office, Gym and
 * Lounge unload this scene and load the target. Back and the north and east shortcuts act only
 * while this layout is the controller's current one. The shortcuts also stay inactive while the
 * Lounge or Gym scene is already open.
 */
using UnityEngine;
using UnityEngine.UI;

namespace wcbm
{
    public class ClinicLayout : LayoutController
    {
        public ClinicSceneController Controller { get { return controller as ClinicSceneController; } }

        /// <summary>
        /// Keeps the stored selection if it already belongs to one of this layout's selectables.
        /// Otherwise it selects the first one, so selectables must not be empty.
        /// </summary>
        public override void OnActivated()
        {
            foreach (Selectable selectable in selectables)
            {
                if (App.InputManager.GetCurrentSelection() == selectable.gameObject)
                {
                    return;
                }
            }

            App.InputManager.StoreSelection(selectables[0].gameObject);
        }

        public void OnSelectTreatment()
        {
            Controller.OpenTreatmentScreen();
        }

        public void OnSelectFacilityImprovement()
        {
            Controller.OpenFacilityImprovement();
        }

        public void OnSelectOffice()
        {
            App.AudioManager.PlaySfx("window transition 1");
            App.GameManager.UnloadAndGo(SceneName.Office);
        }

        public void OnSelectGym()
        {
            App.GameManager.UnloadAndGo(SceneName.Gym);
        }

        public void OnSelectLounge()
        {
            // Entering the Lounge requires a hired therapist. The alert's callback puts focus back
            // on the last input.
            if (!GameData.GetTherapist().isHired)
            {
                App.AlertManager.ShowAlert("No Therapist", "You need to hire a therapist first!", "Continue",
                    App.InputManager.ReselectLastInput);

                return;
            }

            App.GameManager.UnloadAndGo(SceneName.Lounge);
        }

        public void OnSelectOptions()
        {
            // The current selection is stored before the options screen opens, and the callback
            // highlights again when it closes.
            App.InputManager.StoreCurrentSelection();
            App.GameManager.ShowOptions(() => HighlightSelectable());
        }

        /// <summary>
        /// Back from the clinic menu always leads to the Office, but only while this layout is the
        /// active one.
        /// </summary>
        public override void Back(System.Action callback = null)
        {
            if (Controller.CurrentLayout == this)
            {
                this.OnSelectOffice();
            }
        }

        public override void NorthButton()
        {
            if (Controller.CurrentLayout == this)
            {
                // Skipped while Lounge or Gym is already loaded, so a second scene switch can't
                // start during a transition.
                if (!App.GameManager.CheckSceneOpen(SceneName.Lounge.ToString()))
                {
                    if (!App.GameManager.CheckSceneOpen(SceneName.Gym.ToString()))
                    {
                        this.OnSelectLounge();
                    }
                }
            }
        }

        public override void EastButton()
        {
            if (Controller.CurrentLayout == this)
            {
                if (!App.GameManager.CheckSceneOpen(SceneName.Lounge.ToString()))
                {
                    if (!App.GameManager.CheckSceneOpen(SceneName.Gym.ToString()))
                    {
                        this.OnSelectGym();
                    }
                }
            }
        }
    }
}
