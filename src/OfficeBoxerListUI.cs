/*
 * This is the roster screen. It lists the owned boxers as pooled rows, lets the player move
 * through them with Up and Down, and fills a stats panel for the highlighted boxer. A submit on a
 * row starts a two-step confirmation to fire that boxer. A confirmed fire turns the boxer into a
 * rival, unequips their trinkets and rebuilds the list. ResetList runs on every enable and after
 * every fire. boxerSelectedIndex is shared by the row buttons, keyboard navigation, the fire flow
 * and the scroll math. promptOpen stops keyboard input while a fire prompt or alert is on screen.
 */
using NoxLibrary;
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.InputSystem;

namespace wcbm
{
    public class OfficeBoxerListUI : LayoutController
    {
        [SerializeField]
        protected Animator animator;
        [SerializeField]
        protected OfficeBoxerList_Boxer boxerPrefab;
        [SerializeField]
        protected Transform contentTransform;
        [SerializeField]
        private ScrollRect scrollRect;
        [SerializeField]
        private Button fireBoxerBtn;
        [SerializeField]
        private GameObject fireBoxerObject;
        [SerializeField]
        private CustomButton rosterBtn;

        [Header("Boxer stats")]
        [SerializeField]
        protected BoxerPortrait boxerPortrait;
        [SerializeField]
        protected BoxerPortrait femaleBoxerPortrait;
        [SerializeField]
        protected Image img_BoxerStrength;
        [SerializeField]
        protected Image img_BoxerSpeed;
        [SerializeField]
        protected Image img_BoxerAccuracy;
        [SerializeField]
        protected Image img_BoxerTechnique;
        [SerializeField]
        protected Image img_BoxerEndurance;
        [SerializeField]
        protected Image img_BoxerBlocking;
        [SerializeField]
        protected Image img_BoxerFootwork;
        [SerializeField]
        protected Image img_BoxerReputation;
        [SerializeField]
        protected TextMeshProUGUI tmPro_BoxerName;
        [SerializeField]
        protected TextMeshProUGUI tmPro_Wins;
        [SerializeField]
        protected TextMeshProUGUI tmPro_Losses;
        [SerializeField]
        protected TextMeshProUGUI tmPro_Draws;
        [SerializeField]
        protected TextMeshProUGUI tmPro_KOs;

        /// <summary>
        /// This pool holds the row objects. Rows are taken in order by ResetList, and
        /// boxerSelectedIndex indexes into this pool.
        /// </summary>
        protected EasyPool<OfficeBoxerList_Boxer> boxerPool;
        protected int boxerSelectedIndex;
        protected bool promptOpen;

        [Header("BUTTON ACTIVATION RELATED")]
        [SerializeField] private ButtonCondition scheduleButtonCondition;

        protected override void Awake()
        {
            base.Awake();
            boxerPool = new EasyPool<OfficeBoxerList_Boxer>(InstantiateBoxerObj);
            // There are five button slots. ResetList fills them in list order, one for each row
            // that has a CustomButton.
            selectables = new Selectable[5];
        }
        /// <summary>
        /// The selection is stored first, so Deactivate can work from it when the roster closes.
        /// The first time the roster opens after the Roster tutorial, "Opened Roster" is recorded
        /// and the schedule button's condition is recalculated.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            App.InputManager.StoreCurrentSelection();
            ResetList();
            if (GameData.GetTutorialCompleted(TutorialType.Roster.ToString()) && !GameData.GetTutorialCompleted("Opened Roster"))
            {
                GameData.SetTutorialCompleted("Opened Roster", true);
                scheduleButtonCondition.Recalculate();
            }

