/*
 * Animated prompt announcing that a boxer learned a skill level. ShowMessage fills the text,
 * activates the object and blocks scene input; activation makes OnEnable play the intro and
 * subscribe to input. Enter or Escape plays the outro and runs the confirm callback, and
 * FinishedAnimOut then hides the prompt and clears IsOpened.
 */
using UnityEngine;
using TMPro;
using System;
using MoreLinq;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Key = UnityEngine.InputSystem.Key;

namespace wcbm
{
	public class SkillLearnedPrompt : MonoBehaviour
	{
		[SerializeField] TMP_Text body = default;

		protected string introAnim = "SkillLearnedPromptIntro";
		protected string outAnim = "SkillLearnedPromptOutro";
		Animator mAnimator;
		Action mOnConfirm;

		public bool IsOpened = false;

		private void Awake()
		{
			mAnimator = GetComponent<Animator>();
		}

		void OnEnable()
		{
			// Without an InputManager no keys are subscribed, so the prompt cannot be confirmed by
			// keyboard.
			if(App.InputManager != null)
			{
                App.InputManager.OnInput += InputHandler;

            }

			if (mAnimator != null)
			{
				mAnimator.Play(introAnim);
			}
		}

		void OnDisable()
		{
			if (App.InputManager != null)
			{
                App.InputManager.OnInput -= InputHandler;
			}
		}

		void InputHandler (Key obj)
		{
			if (obj == Key.Enter || obj == Key.Escape) OnSelectConfirm();
		}

		public void ShowMessage(string firstName, string lastName, int level, string skillName, string skillDescription, Action onConfirm = null)
		{
			mOnConfirm = onConfirm;
			gameObject.SetActive(true);
			App.GameManager.CurrentSceneController.BlockInput = true;

			// A null or empty last name drops the "lastName, " part; placeholders are replaced
			// after localization.
			if (lastName != null && lastName != "")
			{
				var baseMessage = "{lastName}, {firstName} learned\n\nLv.{level} {skillName}.";

				baseMessage = LocalizationManager.RealtimeTextLocalization(baseMessage);
				baseMessage = baseMessage.Replace("{lastName}", $"{lastName}")
											.Replace("{firstName}", $"{firstName}")
											.Replace("\n\n", "\n\n")
											.Replace("{level}", $"{level}")
											.Replace("{skillName}", $"{skillName}");

				Debug.Log(baseMessage);
				// The skill description follows after a blank line.
				body.text = $"{baseMessage}\n\n{skillDescription}";
			}
			else
			{
				var baseMessage = "{firstName} learned\n\nLv.{level} {skillName}.";

				baseMessage = LocalizationManager.RealtimeTextLocalization(baseMessage);
				baseMessage = baseMessage.Replace("{firstName}", $"{firstName}")
											.Replace("\n\n", "\n\n")
											.Replace("{level}", $"{level}")
											.Replace("{skillName}", $"{skillName}");

				Debug.Log(baseMessage);
				body.text = $"{baseMessage}\n\n{skillDescription}";
			}

			IsOpened = true;
		}

		void OnSelectConfirm()
		{
			if (mAnimator != null)
			{
				mAnimator.Play(outAnim);
			}

			// The callback is cleared before it runs, so a second Enter or Escape during the outro
			// invokes nothing.
			var callback = mOnConfirm;
			mOnConfirm = null;
			callback?.Invoke();
		}

		public void FinishedAnimOut()
		{
			// OnSelectConfirm does not deactivate the object; only this resets IsOpened and hides
			// it.
			IsOpened = false;
			gameObject.SetActive(false);
		}
	}
}
