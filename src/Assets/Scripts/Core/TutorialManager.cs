/*
 * Shows tutorial steps through a single lazily created TutorialUI, choosing between story and
 * standard step sets by game mode. While a tutorial is open, Update clears the input selection
 * every frame.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using JetBrains.Annotations;

namespace wcbm
{
	public class TutorialManager : MonoBehaviour
	{
		#region Variables
		public Action OnTutorialFinished;

		[SerializeField] private Transform canvasRoot;
		[SerializeField] private TutorialSO tutorialSO;
		[SerializeField] private TutorialSO tutorialStorySO;
		[SerializeField] private TutorialUI prefabTutorialUI;

		private TutorialUI _tutorialUI;
		[SerializeField] private bool isOpen = false;
		public bool IsOpen => isOpen;
		public bool isInputBlockedFromStart = false;
		#endregion

		#region Functions
		void Awake() {
			App.SetTutorialManager(this);
		}

		private void Update() {
			if (IsOpen && App.InputManager.GetCurrentSelection())
				App.InputManager.ClearSelection();
		}

		/// <summary>
		/// Returns early for versions ending in "e", and in story mode for any scenario other than
		/// An_Underdog_Story. Without a target button, the current selection is stored first. The
		/// matching step comes from FirstOrDefault, so Setup receives null when no step has the
		/// requested type.
		/// </summary>
		public void ShowTutorial(TutorialType tutorialType, GameObject button = null, Action nextAction = null) {
			if(Application.version.EndsWith("e")) return;
            if (GameData.GetGameMode() == GameMode.StoryMode // story mode in progress
                && GameData.GetCurrentStoryScenario() != StoryScenario.An_Underdog_Story)
            {
                return;
            }
            

            if (button == null)
				App.InputManager.StoreCurrentSelection();

			// Records whether the scene was already blocking input before the tutorial opened.
			isInputBlockedFromStart = App.GameManager.CurrentSceneController.BlockInput;
            
            // Only the first call instantiates the UI under canvasRoot, and later calls reuse it.
            if (_tutorialUI == null)
				_tutorialUI = Instantiate(prefabTutorialUI, canvasRoot);

			SetStatus(true);
			Debug.Log($"Tutorial: {tutorialType} is being displayed!");

			if (GameData.GetGameMode() == GameMode.StoryMode)
				_tutorialUI.Setup(tutorialStorySO.TutorialSteps.FirstOrDefault(t => t.TutorialType == tutorialType), button, nextAction);
			else
				_tutorialUI.Setup(tutorialSO.TutorialSteps.FirstOrDefault(t => t.TutorialType == tutorialType), button, nextAction);
		}

		public void SetStatus(bool isOpen) {
			this.isOpen = isOpen;
		}
		#endregion
	}
}
