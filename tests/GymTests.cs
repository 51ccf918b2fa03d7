/*
 * Exercises the Gym scene's menus the way a player uses them. CareerInGym starts a career with one
 * boxer and credited cash, loads the Gym and clears any tutorial. Press spaces controller presses
 * by 0.3 s because the game ignores a quick second Submit, and Shows looks for a line in the text
 * the game's Show command reports. OpenSchedule and PickWorkout walk the stat training pages to
 * set the first day's workout. The tests then check the boxer's schedule, presets and skill
 * booking, and the facility upgrade, against cash and saved data.
 */
using System.Linq;
using wcbm;
using Xunit;

namespace WCBM.Tests
{
    public class GymTests
    {
        /// <summary>A new career with one boxer and some cash, opened in the Gym the way the game opens it.</summary>
        internal static Game CareerInGym(int cash = 20000)
        {
            var game = new Game();
            // Lets the boot scene run before NewGame replaces the game data.
            game.Wait(8);
            DataManager.NewGame(GameMode.CareerMode);
            GameData.AddBoxer(App.BoxersManager.GenerateBoxer(BoxerTier.Amateur));
            // The credit adds to the new game's starting $100, so the facility rows expect 20000 +
            // 100 − 5000 = 15100, and with too little cash 1000 + 100 = 1100.
            App.GameManager.CreditMoney(cash);
            App.GameManager.LoadScene(SceneName.Gym);
            game.Wait(1);
            DismissTutorial(game);
            return game;
        }

        /// <summary>Closes the tutorial the game shows on a first visit, as a player does.</summary>
        internal static void DismissTutorial(Game game)
        {
            // One spaced Submit per tutorial page; returns at once when no tutorial is open.
            while (App.TutorialManager.IsOpen)
            {
                Press(game, "Submit");
            }
        }

        /// <summary>A press on the controller, then the time a player takes before the next one (the game ignores a Submit within 0.25 s of the last).</summary>
        internal static void Press(Game game, string key)
        {
            game.Commands.Press(key);
            game.Wait(0.3f);
        }

        internal static bool Shows(string line) => Example.Commands.Show().Contains(line);

        /// <summary>
        /// The first owned boxer; CareerInGym adds only one.
        /// </summary>
        private static Boxer Boxer => GameData.GetOwnedBoxers()[0];

        /// <summary>Opens the first boxer's week on the stat training's second page.</summary>
        private static void OpenSchedule(Game game)
        {
            // Tutorials may show both before and after the boxer is chosen, so both are dismissed.
            game.Commands.Call("GymMainLayout.OnSelectStatTrainingFirstPage", new[] { "StatTrainingFirstLayout" });
            game.Wait(0.3f);
            DismissTutorial(game);
            Press(game, "Submit");
            DismissTutorial(game);
        }

        /// <summary>On the second page: opens the highlighted day, moves along the workouts and confirms one.</summary>
        private static void PickWorkout(Game game, int steps)
        {
            Press(game, "Submit");
            // Positive steps move right and negative steps move left; 0 confirms the workout
            // already highlighted.
            for (int i = 0; i < System.Math.Abs(steps); i++) Press(game, steps > 0 ? "Right" : "Left");
            Press(game, "Submit");
        }

        [Fact]
        public void StatTrainingSetsTheDaysWorkoutWithItsProjectionAndKeepsItInTheSave()
        {
            using var game = CareerInGym();
            OpenSchedule(game);
            Assert.IsType<StatTrainingSecondLayout>(App.GameManager.CurrentSceneController.CurrentLayout);

            Press(game, "Submit");
            // One step right of the first workout is Weightlifting, the same step PickWorkout
            // takes with 1.
            Press(game, "Right");
            Assert.True(Shows("StatTrainingSecondLayout/TrainingName: [Weightlifting]"));
            Press(game, "Submit");

            Assert.True(Shows("StatTrainingSecondLayout/EnergyCost1: -6"));
            Assert.Equal(WorkoutType.Weightlifting, Boxer.GetScheduledTrainings()[0].workout);
            Assert.Equal(BoxerAttributes.Strength, Boxer.GetScheduledTrainings()[0].majorIncrease);

            // Reloads the save and waits for it, so the check below reads the saved schedule.
            DataManager.LoadAllAsync(GameMode.CareerMode);
            while (!DataManager.LoadingComplete) game.Wait(0.1f);
            Assert.Equal(WorkoutType.Weightlifting, GameData.GetOwnedBoxers()[0].GetScheduledTrainings()[0].workout);
            Assert.Empty(game.Errors);
        }

