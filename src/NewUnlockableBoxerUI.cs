/*
 * This popup announces a boxer that has been unlocked and moves the story forward when it closes.
 * UpdateBoxerInfo shows the name and the caller's description exactly as given, and turns on the
 * portrait that matches the boxer's gender. OnEnable hides both portraits, so UpdateBoxerInfo must
 * be called after the object is enabled. OnEnable also stores the current input selection and then
 * clears it. ClosePrompt restores the earlier selection, starts the Outro trigger and calls
 * StoryManager.PlayNextScene right away. It does not wait for the 1.3 second hide.
 */
using System.Collections;
using TMPro;
using UnityEngine;

namespace wcbm
{
    public class NewUnlockableBoxerUI : SingletonMB<NewBoxerPromptUI>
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

        private void OnEnable()
        {
            maleBoxerPortrait.gameObject.SetActive(false);
            femaleBoxerPortrait.gameObject.SetActive(false);
            App.AudioManager.PlaySfx("UIReceiveSting");
            if (App.InputManager != null)
            {
                App.InputManager.OnInput += InputHandler;
            }
            App.InputManager.StoreCurrentSelection();
            App.InputManager.ClearSelection();
        }
        private void OnDisable()
        {
            if (App.InputManager != null)
            {
                App.InputManager.OnInput -= InputHandler;
            }
        }
        private void InputHandler(UnityEngine.InputSystem.Key key)
        {
            switch (key)
            {
                case UnityEngine.InputSystem.Key.Enter:
                    ClosePrompt();
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// This only hides the object. It does not hide the portraits, play the Outro or advance
        /// the story.
        /// </summary>
        public void GoToBoxerList()
        {
            gameObject.SetActive(false);
        }
        public void ClosePrompt()
        {
            App.AudioManager.PlaySfx("UI-enter confirm");
            // This brings back the selection that OnEnable stored before clearing it.
            App.InputManager.ReselectLastInput();
            anim.SetTrigger("Outro");
            StartCoroutine(DeactivateObject());
            // The next scene starts while the Outro and the 1.3 second deactivation are still
            // running.
            StoryManager.PlayNextScene();
        }
        public IEnumerator DeactivateObject()
        {
            yield return new WaitForSeconds(1.3f);
            this.maleBoxerPortrait.gameObject.SetActive(false);
            this.femaleBoxerPortrait.gameObject.SetActive(false);
            gameObject.SetActive(false);
        }
        public void UpdateBoxerInfo(Boxer newBoxer, string description)
        {
            boxerName.text = newBoxer.GetFullName();
            // The description is shown as passed in, with no localization step.
            boxerDescription.text = description;
            Debug.Log($"Is a woman? {newBoxer.GetIsFemale()}");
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
