/*
 * Manages keyboard focus for a panel that has instruction, connect, settings and disconnect
 * buttons, plus an instruction prompt overlay. Input and hover handlers are attached on enable and
 * detached on disable, but only when App.InputManager exists. Enter and Escape first close the
 * instruction prompt if it is open. Otherwise Escape hides the panel, unblocks the options
 * controls and returns focus to twitchPromptButton. Focus changes go through the scene scheduler
 * with zero delay.
 */
using System;
using UnityEngine;
using UnityEngine.InputSystem;

namespace wcbm;

public class TwitchApiPanel : MonoBehaviour
{
	[Header("BUTTON REFERENCES")]
	[SerializeField]
	private CustomButton instructionButton;

	[SerializeField]
	private CustomButton connectButton;

	[SerializeField]
	private CustomButton settingsButton;

	[SerializeField]
	private CustomButton disconnectButton;

	[SerializeField]
	private CustomButton previousButton;

	[SerializeField]
	private CustomButton twitchPromptButton;

	[Header("PROMPT")]
	[SerializeField]
	private GameObject instructionPrompt;

	private CustomButton currentSelectedButton;

	/// <summary>
	/// All wiring is skipped if the input manager is missing, and OnDisable applies the same check,
	/// so subscribe and unsubscribe stay paired.
	/// </summary>
	private void OnEnable()
	{
		if (!(App.InputManager == null))
		{
			App.InputManager.OnInput += InputHandler;
			PickSelection();
			instructionButton.OnPointerEntered += OnPointerEnteredInstruction;
			connectButton.OnPointerEntered += OnPointerEnteredConnect;
		}
	}

	private void OnDisable()
	{
		if (!(App.InputManager == null))
		{
			App.InputManager.OnInput -= InputHandler;
			instructionButton.OnPointerEntered -= OnPointerEnteredInstruction;
			connectButton.OnPointerEntered -= OnPointerEnteredConnect;
		}
	}

	private void InputHandler(Key obj)
	{
		switch (obj)
		{
		case Key.Enter:
			EnterButton();
			break;
		case Key.Escape:
			EscapeButton();
			break;
		}
	}

	private void OnPointerEnteredInstruction()
	{
		currentSelectedButton = instructionButton;
	}

	private void OnPointerEnteredConnect()
	{
		currentSelectedButton = connectButton;
	}

	public void OnSubmitDisconnect()
	{
		// Focus returns to the instruction button through the scheduler, not immediately.
		App.GameManager.CurrentSceneController.Scheduler(delegate
		{
			App.InputManager.StoreSelection(instructionButton.gameObject);
		}, 0f);
	}

	/// <summary>
	/// Enter acts only while the instruction prompt is open: it closes the prompt and restores
	/// focus.
	/// </summary>
	private void EnterButton()
	{
		if (instructionPrompt.activeInHierarchy)
		{
			instructionPrompt.SetActive(value: false);
			PickSelection();
		}
	}

	/// <summary>
	/// Escape works in two levels: an open instruction prompt is closed first, and only a second
	/// Escape leaves the panel.
	/// </summary>
	private void EscapeButton()
	{
		if (instructionPrompt.activeInHierarchy)
		{
			instructionPrompt.SetActive(value: false);
			PickSelection();
			return;
		}
		base.gameObject.SetActive(value: false);
		// Re-enables the options menu's own controls, which stay blocked while this panel is open.
		UnityEngine.Object.FindObjectOfType<OptionsController>().blockOptionControls = false;
		App.InputManager.StoreSelection(twitchPromptButton.gameObject);
	}

	public void CloseInstruction()
	{
		EscapeButton();
	}

	public void OnSelectInstruction()
	{
		// Focus is cleared before the prompt opens, so no panel button stays selected behind it.
		App.InputManager.ClearSelection();
		instructionPrompt.SetActive(value: true);
	}

	/// <summary>
	/// Focuses the instruction button when it is active in the hierarchy, otherwise the settings
	/// button.
	/// </summary>
	private void PickSelection()
	{
		if (instructionButton.gameObject.activeInHierarchy)
		{
			App.GameManager.CurrentSceneController.Scheduler(delegate
			{
				App.InputManager.StoreSelection(instructionButton.gameObject);
			}, 0f);
		}
		else
		{
			App.GameManager.CurrentSceneController.Scheduler(delegate
			{
				App.InputManager.StoreSelection(settingsButton.gameObject);
			}, 0f);
		}
	}
}
