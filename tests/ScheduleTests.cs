/*
 * Exercises the Schedule scene: the calendar's events, booking daily fights and tournaments, who
 * may be booked, paid advertisements, and changing the chosen boxer. CareerInSchedule builds a
 * fresh career with generated boxers and opens the scene. Tests then move the calendar cursor with
 * presses, where Down reaches day 8 and each Right moves one day, as the inline comments trace.
 * Booking layouts are driven through reflected calls on FightBookingLayout and ChangeBoxerLayout.
 * Results are read back from GameData's calendar and the boxers' schedules.
 */
using System.Linq;
using Example;
using UnityEngine;
using wcbm;
using Xunit;

namespace WCBM.Tests
{
    public class ScheduleTests
    {
        /// <summary>
        /// Marking these tutorials completed keeps their popups from interrupting the key sequences
        /// when pastBookingTutorial is set.
        /// </summary>
        private static readonly string[] BookingTutorials =
        {
            "Booked on Friday", "Booked on Friday 2", "Booked on Friday 3",
            TutorialType.BookingFights.ToString(), TutorialType.FightType.ToString(), TutorialType.AccessingBooking.ToString()
        };

        /// <summary>A new career with hired boxers, opened in the Schedule the way the Office opens it.</summary>
        private static Game CareerInSchedule(BoxerTier tier = BoxerTier.Amateur, int boxers = 1, bool pastBookingTutorial = false, int cash = 0)
        {
            var game = new Game();
            game.Wait(8);
            DataManager.NewGame(GameMode.CareerMode);
            // All boxers are generated at the same tier, which the tier-gating tests rely on.
            for (int i = 0; i < boxers; i++)
                GameData.AddBoxer(App.BoxersManager.GenerateBoxer(tier));
            if (pastBookingTutorial)
                foreach (string tutorial in BookingTutorials)
                    GameData.SetTutorialCompleted(tutorial, true);
            // CreditMoney adds to the career's starting cash. In the advertisement test, 0 leaves
            // too little for the $150 advert.
            App.GameManager.CreditMoney(cash);
            App.GameManager.UnloadAndGo(SceneName.Schedule);
            game.Wait(2);
            return game;
        }

        private static ScheduleSceneController Schedule => (ScheduleSceneController)App.GameManager.CurrentSceneController;

        /// <summary>
        /// Each key is followed by a 0.5 second wait so the layout settles.
        /// </summary>
        private static void Press(Game game, params string[] keys)
        {
            foreach (string key in keys)
            {
                game.Commands.Press(key);
                game.Wait(0.5f);
            }
        }

        /// <summary>In the booking: opens the boxer list and picks the entry at that place (0 is "No Boxer").</summary>
        private static void PickBoxer(Game game, int index)
        {
            // Submit opens the list and two Ups move to its top, "No Boxer". Each Down then moves
            // one entry, so index 1 is the first listed boxer.
            Press(game, "Submit", "Up", "Up");
            for (int i = 0; i < index; i++) Press(game, "Down");
            Press(game, "Submit");
        }

        /// <summary>From the calendar's selected day (Secondary: another boxer that day): a daily fight of that type, the boxer at that place of the list, confirmed.</summary>
        private static void BookDailyFight(Game game, string onSelectType, int boxerIndex, string key = "Submit")
        {
            // Submit books the selected day's first fight, and Secondary books an additional boxer
            // on that day. The fight type is chosen by the reflected call named in onSelectType,
            // and the final Submit confirms the booking.
            Press(game, key);
            game.Commands.Call("FightBookingLayout." + onSelectType, new string[0]);
            game.Wait(0.5f);
            PickBoxer(game, boxerIndex);
            game.Commands.Call("ChangeBoxerLayout.OnFinalizeBooking", new string[0]);
            game.Wait(0.5f);
            Press(game, "Submit");
            game.Wait(1);
        }

