/*
 * Builds and drives the monthly fight schedule screen: it gathers fight events from the saved
 * calendar, recurring fights and named tournaments into one list, turns a tapped day into booking,
 * boxer-change, advertising or fight-start flows, and writes bookings back to the calendar.
 * GetSchedule must run before the other members that read FightEvents, and CurrentDate fixes which
 * month every lookup covers. Six layouts are reached by position in the base class's layout list,
 * and the selection state (SelectedDay, CurrentFightType, CurrentNamedTournament) set by the
 * day-check methods is what OnBook and GoToFightEvent later read.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using MoreLinq.Experimental;
using TMPro;

namespace wcbm
{
    /// <summary>
    /// One fight on the schedule, keyed by day of the current month; isBooked, boxerId and fight
    /// are filled only for events read from the saved calendar, while recurring and tournament
    /// entries keep their defaults.
    /// </summary>
    public struct FightEvent
    {
        public int day;
        public FightType fightType;
        public bool isBooked;
        public int boxerId;
        public Fight fight;

        public FightEvent(int day, FightType fightType, bool isBooked = false, int boxerId = 0, Fight fight = null){
            this.day = day;
            this.fightType = fightType;
            this.isBooked = isBooked;
            this.boxerId = boxerId;
            this.fight = fight;
        }
    }
    
    /// <summary>
    /// Display strings for the fight detail panel, built by GetFightInfo from a FightInfoSO or with
    /// a per-tier championship name.
    /// </summary>
    public struct FightInfo
    {
        public string fightName;
        public string fightType;
        public string fightTier ;
        public string fightDescription;

        /// <summary>
        /// The sprite argument is accepted, but no field in this struct stores it.
        /// </summary>
        public FightInfo(string fightName, string fightType, string fightTier, string fightDescription, Sprite fightSprite){
            this.fightName = fightName;
            this.fightType = fightType;
            this.fightTier = fightTier;
            this.fightDescription = fightDescription;
        }
    }
    
    public class ScheduleSceneController : SceneController
    {
        [SerializeField] private List<TournamentSO> namedTournamentList;
        [SerializeField] private FightInfoSO exhibitionInfo;
        [SerializeField] private FightInfoSO localMatchInfo;
        [SerializeField] private FightInfoSO weekTournamentInfo;
        [SerializeField] private FightInfoSO challengerTournamentInfo;
        [SerializeField] private FightInfoSO qualifiersInfo;
        [SerializeField] private FightInfoSO championshipInfo;
        [SerializeField] private FightInfoSO challengeFightInfo;
        [SerializeField] private FightInfoSO noFightInfo;
        
        /// <summary>
        /// Each layout property casts a fixed index of the layouts list, so the list's order must
        /// match these six positions; a wrong entry gives null instead of throwing.
        /// </summary>
        public ScheduleMainLayout scheduleMainLayout => layouts[0] as ScheduleMainLayout;
        public FightBookingLayout fightBookingLayout => layouts[1] as FightBookingLayout;
        public ChangeBoxerLayout changeBoxerLayout => layouts[2] as ChangeBoxerLayout;
        public BoxerSelectionLayout boxerSelectionLayout => layouts[3] as BoxerSelectionLayout;
        public TrinketsSelectionLayout trinketsSelectionLayout => layouts[4] as TrinketsSelectionLayout;
        public FightAdvertisementLayout fightAdvertisementLayout => layouts[5] as FightAdvertisementLayout;
        
        #region Public Variables
        
        /// <summary>
        /// Entries are nullable so Find can return null when no day matches; callers unwrap with
        /// .Value.
        /// </summary>
        public List<FightEvent?> FightEvents { get; private set; }
        public LocalDate CurrentDate { get; set; }
       
        public FightType CurrentFightType { get; set; }
        public TournamentSO CurrentNamedTournament { get; private set; }
        
        public bool IsFightDay { get; set; }
        public bool IsFightDayPromptOn { get; set; }
        
        public int SelectedDay { get; private set; }
        public Boxer SelectedBoxer { get; set; }
        
        public Trinket SelectedTrinket { get; set; }
        
        public FightInfo CurrentFightInfo { get; set; }
        
        #endregion
        
        #region Life-Cycle
        
        protected override void Awake()
        {
            // Read before base.Awake so the date is already set when base initialisation runs.
            CurrentDate = GameData.GetCurrentDate();
            base.Awake();
        }

        protected override void Start() 
        {
            // Start sets this to false, and OnBook restores it to false after its one layout
            // change with it on.
            canDisableLayouts = false;

            base.Start ();
        }
        
        #endregion
        
        #region Public Functions

        public override void GoToPreviousLayout()
        {
            // The current layout's Back runs first so it can undo its own state before the base
            // class navigates away.
            currentLayout.Back();
            base.GoToPreviousLayout();
        }
        
        public void UpdateSchedule()
        {
            // Drops every entry; the main layout is then asked to rebuild the schedule.
            FightEvents.Clear();
            scheduleMainLayout.RepopulateSchedule();
        }

        /// <summary>
        /// Rebuilds FightEvents in a fixed order: stale fights are pruned first so they are not
        /// listed, booked fights are added next, and named tournaments come last so they can skip
        /// days already taken. Recurring fights and tournaments are added only when tournaments are
        /// enabled.
        /// </summary>
        public void GetSchedule()
        {
            // A positive Disable_Tournaments scenario value in story mode turns tournaments off;
            // every other case turns them on.
            if (GameData.GetGameMode() == GameMode.StoryMode && GameData.GetScenarioData("Disable_Tournaments") > 0)
            {
                App.GameManager.IsTournamentsEnabled = false;
            }
            else
            {
                App.GameManager.IsTournamentsEnabled = true;
            }
            
            FightEvents = new List<FightEvent?>();
            EnsurePastFightsAreRemoved();
            GetBookedFights();
            if (App.GameManager.IsTournamentsEnabled)
            {
                GetRecurringFights();
                GetNamedTournaments();
            }
        }
        
        #region Specific Fight Schedule
        
        /// <summary>
        /// Deletes fight events from the saved calendar that fall earlier in the current month than
        /// today; earlier months are not touched.
        /// </summary>
        private void EnsurePastFightsAreRemoved()
        {
            if (GameData.GetCalendar().Where(cal => cal.date.Year == CurrentDate.Year && cal.date.Month == CurrentDate.Month 
                                                      && cal.date.Day < CurrentDate.Day &&
                                                      cal.calendarEvent == CalendarEventType.FightEvent).ToArray() is { } calendarEvents)
            {
                foreach (var cal in calendarEvents)
                {
                    GameData.RemoveCalendarEvent(cal);
                }
            }
        }
        
        /// <summary>
        /// Adds one booked entry per saved fight in the current month and year, copying the fight's
        /// type, scheduled boxer and the Fight object.
        /// </summary>
        private void GetBookedFights()
        {
            if (GameData.GetCalendar().Where(cal => cal.date.Year == CurrentDate.Year && cal.date.Month == CurrentDate.Month
            && cal.calendarEvent == CalendarEventType.FightEvent).ToArray() is  { } calendarEvents)
            {
                foreach (var calendar in calendarEvents)
                {
                    FightEvents.Add(new FightEvent(calendar.date.Day, calendar.fight.fightType, true, calendar.fight.scheduledBoxerId, calendar.fight));
                }
            }
        }
        
        #endregion
        
        #region Recurring Fights

        /// <summary>
        /// Lists recurring fights for the current month, matched by month only, and only those at
        /// least one owned boxer may enter.
        /// </summary>
        private void GetRecurringFights()
        {
            // No recurring fights are listed while a story is active.
            if (StoryManager.IsActive()) return;
            
            var currentMonth = CurrentDate.Month;
            if (App.GameManager.RecurringFights.Where(f => f.date.Month == currentMonth).ToArray() is { } fightEvents)
            {
                foreach (var fight in fightEvents)
                {
                    // Challenger tournaments need no condition; a Qualifier needs a boxer who has
                    // won "Promotion" and a Championship one who has won "Qualifier". Any other
                    // type stays false and is never added.
                    var HasFightableBoxer = fight.fightType == FightType.ChallengerTournament;
                    foreach (var boxer in GameData.GetOwnedBoxers())
                    {
                        if (fight.fightType == FightType.Qualifier && boxer.HasWonTournament("Promotion"))
                            HasFightableBoxer = true;
                        else if (fight.fightType == FightType.Championship && boxer.HasWonTournament("Qualifier"))
                            HasFightableBoxer = true;
                        if (HasFightableBoxer) break; 
                    }
                    if (HasFightableBoxer) 
                        FightEvents.Add(new FightEvent(fight.date.Day, fight.fightType));
                }
            }
        }

        #endregion

        /// <summary>
        /// Adds days from each named tournament that at least one owned boxer may enter, looking
        /// only at days 1 to 28 of the current month.
        /// </summary>
        private void GetNamedTournaments()
        {
            LocalDate start = new LocalDate(1, CurrentDate.Month, CurrentDate.Year);
            LocalDate end = new LocalDate(28, CurrentDate.Month, CurrentDate.Year);
            foreach (var tournament in namedTournamentList)
            {
                bool tournamentOpen = false;
                foreach (var boxer in GameData.GetOwnedBoxers())
                {
                    // A tournament opens when its enemy tier for some boxer is at most one step
                    // above that boxer's rank.
                    if (tournament.EnemyTier(boxer) <= boxer.GetBoxerRank()+1)
                    {
                        tournamentOpen = true;
                        break;
                    }
                }

                if (!tournamentOpen) continue;
                
                var schedules = tournament.GetAllOccurrencesBetween(start, end).ToArray();
                for (var i = 0; i < schedules.Length; i++)
                {
                    // A date holding a story-mode fight in the saved calendar is left out.
                    if (GameData.GetCalendar().Any(cal => cal.date == schedules[i] && cal.fight.isStoryMode))
                        continue;
                    // Days that already have an event are skipped, so booked fights, recurring
                    // fights and tournaments earlier in the list keep the day.
                    if (FightEvents.Any(ev => ev.Value.day == schedules[i].Day))
                        continue;
                    FightEvents.Add(new FightEvent(schedules[i].Day, tournament.FightType));
                }
            }
        }
        
        /// <summary>
        /// Picks the FightInfoSO matching the fight type and copies its text; a ChampionFight
        /// instead gets a name and description chosen by the rank of the boxer booked for it.
        /// </summary>
        public FightInfo GetFightInfo(FightType fightType)
        {
            FightInfoSO fightInfoSO = null;
            switch (fightType)
            {
                case FightType.Exhibition:
                    fightInfoSO = exhibitionInfo;
                    break;
                case FightType.LocalMatch:
                    fightInfoSO = localMatchInfo;
                    break;
                case FightType.WeeklyTournament:
                    fightInfoSO = weekTournamentInfo;
                    break;
                case FightType.ChallengerTournament:
                    fightInfoSO = challengerTournamentInfo;
                    break;
                case FightType.Qualifier:
                    fightInfoSO = qualifiersInfo;
                    break;
                case FightType.Championship:
                    fightInfoSO = championshipInfo;
                    break;
                case FightType.ChampionFight:
                    fightInfoSO = challengeFightInfo;
                    break;
                case FightType.None:
                    fightInfoSO = noFightInfo;
                    break;
            }

            var name = fightInfoSO.FightName;
                var description = fightInfoSO.Description;
            if (fightType == FightType.ChampionFight)
            {
                // Takes the first ChampionFight event in the list, so its boxerId must belong to
                // an owned boxer.
                var fightEvent = FightEvents?.Find(x => x.Value.fightType == FightType.ChampionFight);
                // Ranks map to Street, District, Regional, State, National and World Championship;
                // a rank outside this list keeps the FightInfoSO's text.
                switch (GameData.GetOwnedBoxerByID(fightEvent.Value.boxerId).GetBoxerRank())
                {
                    case BoxerTier.Amateur:
                    {
                        name = LocalizationManager.RealtimeTextLocalization("Street Championship");
                        description = LocalizationManager.RealtimeTextLocalization("Get out there and prove you're the toughest street fighter or road warrior on the block!");
                        break;
                    }
                    case BoxerTier.Novice:
                    {
                        name = LocalizationManager.RealtimeTextLocalization("District Championship");
                        description = LocalizationManager.RealtimeTextLocalization("You've made a name for yourself, now show them that you're a local legend!");
                        break;
                    }
                    case BoxerTier.Bronze:
                    {
                        name = LocalizationManager.RealtimeTextLocalization("Regional Championship");
                        description = LocalizationManager.RealtimeTextLocalization("We're going to REGIONALS!");
                        break;
                    }
                    case BoxerTier.Silver:
                    {
                        name = LocalizationManager.RealtimeTextLocalization("State Championship");
                        description = LocalizationManager.RealtimeTextLocalization("Do you have what it takes to be the best in the state? Or are you bound for the state fair midcard?");
                        break;
                    }
                    case BoxerTier.Gold:
                    {
                        name = LocalizationManager.RealtimeTextLocalization("National Championship");
                        description = LocalizationManager.RealtimeTextLocalization("Only the elites get this far . . . are you one of them?");
                        break;
                    }
                    case BoxerTier.WorldClass:
                    {
                        name = LocalizationManager.RealtimeTextLocalization("World Championship");
                        description = LocalizationManager.RealtimeTextLocalization("You've worked hard, sacrificed much, and overcome even more. Take your shot and become the best in the world!");
                        break;
                    }
                }
            }
            var fightInfo = new FightInfo
            {
                fightName = name,
                fightType = fightInfoSO.FightType,
                fightTier = fightInfoSO.FightTier,
                fightDescription = description,
            };
            return fightInfo;
        }
        
        /// <summary>
        /// Returns the info of the first named tournament in the list that occurs on that day of
        /// the current month.
        /// </summary>
        public FightInfo GetNamedTournamentInfo(int dayIndex)
        {
            var tournamentDate = new LocalDate(dayIndex, CurrentDate.Month, CurrentDate.Year);
            TournamentSO namedTournament = null;
            foreach (var tournament in namedTournamentList)
            {
                if (tournament.OccursOnDate(tournamentDate))
                {
                    namedTournament = tournament;
                    break;
                }
            }
            
            return namedTournament.GetFightInfo();
        }
        
        /// <summary>
        /// Same lookup as GetNamedTournamentInfo, but returns the name of the tournament a boxer
        /// must have qualified through.
        /// </summary>
        public string GetNamedTournamentPrerequisite(int dayIndex)
        {
            var tournamentDate = new LocalDate(dayIndex, CurrentDate.Month, CurrentDate.Year);
            TournamentSO namedTournament = null;
            foreach (var tournament in namedTournamentList)
            {
                if (tournament.OccursOnDate(tournamentDate))
                {
                    namedTournament = tournament;
                    break;
                }
            }
            
            return namedTournament.QualifyingTournament;
        }
        
        /// <summary>
        /// Handles a tap on a day cell: it records the day and its fight type, stops for past days
        /// or blocked tutorial steps, then either prompts to start today's fight, opens advertising
        /// for booked fights, or opens the booking or boxer-change layout.
        /// </summary>
        public void CheckSelectedDate(int day)
        {
            var fightEvent = FightEvents?.Find(x => x.Value.day == day);
            // A day with no event counts as FightType.None, which later leads to the free booking
            // layout.
            CurrentFightType =  fightEvent.HasValue ? fightEvent.Value.fightType : FightType.None;

            SelectedDay = day;
            // SelectedDay and CurrentFightType are already set for past days, but nothing else
            // happens.
            if (day < CurrentDate.Day) return;
            
            App.AudioManager.PlaySfx("UI select 2");
            
            // Outside story mode the booking tutorial gates taps: until "Booked on Friday" is done
            // only day 6 continues; after it, every tap is refused until "Booked on Friday 2";
            // then only day 6 passes until "Booked on Friday 3".
            if(GameData.GetGameMode() != GameMode.StoryMode){
                if(!GameData.GetTutorialCompleted("Booked on Friday")){
                    if(day != 6){
                        App.AlertManager.ShowAlert("Booking Tutorial", "To continue the tutorial, please book a fight on this week's Friday!", "Continue");
                        return;
                    }
                }else{
                    if(GameData.GetTutorialCompleted("Booked on Friday") && !GameData.GetTutorialCompleted("Booked on Friday 2")){
                        App.AlertManager.ShowAlert("Booking Tutorial", "Before doing anything, please clock out to Friday first!", "Continue");
                        return;
                    }
                    if(GameData.GetTutorialCompleted("Booked on Friday 2") && !GameData.GetTutorialCompleted("Booked on Friday 3")){
                        if(day != 6){
                            App.AlertManager.ShowAlert("Booking Tutorial", "Before doing anything, please participate in the fight!", "Continue");
                            return;
                        }
                    }
                }
            }

            if (CurrentFightType == FightType.NamedTournament)
                CurrentNamedTournament = namedTournamentList?.Where(t => t.OccursOnDate(new LocalDate(SelectedDay, CurrentDate.Month, CurrentDate.Year))).First();
            
            // On a fight day the tap only offers to start the event; declining clears the prompt
            // flag.
            if (IsFightDay)
            {
                IsFightDayPromptOn = true;
                App.AlertManager.ShowPrompt("Fight Event", "Are you ready to participate in the event?", "Confirm",
                    "Decline", GoToFightEvent, () => IsFightDayPromptOn = false);
            }
            else
            {
                // Only booked events on this day are considered for advertising.
                var fightEvents = FightEvents.Where(x => x.Value.day == day && x.Value.isBooked).ToArray();
                fightEvents = CleanFightEvents(fightEvents);
                
                // first check if the fight has ads
                if (fightEvents.Length > 0)
                {
                    canDisableLayouts = false;

                    var hasPromptedAds = false;
                    // Every unadvertised event is passed to Setup in turn, so the advertisement
                    // layout receives each of them.
                    for (var i = 0; i < fightEvents.Length; i++)
                    {
                        if (!fightEvents[i].Value.fight.isAdvertised)
                        {
                            hasPromptedAds = true;
                            fightAdvertisementLayout.Setup(fightEvents[i].Value);
                        }
                    }

                    if (hasPromptedAds)
                    {
                        ChangeLayout(fightAdvertisementLayout);
                    } 
                    
                    // Any booked event on this day ends the handling here, whether or not an ad
                    // was shown.
                    return;
                }
                
                if (StoryManager.IsActive() && fightEvents.Length > 0)
                {
                    App.AlertManager.ShowAlert("Story Mode", "You can't book two fights on the same day during story mode!", "Okay");
                }
                // finally change to a new layout if needed
                else if (CurrentFightType == FightType.None ||
                    CurrentFightType == FightType.Exhibition ||
                    CurrentFightType == FightType.LocalMatch)
                {
                    Scheduler(()=>ChangeLayout(fightBookingLayout));
                }
                else
                {
                    ShowChangeBoxer();
                }
            }
        }
        
        /// <summary>
        /// Entry for booking a further boxer on a day that may already hold fights; unlike
        /// CheckSelectedDate, its tutorial checks run in every game mode and it requires a free
        /// boxer first.
        /// </summary>
        public void SecondaryCheckSelectedDate(int day)
        {
            if(GameData.GetTutorialCompleted("Booked on Friday") && !GameData.GetTutorialCompleted("Booked on Friday 2")){
                App.AlertManager.ShowAlert("Booking Tutorial", "Before doing anything, please clock out to Friday first!", "Continue");
                return;
            }
            if(GameData.GetTutorialCompleted("Booked on Friday 2") && !GameData.GetTutorialCompleted("Booked on Friday 3")){
                App.AlertManager.ShowAlert("Booking Tutorial", "Before doing anything, please participate in the fight!", "Continue");
                return;
            }
            
            var fightEvent = FightEvents?.Find(x => x.Value.day == day);
            CurrentFightType =  fightEvent.HasValue ? fightEvent.Value.fightType : FightType.None;

            SelectedDay = day;
            if (day < CurrentDate.Day) return;
            
            App.AudioManager.PlaySfx("UI select 2");
            

            if (CurrentFightType == FightType.NamedTournament)
                CurrentNamedTournament = namedTournamentList?.Where(t => t.OccursOnDate(new LocalDate(SelectedDay, CurrentDate.Month, CurrentDate.Year))).First();


            // A ChampionFight day never takes a second booking.
            if (CurrentFightType == FightType.ChampionFight)
            {
                App.AlertManager.ShowAlert("Booking", "No boxers are available for another booking.", "Continue");
                return;
            }
            
            var isAnyBoxerAvailable = DetermineMultipleBooking(day);
            if (!isAnyBoxerAvailable)
            {
                App.AlertManager.ShowAlert("Booking", "No boxers are available for another booking.", "Continue");
                return;
            }
        
            if(CurrentFightType == FightType.None ||
               CurrentFightType == FightType.Exhibition ||
               CurrentFightType == FightType.LocalMatch)
            {
                Scheduler(()=>ChangeLayout(fightBookingLayout));
            }
            else
            {
                ShowChangeBoxer();
            }
        }

        public void ShowChangeBoxer()
        {
            Scheduler(()=>ChangeLayout(changeBoxerLayout));
        }
  
        /// <summary>
        /// Saves a fight for the chosen boxer on SelectedDay with the current fight type, marks the
        /// boxer busy that day, refreshes the schedule and, unless told to stay, returns to the
        /// main layout; in story mode the fight is flagged as a story fight when the story is
        /// waiting for a booking.
        /// </summary>
        public void OnBook(Boxer boxer, bool stayInSelection = false)
        {
            App.AudioManager.PlaySfx("UI select 2");
            CalendarEvent calendarEvent;
            if (GameData.GetGameMode() == GameMode.StoryMode) 
            {
                if (StoryManager.GetActionIdentifier_ScheduleFight())
                {
                    calendarEvent = new CalendarEvent(
                                        new LocalDate(SelectedDay, CurrentDate.Month, CurrentDate.Year),
                                        CalendarEventType.FightEvent,
                                        new Fight(CurrentFightType, boxer.GetId(), true));
                }
                else
                {
                    calendarEvent = new CalendarEvent(
                                        new LocalDate(SelectedDay, CurrentDate.Month, CurrentDate.Year),
                                        CalendarEventType.FightEvent,
                                        new Fight(CurrentFightType, boxer.GetId(), false));
                }
            }
            else 
            {
                calendarEvent = new CalendarEvent(
                                    new LocalDate(SelectedDay, CurrentDate.Month, CurrentDate.Year),
                                    CalendarEventType.FightEvent,
                                    new Fight(CurrentFightType, boxer.GetId(), false));
            }
            
            GameData.AddCalendarEvent(calendarEvent);
            boxer.AddScheduleForFight(new LocalDate(SelectedDay, CurrentDate.Month, CurrentDate.Year));
            
            if(!GameData.GetTutorialCompleted("Booked on Friday") && GameData.GetGameMode() != GameMode.StoryMode){
                GameData.SetTutorialCompleted("Booked on Friday", true);
            }
            SelectedBoxer = null;
            // Clears FightEvents, so the schedule is rebuilt with the new booking included.
            UpdateSchedule();
            
            // Offset of the fight from today into the boxer's training week, e.g. today 6 and
            // booked day 10 give slot 4; days a week or more ahead leave training untouched.
            var dayIndex = SelectedDay - CurrentDate.Day;
            if (dayIndex < 7)
            {
                var trainings = boxer.GetScheduledTrainings();
                if (trainings != null)
                    trainings[dayIndex].workout = WorkoutType.FightDay;
                
                boxer.SetTrainingsSchedule(trainings);
                
                // Story mode skips this save.
                if (GameData.GetGameMode() != GameMode.StoryMode)
                    GameData.Save();
            }

            if (!stayInSelection)
            {
                // Layout disabling is allowed only for this return to the main layout and switched
                // off again afterwards.
                canDisableLayouts = true;
                changeBoxerLayout.PlayOut();
                ResetBrowsedLayouts();
                ChangeLayout(scheduleMainLayout);
                canDisableLayouts = false;
            }
            
            // Runs in every mode; it only acts when the story is waiting for a fight booking.
            StoryModeFightBooked();
        }

        /// <summary>
        /// Starts today's fight: in story mode, when the story has handed control back and today's
        /// calendar holds a story fight, it plays the next story scene instead; otherwise it passes
        /// the selected named tournament to the fight scene and loads it.
        /// </summary>
        public void GoToFightEvent()
        {
            IsFightDayPromptOn = false;
            if (GameData.GetGameMode() == GameMode.StoryMode)
            {
                // Reads the date fresh from GameData, shadowing the CurrentDate property inside
                // this branch.
                LocalDate CurrentDate = GameData.GetCurrentDate();
                var cals = GameData.GetCalendar()?.Where(cal => cal.date == CurrentDate && 
                                                            cal.calendarEvent == CalendarEventType.FightEvent).ToArray();
                bool checkStoryFight = false;
                if(cals != null){
                    for (int i = 0; i < cals.Length; i++){
                        if(cals[i].fight.isStoryMode)
                        {
                            checkStoryFight = true;
                            break;
                        }
                    }
                }
                if ((StoryManager.GetActionIdentifier("Return_Control") || 
                     StoryManager.GetActionIdentifier("Return_Control_Scheduled")) && checkStoryFight)
                {
                    App.GameManager.UnloadScene();
                    StoryManager.PlayNextScene();
                    return;
                }
            }else{
                 //Tutorial
                if(GameData.GetTutorialCompleted("Booked on Friday 2") && !GameData.GetTutorialCompleted("Booked on Friday 3")){
                    GameData.SetTutorialCompleted("Booked on Friday 3", true);
                }
            }
            FightSceneController.NamedTournament = CurrentNamedTournament;
            App.AudioManager.PlaySfx("window transition 1");
            App.GameManager.UnloadAndGo(SceneName.Fight);
        }

        /// <summary>
        /// Sets SelectedDay and returns true when some owned boxer is neither in one of that day's
        /// events nor already scheduled to fight on that date.
        /// </summary>
        public bool DetermineMultipleBooking(int day)
        {
            SelectedDay = day;
            var isAnyBoxerAvailable = false;
            var changeBoxerEvents = FightEvents.Where(x => x.Value.day == SelectedDay).ToArray();
            foreach (var boxer in GameData.GetOwnedBoxers())
            {
                if (!changeBoxerEvents.Any(x => x.Value.boxerId == boxer.GetId()))
                {
                    if (boxer.IsScheduledForFight(new LocalDate(day, CurrentDate.Month, CurrentDate.Year)))
                    {
                        Debug.Log($"Boxer {boxer.GetFullName()} is scheduled to fight TODAY.");
                    }
                    else
                    {
                        Debug.Log($"Boxer {boxer.GetFullName()} is NOT scheduled to fight TODAY.");
                        isAnyBoxerAvailable = true;
                    }
                }
            }

            return isAnyBoxerAvailable;
        }

        /// <summary>
        /// Advances the story and hides its dialogue only when the story step is waiting for a
        /// fight booking.
        /// </summary>
        private void StoryModeFightBooked()
        {
            if (StoryManager.GetActionIdentifier_ScheduleFight())
            {
                StoryManager.PlayNextScene();
                StoryManager.DisableStoryDialogueUI();
            }
        }

        /// <summary>
        /// Drops an event when its boxer id equals the previous kept event's, so only neighbouring
        /// repeats go: ids 3, 3, 5 give 3, 5, while 3, 5, 3 stay as three.
        /// </summary>
        private FightEvent?[] CleanFightEvents(FightEvent?[] fightEvents)
        {
            // Now let's check if two or more boxers are scheduled on the same day,
            // if so, then grab only the first one, as the rest will be handled through advertising process.
            if (FightEvents != null)
            {                
                var fightEventsToReturn = new List<FightEvent?>();
                var lastBoxerId = -1;
                foreach (var fightEvent in fightEvents)
                {
                    var fEvent = fightEvent.Value;
                    if (fEvent.fight.scheduledBoxerId != lastBoxerId)
                    {
                        lastBoxerId = fEvent.fight.scheduledBoxerId;
                        fightEventsToReturn.Add(fEvent);
                    }
                }

                return fightEventsToReturn.ToArray();
            }

            return null;
        }
        
        #endregion
    }
}
