/*
 * Main lounge menu. Its handlers open the therapy screen or the facility upgrade through
 * LoungeSceneController, or unload to the office, gym or clinic scenes. Gamepad buttons trigger
 * these actions only while this layout is the controller's current one.
 */
using UnityEngine;
using UnityEngine.UI;

namespace wcbm
{
	public class LoungeLayout : LayoutController
	{
		public LoungeSceneController Controller { get { return controller as LoungeSceneController; } }

		public override void OnActivated()
		{
			// Leaves the selection alone if it already rests on one of this layout's selectables;
			// otherwise the first one becomes the stored selection.
			foreach (Selectable selectable in selectables)
			{
				if (App.InputManager.GetCurrentSelection() == selectable.gameObject)
				{
					return;
				}
			}

			App.InputManager.StoreSelection(selectables[0].gameObject);
		}

		public void OnSelectTherapy()
		{
			Controller.OpenTherapyScreen();
		}

		public void OnSelectFacilityImprovement()
		{
			Controller.OpenFacilityImprovement();
		}

		public void OnSelectOffice()
		{
			App.AudioManager.PlaySfx("window transition 1", 1f, 0f);
			App.GameManager.UnloadAndGo(SceneName.Office);
		}

		public void OnSelectGym()
		{
			App.GameManager.UnloadAndGo(SceneName.Gym);
		}

		public void OnSelectClinic()
		{
			// The clinic needs a hired doctor; the alert's callback restores the last input
			// selection.
			if (GameData.GetDoctor().isHired == false)
			{
				App.AlertManager.ShowAlert("No Doctor", "You need to hire a doctor first!", "Continue", App.InputManager.ReselectLastInput);
				return;
			}

			App.GameManager.UnloadAndGo(SceneName.Clinic);
		}

		public void OnSelectOptions()
		{
			// Storing the selection first lets the options screen return focus through
			// HighlightSelectable.
			App.InputManager.StoreCurrentSelection();
			App.GameManager.ShowOptions(HighlightSelectable);
		}

        public override void Back(System.Action callback = null)
        {
            if (Controller.CurrentLayout == this)
            {
                OnSelectOffice();
            }
        }

        public override void NorthButton()
        {
            if (Controller.CurrentLayout == this)
            {
                // The North and East shortcuts do nothing while the Clinic or Gym scene is already
                // open.
                if (!App.GameManager.CheckSceneOpen(nameof(SceneName.Clinic)) && !App.GameManager.CheckSceneOpen(nameof(SceneName.Gym)))
                {
                    OnSelectClinic();
                }
            }
        }

        public override void EastButton()
        {
            if (Controller.CurrentLayout == this)
            {
                if (!App.GameManager.CheckSceneOpen(nameof(SceneName.Clinic)) && !App.GameManager.CheckSceneOpen(nameof(SceneName.Gym)))
                {
                    OnSelectGym();
                }
            }
        }
    }
}
