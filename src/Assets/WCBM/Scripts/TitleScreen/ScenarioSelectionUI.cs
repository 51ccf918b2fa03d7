/*
 * Drives the story scenario picker. Start builds one ScenarioItem per scenariosSO entry, and every
 * way of moving (arrow keys, pointer enter, Select) ends in OnScenarioHighlighted, which updates
 * scenarioIndex, curScenario and the detail panel. Show stores the callbacks and opens the
 * animator, while OnEnable and OnDisable hook and release the keyboard handler and slider and
 * toggle the controller's back permission. Submit refuses a locked scenario, asks before replaying
 * a finished one, or goes straight to OnSubmitSuccess, which fires onConfirm with the scenario ID.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.InputSystem;
using UnityEngine.EventSystems;
using TMPro;

namespace wcbm
{
	public class ScenarioSelectionUI : MonoBehaviour
	{
		private TitleSceneController sceneController;
		[SerializeField] private ScenariosSO scenariosSO;
		[SerializeField] private ScenarioItem scenarioItem;
		[SerializeField] private Slider sliderBar;
		[SerializeField] private GameObject sliderHandle;
		[SerializeField] private ScrollRect scrollRect;
		[SerializeField] private Transform content;
		[SerializeField] private TMP_Text scenarioName;
		[SerializeField] private TMP_Text scenarioDesc;
		[SerializeField] private Image scenarioImage;
		[SerializeField] private GameObject lockedStamp;

		private List<ScenarioItem> scenariosList;
		private Scenario curScenario;
		private Animator animator;
		private System.Action<StoryScenario> onConfirm;
		private System.Action onClose;
		private bool isPromptOpen;
		private bool isSubmitSuccess;

		/// <summary>
		/// Starts at -1 so the first OnScenarioHighlighted(0) passes its same-index guard.
		/// </summary>
		private int scenarioIndex = -1;

		public void Show(System.Action<StoryScenario> confirmCallback, System.Action closeCallback, TitleSceneController sceneController)
		{
			onConfirm = confirmCallback;
			onClose = closeCallback;
			this.sceneController = sceneController;
			this.sceneController.canBackPreviousLayout = false;

			gameObject.SetActive(true);

			if (animator == null) animator = GetComponent<Animator>();
			animator.SetBool("Enabled", true);
		}

		private void OnEnable()
		{
			if (App.InputManager != null)
			{
				App.InputManager.OnInput += InputHandler;
			}
			sliderBar.onValueChanged.AddListener(OnMoveSlider);

			// On the very first enable Start has not run yet and the list is null, so Start does
			// the initial highlight instead.
			if (scenariosList != null && scenariosList.Count > 0)
			{
				OnScenarioHighlighted(0);
			}
		}

		private void OnDisable()
		{
			if (App.InputManager != null)
			{
				App.InputManager.OnInput -= InputHandler;
			}
			sceneController.canBackPreviousLayout = true;
			sliderBar.onValueChanged.RemoveListener(OnMoveSlider);
		}

		private void Start()
		{
			scenariosList = new List<ScenarioItem>();

			for (int i = 0; i < scenariosSO.scenarios.Length; i++)
			{
				var item = Instantiate(scenarioItem, content);
				item.Setup(scenariosSO.scenarios[i], Submit, true);
				item.SetHighlightCallback(OnScenarioHighlighted, i);
				if (item.TryGetComponent(out EventTrigger trigger))
				{
					var entry = trigger.triggers.FirstOrDefault(entry => entry.eventID == EventTriggerType.PointerEnter);
					// Hovering an item moves the selection to it along the same path as the arrow
					// keys.
					entry?.callback.AddListener((_) => Select(item));
				}
				if (item.TryGetComponent(out CustomButton customButton))
				{
					customButton.onClick.AddListener(Submit);
				}
				item.gameObject.SetActive(false);
				scenariosList.Add(item);
			}

			OnScenarioHighlighted(0);
		}

		protected void Select(ScenarioItem item)
		{
			// Turns the item's sibling index under content into a step from the current index:
			// item 3 with index 1 gives +2.
			ChangeSelectionHorizontally(item.transform.GetSiblingIndex() - scenarioIndex);
		}

		private void InputHandler(Key key)
		{
			if (isPromptOpen) return;

			switch (key)
			{
				case Key.LeftArrow:
					DecreaseSelection();
					break;
				case Key.RightArrow:
					IncreaseSelection();
					break;
				case Key.Enter:
					Submit();
					break;
				case Key.Escape:
					Back();
					break;
			}
		}

		public void DecreaseSelection()
		{
			ChangeSelectionHorizontally(-1);
		}

		public void IncreaseSelection()
		{
			ChangeSelectionHorizontally(1);
		}

		public void OnMoveSlider(float value)
		{
			// Slider value 0 gives normalizedPosition (0,1), the top of the scroll view, and 1
			// gives (0,0), the bottom.
			scrollRect.normalizedPosition = (1f - value) * Vector2.up;
		}

		private void ChangeSelectionHorizontally(int dir)
		{
			// Clamped to the list bounds, so pressing left at index 0 yields 0 again, and the
			// guard in OnScenarioHighlighted skips the sound and refresh.
			var index = Mathf.Clamp(scenarioIndex + dir, 0, scenariosList.Count - 1);
			OnScenarioHighlighted(index);
		}

		private void OnScenarioHighlighted(int index)
		{
			if (index == scenarioIndex) return;
			scenarioIndex = index;
			scenarioImage.color = scenariosList[scenarioIndex].IsEnabled ? Color.white : Color.gray;
			lockedStamp.SetActive(!scenariosList[scenarioIndex].IsEnabled);

			OnScenarioHighlighted(scenarioIndex);

			App.InputManager.StoreSelection(scenariosList[scenarioIndex].gameObject);

			App.AudioManager.PlaySfx("UI cursor-pan through characters");

			curScenario = scenariosSO.scenarios[index];
			scenarioName.text = LocalizationManager.RealtimeTextLocalization(curScenario.scenarioName);
			scenarioDesc.text = LocalizationManager.RealtimeTextLocalization(curScenario.scenarioDescription);
			scenarioImage.sprite = curScenario.scenarioSprite;
		}

		public void Submit()
		{
			if (isSubmitSuccess) return;

			App.AudioManager.PlaySfx("UI select 2", 0.7f);

			// Locked scenarios never start. Only index 7 shows an alert, and isPromptOpen is
			// cleared through the scene scheduler after the alert closes.
			if (!scenariosList[scenarioIndex].IsEnabled)
			{
				if (scenarioIndex == 7)
				{
					isPromptOpen = true;
					App.AlertManager.ShowAlert("Locked Scenario", "Complete any two scenarios to unlock this scenario.", "Continue", () =>
					{
						App.GameManager.CurrentSceneController.Scheduler(() =>
						{
							isPromptOpen = false;
						});
					});
				}
				return;
			}

			var prefKey = new string[] { "UNLOCK_SUGARRAY", "UNLOCK_AXEL", "UNLOCK_JACQUI", "UNLOCK_SID", "UNLOCK_DICK", "UNLOCK_ROCKY", "UNLOCK_SUE", "UNLOCK_TEDDY" };

			// The unlock key at the same position as the highlighted index marks a finished story,
			// so replaying it needs confirmation; declining just reopens keyboard input.
			if (PlayerPrefs.GetInt(prefKey[scenarioIndex]) == 1)
			{
				isPromptOpen = true;
				App.AlertManager.ShowPrompt("Are you sure?", "Would you like to replay this story from the beginning?", "Confirm", "Decline", () =>
				{
					OnSubmitSuccess();
				}, () =>
				{
					isPromptOpen = false;
				});
				return;
			}
			OnSubmitSuccess();
		}

		private void OnSubmitSuccess()
		{
			// Set first so that any later Submit, from a click or from Enter, is ignored once a
			// scenario is accepted.
			isSubmitSuccess = true;

			App.AudioManager.StopMusic(1f);
			animator.SetBool("Enabled", false);

			// Called directly to unhook input and allow back navigation again while the panel is
			// still active for its closing animation.
			OnDisable();

			onConfirm?.Invoke(curScenario.scenarioID);
		}

		public void Back()
		{
			App.AudioManager.PlaySfx("UI back 2");
			animator.SetBool("Enabled", false);
			StartCoroutine(WaitBack());
		}

		private IEnumerator WaitBack()
		{
			// Waits half a second for the close animation before notifying the caller and hiding
			// the panel.
			yield return new WaitForSeconds(0.5f);
			onClose?.Invoke();
			gameObject.SetActive(false);
		}
	}
}
