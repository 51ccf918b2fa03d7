/*
 * Drives the Recruitment scene with simulated presses and reflected layout calls, then checks game
 * state and on-screen text. The first two tests walk in from the Title, so a new career shows the
 * manager choice, the boxer choice and their tutorial popups as a player meets them. The other
 * tests use NewCareerInRecruitment, which builds the career directly through DataManager and
 * GameData and jumps straight into the scene. Each input is followed by a wait so the transition
 * finishes before the next input or assertion. The press counts depend on how the layouts order
 * their items.
 */
using System.Linq;
using UnityEngine;
using wcbm;
using Xunit;

namespace WCBM.Tests
{
    public class RecruitmentTests
    {
        /// <summary>A new career opened in the Recruitment scene the way the Title's new game opens it.</summary>
        private static Game NewCareerInRecruitment(bool managerHired, bool isBoxerRecruitment = true, int ownedBoxers = 0)
        {
            // The game is created and given time to start up before DataManager.NewGame, so the
            // career is built inside a running game.
            var game = new Game();
            game.Wait(8);
            DataManager.NewGame(GameMode.CareerMode);
            // Setting a hired manager lets these tests begin past the manager choice. The first
            // test shows that a new career otherwise opens on that choice.
            if (managerHired)
                GameData.SetManager(new Manager { isHired = true, name = App.ManagersManager.ManagerSO[0].managerName, hiredDate = GameData.GetCurrentDate() });
            // Boxers added here are already owned when the scene loads. This is how the
            // boxer-limit test fills the roster.
            for (int i = 0; i < ownedBoxers; i++)
                GameData.AddBoxer(App.BoxersManager.GenerateBoxer(BoxerTier.Amateur));
            // The flag is set before the scene load. A value of false makes the scene open on
            // RecruitmentStaffLayout, as the staff test asserts.
            GameData.Current.IsBoxerRecruitment = isBoxerRecruitment;
            App.GameManager.UnloadAndGo(SceneName.Recruitment);
            game.Wait(1.5f);
            return game;
        }

        /// <summary>
        /// The cast throws if another scene's controller is current, for example after the flow has
        /// moved on to the Office.
        /// </summary>
        private static RecruitmentSceneController Controller => (RecruitmentSceneController)App.GameManager.CurrentSceneController;

        /// <summary>
        /// Searches every TMP_Text, inactive ones included, and matches on the full hierarchy path.
        /// First throws when nothing matches, so a missing label fails the test.
        /// </summary>
        private static string Text(string path) => Object.FindObjectsOfType<TMPro.TMP_Text>(true).First(t => Path(t.transform) == path).text;

        /// <summary>
        /// Builds the path recursively from the root, joining names with "/". A nameText under
        /// CurrentCandidate under BoxerLayout under Layouts under Recruitment gives
        /// "Recruitment/Layouts/BoxerLayout/CurrentCandidate/nameText".
        /// </summary>
        private static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;

