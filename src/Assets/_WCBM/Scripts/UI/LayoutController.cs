/*
 * Base class for menu layouts driven by a SceneController. It plays intro and outro animator
 * states, keeps the keyboard or gamepad selection on one of its selectables, and provides empty
 * virtual hooks for directional and button input that subclasses fill in. SetupLayout must supply
 * the controller before any highlighting can happen, because HighlightSelectable returns early
 * while the controller is null.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem.UI;
using UnityEngine.UI;

namespace wcbm
{
    public class LayoutController : MonoBehaviour
    {
        [SerializeField] protected string animInState = "IntroAnim";
        [SerializeField] protected string animOutState = "OutroAnim";
        protected SceneController controller;
        [SerializeField] protected Selectable[] selectables;
        [SerializeField] protected Animator animatorController;
        [SerializeField] protected GameObject previousPromptButtons;

        public SceneController Controller => controller;
        public Selectable[] Selectables => selectables;
        public float AnimOutLength { get; private set; } = 0f;
        /// <summary>
        /// Selection to restore when highlighting; it is cleared when it is no longer one of the
        /// selectables.
        /// </summary>
        public GameObject LastSelection { get; set; }

        /// <summary>
        /// Execute also for child classes.
        /// </summary>
        protected virtual void Awake()
        {
            if (animatorController != null)
            {
                // Get the out state animation.
                AnimationClip outroAnim = animatorController.runtimeAnimatorController.animationClips.FirstOrDefault(x => x.name.Equals(animOutState));
                // Store its length if it is valid.
                if (outroAnim.NotNull())
                {
                    AnimOutLength = outroAnim.length;
                }
            }
        }

        protected virtual void Start() { }

        protected virtual void OnEnable()
        {
            if (animatorController != null)
            {
                animatorController.Play(animInState);
            }
        }

        protected virtual void OnDisable() { }

        protected virtual void Update()
        {
            // Workaround needed to make sure the selectable objects highlight properly.
            if (!App.InputManager.GetCurrentSelection())
            {
                HighlightSelectable();
            }
            else
            {
                // Any selection is cleared while an alert or tutorial is open, and
                // HighlightSelectable refuses to select in that state, so nothing is highlighted
                // again until the panel closes.
                if (CheckForInputConditions())
                {
                    App.InputManager.ClearSelection();
                }
            }
        }

        public virtual void SetupLayout(SceneController controller)
        {
            this.controller = controller;
        }

        public virtual void OnActivated() { }

        public virtual void ChangeSelection(Direction dir)
        {
            // Up and Left map to -1, Down and Right to +1; the base handlers do nothing, so
            // subclasses decide what a step means.
            switch (dir)
            {
                case Direction.Up:
                    ChangeSelectionVertically(-1);
                    break;
                case Direction.Down:
                    ChangeSelectionVertically(1);
                    break;
                case Direction.Left:
                    ChangeSelectionHorizontally(-1);
                    break;
                case Direction.Right:
                    ChangeSelectionHorizontally(1);
                    break;
            }
        }

        protected virtual void ChangeSelectionVertically(int dir) { }

        protected virtual void ChangeSelectionHorizontally(int dir) { }

        public virtual void Submit() { }

        public virtual void SecondaryAction() { }

        public virtual void Back(Action callback = null) { }

        public virtual void Delete(Action callback = null) { }

        public virtual void LeftShoulderButton() { }

        public virtual void RightShoulderButton() { }

        public virtual void EastButton() { }

        public virtual void NorthButton() { }

        public virtual void HighlightSelectable()
        {
            EnsureLastSelectionIsClean();

            // Returns without selecting when there is no controller or selectable array, when
            // input is blocked, or when an alert, tutorial or options screen is open.
            if (controller == null || controller.BlockInput || CheckForInputConditions() || selectables == null || App.GameManager.IsOptionsOpen) return;

            // The remembered selection is preferred; otherwise the first interactable entry in
            // array order is used.
            if (LastSelection == null)
            {
                HighlightNextInteractable();
            }
            else
            {
                App.InputManager.StoreSelection(LastSelection);
            }
        }

        protected virtual void HighlightNextInteractable()
        {
            // If no entry is interactable, nothing is stored.
            for (int i = 0; i < selectables.Length; i++)
            {
                if (selectables[i].interactable)
                {
                    App.InputManager.StoreSelection(selectables[i].gameObject);
                    return;
                }
            }
        }

        protected virtual void DisableSelectable(Selectable selectable)
        {
            selectable.interactable = false;
            // Alpha is only halved when the selectable has a CanvasGroup.
            CanvasGroup cg = selectable.GetComponent<CanvasGroup>();
            if (cg != null)
            {
                cg.alpha = 0.5f;
            }
        }

        protected virtual void EnsureLastSelectionIsClean()
        {
            if (!selectables.Any(s => s.gameObject == LastSelection))
            {
                LastSelection = null;
            }
        }

        /// <summary>
        /// Set all selectable Objects interactable or not.
        /// </summary>
        public virtual void SetInteractableAllSelectables(bool isInteractable)
        {
            // Any exception, such as calling Recalculate on a missing ButtonCondition while the
            // Office scene is open, ends the loop and leaves the remaining selectables unchanged.
            foreach (Selectable se in selectables)
            {
                try
                {
                    se.interactable = isInteractable;
                    if (App.GameManager.CheckSceneOpen(SceneName.Office.ToString()))
                        se.GetComponent<ButtonCondition>().Recalculate();
                }
                catch (Exception)
                {
                    break;
                }
            }
        }

        public bool HasOutAnimation()
        {
            // True when an animator exists and an outro state name is set; this does not check
            // that a matching clip exists.
            return animatorController.NotNull() && !string.IsNullOrEmpty(animOutState);
        }

        public virtual void PlayOut()
        {
            if (animatorController != null)
            {
                animatorController.Play(animOutState);
            }
        }

        public virtual void HidePreviousPromptButtons()
        {
            if (previousPromptButtons)
            {
                previousPromptButtons.SetActive(false);
            }
        }

        public virtual void ShowPreviousPromptButtons()
        {
            if (previousPromptButtons)
            {
                previousPromptButtons.SetActive(true);
            }
        }

        private bool CheckForInputConditions()
        {
            return App.AlertManager.IsOpen || App.TutorialManager.IsOpen;
        }

        /// <summary>
        /// Shows and updates only the portrait that matches GetIsFemale, and hides the other one.
        /// </summary>
        public static void UpdatePortrait(BoxerPortrait malePortrait, BoxerPortrait femalePortrait, Boxer boxer)
        {
            if (boxer.GetIsFemale())
            {
                malePortrait.gameObject.SetActive(false);
                femalePortrait.gameObject.SetActive(true);
                femalePortrait.UpdatePortrait(boxer);
            }
            else
            {
                femalePortrait.gameObject.SetActive(false);
                malePortrait.gameObject.SetActive(true);
                malePortrait.UpdatePortrait(boxer);
            }
        }
    }
}
