/*
 * Drives the Office's daily events through the command the dev panel uses, then checks the game
 * state that results. Each test starts a career in the Office through OfficeTests.CareerInOffice.
 * It plays an event by the display name that DailyEventManager.DailyList gives for its identifier,
 * answers it with controller presses through Choose, and asserts cash, stress, trinkets, the
 * surprise-package pair and the played-events list. Order matters: Play must open the event before
 * Choose presses, and every press is followed by a Wait so the UI can react. The last test calls
 * the manager's offer roll directly, without any UI.
 */
using System.Linq;
using UnityEngine;
using wcbm;
using Xunit;

namespace WCBM.Tests
{
    public class DailyEventTests
    {
        /// <summary>The dev panel's call: the event by its name (the identifier's event's display name).</summary>
        private static void Play(Game game, string identifier)
        {
            // Single throws when no event, or more than one, carries the identifier, so a mistyped
            // identifier in a data row fails here rather than playing nothing.
            string name = DailyEventManager.DailyList().Single(e => e.Identifier == identifier).Name;
            game.Commands.Call("OfficeSceneController.PlayDailyEvent", new[] { name });
            game.Wait(1);
        }

        /// <summary>Takes the first or the second choice of the event shown, then closes its outcome.</summary>
        private static void Choose(Game game, int choice)
        {
            // The second choice is one step right of the first; any value other than 2 takes the
            // first choice.
            if (choice == 2) game.Commands.Press("Right");
            game.Commands.Press("Submit");
            game.Wait(1);
            // This second Submit closes the outcome screen the first one opened; without it the
            // DailyEventUI would still exist and the test's check for it would fail.
            game.Commands.Press("Submit");
            game.Wait(1);
        }

        [Theory]
        [InlineData("Sponsorship", 1, 500, 7)]
        [InlineData("Sponsorship", 2, 0, 0)]
        [InlineData("WeirdSponsorship", 1, 500, 7)]
        [InlineData("SurprisePackage", 1, -50, 0)]
        [InlineData("SurprisePackage", 2, 0, 20)]
        [InlineData("TrinketJane", 1, -50, 0)]
        public void AChoiceAppliesExactlyItsOutcome(string eventName, int choice, int cashChange, int stressChange)
        {
            using var game = OfficeTests.CareerInOffice();
            // Cash is pinned to 1000, so the expected cash is 1000 plus the row's change; for
            // example, SurprisePackage with choice 1 expects 950.
            GameData.SetCash(1000);
            Boxer boxer = GameData.GetOwnedBoxers()[0];
            float stress = boxer.GetStress();

            Play(game, eventName);
            Assert.Equal(DailyEventManager.DailyList().Single(e => e.Identifier == eventName).Name, OfficeTests.Text("DailyEvent/EventName"));
            Choose(game, choice);

            Assert.Equal(1000 + cashChange, GameData.GetCash());
            Assert.Equal(stress + stressChange, boxer.GetStress());
            // Only the first choice of TrinketJane is expected to add a trinket; every other row
            // expects none.
            Assert.Equal(eventName == "TrinketJane" && choice == 1 ? 1 : 0, GameData.GetOwnedTrinkets().Count());
            // The pair's second item marks the package as taken; a null pair counts as not taken.
            Assert.Equal(eventName == "SurprisePackage" && choice == 1, GameData.SuprisePackageData?.Item2 ?? false);
            Assert.False(Object.FindObjectOfType<DailyEventUI>());
            Assert.Contains(DailyEventManager.DailyList().Single(e => e.Identifier == eventName).Name, GameData.eventsPlayed);
            Assert.Empty(game.Errors);
        }

        [Fact]
        public void CallOfTheSpotlightNeedsTwoBoxersAndLetsOneGoWhenWishedWell()
        {
            using var game = OfficeTests.CareerInOffice();

            Play(game, "CallOfTheSpotlight");
            // With only one boxer the event's requirements fail and an alert shows instead, which
            // Submit closes before a second boxer is hired.
            Assert.Equal("Requirements not met", OfficeTests.Text("PopupAlert(Clone)/Title"));
            game.Commands.Press("Submit");
            game.Wait(1);

            OfficeTests.Hire();
            Play(game, "CallOfTheSpotlight");
            Choose(game, 2);
            // Wishing the boxer well lets one of the two go.
            Assert.Single(GameData.GetOwnedBoxers());
        }

