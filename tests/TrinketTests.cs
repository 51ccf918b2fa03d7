/*
 * Exercises the career-mode trinket system: buying, listing, equipping to a booked fight, use in a
 * fight, wear-out at the day's start, the equip preconditions and the stat bonus. Helpers put
 * state straight into GameData, such as booking a fight or adding a trinket. UI steps go through
 * Press, and labels are read back with OfficeTests.Text. Most tests start from
 * OfficeTests.CareerInOffice, and the fight and bonus tests set up their own career.
 */
using System.Linq;
using UnityEngine;
using wcbm;
using Xunit;

namespace WCBM.Tests
{
    public class TrinketTests
    {
        /// <summary>
        /// Waits one second after every key so each step's UI has settled before the next key.
        /// </summary>
        private static void Press(Game game, params string[] keys)
        {
            foreach (string key in keys)
            {
                game.Commands.Press(key);
                game.Wait(1);
            }
        }

        private static string Text(string path) => OfficeTests.Text(path);

        /// <summary>A fight of the first boxer that many days from today, as the Schedule books one.</summary>
        private static LocalDate BookFight(int days)
        {
            LocalDate date = GameData.GetCurrentDate() + days;
            // The fight goes both into the calendar and onto the first owned boxer's schedule; the
            // returned date lets tests compare it with the trinket's EquippedDate.
            GameData.AddCalendarEvent(new CalendarEvent(date, CalendarEventType.FightEvent, new Fight(FightType.LocalMatch, GameData.GetOwnedBoxers()[0].GetId(), false)));
            GameData.GetOwnedBoxers()[0].AddScheduleForFight(date);
            return date;
        }

        private static Trinket NewTrinket()
        {
            // Generated and registered as owned so the trinkets layout lists it.
            Trinket trinket = Trinket.GenerateFromRarity(TrinketRarity.Common, true);
            GameData.AddTrinket(trinket);
            return trinket;
        }

        [Fact]
        public void ABoughtTrinketIsListedEquippedForAScheduledFightAndRemovedAgain()
        {
            using var game = OfficeTests.CareerInOffice();
            Boxer boxer = GameData.GetOwnedBoxers()[0];
            game.Commands.Call("OfficeSceneController.PlayDailyEvent", new[] { "Trinket Jane" });
            game.Wait(1);
            Press(game, "Submit", "Submit", "Submit"); // buys one, closes the outcome and the new trinket's prompt
            // Fails unless exactly one trinket is owned, and returns it.
            Trinket trinket = Assert.Single(GameData.GetOwnedTrinkets());
            // Five days from the career's start reads JAN 06, 0001 in the lists below.
            LocalDate fightDay = BookFight(5);

            game.Commands.Call("OfficeMainLayout.OnSelectTrinkets", new string[0]);
            game.Wait(1);
            Press(game, "Submit"); // closes the trinkets tutorial
            string name = Text("TrinketsLayout/content/TrinketItem(Clone)/Name");
            Assert.False(string.IsNullOrEmpty(name));
            Assert.Equal(name, Text("TrinketsLayout/TrinketName"));
            // A fresh trinket shows zero of five uses.
            Assert.Equal("Used: 0/5", Text("TrinketsLayout/TimesUsed"));
            Assert.Equal(trinket.MainAttribute.ToString(), Text("TrinketsLayout/StatNameA"));
            Assert.Equal("+10.00%", Text("TrinketsLayout/StatValueA"));
            Assert.Equal("None", Text("TrinketsLayout/BoxerName"));

            Press(game, "Submit"); // the scheduled fights
            Assert.Equal(boxer.GetFullName(), Text("TrinketEquipUI/content/FightItem(Clone)/Boxer"));
            Assert.Equal("JAN 06, 0001", Text("TrinketEquipUI/content/FightItem(Clone)/Date"));
            Assert.Equal("Local Match-Up", Text("TrinketEquipUI/content/FightItem(Clone)/FightType"));
            Assert.Equal("Equip", Text("TrinketEquipUI/EnterLabel"));

            // Submit on the fight opens the equip prompt naming its boxer; the next Submit
            // confirms.
            Press(game, "Submit");
            Assert.Equal(boxer.GetFullName(), Text("TrinketsLayout/EquipPrompt/BoxerName"));
            Press(game, "Submit");
            // Equipping records both the boxer's id and the fight's date on the trinket.
            Assert.Equal(boxer.GetId(), trinket.EquippedBoxerId);
            Assert.Equal(fightDay, trinket.EquippedDate);
            Assert.Equal(name, Text("TrinketEquipUI/content/FightItem(Clone)/Trinket"));
            Assert.Equal("Unequip", Text("TrinketEquipUI/EnterLabel"));
            Assert.Equal("Equipped on JAN 06, 0001", Text("TrinketsLayout/content/TrinketItem(Clone)/Equipped"));

            // Two more Submits reverse the equip; -1 and a null date mark the trinket unequipped.
            Press(game, "Submit", "Submit");
            Assert.Equal(-1, trinket.EquippedBoxerId);
            Assert.Null(trinket.EquippedDate);
            Assert.Equal("None", Text("TrinketEquipUI/content/FightItem(Clone)/Trinket"));

            Press(game, "Back", "Back");
            Assert.IsType<OfficeMainLayout>(App.GameManager.CurrentSceneController.CurrentLayout);
            // The whole flow must log no errors.
            Assert.Empty(game.Errors);
        }

