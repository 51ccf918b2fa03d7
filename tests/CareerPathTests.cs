using System.IO;
using System.Linq;
using UnityEngine;
using wcbm;
using Xunit;

namespace WCBM.Tests
{
    public class CareerPathTests
    {
        private static T Find<T>() where T : Component => Object.FindObjectsOfType<T>(true).FirstOrDefault();

        private static bool Active<T>() where T : Component => Find<T>() is T c && c.gameObject.activeInHierarchy;

        // The start's command lines, as typed in the example (example/career-fight.txt).
        private static void Do(Game game, params string[] lines)
        {
            foreach (string line in lines) game.Commands.Execute(line);
        }

        [Fact]
        public void NewCareerBooksTheFridayExhibitionFightsItAndComesBackToTheOfficeWithTheResults()
        {
            using var game = new Game();
            // Title → new career → Recruitment: the second manager, the first boxer as he is → Office.
            Do(game, "wait 12", "key Submit", "wait 2", "call TitleMainLayout.OnSelectCareerMode TitleCareerLayout", "wait 2",
                "call TitleCareerLayout.OnSelectNewGame", "wait 5", "key Right", "wait 0.5", "key Submit", "wait 1", "key Submit", "wait 3",
                "key Submit", "wait 0.5", "key Secondary", "wait 1", "key Submit", "wait 0.5", "key Submit", "wait 1", "key Submit", "wait 3");
            Boxer boxer = Assert.Single(GameData.GetOwnedBoxers());
            int cash = GameData.GetCash();

            // Office tutorial; Schedule and its tutorial; Friday (day 6): the booking tutorial's alert, the exhibition, the boxer.
            Do(game, "key Submit", "wait 1", "call OfficeMainLayout.OnSelectSchedule", "wait 3", "key Submit", "wait 0.5",
                "key Right", "key Right", "key Right", "key Right", "wait 0.5", "key Submit", "wait 0.5", "key Submit", "wait 0.5",
                "key Right", "wait 0.5", "key Submit", "wait 0.5", "key Submit", "wait 0.5", "call FightBookingLayout.OnSelectExhibition",
                "wait 0.5", "key Submit", "wait 0.5", "key Submit", "wait 0.5", "key Down", "wait 0.5", "key Submit", "wait 0.5",
                "call ChangeBoxerLayout.OnFinalizeBooking", "wait 0.5", "key Submit", "wait 0.5");
            CalendarEvent booked = Assert.Single(GameData.GetCalendar(), e => e.calendarEvent == CalendarEventType.FightEvent);
            Assert.Equal((6, FightType.Exhibition, boxer.GetId()), (booked.date.Day, booked.fight.fightType, booked.fight.scheduledBoxerId));

            // Back to the Office, the tutorial's two-day clock out, its summary; then from the Schedule clock out to Friday.
            Do(game, "key Back", "wait 3", "key Submit", "wait 1", "call OfficeMainLayout.OnSelectClockOut", "wait 1", "key Submit", "wait 1",
                "key Submit", "wait 8", "key Submit", "wait 1", "key Submit", "wait 2", "key Submit", "wait 1");
            Assert.Equal(3, GameData.GetCurrentDate().Day);
            Do(game, "call OfficeMainLayout.OnSelectSchedule", "wait 3", "key Right", "key Right", "key Right", "wait 0.5", "key North",
                "wait 0.5", "key Submit", "wait 12", "key Submit", "wait 1", "key Submit", "wait 1");
            Assert.Equal(6, GameData.GetCurrentDate().Day);

            // Fight day: the Schedule's prompt opens the Fight; tutorials, pre-match, the tactic, the ring girl, 4x speed.
            Do(game, "call OfficeMainLayout.OnSelectSchedule", "wait 3", "key Submit", "wait 1", "key Submit", "wait 4");
            var fight = Find<FightSceneController>();
            Assert.True(fight.IsPreMatchOpen);
            Assert.Same(boxer, fight.BoxerPlayer);
            Boxer opponent = fight.BoxerOpponent;
            Do(game, "key Submit", "wait 1", "key Submit", "wait 1", "key Submit", "wait 1", "key Down", "key Submit", "wait 1");
            Assert.Equal(FightTactic.StayOnTheOffensive, fight.PlayerController.CurrentTactic);
            Do(game, "key Submit", "wait 4", "key Submit", "wait 1", "key RightShoulder", "wait 0.3", "key RightShoulder", "wait 0.3", "key RightShoulder", "wait 0.3");
            Assert.Equal(4, FightSpeedHandler.TimeScale);

            for (int i = 0; i < 40 && !Active<PostMatchLayout>(); i++) Do(game, "wait 8", "key Submit");
            FightResult result = fight.GetFightResult;
            int cashAfterFight = GameData.GetCash();
            Do(game, "wait 1", "key Submit", "wait 1", "call PostMatchLayout.OnSelectOption 0", "wait 15"); // closes its tutorial first

            // The Office, one day on, with the exhibition's results: its purse on a win (a quarter of the opponent tier's
            // 5, 10 ... × 100, raised by reputation), the last match, no fight left on the calendar, and the game saved.
            Assert.Equal(new[] { "System", "Office" }, Engine.LoadedSceneNames.ToArray());
            Assert.Equal(7, GameData.GetCurrentDate().Day);
            int prize = (int)(100f * 5f * (1 + (int)App.BoxersManager.GetOpponentTier(opponent)) * 0.25f * (1f + boxer.GetReputation() / 100f));
            Assert.Equal(cash + (result == FightResult.Winner ? prize : 0), cashAfterFight);
            Assert.Equal((opponent.GetFullName(), FightType.Exhibition, result), (boxer.GetLastMatchResults().opponentName,
                boxer.GetLastMatchResults().fightType, boxer.GetLastMatchResults().fightResult));
            Assert.DoesNotContain(GameData.GetCalendar(), e => e.calendarEvent == CalendarEventType.FightEvent);
            Assert.Contains($"\"m_lastMatch\":{{\"opponentName\":\"{opponent.GetFullName()}\"", File.ReadAllText(DataManager.GetSaveSlotLocation(GameMode.CareerMode)));
            Assert.DoesNotContain(game.Errors, e => !e.Contains("SocketException"));
        }
    }
}
