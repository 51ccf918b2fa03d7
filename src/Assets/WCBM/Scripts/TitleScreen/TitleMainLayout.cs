/*
 * Runs the top-level title menu. Start blocks input and either jumps to the intro animation or
 * schedules the pan-in sound. Update holds the splash screen until a keyboard key, the right mouse
 * button or a gamepad button is pressed, then dismisses it and hands over to the base layout
 * update. Menu handlers play a sound and route through the TitleSceneController, and small public
 * methods toggle input blocking and selection. Back is empty, so back requests do nothing here.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace wcbm
{
	public class TitleMainLayout : LayoutController
	{
		[SerializeField] private CustomButton storyBtn;
		[SerializeField] private Animator knowledgeUI;
		[SerializeField] private Animator mainLayout;
		[SerializeField] private GameObject splashBtn;

		private bool pressedAGamepadButton;

		public TitleSceneController Controller => controller as TitleSceneController;

		public bool accessedOption = false;

		protected override void Start()
		{
			base.Start();
			// Story mode is unavailable when the version string ends in "e".
			storyBtn.interactable = !Application.version.EndsWith("e");

			Controller.BlockInput = true;

			if (App.GameManager.SkipTitleSplashScreen)
			{
				mainLayout.Play("Base Layer.Title_Intro");
				return;
			}

			// When the splash is shown, the pan-in sound plays one second after start.
			Controller.Scheduler(() =>
			{
				App.AudioManager.PlaySfx("UI-Title pans in");
			}, 1f);
		}

		IDisposable eventListener;
		private void IfButtonIsPressed(InputControl obj)
		{
			if (pressedAGamepadButton)
			{
				return;
			}

			// Only gamepad presses count; presses from other devices are ignored on this path.
			if (obj.device is Gamepad)
			{
				pressedAGamepadButton = true;
			}
		}

		protected override void Update()
		{
			// While the splash is up, base.Update is not run, so normal menu navigation waits
			// until the splash is dismissed.
			if (justStarted)
			{
				if (App.InputManager.GetControlScheme == WCBMControlScheme.Keyboard)
				{
					if (Keyboard.current.anyKey.wasPressedThisFrame || Mouse.current.rightButton.wasPressedThisFrame)
					{
						animatorController.SetTrigger("SplashOut");
						GetComponent<CanvasDisable>().CanvasClose();
						RemoveSplashButton();
						justStarted = false;
					}
				}
				else
				{
					// Subscribes only once; the subscription is disposed after the first gamepad
					// press dismisses the splash.
					eventListener ??= InputSystem.onAnyButtonPress.Subscribe(IfButtonIsPressed);
					if (pressedAGamepadButton)
					{
						animatorController.SetTrigger("SplashOut");
						GetComponent<CanvasDisable>().CanvasClose();
						RemoveSplashButton();
						justStarted = false;
						pressedAGamepadButton = false;
						this.eventListener.Dispose();
					}
				}
			}
			else
			{
				base.Update();
			}
		}

		public void DisableControllerInputs()
		{
			Debug.Log("DisableControllerInputs ran!");
			Controller.BlockInput = true;
		}

		public void EnableControllerInputs()
		{
			Debug.Log("EnableControllerInputs ran!");
			Controller.BlockInput = false;
		}

		public void RemoveSelection()
		{
			Debug.Log("RemoveSelection ran!");
			App.InputManager.ClearSelection();
		}

		public void ReHighlightSelectable()
		{
			Debug.Log("ReHighlightSelectable ran!");
			App.InputManager.StoreSelection(selectables[0].gameObject);
		}

		public void RemoveSplashButton()
		{
			Destroy(splashBtn);
		}

		public void SelectAButton()
		{
			var isStoredSelectableWithinLayout = false;

			foreach (Selectable sel in selectables)
			{
				if (sel.gameObject == App.InputManager.GetCurrentSelection())
				{
					isStoredSelectableWithinLayout = true;
					break;
				}
			}

			// Re-highlights only when nothing is selected or the selection belongs to another
			// layout.
			if (App.InputManager.GetCurrentSelection() == null || !isStoredSelectableWithinLayout)
			{
				HighlightSelectable();
			}
		}

		IEnumerator ShowTutorial()
		{
			yield return new WaitForSeconds(1.6f);
			// Marks the game-modes tutorial as seen before showing it.
			PlayerPrefs.SetInt(TutorialType.GameModes.ToString(), 1);
			App.InputManager.StoreSelection(selectables[0].gameObject);
			App.InputManager.StoreCurrentSelection();
			App.TutorialManager.ShowTutorial(TutorialType.GameModes);
		}

		public void OnSelectStoryMode(TitleStoryLayout layout)
		{
			// Scheduled before the version check, so inputs are re-enabled even when story mode is
			// refused.
			Controller.Scheduler(EnableControllerInputs);

			if (Application.version.EndsWith("e")) return;
			App.AudioManager.PlaySfx("UI select 2");
			Controller.ChangeGameMode(layout, GameMode.StoryMode);
		}

		public void OnSelectCareerMode(TitleCareerLayout layout)
		{
			Controller.Scheduler(EnableControllerInputs);

			App.AudioManager.PlaySfx("UI select 2");

			Controller.ChangeGameMode(layout, GameMode.CareerMode);
		}

		bool justStarted = true;

		public void OnSelectKnowledge()
		{
			App.AudioManager.PlaySfx("UI select 2");
			App.InputManager.StoreCurrentSelection();
			controller.BlockInput = true;
			knowledgeUI.gameObject.SetActive(true);
			knowledgeUI.SetTrigger("Open");
		}

		public void OnSelectOptions()
		{
			accessedOption = true;
			App.InputManager.StoreCurrentSelection();
			App.GameManager.ShowOptions(HighlightSelectable, this);
		}

		public void OnSelectQuit()
		{
			Application.Quit();
		}

		public override void Back(System.Action callback = null)
		{
		}
	}
}