        [Fact]
        public void InDecemberAFightOfNextJanuaryTakesATrinket()
        {
            using var game = OfficeTests.CareerInOffice();
            // The current date is set to 25 December of year 1, so five days on is 2 January of
            // year 2, which must still be listed.
            GameData.SetCurrentDate(new LocalDate(25, 12, 1));
            NewTrinket();
            BookFight(5);

            game.Commands.Call("OfficeMainLayout.OnSelectTrinkets", new string[0]);
            game.Wait(1);
            Press(game, "Submit", "Submit"); // closes the trinkets tutorial, then the scheduled fights

            Assert.Equal("JAN 02, 0002", Text("TrinketEquipUI/content/FightItem(Clone)/Date"));
            Assert.Empty(game.Errors);
        }

        [Fact]
        public void AFightUsesTheTrinketEquippedForItsDayOnce()
        {
            // Builds its own career instead of CareerInOffice, so it can add a generated amateur
            // boxer and load the fight scene directly.
            using var game = new Game();
            game.Wait(8);
            DataManager.NewGame(GameMode.CareerMode);
            // Marks each fight-related tutorial done so no tutorial stalls the loop.
            foreach (TutorialType tutorial in new[] { TutorialType.Fights, TutorialType.FightSpeed, TutorialType.TacticsAndEndOfRound, TutorialType.Items, TutorialType.PostMatch })
                GameData.SetTutorialCompleted(tutorial.ToString());
            Boxer boxer = App.BoxersManager.GenerateBoxer(BoxerTier.Amateur);
            boxer.SetStatModifierOnNextFight(5f);
            GameData.AddBoxer(boxer);
            Trinket trinket = NewTrinket();
            // Equipped for a fight booked today, so the fight scene's player model should carry
            // this same instance.
            trinket.EquipTrinket(boxer.GetId(), BookFight(0));
            App.GameManager.UnloadAndGo(SceneName.Fight);
            game.Wait(2);
            Assert.Same(trinket, Object.FindObjectOfType<FightSceneController>().PlayerController.Model.Trinket);

            // Polls every half second, for at most 120 seconds, until Office loads. Between scenes
            // it only waits. On the post-match screen it picks option 0. During the fight it
            // presses RightShoulder until TimeScale reaches 4. Otherwise it presses Submit.
            for (float t = 0; t < 120 && !Engine.LoadedSceneNames.Contains("Office"); t += 0.5f) // plays it as FightTests does
            {
                game.Wait(0.5f);
                if (!Engine.LoadedSceneNames.Contains("Fight")) continue;
                if (Object.FindObjectsOfType<PostMatchLayout>(true).FirstOrDefault()?.gameObject.activeInHierarchy == true) game.Commands.Call("PostMatchLayout.OnSelectOption", new[] { "0" });
                else if (Object.FindObjectOfType<FightSceneController>().IsFightOngoing) { if (FightSpeedHandler.TimeScale < 4) game.Commands.Press("RightShoulder"); }
                else game.Commands.Press("Submit");
            }

            Assert.Contains("Office", Engine.LoadedSceneNames);
            // One fight uses the trinket once and clears its equip.
            Assert.Equal(1, trinket.TimesUsed);
            Assert.Equal(-1, trinket.EquippedBoxerId);
            Assert.Contains(trinket, GameData.GetOwnedTrinkets()); // a win may add a trinket of its own
        }

