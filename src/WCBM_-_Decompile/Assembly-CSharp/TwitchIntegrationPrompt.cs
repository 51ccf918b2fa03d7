/*
 * Shows a chooser between two integration panels and hands keyboard focus to whichever the player
 * picks. On enable, it subscribes to input and focuses twitchApiButton. Escape hides the chooser,
 * unblocks the options controls and focuses twitchPromptButton. Enter, or OnPressEnter, opens the
 * panel matching the currently selected button.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace wcbm;

public class TwitchIntegrationPrompt : MonoBehaviour
{
	[SerializeField]
	private GameObject twitchApiPanel;

	[SerializeField]
	private GameObject muxyPanel;

	[Header("BUTTONS")]
	[SerializeField]
	private CustomButton twitchPromptButton;

	[SerializeField]
	private CustomButton twitchApiButton;

	[SerializeField]
	private CustomButton muxyButton;

	private void OnEnable()
	{
		if (!(App.InputManager == null))
		{
			App.InputManager.OnInput += InputHandler;
			// Focus starts on the twitchApiButton each time the chooser opens.
			App.InputManager.StoreSelection(twitchApiButton.gameObject);
		}
	}

	private void OnDisable()
	{
		if (!(App.InputManager == null))
		{
			App.InputManager.OnInput -= InputHandler;
		}
	}

	private void InputHandler(Key obj)
	{
		if (obj == Key.Escape)
		{
			base.gameObject.SetActive(value: false);
			UnityEngine.Object.FindObjectOfType<OptionsController>().blockOptionControls = false;
			App.InputManager.StoreSelection(twitchPromptButton.gameObject);
		}
		// Enter is routed by which button holds focus. If neither holds it, nothing happens.
		if (obj == Key.Enter)
		{
			if (App.InputManager.GetCurrentSelection() == twitchApiButton.gameObject)
			{
				OnSelectTwitchApi();
			}
			else if (App.InputManager.GetCurrentSelection() == muxyButton.gameObject)
			{
				OnSelectMuxyApi();
			}
		}
	}

	public void OnPressEnter()
	{
		if (App.InputManager.GetCurrentSelection() == twitchApiButton.gameObject)
		{
			OnSelectTwitchApi();
		}
		else if (App.InputManager.GetCurrentSelection() == muxyButton.gameObject)
		{
			OnSelectMuxyApi();
		}
	}

	public void OnSelectTwitchApi()
	{
		// Selection is cleared before the new panel is activated and this chooser is hidden, so
		// the new panel's OnEnable can set its own focus.
		App.InputManager.ClearSelection();
		twitchApiPanel.SetActive(value: true);
		base.gameObject.SetActive(value: false);
	}

	public void OnSelectMuxyApi()
	{
		App.InputManager.ClearSelection();
		muxyPanel.SetActive(value: true);
		base.gameObject.SetActive(value: false);
	}
}
