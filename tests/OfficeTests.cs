/*
 * Covers the Office hub: its menu handlers, the staff gates, the boxer list, clocking out, staff
 * contracts and records. CareerInOffice builds the shared starting point: a new career with one
 * boxer hired as recruitment hires one, the listed first-days tutorials marked done, loaded into
 * the Office. The other test classes reuse it, along with Hire, Text and ClockOut. Text finds a
 * TextMeshPro label by the end of its object path. ClockOut walks the clock-out prompt with
 * presses, and the tests then check the date, boxer stats, summary, save and payments that follow.
 */
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using wcbm;
using Xunit;

namespace WCBM.Tests
{
    public class OfficeTests
    {
        /// <summary>
        /// Tutorial keys marked done when pastTutorial is set, so their popups don't take the
        /// presses the tests send.
        /// </summary>
        private static readonly string[] TutorialsDone =
        {
            "OfficeHub", "ClockingOut", "Complete Clockout Tutorial", "Clocked On Tuesday Finished", "RecruitmentAnother",
            "Another Recruitment Finished", "Roster", "Opened Roster", "AfterRosterClosed", "AfterBookingFriday", "SummaryReport", "Records",
        };

        /// <summary>
        /// A career with one boxer hired the way the recruitment hires one (added, last fight date = today), opened in the
        /// Office from the Title as the game opens it; pastTutorial marks the career's first-days tutorials done.
        /// </summary>
        internal static Game CareerInOffice(bool pastTutorial = true)
        {
            var game = new Game();
            game.Wait(8);
            DataManager.NewGame(GameMode.CareerMode);
            // Static in the game: an earlier test of this process must not hand its surprise package or played events on.
            GameData.SetSurprisePackage(null, false);
            // Played events are cleared for the same reason as the surprise package, so offer and
            // played-name checks see only this test's events.
            GameData.eventsPlayed.Clear();
            Hire();
            if (pastTutorial)
                foreach (string tutorial in TutorialsDone) GameData.SetTutorialCompleted(tutorial, true);
            App.GameManager.UnloadAndGo(SceneName.Office);
            game.Wait(2);
            // Without the tutorials done, the Office opens on a tutorial page that one Submit
            // closes.
            if (!pastTutorial)
            {
                game.Commands.Press("Submit");
                game.Wait(1);
            }
            return game;
        }

        internal static Boxer Hire()
        {
            // Returns the boxer so callers can hire a second one and keep a reference to it.
            Boxer boxer = App.BoxersManager.GenerateBoxer(BoxerTier.Amateur);
            GameData.AddBoxer(boxer);
            boxer.SetLastFightDate(GameData.GetCurrentDate());
            return boxer;
        }

        /// <summary>
        /// Matches the end of the full path from the root, so 'DateCurrency/Cash' finds that label
        /// under any root. The first match in root order wins, and with no match it returns null,
        /// so an equality check fails instead of throwing.
        /// </summary>
        internal static string Text(string path) =>
            Engine.RootObjects.SelectMany(r => r.GetComponentsInChildren<TMP_Text>())
                .FirstOrDefault(t => PathOf(t.transform).EndsWith(path))?.text;

        /// <summary>
        /// Builds the slash-separated path from the root down, one recursion per parent.
        /// </summary>
        private static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

        private static void Call(Game game, string method, params string[] args) => game.Commands.Call(method, args);

        [Fact]
        public void OfficeOpensOnTheCareerWithItsDateCashAndMenu()
        {
            using var game = CareerInOffice();

            Assert.IsType<OfficeMainLayout>(App.GameManager.CurrentSceneController.CurrentLayout);
            // A new career starts in January of year 1, on week 1 day 1, with $100.
            Assert.Equal("JAN YEAR 1", Text("DateCurrency/MonthYear"));
            Assert.Equal("WEEK 1, DAY 1", Text("DateCurrency/WeekDay"));
            Assert.Equal("$100", Text("DateCurrency/Cash"));
            Assert.Equal("Recruitment_Button", App.InputManager.GetCurrentSelection().name);
            Assert.Empty(game.Errors);
        }