        [Fact]
        public void NewCareerHiresAManagerThenACustomizedBoxerAndGoesToTheOffice()
        {
            using var game = new Game();
            var c = game.Commands;
            game.Wait(12);
            // Submit leaves the title screen. The reflected call that follows passes
            // "TitleCareerLayout" as its single argument.
            c.Press("Submit");
            game.Wait(2);
            c.Call("TitleMainLayout.OnSelectCareerMode", new[] { "TitleCareerLayout" });
            game.Wait(2);
            c.Call("TitleCareerLayout.OnSelectNewGame", new string[0]);
            game.Wait(5);

            Assert.IsType<RecruitmentManagerLayout>(Controller.CurrentLayout);
            // Right moves to the second manager, which is index 1 asserted below. The first Submit
            // selects that manager and the second confirms the hire.
            c.Press("Right"); game.Wait(0.5f);
            c.Press("Submit"); game.Wait(1);
            c.Press("Submit"); game.Wait(3);
            Assert.Equal(App.ManagersManager.ManagerSO[1].managerName, GameData.GetManager().name);
            Assert.True(GameData.GetManager().isHired);

            Assert.IsType<RecruitmentBoxerLayout>(Controller.CurrentLayout);
            c.Press("Submit"); game.Wait(0.5f); // closes the recruitment tutorial
            Boxer first = Controller.CurrentBoxer;
            // Right cycles to the next generated candidate. NotSame checks that a different Boxer
            // object is now current, not merely a different name.
            c.Press("Right"); game.Wait(0.5f);
            Boxer boxer = Controller.CurrentBoxer;
            Assert.NotSame(first, boxer);
            Assert.Equal(boxer.GetFullName(), Text("Recruitment/Layouts/BoxerLayout/CurrentCandidate/nameText"));

            // Secondary opens customization for the current candidate.
            c.Press("Secondary"); game.Wait(1);
            c.Press("Submit"); game.Wait(0.5f); // closes the customization tutorial
            Assert.IsType<CustomizationLayout>(Controller.CurrentLayout);
            int hairBefore = boxer.GetBoxerCustomization().hair.partIndex;
            // Right on the Hair item advances its part index by one. That is why the final check
            // expects (hairBefore + 1) % hairParts: with 6 parts and hairBefore 5, the expected
            // index is 0.
            for (int i = 0; i < 3; i++) { c.Press("Down"); game.Wait(0.2f); } // Hair
            c.Press("Right"); game.Wait(0.3f);
            c.Press("North"); game.Wait(0.5f); // recolour the hair
            Assert.IsType<ColorPaletteLayout>(Controller.CurrentLayout);
            string colour = App.InputManager.GetCurrentSelection().name; // the hair's present colour
            // Moves Right when the current swatch is "General 01" and Left otherwise, so the
            // picked swatch differs from the current one.
            c.Press(colour == "General 01" ? "Right" : "Left"); game.Wait(0.2f);
            string picked = App.InputManager.GetCurrentSelection().name;
            Assert.NotEqual(colour, picked);
            c.Press("Submit"); game.Wait(1);
            Assert.IsType<CustomizationLayout>(Controller.CurrentLayout);

            // Submit opens the "Ready?" prompt and the next Submit confirms the hire, which leads
            // to the Office.
            c.Press("Submit"); game.Wait(1); // "Ready?"
            c.Press("Submit"); game.Wait(3);

            // Exactly the System and Office scenes remain loaded, in that order.
            Assert.Equal(new[] { "System", "Office" }, Engine.LoadedSceneNames.ToArray());
            Boxer hired = Assert.Single(GameData.GetOwnedBoxers());
            Assert.Same(boxer, hired);
            string gender = hired.GetIsFemale() ? "Female" : "Male";
            // The number of hair parts comes from the gender's Hair asset in Resources, taken from
            // the sub-variants of its first custom variant.
            int hairParts = Resources.Load<CustomizationVariantSO>($"Boxers/Customization/{gender}/Hair").CustomVariants[0].SubVariants.Length;
            Assert.Equal((hairBefore + 1) % hairParts, hired.GetBoxerCustomization().hair.partIndex);
            // The saved colorIndex must equal the position in GeneralMaterials of the material
            // named like the picked swatch. FindIndex gives -1 when no name matches, which fails
            // the assertion.
            Assert.Equal(System.Array.FindIndex(App.BoxersManager.GeneralMaterials, m => m.name == picked), hired.GetBoxerCustomization().hair.colorIndex);
            Assert.Empty(game.Errors);
        }

