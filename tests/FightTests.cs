using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using wcbm;
using Xunit;

namespace WCBM.Tests
{
    public class FightTests
    {
        // A career with one boxer booked for a fight today, the way the Schedule books it (the boxer's stats for the fight
        // scaled by the game's next-fight stat modifier); then the day's fight opens.
        internal static Boxer BookFightToday(Game game, FightType fightType, float statModifier = 1f, System.Action<Boxer> beforeTheFight = null)
        {
            game.Wait(12);
            DataManager.NewGame(GameMode.CareerMode);
            foreach (TutorialType tutorial in new[] { TutorialType.Fights, TutorialType.FightSpeed, TutorialType.TacticsAndEndOfRound, TutorialType.Items, TutorialType.PostMatch })
                GameData.SetTutorialCompleted(tutorial.ToString());
            Boxer boxer = App.BoxersManager.GenerateBoxer(BoxerTier.Amateur);
            boxer.SetStatModifierOnNextFight(statModifier);
            GameData.AddBoxer(boxer);
            GameData.AddCalendarEvent(new CalendarEvent(GameData.GetCurrentDate(), CalendarEventType.FightEvent, new Fight(fightType, boxer.GetId(), false)));
            boxer.AddScheduleForFight(GameData.GetCurrentDate());
            beforeTheFight?.Invoke(boxer);
            App.GameManager.UnloadAndGo(SceneName.Fight);
            game.Wait(1);
            return boxer;
        }

        private static T Find<T>() where T : Component => Object.FindObjectsOfType<T>(true).FirstOrDefault();

        private static bool Active<T>() where T : Component => Find<T>() is T c && c.gameObject.activeInHierarchy;

        private static string Text(string objectName) => Object.FindObjectsOfType<TMP_Text>(true).First(t => t.name == objectName).text;

        // Plays the day's fights as a player would: Submit on each screen, the fastest fight speed, the first post-match choice.
        private static void PlayToTheOffice(Game game, float maxSeconds, System.Action eachStep = null)
        {
            for (float t = 0; t < maxSeconds && !Engine.LoadedSceneNames.Contains("Office"); t += 0.5f)
            {
                game.Wait(0.5f);
                if (!Engine.LoadedSceneNames.Contains("Fight")) continue;
                eachStep?.Invoke();
                if (Active<PostMatchLayout>()) game.Commands.Call("PostMatchLayout.OnSelectOption", new[] { "0" });
                else if (Find<FightSceneController>().IsFightOngoing) { if (FightSpeedHandler.TimeScale < 4) game.Commands.Press("RightShoulder"); }
                else game.Commands.Press("Submit");
            }
        }

        // A prize fight pays half the opponent's tier's purse; a champion fight, against the next tier's champion, one and a half.
        [Theory]
        [InlineData(FightType.LocalMatch, 0.5f, 20)]
        [InlineData(FightType.ChampionFight, 1.5f, 25)]
        public void OneOnOneFightRunsFromTheBookingToTheOfficeWithTheResultsApplied(FightType fightType, float purseShare, int energyCost)
        {
            using var game = new Game();
            Boxer boxer = BookFightToday(game, fightType, 5f);
            float energy = boxer.GetEnergy();
            int cash = GameData.GetCash();
            game.Wait(3);

            var fight = Find<FightSceneController>();
            // The opponent's tier's purse is 5, 10, 15 ... × 100, raised by the boxer's reputation.
            float purse = 5f * (1 + (int)App.BoxersManager.GetOpponentTier(fight.BoxerOpponent));
            int prize = (int)(100f * purse * purseShare * (1f + boxer.GetReputation() / 100f));
            Assert.True(fight.IsPreMatchOpen);
            Assert.Equal(boxer.GetFullName(), Text("leftBoxerName"));
            Assert.Equal(fight.BoxerOpponent.GetFullName(), Text("rightBoxerName"));
            Assert.Equal(((int)boxer.GetStrength()).ToString(), Text("Player Strength Value"));

            game.Commands.Press("Submit");      // leaves the pre-match
            game.Wait(1);
            game.Commands.Press("Down");        // start of round: Stay on the Offensive
            game.Commands.Press("Submit");
            game.Wait(1);
            Assert.Equal(FightTactic.StayOnTheOffensive, fight.PlayerController.CurrentTactic);

            int cashAfterFight = 0;     // on the post-match screen (the Office's day may bring its own money)
            PlayToTheOffice(game, 200, () => { if (Active<PostMatchLayout>()) cashAfterFight = GameData.GetCash(); });

            Assert.Contains("Office", Engine.LoadedSceneNames);
            Assert.Equal((1, 0, 0, 1), (boxer.GetWins(), boxer.GetLosses(), boxer.GetDraws(), boxer.GetKOs()));
            Assert.Equal(cash + prize, cashAfterFight);
            Assert.Equal(energy - energyCost, boxer.GetEnergy());
            Assert.Equal(1f, boxer.GetStatModifierOnNextFight());
            Assert.DoesNotContain(GameData.GetCalendar(), e => e.calendarEvent == CalendarEventType.FightEvent);
            Assert.True(File.Exists(DataManager.GetSaveSlotLocation(GameMode.CareerMode)));
        }

