/*
 * This is the singleton popup that announces a newly recruited boxer. UpdateBoxerInfo fills in the
 * name and localized description, marks the boxer as welcomed, and turns on the portrait that
 * matches the boxer's gender. OnEnable hides both portraits, so UpdateBoxerInfo has to run after
 * the object is enabled or its portrait is hidden again. Closing, by Enter or by ClosePrompt, runs
 * the one-shot onClosePrompt callback and may start the Roster tutorial. It then plays the Outro
 * trigger and turns the object off 1.3 seconds later.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;

namespace wcbm
{
    public class NewBoxerPromptUI : SingletonMB<NewBoxerPromptUI>
    {
        [SerializeField]
        protected TextMeshProUGUI boxerName = default;
        [SerializeField]
        protected TextMeshProUGUI boxerDescription = default;
        [SerializeField]
        protected BoxerPortrait maleBoxerPortrait;
        [SerializeField]
        protected BoxerPortrait femaleBoxerPortrait;
        [SerializeField]
        protected Animator anim = default;
        [SerializeField]
        protected OfficeSceneController sceneController = default;
        public Action onClosePrompt;
        /// <summary>
        /// OnEnable sets this to true. It only goes back to false when DeactivateObject finishes,
        /// so it stays true during the Outro delay.
        /// </summary>
        public bool isOpen;

        private void OnEnable()
        {
            maleBoxerPortrait.gameObject.SetActive(false);
            femaleBoxerPortrait.gameObject.SetActive(false);
            App.AudioManager.PlaySfx("UIReceiveSting");
            isOpen = true;
            // The input hook-up and selection clearing are skipped when there is no InputManager.
            if (App.InputManager != null)
            {
                App.InputManager.OnInput += InputHandler;
                App.InputManager.ClearSelection();
            }
        }
        private void OnDisable()
        {
            if (App.InputManager != null)
            {
                App.InputManager.OnInput -= InputHandler;
            }
        }
        private void InputHandler(Key key)
        {
            switch (key)
            {
                case Key.Enter:
                    ClosePrompt();
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// This hides the popup at once after opening the boxer list. It skips the callback, the
        /// tutorial check and the Outro animation.
        /// </summary>
        public void GoToBoxerList()
        {
            sceneController.OpenBoxerListUI();
            gameObject.SetActive(false);
        }
        public void ClosePrompt()
        {
            App.AudioManager.PlaySfx("UI-enter confirm");
            App.InputManager.ClearSelection();
            onClosePrompt?.Invoke();
            // The callback is cleared after it runs, so it fires at most once for each setup.
            onClosePrompt = null;
            // The Roster tutorial only appears outside story mode, after "Another Recruitment
            // Finished" is complete and while Roster itself is not. Scene input stays blocked
            // until the tutorial's completion callback turns it back on.
            if (GameData.GetGameMode() != GameMode.StoryMode)
            {
                if (GameData.GetTutorialCompleted("Another Recruitment Finished"))
                {
                    if (!GameData.GetTutorialCompleted(TutorialType.Roster.ToString()))
                    {
                        App.InputManager.ClearSelection();
                        sceneController.BlockInput = true;
                        App.TutorialManager.ShowTutorial(TutorialType.Roster, App.InputManager.LastSelection,
                            () => { sceneController.BlockInput = false; });
                    }
                }
            }
            anim.SetTrigger("Outro");
            StartCoroutine(DeactivateObject());
        }
        public IEnumerator DeactivateObject()
        {
            // This gives the Outro animation 1.3 seconds to play before the portraits and the
            // object are hidden.
            yield return new WaitForSeconds(1.3f);
            this.maleBoxerPortrait.gameObject.SetActive(false);
            this.femaleBoxerPortrait.gameObject.SetActive(false);
            isOpen = false;
            gameObject.SetActive(false);
        }
        /// <summary>
        /// The description is passed through runtime localization. The boxer's name is shown as
        /// GetFullName returns it.
        /// </summary>
        public void UpdateBoxerInfo(Boxer newBoxer)
        {
            boxerName.text = newBoxer.GetFullName();
            boxerDescription.text = LocalizationManager.RealtimeTextLocalization(newBoxer.BoxerDescription);
            newBoxer.SetWelcomed(true);

            if (!newBoxer.GetIsFemale())
            {
                this.maleBoxerPortrait.gameObject.SetActive(true);
                this.maleBoxerPortrait.UpdatePortrait(newBoxer);
            }
            else
            {
                this.femaleBoxerPortrait.gameObject.SetActive(true);
                this.femaleBoxerPortrait.UpdatePortrait(newBoxer);
            }
        }
    }
}
