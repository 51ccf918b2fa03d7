/*
 * Shows one tutorial step as a modal popup. Setup blocks scene input, shows the localized title
 * and description, and marks the step completed in GameData as soon as it is shown. Enter, a
 * pointer click or OnClickEnter all lead to OnSelectNext. That method fires and then clears the
 * tutorial manager's finish callback, and restores a selection. It picks the ButtonCondition
 * first, then the remembered button, then the current layout's highlight. DelayRoutine unblocks
 * input and hides the popup at the end of the frame.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;

namespace wcbm
{
    // ReSharper disable InconsistentNaming
    public class TutorialUI : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField] TMPro.TMP_Text textTitle;
        [SerializeField] TMPro.TMP_Text textDescription;
        [SerializeField] GameObject goPointer;

        /// <summary>
        /// Set only by the ButtonCondition overload. A later call with a null button leaves the
        /// earlier value in place.
        /// </summary>
        ButtonCondition buttonTutorial;
        GameObject reselectButton;
        Action onNextAction;

        TutorialStep tutorialStep;

        /// <summary>
        /// Setup activates the GameObject, which runs this subscription. Enter presses only reach
        /// the popup while it is visible.
        /// </summary>
        void OnEnable()
        {
            if(App.InputManager != null)
                App.InputManager.OnInput += InputHandler;
        }

        void OnDisable()
        {
            if (App.InputManager != null)
                App.InputManager.OnInput -= InputHandler;
            
            // Runs on every disable, whatever the tutorial manager's isInputBlockedFromStart says.
            // DelayRoutine does check that flag.
            App.GameManager.CurrentSceneController.BlockInput = false;
        }

        /// <summary>
        /// A call with just a step binds to this overload rather than the ones with optional
        /// parameters. Unlike the GameObject overload, it does not call
        /// TutorialManager.SetStatus(true).
        /// </summary>
        public void Setup(TutorialStep tutorialStep)
        {
            this.tutorialStep = tutorialStep;
            onNextAction = null;
            
            if(tutorialStep == null)
            {
                Debug.LogError("tutorialStep not found...");
                return;
            }

            // Input is blocked before the popup appears, so the scene behind it ignores keys until
            // DelayRoutine or OnDisable releases it.
            App.GameManager.CurrentSceneController.BlockInput = true;
            App.InputManager.StoreSelection(null);

            gameObject.SetActive(true);

            goPointer.SetActive(false);
            textTitle.text = LocalizationManager.RealtimeTextLocalization(tutorialStep.TutorialTitle);
            textDescription.text = LocalizationManager.RealtimeTextLocalization(tutorialStep.TutorialDescription);

            // The completion flag is keyed by the step's TutorialType name and is set when the
            // popup opens, not when it is dismissed.
            GameData.SetTutorialCompleted(tutorialStep.TutorialType.ToString(), true);
        }
        
        public void Setup(TutorialStep tutorialStep, ButtonCondition button = null)
        {
            this.tutorialStep = tutorialStep;
            onNextAction = null;
            
            if(tutorialStep == null)
            {
                Debug.LogError("tutorialStep not found...");
                return;
            }

            App.GameManager.CurrentSceneController.BlockInput = true;
            App.InputManager.StoreSelection(null);

            gameObject.SetActive(true);

            goPointer.SetActive(false);
            textTitle.text = LocalizationManager.RealtimeTextLocalization(tutorialStep.TutorialTitle);
            textDescription.text = LocalizationManager.RealtimeTextLocalization(tutorialStep.TutorialDescription);

            GameData.SetTutorialCompleted(tutorialStep.TutorialType.ToString(), true);

            if (button != null)
            {
                buttonTutorial = button;
            }
        }

        /// <summary>
        /// This overload does not reset onNextAction before its null check, and it assigns
        /// nextAction afterwards. It clears the selection rather than storing null.
        /// </summary>
        public void Setup(TutorialStep tutorialStep, GameObject button = null, Action nextAction = null)
        {
            this.tutorialStep = tutorialStep;
            
            if(tutorialStep == null)
            {
                Debug.LogError("tutorialStep not found...");
                return;
            }

            App.TutorialManager.SetStatus(true);
            App.GameManager.CurrentSceneController.BlockInput = true;
            App.InputManager.ClearSelection();

            gameObject.SetActive(true);

            goPointer.SetActive(false);
            textTitle.text = LocalizationManager.RealtimeTextLocalization(tutorialStep.TutorialTitle);
            textDescription.text = LocalizationManager.RealtimeTextLocalization(tutorialStep.TutorialDescription);

            GameData.SetTutorialCompleted(tutorialStep.TutorialType.ToString(), true);

            onNextAction = nextAction;

            if (button != null)
            {
                reselectButton = button;
            }
            else
            {
                // With no button passed, it falls back to the input manager's last selection. If
                // that is also null, reselectButton keeps whatever it held before.
                if(App.InputManager.LastSelection != null)
                    reselectButton = App.InputManager.LastSelection;
            }
        }

        void OnSelectPrevious()
        {

        }

        void OnSelectNext()
        {
            // Only starts the coroutine. Hiding and unblocking happen at the end of this frame, so
            // the steps below run while BlockInput is still true.
            StartCoroutine(DelayRoutine());

            App.TutorialManager.OnTutorialFinished?.Invoke();
            // The callback is cleared after it runs, so each registered finish handler fires once.
            App.TutorialManager.OnTutorialFinished = null;

            if (buttonTutorial != null)
            {
                // Recalculate runs before the selection is stored on that button through the
                // scheduler.
                buttonTutorial.Recalculate();
                
                App.GameManager.CurrentSceneController.Scheduler(() => App.InputManager.StoreSelection(buttonTutorial.gameObject), 0);
            }
            else
            {
                if (reselectButton != null)
                {
                    App.GameManager.CurrentSceneController.Scheduler(() => App.InputManager.StoreSelection(reselectButton), 0);
                }
                else
                {
                    try
                    {
                        // Reached when neither button is set. Any exception thrown while reaching
                        // the current layout or scheduling its highlight is caught and only
                        // logged.
                        App.GameManager.CurrentSceneController.Scheduler(App.GameManager.CurrentSceneController.CurrentLayout.HighlightSelectable, 0);
                    }
                    catch (Exception)
                    {
                        Debug.Log("After Tutorial: Nothing to highlight!");
                    }
                }
            }
            
            // Runs after the selection has been scheduled and before DelayRoutine has hidden the
            // popup.
            onNextAction?.Invoke();
        }
        
        IEnumerator DelayRoutine()
        {
            yield return new WaitForEndOfFrame();

            // Input stays blocked if the tutorial manager says it was blocked before the tutorial
            // began.
            if(!App.TutorialManager.isInputBlockedFromStart)
                App.GameManager.CurrentSceneController.BlockInput = false;

            App.TutorialManager.SetStatus(false);
            gameObject.SetActive(false);
        }

        private void InputHandler(Key key)
        {
            // Keys other than Enter are ignored.
            if (key != Key.Enter) return;
            OnSelectNext();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            OnSelectNext();
        }

        public void OnClickEnter()
        {
            OnSelectNext();
        }
    }
}