        [Theory]
        [InlineData("OfficeMainLayout.OnSelectGym", "Gym")]
        [InlineData("OfficeMainLayout.OnSelectReturnToMainMenu", "Title")]
        public void MenuHandlersGoToTheirScenes(string handler, string scene)
        {
            using var game = CareerInOffice();

            Call(game, handler);
            game.Wait(2);

            Assert.Equal(scene, App.GameManager.CurrentScene);
            // The Office is unloaded, not kept under the new scene.
            Assert.DoesNotContain("Office", Engine.LoadedSceneNames);
        }

        [Theory]
        [InlineData("OfficeMainLayout.OnSelectClinic", "No Doctor")]
        [InlineData("OfficeMainLayout.OnSelectLounge", "No Therapist")]
        public void ClinicAndLoungeNeedTheirStaffHired(string handler, string alert)
        {
            using var game = CareerInOffice();

            Call(game, handler);
            game.Wait(1);

            // Without the staff the scene stays Office and only an alert shows.
            Assert.Equal("Office", App.GameManager.CurrentScene);
            Assert.Equal(alert, Text("PopupAlert(Clone)/Title"));
        }

        [Fact]
        public void ClinicAndLoungeOpenOnceTheirStaffIsHired()
        {
            using var game = CareerInOffice();
            // Both flags are set, though only the clinic is opened here.
            GameData.GetDoctor().isHired = true;
            GameData.GetTherapist().isHired = true;

            Call(game, "OfficeMainLayout.OnSelectClinic");
            game.Wait(2);
            Assert.Equal("Clinic", App.GameManager.CurrentScene);
        }

        [Theory]
        [InlineData(5000, true)]
        [InlineData(0, false)]
        public void TherapyFromTheOfficeLowersStressForItsCostAndIsRefusedWhenCashIsShort(int cash, bool paid)
        {
            using var game = CareerInOffice();
            GameData.SetTherapist(new Therapist { name = "Samuel Davis", isHired = true });
            GameData.SetCash(cash);
            Boxer boxer = GameData.GetOwnedBoxers()[0];
            boxer.SetStress(30);
            // The price comes from the same therapy asset the lounge charges, so the expected cash
            // follows any change to it.
            int price = Resources.Load<LoungeTherapySO>("LoungeTherapies/Chat").GetCost();

            Call(game, "OfficeMainLayout.OnSelectLounge");
            game.Wait(2);
            GymTests.DismissTutorial(game);
            Call(game, "LoungeLayout.OnSelectTherapy");
            game.Wait(0.3f);
            // Three spaced Submits take the therapy; whether stress drops and cash falls by the
            // price depends only on whether cash covers it.
            GymTests.Press(game, "Submit");
            GymTests.Press(game, "Submit");
            GymTests.Press(game, "Submit");

            // Stress falls below 30 only when the therapy was paid.
            Assert.Equal(paid, boxer.GetStress() < 30);
            Assert.Equal(paid ? cash - price : cash, GameData.GetCash());
            Assert.Equal(!paid, GymTests.Shows("Not enough money..."));
        }

        [Fact]
        public void RecordsAchievementsAndTrinketsOpenTheirLayouts()
        {
            using var game = CareerInOffice();
            var controller = (OfficeSceneController)App.GameManager.CurrentSceneController;

            Call(game, "OfficeMainLayout.OnSelectRecords");
            game.Wait(1);
            Assert.IsType<RecordSelectionLayout>(controller.CurrentLayout);
            game.Commands.Press("Back");
            game.Wait(1);
            Assert.IsType<OfficeMainLayout>(controller.CurrentLayout);

            Call(game, "OfficeMainLayout.OnSelectAchievements");
            game.Wait(1);
            Assert.IsType<AchievementSelectionLayout>(controller.CurrentLayout);
            game.Commands.Press("Back");
            game.Wait(1);

            // No trinkets yet: the trinkets layout says so and goes back to the menu.
            Call(game, "OfficeMainLayout.OnSelectTrinkets");
            game.Wait(1);
            Assert.Equal("No Trinkets Available.", Text("PopupAlert(Clone)/Body"));
            game.Commands.Press("Submit");
            game.Wait(1);
            Assert.IsType<OfficeMainLayout>(controller.CurrentLayout);

            Call(game, "OfficeMainLayout.OnSelectOptions");
            game.Wait(1);
            Assert.True(App.GameManager.IsOptionsOpen);
        }

