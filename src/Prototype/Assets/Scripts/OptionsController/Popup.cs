/*
 * Base for modal panels with intro and outro animations. OnEnable subscribes the overridable
 * InputHandler, plays the intro and marks AlertManager open. ClosePopup unsubscribes, keeps a
 * callback and plays the outro. FinishedOutAnim then restores scene input blocking from
 * blockInput, marks alerts closed, destroys or hides the panel and runs the callback; without an
 * Animator, ClosePopup calls it directly.
 */
using System;
using UnityEngine;
using UnityEngine.InputSystem;
using TMPro;

namespace wcbm {

    public class Popup : MonoBehaviour
    {

        [SerializeField] protected string introAnim = "PromptPanelIntro";
        [SerializeField] protected string outAnim = "PromptPanelOutro";
        
        [SerializeField] protected TMP_Text title;
        [SerializeField] protected TMP_Text body;
        
        protected Animator mAnimator;
        protected Action mCallback;
        protected bool mCanDestroy;
        protected bool blockInput;

        protected virtual void Awake()
        {
            // The Animator is optional; every use checks mAnimator for null.
            mAnimator = GetComponent<Animator>();
        }
        
        protected virtual void OnEnable()
        {
            if (App.InputManager != null)
            {
                App.InputManager.OnInput += InputHandler;
            }

            if (mAnimator != null)
            {
                mAnimator.Play(introAnim);
            }

            if (App.AlertManager != null)
            {
                App.AlertManager.IsOpen = true;
            }
        }

        /// <summary>
        /// Does nothing here; subclasses override it to react to keys while the popup is shown.
        /// </summary>
        protected virtual void InputHandler(Key key)
        {
        }

        public void ClosePopup(Action callback = null)
        {
            if (App.InputManager != null)
            {
                App.InputManager.OnInput -= InputHandler;
            }
            
            mCallback = callback;

            App.AudioManager.PlaySfx("window pop out", 0.6f);

            if (mAnimator != null)
            {
                mAnimator.Play(outAnim);
            }
            else
            {
                // if mAnimator is null, just turn off the gameObject
                gameObject.SetActive(false);
                FinishedOutAnim();
            }
        }
        
        public void DefaultDecline()
        {
            App.InputManager.ReselectLastInput();
        }

        public void FinishedOutAnim()
        {
            // Sets the scene's BlockInput to this popup's blockInput flag rather than always
            // clearing it.
            App.GameManager.CurrentSceneController.BlockInput = blockInput;
            App.AlertManager.IsOpen = false;

            if (mCanDestroy)
            {
                Destroy(gameObject);
            }
            else
            {
                gameObject.SetActive(false);
            }
            
            // The callback runs last, after the panel is destroyed or hidden. Destroy is deferred
            // to the end of the frame, so this line still runs.
            mCallback?.Invoke();
        }
    }
}