        [Fact]
        public void ABoxerUnlockedByAStoryIsANewCareersCandidateAndIsHiredWithHisDescription()
        {
            using var game = new Game();
            var c = game.Commands;
            // The unlock flag is set before the title loads, so career mode sees it when it opens.
            PlayerPrefs.SetInt("UNLOCK_AXEL", 1);      // as An Underdog Story's ending leaves it
            game.Wait(12);
            c.Press("Submit");
            game.Wait(2);
            c.Call("TitleMainLayout.OnSelectCareerMode", new[] { "TitleCareerLayout" });
            game.Wait(2);
            c.Press("Submit"); game.Wait(1);       // "Axel is now recruitable in Career mode!"
            c.Call("TitleCareerLayout.OnSelectNewGame", new string[0]);
            game.Wait(5);
            c.Press("Right"); game.Wait(0.5f);
            c.Press("Submit"); game.Wait(1);
            c.Press("Submit"); game.Wait(3);
            c.Press("Submit"); game.Wait(0.5f);    // closes the recruitment tutorial

            // Pressing Left from the first candidate wraps to the last entry of the list.
            c.Press("Left"); game.Wait(0.5f);      // the unlocked boxers follow the eight candidates
            Assert.Equal("Axel", Controller.CurrentBoxer.GetName());
            Assert.Equal("A scrappy fighter from the docks who never stays down.", Text("Recruitment/Layouts/BoxerLayout/CurrentCandidate/descriptionText"));
            // Submit on the candidate screen hires directly, without passing through
            // customization.
            c.Press("Submit"); game.Wait(3);

            Assert.Equal(new[] { "System", "Office" }, Engine.LoadedSceneNames.ToArray());
            Boxer axel = Assert.Single(GameData.GetOwnedBoxers());
            Assert.True(axel.GetBoxerCustomization().head.isStoryModeCustomized);
            Assert.Equal("A scrappy fighter from the docks who never stays down.", axel.BoxerDescription);
            c.Press("Submit"); game.Wait(1);       // closes the Office tutorial
            // Opening the boxer list with a story-customized boxer in the roster must not log
            // errors.
            c.Call("OfficeSceneController.OpenBoxerListUI", new string[0]);
            game.Wait(1);
            Assert.Empty(game.Errors);
        }

        [Fact]
        public void CandidatesAreGeneratedFromTheArchetypeTierAndNameData()
        {
            using var game = NewCareerInRecruitment(managerHired: true);
            var names = DataManager.CommonData;
            game.Commands.Press("Submit"); // closes the recruitment tutorial
            game.Wait(0.3f);

            // Steps through all eight candidates, checking each against the name lists for its
            // gender.
            for (int i = 0; i < 8; i++)
            {
                Boxer boxer = Controller.CurrentBoxer;
                BoxersNames list = boxer.GetIsFemale() ? names.FemaleBoxersNames : names.MaleBoxersNames;
                Assert.Contains(boxer.GetName(), list.FirstNames);
                Assert.Contains(boxer.GetSurName(), list.Surnames);
                // Genders alternate: even positions are male and odd positions are female.
                Assert.Equal(i % 2 == 1, boxer.GetIsFemale());
                // InRange is inclusive, so the stat total must lie between 83 and 120.
                Assert.InRange(boxer.GetStatTotal(), 105 - 15 - 7, 105 + 15);
                Assert.Equal((BoxerArchetype)boxer.archetypeIndex, boxer.GetBoxerArchetype());
                Assert.False(string.IsNullOrEmpty(boxer.BoxerDescription));
                game.Commands.Press("Right");
                game.Wait(0.3f);
            }
        }