        /// <summary>
        /// Matches on the day of the month only, so it works while the tests stay in the opening
        /// month.
        /// </summary>
        private static CalendarEvent[] FightsOn(int day) =>
            GameData.GetCalendar().Where(cal => cal.calendarEvent == CalendarEventType.FightEvent && cal.date.Day == day).ToArray();

        [Fact]
        public void CalendarShowsTheMonthsFightsAndTheSelectedDaysInfo()
        {
            using var game = CareerInSchedule();
            Press(game, "Submit"); // closes the booking tutorial

            FightEvent?[] events = Schedule.FightEvents.ToArray();
            // The named tournament on day 10 and the challenger tournaments on days 13 and 27 must
            // appear among the month's events.
            Assert.Contains(events, e => e.Value.day == 10 && e.Value.fightType == FightType.NamedTournament);
            Assert.Contains(events, e => e.Value.day == 13 && e.Value.fightType == FightType.ChallengerTournament);
            Assert.Contains(events, e => e.Value.day == 27 && e.Value.fightType == FightType.ChallengerTournament);

            // Down, Right, Right reaches day 10, whose info panel is then read from the screen
            // dump.
            Press(game, "Down", "Right", "Right");
            string screen = Commands.Show();
            Assert.Contains("MainLayout/fightNameText: Rookie Cup", screen);
            Assert.Contains("MainLayout/fightTypeText: Sponsored", screen);
            Assert.Contains("MainLayout/fightTierText: Amateur~Bronze", screen);
            Assert.Contains("MainLayout/fightPrerequisiteText: None", screen);

            Press(game, "Right", "Right", "Right");
            Assert.Contains("MainLayout/fightNameText: Challenger Tournament", Commands.Show());
            Assert.Empty(game.Errors);
        }

        [Theory]
        [InlineData(BoxerTier.Amateur, false)]
        [InlineData(BoxerTier.Novice, true)]
        public void NamedTournamentsOpenOnlyToBoxersNearTheirTier(BoxerTier tier, bool goldenGlovesShown)
        {
            // An Amateur roster must not see the day 20 named tournament, while a Novice roster
            // must.
            using var game = CareerInSchedule(tier);

            Assert.Equal(goldenGlovesShown, Schedule.FightEvents.Any(e => e.Value.day == 20 && e.Value.fightType == FightType.NamedTournament));
        }

        [Fact]
        public void BookingTheTutorialFridayFightPutsItOnTheCalendarThenBackToTheOffice()
        {
            using var game = CareerInSchedule();
            Boxer boxer = GameData.GetOwnedBoxers()[0];
            Press(game, "Submit"); // closes the booking tutorial

            // Four Rights and Submit select a day that shows the "Booking Tutorial" notice. Submit
            // and Right then move to the Friday that the first booking must use.
            Press(game, "Right", "Right", "Right", "Right");
            Press(game, "Submit");
            Assert.Contains("Booking Tutorial", Commands.Show()); // the first booking must be on this week's Friday
            Press(game, "Submit", "Right");

            Press(game, "Submit", "Submit"); // opens the booking and closes the fight types tutorial
            game.Commands.Call("FightBookingLayout.OnSelectExhibition", new string[0]);
            game.Wait(0.5f);
            Press(game, "Submit", "Submit", "Down", "Submit"); // closes the booking tutorial, picks the boxer
            Assert.Contains("ChangeBoxerLayout/boxerName: " + boxer.GetFullName(), Commands.Show());
            game.Commands.Call("ChangeBoxerLayout.OnFinalizeBooking", new string[0]);
            game.Wait(0.5f);
            Press(game, "Submit");

            // The exhibition lands on day 6 with this boxer.
            CalendarEvent booked = Assert.Single(FightsOn(6));
            Assert.Equal(FightType.Exhibition, booked.fight.fightType);
            Assert.Equal(boxer.GetId(), booked.fight.scheduledBoxerId);
            Assert.True(boxer.IsScheduledForFight(new LocalDate(6, 1, 1)));
            // Scheduled trainings are zero-based, so day 6 is entry 5, which becomes FightDay.
            Assert.Equal(WorkoutType.FightDay, boxer.GetScheduledTrainings()[5].workout);
            Assert.IsType<ScheduleMainLayout>(Schedule.CurrentLayout);

            // Back from the main schedule layout returns to the Office.
            Press(game, "Back");
            game.Wait(2);
            Assert.Contains("Office", Engine.LoadedSceneNames);
            Assert.Empty(game.Errors);
        }