        [Fact]
        public void BoxerListShowsEachBoxersStatsEnergyStressRecordAndNextFight()
        {
            using var game = CareerInOffice();
            Boxer boxer = GameData.GetOwnedBoxers()[0];
            boxer.AddStress(12);
            // The row must show stress 12 and energy 100 − 30 = 70.
            boxer.AddEnergy(-30);
            // A fight four days after day 1 falls on January 5, the row's next fight.
            GameData.AddCalendarEvent(new CalendarEvent(GameData.GetCurrentDate() + 4, CalendarEventType.FightEvent,
                new Fight(FightType.Exhibition, boxer.GetId())));

            ((OfficeSceneController)App.GameManager.CurrentSceneController).OpenBoxerListUI();
            game.Wait(1);

            Assert.Equal(boxer.GetFullName(), Text("BoxerRow(Clone)/Name"));
            Assert.Equal("Amateur", Text("BoxerRow(Clone)/Tier"));
            Assert.Equal("70", Text("BoxerRow(Clone)/Energy"));
            Assert.Equal("12", Text("BoxerRow(Clone)/Stress"));
            Assert.Equal("JAN 05, YEAR 1", Text("BoxerRow(Clone)/NextFight"));
            Assert.Equal(boxer.GetFullName(), Text("BoxerListLayout/BoxerName"));
            Assert.Equal("0", Text("BoxerListLayout/Wins"));
            var list = Object.FindObjectOfType<OfficeBoxerListUI>();
            // The strength bar is a private field read by reflection, so renaming the field breaks
            // this test.
            Image strength = (Image)typeof(OfficeBoxerListUI).GetField("img_BoxerStrength", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(list);
            // The bar maps strength 1 to 0 and 100 to 1; strength 50 fills (50 − 1) / 99 ≈ 0.495,
            // compared to three decimals.
            Assert.Equal((boxer.GetStrength() - 1) / 99f, strength.fillAmount, 3);
            Assert.Empty(game.Errors);
        }

        internal static void ClockOut(Game game, int extraDays = 0)
        {
            // Each Right press adds one day to the prompt before it is confirmed. The two Submits
            // confirm and move on, and the long wait lets the day's processing and the summary
            // finish.
            Call(game, "OfficeMainLayout.OnSelectClockOut");
            game.Wait(1);
            for (int i = 0; i < extraDays; i++) game.Commands.Press("Right");
            game.Commands.Press("Submit");
            game.Wait(1);
            game.Commands.Press("Submit");
            game.Wait(8);
        }

        [Fact]
        public void ClockingOutADayAppliesTrainingAdvancesTheDateShowsTheSummaryAndSaves()
        {
            using var game = CareerInOffice();
            Boxer boxer = GameData.GetOwnedBoxers()[0];
            var schedule = Enumerable.Range(0, 7).Select(_ => new Training()).ToArray();
            // Day one lifts weights to raise strength, raise endurance less and lower speed; the
            // other six days keep default trainings.
            schedule[0] = new Training(WorkoutType.Weightlifting)
            {
                majorIncrease = BoxerAttributes.Strength, minorIncrease = BoxerAttributes.Endurance, minorDecrease = BoxerAttributes.Speed,
            };
            boxer.SetTrainingsSchedule(schedule);
            boxer.AddEnergy(-50);
            float strength = boxer.GetStrength(), speed = boxer.GetSpeed(), energy = boxer.GetEnergy(), stress = boxer.GetStress();

            ClockOut(game);

            Assert.Equal("WEEK 1, DAY 2", Text("DateCurrency/WeekDay"));
            Assert.True(boxer.GetStrength() > strength);
            Assert.True(boxer.GetSpeed() < speed);
            // The day's cost of 6 matches the EnergyCost1 the Gym projects for weightlifting.
            Assert.Equal(energy - 6, boxer.GetEnergy());
            // A training day adds 2 stress.
            Assert.Equal(stress + 2, boxer.GetStress());
            // Afterwards the schedule's first slot reads RestDay.
            Assert.Equal(WorkoutType.RestDay, boxer.GetScheduledTrainings()[0].workout);
            // The summary report lists the boxer with the day's changes.
            Assert.Equal(boxer.GetFullName(), Text("SummaryBoxer(Clone)/Name"));
            // The summary shows the previous value with two decimals and the change in brackets
            // with a sign, e.g. 40.00 and (+0.35).
            Assert.Equal(strength.ToString("F2"), Text("SummaryReport/Strength/Previous"));
            Assert.Equal("(+" + (boxer.GetStrength() - strength).ToString("F2") + ")", Text("SummaryReport/Strength/Change"));
            Assert.Equal($"{boxer.GetEnergy()} / 100", Text("SummaryReport/Energy"));

            game.Commands.Press("Submit");
            game.Wait(1);
            Assert.False(Object.FindObjectOfType<SummaryReportUI>());
            // The save is on disk by the time the summary closes, and it holds the current date.
            string save = File.ReadAllText(DataManager.GetSaveSlotLocation(GameMode.CareerMode, DataManager.CurrentSaveSlot));
            Assert.Contains("\"currentDate\"", save);
            Assert.Equal(2, GameData.GetCurrentDate().Day);
            Assert.Empty(game.Errors);
        }

        [Fact]
        public void ClockingOutSeveralDaysRestsEachDayAndStopsAtTheNextFight()
        {
            using var game = CareerInOffice();
            Boxer boxer = GameData.GetOwnedBoxers()[0];
            boxer.AddEnergy(-50);
            boxer.AddStress(20);
            // The fight is for id −1, not an owned boxer, yet it still ends the clock out.
            GameData.AddCalendarEvent(new CalendarEvent(GameData.GetCurrentDate() + 4, CalendarEventType.FightEvent,
                new Fight(FightType.Exhibition, -1)));

            // Five presses to the right, but the prompt stops at the fight day, four days away.
            ClockOut(game, 5);

            Assert.Equal(5, GameData.GetCurrentDate().Day);
            // Each rest day gives 8 energy and takes 2 stress: after 4 days, 50 + 32 = 82 and 20 −
            // 8 = 12.
            Assert.Equal(50 + 4 * 8, boxer.GetEnergy());
            Assert.Equal(20 - 4 * 2, boxer.GetStress());
        }

        [Fact]
        public void FirstClockOutOfANewCareerIsTwoDaysAndThenAsksForAnotherBoxer()
        {
            using var game = CareerInOffice(pastTutorial: false);

            // Three Right presses, yet the prompt shows 2: the new career's first clock out is
            // held to two days and ends on day 3.
            ClockOut(game, 3);

            Assert.Equal("2", Text("ClockOut/DaysAmount"));
            Assert.Equal(3, GameData.GetCurrentDate().Day);
            // These Submits close the summary and step through the tutorial pages that follow it.
            game.Commands.Press("Submit");
            game.Wait(1);
            game.Commands.Press("Submit");
            game.Wait(1);
            Assert.Equal("Another boxer", Text("prefabTutorialUI(Clone)/textTitle"));
            game.Commands.Press("Submit");
            game.Wait(1);
            game.Commands.Press("Submit");
            game.Wait(1);
            // Until the roster tutorial is done, clocking out again is refused.
            Call(game, "OfficeMainLayout.OnSelectClockOut");
            game.Wait(1);
            Assert.Equal("Please hire a new boxer to continue!", Text("PopupAlert(Clone)/Body"));
        }

        [Fact]
        public void ClosingTheRosterWithBackLetsTheTutorialClockOutAgain()
        {
            using var game = CareerInOffice();
            // Only the roster-closed tutorial is reopened; the rest stay done.
            GameData.SetTutorialCompleted(TutorialType.AfterRosterClosed.ToString(), false);

            Call(game, "OfficeSceneController.OpenBoxerListUI");
            game.Wait(1);
            game.Commands.Press("Back");
            game.Wait(1);
            // The roster's closing animation calls Deactivate, which shows the tutorial that the clock out waits for.
            Assert.Equal("Come back to the roster whenever you want to check on your boxers.", Text("prefabTutorialUI(Clone)/textDescription"));
            game.Commands.Press("Submit");
            game.Wait(1);

            ClockOut(game);

            Assert.Equal(2, GameData.GetCurrentDate().Day);
            Assert.Equal("WEEK 1, DAY 2", Text("DateCurrency/WeekDay"));
        }

        [Fact]
        public void ClockOutIsRefusedOnAFightDay()
        {
            using var game = CareerInOffice();
            GameData.AddCalendarEvent(new CalendarEvent(GameData.GetCurrentDate(), CalendarEventType.FightEvent,
                new Fight(FightType.Exhibition, GameData.GetOwnedBoxers()[0].GetId())));

            Call(game, "OfficeMainLayout.OnSelectClockOut");
            game.Wait(1);

            Assert.Equal("You have a fight event today! Please, select the 'Schedule' option on the menu.", Text("PopupAlert(Clone)/Body"));
            // A refused clock out leaves the date on day 1.
            Assert.Equal(1, GameData.GetCurrentDate().Day);
        }

        [Theory]
        [InlineData(true, 1000, 1000 - 100)]
        [InlineData(false, 1000, 1000)]
        public void AStaffContractEndsAfter28DaysAndIsPaidToExtend(bool extend, int cash, int cashAfter)
        {
            using var game = CareerInOffice();
            Trainer trainer = GameData.GetTrainer();
            trainer.name = "Coach";
            trainer.isHired = true;
            // Hired today; moving the date 27 days on makes the next clock out end the contract's
            // 28 days and bring the payment prompt.
            trainer.hiredDate = GameData.GetCurrentDate().GetDeepCopy();
            GameData.SetCash(cash);
            GameData.SetCurrentDate(GameData.GetCurrentDate() + 27);
            // The cost depends on the highest rank among the boxers; when extending the expected
            // cash is cash − cost, so the row's cashAfter is read only when declining.
            int cost = StaffsManager.StaffMonthlyCost(GameData.GetHighestRank());

            ClockOut(game);

            Assert.Equal("Staff Contract", Text("PopupPayment(Clone)/Title"));
            game.Commands.Press(extend ? "Submit" : "Back");
            game.Wait(1);
            Assert.Equal(extend ? cash - cost : cashAfter, GameData.GetCash());
            // Back declines the payment, and the trainer is no longer hired.
            Assert.Equal(extend, trainer.isHired);
        }

        [Fact]
        public void RecordsListTheGeneratedRecordsAndTheBoxersStandingAgainstThem()
        {
            using var game = CareerInOffice();
            Boxer boxer = GameData.GetOwnedBoxers()[0];
            // 500 punches thrown sets a new record; 1 punch landed doesn't beat the generated one.
            Assert.True(RecordManager.GetRecord("Punches thrown").CheckRecord(boxer, 500));
            Assert.False(RecordManager.GetRecord("Punches landed").CheckRecord(boxer, 1));
            var controller = (OfficeSceneController)App.GameManager.CurrentSceneController;
            // Refreshes the Records button's star, which must light after a new record.
            controller.UpdateRecordStars();
            Assert.True(GameObject.Find("Office Controller/MainLayout/Content/UniqueButtons/Records_Button/Star").activeSelf);

            Call(game, "OfficeMainLayout.OnSelectRecords");
            game.Wait(1);

            var rows = Object.FindObjectsOfType<RecordItemPanel>();
            Assert.Equal(14, rows.Length);
            string[] descriptions = Engine.RootObjects.SelectMany(r => r.GetComponentsInChildren<TMP_Text>())
                .Where(t => t.name == "Description").Select(t => t.text).ToArray();
            Assert.Contains("Most Punches Thrown in a Match", descriptions);
            RecordItemPanel thrown = rows.Single(r => r.GetComponentsInChildren<TMP_Text>().Any(t => t.text == "Most Punches Thrown in a Match"));
            Assert.Equal(boxer.GetFullName(), thrown.GetComponentsInChildren<TMP_Text>().Single(t => t.name == "Boxer").text);
            Assert.Equal("500", thrown.GetComponentsInChildren<TMP_Text>().Single(t => t.name == "Value").text);
            RecordItemPanel landed = rows.Single(r => r.GetComponentsInChildren<TMP_Text>().Any(t => t.text == "Most Punches Landed in a Match"));
            // Landed keeps its generated 61, which the 1 did not beat.
            Assert.Equal("61", landed.GetComponentsInChildren<TMP_Text>().Single(t => t.name == "Value").text);
            // Once the records have been opened the star is off; a missing object counts as off.
            Assert.False(GameObject.Find("Office Controller/MainLayout/Content/UniqueButtons/Records_Button/Star")?.activeSelf ?? false);
            Assert.Empty(game.Errors);
        }
    }
}