        [Fact]
        public void StatTrainingRefusesAWorkoutTheBoxerHasNoEnergyFor()
        {
            using var game = CareerInGym();
            // Two energy can't cover the 6 that a weightlifting day costs, as the projection shows
            // in the first test.
            Boxer.SetEnergy(2);
            OpenSchedule(game);

            PickWorkout(game, 1);

            Assert.True(Shows("Tired Boxer"));
            Assert.Equal(WorkoutType.RestDay, Boxer.GetScheduledTrainings()[0].workout);
        }

        [Fact]
        public void PresetSavesTheWeekAndAppliesItBackToTheBoxer()
        {
            using var game = CareerInGym();
            OpenSchedule(game);
            PickWorkout(game, 1);

            // East opens the presets, and Secondary stores the current week in preset 0.
            Press(game, "East");
            Assert.IsType<StatTrainingPresetLayout>(App.GameManager.CurrentSceneController.CurrentLayout);
            Press(game, "Secondary");
            Assert.Equal(WorkoutType.Weightlifting, Boxer.GetPresetTrainings(0)[0].workout);
            Press(game, "Back");

            // One step left from Weightlifting puts the first day back to rest, so the preset
            // being applied can be seen.
            PickWorkout(game, -1);
            Assert.Equal(WorkoutType.RestDay, Boxer.GetScheduledTrainings()[0].workout);

            Press(game, "East");
            // Submit on the preset layout applies the stored week and returns to the second page.
            Press(game, "Submit");

            Assert.IsType<StatTrainingSecondLayout>(App.GameManager.CurrentSceneController.CurrentLayout);
            Assert.Equal(WorkoutType.Weightlifting, Boxer.GetScheduledTrainings()[0].workout);
            Assert.Empty(game.Errors);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void SkillTrainingBooksTheWeekUnlessTheBoxerLearnedOneInThisTier(bool learnedInTier)
        {
            using var game = CareerInGym();
            // Learned skills and the per-tier record are cleared so that only the row decides;
            // with learnedInTier the boxer is marked as having learned a skill at its current
            // rank.
            Boxer.ClearLearnedSkills();
            Boxer.GetSkillPerTier().Clear();
            if (learnedInTier) Boxer.AddSkillPerTier(Boxer.GetBoxerRank());
            Boxer.SetStrength(60);
            int cash = GameData.GetCash();

            game.Commands.Call("GymMainLayout.OnSelectSkillTraining", new[] { "SkillTrainingLayout" });
            game.Wait(0.3f);
            Press(game, "Submit");

            if (learnedInTier)
            {
                Assert.True(Shows("This boxer has already learned a skill in the current tier."));
                Assert.Equal(cash, GameData.GetCash());
                Assert.Null(Boxer.GetSkillInProgress());
            }
            else
            {
                Assert.True(Shows("This costs $1000 and requires 7 days of training."));
                // Confirming books all seven days as skill training and takes the $1000.
                Press(game, "Submit");
                Assert.All(Boxer.GetScheduledTrainings(), t => Assert.Equal(WorkoutType.SkillTraining, t.workout));
                Assert.NotNull(Boxer.GetSkillInProgress());
                Assert.Equal(cash - 1000, GameData.GetCash());
                Assert.Empty(game.Errors);
            }
        }

        [Theory]
        [InlineData(20000, BoxerTier.Novice, 15100)]
        [InlineData(1000, BoxerTier.Amateur, 1100)]
        public void FacilityUpgradeChargesTheShownPriceAndRaisesTheGymUnlessCashIsShort(int credit, BoxerTier rank, int cashLeft)
        {
            using var game = CareerInGym(credit);

            // The handler takes no arguments.
            game.Commands.Call("GymMainLayout.OnSelectFacilityImprovement", new string[0]);
            game.Wait(0.3f);
            DismissTutorial(game);
            Assert.True(Shows("FacilityImprovement/NextRank: Novice"));
            Assert.True(Shows("FacilityImprovement/UpgradeCost: $5000"));
            Assert.True(Shows("FacilityImprovement/NextEffect: 16 pts per 10 sessions"));

            Press(game, "Submit");
            Press(game, "Submit");
            // Below the $5000 price, the second Submit brings up the not-enough-money alert, which
            // takes one more press, and the rank stays Amateur.
            if (credit < 5000)
            {
                Assert.True(Shows("Not enough money..."));
                Press(game, "Submit");
            }

            Assert.Equal(rank, GameData.GetGym().rank);
            Assert.Equal(cashLeft, GameData.GetCash());
            Assert.Empty(game.Errors);
        }
    }
}
