/*
 * Runs the story-mode title menu. Like the career menu, it disables Continue and Load when no
 * story save exists. New Game opens the ScenarioSelectionUI, and the chosen scenario's slot is
 * wiped and recreated before the Story scene starts. Input stays blocked while the picker is open,
 * and OnBack releases it.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace wcbm
{
	public class TitleStoryLayout : LayoutController
	{
		[SerializeField] private ScenarioSelectionUI scenarioUI;

		public TitleSceneController Controller => controller as TitleSceneController;

		/// <summary>
		/// These depend on the order of the selectables list: Continue, New Game, Load, Chapter,
		/// Back.
		/// </summary>
		private Selectable continueSelectable => selectables[0];
		private Selectable newGameSelectable => selectables[1];
		private Selectable loadSelectable => selectables[2];
		private Selectable chapterSelectable => selectables[3];
		private Selectable backSelectable => selectables[4];

		private bool gameDataChecked;

		public override void OnActivated()
		{
			base.OnActivated();
			CheckGameData();
			App.AudioManager.PlayLoop("Stadium loop 2", 0.7f);
		}

		public override void PlayOut()
		{
			base.PlayOut();
			App.AudioManager.StopLoop(1f);
		}

		private void CheckGameData()
		{
			if (!DataManager.GameDatas.Any((kvp) => kvp.Value != null && kvp.Value.GameMode == GameMode.StoryMode) || Application.version.EndsWith("e"))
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
			DataManager.CurrentSaveSlot = DataManager.GetMostRecentStoryModeSlot();

			PlayOut();
			Controller.StartGame(SceneName.Story);
		}

		public void OnSelectNewGame()
		{
			Controller.BlockInput = true;
			App.AudioManager.PlaySfx("UI-scenario transition");
			scenarioUI.Show(OnNewScenario, OnBack, Controller);
		}

		private void OnNewScenario(StoryScenario scenario)
		{
			SetInteractableAllSelectables(false);

			// The scenario value doubles as the save slot; the old save is deleted before NewGame
			// writes a fresh one.
			DataManager.DeleteSlot(GameMode.StoryMode, (byte)scenario);
			DataManager.NewGame(GameMode.StoryMode, (byte)scenario);
			GameData.SetCurrentStoryScenario(scenario);

			PlayOut();
			Controller.StartGame(SceneName.Story);
		}

		private void OnBack()
		{
			Controller.BlockInput = false;
			App.InputManager.StoreSelection(newGameSelectable.gameObject);
		}

		public override void Back(System.Action callback = null)
		{
			// Ignored while the scenario picker holds input.
			if (Controller.BlockInput) return;

			base.Back(callback);
		}

		public void OnSelectLoad()
		{
			// Marks the shared load layout as serving story saves before switching to it.
			Controller.LoadLayout.GetComponent<GameLoadLayout>().IsStory = true;
			controller.ChangeLayout(Controller.LoadLayout);
		}

		public void RecheckGameData()
		{
			CheckGameData();
		}
	}
}
