using UnityEngine;
using wcbm;
using Xunit;
using static WCBM.Tests.GymTests;

namespace WCBM.Tests
{
    public class ClinicLoungeTests
    {
        /// <summary>A new career with one boxer, a hired doctor and therapist and some cash, opened in the given facility.</summary>
        internal static Game CareerIn(SceneName scene, int cash = 5000)
        {
            var game = new Game();
            game.Wait(8);
            DataManager.NewGame(GameMode.CareerMode);
            GameData.AddBoxer(App.BoxersManager.GenerateBoxer(BoxerTier.Amateur));
            GameData.SetDoctor(new Doctor { name = "Dr. Gray", isHired = true });
            GameData.SetTherapist(new Therapist { name = "Samuel Davis", isHired = true });
            App.GameManager.CreditMoney(cash);
            App.GameManager.LoadScene(scene);
            game.Wait(1);
            DismissTutorial(game);
            return game;
        }

        private static Boxer Boxer => GameData.GetOwnedBoxers()[0];

        [Fact]
        public void TreatmentShowsTheDoctorsOffersAndPayingRestoresEnergyOncePerDay()
        {
            using var game = CareerIn(SceneName.Clinic);
            Boxer.SetEnergy(50);
            int cash = GameData.GetCash();

            game.Commands.Call("ClinicLayout.OnSelectTreatment", new string[0]);
            game.Wait(0.3f);
            Press(game, "Submit");
            // Dr. Gray charges three quarters of the price and restores 0.8 of the energy.
            Assert.True(Shows("TreatmentOffers/Offer1/Cost: $150"));
            Assert.True(Shows("TreatmentOffers/Offer1/Effect: +16 Energy"));
            Press(game, "Submit");
            Assert.True(Shows("Make " + Boxer.GetFullName() + " undergo Massage?"));
            Press(game, "Submit");

            Assert.Equal(66, Boxer.GetEnergy());
            Assert.Equal(cash - 150, GameData.GetCash());
            Assert.True(Boxer.HasDoneTreatment());

            Press(game, "Submit");
            Assert.True(Shows("Boxers can only be treated at the Clinic once per day!"));
            Assert.Empty(game.Errors);
        }

        [Theory]
        [InlineData(1, 5000, "Unlocked at Bronze Rank.")]
        [InlineData(0, 0, "Not enough money...")]
        public void TreatmentIsRefusedWhenLockedByTheClinicsRankOrCashIsShort(int offer, int credit, string alert)
        {
            using var game = CareerIn(SceneName.Clinic, credit);
            Boxer.SetEnergy(50);
            int cash = GameData.GetCash();

            game.Commands.Call("ClinicLayout.OnSelectTreatment", new string[0]);
            game.Wait(0.3f);
            Press(game, "Submit");
            for (int i = 0; i < offer; i++) Press(game, "Down");
            Press(game, "Submit");
            if (offer == 0) Press(game, "Submit");

            Assert.True(Shows(alert));
            Assert.Equal(50, Boxer.GetEnergy());
            Assert.Equal(cash, GameData.GetCash());
            Assert.False(Boxer.HasDoneTreatment());
        }

        [Theory]
        [InlineData(SceneName.Clinic, "ClinicLayout")]
        [InlineData(SceneName.Lounge, "LoungeLayout")]
        public void UpgradeChargesTheShownPriceAndRaisesTheFacility(SceneName scene, string layout)
        {
            using var game = CareerIn(scene);
            int cash = GameData.GetCash();

            game.Commands.Call(layout + ".OnSelectFacilityImprovement", new string[0]);
            game.Wait(0.3f);
            DismissTutorial(game);
            Assert.True(Shows("FacilityImprovement/UpgradeCost: $4000"));
            Assert.True(Shows("FacilityImprovement/NextEffect: 10%"));
            Press(game, "Submit");
            Press(game, "Submit");
            game.Wait(0.3f);

            Facilities facility = scene == SceneName.Clinic ? GameData.GetClinic() : GameData.GetLounge();
            Assert.Equal(BoxerTier.Novice, facility.rank);
            Assert.Equal(cash - 4000, GameData.GetCash());
            Assert.Empty(game.Errors);
        }
    }
}
