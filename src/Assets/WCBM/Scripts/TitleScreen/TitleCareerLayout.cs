/*
 * Runs the career-mode title menu. On activation it starts the stadium loop, then shows pending
 * boxer-unlock alerts one at a time before enabling the buttons and checking for career saves.
 * CheckGameData disables Continue and Load when no career save exists and sets gameDataChecked,
 * which OnSelectContinue requires. The select handlers pick a save slot or create a new game, stop
 * the story manager and hand the scene change to the TitleSceneController.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace wcbm
{
	public class TitleCareerLayout : LayoutController
	{
		[SerializeField] private GameObject newGameObj;
		[SerializeField] private Selectable continueSelectable;
		[SerializeField] private Selectable loadSelectable;

		public TitleSceneController Controller => controller as TitleSceneController;

		private bool gameDataChecked;

		public override void OnActivated()
		{
			base.OnActivated();
			App.AudioManager.PlayLoop("Stadium loop 2", 0.7f);
			CheckUnlockedBoxers();
		}

		private void CheckUnlockedBoxers()
		{
			// Buttons stay locked while unlock alerts remain, and are re-enabled only once none
			// are left.
			SetInteractableAllSelectables(false);

			// Localized once with the [boxerName] placeholder, which each branch replaces with the
			// boxer's name.
			var content = LocalizationManager.RealtimeTextLocalization("Congratulations! [boxerName] is now recruitable in Career mode!");
			// Boxers are checked in a fixed order. The POP flag is set before the alert, so when
			// Continue re-runs this method the same boxer is skipped and the next pending one is
			// shown. With Sugar Ray and Axel both newly unlocked, two alerts appear in that order.
			if (PlayerPrefs.GetInt("POP_UNLOCK_SUGARRAY") == 0 && PlayerPrefs.GetInt("UNLOCK_SUGARRAY") == 1)
			{
				App.InputManager.ClearSelection();
				PlayerPrefs.SetInt("POP_UNLOCK_SUGARRAY", 1);
				content = content.Replace("[boxerName]", "Sugar Ray");
				App.AlertManager.ShowAlert("UNLOCKED", content, "Continue", () => CheckUnlockedBoxers());
				return;
			}
			if (PlayerPrefs.GetInt("POP_UNLOCK_AXEL") == 0 && PlayerPrefs.GetInt("UNLOCK_AXEL") == 1)
			{
				App.InputManager.ClearSelection();
				PlayerPrefs.SetInt("POP_UNLOCK_AXEL", 1);
				content = content.Replace("[boxerName]", "Axel");
				App.AlertManager.ShowAlert("UNLOCKED", content, "Continue", () => CheckUnlockedBoxers());
				return;
			}
			if (PlayerPrefs.GetInt("POP_UNLOCK_JACQUI") == 0 && PlayerPrefs.GetInt("UNLOCK_JACQUI") == 1)
			{
				App.InputManager.ClearSelection();
				PlayerPrefs.SetInt("POP_UNLOCK_JACQUI", 1);
				content = content.Replace("[boxerName]", "Jacqui");
				App.AlertManager.ShowAlert("UNLOCKED", content, "Continue", () => CheckUnlockedBoxers());
				return;
			}
			if (PlayerPrefs.GetInt("POP_UNLOCK_SID") == 0 && PlayerPrefs.GetInt("UNLOCK_SID") == 1)
			{
				App.InputManager.ClearSelection();
				PlayerPrefs.SetInt("POP_UNLOCK_SID", 1);
				content = content.Replace("[boxerName]", "Sid");
				App.AlertManager.ShowAlert("UNLOCKED", content, "Continue", () => CheckUnlockedBoxers());
				return;
			}
			if (PlayerPrefs.GetInt("POP_UNLOCK_DICK") == 0 && PlayerPrefs.GetInt("UNLOCK_DICK") == 1)
			{
				App.InputManager.ClearSelection();
				PlayerPrefs.SetInt("POP_UNLOCK_DICK", 1);
				content = content.Replace("[boxerName]", "Dick Spencer");
				App.AlertManager.ShowAlert("UNLOCKED", content, "Continue", () => CheckUnlockedBoxers());
				return;
			}
			if (PlayerPrefs.GetInt("POP_UNLOCK_TEDDY") == 0 && PlayerPrefs.GetInt("UNLOCK_TEDDY") == 1)
			{
				App.InputManager.ClearSelection();
				PlayerPrefs.SetInt("POP_UNLOCK_TEDDY", 1);
				content = content.Replace("[boxerName]", "Teddy Roosevelt");
				App.AlertManager.ShowAlert("UNLOCKED", content, "Continue", () => CheckUnlockedBoxers());
				return;
			}
			if (PlayerPrefs.GetInt("POP_UNLOCK_SUE") == 0 && PlayerPrefs.GetInt("UNLOCK_SUE") == 1)
			{
				App.InputManager.ClearSelection();
				PlayerPrefs.SetInt("POP_UNLOCK_SUE", 1);
				content = content.Replace("[boxerName]", "Sue Tiger Lilly Fox");
				App.AlertManager.ShowAlert("UNLOCKED", content, "Continue", () => CheckUnlockedBoxers());
				return;
			}

			SetInteractableAllSelectables(true);

			CheckGameData();
		}

		public override void PlayOut()
		{
			base.PlayOut();
			App.AudioManager.StopLoop(1f);
		}

		private void CheckGameData()
		{
			// Continue and Load stay usable only if at least one non-null saved game is in career
			// mode and the version string does not end in "e".
			if (!DataManager.GameDatas.Any((kvp) => kvp.Value != null && kvp.Value.GameMode == GameMode.CareerMode) || Application.version.EndsWith("e"))
			{
				Debug.Log("No game data available");
				DisableSelectable(continueSelectable);
				DisableSelectable(loadSelectable);
			}
			gameDataChecked = true;

			App.InputManager.ClearSelection();
			HighlightSelectable();
		}

		public void OnSelectContinue()
		{
			if (!gameDataChecked) return;
			// Picks the most recent career save before leaving for the Office scene.
			DataManager.CurrentSaveSlot = DataManager.GetMostRecentCareerModeSlot();
			StoryManager.SetActive(false);
			PlayOut();
			Controller.StartGame(SceneName.Office);
		}

		public void OnSelectNewGame()
		{
			// Locks the buttons first so none can be used while the new game and scene change are
			// under way.
			SetInteractableAllSelectables(false);

			DataManager.NewGame(GameMode.CareerMode);
			StoryManager.SetActive(false);
			App.InputManager.ClearSelection();
			PlayOut();
			Controller.StartGame(SceneName.Recruitment);
		}

		public void OnSelectLoad()
		{
			// IsStory is set before the switch so the shared load layout knows it is not serving
			// story saves.
			Controller.LoadLayout.GetComponent<GameLoadLayout>().IsStory = false;
			Controller.ChangeLayout(Controller.LoadLayout);
		}

		public void RecheckGameData()
		{
			CheckGameData();
		}
	}
}
