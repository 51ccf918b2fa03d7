/*
 * Shows a titled list of story choices, one button per choice of a StoryDialogueSO, and moves the
 * highlighted button up or down on W/S or arrow keys received through the input manager's OnInput
 * event. Start wires each button's click to OnSelectedChoice with that button's index, and Setup
 * must run first to supply the dialogue and callback. Picking a choice adds its DecisionEffect to
 * the affected character's scenario value, hands the choice's NextDialogue to the callback and
 * hides the prompt.
 */
using TMPro;
using MoreLinq;
using System;
using System.Linq;
using UnityEngine;
using Febucci.TextAnimatorForUnity;
using UnityEngine.UI;
using UnityEngine.InputSystem;


namespace wcbm
{
    public class StoryDialoguePrompt : MonoBehaviour
    {
        [SerializeField] private TMP_Text txtTitle;
        [SerializeField] private TMP_Text[] txtChoices;
        [SerializeField] private CustomButton[] btnChoices;

        private StoryDialogueSO storyDialogue;
        private Action<StoryDialogueSO> onChoiceSelected;
        private int choiceIndex;
        private int maxChoiceIndex;

        private void Start()
        {
            for (int i = 0; i < btnChoices.Length; i++)
            {
                // Copy the loop index so each lambda keeps its own value; capturing i would make
                // every button report btnChoices.Length.
                int choiceId = i;
                btnChoices[i].onClick.AddListener(() => { OnSelectedChoice(choiceId); });
            }
        }
        private void OnEnable()
        {
            if (App.InputManager != null)
            {
                App.InputManager.OnInput += InputHandler;
            }
            // Each time the prompt is shown, the keyboard highlight starts again at the first
            // choice.
            choiceIndex = 0;
        }

        private void OnDisable()
        {
            if (App.InputManager != null)
            {
                App.InputManager.OnInput -= InputHandler;
            }
        }

        public void Setup(ScenariosSO scenariosSO, StoryDialogueSO storyDialogue, Action<StoryDialogueSO> onSelectCallback)
        {
            this.storyDialogue = storyDialogue;
            onChoiceSelected = onSelectCallback;
            gameObject.SetActive(true);

            var currentScenario = GameData.GetCurrentStoryScenario();
            // The title is the localized name of the scenario whose ID equals the current story
            // scenario.
            txtTitle.text = LocalizationManager.RealtimeTextLocalization(scenariosSO.scenarios.FirstOrDefault(scenario => scenario.scenarioID == currentScenario).scenarioName);
            // All buttons are hidden first and only the first DialogueChoices.Length are shown
            // again, so a shorter dialogue leaves no buttons from the previous one; with 3
            // choices, buttons 0 to 2 show and maxChoiceIndex is 2.
            btnChoices.ForEach(b => b.gameObject.SetActive(false));
            maxChoiceIndex = storyDialogue.DialogueChoices.Length - 1;
            for (int i = 0; i < storyDialogue.DialogueChoices.Length; i++)
            {
                txtChoices[i].text = LocalizationManager.RealtimeTextLocalization(storyDialogue.DialogueChoices[i].ChoiceLine);
                btnChoices[i].gameObject.SetActive(true);
                Debug.Log("Setup " + i);
            }
            App.InputManager.StoreSelection(btnChoices[0].gameObject);
        }

        private void OnSelectedChoice(int index)
        {
            Debug.Log("Index: " + index + " | Dialogue lenght " + storyDialogue.DialogueChoices.Length);
            var choice = storyDialogue.DialogueChoices[index];
            // Read, add and store: a value of 5 with an effect of -2 stores 3.
            int currentValue = GameData.GetScenarioData(choice.AffectedCharacter);
            GameData.SetScenarioData(choice.AffectedCharacter, currentValue + choice.DecisionEffect);
            onChoiceSelected?.Invoke(choice.NextDialogue);
            gameObject.SetActive(false);
        }

        public void MakeChoiceIndex(int index)
        {
            // Out-of-range requests snap to the ends: index 7 with 3 choices selects 2, and -1
            // selects 0.
            choiceIndex = Mathf.Clamp(index, 0, maxChoiceIndex);
            App.InputManager.StoreSelection(btnChoices[choiceIndex].gameObject);
        }

        private void InputHandler(Key key)
        {
            // Up lowers the index and down raises it, each clamped to the shown choices; any other
            // key leaves it as it is but still re-stores the current selection.
            if(key == Key.W || key == Key.UpArrow)
            {
                choiceIndex = Mathf.Clamp(choiceIndex - 1, 0, maxChoiceIndex);

            }
            if (key == Key.S || key == Key.DownArrow)
            {
                choiceIndex = Mathf.Clamp(choiceIndex + 1, 0, maxChoiceIndex);


            }

            App.InputManager.StoreSelection(btnChoices[choiceIndex].gameObject);
        }
    }
}
