/*
 * Drives the month schedule screen: a four-row, seven-column calendar of days 1 to 28, a cursor
 * over it, and a panel describing the fight on the cursor's day. On start it places the today
 * marker, builds one indicator per fight event from the scene controller, and greys out the days
 * already past. Every cursor move, from keys or mouse, funnels into CheckDateInfo, which refills
 * the info panel and then decides which action buttons show. The cursor can also leave the grid
 * downward onto a next-month button, which is tracked by a flag that Submit, NorthButton and the
 * clock-out confirmation all read. Clocking out stores a day count in GameData and returns to the
 * office scene.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using Unity;
using UnityEngine;
using UnityEngine.UI;

namespace wcbm
{
    /// <summary>
    /// Layout for the schedule scene; its controller is reached through the Controller cast below,
    /// so it must be driven by a ScheduleSceneController.
    /// </summary>
    public class ScheduleMainLayout : LayoutController
    {
        [Header("CALENDAR PANEL RELATED")]
        [SerializeField] private Transform calendarHolder;
        [SerializeField] private FightIndicator fightIndicator;
        [SerializeField] private RectTransform dateIndicator;
        [SerializeField] private RectTransform currentDateIndicator;
        [SerializeField] private GameObject bookedIconPrefab;
        /// <summary>
        /// Spawned calendar children, kept so RepopulateSchedule can destroy them before
        /// rebuilding.
        /// </summary>
        private List<FightIndicator> fightIndicators = new List<FightIndicator>();
        private List<GameObject> bookedIndicators = new List<GameObject>();
        /// <summary>
        /// Anchored position of the top-left cell; the other cells are offset from it by cellSize.
        /// </summary>
        [SerializeField] private Vector2 indicatorInitPos;
        [SerializeField] private Vector2 cellSize;
        [SerializeField] private TMP_Text monthText;
        [SerializeField] private TMP_Text yearText;
        /// <summary>
        /// One overlay per day, indexed by day minus one; Start enables those before today, so it
        /// needs at least as many entries as today's day minus one.
        /// </summary>
        [SerializeField] private List<GameObject> pastDays;
        /// <summary>
        /// Cursor cell: curRow is 0 to 3 and curColumn is 0 to 6, giving the day curRow * 7 +
        /// curColumn + 1.
        /// </summary>
        private int curRow;
        private int curColumn;
        /// <summary>
        /// Last cell the info panel was refreshed for; starting at -1 makes the first move always
        /// refresh.
        /// </summary>
        private int selectedRow = -1;
        private int selectedColumn = -1;
        /// <summary>
        /// Cell transform clicked last, so a second click on the same cell counts as a submit.
        /// </summary>
        private Transform mouseSelectionReference;

        [Header("FIGHT INFO RELATED")]
        [SerializeField] private TMP_Text fightTypeText;
        [SerializeField] private TMP_Text fightTierText;
        [SerializeField] private TMP_Text fightDescriptionText;
        [SerializeField] private TMP_Text fightNameText;
        [SerializeField] private TMP_Text fightPrerequisite;
        [SerializeField] private TMP_Text fightPrerequisiteText;
        [SerializeField] private Image fightImage;
        [SerializeField] private GameObject bookButtonObj;
        [SerializeField] private GameObject bookTextObj;
        [SerializeField] private GameObject participateTextObj;
        [SerializeField] private GameObject advertiseTextObj;
        [SerializeField] private Sprite[] arenaPreviews;
        [SerializeField] private GameObject bookAnotherButtonObj;
        [SerializeField] private GameObject clockOutObj;
        [SerializeField] private GameObject nextMonthButtonObj;
        [SerializeField] private GameObject backButtonObj;

        [Header("BUTTON SPACING RELATED")]
        [SerializeField] private ButtonAdjuster[] buttonAdjuster;
        [SerializeField] private ButtonIcons promptButtons;


        public ScheduleSceneController Controller => controller as ScheduleSceneController;
        private int currentDay;
        /// <summary>
        /// Set only by ConfirmClockOutNextMonth and cleared by ConfirmClockOut after it picks the
        /// day count.
        /// </summary>
        private bool isClockOutNextMonth;
        /// <summary>
        /// True while the cursor sits on the next-month button instead of the grid.
        /// </summary>
        private bool isOnNextMonthButton;

        protected override void Start()
        {
            base.Start();

            // Places the markers and sets curRow/curColumn before the schedule is built, so the
            // cursor starts on today.
            SetCurrentDateIndicator();
            PopulateSchedule();
            foreach (var item in pastDays)
            {
                item.SetActive(false);
            }
            currentDay = Controller.CurrentDate.Day;
            // With today as day 10, entries 0 to 8 are shown, covering days 1 to 9.
            for (int x = 0; x < currentDay - 1; x++)
            {
                pastDays[x].SetActive(true);
            }

            // The clock-out tutorial follow-up takes priority; the booking tutorial only shows
            // when it was never completed.
            if(GameData.GetTutorialCompleted(TutorialType.ClockingOut.ToString()) == true && GameData.GetTutorialCompleted("Clocked On Tuesday Finished") == false && GameData.GetGameMode() != GameMode.StoryMode)
            {
                App.TutorialManager.ShowTutorial(TutorialType.ClockOutTillTuesday, null);
            }
            else if (GameData.GetTutorialCompleted(TutorialType.BookingFights.ToString()) == false)
            {
                App.TutorialManager.ShowTutorial(TutorialType.BookingFights, null);
            }
        }

        public override void OnActivated()
        {
            // this block will
            // update month & year text
            base.OnActivated();
            DateTime currDate = Controller.CurrentDate.ToDateTime();
            // The month name is formatted with the culture from LocalizationManager, then
            // upper-cased and passed through localization.
            monthText.text = LocalizationManager.RealtimeTextLocalization(currDate.ToString("MMMM", CultureInfo.GetCultureInfo(LocalizationManager.GetCultureInfo())).ToUpper());
            yearText.text = LocalizationManager.RealtimeTextLocalization("YEAR") + " " + currDate.Year;

            // deactivate participate button and actions stuff
            // until update date info is completed
            SetActiveAllButtons(false);
            Controller.BlockInput = true;
            // Defers the panel refresh by 0.12 seconds instead of running it immediately.
            Controller.Scheduler(CheckDateInfo, .12f);
        }

        private void SetActiveAllButtons(bool isActive)
        {
            bookTextObj.SetActive(isActive);
            advertiseTextObj.SetActive(isActive);
            participateTextObj.SetActive(isActive);
            bookAnotherButtonObj.SetActive(isActive);
            clockOutObj.SetActive(isActive);
            bookButtonObj.SetActive(isActive);
            backButtonObj.SetActive(isActive);
        }

        private void SetCurrentDateIndicator()
        {
            // GetGridPosition returns row in x and column in y, so the arguments are swapped for
            // SetPositionOnCalendar, which takes column first.
            Vector2Int currentGridPosition = GetGridPosition(Controller.CurrentDate.Day);
            SetPositionOnCalendar(currentDateIndicator, currentGridPosition.y, currentGridPosition.x);
            curRow = currentGridPosition.x;
            curColumn = currentGridPosition.y;
            SetPositionOnCalendar(dateIndicator, curColumn, curRow);
        }

        private void PopulateSchedule()
        {
            // Asks the controller to load its schedule, which fills Controller.FightEvents for the
            // loop below.
            Controller.GetSchedule();

            foreach (FightEvent? fightEvent in Controller.FightEvents)
            {
                var newFightIndicator = Instantiate(fightIndicator, calendarHolder);
                // The second argument marks events on days before today as past.
                newFightIndicator.Setup(fightEvent.Value.fightType, fightEvent.Value.day < Controller.CurrentDate.Day);
                Vector2Int gridPosition = GetGridPosition(fightEvent.Value.day);
                SetPositionOnCalendar(newFightIndicator.SelfRect, gridPosition.y, gridPosition.x);
                fightIndicators.Add(newFightIndicator);
                if (fightEvent.Value.isBooked)
                {
                    var newBoxIndicator = Instantiate(bookedIconPrefab, calendarHolder);
                    // The booked icon is laid exactly over the fight indicator it belongs to.
                    newBoxIndicator.GetComponent<RectTransform>().localPosition = newFightIndicator.SelfRect.localPosition;
                    bookedIndicators.Add(newBoxIndicator);
                }
            }
            // Booked icons and fight indicators are created interleaved, so a later indicator
            // would draw over an earlier icon; moving every icon to the end of the sibling order
            // keeps them all on top.
            MakeBookedIconsAbove();
        }
        private void MakeBookedIconsAbove()
        {
            foreach (var icon in bookedIndicators)
            {
                icon.transform.SetAsLastSibling();
            }
        }

        /// <summary>
        /// Rebuilds the calendar after the schedule changes: destroys every spawned object, empties
        /// both lists, repopulates from the controller and refreshes the panel for the current
        /// cursor.
        /// </summary>
        public void RepopulateSchedule()
        {
            //clear old Items
            foreach (var instance in fightIndicators)
            {
                Destroy(instance.gameObject);
            }
            foreach (var instance in bookedIndicators)
            {
                Destroy(instance);
            }
            //recreate items
            fightIndicators.Clear();
            bookedIndicators.Clear();
            PopulateSchedule();
            CheckDateInfo();
        }

        public override void ChangeSelection(Direction dir)
        {
            // Grid movement is locked while the story step for booking a fight is active.
            if (StoryManager.GetActionIdentifier("Book_Fight"))
                return;
            Debug.Log($"Schedule {Controller.BlockInput.ToString()}");
            if (Controller.BlockInput) return;

            switch (dir)
            {
                case Direction.Up:
                    // Rows grow downward, so Up subtracts a row.
                    HighlightDate(-1, 0);
                    break;
                case Direction.Down:
                    HighlightDate(1, 0);
                    break;
                case Direction.Left:
                    HighlightDate(0, -1);
                    break;
                case Direction.Right:
                    HighlightDate(0, 1);
                    break;
            }
        }

        public void HighlightDate(Transform transform)
        {
            if (StoryManager.GetActionIdentifier("Book_Fight"))
                return;
            // The first click on a cell only selects it; a second click on the same cell submits.
            if (mouseSelectionReference == transform)
            {
                Submit();
            }
            else
            {
                mouseSelectionReference = transform;
            }
            // Turns the clicked cell into offsets from the cursor, taking the row from the
            // parent's sibling index and the column from the cell's own. For example, with the
            // cursor at row 1, column 2, clicking the fourth cell of the third row gives offsets
            // (1, 1).
            HighlightDate(transform.parent.GetSiblingIndex() - curRow, transform.GetSiblingIndex() - curColumn, true);
        }

        /// <summary>
        /// Moves the cursor by the given offsets. Pressing down from the bottom row moves focus to
        /// the next-month button. Keyboard input while on that button only accepts up. Mouse input
        /// always returns to the grid.
        /// </summary>
        public void HighlightDate(int rowAmount = 0, int columnAmount = 0, bool isMouse = false) {
            // Only keyboard or pad input can leave the grid; a mouse offset that ends below row 3
            // is clamped back in.
            if (curRow == 3 && rowAmount == 1 && !isMouse) {
                isOnNextMonthButton = true;
                App.InputManager.StoreSelection(nextMonthButtonObj);

                bookButtonObj.transform.parent.gameObject.SetActive(false);
                bookAnotherButtonObj.SetActive(false);
                clockOutObj.SetActive(true);
                // Moves the cursor marker off the grid while the next-month button has focus.
                ResetPositionOnCalendar(dateIndicator);

                App.AudioManager.PlaySfx("UI Cursor 3");
                return;
            }

            // Clamping keeps the cursor inside the 4 by 7 grid, so a move past an edge leaves it
            // on that edge.
            curRow = Mathf.Clamp(curRow + rowAmount, 0, 3);
            curColumn = Mathf.Clamp(curColumn + columnAmount, 0, 6);
            
            if(isOnNextMonthButton && isMouse == false)
            {
                if (rowAmount == -1)
                {
                    // Going up from the next-month button lands on the bottom row, in the column
                    // kept in curColumn.
                    curRow = 3;
                    isOnNextMonthButton = false;
                    bookButtonObj.transform.parent.gameObject.SetActive(true);

                    SetPositionOnCalendar(dateIndicator, curColumn, curRow);
                    CheckDateInfo();
                    App.InputManager.StoreSelection(dateIndicator.gameObject);
                    App.AudioManager.PlaySfx("UI Cursor 3");
                }
                else
                {
                    // Any key other than up leaves focus on the next-month button.
                    return;
                }
            }
            else if(isMouse == true)
            {
                isOnNextMonthButton = false;
                bookButtonObj.transform.parent.gameObject.SetActive(true);

                SetPositionOnCalendar(dateIndicator, curColumn, curRow);
                CheckDateInfo();
                // A mouse selection drops the stored input-system selection, since the cursor now
                // follows the pointer.
                App.InputManager.ClearSelection();
            }

            //check to confirm in case of mouse spam
            if (selectedRow == curRow && selectedColumn == curColumn) return;
            // Records the cell just shown so repeated events on it do not refresh the panel or
            // replay the sound.
            selectedRow = curRow;
            selectedColumn = curColumn;
            SetPositionOnCalendar(dateIndicator, curColumn, curRow);
            CheckDateInfo();
            App.AudioManager.PlaySfx("UI Cursor 3");
        }

        private void ResetPositionOnCalendar(RectTransform dateIndicator)
        {
            // Parks the indicator at a fixed anchored position set here in code, not one worked
            // out from the grid.
            dateIndicator.anchoredPosition = new Vector2(-446, 838);
        }

        public override void Submit()
        {
            // Nothing is submitted while a tutorial or alert is open, or while focus is on the
            // next-month button.
            if (App.TutorialManager.IsOpen || isOnNextMonthButton || App.AlertManager.IsOpen)
            {
                return;
            }

            // Row 2, column 3 gives day 2 * 7 + 3 + 1 = 18.
            int dayIndex = curRow * 7 + curColumn + 1;
            Controller.CheckSelectedDate(dayIndex);
        }

        public override void SecondaryAction()
        {
            // The secondary action only works while its button is visible, and
            // CheckParticipateFight decides that.
            if (!bookAnotherButtonObj.activeInHierarchy) return;
            int dayIndex = curRow * 7 + curColumn + 1;
          
            Controller.SecondaryCheckSelectedDate(dayIndex);
        }

        public override void NorthButton()
        {
            int dayIndex = curRow * 7 + curColumn + 1;
            if (isOnNextMonthButton)
            {
                // Day 29 is one past the last grid day, so the loop below counts bookings anywhere
                // in the month.
                dayIndex = 29;
            }

            bool thereIsFight = false;
            // A booked fight on any day before the target blocks clocking out past it.
            foreach (FightEvent? fightEvent in Controller.FightEvents)
            {
                if (fightEvent.Value.day < dayIndex && fightEvent.Value.isBooked)
                {
                    thereIsFight = true;
                    break;
                }
            }

            // In the non-story modes, the booking tutorial gates clocking out; in story mode, only
            // the story step does.
            if (GameData.GetGameMode() != GameMode.StoryMode) {
                if (GameData.GetTutorialCompleted("Booked on Friday") == false && GameData.GetGameMode() != GameMode.StoryMode) {
                    if (isOnNextMonthButton) {
                        // When focus is on the next-month button, the alert hands focus back to
                        // that button when it closes.
                        App.AlertManager.ShowAlert("Booking Tutorial", "To continue the tutorial, please book a fight on this week's Friday!", "Continue", onCloseSelectedObj: nextMonthButtonObj);
                    } else {
                        App.AlertManager.ShowAlert("Booking Tutorial", "To continue the tutorial, please book a fight on this week's Friday!", "Continue");
                    }
                    return;
                } else if (GameData.GetTutorialCompleted("Booked on Friday") == true && GameData.GetTutorialCompleted("Booked on Friday 2") == false && dayIndex != 6) {
                    // Once the first booking step is done, the only clock-out allowed before the
                    // second step completes is to day 6.
                    if (isOnNextMonthButton) {
                        App.AlertManager.ShowAlert("Booking Tutorial", "Before doing anything, please clock out to friday first!", "Continue", onCloseSelectedObj: nextMonthButtonObj);
                    } else {
                        App.AlertManager.ShowAlert("Booking Tutorial", "Before doing anything, please clock out to friday first!", "Continue");
                    }
                    return;
                }
            }
            else
            {
                if (StoryManager.GetActionIdentifier_ScheduleFight())
                    return;
            }

            if (isOnNextMonthButton)
            {
                ShowClockoutMonthPrompt(thereIsFight);
            }
            else if(dayIndex > currentDay)
            {
                // No prompt appears for today or past days.
                ShowClockoutPrompt(dayIndex, thereIsFight);
            }
        }

        /// <summary>
        /// Mouse or button entry for clocking out to the next month. It applies the same gates as
        /// NorthButton, except the second tutorial step has no day-6 exception here, and its
        /// booking check also uses day 29.
        /// </summary>
        public void ClockoutOutNextMonthClick() {
            if (StoryManager.IsActive() && StoryManager.GetActionIdentifier_ScheduleFight())
                return; // if storymode hasnt completed booking fight yet, block button press
            if (GameData.GetTutorialCompleted("Booked on Friday") == false && GameData.GetGameMode() != GameMode.StoryMode) {
                App.AlertManager.ShowAlert("Booking Tutorial", "To continue the tutorial, please book a fight on this week's Friday!", "Continue");
                return;
            } else if (GameData.GetTutorialCompleted("Booked on Friday") == true && GameData.GetTutorialCompleted("Booked on Friday 2") == false) {
                App.AlertManager.ShowAlert("Booking Tutorial", "Before doing anything, please clock out to friday first!", "Continue");
                return;
            }
                int dayIndex = 29;
            bool thereIsFight = false;
            foreach (FightEvent? fightEvent in Controller.FightEvents)
            {
                if (fightEvent.Value.day < dayIndex && fightEvent.Value.isBooked)
                {
                    thereIsFight = true;
                    break;
                }
            }

            ShowClockoutMonthPrompt(thereIsFight);
        }

        private void ShowClockoutMonthPrompt(bool thereIsFight)
        {
            // Asks for confirmation when no booking blocks the move; otherwise it shows an alert
            // and does not clock out.
            string prompt = LocalizationManager.RealtimeTextLocalization("Do you want to clock out to the next month?");
            if (thereIsFight == false)
            {
                App.AlertManager.ShowPrompt("Fight Event", prompt, "Confirm", "Decline", ConfirmClockOutNextMonth);
            }
            else
            {
                App.AlertManager.ShowAlert("Fight Event", "There are boxer(s) still scheduled for a fight!", "Continue", onCloseSelectedObj: nextMonthButtonObj);
            }
        }

        private void ShowClockoutPrompt(int day, bool thereIsFight)
        {
            // The {day} placeholder is replaced after localization, so translated templates must
            // keep the placeholder.
            string prompt = LocalizationManager.RealtimeTextLocalization("Do you want to clock out to day {day}?").Replace("{day}", day.ToString());
            if (thereIsFight == false)
            {
                App.AlertManager.ShowPrompt("Fight Event", prompt, "Confirm", "Decline", ConfirmClockOut);
            }
            else
            {
                App.AlertManager.ShowAlert("Fight Event", "There are boxer(s) still scheduled for a fight!", "Continue");
            }
        }

        private void ConfirmClockOutNextMonth()
        {
            // The flag tells ConfirmClockOut to count to day 29 and not to the cursor day.
            isClockOutNextMonth = true;
            ConfirmClockOut();
        }

        /// <summary>
        /// Turns the target day into a count of days to skip, records it in GameData and leaves for
        /// the office scene.
        /// </summary>
        private void ConfirmClockOut()
        {
            int dayIndex = curRow * 7 + curColumn + 1;

            int daysToClockOut = 0;

            App.InputManager.ClearSelection();

            //clock out to selected day
            daysToClockOut = dayIndex - GameData.GetCurrentDate().Day;
            if (isClockOutNextMonth)
            {
                // Next-month clock-out counts to day 29; from day 10 that is 19 days.
                daysToClockOut = 29 - GameData.GetCurrentDate().Day;
                isClockOutNextMonth = false;
            }

            if (GameData.GetTutorialCompleted("Booked on Friday")) {
                // Marks the after-booking tutorial complete when the clock-out lands on day 6.
                if (GameData.GetTutorialCompleted(TutorialType.AfterBookingFriday.ToString()) == false && (GameData.GetCurrentDate() + daysToClockOut).Day == 6) {
                    GameData.SetTutorialCompleted(TutorialType.AfterBookingFriday.ToString(), true);
                }
            }

            // Zeroes the stored count before setting the new one.
            GameData.DaysToClockOut = 0;
            GameData.SetDaysToClockOut(daysToClockOut);
            App.AudioManager.PlaySfx("window transition 1");
            App.GameManager.UnloadAndGo(SceneName.Office);
        }

        public override void Back(Action callback)
        {
            if (StoryManager.IsActive())
            {
                if (StoryManager.GetActionIdentifier("Book_Fight") || StoryManager.GetActionIdentifier_ScheduleFight())
                    return;
            }
            // Leaving is refused while the controller's fight-day prompt is showing.
            if (Controller.IsFightDayPromptOn)
                return; //returns if it is a fight day already
            App.AudioManager.PlaySfx("window transition 1");
            App.GameManager.UnloadAndGo(SceneName.Office);
        }

        private void CheckDateInfo()
        {
            // Reads the day from the cursor, so it must run after curRow and curColumn are
            // updated.
            int dayIndex = curRow * 7 + curColumn + 1;            

            //update fight info panel
            UpdateFightInfos(dayIndex);
            CheckParticipateFight(dayIndex);
        }

        private void UpdateFightInfos(int dayIndex)
        {
            // Every branch below assigns fightInfo before it is read; a day with no event gets it
            // filled field by field with placeholder text.
            FightInfo fightInfo;
            FightType fightType = Controller.CurrentFightType;
            
            // FightEvents holds nullable entries, so Find returns null for a day with no event and
            // HasValue is false.
            FightEvent? fightEvent = Controller.FightEvents.Find(x => x.Value.day == dayIndex);
            String prerequisites = "";

            if (fightEvent.HasValue)
            {
                fightType = fightEvent.Value.fightType;
                // Named tournaments look up info and a prerequisite by day; other fights look up
                // info by type only.
                if (fightType == FightType.NamedTournament) {
                    fightInfo = Controller.GetNamedTournamentInfo(dayIndex);
                    prerequisites = Controller.GetNamedTournamentPrerequisite(dayIndex);

                    Debug.Log("[ScheduleMainLayout] Is a named tournament! Qualifier: "+prerequisites);
                }
                else
                    fightInfo = Controller.GetFightInfo(fightType);
            }
            else
            {
                fightInfo.fightName = "No Fight";
                fightInfo.fightType = "-";
                fightInfo.fightTier = "-";
                fightInfo.fightDescription = "";
            }

            fightNameText.text = LocalizationManager.RealtimeTextLocalization(fightInfo.fightName);
            fightTypeText.text = LocalizationManager.RealtimeTextLocalization(fightInfo.fightType);

            // Rebuilds the type label's layout at once so it has its new size within this frame.
            LayoutRebuilder.ForceRebuildLayoutImmediate(fightTypeText.rectTransform);

            fightTierText.text = fightInfo.fightTier ?? "";
            fightDescriptionText.text = LocalizationManager.RealtimeTextLocalization(fightInfo.fightDescription);

            // The prerequisite label shows only for text other than empty or a single space.
            if (prerequisites != "" && prerequisites != " ")
            {
                fightPrerequisite.enabled = true;
                fightPrerequisiteText.text = LocalizationManager.RealtimeTextLocalization(prerequisites);
                fightPrerequisiteText.enabled = true;
            }
            else
            {
                fightPrerequisite.enabled = false;
                fightPrerequisiteText.text = "";
                fightPrerequisiteText.enabled = false;
            }

            if (fightEvent.HasValue)
            {
                // Looks up the owned boxer whose id matches the event's boxerId.
                Boxer boxer = GameData.GetOwnedBoxers().FirstOrDefault(boxer => boxer?.GetId() == fightEvent.Value.boxerId);
                if (boxer != null)
                {
                    fightImage.enabled = true;
                    // The preview is picked by the boxer's rank cast to an index; index 6 is the
                    // fallback, so arenaPreviews needs at least seven sprites.
                    fightImage.sprite = arenaPreviews[(int)boxer.GetBoxerRank()];
                    if (GameData.GetGameMode() == GameMode.StoryMode && fightEvent.Value.fight.isStoryMode)
                    {
                        // Story fights with a custom arena from 0 to 5 use that preview; any other
                        // value falls back to index 6.
                        if(fightEvent.Value.fight.customArena < 6 && fightEvent.Value.fight.customArena >= 0) { 
                            fightImage.sprite = arenaPreviews[fightEvent.Value.fight.customArena];
                        }
                        else
                        {
                            fightImage.sprite = arenaPreviews[6];
                        }

                        // A non-empty custom name replaces the localized fight name set above.
                        if (string.IsNullOrEmpty(fightEvent.Value.fight.customName) == false) {
                            fightNameText.text = fightEvent.Value.fight.customName;
                            
                        }
                    }
                }
                else
                {
                    fightImage.sprite = arenaPreviews[6];
                }
            }
            else
            {
                fightImage.sprite = arenaPreviews[6];
            }
        }

        /// <summary>
        /// Sets which action buttons show for the given day and, at the end, marks the day as a
        /// fight day and releases input.
        /// </summary>
        private void CheckParticipateFight(int dayIndex)
        {
            //UpdateParticipateTextVisibility
            bookTextObj.SetActive(false);
            // Starts with all actions hidden and the book and back buttons shown, so each branch
            // below only switches on what applies.
            advertiseTextObj.SetActive(false);
            participateTextObj.SetActive(false);
            bookAnotherButtonObj.SetActive(false);
            clockOutObj.SetActive(false);
            bookButtonObj.SetActive(true);
            backButtonObj.SetActive(true);

            // Booking actions are hidden for days before today.
            if (dayIndex < currentDay)
            {
                bookButtonObj.transform.parent.SetActive(false);
            }
            else
            {
                bookButtonObj.transform.parent.SetActive(true);
            }

            // Clock-out is offered only for days after today.
            if (dayIndex > currentDay)
            {
                clockOutObj.SetActive(true);
            }
            if (StoryManager.IsActive())
            {
                // During the story booking steps, leaving and clocking out are hidden.
                if (StoryManager.GetActionIdentifier("Book_Fight") || StoryManager.GetActionIdentifier_ScheduleFight())
                {
                    clockOutObj.SetActive(false);
                    backButtonObj.SetActive(false);
                }
            }

            bool isFightDay = false;
            FightEvent? fightEvent = Controller.FightEvents.Find(x => x.Value.day == dayIndex);
            if (fightEvent.HasValue)
            {
                // With an event on the day, the book button moves to a different fixed x than on
                // an empty day, keeping its y and z.
                bookButtonObj.GetRectTransform().localPosition = new Vector3(11, bookButtonObj.GetRectTransform().localPosition.y, bookButtonObj.GetRectTransform().localPosition.z);

                //if has fight on day
                if (fightEvent.Value.day == Controller.CurrentDate.Day && fightEvent.Value.isBooked)
                {
                    // A booked fight on today is the only case that sets IsFightDay.
                    isFightDay = true;
                    participateTextObj.SetActive(true);
                    if (!StoryManager.IsActive())
                    {
                        bookAnotherButtonObj.SetActive(true);
                    }
                }
                else if (fightEvent.Value.fight != null)
                {
                    //check if advertisable
                    var advertisableFights = Controller.FightEvents.Where(x => x.Value.day == dayIndex && x.Value.fight != null && !x.Value.fight.isAdvertised).ToArray();
                    // Advertise shows when at least one fight on this day is not yet advertised;
                    // when none are, the book button is hidden.
                    if (advertisableFights.Length != 0)
                    {
                        advertiseTextObj.SetActive(true);
                        bookAnotherButtonObj.SetActive(true);
                    }
                    else
                    {
                        bookButtonObj.SetActive(false);
                    }
                    // This check sets the book-another button again, overriding the branch above.
                    // The button stays visible unless the number of unadvertised fights equals the
                    // number of owned boxers.
                    if (advertisableFights.Length != GameData.GetOwnedBoxers().Count)
                    {
                        bookAnotherButtonObj.SetActive(true);
                    }
                    else
                    {
                        bookAnotherButtonObj.SetActive(false);
                    }
                }
                else
                {
                    bookTextObj.SetActive(true);
                }

                // Story mode never offers booking another fight.
                if (GameData.GetGameMode() == GameMode.StoryMode)
                {
                    bookAnotherButtonObj.SetActive(false);
                }
            }
            else
            {
                bookButtonObj.GetRectTransform().localPosition = new Vector3(85, bookButtonObj.GetRectTransform().localPosition.y, bookButtonObj.GetRectTransform().localPosition.z);
                bookTextObj.SetActive(true);
            }
            // Refreshes the prompt icons after the buttons above have changed.
            promptButtons.ChangePromptIcons();
            Controller.IsFightDay = isFightDay;
            if (!App.TutorialManager.IsOpen)
            {
                // This releases the input block set in OnActivated, but only when no tutorial is
                // open.
                Controller.BlockInput = false;
            }
        }

        // Returns the position in the corresponding grid based on the row and column numbers.
        private void SetPositionOnCalendar(RectTransform rectTransform, int column, int row)
        {
            // Columns go right and rows go down. For example, column 3 and row 2 give (initX + 3 *
            // cellWidth, initY - 2 * cellHeight).
            rectTransform.anchoredPosition = new Vector2(indicatorInitPos.x + (column * cellSize.x), indicatorInitPos.y - (row * cellSize.y));
        }

        // Returns the grid's row and column number based on the current day of the month.
        private Vector2Int GetGridPosition(int day)
        {                
            // Shifts the day to zero-based so day 7 stays in row 0 and day 8 starts row 1.
            day--;

            int row = Mathf.FloorToInt(day / 7f);

            // This works out to day minus row * 7. For day 18, the index is 17, the row is 2 and
            // the column is 17 - 21 + 7 = 3.
            int column = day - ((row + 1) * 7) + 7;
            return new Vector2Int(row, column);
        }

    }
}
