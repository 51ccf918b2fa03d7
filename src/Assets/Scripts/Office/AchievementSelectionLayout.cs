/*
 * Builds a scrolling list with one text row per achievement, showing its localized name and
 * current progress. Rows are made each time the layout is enabled and destroyed when it is
 * disabled, so the list is refreshed from AchievementsManager on every opening. Vertical input
 * moves an index clamped to the row range, stores that row as the input selection and sets the
 * slider. The slider's listener then scrolls the ScrollRect, so the slider is the single path that
 * moves the view.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace wcbm
{
    public class AchievementSelectionLayout : LayoutController
    {
        [SerializeField] private TMP_Text achievementItemPrefab;
        [SerializeField] private Slider sliderBar;
        [SerializeField] private ScrollRect scrollRect;
        [SerializeField] private Transform content;

        private readonly List<TMP_Text> achievementItems = new List<TMP_Text>();
        private int curIndex;

        protected override void OnEnable()
        {
            base.OnEnable();
            // Added here and removed in OnDisable, so there is one subscription per enable.
            sliderBar.onValueChanged.AddListener(OnMoveSlider);

            foreach (Achievement achievement in AchievementsManager.GetAchievement())
            {
                TMP_Text item = Instantiate(achievementItemPrefab, content);
                item.text = $"{LocalizationManager.RealtimeTextLocalization(achievement.Name)}  {achievement.CurrentProgress}";
                achievementItems.Add(item);
            }

            curIndex = 0;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            sliderBar.onValueChanged.RemoveListener(OnMoveSlider);

            foreach (TMP_Text item in achievementItems)
            {
                Destroy(item.gameObject);
            }
            achievementItems.Clear();
        }

        public override void OnActivated()
        {
            base.OnActivated();

            if (achievementItems.Count > 0)
            {
                // Preselects the first row. curIndex was reset to 0 on enable, so the stored
                // selection and the index agree.
                App.InputManager.StoreSelection(achievementItems[0].gameObject);
            }
        }

        public void OnMoveSlider(float value)
        {
            // Slider value 0 puts the view at the top (normalized y of 1), and 1 puts it at the
            // bottom. x is set to 0.
            scrollRect.normalizedPosition = (1 - value) * Vector2.up;
        }

        protected override void ChangeSelectionVertically(int dir)
        {
            if (achievementItems.Count == 0) return;

            curIndex = Mathf.Clamp(curIndex + dir, 0, achievementItems.Count - 1);
            App.InputManager.StoreSelection(achievementItems[curIndex].gameObject);
            // Setting the value raises onValueChanged, which scrolls through OnMoveSlider.
            // Example: 5 rows at index 2 give 0.5, the middle. A single row stays at 0, which also
            // avoids dividing by zero.
            sliderBar.value = achievementItems.Count > 1 ? (float)curIndex / (achievementItems.Count - 1) : 0f;
        }

        /// <summary>
        /// An empty override, so no highlighting is done by this layout.
        /// </summary>
        public override void HighlightSelectable()
        {
        }
    }
}