        [Fact]
        public void ABoxerFightsOnceADayAndAnotherBoxerCanBeBookedOnTheSameDay()
        {
            using var game = CareerInSchedule(boxers: 2, pastBookingTutorial: true);
            OwnedBoxers(out Boxer first, out Boxer second);

            Press(game, "Down", "Right", "Right"); // day 10, the Rookie Cup
            Press(game, "Submit", "Submit");
            // The list holds three items: "No Boxer" plus the two boxers.
            Assert.Equal(3, Schedule.boxerSelectionLayout.GetComponentsInChildren<BoxerPanelItem>().Length);
            Press(game, "Down", "Submit");
            game.Commands.Call("ChangeBoxerLayout.OnFinalizeBooking", new string[0]);
            game.Wait(0.5f);
            Press(game, "Submit");

            Press(game, "Secondary", "Submit"); // book another boxer on the same day
            BoxerPanelItem[] items = Schedule.boxerSelectionLayout.GetComponentsInChildren<BoxerPanelItem>();
            // After the first boxer is booked that day, only "No Boxer" and the second boxer
            // remain.
            Assert.Equal(new[] { null, second }, items.Select(i => i.Boxer));
            Press(game, "Down", "Submit");
            game.Commands.Call("ChangeBoxerLayout.OnFinalizeBooking", new string[0]);
            game.Wait(0.5f);
            Press(game, "Submit");

            // Ids are ordered before comparing, since the calendar order of the two bookings is
            // not asserted.
            Assert.Equal(new[] { first.GetId(), second.GetId() }, FightsOn(10).Select(cal => cal.fight.scheduledBoxerId).OrderBy(id => id));
            Assert.All(FightsOn(10), cal => Assert.Equal(FightType.NamedTournament, cal.fight.fightType));
            // With both boxers booked, Secondary does nothing and the main layout stays.
            Press(game, "Secondary"); // nobody is left to book: the button is gone
            Assert.IsType<ScheduleMainLayout>(Schedule.CurrentLayout);
            Assert.Empty(game.Errors);
        }

        /// <summary>
        /// Returns the owned boxers in the order they were added.
        /// </summary>
        private static void OwnedBoxers(out Boxer first, out Boxer second)
        {
            first = GameData.GetOwnedBoxers()[0];
            second = GameData.GetOwnedBoxers()[1];
        }

        [Fact]
        public void ABoxerAboveTheChallengerTiersCannotBeBookedForIt()
        {
            // A Gold boxer is outside the challenger tournament's tiers, so day 13 offers nobody.
            using var game = CareerInSchedule(BoxerTier.Gold, pastBookingTutorial: true);

            Press(game, "Down", "Right", "Right", "Right", "Right", "Right"); // day 13, a Challenger Tournament
            Press(game, "Submit", "Submit");
            Assert.Contains("There's no boxers available for this date.", Commands.Show());
            Press(game, "Submit");
            game.Wait(1);
            Assert.Empty(FightsOn(13));
            Assert.Empty(game.Errors);
        }

