/*
 * Sets the attached Button's interactable state each time the object is enabled or Recalculate is
 * called, based on game mode, whether a named tutorial is completed, and story-mode rules keyed on
 * the object's name.
 */
using UnityEngine;
using UnityEngine.UI;

namespace wcbm;

[RequireComponent(typeof(Button))]
public class ButtonCondition : MonoBehaviour
{
	[SerializeField]
	protected Button button;

	[SerializeField]
	protected string tutorial;

	private void OnEnable()
	{
		Recalculate();
	}

	public void Recalculate()
	{
		// Interactable unless in career mode with a named, unfinished tutorial; an empty tutorial
		// string always passes. Story mode can then force false.
		bool flag = string.IsNullOrEmpty(tutorial) || GameData.GetGameMode() != GameMode.CareerMode || GameData.GetTutorialCompleted(tutorial);
		if (GameData.GetGameMode() == GameMode.StoryMode)
		{
			if (base.name == "Recruitment_Button")
			{
				flag = false;
			}
			else if (StoryManager.GetActionIdentifier("Block_Schedule_Return_Control") && base.name == "Schedule_Button")
			{
				flag = false;
			}
		}
		button.interactable = flag;
	}

	private void OnValidate()
	{
		button = GetComponent<Button>();
	}
}
