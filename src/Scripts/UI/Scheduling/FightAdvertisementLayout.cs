/*
 * Lists buyable advertisements for upcoming fights and lets the player buy one. Setup is called
 * once per fight event and appends a FightAdsItem and the event to two parallel lists that share
 * selectedIndex. Clicks, vertical navigation and Submit move that index and open a payment dialog.
 * On a confirmed payment, OnPaymentResult replaces the matching calendar fight with an advertised
 * copy, removes the bought entry and leaves the layout once none remain. OnDisable destroys the
 * items and resets the state, so the next run of Setup calls starts fresh.
 */
using NoxLibrary;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace wcbm
{
    public class FightAdvertisementLayout : LayoutController
    {
        [SerializeField] private FightAdsItem fightAdsItemPrefab;
        [SerializeField] private Slider sliderBar;
        [SerializeField] private GameObject sliderHandle;
        [SerializeField] private ScrollRect scrollRect;
        [SerializeField] private Transform content;

        /// <summary>
        /// Parallel to _fightEvent: entry i of both lists describes the same ad, so every add or
        /// removal must touch both lists at the same index.
        /// </summary>
        private List<FightAdsItem> adsItems = new();
        /// <summary>
        /// Index into both lists. SelectAd compares it with sibling indices, which assumes the
        /// content children are in list order.
        /// </summary>
        private int selectedIndex;
        /// <summary>
        /// True until the first Setup call after enabling, so only that call queues the initial
        /// selection.
        /// </summary>
        private bool isFirstItem = true;
        private List<FightEvent> _fightEvent = new();

        public ScheduleSceneController Controller => controller as ScheduleSceneController;

        protected override void OnEnable()
        {
            base.OnEnable();

            sliderBar.onValueChanged.AddListener(OnMoveSlider);
        }

        public void Setup(FightEvent fightEvent)
        {
            FightAdsItem item = Instantiate(fightAdsItemPrefab, content);
            item.Setup(fightEvent);
            adsItems.Add(item);
            _fightEvent.Add(fightEvent);

            // The closure captures this item, so a click passes its own GameObject and SelectAd
            // works out the index from its sibling position.
            item.AdButton.onClick.AddListener(() => { SelectAd(item.gameObject); });

            // The drag handle appears from ten ads upward: hidden with 9, shown with 10.
            sliderHandle.SetActive(adsItems.Count >= 10);

            if (isFirstItem)
            {
                isFirstItem = false;

                selectedIndex = 0;
                // Storing the selection is handed to Controller.Scheduler with a 0 argument. The
                // lambda reads adsItems[selectedIndex] when it runs, not now.
                Controller.Scheduler(() => { App.InputManager.StoreSelection(adsItems[selectedIndex].PurchaseButton); }, 0);
            }
        }

        public void SelectAd(GameObject item)
        {
            int selectedItem = item.transform.GetSiblingIndex();

            // Clicking the ad that is already selected confirms it, while clicking another only
            // moves the selection. For example, with index 0 selected, a click on sibling 2
            // selects it and a second click submits.
            if(selectedIndex == selectedItem)
            {
                Submit();
                return;
            }

            selectedIndex = selectedItem;
            App.InputManager.StoreSelection(adsItems[selectedIndex].PurchaseButton);
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            sliderBar.onValueChanged.RemoveListener(OnMoveSlider);

            // Setup rebuilds the ad items on every enable, so all instances are destroyed here and
            // the flag and index are reset.
            foreach (FightAdsItem item in adsItems) Destroy(item.gameObject);

            _fightEvent.Clear();
            adsItems.Clear();
            isFirstItem = true;
            selectedIndex = 0;
            // Undoes the input block set by Back.
            controller.BlockInput = false;
        }

        public override void Back(Action callback = null)
        {
            // Only blocks input: it does no navigation and does not invoke the callback. Submit
            // then returns early until OnDisable clears the block.
            controller.BlockInput = true;
        }

        protected override void ChangeSelectionVertically(int dir)
        {
            // Clamped to the list, e.g. with 3 ads, index 2 plus a step of +1 stays at 2.
            selectedIndex = Mathf.Clamp(selectedIndex + dir, 0, adsItems.Count - 1);
            App.InputManager.StoreSelection(adsItems[selectedIndex].PurchaseButton);
        }

        public override void Submit()
        {
            if (Controller.BlockInput) return;

            App.InputManager.StoreCurrentSelection();
            // The key is a plain string, not an interpolated one. After localization its literal
            // placeholder is swapped for the cost and the escaped \n becomes a real line break.
            string confirm = LocalizationManager.RealtimeTextLocalization("Do you confirm the payment of\\n${adsItems[selectedIndex].AdsCost}?")
                .Replace("\\n", "\n").Replace("{adsItems[selectedIndex].AdsCost}", adsItems[selectedIndex].AdsCost.ToString());
            // OnPaymentResult receives the outcome. ReselectLastInput is passed as a further
            // callback to return to the selection stored just above.
            App.AlertManager.ShowPayment("Advertisement", confirm, adsItems[selectedIndex].AdsCost, "Confirm", "Decline", OnPaymentResult, App.InputManager.ReselectLastInput);
        }

        private void OnPaymentResult(bool result)
        {
            // A declined payment changes nothing.
            if (!result) return;

            int day = _fightEvent[selectedIndex].day;
            int month = Controller.CurrentDate.Month;
            int year = Controller.CurrentDate.Year;

            // Finds the calendar fight this ad refers to: same day in the controller's current
            // month and year, same fight type and same boxer. The result is null when no such
            // fight exists.
            CalendarEvent calEvent = GameData.GetCalendar().FirstOrDefault(cal =>
                cal.date.Day == day &&
                cal.date.Month == month &&
                cal.date.Year == year &&
                cal.calendarEvent == CalendarEventType.FightEvent &&
                cal.fight.fightType == _fightEvent[selectedIndex].fight.fightType &&
                cal.fight.scheduledBoxerId == _fightEvent[selectedIndex].fight.scheduledBoxerId
                );

            Boxer boxer = GameData.GetOwnedBoxers().Where(boxer => boxer.GetId() == _fightEvent[selectedIndex].fight.scheduledBoxerId).FirstOrDefault();
            // Refuses the ad when the owned boxer is already at MaxReputation. A boxer not found
            // among the owned boxers passes this check.
            if (boxer != null && boxer.GetReputation() == boxer.MaxReputation)
            {
                App.AlertManager.ShowAlert("Advertisement", "The boxer is already at MAX reputation on their tier.", "Okay");
                return;
            }

            // The existing entry is removed and replaced rather than edited. When it exists, its
            // isStoryMode takes precedence over the ad's own flag.
            if (calEvent != null)
                GameData.RemoveCalendarEvent(calEvent);

            CalendarEvent eventToAdd;
            // Story mode uses the constructor that also carries the custom arena and name; other
            // modes leave them out.
            if (GameData.GetGameMode() == GameMode.StoryMode)
                eventToAdd = new CalendarEvent(
                    new LocalDate(day, month, year),
                    CalendarEventType.FightEvent,
                    new Fight(
                    _fightEvent[selectedIndex].fight.fightType,
                    _fightEvent[selectedIndex].fight.scheduledBoxerId,
                    isAdvertised: true,
                    reputationGain: adsItems[selectedIndex].ReputationGain,
                    _fightEvent[selectedIndex].fight.customArena,
                    _fightEvent[selectedIndex].fight.customName,
                    calEvent?.fight.isStoryMode ?? _fightEvent[selectedIndex].fight.isStoryMode
                    ));
            else
                eventToAdd = new CalendarEvent(
                    new LocalDate(day, month, year),
                    CalendarEventType.FightEvent,
                    new Fight(
                    _fightEvent[selectedIndex].fight.fightType,
                    _fightEvent[selectedIndex].fight.scheduledBoxerId,
                    isAdvertised: true,
                    adsItems[selectedIndex].ReputationGain,
                    calEvent?.fight.isStoryMode ?? _fightEvent[selectedIndex].fight.isStoryMode
                    ));

            GameData.AddCalendarEvent(eventToAdd);

            // Marks only the first booked controller event on the same day for the same boxer.
            foreach (FightEvent? fightEvent in Controller.FightEvents)
            {
                FightEvent fEvent = fightEvent.Value;
                if (fEvent.isBooked && fEvent.day == day && fEvent.fight.scheduledBoxerId == _fightEvent[selectedIndex].fight.scheduledBoxerId)
                {
                    fEvent.fight.isAdvertised = true;
                    break;
                }
            }

            App.AudioManager.PlaySfx("win lose stamp");

            // Both lists drop the same index so they stay aligned.
            Destroy(adsItems[selectedIndex].gameObject);
            adsItems.Remove(adsItems[selectedIndex]);
            _fightEvent.Remove(_fightEvent[selectedIndex]);

            // Selection returns to the first remaining ad, since the old index may now be past the
            // end.
            if (adsItems.Count > 0)
            {
                selectedIndex = 0;
                App.InputManager.StoreSelection(adsItems[selectedIndex].PurchaseButton);
            }

            Controller.UpdateSchedule();

            AchievementsManager.GetAchievement("Come One, Come All!").SetProgressIfHigher(1);

            // With no ads left, the layout closes itself.
            if (adsItems.Count == 0) Controller.GoToPreviousLayout();
        }

        public void OnMoveSlider(float value)
        {
            // The slider value is inverted: 0 scrolls to the top (normalized y 1) and 1 scrolls to
            // the bottom (y 0).
            scrollRect.normalizedPosition = (1 - value) * Vector2.up;
        }
    }
}
