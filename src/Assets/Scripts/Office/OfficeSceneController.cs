/*
 * Runs the office hub scene. On Start it refreshes the date, shows tutorials that depend on the
 * game mode and resumes any pending clock-out transition. It also picks a background, and in story
 * mode it passes control to story scenes and alerts. OnClockOut either refuses with an alert or
 * hands off to the clock-out handler. StartNewDay fills the shared dailyMessages list from
 * unlocked trainings, learned skills, burn-outs, staff contracts and worn-out trinkets, and
 * CheckDailyMessages then drains that list one alert at a time before a daily event, the
 * recruitment screen or the summary report follows. BlockInput is raised while prompts, dialogues
 * or transitions run and is lowered again by their callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace wcbm
{
    /// <summary>
    /// Office hub controller; the layouts array from the base class must hold the five office
    /// layouts in the index order used by the properties below.
    /// </summary>
    public class OfficeSceneController : SceneController
    {
        [SerializeField] private ClockOutHandler clockOutHandler = null;
        [SerializeField] private DateCurrencyUI dateCurrencyUI = null;
        [SerializeField] private DailyEventUI dailyEventUI = null;
        [SerializeField] private Image staffImage = null;
        [SerializeField] private Image managerImage = null;
        [SerializeField] private Image background = null;
        [SerializeField] private ButtonCondition scheduleOption = null;
        [SerializeField] private NewBoxerPromptUI newBoxerPrompt = null;
        [SerializeField] private NewTrinketPromptUI newTrinketPrompt = null;
        [SerializeField] private NewBoxerSpritePrompt newBoxerSpritePrompt = null;
        [SerializeField] private Sprite[] officeBackgrounds = null;
        [SerializeField] private SummaryReportUI summaryReportUI = null;
        [SerializeField] private OfficeDialogueUI storyDialogueUI = null;
        [SerializeField] private OfficeDialogueSO[] noFightsDialogues = null;
        [SerializeField] private OfficeDialogueSO[] championshipWonDialogues = null;

        [Header("SELECTION RELATED")]
        [SerializeField] private CustomButton recruitmentButton = null;
        [SerializeField] private CustomButton scheduleButton = null;
        [SerializeField] private CustomButton clockoutButton = null;

        [SerializeField] private GameObject[] recordStarsUI = null;

        [Header("QUEST NOTIFICATION")]
        [SerializeField] private PrizedFightsStoryProgress prizedFightNotification;

        /// <summary>
        /// Each property casts a fixed slot of layouts with 'as', so a slot holding a different
        /// layout type yields null rather than throwing.
        /// </summary>
        private OfficeMainLayout officeMainLayout => layouts[0] as OfficeMainLayout;
        public OfficeMainLayout MainLayout => officeMainLayout;
        private TrinketsSelectionLayout trinketsLayout => layouts[1] as TrinketsSelectionLayout;
        private AchievementSelectionLayout achievementsLayout => layouts[2] as AchievementSelectionLayout;
        public AchievementSelectionLayout AchievementsLayout => achievementsLayout;
        private OfficeBoxerListUI officeBoxerListUI => layouts[3] as OfficeBoxerListUI;
        private RecordSelectionLayout recordsLayout => layouts[4] as RecordSelectionLayout;
        public RecordSelectionLayout RecordsLayout => recordsLayout;

        private OfficeDialogueSO currentScene;

        /// <summary>
        /// Back is always sent to the current layout first. The base class only navigates away when
        /// CanBackPreviousLayout is true, so a layout can clear that flag to keep the user on it.
        /// </summary>
        public override void GoToPreviousLayout()
        {
            currentLayout.Back();
            if (CanBackPreviousLayout)
            {
                base.GoToPreviousLayout();
            }
        }
        public bool CanBackPreviousLayout { get; set; } = true;


        protected override void Start()
        {
            base.Start();
            dateCurrencyUI.UpdateDate();
            // Cleared on every scene start; StartNewDay is the only place in this file that sets
            // it back to true.
            isStartingDay = false;

            // Outside story mode, tutorials form a chain. The OfficeHub tutorial comes first, and
            // each later branch needs earlier tutorials recorded as completed.
            if (GameData.GetGameMode() != GameMode.StoryMode)
            {
                if (!GameData.GetTutorialCompleted(TutorialType.OfficeHub.ToString()))
                {
                    App.TutorialManager.ShowTutorial(TutorialType.OfficeHub,
                        currentLayout.transform.Find("Content").Find("CommonButtons").Find("Gym_Button").gameObject);
                }
                else
                {
                    // The clock-out tutorial appears only once all three training tutorials are
                    // done and it has not been shown yet.
                    if (GameData.GetTutorialCompleted(TutorialType.StatTraining.ToString()) &&
                        GameData.GetTutorialCompleted(TutorialType.StatTrainingUI.ToString()) && GameData.GetTutorialCompleted("SetWorkout") &&
                        !GameData.GetTutorialCompleted(TutorialType.ClockingOut.ToString()))
                    {
                        App.InputManager.StoreCurrentSelection();
                        App.TutorialManager.ShowTutorial(TutorialType.ClockingOut);
                    }
                    else if (GameData.GetTutorialCompleted(TutorialType.RecruitmentAnother.ToString()) && !GameData.GetTutorialCompleted(TutorialType.Roster.ToString()) &&
                        GameData.GetOwnedBoxers().Count == 1)
                    {
                        // While the roster tutorial is pending and only one boxer is owned, the
                        // Boxers button is disabled so the player follows the recruitment flow.
                        currentLayout.transform.Find("Content").Find("UniqueButtons").Find("Boxers_Button").GetComponent<CustomButton>().interactable = false;
                    }
                    else if (GameData.GetTutorialCompleted("Booked on Friday"))
                    {
                        if (!GameData.GetTutorialCompleted(TutorialType.AfterBookingFriday.ToString()))
                        {
                            App.InputManager.StoreCurrentSelection();
                            App.TutorialManager.ShowTutorial(TutorialType.AfterBookingFriday);
                        }
                    }
                }
            }

            // A positive DaysToClockOut means a multi-day clock-out is still in progress, so the
            // transition resumes with that many days and input stays blocked until it ends.
            if (GameData.DaysToClockOut > 0)
            {
                clockOutHandler.ClockTransition.StartClockTransition(this, GameData.DaysToClockOut);
                BlockInput = true;
            }

            UpdateRecordStars();
            // Welcome prompts and boxer dialogues run only in career mode, but every mode
            // re-checks each owned boxer's stats.
            if (GameData.GetGameMode() == GameMode.CareerMode)
            {
                CheckBoxers();
            }
            CheckBoxerStats();

            // Index 0 is the default background. Story scenarios map to indices 1 to 5, so
            // officeBackgrounds needs six entries for every story case to resolve.
            background.sprite = officeBackgrounds[0];
            if (GameData.GetGameMode() == GameMode.StoryMode)
            {
                if (GameData.GetCurrentStoryScenario() == StoryScenario.An_Underdog_Story) background.sprite = officeBackgrounds[1];
                else if (GameData.GetCurrentStoryScenario() == StoryScenario.The_Rock_from_Brockton) background.sprite = officeBackgrounds[2];
                else if(GameData.GetCurrentStoryScenario() == StoryScenario.The_Pride_of_Harlem) background.sprite = officeBackgrounds[3];
                else if(GameData.GetCurrentStoryScenario() == StoryScenario.Come_See_the_Excitement) background.sprite = officeBackgrounds[4];
                else if (GameData.GetCurrentStoryScenario() == StoryScenario.Teddy_Roosevelt)
                {
                    // A positive scenario value picks index 5; otherwise this scenario shares
                    // index 2 with another scenario.
                    if (GameData.GetScenarioData("In_White_House") > 0) background.sprite = officeBackgrounds[5];
                    else background.sprite = officeBackgrounds[2];
                }

                if (prizedFightNotification.gameObject != null)
                {
                    // Backgrounds 2 and 5 get a dark grey tint on the prize-fight notification.
                    if(background.sprite == officeBackgrounds[2] || background.sprite == officeBackgrounds[5])
                    {
                        prizedFightNotification.SetColor(new Color(0.2f, 0.2f, 0.2f, 1));
                    }
                }

                // A fight scene still loaded additively is unloaded on return to the office.
                if (App.GameManager.CheckSceneOpen(SceneName.Fight.ToString()))
                {
                    App.GameManager.UnloadScene(SceneName.Fight);
                }

                // This early return skips the story alert, the clock-out check, the ambience loop
                // and resetting canDisableLayouts, leaving the next story scene in control.
                if (StoryManager.GetActionIdentifier("Block_Office_Input"))
                {
                    App.InputManager.ClearSelection();
                    StoryManager.PlayNextScene();
                    return;
                }
                // This flag is read both by ShowStoryAlert just below and by the clock-out check
                // after this block, so it must be set before either runs.
                if (StoryManager.GetActionIdentifier("Coming_Back_From_Fight"))
                {
                    App.GameManager.IsComingBackFromFight = true;
                }
                ShowStoryAlert();

                // A disqualification also hands control to the next story scene and skips the rest
                // of Start.
                if (StoryManager.GetActionIdentifier_Disqualification())
                {
                    App.InputManager.ClearSelection();
                    StoryManager.PlayNextScene();
                    return;
                }

            }

            // Returning from a fight with no other boxer booked ends the day at once; OnClockOut
            // sees the flag and plays a one-day transition. Otherwise each owned boxer's current
            // reputation is recorded as its previous value.
            if (App.GameManager.IsComingBackFromFight && !App.GameManager.IsAnotherBoxerBooked)
            {
                OnClockOut();
            }
            else
            {
                foreach (Boxer boxer in GameData.GetOwnedBoxers())
                {
                    boxer.UpdatePreviousReputation();
                }
            }

            App.AudioManager.PlayLoop("Room ambience loop", 0.4f, 0);

            // Cleared only after all setup above has run.
            canDisableLayouts = false;
        }

        /// <summary>
        /// Does something only in story mode. The first branch shows the prize-fight quest alert
        /// once. The second shows the generic prepare alert once per popup cycle. Any other case
        /// goes on to the next story scene if one is ready.
        /// </summary>
        public void ShowStoryAlert()
        {
            if (GameData.GetGameMode() == GameMode.StoryMode)
            {
                if (!App.GameManager.IsComingBackFromFight && GameData.GetScenarioData("PrizedFightNotify") != 0)
                {
                    BlockInput = true;
                    string text = LocalizationManager.RealtimeTextLocalization("Train for, schedule, and win 5 Prize Fights to continue.");

                    App.AlertManager.ShowAlert("Get Prepared", text, "Continue", () =>
                    {
                        ShowTutorial();
                        prizedFightNotification.ShowQuest();
                    });
                    // Resetting the notify value keeps this alert from showing again; the show
                    // flag records that the quest notification is now active.
                    GameData.SetScenarioData("PrizedFightNotify", 0);
                    GameData.SetScenarioData("PrizedFightNotificationShow", 1);
                    BlockInput = false;
                    StoryManager.SetPopupPlayed(true);
                }
                else if (!App.GameManager.IsComingBackFromFight && !StoryManager.PopupPlayed)
                {
                    BlockInput = true;
                    // The localized text holds a literal backslash-n sequence, which is turned
                    // into a real newline only after lookup so the key still matches.
                    string text = LocalizationManager.RealtimeTextLocalization("Train and prepare for the\\nnext event!").Replace("\\n", "\n");

                    App.AlertManager.ShowAlert("Get Prepared", text, "Continue", () =>
                    {
                        // The pending fight count chooses the follow-up. For example, 3 gives the
                        // plural alert, 1 gives the singular one, and 0 goes straight to the
                        // tutorial. The count is reset only after the first alert is dismissed.
                        if (GameData.StoryScheduledFights > 1)
                        {
                            App.AlertManager.ShowAlert("New Fights", "New Matches have been scheduled!", "Continue", () =>
                            {
                                ShowChampionshipAlert();
                            });
                        }
                        else if (GameData.StoryScheduledFights == 1)
                        {
                            App.AlertManager.ShowAlert("New Fight", "A new fight has been scheduled!", "Continue", () =>
                            {
                                ShowChampionshipAlert();
                            });
                        }
                        else
                        {
                            ShowTutorial();
                        }
                        GameData.StoryScheduledFights = 0;
                    });
                    BlockInput = false;
                    StoryManager.SetPopupPlayed(true);
                    StoryManager.SetReturningToOffice(false);
                }
                else
                {
                    PlayNextStorySceneIfPossible();
                }
            }
        }

        /// <summary>
        /// Runs only while the championship flag is set. The flag is cleared inside the dismissal
        /// callback, so the alert shows once. In story mode it then continues into ShowTutorial.
        /// </summary>
        public void ShowChampionshipAlert()
        {
            if (GameData.ShowChampionshipPopup)
            {
                BlockInput = true;
                App.AlertManager.ShowAlert("Get Prepared", "A championship match has been scheduled next month.", "Continue", () =>
                {
                    GameData.SetShowChampionshipPopup(false);
                    if (GameData.GetGameMode() == GameMode.StoryMode)
                    {
                        ShowTutorial();
                    }
                    BlockInput = false;
                });
            }
        }

        /// <summary>
        /// Acts only in story mode. In one scenario it chains the OfficeHub tutorial into the
        /// ClockingOut tutorial, and in every story case it ends by trying to advance the story.
        /// </summary>
        private void ShowTutorial()
        {
            App.InputManager.ClearSelection();
            if (GameData.GetGameMode() == GameMode.StoryMode)
            {
                if (GameData.GetCurrentStoryScenario() == StoryScenario.The_Pride_of_Harlem)
                {
                    if (!GameData.GetTutorialCompleted(TutorialType.OfficeHub.ToString()))
                    {
                        App.TutorialManager.ShowTutorial(TutorialType.OfficeHub, null, () =>
                        {
                            Scheduler(() =>
                            {
                                if (!GameData.GetTutorialCompleted(TutorialType.ClockingOut.ToString()))
                                {
                                    App.TutorialManager.ShowTutorial(TutorialType.ClockingOut,
                                        currentLayout.transform.Find("Content").Find("CommonButtons").Find("Gym_Button").gameObject);
                                }
                            });
                        });
                    }
                }
                PlayNextStorySceneIfPossible();
            }
        }

        /// <summary>
        /// Unblocks the input manager's update each time the scene is enabled, so a block left by
        /// an earlier scene does not carry over.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();

            if (App.InputManager.BlockInputManagerUpdate)
            {
                App.InputManager.BlockInputManagerUpdate = false;
            }
            SetStaffSprite(staffImage, GameData.GetSecretary());

            var managerName = GameData.GetManager()?.name;
            // The manager portrait is hidden when there is no manager or the name is empty.
            managerImage.enabled = !string.IsNullOrEmpty(managerName);

            if (!string.IsNullOrEmpty(managerName))
            {
                // Single throws unless exactly one ManagerSO entry has this name, so manager names
                // must be unique and present in that list.
                managerImage.sprite = App.ManagersManager.ManagerSO.Single(manager => manager.managerName == managerName).managerSprite;
            }

            // Highlighting is delayed by 0.1 seconds, likely so the layout has finished enabling.
            Scheduler(officeMainLayout.HighlightSelectable, 0.1f);
        }

        /// <summary>
        /// Tries to end the day. The checks run in this order: a story Clock_Out action auto-starts
        /// the clock-out, a booked boxer refuses with an alert, a return from a fight plays a
        /// one-day transition, and a fight event today refuses with an alert. Only when none of
        /// these apply does the normal clock-out start. Input is blocked before any branch.
        /// </summary>
        public void OnClockOut()
        {
            App.InputManager.ClearSelection();
            BlockInput = true;

            if (StoryManager.IsActive() && StoryManager.GetActionIdentifier("Clock_Out"))
            {
                clockOutHandler.AutoStartClockOut(this);
                return;
            }
            if (App.GameManager.IsAnotherBoxerBooked)
            {
                App.AlertManager.ShowAlert("Fight Event", "Participate in the scheduled event before clocking out for the day.", "Continue", StoreHighlightClockOut);
                return;
            }
            if (App.GameManager.IsComingBackFromFight)
            {
                // The flag is cleared here, so the next call to OnClockOut takes the normal path.
                clockOutHandler.ClockTransition.StartClockTransition(this, 1);
                App.GameManager.IsComingBackFromFight = false;
                App.AudioManager.PlaySfx("the day is ending transition");
                return;
            }


            LocalDate curDate = GameData.GetCurrentDate();
            IList<CalendarEvent> calendar = GameData.GetCalendar();
            // Looks for a calendar entry dated today with the FightEvent type; a null calendar
            // skips the check.
            if (calendar!=null && calendar.FirstOrDefault(cal => cal.date == curDate && cal.calendarEvent == CalendarEventType.FightEvent) != null)
            {
                App.AlertManager.ShowAlert("Fight Event", "You have a fight event today! Please, select the 'Schedule' option on the menu.", "Continue", StoreHighlightClockOut);
                return;
            }

            // Each boxer's fight schedule for today is dropped before the day ends.
            foreach (Boxer boxer in GameData.GetOwnedBoxers())
            {
                boxer.RemoveScheduleForFight(curDate);
            }

            App.AudioManager.PlaySfx("the day is ending transition");
            clockOutHandler.StartClockOut(this);
        }

        /// <summary>
        /// All star objects share the single office record flag, so they are all shown or all
        /// hidden together.
        /// </summary>
        public void UpdateRecordStars()
        {
            foreach (GameObject star in recordStarsUI)
            {
                star.SetActive(GameData.OfficeRecordStar());
            }
        }

        public void StoreHighlightClockOut()
        {
            // GameObject.Find only finds active objects, so the clock-out button must be active
            // when this callback runs.
            App.InputManager.StoreSelection(GameObject.Find("ClockOut_Button"));
        }

        public void StoreHighlightTrinket()
        {
            // Even with zero delay, the selection goes through the scheduler instead of running
            // inline.
            Scheduler(() =>
            {
                App.InputManager.StoreSelection(GameObject.Find("Trinkets_Button"));
            }, 0.0f);
        }

        /// <summary>
        /// Called when a new day begins. Each Check step adds entries to dailyMessages, and
        /// CheckDailyMessages must come last so it can show them in that order. Staff contract
        /// checks are skipped in story mode.
        /// </summary>
        public void StartNewDay()
        {

            BlockInput = false;
            isStartingDay = true;
            dateCurrencyUI.UpdateDate();

            CheckUnlockedTrainings();
            CheckLearnedSkills();
            CheckBurnedOutBoxers();

            if(GameData.GetGameMode() != GameMode.StoryMode)
            {
                CheckStaffContracts();
            }

            CheckEquippedTrinket();
            CheckTrinketUses();
            CheckDailyMessages();
        }

        private void CheckBoxerStats()
        {
            foreach (Boxer boxer in GameData.GetOwnedBoxers())
            {
                boxer.CheckStats();
            }
        }

        /// <summary>
        /// Only the first boxer not yet welcomed gets the welcome prompt, and the loop breaks there
        /// so prompts never stack. Welcomed boxers are checked for an unacknowledged championship
        /// win or a long gap without fights.
        /// </summary>
        private void CheckBoxers()
        {
            // A lone boxer is marked welcomed automatically, so the welcome prompt is only for
            // boxers who join later.
            if (GameData.GetOwnedBoxers().Count == 1) GameData.GetOwnedBoxers()[0].SetWelcomed(true);

            foreach (Boxer boxer in GameData.GetOwnedBoxers())
            {
                if (!boxer.GetWelcomed())
                {
                    App.InputManager.ClearSelection();
                    BlockInput = true;
                    newBoxerPrompt.gameObject.SetActive(true);
                    newBoxerPrompt.onClosePrompt = () => { BlockInput = false; };
                    newBoxerPrompt.UpdateBoxerInfo(boxer);
                    break;
                }
                else
                {
                    // Days since the last fight date; PlayBoxerDialogue resets that date to today,
                    // which also restarts this gap.
                    TimeSpan diffDates = (GameData.GetCurrentDate().ToDateTime() - boxer.GetLastFightDate().ToDateTime());
                    MatchResults lastMatch = boxer.GetLastMatchResults();
                    if (lastMatch != null)
                    {
                        // The championship dialogue plays once per win, because the congratulated
                        // flag is set right after.
                        if (lastMatch.fightType.Equals(FightType.ChampionFight) && lastMatch.fightResult.Equals(FightResult.Winner) && !boxer.GetCongratulated())
                        {
                            PlayBoxerDialogue(boxer, "Championship Won");
                            boxer.SetCongratulated(true);
                        }
                    }
                    else
                    {
                        // The no-fights dialogue needs a gap of more than 21 days and no match
                        // results at all. For example, a boxer last dated 22 days ago with no
                        // matches triggers it, and one dated 21 days ago does not.
                        if (diffDates.TotalDays > 21.0)
                        {
                            PlayBoxerDialogue(boxer, "No Fights");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// With no unpresented trinkets it goes straight to the championship alert. Otherwise it
        /// prompts for unpresented trinkets while no story dialogue is playing. When called from a
        /// daily event, closing the prompt also shows the summary report and the championship
        /// alert.
        /// </summary>
        public void CheckTrinkets(bool isDailyEventTrinket = false)
        {
            if(GameData.GetOwnedTrinkets().Where(t => !t.wasPresented).ToArray().Length == 0)
            {
                ShowChampionshipAlert();
            }
            else
            {
                foreach (Trinket trinket in GameData.GetOwnedTrinkets())
                {
                    if (!trinket.wasPresented && !StoryManager.IsDialoguePlaying())
                    {
                        App.InputManager.ClearSelection();
                        BlockInput = true;
                        // The close callback depends on the caller. The plain path only unblocks
                        // input, while the daily-event path continues the day's flow.
                        newTrinketPrompt.onClosePrompt = !isDailyEventTrinket ? () => { BlockInput = false; } : () =>
                        {
                            ShowSummaryReport();
                            ShowChampionshipAlert();
                            BlockInput = false;
                        };
                        newTrinketPrompt.UpdateTrinket(trinket);
                        newTrinketPrompt.gameObject.SetActive(true);
                    }
                }
            }

        }

        /// <summary>
        /// Turns pending training unlocks into daily messages. The list is then cleared so the same
        /// unlocks are not reported again the next day; a null list returns without clearing.
        /// </summary>
        private void CheckUnlockedTrainings()
        {
            IList<UnlockedTraining> unlocked = GameData.GetUnlockedTrainings();
            if (unlocked == null)
            {
                return;
            }

            for (int i = 0; i < unlocked.Count; i++)
            {
                UnlockedTraining training = unlocked[i];
                // The template is localized first and its placeholders are filled in afterwards.
                // The workout name is localized separately.
                string message = LocalizationManager.RealtimeTextLocalization("{unlocked.boxerName} has unlocked {unlocked.workoutName} training.")
                    .Replace("{unlocked.boxerName}", training.boxerName)
                    .Replace("{unlocked.workoutName}", LocalizationManager.RealtimeTextLocalization(training.workoutName));
                DailyMessage daily = new DailyMessage("Training Unlocked", message, false, "Continue", "", null);
                dailyMessages.Add(daily);
            }

            GameData.ClearUnlockedTrainings();
        }


        /// <summary>
        /// Builds one message per learned-skill notification and then clears them; a null list
        /// returns early.
        /// </summary>
        private void CheckLearnedSkills()
        {
            IList<LearnedSkillNotification> learnedSkills = GameData.GetLearnedSkillNotifications();
            if (learnedSkills == null)
            {
                return;
            }

            for (int i = 0; i < learnedSkills.Count; i++)
            {
                LearnedSkillNotification learnedSkill = learnedSkills[i];

                StringBuilder sb;
                // Two templates are used: 'last, first' when a last name exists, and only the
                // first name otherwise. In both cases the skill description goes on its own line.
                if(!string.IsNullOrEmpty(learnedSkill.lastName))
                {
                    sb = new StringBuilder(LocalizationManager.RealtimeTextLocalization("{lastName}, {firstName} learned {skillName}."));
                    sb = sb.Replace("{lastName}", learnedSkill.lastName)
                           .Replace("{firstName}",learnedSkill.firstName)
                           .Replace("{skillName}",learnedSkill.skillName);

                    sb.Append("\n")
                        .Append(learnedSkill.skillDescription);
                }
                else
                {
                    sb = new StringBuilder(LocalizationManager.RealtimeTextLocalization("{firstName} learned {skillName}."));
                    sb = sb.Replace("{firstName}", learnedSkill.firstName)
                        .Replace("{skillName}", learnedSkill.skillName);
                    sb.Append("\n")
                        .Append(learnedSkill.skillDescription);
                }

                DailyMessage daily = new DailyMessage("Skill Learned", sb.ToString(), false, "Continue", "", null);
                dailyMessages.Add(daily);
            }

            GameData.ClearLearnedSkillNotifications();
        }

        /// <summary>
        /// Skipped in story mode. A boxer whose stress is not below 100 leaves and becomes a rival,
        /// with an alert queued. The negated comparison also catches a NaN stress value.
        /// </summary>
        private void CheckBurnedOutBoxers()
        {
            IList<Boxer> owned = GameData.GetOwnedBoxers();
            if (GameData.GetGameMode() != GameMode.StoryMode)
            {
                for (int i = 0; i < owned.Count; i++)
                {
                    Boxer boxer = owned[i];
                    if (!(boxer.GetStress() < 100.0f))
                    {
                        dailyMessages.Add(new DailyMessage("Boxer Alert", $"{boxer.GetFullName()}\nhas left the agency due to burn-out.", false, "Continue", "", null));
                        GameData.TurnOwnedBoxerToRival(boxer);
                    }
                }
                // If the owned list is empty after the loop, the day's flow is steered to the
                // recruitment screen.
                if (!owned.Any())
                {
                    noBoxers = true;
                }
            }
        }

        /// <summary>
        /// Set only by CheckBurnedOutBoxers and not reset anywhere in this file. While true, it
        /// sends the end of CheckDailyMessages and CheckDailyEvents to recruitment instead of the
        /// summary or daily events.
        /// </summary>
        private bool noBoxers = false;

        /// <summary>
        /// Collects expired contracts from the four staff roles and queues one payment prompt for
        /// each. The price comes from the highest rank, and a trainer costs 5% more while the
        /// skill-training price hike is active. For example, a base of 200 gives 210, and a base of
        /// 199 gives 208.95, truncated to 208.
        /// </summary>
        private void CheckStaffContracts()
        {
            List<Staff> expiredContracts = new List<Staff>();
            StaffExpiredContracts(expiredContracts, GameData.GetTrainer());
            StaffExpiredContracts(expiredContracts, GameData.GetDoctor());
            StaffExpiredContracts(expiredContracts, GameData.GetTherapist());
            StaffExpiredContracts(expiredContracts, GameData.GetSecretary());
            for (int i = 0; i < expiredContracts.Count; i++)
            {
                int staffCost = StaffsManager.StaffMonthlyCost(GameData.GetHighestRank());
                if (DailyEventManager.SkillTrainingPriceHike.IsActive() &&
                    expiredContracts[i] is Trainer)
                {
                    staffCost = (int)(StaffsManager.StaffMonthlyCost(GameData.GetHighestRank()) + (StaffsManager.StaffMonthlyCost(GameData.GetHighestRank()) * 0.05));
                }
                string message = LocalizationManager.RealtimeTextLocalization("{staffs[i].name}'s contract has expired. Extend his/her contract for another 28 days for ${money}?")
                    .Replace("{staffs[i].name}", expiredContracts[i].name).Replace("{money}", staffCost.ToString());
                DailyMessage daily = new DailyMessage(
                    staffCost,
                    LocalizationManager.RealtimeTextLocalization("Staff Contract"),
                    message,
                    LocalizationManager.RealtimeTextLocalization("Extend"),
                    LocalizationManager.RealtimeTextLocalization("Terminate"),
                    OnStaffContractResult);
                // The staff member is attached to the message so OnStaffContractResult can find it
                // through curDailyMessage.
                daily.tempStaff = expiredContracts[i];
                dailyMessages.Add(daily);
            }
        }

        /// <summary>
        /// Adds the staff member when it is hired and the current date is at or past hiredDate +
        /// 28; null or unhired staff are ignored.
        /// </summary>
        private void StaffExpiredContracts(List<Staff> list, Staff staff)
        {
            LocalDate curDate = GameData.GetCurrentDate();
            if (staff != null && staff.isHired)
            {
                if (curDate >= staff.hiredDate + 28)
                {
                    list.Add(staff);
                }
            }
        }

        private void CheckEquippedTrinket()
        {
            // Trinkets whose EquippedDate is earlier than today are unequipped, so an equip lasts
            // only for the day it was set.
            IEnumerable<Trinket> trinkets = GameData.GetOwnedTrinkets().Where(trinket => GameData.GetCurrentDate() > trinket.EquippedDate);
            foreach (Trinket trinket in trinkets)
            {
                trinket.UnequipTrinket();
            }
        }

        /// <summary>
        /// Worn-out trinkets are first collected and announced. They are removed after the loop so
        /// the owned collection is not changed while it is being enumerated.
        /// </summary>
        private void CheckTrinketUses()
        {
            List<Trinket> destroyed = new List<Trinket>();
            IEnumerable<Trinket> ownedTrinkets = GameData.GetOwnedTrinkets();
            foreach (Trinket trinket in ownedTrinkets)
            {
                if (trinket.ShouldDestroy())
                {
                    string message = "";
                    // When no text entry exists, the generic word 'Trinket' is used; a null name
                    // becomes empty.
                    if (TrinketTextSO.TryGetText(trinket, out string trinketName, out _, out _, out _))
                        message = LocalizationManager.RealtimeTextLocalization("{Name} is worn out and not usable.").Replace("{Name}", trinketName ?? "");
                    else
                        message = LocalizationManager.RealtimeTextLocalization("{Name} is worn out and not usable.").Replace("{Name}", "Trinket");

                    DailyMessage daily = new DailyMessage("Trinkets", message, false, "Continue", "", null);
                    dailyMessages.Add(daily);
                    destroyed.Add(trinket);
                }
            }
            foreach (Trinket trinket in destroyed)
            {
                GameData.RemoveTrinket(trinket);
            }
        }

        /// <summary>
        /// A first-in-first-out list of the day's alerts. curDailyMessage holds the one on screen,
        /// so the staff contract callback can tell which staff member it concerns.
        /// </summary>
        List<DailyMessage> dailyMessages = new List<DailyMessage>();
        DailyMessage curDailyMessage = null;

        /// <summary>
        /// Shows the first queued message and removes it. Each alert's continue callback calls this
        /// method again, so messages appear one after another. Payment prompts continue through
        /// OnStaffContractResult instead. Once the queue is empty, a daily event, recruitment or
        /// the summary report ends the chain.
        /// </summary>
        private void CheckDailyMessages()
        {
            if (dailyMessages.Count > 0)
            {
                DailyMessage message = dailyMessages[0];
                curDailyMessage = message;
                if (message.isPayment)
                {
                    App.AlertManager.ShowPayment(message.title, message.message,
                        message.cost, message.confirmText, message.declineText, message.onResult, () => { OnDeclinedStaffContract(); });
                }
                else if (message.isMultipleChoice)
                {
                    // Both choices simply move on to the next message; the answer itself is not
                    // used.
                    App.AlertManager.ShowPrompt(message.title, message.message, message.confirmText, message.declineText, CheckDailyMessages, CheckDailyMessages);
                }
                else if (!message.isMultipleChoice)
                {
                    App.AlertManager.ShowAlert(message.title, message.message, message.confirmText, CheckDailyMessages);
                }
                dailyMessages.Remove(message);
            }
            else
            {
                if (!CheckDailyEvents())
                {
                    if (noBoxers)
                    {
                        Scheduler(officeMainLayout.OnSelectBoxerRecruitment, 0.5f);
                    }
                    else
                    {
                        ShowSummaryReport();
                    }
                }
            }

        }

        /// <summary>
        /// Returns true only when a daily event was shown, which means its callback continues the
        /// flow. Story mode and a roster with no boxers never get events.
        /// </summary>
        private bool CheckDailyEvents()
        {
            if(GameData.GetGameMode() == GameMode.StoryMode)
            {
                return false;
            }
            if (noBoxers)
            {
                return false;
            }
            DailyEvent dailyEvent = null;
            if (DailyEventManager.TryGetDailyEvent(out dailyEvent))
            {
                //Trinket Jane or Local Partnership daily event popup
                if (dailyEvent is DailyEvent_TrinketJane || dailyEvent.Identifier == "LocalPartnership")
                {
                    dailyEventUI.Setup(dailyEvent, () => 
                    {
                        CheckTrinkets(true);
                        App.InputManager.StoreLastSelection(officeMainLayout.Selectables[0].gameObject);
                    });
                }
                else
                {
                    // Other events go on to recruitment or the summary report in the same way as
                    // the no-event path of CheckDailyMessages.
                    dailyEventUI.Setup(dailyEvent, () =>
                    {
                        if (noBoxers)
                        {
                            Scheduler(officeMainLayout.OnSelectBoxerRecruitment, 0.5f);
                        }
                        else
                        {
                            ShowSummaryReport();
                            App.InputManager.StoreLastSelection(officeMainLayout.Selectables[0].gameObject);
                        }
                    });
                }
                return true;

            }

            return false;
        }

        /// <summary>
        /// Starts a named daily event on demand, and shows an alert instead when that event's
        /// requirements are not met.
        /// </summary>
        public void PlayDailyEvent(string eventName)
        {
            DailyEvent dailyEvent = null;
            if (DailyEventManager.TryGetDailyEvent(eventName, out dailyEvent))
            {
                Debug.Log("Setting event " + eventName);

                //Trinket Jane or Local Partnership event popup
                if (dailyEvent is DailyEvent_TrinketJane || dailyEvent.Identifier == "LocalPartnership")
                {
                    dailyEventUI.Setup(dailyEvent, () => {
                        CheckTrinkets();
                    });
                }
                else
                {
                    dailyEventUI.Setup(dailyEvent, currentLayout.HighlightSelectable);
                }
            }
            else
            {
                App.AlertManager.ShowAlert("Requirements not met", "Some of the requirements for this event were not completed. Please check the dev panel for info about the event requirements.", "Continue");
            }
        }

        /// <summary>
        /// Handles the player's choice on a staff contract. Extending sets hiredDate to a copy of
        /// today, so the next expiry is 28 days from now. Terminating unhires the staff member and
        /// refreshes the staff portrait. Both alerts continue the daily message queue.
        /// </summary>
        void OnStaffContractResult(bool result)
        {
            if (curDailyMessage == null || curDailyMessage.tempStaff == null)
            {
                return;
            }
            string message = "";
            if (result)
            {
                curDailyMessage.tempStaff.hiredDate = GameData.GetCurrentDate().GetDeepCopy();
                message = LocalizationManager.RealtimeTextLocalization("{curDailyMessage.tempStaff.name}'s contract has been extended for another month.").Replace("{curDailyMessage.tempStaff.name}", curDailyMessage.tempStaff.name);
                App.AlertManager.ShowAlert("Staff Contract", message, "Continue", CheckDailyMessages);
            }
            else
            {
                curDailyMessage.tempStaff.isHired = false;
                message = LocalizationManager.RealtimeTextLocalization("{curDailyMessage.tempStaff.name}'s contract has been terminated.").Replace("{curDailyMessage.tempStaff.name}", curDailyMessage.tempStaff.name);
                App.AlertManager.ShowAlert("Staff Contract", message, "Continue", CheckDailyMessages);
                SetStaffSprite(staffImage, GameData.GetSecretary());
            }
        }

        /// <summary>
        /// Declining the payment counts as terminating the contract.
        /// </summary>
        void OnDeclinedStaffContract()
        {
            OnStaffContractResult(false);
        }

        public void OpenTrinketsUI()
        {
            ChangeLayout(trinketsLayout);
        }

        public void OpenAchievementsUI()
        {
            ChangeLayout(achievementsLayout);
        }

        /// <summary>
        /// Opening records clears the office record flag and then refreshes the stars, which hides
        /// them all.
        /// </summary>
        public void OpenRecordsUI()
        {
            ChangeLayout(recordsLayout);

            GameData.SetOfficeRecordStar(false);

            UpdateRecordStars();
        }

        public void OpenBoxerListUI()
        {
            App.AudioManager.PlaySfx("window pop up");
            ChangeLayout(officeBoxerListUI);
        }

        /// <summary>
        /// OnClosedSummary runs when the player closes the report.
        /// </summary>
        void ShowSummaryReport()
        {
            summaryReportUI.OnCloseSummary = OnClosedSummary;
            summaryReportUI.Show();
        }

        /// <summary>
        /// Career mode shows the next pending tutorial and charges the surprise package if it is
        /// due, then prompts for trinkets and boxers. Other modes fall back to ShowStoryAlert.
        /// Progress is saved in every case.
        /// </summary>
        void OnClosedSummary()
        {
            summaryReportUI.OnCloseSummary = null;
            App.InputManager.ClearSelection();
            PauseGame.BlockPause(false);

            if(GameData.GetGameMode() == GameMode.CareerMode)
            {
                if (!GameData.GetTutorialCompleted(TutorialType.RecruitmentAnother.ToString()))
                {
                    App.TutorialManager.ShowTutorial(TutorialType.RecruitmentAnother, recruitmentButton.gameObject);
                }
                else
                {
                    if (GameData.GetTutorialCompleted(TutorialType.AccessingBooking.ToString()) && !GameData.GetTutorialCompleted(TutorialType.ClockOutThenParticipate.ToString()))
                    {
                        App.TutorialManager.ShowTutorial(TutorialType.ClockOutThenParticipate, recruitmentButton.gameObject);
                    }
                    else
                    {
                        BlockInput = false;
                    }
                }

                try
                {
                    // Item2 marks the package as active and Item1 is its due date. Once today is
                    // past the due date, 50 is debited and the next due date becomes today + 28.
                    if (GameData.SuprisePackageData.Item2)
                    {
                        LocalDate currentDate = GameData.GetCurrentDate();
                        Debug.Log(String.Format("{0} / {1} < {2} / {3}", GameData.SuprisePackageData.Item1.Day, GameData.SuprisePackageData.Item1.Month, GameData.GetCurrentDate().Day, GameData.GetCurrentDate().Month));
                        if (currentDate > GameData.SuprisePackageData.Item1)
                        {

                            App.GameManager.DebitMoney(50);
                                                                     // We can set a 28 days for the next payday
                            GameData.SetSurprisePackage((GameData.GetCurrentDate() + 28), true);
                            Debug.Log(String.Format("Pay time! Next payment is {0} / {1} < {2} / {3}", GameData.SuprisePackageData.Item1.Day, GameData.SuprisePackageData.Item1.Month, GameData.GetCurrentDate().Day, GameData.GetCurrentDate().Month));
                        }
                    }
                }
                catch (Exception)
                {
                    // On that first day of the game there has been a problem setting this payment condition and we prevent an exception
                }



                CheckTrinkets();
                CheckBoxers();
            }
            else
            {
                ShowStoryAlert();
            }
            GameData.Save();
        }

        /// <summary>
        /// A completed prize-fight quest advances the story only when no story-mode fight is on the
        /// calendar, and its flag is cleared either way. Otherwise any of the listed story actions
        /// or met scene conditions advance the story. If neither applies, the main layout gets
        /// focus.
        /// </summary>
        private void PlayNextStorySceneIfPossible()
        {
            if(GameData.GetScenarioData("PrizedFightQuestCompleted") != 0)
            {
                if (!GameData.GetCalendar().Any(cal => cal.fight.isStoryMode))
                {
                    StoryManager.PlayNextScene();
                }
                GameData.SetScenarioData("PrizedFightQuestCompleted", 0);
                return;
            }
            
            if (StoryManager.GetActionIdentifier("Fight_Ended") || StoryManager.GetActionIdentifier("Waiting_Next_Day") || 
                StoryManager.GetActionIdentifier("Coming_Back_From_Fight") || StoryManager.GetActionIdentifier("Block_Office_Input") || 
                StoryManager.CheckNextSceneConditions())
            {
                StoryManager.PlayNextScene();
                return;
            }

            Scheduler(MainLayout.HighlightSelectable, 0.0f);
        }

        #region Dialogue&Audio

        /// <summary>
        /// Stores the current selection and blocks input, then plays a random dialogue of the given
        /// kind for the boxer. Random.Range with integers excludes the upper bound, so every index
        /// is valid. For an unknown kind, the previous currentScene is reused.
        /// </summary>
        private void PlayBoxerDialogue(Boxer boxer, string dialogueKind)
        {
            App.InputManager.StoreCurrentSelection();
            BlockInput = true;
            storyDialogueUI.gameObject.SetActive(true);

            if (dialogueKind.Equals("No Fights"))
            {
                currentScene = noFightsDialogues[UnityEngine.Random.Range(0, noFightsDialogues.Length)];
            }
            else if (dialogueKind.Equals("Championship Won"))
            {
                currentScene = championshipWonDialogues[UnityEngine.Random.Range(0, championshipWonDialogues.Length)];
            }

            if (currentScene.Ambiance != null)
            {
                App.AudioManager.PlayAmbiance(currentScene.Ambiance, 2.0f, 0);
            }

            storyDialogueUI.SetPortraits(boxer);

            // Setting the last fight date to today restarts the 21-day gap checked by CheckBoxers,
            // so the no-fights dialogue cannot repeat every day.
            boxer.SetLastFightDate(GameData.GetCurrentDate());
            storyDialogueUI.PlayDialogue(currentScene, FinishedScene);
        }

        /// <summary>
        /// Undoes what PlayBoxerDialogue set up: it unblocks input, restores the stored selection
        /// and hides the dialogue UI.
        /// </summary>
        private void FinishedScene()
        {
            BlockInput = false;
            App.InputManager.ReselectLastInput();
            storyDialogueUI.gameObject.SetActive(false);
        }

        /// <summary>
        /// Only the alpha changes; the CanvasGroup's interactable and raycast settings stay as they
        /// are.
        /// </summary>
        public void HideMainLayout()
        {
            layouts[0].GetComponent<CanvasGroup>().alpha = 0;
        }

        public void ShowMainLayout()
        {
            layouts[0].GetComponent<CanvasGroup>().alpha = 1;
        }
        #endregion

        #region For tutorial button assignment
        public GameObject AssignedHighlightButton;
        /// <summary>
        /// The assigned button is used for one call only. The field is cleared right after the
        /// delayed selection is scheduled, and later calls fall back to the main layout's
        /// highlight.
        /// </summary>
        public void HighlightAButtonInMenu()
        {
            if (AssignedHighlightButton != null)
            {
                Scheduler(()=> 
                {
                    App.InputManager.StoreSelection(AssignedHighlightButton);
                }, 0.1f);

                AssignedHighlightButton = null;
            }
            else
            {
                Scheduler(officeMainLayout.HighlightSelectable, 0.1f);
            }
        }
        #endregion

        public bool isCurrentlyClockingOut;
        private bool isStartingDay;
    }
}
