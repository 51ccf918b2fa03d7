/*
 * Shows one daily event in a popup and runs the choice the player picks. Setup fills the popup
 * from a DailyEvent and shows it. It uses a single confirm button when the event has no second
 * choice, and two buttons when it has one. Each button calls that choice's InvokeOnSelected and
 * passes the returned text to OnChoiceExecuted. OnChoiceExecuted saves the game outside story
 * mode, plays the outro, and then either shows the text in an alert or calls the close callback
 * straight away.
 */
using System;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace wcbm
{
    public class DailyEventUI : MonoBehaviour
    {
        [SerializeField] private TMP_Text eventName;

        [SerializeField] private GameObject noChoicesContainer;
        [SerializeField] private TMP_Text noChoicesDescription;
        [SerializeField] private Button noChoicesConfirmButton;

        [SerializeField] private GameObject withChoicesContainer;
        [SerializeField] private TMP_Text withChoicesDescription;

        [SerializeField] private CustomButton withChoicesButton1;
        [SerializeField] private TMP_Text withChoicesButtonText1;

        [SerializeField] private CustomButton withChoicesButton2;
        [SerializeField] private TMP_Text withChoicesButtonText2;

        /// <summary>
        /// Set by Setup and read by the click handlers, so Setup must run before any button can be
        /// pressed.
        /// </summary>
        private DailyEvent dailyEvent;
        private Animator animator;
        /// <summary>
        /// Runs once the player is done with the event: either the alert's close action or a direct
        /// call when there is no feedback text.
        /// </summary>
        private Action onClosed;

        /// <summary>
        /// Listeners are added once here, not in Setup, so showing the popup again does not stack
        /// handlers.
        /// </summary>
        private void Start()
        {
            animator = GetComponent<Animator>();
            noChoicesConfirmButton.onClick.AddListener(OnClickedNoChoicesConfirm);
            withChoicesButton1.onClick.AddListener(OnClickedWithChoices1);
            withChoicesButton2.onClick.AddListener(OnClickedWithChoices2);
        }

        public void Setup(DailyEvent dailyEvent, Action onClose)
        {
            this.dailyEvent = dailyEvent;
            onClosed = onClose;
            eventName.text = dailyEvent.Name;

            // ChoiceB is a nullable value, and its presence alone decides which of the two layouts
            // is shown.
            var hasChoices = dailyEvent.ChoiceB.HasValue;

            noChoicesContainer.SetActive(!hasChoices);
            withChoicesContainer.SetActive(hasChoices);

            if (!hasChoices)
            {
                // With a single choice, its text is appended below the description after a blank
                // line, and the confirm button acts on it.
                noChoicesDescription.text = dailyEvent.Description + "\n\n" + dailyEvent.ChoiceA.Text;
                // Any previous selection is cleared first, so the confirm button becomes the
                // stored selection.
                App.InputManager.ClearSelection();
                App.InputManager.StoreSelection(noChoicesConfirmButton.gameObject);
            }
            else
            {
                withChoicesDescription.text = dailyEvent.Description;
                App.InputManager.StoreSelection(withChoicesButton1.gameObject);
                withChoicesButtonText1.text = dailyEvent.ChoiceA.Text;

                if (dailyEvent.ChoiceB.HasValue)
                {
                    withChoicesButtonText2.text =  dailyEvent.ChoiceB.Value.Text;
                }

                App.InputManager.StoreSelection(withChoicesButton1.gameObject);
            }

            gameObject.SetActive(true);
        }

        private void OnClickedNoChoicesConfirm()
        {
            OnChoiceExecuted(dailyEvent.ChoiceA.InvokeOnSelected());
        }

        private void OnClickedWithChoices1()
        {
            OnChoiceExecuted(dailyEvent.ChoiceA.InvokeOnSelected());
        }

        private void OnClickedWithChoices2()
        {
            OnChoiceExecuted(dailyEvent.ChoiceB.Value.InvokeOnSelected());
        }

        /// <summary>
        /// FirstOrDefault in the event actions returns null for an empty outcome array, which lands
        /// in the direct-close branch below.
        /// </summary>
        private void OnChoiceExecuted(string feedbackText)
        {
            // Story mode skips this save.
            if (GameData.GetGameMode() != GameMode.StoryMode)
                GameData.Save();

            ClosePopup();

            // The outro starts before the alert, so the alert appears while the popup animates
            // out.
            if (!string.IsNullOrEmpty(feedbackText))
            {
                App.AlertManager.ShowAlert("Daily Event", feedbackText, "Continue", onClosed, null, false, false);
            }
            else
            {
                onClosed?.Invoke();
            }
        }

        private void ClosePopup()
        {
            animator.Play("PromptPanelOutro");
        }

        /// <summary>
        /// Hides the popup after the outro; nothing in this class calls it.
        /// </summary>
        public void FinishedOutAnim()
        {
            gameObject.SetActive(false);
        }
    }
}
