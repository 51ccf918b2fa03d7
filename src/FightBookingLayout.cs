/*
 * Lets the player pick a fight type, either an exhibition or a local match, stores it with its
 * fight info on the ScheduleSceneController, and then switches to the change-boxer screen. When
 * enabled, it shows the fight-type tutorial if that tutorial is still pending and no story is
 * active; otherwise it selects the first control after a short delay.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace wcbm
{
    public class FightBookingLayout : LayoutController 
    {
        // =========== COMPONENTS & VARIABLES ===========
        public ScheduleSceneController Controller { get => controller as ScheduleSceneController; }

        // =========== INITIALIZATION METHODS ===========

        protected override void Awake()
        {
            base.Awake();
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            if (!GameData.GetTutorialCompleted(TutorialType.FightType.ToString()) && !StoryManager.IsActive())
                App.TutorialManager.ShowTutorial(TutorialType.FightType, selectables[0].gameObject);

            else
                Controller.Scheduler(() => App.InputManager.StoreSelection(selectables[0].gameObject), 0.10f);
        }

        // =========== NAVIGATION METHODS ===========

        public void OnSelectExhibition() => SelectedFightType(FightType.Exhibition);

        public void OnSelectLocalMatch() => SelectedFightType(FightType.LocalMatch);

        /// <summary>
        /// Horizontal input does nothing on this layout.
        /// </summary>
        protected override void ChangeSelectionHorizontally(int dir) { } // Overriding just to be empty

        // =========== AUXILIAR METHODS ===========

        private void SelectedFightType(FightType fightType)
        {
            // Drops the most recent browsed layout entry before switching, so BrowsedLayouts must
            // not be empty here.
            Controller.BrowsedLayouts.RemoveAt(Controller.BrowsedLayouts.Count - 1);
            Controller.CurrentFightType = fightType;
            Controller.CurrentFightInfo = Controller.GetFightInfo(fightType);
            // Sets the type and info first, since the change-boxer screen reads them when it is
            // shown.
            Controller.ShowChangeBoxer();
            gameObject.SetActive(false);
        }
    }
}