        [Theory]
        [InlineData(4, false)]
        [InlineData(5, true)]
        public void AtTheDaysStartATrinketUsedUpIsWornOutAndAPastEquipIsCleared(int uses, bool wornOut)
        {
            using var game = OfficeTests.CareerInOffice();
            Trinket used = NewTrinket();
            used.TimesUsed = uses;
            Trinket equipped = NewTrinket();
            // Equipped for today with a deep copy of the date, so after the day passes the equip
            // lies in the past and must be cleared.
            equipped.EquipTrinket(GameData.GetOwnedBoxers()[0].GetId(), GameData.GetCurrentDate().GetDeepCopy());

            game.Commands.Call("OfficeMainLayout.OnSelectClockOut", new string[0]);
            game.Wait(1);
            Press(game, "Submit", "Submit");
            // Clocking out and the two Submits lead into the next day; eight seconds let its start
            // run.
            game.Wait(8);

            Assert.Equal(!wornOut, GameData.GetOwnedTrinkets().Contains(used));
            // A missing popup counts as no worn-out message.
            Assert.Equal(wornOut, Text("PopupAlert(Clone)/Body")?.EndsWith("is worn out and not usable.") ?? false);
            Assert.Equal(-1, equipped.EquippedBoxerId);
        }

        [Theory]
        [InlineData(false, false, "No Trinkets Available.")]
        [InlineData(true, false, "No scheduled fight events")]
        [InlineData(true, true, null)]
        public void EquippingNeedsATrinketAndAFightThisMonthOrNext(bool owned, bool fight, string alert)
        {
            using var game = OfficeTests.CareerInOffice();
            GameData.SetTutorialCompleted(TutorialType.TrinketSystem.ToString());
            if (owned) NewTrinket();
            // Twenty days from the career's start still counts as this month or next.
            if (fight) BookFight(20);

            game.Commands.Call("OfficeMainLayout.OnSelectTrinkets", new string[0]);
            game.Wait(1);
            // With a trinket owned, Submit moves from the trinkets list towards the equip screen.
            if (owned) Press(game, "Submit");

            Assert.Equal(alert, Text("PopupAlert(Clone)/Body"));
            Assert.Equal(owned && fight, Object.FindObjectOfType<TrinketEquipUI>() != null);
        }

        [Theory]
        [InlineData(true, 40f, false, 4f)]
        [InlineData(false, 40f, false, 0f)]
        [InlineData(true, 40f, true, 14f)]
        public void TheStatBonusIsTheTrinketsShareOfItsStatRaisedInAnEerieFeeling(bool itsStat, float value, bool eerie, float bonus)
        {
            using var game = new Game();
            game.Wait(8);
            DataManager.NewGame(GameMode.CareerMode);
            Trinket trinket = Trinket.GenerateFromRarity(TrinketRarity.Common, true); // a common trinket from an event raises one stat by 10%
            if (eerie) GameData.SetEventData("AnEerieFeeling", true);
            BoxerAttributes stat = itsStat ? trinket.MainAttribute
                : trinket.MainAttribute == BoxerAttributes.Strength ? BoxerAttributes.Speed : BoxerAttributes.Strength;

            Assert.Equal(bonus, trinket.GetStatBonus(stat, value), 3);
        }
    }
}