        [Fact]
        public void AnEmptyNameIsRefusedAndATwoWordNameIsKept()
        {
            using var game = NewCareerInRecruitment(managerHired: true);
            // Each tapped key is followed by a 0.3 second wait.
            void Tap(params string[] keys) { foreach (string key in keys) { game.Commands.Press(key); game.Wait(0.3f); } }
            Tap("Submit"); // closes the recruitment tutorial
            Boxer boxer = Controller.CurrentBoxer;
            string original = boxer.GetFullName();
            Tap("Secondary");
            Tap("Submit"); // closes the customization tutorial
            Tap("North"); // the name item is selected first: opens the keyboard
            Assert.IsType<BoxerNameKeyboardInput>(Controller.CurrentLayout);

            // One Submit per character of the full name, including the space, empties the field.
            // The cursor starts on Backspace.
            for (int i = 0; i < original.Length; i++) Tap("Submit"); // Backspace
            Tap("Right", "Submit"); // Save
            // Saving an empty name raises the alert instead of renaming the boxer.
            Assert.Equal("Invalid Name", Text("AlertManager/root/PopupAlert(Clone)/Title"));
            // Back dismisses the alert, and the boxer keeps the name it had before.
            Tap("Back");
            Assert.Equal(original, boxer.GetFullName());

            Tap("Right", "Right", "Submit", "Right", "Submit", "Left", "Left", "Submit", "Right", "Submit", "Right", "Submit"); // A b _ A b
            // Three Lefts return the cursor to Save from where the typing ended.
            Tap("Left", "Left", "Left", "Submit"); // Save
            Tap("Submit"); // confirm
            game.Wait(1);

            Assert.Equal("Ab Ab", boxer.GetFullName());
            Assert.IsType<CustomizationLayout>(Controller.CurrentLayout);
        }

        [Theory]
        [InlineData(1000, true)]
        [InlineData(100, false)]
        public void HiringStaffCostsTheMonthlyCostAndIsRefusedWhenCashIsShort(int cash, bool hired)
        {
            // Opening on the staff layout needs isBoxerRecruitment false. One owned boxer is added
            // as well.
            using var game = NewCareerInRecruitment(managerHired: true, isBoxerRecruitment: false, ownedBoxers: 1);
            // Cash is set after the helper, so the career's starting cash plays no part.
            GameData.SetCash(cash);
            var c = game.Commands;
            Assert.IsType<RecruitmentStaffLayout>(Controller.CurrentLayout);
            c.Press("Submit"); game.Wait(0.5f); // closes the staff tutorial
            StaffSO staff = App.StaffsManager.StaffSO[0];
            Assert.Equal(staff.staffName, Text("Recruitment/Layouts/StaffLayout/CurrentStaff/staffName"));
            Assert.Equal(StaffType.Trainer, staff.staffType);

            // The first Submit picks the trainer shown and the second confirms. When cash is
            // short, a third Submit dismisses the refusal popup.
            c.Press("Submit"); game.Wait(1);
            c.Press("Submit"); game.Wait(1);
            if (!hired) { c.Press("Submit"); game.Wait(1); } // "Not enough money..."

            Assert.Equal(hired, GameData.GetTrainer().isHired);
            // A hire deducts StaffMonthlyCost(0) once, for example 1000 minus that cost. A refusal
            // leaves cash untouched.
            Assert.Equal(hired ? cash - StaffsManager.StaffMonthlyCost(0) : cash, GameData.GetCash());
            if (hired) Assert.Equal(staff.staffName, GameData.GetTrainer().name);
            Assert.Empty(game.Errors);
        }

        [Fact]
        public void AFullRosterShowsTheBoxerLimitAndGoesBackToTheOffice()
        {
            // The roster is already full on entry, so the alert appears without any input.
            using var game = NewCareerInRecruitment(managerHired: true, ownedBoxers: RecruitmentSceneController.BOXER_LIMIT);
            Assert.Equal("Boxer limit", Text("AlertManager/root/PopupAlert(Clone)/Title"));
            Assert.Equal("Only 5 boxers can be hired at one time.", Text("AlertManager/root/PopupAlert(Clone)/Body"));
            // Submit dismisses the alert, and the scene returns to the Office without hiring
            // anyone.
            game.Commands.Press("Submit");
            game.Wait(3);
            Assert.Equal(new[] { "System", "Office" }, Engine.LoadedSceneNames.ToArray());
            Assert.Equal(RecruitmentSceneController.BOXER_LIMIT, GameData.GetOwnedBoxers().Count);
        }
    }
}
