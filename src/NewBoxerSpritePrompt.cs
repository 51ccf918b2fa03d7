/*
 * This popup announces a new boxer with an animated fighter in place of a portrait.
 * UpdateBoxerInfo sets the name and localized description, gives the boxer to the
 * FightBoxerController, and marks the boxer as welcomed. OnEnable stores the current input
 * selection and then clears it. Enter or ClosePrompt may show the Roster tutorial, then plays the
 * Outro trigger and turns the object off after 1.3 seconds. This popup has no close callback and
 * no isOpen flag.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;

namespace wcbm
{
    public class NewBoxerSpritePrompt : SingletonMB<NewBoxerPromptUI>
    {
        [SerializeField]
        protected TextMeshProUGUI boxerName = default;
        [SerializeField]
        protected TextMeshProUGUI boxerDescription = default;
        [SerializeField]
        protected FightBoxerController boxerAnimator;
        [SerializeField]
        protected Animator anim = default;
        [SerializeField]
        protected OfficeSceneController sceneController = default;


        private void OnEnable()
        {
            App.AudioManager.PlaySfx("UIReceiveSting");
            if (App.InputManager != null)
            {
                App.InputManager.OnInput += InputHandler;
            }
            // The current selection is stored before it is cleared, so it can be restored later.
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
        private void InputHandler(Key key)
        {
            if (key == Key.Enter)
                ClosePrompt();
        }
        public void ClosePrompt()
        {
            App.InputManager.ClearSelection();
            App.AudioManager.PlaySfx("UI-enter confirm");
            // Unlike NewBoxerPromptUI, this checks no game mode, blocks no scene input, and gives
            // the tutorial no selection and no callback.
            if (GameData.GetTutorialCompleted("Another Recruitment Finished"))
            {
                if (!GameData.GetTutorialCompleted(TutorialType.Roster.ToString()))
                {
                    App.TutorialManager.ShowTutorial(TutorialType.Roster, null, null);
                }
            }
            anim.SetTrigger("Outro");
            StartCoroutine(DeactivateObject());
        }
        public IEnumerator DeactivateObject()
        {
            // The 1.3 second delay lets the Outro animation play before the object is hidden.
            yield return new WaitForSeconds(1.3f);
            gameObject.SetActive(false);
        }
        public void UpdateBoxerInfo(Boxer newBoxer)
        {
            boxerName.text = newBoxer.GetFullName();
            boxerDescription.text = LocalizationManager.RealtimeTextLocalization(newBoxer.BoxerDescription);
            // The animator is set up before the boxer is marked as welcomed.
            this.boxerAnimator.SetupBoxer(newBoxer);
            newBoxer.SetWelcomed(true);
        }
    }
}
