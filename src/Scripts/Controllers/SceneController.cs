/*
 * Base controller for a scene's menu flow. It sets up an array of LayoutController panels, shows
 * one at a time and keeps a visit history in browsedLayouts for back navigation. Keys arrive
 * through App.InputManager.OnInput, which is subscribed in OnEnable, and InputHandler routes each
 * one to the current layout, with Escape going back. ChangeLayout saves the UI selection, hides
 * the other layouts when allowed and activates the target. GoToPreviousLayout pops the history
 * and, when the layout has an out animation, delays the switch through Scheduler while BlockInput
 * holds input off.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace wcbm
{
    public class SceneController : MonoBehaviour
    {
        /// <summary>
        /// Visit history with the most recent layout last; GoToPreviousLayout removes entries from
        /// the end.
        /// </summary>
        protected List<LayoutController> browsedLayouts = new List<LayoutController>();
        protected int currentLayoutIndex;
        protected LayoutController currentLayout;
        protected LayoutController previousLayout;
        /// <summary>
        /// When false, ChangeLayout leaves the other layouts in whatever active state they had, so
        /// several panels can stay visible.
        /// </summary>
        protected bool canDisableLayouts = true;
        [SerializeField] protected AudioController audioControl;
        [SerializeField] protected LayoutController[] layouts;

        public LayoutController CurrentLayout { get => currentLayout; }
        public LayoutController PreviousLayout { get => previousLayout; }
        public List<LayoutController> BrowsedLayouts { get => browsedLayouts; }
        public LayoutController[] Layouts { get => layouts; }
        public AudioController AudioControl { get => audioControl; }
        /// <summary>
        /// Scheduler sets this; it is cleared after the delayed callback runs.
        /// </summary>
        public bool HasScheduledFunction { get; set; } = false;
        /// <summary>
        /// While true, InputHandler drops every key; GoToPreviousLayout holds it true for the
        /// length of a back transition.
        /// </summary>
        public bool BlockInput { get; set; } = false;

        #region Unity functions

        protected virtual void Awake()
        {
            // If the app was started directly in this scene, load the Initialization scene and return
            if (App.GameManager == null)
            {
                SceneManager.LoadScene(SceneName.Initialization.ToString());
                // Returning here skips layout and canvas setup in this instance.
                return;
            }

            if (layouts == null || layouts.Length == 0) { return; }

            // Setup each layout
            foreach (LayoutController layout in layouts)
            {
                // Each layout receives this controller before Start activates the first one.
                layout.SetupLayout(this);
            }

            // Set the camera event for every Canvas in the scene
            Canvas[] allCanvases = FindObjectsOfType<Canvas>();
            foreach (Canvas canvas in allCanvases)
            {
                canvas.renderMode = RenderMode.ScreenSpaceCamera;
                canvas.worldCamera = Camera.main;
                canvas.planeDistance = 1;
                // The sorting layer is "ObjectsBack" while a scene named "Recruitment" is loaded,
                // otherwise "UI".
                canvas.sortingLayerName = SceneManager.GetSceneByName("Recruitment").IsValid() ? "ObjectsBack" : "UI";
            }
        }

        protected virtual void Start()
        {
            if (layouts == null || layouts.Length == 0) { return; }

            // The first array entry is the entry layout; GoToPreviousLayout treats returning to it
            // as reaching the root.
            ChangeLayout(layouts[0]);
        }

        protected virtual void OnEnable()
        {
            if (App.InputManager != null)
            {
                App.InputManager.OnInput += InputHandler;
            }
            if (App.GameManager != null)
            {
                // Registers this as the active scene controller whenever it is enabled.
                App.GameManager.CurrentSceneController = this;
            }
        }

        protected virtual void OnDisable()
        {
            if (App.InputManager != null)
            {
                // The handler is also removed in OnDestroy; removing a delegate that is not
                // subscribed leaves the event unchanged, so the second removal does no harm.
                App.InputManager.OnInput -= InputHandler;
            }
            if (App.AudioManager != null)
            {
                App.AudioManager.StopLoop();
            }
        }

        void OnDestroy()
        {
            if (App.InputManager != null)
            {
                App.InputManager.OnInput -= InputHandler;
            }
        }

        #endregion

        #region Layouts Handling

        /* Handle UI navigation using the keys signaled by the InputManager.
         *  Communicates to the currentLayout which behaves on the individually-called methods */
        void InputHandler(Key key)
        {
            if (BlockInput) { return; }
            if (currentLayout.IsNull()) { return; }
            switch (key)
            {
                case Key.UpArrow:
                    currentLayout.ChangeSelection(Direction.Up);
                    break;
                case Key.DownArrow:
                    currentLayout.ChangeSelection(Direction.Down);
                    break;
                case Key.LeftArrow:
                    currentLayout.ChangeSelection(Direction.Left);
                    break;
                case Key.RightArrow:
                    currentLayout.ChangeSelection(Direction.Right);
                    break;
                case Key.Enter:
                    currentLayout.Submit();
                    break;
                case Key.Space:
                    currentLayout.SecondaryAction();
                    break;
                case Key.Escape:
                    GoToPreviousLayout();
                    break;
                case Key.Delete:
                    currentLayout.Delete();
                    break;
                case Key.Q:
                    currentLayout.LeftShoulderButton();
                    break;
                case Key.E:
                    currentLayout.RightShoulderButton();
                    break;
                case Key.X:
                    currentLayout.EastButton();
                    break;
                case Key.C:
                    currentLayout.NorthButton();
                    break;
            }
        }

        public virtual void ChangeLayout(LayoutController layout)
        {
            // The selection is cleared before the guard, so it happens even when there are no
            // layouts.
            App.InputManager.ClearSelection();

            if (layouts.IsNull() || layouts.Length == 0) { return; }

            // If there is no browsed layouts or we are going to a new layout, add it to the browsed layouts list.
            if (browsedLayouts.Count > 0 && layout != previousLayout || browsedLayouts.Count == 0)
            {
                // && binds tighter than ||, so a layout is appended when the list is empty or when
                // it is not previousLayout. Going back therefore does not push a duplicate. For
                // example, with history [A,B,C], a back step removes C, sets previousLayout to B,
                // and ChangeLayout(B) skips the add, leaving [A,B].
                browsedLayouts.Add(layout);
            }

            // Store currrentSelection before switching layouts
            if (currentLayout != null)
            {
                App.InputManager.LastSelection = EventSystem.current.currentSelectedGameObject ?? null;
                // The outgoing layout keeps its focused object, so it can restore focus later.
                currentLayout.LastSelection = App.InputManager.LastSelection;
            }

            currentLayout = layout;
            currentLayoutIndex = 0;

            if (canDisableLayouts)
            {
                foreach (LayoutController lc in layouts)
                {
                    lc.gameObject.SetActive(false);
                }
            }

            // Activate the current layout we are changing to
            currentLayout.gameObject.SetActive(true);
            // OnActivated runs after the object is active, then the layout's prompt buttons are
            // adjusted.
            currentLayout.OnActivated();
            currentLayout.HidePreviousPromptButtons();
        }

        public virtual void GoToPreviousLayout()
        {
            // With one entry or none there is no earlier layout to return to.
            if (browsedLayouts.Count <= 1) { return; }

            BlockInput = true;
            App.InputManager.ClearSelection();

            browsedLayouts.RemoveAt(browsedLayouts.Count - 1);
            // After the last entry is removed, the new last entry is the layout to return to.
            previousLayout = browsedLayouts[browsedLayouts.Count - 1];

            // Show previous Prompt Buttons
            currentLayout.ShowPreviousPromptButtons();

            // If this is the first layout, make sure the browsed layouts list is clear
            if (previousLayout == layouts[0])
            {
                // Clearing the history at the root makes the ChangeLayout call below see an empty
                // list, so the history becomes just [root].
                browsedLayouts.Clear();
            }

            // We always move out the current layout and return to the previous one

            // Need to play animOut?
            if (currentLayout.HasOutAnimation())
            {
                currentLayout.PlayOut();
                // Captures the outgoing layout at scheduling time, so OnAnimOutFinished gets it
                // even if currentLayout changes before the delay ends.
                var tempRef = currentLayout;
                Scheduler(() =>
                {
                    OnAnimOutFinished(tempRef);
                    currentLayout.gameObject.SetActive(false);
                    ChangeLayout(previousLayout);
                    // Input stays blocked for AnimOutLength seconds, until the switch completes.
                    BlockInput = false;
                }, currentLayout.AnimOutLength);
            }
            else
            {
                currentLayout.gameObject.SetActive(false);
                ChangeLayout(previousLayout);
                BlockInput = false;
            }

            // The back sound plays at once, before any delayed switch finishes.
            App.AudioManager.PlaySfx("UI back 2");
        }

        // Reseting browsed layouts list
        protected void ResetBrowsedLayouts()
        {
            browsedLayouts.Clear();
            previousLayout = null;
        }

        /// <summary>
        /// Subclasses can override this to react once a layout's out animation has ended.
        /// </summary>
        protected virtual void OnAnimOutFinished(LayoutController layout)
        {
            layout.gameObject.SetActive(false);
        }

        #endregion

        #region Utilities
        public void Scheduler(System.Action callback, float delay = 0.0f)
        {
            HasScheduledFunction = true;
            // Unity's overloaded != reports a destroyed component as null, so a destroyed
            // controller starts no coroutine.
            if (this != null)
            {
                StartCoroutine(OnScheduler(callback, delay));
            }
        }

        IEnumerator OnScheduler(System.Action callback, float delay)
        {
            // A zero delay waits for the end of the current frame; any other value waits that many
            // seconds of scaled game time.
            if (delay == 0.0f)
            {
                yield return new WaitForEndOfFrame();
            }
            else
            {
                yield return new WaitForSeconds(delay);
            }
            // If the controller was destroyed during the wait, the callback is skipped.
            if (this != null)
            {
                callback?.Invoke();
                HasScheduledFunction = false;
            }
        }

        protected virtual void SetStaffSprite(Image image, Staff staff)
        {
            // The image shows only for hired, working staff with a name. Single throws unless
            // exactly one StaffSO entry has that staffName.
            if (staff?.IsHiredAndWorking == true && !string.IsNullOrEmpty(staff?.name))
            {
                image.enabled = true;
                image.sprite = string.IsNullOrEmpty(staff.name)
                    ? null
                    : App.StaffsManager.StaffSO.Single(a => a.staffName == staff.name).staffSprite;
            }
            else
            {
                image.enabled = false;
                image.sprite = null;
            }
        }

        #endregion
    }
}
