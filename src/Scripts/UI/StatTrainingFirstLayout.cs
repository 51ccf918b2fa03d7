/*
 * The first page of gym stat training: a scrollable list with one TrainingScheduleItem per owned
 * boxer, rebuilt each time the layout is enabled and destroyed when it is disabled. curIndex is
 * the selected row and indexes both scheduleItems and boxers, which are filled in the same order.
 * Hovering and vertical input move the selection, the slider and the mouse wheel move the view,
 * and Submit opens the chosen boxer's schedule on the second page through the GymSceneController.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace wcbm
{
    public class StatTrainingFirstLayout : LayoutController
    {
        [Header("BOXERS SCHEDULE RELATED")]
        [SerializeField] private TrainingScheduleItem trainingScheduleItemPrefab;
        [SerializeField] private Slider sliderBar;
        [SerializeField] private GameObject sliderHandle;
        [SerializeField] private ScrollRect scrollRect;
        [SerializeField] private Transform content;

        /// <summary>
        /// Kept parallel to boxers: entry i is the row for boxers[i].
        /// </summary>
        private readonly List<TrainingScheduleItem> scheduleItems = new List<TrainingScheduleItem>();
        private readonly List<Boxer> boxers = new List<Boxer>();
        /// <summary>
        /// Not reset on disable, so the same row is reselected when the list comes back, clamped to
        /// the new row count.
        /// </summary>
        private int curIndex;

        public GymSceneController Controller => controller as GymSceneController;

        protected override void OnEnable()
        {
            base.OnEnable();
            sliderBar.onValueChanged.AddListener(OnMoveSlider);

            foreach (Boxer boxer in GameData.GetOwnedBoxers())
            {
                TrainingScheduleItem item = Instantiate(trainingScheduleItemPrefab, content);

                if (item.TryGetComponent(out EventTrigger eventTrigger))
                {
                    // Hover selection is added only to a PointerEnter entry that the prefab's
                    // EventTrigger already has; without such an entry, hovering selects nothing.
                    eventTrigger.triggers.FirstOrDefault(entry => entry.eventID == EventTriggerType.PointerEnter)?.callback.AddListener(_ => Select(item));
                }
                CustomButton button = item.GetComponentInChildren<CustomButton>();
                if (button != null)
                {
                    button.onClick.AddListener(Submit);
                }

                item.Setup(boxer, Controller.RestDaySprite, Controller.FightDaySprite, Controller.SkillTrainingSprite, this);
                scheduleItems.Add(item);
                boxers.Add(boxer);
            }

            // The slider handle shows only with 8 or more rows; with 7 it is hidden.
            sliderHandle.SetActive(scheduleItems.Count >= 8);
            // With no rows this clamps to 0, and the Count guards below keep index 0 from being
            // used.
            curIndex = Mathf.Clamp(curIndex, 0, Mathf.Max(scheduleItems.Count - 1, 0));
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            sliderBar.onValueChanged.RemoveListener(OnMoveSlider);

            foreach (TrainingScheduleItem item in scheduleItems)
            {
                Destroy(item.gameObject);
            }
            scheduleItems.Clear();
            boxers.Clear();
        }

        public override void OnActivated()
        {
            base.OnActivated();

            if (scheduleItems.Count == 0) return;

            Controller.Scheduler(() => App.InputManager.StoreSelection(scheduleItems[curIndex].GetSelectableObj()), 0);

            // The tutorial shows until it is marked completed, and it points at the selected row.
            if (!GameData.GetTutorialCompleted(TutorialType.StatTrainingUI.ToString()))
            {
                App.TutorialManager.ShowTutorial(TutorialType.StatTrainingUI, scheduleItems[curIndex].GetSelectableObj());
            }
        }

        protected void Select(TrainingScheduleItem item)
        {
            // Turns the hovered row's sibling index into a step from curIndex: row 5 with curIndex
            // 2 gives +3. The sibling index matches the list index only while the rows are
            // content's only children, in creation order.
            ChangeSelectionVertically(item.transform.GetSiblingIndex() - curIndex);
        }

        protected override void ChangeSelectionVertically(int dir)
        {
            if (Controller.BlockInput || scheduleItems.Count == 0) return;

            // Clamps instead of wrapping: moving down from the last row keeps the last row.
            int newIndex = Mathf.Clamp(curIndex + dir, 0, scheduleItems.Count - 1);
            App.InputManager.StoreSelection(scheduleItems[newIndex].GetSelectableObj());
            curIndex = newIndex;
        }

        public override void Submit()
        {
            if (Controller.BlockInput || App.TutorialManager.IsOpen || scheduleItems.Count == 0) return;

            Boxer boxer = boxers[curIndex];
            Controller.SelectedBoxer = boxer;
            App.AudioManager.PlaySfx("window pop up");

            // The gym's main buttons stay off while a boxer's schedule is open; the controller turns them back on when returning here.
            Controller.gymMainLayout.SetInteractableAllSelectables(false);
            Controller.GoToStatTrainingSecondPage(boxer);
        }

        public void OnMoveSlider(float value)
        {
            // A slider value of 0 scrolls to the top (normalized y 1), and a value of 1 scrolls to
            // the bottom (y 0).
            scrollRect.normalizedPosition = (1 - value) * Vector2.up;
        }

        public void OnScroll(PointerEventData eventData)
        {
            // Wheel up lowers the slider value by 0.1, which scrolls toward the top; any other
            // delta, including 0, raises it.
            if (eventData.scrollDelta.y > 0)
                sliderBar.value -= 0.1f;
            else
                sliderBar.value += 0.1f;
        }

        public override void HighlightSelectable()
        {
        }
    }
}