        [Fact]
        public void WeeklyTournamentRunsItsStagesThroughTheKnockoutTable()
        {
            using var game = new Game();
            Boxer boxer = BookFightToday(game, FightType.WeeklyTournament, 5f);
            game.Wait(1);

            Assert.True(Active<KnockoutUI>());
            var stage0 = Enumerable.Range(0, 4).Select(i => Text($"Table 4 Stage 0 Item {i} Name")).ToList();
            Assert.Contains(boxer.GetFullName(), stage0);
            game.Commands.Press("Submit");      // confirms the table: the first stage's fight
            game.Wait(2);
            Assert.Equal(0, Find<FightSceneController>().FightManager.CurrentStage);

            bool inFinal = false, wonTable = false;
            PlayToTheOffice(game, 300, () =>
            {
                inFinal |= Enumerable.Range(0, 2).Any(i => Text($"Table 4 Stage 1 Item {i} Name") == boxer.GetFullName());
                wonTable |= Text("Table 4 Winner Name") == boxer.GetFullName();
            });

            Assert.Contains("Office", Engine.LoadedSceneNames);
            Assert.True(inFinal && wonTable);
            Assert.Equal((2, 0), (boxer.GetWins(), boxer.GetLosses()));
            Assert.Equal(2, boxer.GetWinsInRow());
        }

        [Fact]
        public void LosingATournamentStageEndsTheTournament()
        {
            using var game = new Game();
            Boxer boxer = BookFightToday(game, FightType.WeeklyTournament, 0.1f);

            int fights = 0;
            bool wasOngoing = false;
            PlayToTheOffice(game, 300, () =>
            {
                bool ongoing = Find<FightSceneController>().IsFightOngoing;
                if (ongoing && !wasOngoing && Find<FightSceneController>().CurrentRound == 0) fights++;
                wasOngoing = ongoing;
            });

            Assert.Contains("Office", Engine.LoadedSceneNames);
            Assert.Equal(1, fights);
            Assert.Equal((0, 1), (boxer.GetWins(), boxer.GetLosses()));
        }