            animator.SetBool("Enabled", true);
            if (App.InputManager != null)
            {
                App.InputManager.OnInput += InputHandler;
            }
        }
        protected override void OnDisable()
        {
            base.OnDisable();
            if (App.InputManager != null)
            {
                App.InputManager.OnInput -= InputHandler;
            }
        }
        public void ResetList()
        {
            // All rows go back to the pool and the button slots are emptied before the list is
            // rebuilt from GameData.
            boxerPool.ReturnAll();
            Array.Clear(selectables, 0, selectables.Length);
            int selectableIndex = 0;

            foreach (var boxer in GameData.GetOwnedBoxers())
            {
                OfficeBoxerList_Boxer obj = boxerPool.Get();
                obj.SetBoxer(boxer);

                if (obj.TryGetComponentInChildren(out CustomButton button))
                {
                    this.selectables[selectableIndex] = button;
                    // Pooled rows are reused, so earlier click listeners and OnSelected handlers
                    // are removed first. Without this, one click would fire several stale actions.
                    button.onClick.RemoveAllListeners();
                    // Each lambda gets its own copy of the index. With three boxers, the buttons
                    // call SetIndex(0), SetIndex(1) and SetIndex(2), instead of all reading the
                    // loop variable's final value of 3.
                    int temp_selectable_index = selectableIndex;
                    button.onClick.AddListener(() => SetIndex(temp_selectable_index));
                    button.onClick.AddListener(() => Submit());

                    obj.OnSelected = null;
                    obj.OnSelected += () => OnBoxerHighlighted(temp_selectable_index);
                    selectableIndex++;
                }
            }
            // The very large negative step always clamps to 0. For example, 3 + (-100000) clamps
            // to 0, so the first boxer is selected after every rebuild.
            ChangeSelectionVertically(-100000);

            // In story mode the fire control is hidden. Otherwise it only works when there is more
            // than one boxer, so the last boxer cannot be fired.
            if (GameMode.StoryMode == GameData.GetGameMode())
            {
                this.fireBoxerObject.SetActive(false);
                return;
            }
            this.fireBoxerBtn.interactable = boxerPool.Count > 1;
        }
        private void InputHandler(Key key)
        {
            // All keys are ignored while a fire prompt or alert is open.
            if (promptOpen)
                return;
            switch (key)
            {
                case (Key.LeftArrow):
                case (Key.RightArrow):
                    break;
                case (Key.UpArrow):
                    ChangeSelectionVertically(-1);
                    break;
                case (Key.DownArrow):
                    ChangeSelectionVertically(1);
                    break;
                case (Key.Enter):
                    Submit();
                    break;
                case (Key.Escape):
                    Close();
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// This only starts the closing animation, and refreshes the Schedule_Button condition,
        /// found by name, once the Roster tutorial is complete.
        /// </summary>
        public void Close()
        {
            animator.SetBool("Enabled", false);
            if (GameData.GetTutorialCompleted(TutorialType.Roster.ToString()))
            {
                GameObject.Find("Schedule_Button").GetComponent<ButtonCondition>().Recalculate();
            }
        }
        /// <summary>
        /// This returns to the previous layout and hides the roster. The AfterRosterClosed tutorial
        /// is shown once, outside story mode, anchored on the roster button. In that case the
        /// selection is left alone. Otherwise the roster button becomes the stored selection.
        /// </summary>
        public void Deactivate()
        {
            FindObjectOfType<SceneController>().GoToPreviousLayout();
            gameObject.SetActive(false);
            
            if (!GameData.GetTutorialCompleted(TutorialType.AfterRosterClosed.ToString()) && GameData.GetGameMode() != GameMode.StoryMode)
            {
                App.TutorialManager.ShowTutorial(TutorialType.AfterRosterClosed, this.rosterBtn.gameObject);
                return;
            }
            App.InputManager.LastSelection = null;
            App.InputManager.StoreSelection(this.rosterBtn.gameObject);
        }

        protected OfficeBoxerList_Boxer InstantiateBoxerObj()
        {
            return Instantiate(boxerPrefab, contentTransform);
        }
        /// <summary>
        /// Row clicks call SetIndex and then Submit, so Submit acts on the row just clicked. No
        /// prompt opens while a tutorial is showing, when fewer than two boxers remain, or in story
        /// mode.
        /// </summary>
        public override void Submit()
        {
            base.Submit();
            if (App.TutorialManager.IsOpen)
            {
                return;
            }
            if (boxerPool.Count < 2)
                return;
            if (GameMode.StoryMode == GameData.GetGameMode())
            {
                return;
            }
            promptOpen = true;
            // This string has no $ prefix. The braced text is literal: it serves as the
            // localization key and as the token that the next line replaces with the selected
            // boxer's full name.
            string confirmText = "Are you sure you want to fire {boxerPool.ElementAt(boxerSelectedIndex).GetBoxer.GetFullName()}?";
            confirmText = LocalizationManager.RealtimeTextLocalization(confirmText);
            confirmText = confirmText.Replace("{boxerPool.ElementAt(boxerSelectedIndex).GetBoxer.GetFullName()}", boxerPool.ElementAt(boxerSelectedIndex).GetBoxer.GetFullName() ?? ""); // Localized text has the s3cr3t v4r1abl3 replaced with the actual value.
            App.InputManager.StoreCurrentSelection();
            App.InputManager.ClearSelection();
            App.AlertManager.ShowPrompt("Fire Boxer", confirmText, "Confirm", "Decline", OnFireConfirmed, OnFireCancelled);
        }
        /// <summary>
        /// The boxer is read before any prompt opens. A boxer with a fight on the calendar cannot
        /// be fired: an alert explains why and the row is selected again. Otherwise a second "Are
        /// you sure?" prompt does the firing on Yes.
        /// </summary>
        public virtual void OnFireConfirmed()
        {
            Boxer boxer = boxerPool.ElementAt(boxerSelectedIndex).GetBoxer;
            if (GameData.GetCalendar().Any(cal => cal.fight.scheduledBoxerId == boxer.GetId()))
            {
                App.AlertManager.ShowAlert("Fire Boxer", "Cannot fire because this boxer has scheduled fight", "Okay", () =>
                {
                    promptOpen = false;
                    controller.Scheduler(() => { App.InputManager.StoreSelection(boxerPool.ElementAt(boxerSelectedIndex).gameObject); }, 0);
                });
            }
            else
            {
                App.AlertManager.ShowPrompt("Fire Boxer", "Are you sure?", "Yes", "No", () =>
                {
                    if (GameData.GetGameMode() != GameMode.StoryMode)
                    {
                        promptOpen = false;
                        string boxerName = boxer.GetName();
                        bool isCustomized = boxer.GetBoxerCustomization().head.isStoryModeCustomized;
                        if (App.GameManager.IsStoryBoxer(boxerName, isCustomized))
                        {
                            // A story boxer, matched by name and the story-customization flag,
                            // gets a rehire date 30 days ahead. For example, a current date of 100
                            // stores 130.
                            GameData.SetRehireBoxerDate(boxerName, GameData.GetCurrentDate() + 30);
                        }
                        GameData.TurnOwnedBoxerToRival(boxer);
                        Trinket[] equippedTrinkets = GameData
                            .GetOwnedTrinkets()
                            .Where(trinket => trinket.EquippedBoxerId == boxer.GetId())
                            .ToArray();
                        foreach (Trinket trinket in equippedTrinkets)
                            trinket.UnequipTrinket();
                        // The pool is cleared and the list is rebuilt from GameData.GetOwnedBoxers
                        // after the fire. ResetList then selects the first row again.
                        boxerPool.Clear();
                        ResetList();
                    }
                }, OnFireCancelled);
            }

        }
        public virtual void OnFireCancelled()
        {
            promptOpen = false;
            // The row that was highlighted before the prompt is stored as the selection again,
            // through the controller's Scheduler with a delay argument of 0.
            controller.Scheduler(() => { App.InputManager.StoreSelection(boxerPool.ElementAt(boxerSelectedIndex).gameObject); }, 0);
        }

        private void Select(OfficeBoxerList_Boxer item)
        {
            // The step is the gap between the row's sibling index and the current index, so the
            // selection lands on that row. For example, going from index 1 to a row at sibling
            // index 4 gives a step of 3, which lands on 4.
            ChangeSelectionVertically(item.transform.GetSiblingIndex() - boxerSelectedIndex);
        }
        protected override void ChangeSelectionVertically(int dir)
        {
            // The index is clamped to the range from 0 to the last pooled row. The selection,
            // stats panel and scroll position then follow it.
            boxerSelectedIndex = Mathf.Clamp(boxerSelectedIndex + dir, 0, boxerPool.Count - 1);
            OfficeBoxerList_Boxer newItem = boxerPool.ElementAt(boxerSelectedIndex);
            App.InputManager.StoreSelection(newItem.gameObject);
            
            OnBoxerHighlighted(boxerSelectedIndex);
            UpdateScrollRect();
        }
        /// <summary>
        /// Every row is taken to be the same height: the total height divided by the child count.
        /// For the selected row to be fully visible, the normalized position must lie between
        /// lowerBound and upperBound. Example: content 500, five rows of 100 and a viewport of 200
        /// give a scroll range of 300. At index 3 the range is 0 to 0.33. At index 0 it is 1 to
        /// 1.33, which clamps to 1, the top. When the content is no taller than the viewport, the
        /// position is fixed at 1.
        /// </summary>
        protected virtual void UpdateScrollRect()
        {
            float height = scrollRect.content.GetHeight();
            float num_children = scrollRect.content.childCount;
            float height_child = height / num_children;
            float height_view = scrollRect.viewport.GetHeight();
            float height_content = height - height_view;
            float height_below = height_child * boxerSelectedIndex;
            float height_above = height_child * (num_children - boxerSelectedIndex - 1);
            float lowerBound = 1 - height_below / height_content;
            float upperBound = height_above / height_content;
            scrollRect.verticalNormalizedPosition = height == height_view ? 1 : Mathn.Clamp(scrollRect.verticalNormalizedPosition, lowerBound, upperBound);
        }
        /// <summary>
        /// The body is empty, so a highlight request from the base layout does nothing on this
        /// screen.
        /// </summary>
        public override void HighlightSelectable()
        {

        }

        private void OnBoxerHighlighted(int index)
        {
            Boxer boxer = boxerPool.ElementAt(index).GetBoxer;

            UpdatePortrait(boxerPortrait, femaleBoxerPortrait, boxer);

            // Each combat stat becomes a fill amount relative to the range from Boxer.MIN_STAT to
            // Boxer.MAX_STAT. Reputation uses a fixed range of 1 to 100.
            img_BoxerStrength.fillAmount = Mathn.ToRelative(boxer.GetStrength(), Boxer.MIN_STAT, Boxer.MAX_STAT);
            img_BoxerSpeed.fillAmount = Mathn.ToRelative(boxer.GetSpeed(), Boxer.MIN_STAT, Boxer.MAX_STAT);
            img_BoxerAccuracy.fillAmount = Mathn.ToRelative(boxer.GetAccuracy(), Boxer.MIN_STAT, Boxer.MAX_STAT);
            img_BoxerTechnique.fillAmount = Mathn.ToRelative(boxer.GetTechnique(), Boxer.MIN_STAT, Boxer.MAX_STAT);
            img_BoxerEndurance.fillAmount = Mathn.ToRelative(boxer.GetEndurance(), Boxer.MIN_STAT, Boxer.MAX_STAT);
            img_BoxerBlocking.fillAmount = Mathn.ToRelative(boxer.GetBlocking(), Boxer.MIN_STAT, Boxer.MAX_STAT);
            img_BoxerFootwork.fillAmount = Mathn.ToRelative(boxer.GetFootwork(), Boxer.MIN_STAT, Boxer.MAX_STAT);
            img_BoxerReputation.fillAmount = Mathn.ToRelative(boxer.GetReputation(), 1, 100);

            tmPro_BoxerName.text = boxer.GetFullName();
            tmPro_Wins.text = boxer.GetWins().ToString();
            tmPro_Losses.text = boxer.GetLosses().ToString();
            tmPro_Draws.text = boxer.GetDraws().ToString();
            tmPro_KOs.text = boxer.GetKOs().ToString();
        }
        /// <summary>
        /// This only records the index. It does not move the input selection, refresh the stats
        /// panel or scroll the list.
        /// </summary>
        public void SetIndex(int index)
        {
            boxerSelectedIndex = index;
        }
    }
}