        /// <summary>
        /// The cases are: 500 extra cash pays the $150 advert, and 0 extra cannot pay.
        /// </summary>
        [Theory]
        [InlineData(500, true)]
        [InlineData(0, false)]
        public void AnAdvertisementIsPaidForAndMarksTheFightAdvertised(int extraCash, bool paid)
        {
            using var game = CareerInSchedule(pastBookingTutorial: true, cash: extraCash);
            Press(game, "Down"); // day 8
            BookDailyFight(game, "OnSelectLocalMatch", 1);
            // Cash is captured after the booking, so only the advert's cost is measured.
            int cashBefore = GameData.GetCash();

            // Submit on a booked day opens the advertisement layout for its fight.
            Press(game, "Submit");
            Assert.IsType<FightAdvertisementLayout>(Schedule.CurrentLayout);
            Assert.Contains("textCost: $150", Commands.Show());
            Press(game, "Submit", "Submit"); // asks for the payment, confirms
            game.Wait(1);

            CalendarEvent fight = Assert.Single(FightsOn(8));
            Assert.Equal(paid, fight.fight.isAdvertised);
            Assert.Equal(paid ? cashBefore - 150 : cashBefore, GameData.GetCash());
            if (paid)
            {
                // A paid advert sets reputationGain to 1 and leaves the fight's type unchanged.
                Assert.Equal(1, fight.fight.reputationGain);
                Assert.Equal(FightType.LocalMatch, fight.fight.fightType);
                Assert.IsType<ScheduleMainLayout>(Schedule.CurrentLayout);
            }
            else
            {
                Assert.Contains("Not enough money...", Commands.Show());
            }
            Assert.Empty(game.Errors);
        }

        [Fact]
        public void AnAdvertisementKeepsTheTypeOfTheFightItAdvertises()
        {
            using var game = CareerInSchedule(boxers: 2, pastBookingTutorial: true, cash: 500);
            OwnedBoxers(out Boxer first, out Boxer second);
            Press(game, "Down"); // day 8: an exhibition, then a local match for the other boxer (the day's first event)
            BookDailyFight(game, "OnSelectExhibition", 1);
            BookDailyFight(game, "OnSelectLocalMatch", 1, "Secondary");

            Press(game, "Submit", "Down", "Submit", "Submit"); // the day's adverts: the second one, the exhibition's, paid
            game.Wait(1);

            // The first boxer's fight, the exhibition, is the one advertised, and it stays an
            // exhibition.
            CalendarEvent exhibition = Assert.Single(FightsOn(8), cal => cal.fight.scheduledBoxerId == first.GetId());
            Assert.True(exhibition.fight.isAdvertised);
            Assert.Equal(FightType.Exhibition, exhibition.fight.fightType);
            Assert.Empty(game.Errors);
        }

        [Fact]
        public void TheBoxerChosenForABookingCanBeChangedOrCleared()
        {
            using var game = CareerInSchedule(boxers: 2, pastBookingTutorial: true);
            OwnedBoxers(out Boxer first, out Boxer second);
            Press(game, "Down"); // day 8

            Press(game, "Submit");
            game.Commands.Call("FightBookingLayout.OnSelectExhibition", new string[0]);
            game.Wait(0.5f);
            PickBoxer(game, 1);
            // Picking again replaces the selection, and the finalized booking uses the last boxer
            // picked.
            Assert.Equal(first, Schedule.SelectedBoxer);
            PickBoxer(game, 2); // changed to the second
            Assert.Equal(second, Schedule.SelectedBoxer);
            game.Commands.Call("ChangeBoxerLayout.OnFinalizeBooking", new string[0]);
            game.Wait(0.5f);
            Press(game, "Submit");
            Assert.Equal(second.GetId(), Assert.Single(FightsOn(8)).fight.scheduledBoxerId);

            Press(game, "Right"); // day 9
            Press(game, "Submit");
            game.Commands.Call("FightBookingLayout.OnSelectExhibition", new string[0]);
            game.Wait(0.5f);
            PickBoxer(game, 1);
            // Index 0, "No Boxer", clears the selection. Back then leaves day 9 without a booking.
            PickBoxer(game, 0); // cleared: "No Boxer"
            Assert.Null(Schedule.SelectedBoxer);
            Press(game, "Back");
            game.Wait(1);
            Assert.Empty(FightsOn(9));
            Assert.IsType<ScheduleMainLayout>(Schedule.CurrentLayout);
            Assert.Empty(game.Errors);
        }
    }
}