        [Fact]
        public void ApocalypticWeatherKeepsEveryBoxerFromTheNextTraining()
        {
            using var game = OfficeTests.CareerInOffice();
            OfficeTests.Hire();
            foreach (Boxer boxer in GameData.GetOwnedBoxers())
            {
                // A week of default trainings with only the first day set to weightlifting for
                // strength, so the clock out would raise strength if training ran.
                var schedule = Enumerable.Range(0, 7).Select(_ => new Training()).ToArray();
                schedule[0] = new Training(WorkoutType.Weightlifting) { majorIncrease = BoxerAttributes.Strength };
                boxer.SetTrainingsSchedule(schedule);
                // The expected 50 + 8 at the end is this lowered energy plus one day's rest gain.
                boxer.AddEnergy(-50);
            }
            float[] strengths = GameData.GetOwnedBoxers().Select(b => b.GetStrength()).ToArray();
            GameData.GetOwnedBoxers()[0].AddReputation(20);           // the event's requirement

            Play(game, "ApocalypticWeather");
            // The event's first option is taken and its outcome closed by hand, the same presses
            // Choose makes for choice 1.
            game.Commands.Press("Submit");
            game.Wait(1);
            game.Commands.Press("Submit");
            game.Wait(1);
            OfficeTests.ClockOut(game);

            Assert.Equal(strengths, GameData.GetOwnedBoxers().Select(b => b.GetStrength()));
            Assert.All(GameData.GetOwnedBoxers(), b => Assert.Equal(50 + 8, b.GetEnergy()));
            Assert.False(DailyEventManager.ApocalypticWeather.IsActive());
        }

        [Fact]
        public void TheKittensAreStillPaidForWhenTheYearTurns()
        {
            using var game = OfficeTests.CareerInOffice();
            GameData.SetCash(1000);
            // The kittens are taken on 28/11 of year 1, and the date then moves to 28/12 so that
            // the clock out crosses both the payment day and the turn of the year.
            GameData.SetCurrentDate(new LocalDate(28, 11, 1));
            Play(game, "SurprisePackage");
            Choose(game, 1);                                          // kittens: $50 now and every 28 days
            GameData.SetCurrentDate(new LocalDate(28, 12, 1));

            OfficeTests.ClockOut(game);
            game.Commands.Press("Submit");                            // closes the summary: the day's payments are due
            game.Wait(1);

            Assert.Equal(new LocalDate(1, 1, 2), GameData.GetCurrentDate());
            // 1000, minus 50 when the kittens were taken, minus 50 more on the new year, gives
            // 900.
            Assert.Equal(900, GameData.GetCash());
            // The next due date counts from the day the payment was taken (1/1 of year 2), not
            // from 28/12.
            Assert.Equal(new LocalDate(1, 2, 2), GameData.SuprisePackageData.Item1);
        }

        [Fact]
        public void AnEventNeedingCashIsNotOfferedWithoutIt()
        {
            using var game = OfficeTests.CareerInOffice();
            // With 50 in cash the trinket event's requirements fail: an alert shows, no event UI
            // opens and the cash stays 50.
            GameData.SetCash(50);

            Play(game, "TrinketJane");

            Assert.Equal("Requirements not met", OfficeTests.Text("PopupAlert(Clone)/Title"));
            Assert.False(Object.FindObjectOfType<DailyEventUI>());
            Assert.Equal(50, GameData.GetCash());
        }

        [Fact]
        public void TheManagerOffersEventsRarelyAndOnlyThoseWhoseConditionsAreMet()
        {
            using var game = OfficeTests.CareerInOffice();
            // Zero cash and a reputation of 60 decide which events may be offered; events needing
            // cash or more reputation must never come up.
            GameData.SetCash(0);
            GameData.GetOwnedBoxers()[0].AddReputation(60);
            // A fixed seed makes the 2000 rolls repeatable, so the count check can't pass on one
            // run and fail on the next.
            Random.InitState(7);

            // Each call is one roll; a false result maps to null and is dropped, leaving only the
            // offered events.
            var offered = Enumerable.Range(0, 2000).Select(_ => DailyEventManager.TryGetDailyEvent(out DailyEvent e) ? e : null)
                .Where(e => e != null).ToList();

            // Between 50 and 150 offers in 2000 rolls is roughly 2.5% to 7.5% per roll.
            Assert.InRange(offered.Count, 50, 150);
            Assert.All(offered, e => Assert.True(e.Reputation <= 60));
            Assert.DoesNotContain(offered, e => e.Identifier == "TrinketJane" || e.Identifier == "CallOfTheSpotlight" || e.Identifier == "ImitationAccessory");
            // Offering an event records its name in eventsPlayed, even though nothing here plays
            // it.
            Assert.All(offered, e => Assert.Contains(e.Name, GameData.eventsPlayed));
        }
    }
}