        // Each judge scores a round from the share of health each boxer lost in it: within its lower bound 10-10, past it
        // 10-9, past its upper bound 10-8 (judges' bounds 5/15%, 9/20%, 13/25%); the totals decide the fight.
        [Theory]
        [InlineData(0.18f, 0f, 26, 30, FightResult.Loser)]
        [InlineData(0f, 0.5f, 30, 24, FightResult.Winner)]
        [InlineData(0.3f, 0.2f, 28, 30, FightResult.Loser)]
        [InlineData(0.1f, 0.1f, 30, 30, FightResult.Draw)]
        public void JudgesScoreTheRoundFromTheHealthLost(float playerLost, float opponentLost, int playerTotal, int opponentTotal, FightResult result)
        {
            using var game = new Game();
            BookFightToday(game, FightType.LocalMatch);
            game.Wait(2);
            var fight = Find<FightSceneController>();
            fight.PlayerController.BeginFight();
            fight.OpponentController.BeginFight();
            fight.PlayerController.AddHP(-fight.PlayerController.MaxHP * playerLost, true);
            fight.OpponentController.AddHP(-fight.OpponentController.MaxHP * opponentLost, true);

            var judges = new FightJudges();
            RoundScores scores = judges.EvaluateRound(fight.PlayerController, fight.OpponentController);

            Assert.Equal((playerTotal, opponentTotal), (scores.PlayerTotal, scores.OpponentTotal));
            Assert.Equal(result, judges.GetFightResultFromScores);
        }

        // In a career fight each stat is the boxer's, raised a tenth by Dale Cook as trainer, and at energy 30 or less
        // cut to 25% plus 2% per point of energy left.
        [Theory]
        [InlineData("Dale Cook", 100, 1.1f)]
        [InlineData("", 30, 0.85f)]
        public void TheFightStatsTakeTheTrainerAndTheEnergy(string trainer, float energy, float factor)
        {
            using var game = new Game();
            Boxer boxer = BookFightToday(game, FightType.LocalMatch, 1f, booked =>
            {
                GameData.GetTrainer().name = trainer;
                GameData.GetTrainer().isHired = trainer != "";
                booked.SetEnergy(energy);
            });
            var fight = Find<FightSceneController>();
            FightBoxerModel model = fight.PlayerController.Model;

            Assert.Equal(fight.BoxerSettings.GetCritChance(boxer.GetAccuracy() * factor), model.CriticalChance, 4);
            Assert.Equal(fight.BoxerSettings.GetHp(boxer.GetEndurance() * factor), model.Hp, 2);
        }

        // A Strike skill strengthens its boxer once he lands a critical hit, a Rage skill once the other boxer does: the
        // opponent's skills as the player's.
        [Fact]
        public void SkillsTriggerOnTheActionsOfTheirOwnSide()
        {
            using var game = new Game();
            BookFightToday(game, FightType.LocalMatch);
            var fight = Find<FightSceneController>();
            FightBoxerController opponent = fight.OpponentController;
            opponent.BoxerSkillController.UnsubscribeToRoundTimerEvent();
            fight.PlayerController.Boxer.ClearLearnedSkills();
            opponent.Boxer.ClearLearnedSkills();
            opponent.Boxer.AddSkill(new Skill { prefix = SkillPrefix.Strong, suffix = SkillSuffix.Strike });
            opponent.Boxer.AddSkill(new Skill { prefix = SkillPrefix.Precise, suffix = SkillSuffix.Rage });
            opponent.BoxerSkillController.Setup(fight);
            float damage = opponent.Model.BaseDamage, accuracy = opponent.Model.HitAccuracy;

            fight.DidPlayerCrit = true;
            fight.RoundTimer(15);
            Assert.Equal((damage, accuracy * 1.1f), (opponent.Model.BaseDamage, opponent.Model.HitAccuracy));

            fight.DidOpponentCrit = true;
            fight.RoundTimer(14);
            Assert.Equal((damage * 1.1f, accuracy * 1.1f), (opponent.Model.BaseDamage, opponent.Model.HitAccuracy));
        }

        // The opponent's tactics come from the sets of its archetype.
        [Fact]
        public void OpponentTacticsComeFromItsArchetypesSets()
        {
            var chosen = Enumerable.Range(0, 60).Select(_ => TacticsManager.GetTacticsStrategy(BoxerArchetype.Hare)).ToList();
            Assert.All(chosen, strategy => Assert.Contains(strategy, TacticsManager.HareTacticsSets));
            Assert.Equal(3, chosen.Distinct().Count());
        }
    }
}
