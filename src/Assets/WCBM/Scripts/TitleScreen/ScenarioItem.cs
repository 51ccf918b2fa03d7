/*
 * A tile in the scenario carousel. Setup decides whether the scenario is playable, dims it if not,
 * fills its name and picture, and wires the click and pointer-enter handlers once.
 * SetHighlightCallback supplies the index reported back when the pointer enters.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace wcbm
{
	public class ScenarioItem : MonoBehaviour
	{
		[SerializeField] private GameObject selectableObj;
		[SerializeField] private TMP_Text scenarioName;
		[SerializeField] private Image scenarioImage;

		private System.Action<int> onHighlighted;
		private int itemIndex;

		private Button _button;
		private SelectableHelper _selectableHelper;

		public GameObject GetSelectableObj()
		{
			return selectableObj;
		}

		private CanvasGroup _canvasGroup;
		private void Awake()
		{
			_canvasGroup = GetComponent<CanvasGroup>();
		}

		private bool _isEnabled;
		public bool IsEnabled => _isEnabled;

		public void Setup(Scenario scenario, System.Action selectedCallback, bool enabled)
		{
			// Enabled only if the caller allows it, either UNLOCK_AXEL is 1 or the name is "An
			// Underdog Story", and it is not "The Rock from Brockton" with UnlockedScenarios below
			// 2. With no prefs saved GetInt gives 0, so only "An Underdog Story" is enabled.
			_isEnabled = ((PlayerPrefs.GetInt("UNLOCK_AXEL") == 1 || scenario.scenarioName == "An Underdog Story") &&
				!(scenario.scenarioName == "The Rock from Brockton" && PlayerPrefs.GetInt("UnlockedScenarios") < 2)) && enabled;

			_canvasGroup.alpha = _isEnabled ? 1f : 0.5f;

			scenarioName.text = scenario.scenarioName;
			scenarioImage.sprite = scenario.scenarioSprite;

			// Listeners are added only on the first Setup, so a later call with another callback
			// keeps the first one.
			if (_button == null)
			{
				_button = GetComponent<Button>();
				_button.onClick.AddListener(() => { selectedCallback(); });
			}
			if (_selectableHelper == null)
			{
				_selectableHelper = GetComponent<SelectableHelper>();
				_selectableHelper.OnPointerEntered += PointerEntered;
			}
		}

		public void SetHighlightCallback(System.Action<int> callback, int index = 0)
		{
			onHighlighted = callback;
			itemIndex = index;
		}

		private void PointerEntered()
		{
			onHighlighted?.Invoke(itemIndex);
		}
	}
}
