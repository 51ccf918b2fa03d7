/*
 * Runs the recruitment scene. It builds a list of candidate boxers, lets the player cycle through
 * them, customize one's looks, name and colours, and hire the current one. Start picks the opening
 * layout from manager, mode and story state, and GenerateBoxers fills generatedBoxers before
 * OnChangeBoxer sets CurrentBoxer and PreviousBoxer from boxerIndex. Layouts are reached through
 * fixed slots of the inherited layouts array. The palette layouts call back into OnChangedColor or
 * OnDidntChangeColor, which restore canDisableLayouts once no scheduled function is pending.
 * Hiring adds the boxer to GameData and updates achievements, then either finishes a story scene
 * or returns to the office.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Random = UnityEngine.Random;

namespace wcbm
{
    public class RecruitmentSceneController : SceneController
    {
        /// <summary>
        /// Start stops recruitment with an alert once owned boxers reach this count, so with 5
        /// owned no candidates are generated.
        /// </summary>
        public const int BOXER_LIMIT = 5;

        /// <summary>
        /// Number of random amateur candidates, generated before any unlocked story boxers are
        /// appended.
        /// </summary>
        private const int RECRUITABLE_BOXERS_COUNT = 8;
        /// <summary>
        /// Cap on story boxers added per visit; when more qualify, they are sampled down to this
        /// many.
        /// </summary>
        private const int UNLOCKABLE_BOXERS_COUNT = 3;


        /// <summary>
        /// Pools that AddStoryBoxerSkill draws prefixes and suffixes from, either by name or at
        /// random.
        /// </summary>
        [SerializeField] private List<BoxerSkillPrefixSO> availablePrefixes = new List<BoxerSkillPrefixSO>();
        [SerializeField] private List<BoxerSkillSuffixSO> availableSuffixes = new List<BoxerSkillSuffixSO>();
        /// <summary>
        /// Candidates in display order. boxerIndex points at CurrentBoxer within this list and
        /// wraps at both ends.
        /// </summary>
        private List<Boxer> generatedBoxers = new List<Boxer>();
        private int boxerIndex;

        public GameObject customizationButton;
        /// <summary>
        /// Each accessor reads a fixed slot of the layouts array, so the inspector order must match
        /// slots 0 to 7. The as cast yields null when a slot holds another type.
        /// </summary>
        private RecruitmentBoxerLayout boxerLayout { get { return layouts[0] as RecruitmentBoxerLayout; } }
        private RecruitmentStaffLayout staffLayout { get { return layouts[1] as RecruitmentStaffLayout; } }
        private CustomizationLayout maleCustomizationLayout { get { return layouts[2] as CustomizationLayout; } }
        private CustomizationLayout femaleCustomizationLayout { get { return layouts[3] as CustomizationLayout; } }
        private ColorPaletteLayout colorPaletteLayout { get { return layouts[4] as ColorPaletteLayout; } }
        private RecruitmentManagerLayout managerLayout { get { return layouts[5] as RecruitmentManagerLayout; } }
        private BoxerNameKeyboardInput keyboardInputLayout { get { return layouts[6] as BoxerNameKeyboardInput; } }
        private ColorPaletteLayout colorPaletteLayoutFemale { get { return layouts[7] as ColorPaletteLayout; } }
        public Boxer CurrentBoxer { get; private set; }
        public Boxer PreviousBoxer { get; private set; }

        /// <summary>
        /// Set by OnChangeBoxer from the head customization flag of the current candidate.
        /// </summary>
        public bool IsBoxerUnlockable { get; private set; }
        public bool IsChangingName { get; set; }

        private IEnumerator Start()
        {
            // Every layout starts hidden; the ChangeLayout call at the end shows the chosen one.
            foreach (var layout in layouts)
            {
                layout.gameObject.SetActive(false);
            }

            if (GameData.Current.IsBoxerRecruitment)
            {
                int ownedBoxerCount = GameData.GetOwnedBoxers().Count;

                // With the limit reached, the alert's callback is the only way onward. The
                // coroutine ends here, before generating candidates or choosing a layout.
                if (ownedBoxerCount >= BOXER_LIMIT)
                {
                    string message = LocalizationManager.RealtimeTextLocalization("Only {BOXER_LIMIT} boxers can be hired at one time.");
                    // The placeholder is replaced after localization, so translated text must keep
                    // the {BOXER_LIMIT} token.
                    message = message.Replace("{BOXER_LIMIT}", BOXER_LIMIT.ToString());
                    App.AlertManager.ShowAlert("Boxer limit", message, "Continue", () => LoadOffice());
                    yield break;
                }

                GenerateBoxers();
            }

            //Don't allow customization in story mode
            var gamemode = GameData.GetGameMode();

            if (gamemode == GameMode.StoryMode)
            {
                customizationButton.SetActive(false);
            }
            else
            {
                customizationButton.SetActive(true);
            }

            //Wait a frame for the layouts to update
            yield return null;

            if (layouts == null || layouts.Length == 0)
            {
                yield break;
            }

            // Without a hired manager, or with no manager at all, slot 5 (manager) opens.
            // Otherwise slot 0 opens for boxer recruitment or slot 1 for staff.
            int layoutIndex = (GameData.GetManager()?.isHired ?? false) ? (GameData.Current.IsBoxerRecruitment ? 0 : 1) : 5;

            // Story recruit actions override that choice: Recruit_Axel or Recruit_Boxer open slot
            // 0, and Recruit_Staff alone opens slot 1.
            if (StoryManager.GetActionIdentifier("Recruit_Axel") || StoryManager.GetActionIdentifier("Recruit_Staff") || StoryManager.GetActionIdentifier("Recruit_Boxer"))
                layoutIndex = StoryManager.GetActionIdentifier("Recruit_Axel") || StoryManager.GetActionIdentifier("Recruit_Boxer") ? 0 : 1;
            // At most one of the two flags is true here, so at most one tutorial is shown.
            CheckShowTutorial(layoutIndex == 0, layoutIndex == 1);
            ChangeLayout(layouts[layoutIndex]);
        }

        private void LoadOffice()
        {
            App.AudioManager.PlaySfx("window transition 1", 1.0f);
            App.GameManager.UnloadAndGo(SceneName.Office);
        }

        /// <summary>
        /// Shows the recruitment tutorial for the layout being opened, unless that tutorial is
        /// already marked completed.
        /// </summary>
        private void CheckShowTutorial(bool isBoxerRecruitment, bool isStaffRecruitment)
        {
            if (isBoxerRecruitment)
            {
                if (!GameData.GetTutorialCompleted(TutorialType.Recruitment.ToString()))
                {
                    App.TutorialManager.ShowTutorial(TutorialType.Recruitment);
                    return;
                }
            }

            if (isStaffRecruitment)
            {
                if (!GameData.GetTutorialCompleted(TutorialType.StaffRecruitment.ToString()))
                {
                    App.TutorialManager.ShowTutorial(TutorialType.StaffRecruitment);
                }
            }
        }

        public override void GoToPreviousLayout()
        {
            // During a story recruit action the back input does nothing, which keeps the player on
            // the recruitment step.
            if (StoryManager.GetActionIdentifier("Recruit_Axel") || StoryManager.GetActionIdentifier("Recruit_Staff") || StoryManager.GetActionIdentifier("Recruit_Boxer"))
                return;
            
            //If player is in a tutorial - they need to Recruit a boxer so don't allow player to go to office
            if (GameData.GetGameMode() != GameMode.StoryMode && !GameData.GetTutorialCompleted(TutorialType.Roster.ToString()) && GameData.GetOwnedBoxers().Count > 0)
            {
                // The block applies only to the top-level layouts; customization, palette and
                // keyboard layouts can still go back. It also needs the office hub tutorial
                // completed, otherwise the checks below run.
                if (currentLayout != maleCustomizationLayout && currentLayout != femaleCustomizationLayout
                    && currentLayout != colorPaletteLayout && currentLayout != colorPaletteLayoutFemale && currentLayout != keyboardInputLayout)
                {
                    if (GameData.GetTutorialCompleted(TutorialType.OfficeHub.ToString()))
                    {
                        App.AlertManager.ShowAlert("Boxer Recruitment", "Hire a boxer to continue.", "Continue");
                        return;
                    }
                }
            }

            if (currentLayout == maleCustomizationLayout || currentLayout == femaleCustomizationLayout)
            {
                // Discarding needs confirmation. The transition sound plays when the prompt opens,
                // not on confirm.
                App.AlertManager.ShowPrompt("Customization", "Are you sure you want to discard all the changes?", "Confirm", "Decline", () =>
                {
                    // Only the name and surname are reset to their original values here.
                    CurrentBoxer.SetName(CurrentBoxer.GetOriginalName());
                    CurrentBoxer.SetSurName(CurrentBoxer.GetOriginalSurName());
                    canDisableLayouts = true;
                    base.GoToPreviousLayout();
                    // Back is called on whichever layout is current after the base step.
                    currentLayout.Back();
                });
                App.AudioManager.PlaySfx("window transition 1");
            }
            else if (currentLayout == boxerLayout || currentLayout == staffLayout)
            {
                // From the list layouts the player leaves for the office only when owning a boxer;
                // with none, back does nothing.
                if (GameData.GetOwnedBoxers().Count > 0)
                {
                    App.GameManager.UnloadAndGo(SceneName.Office);
                }
            }
            else if (currentLayout == managerLayout)
            {
                // The manager layout leads back to the title only in career mode; in other modes
                // back is ignored.
                if (GameData.GetGameMode() == GameMode.CareerMode)
                {
                    App.AudioManager.PlaySfx("window transition 1");
                    App.GameManager.UnloadAndGo(SceneName.Title);
                }
            }
            else
            {
                base.GoToPreviousLayout();
            }
        }

        /// <summary>
        /// Goes back without any of the story, tutorial or discard checks above, re-enabling layout
        /// disabling first.
        /// </summary>
        public void BasePreviousLayout()
        {
            canDisableLayouts = true;
            base.GoToPreviousLayout();
        }

        private void GenerateBoxers()
        {
            // The Axel story step yields a single Bronze candidate named Axel and skips both
            // random generation and unlockables.
            if (StoryManager.GetActionIdentifier("Recruit_Axel"))
            {
                Boxer boxer = App.BoxersManager.GenerateBoxer(BoxerTier.Bronze, "Axel");

                generatedBoxers.Add(boxer);

                OnChangeBoxer();
                return;
            }

            for (int i = 0; i < RECRUITABLE_BOXERS_COUNT; i++)
            {
                Boxer tempBoxer;
                bool descriptionStillDuplicated = false;
                int tryCount = 0;
                // The outer loop regenerates the whole boxer whenever the inner loop gives up on
                // finding a unique description.
                do
                {
                    //Eight boxers total, half male or female
                    tempBoxer = App.BoxersManager.GenerateBoxer(BoxerTier.Amateur, "", "", false, i % 2 == 1);

                    tryCount = 0;
                    // A candidate clashes when an earlier one has the same archetype and
                    // description index. Each clash regenerates only the description, and the flag
                    // is cleared after each attempt. It stays true only when the fifth attempt
                    // breaks out, which sends the outer loop round again with a fresh boxer. For
                    // example, a clash fixed on the second regeneration leaves the flag false and
                    // the boxer is kept.
                    while (generatedBoxers.FindIndex(
                        item => item.archetypeIndex == tempBoxer.archetypeIndex &&
                        item.descriptionIndex == tempBoxer.descriptionIndex) >= 0)
                    {
                        descriptionStillDuplicated = true;
                        Debug.Log("Found matching desc! Re-generating new desc!");
                        App.BoxersManager.GenerateNewDescription(tempBoxer);
                        tryCount++;
                        if (tryCount >= 5)
                        {
                            Debug.Log("[RecruitmentSceneController] GenerateBoxers() | Tried too many times to generate new description, re-generating boxer instead");
                            break;
                        }
                        descriptionStillDuplicated = false;
                    }
                } while (descriptionStillDuplicated);

                generatedBoxers.Add(tempBoxer);
            }

            //Our current play progress is not in story mode and they have boxers, allow to generate other story boxers to rehire
            if (GameData.GetGameMode() != GameMode.StoryMode)
            {
                // Each block below adds a story boxer only if three conditions hold: its
                // PlayerPrefs flag is 1 (a missing key reads as 0), GameData allows rehiring, and
                // no owned boxer has the same full name.
                List<Boxer> unlockableBoxers = new List<Boxer>();

                //sugarray
                if (PlayerPrefs.GetInt("UNLOCK_SUGARRAY") == 1)
                {
                    if (GameData.CanRehireBoxer("Sugar Ray"))
                    {
                        Boxer storyBoxer = App.BoxersManager.GenerateStoryBoxer(StoryUnlockable.SugarRay);
                        bool isFound = false;
                        foreach (Boxer b in GameData.GetOwnedBoxers())
                        {
                            if (b.GetFullName() == storyBoxer.GetFullName())
                            {
                                isFound = true;
                            }
                        }
                        if (isFound == false)
                        {
                            unlockableBoxers.Add(storyBoxer);
                        }                                      
                    }
                }

                //Axel
                if (PlayerPrefs.GetInt("UNLOCK_AXEL") == 1)
                {
                    if (GameData.CanRehireBoxer("Axel"))
                    {
                        Boxer storyBoxer = App.BoxersManager.GenerateStoryBoxer(StoryUnlockable.Axel);
                        bool isFound = false;
                        foreach (Boxer b in GameData.GetOwnedBoxers())
                        {
                            if (b.GetFullName() == storyBoxer.GetFullName())
                            {
                                isFound = true;
                            }
                        }
                        if (isFound == false)
                        {
                            unlockableBoxers.Add(storyBoxer);
                        }
                    }

                }

                //Jacqui
                if (PlayerPrefs.GetInt("UNLOCK_JACQUI") == 1)
                {
                    if (GameData.CanRehireBoxer("Jacqui"))
                    {
                        Boxer storyBoxer = App.BoxersManager.GenerateStoryBoxer(StoryUnlockable.Jacqui);
                        bool isFound = false;
                        foreach (Boxer b in GameData.GetOwnedBoxers())
                        {
                            if (b.GetFullName() == storyBoxer.GetFullName())
                            {
                                isFound = true;
                            }
                        }
                        if (isFound == false)
                        {
                            unlockableBoxers.Add(storyBoxer);
                        }
                    }

                }


                //Sid
                if (PlayerPrefs.GetInt("UNLOCK_SID") == 1)
                {
                    if (GameData.CanRehireBoxer("Sid"))
                    {
                        Boxer storyBoxer = App.BoxersManager.GenerateStoryBoxer(StoryUnlockable.Sid);
                        bool isFound = false;
                        foreach (Boxer b in GameData.GetOwnedBoxers())
                        {
                            if (b.GetFullName() == storyBoxer.GetFullName())
                            {
                                isFound = true;
                            }
                        }
                        if (isFound == false)
                        {
                            unlockableBoxers.Add(storyBoxer);
                        }
                    }
                }

                //DICK - DickSpencer
                if (PlayerPrefs.GetInt("UNLOCK_DICK") == 1)
                {
                    if (GameData.CanRehireBoxer("Dick"))
                    {
                        Boxer storyBoxer = App.BoxersManager.GenerateStoryBoxer(StoryUnlockable.DickSpencer);
                        bool isFound = false;
                        foreach (Boxer b in GameData.GetOwnedBoxers())
                        {
                            if (b.GetFullName() == storyBoxer.GetFullName())
                            {
                                isFound = true;
                            }
                        }
                        if (isFound == false)
                        {
                            unlockableBoxers.Add(storyBoxer);
                        }
                    }

                }

                //RockyMarciano
                if (PlayerPrefs.GetInt("UNLOCK_ROCKY") == 1)
                {
                    if (GameData.CanRehireBoxer("Rocky"))
                    {
                        Boxer storyBoxer = App.BoxersManager.GenerateStoryBoxer(StoryUnlockable.RockyMarciano);
                        bool isFound = false;
                        foreach (Boxer b in GameData.GetOwnedBoxers())
                        {
                            if (b.GetFullName() == storyBoxer.GetFullName())
                            {
                                isFound = true;
                            }
                        }
                        if (isFound == false)
                        {
                            unlockableBoxers.Add(storyBoxer);
                        }
                    }

                }

                //TeddyRoosevelt
                if (PlayerPrefs.GetInt("UNLOCK_TEDDY") == 1)
                {
                    if (GameData.CanRehireBoxer("Teddy"))
                    {
                        Boxer storyBoxer = App.BoxersManager.GenerateStoryBoxer(StoryUnlockable.TeddyRoosevelt);
                        bool isFound = false;
                        foreach (Boxer b in GameData.GetOwnedBoxers())
                        {
                            if (b.GetFullName() == storyBoxer.GetFullName())
                            {
                                isFound = true;
                            }
                        }
                        if (isFound == false)
                        {
                            unlockableBoxers.Add(storyBoxer);
                        }
                    }

                }

                //SueFox
                if (PlayerPrefs.GetInt("UNLOCK_SUE") == 1)
                {
                    if (GameData.CanRehireBoxer("Sue Fox"))
                    {
                        Boxer storyBoxer = App.BoxersManager.GenerateStoryBoxer(StoryUnlockable.SueTiger);
                        bool isFound = false;
                        foreach (Boxer b in GameData.GetOwnedBoxers())
                        {
                            if (b.GetFullName() == storyBoxer.GetFullName())
                            {
                                isFound = true;
                            }
                        }
                        if (isFound == false)
                        {
                            unlockableBoxers.Add(storyBoxer);
                        }
                    }

                }

                //Only add three
                if (unlockableBoxers.Count > UNLOCKABLE_BOXERS_COUNT)
                {
                    // Samples without replacement. With 5 candidates the picks come from ranges
                    // [0,5), [0,4) and [0,3), and each pick is removed so none repeats.
                    for (int i = 0; i < UNLOCKABLE_BOXERS_COUNT; i++)
                    {
                        int rand = UnityEngine.Random.Range(0, unlockableBoxers.Count);

                        generatedBoxers.Add(unlockableBoxers[rand]);
                        Debug.Log("Adding " + unlockableBoxers[rand].GetFullName() + " to the list!");
                        unlockableBoxers.RemoveAt(rand);
                    }
                }
                else
                {
                    // Three or fewer are all appended, in block order.
                    generatedBoxers.AddRange(unlockableBoxers);
                }
            }

            // Shows the first candidate, index 0, because boxerIndex starts at 0 and the step is
            // 0.
            OnChangeBoxer();
        }

        /// <summary>
        /// A dir of 0 redisplays the current index. GetBoxerIndex wraps only one position past
        /// either end, so steps of -1 or 1 cycle through the list.
        /// </summary>
        public void OnChangeBoxer(int dir = 0)
        {
            App.AudioManager.PlaySfx("UI cursor-pan through characters");

            int newIndex = boxerIndex + dir;

            boxerIndex = GetBoxerIndex(newIndex);
            CurrentBoxer = generatedBoxers[boxerIndex];
            // Marks the candidate as unlockable from its head customization's story-mode flag.
            if (CurrentBoxer.GetBoxerCustomization().head.isStoryModeCustomized)
            {
                IsBoxerUnlockable = true;
            }
            else
            {
                IsBoxerUnlockable = false;
            }

            // PreviousBoxer is the neighbour before CurrentBoxer in wrap order; with 11 candidates
            // and boxerIndex 0 it is index 10.
            int prevIndex = GetBoxerIndex(boxerIndex - 1);
            PreviousBoxer = generatedBoxers[prevIndex];

            boxerLayout.ShowBoxer();
        }

        public void UpdateBoxerCustomization(BoxerCustomization bc)
        {
            // Writes to the entry that OnChangeBoxer last assigned to CurrentBoxer.
            generatedBoxers[boxerIndex].SetBoxerCustomization(bc);
        }

        /// <summary>
        /// Wraps -1 to the last index and Count to 0; with 8 entries, 8 becomes 0 and -1 becomes 7.
        /// Other values pass through unchanged.
        /// </summary>
        private int GetBoxerIndex(int index)
        {
            if (index < 0)
            {
                index = generatedBoxers.Count - 1;
            }

            if (index >= generatedBoxers.Count)
            {
                index = 0;
            }

            return index;
        }

        public void OpenCustomization()
        {
            // Customization is refused in story mode. Otherwise, opening it marks the
            // BoxerCustomization tutorial complete and picks the layout by GetIsFemale.
            if(GameData.GetGameMode() != GameMode.StoryMode)
            {
                GameData.SetTutorialCompleted("BoxerCustomization", true);
                ChangeLayout(CurrentBoxer.GetIsFemale() ? femaleCustomizationLayout : maleCustomizationLayout);
            }
        }

        public void OnBoxerHireConfirm()
        {
            // BlockInput is set and never cleared here, so only the first confirm takes effect
            // while the scene stays loaded.
            if (BlockInput)
                return;

            App.AudioManager.PlaySfx("Hire");
            BlockInput = true;

            if (StoryManager.GetActionIdentifier("Recruit_Axel"))
            {
                // If an owned boxer's name already contains Axel, the story scene finishes without
                // adding a second copy.
                if(GameData.GetOwnedBoxers().Any(b => b.GetName().Contains("Axel")))
                {
                    Scheduler(() =>
                    {
                        StoryManager.FinishScene();
                    }, 2);
                    return;
                }
            }

            // Stores the boxer and stamps its last fight date with the current game date. It then
            // raises the Three's a Crowd progress to the owned count if that is higher.
            GameData.AddBoxer(CurrentBoxer);
            App.BoxersManager.CheckTierAchievements(CurrentBoxer);
            CurrentBoxer.SetLastFightDate(GameData.GetCurrentDate());
            AchievementsManager.GetAchievement("Three's a Crowd").SetProgressIfHigher(GameData.GetOwnedBoxers().Count);

            // Story recruit steps end by finishing the story scene instead of returning to the
            // office.
            if (StoryManager.GetActionIdentifier("Recruit_Axel") || StoryManager.GetActionIdentifier("Recruit_Boxer"))
            {
                Scheduler(() =>
                {
                    StoryManager.FinishScene();
                }, 2);
                return;
            }

            // The RecruitmentAnother tutorial is marked done only for hires made outside story
            // mode after ClockingOut is complete.
            if (GameData.GetTutorialCompleted(TutorialType.ClockingOut.ToString()) && GameData.GetGameMode() != GameMode.StoryMode)
            {
                GameData.SetTutorialCompleted(TutorialType.RecruitmentAnother.ToString(), true);
            }

            // Story boxers hired in career mode get their innate skill here; AddStoryBoxerSkill
            // returns early for every other name.
            if (GameData.GetGameMode() == GameMode.CareerMode)
            {
                AddStoryBoxerSkill(CurrentBoxer);
            }

            App.AudioManager.PlaySfx("window transition 1");
            Scheduler(() =>
            {
                App.GameManager.UnloadAndGo(SceneName.Office);
            }, 1.0f);
        }

        //We hardcode some skills to default values for story boxers. For the rest we randomize
        public void AddStoryBoxerSkill(Boxer boxer)
        {
            BoxerSkillPrefixSO ChosenPrefix;
            BoxerSkillSuffixSO ChosenSuffix;
            // Names are matched by substring in this order. Sugar and Rocky get fixed pairs, while
            // Axel, Jacqui, Sid and Dick get random ones; any other name returns with no skill.
            if (boxer.GetName().Contains("Sugar"))
            {
                // FirstOrDefault yields null when no pool entry's prefix or suffix has that name,
                // which the null check below catches.
                ChosenPrefix = availablePrefixes.FirstOrDefault(a => a.prefix.ToString() == "Fatal");
                ChosenSuffix = availableSuffixes.FirstOrDefault(a => a.suffix.ToString() == "Counter");
            }
            else if (boxer.GetName().Contains("Rocky"))
            {
                ChosenPrefix = availablePrefixes.FirstOrDefault(a => a.prefix.ToString() == "Quick");
                ChosenSuffix = availableSuffixes.FirstOrDefault(a => a.suffix.ToString() == "Brace");
            }
            else if (boxer.GetName().Contains("Axel") || boxer.GetName().Contains("Jacqui") ||
                    boxer.GetName().Contains("Sid") || boxer.GetName().Contains("Dick"))
            {
                ChosenPrefix = availablePrefixes.GetRandom();
                ChosenSuffix = availableSuffixes.GetRandom();
            }
            else
            {
                return;
            }

            if (ChosenPrefix == null || ChosenSuffix == null)
            {
                Debug.LogError("Prefix and Suffix are null.");
                return;
            }

            Skill skill = new Skill
            {
                prefix = ChosenPrefix.prefix,
                suffix = ChosenSuffix.suffix,
            };

            // The skill is recorded in GameData under name and surname as well as added to the
            // boxer. Three of a Kind progress is then raised to the innate skill count.
            GameData.AddLearnedSkill(boxer.GetName(), boxer.GetSurName(), skill.GetSkillName(), skill.GetDescription());
            boxer.AddSkill(skill);
            AchievementsManager.GetAchievement("Three of a Kind").SetProgressIfHigher(boxer.GetInnateSkills().Count);
        }

        public void OpenKeyboardInput()
        {
            ChangeLayout(keyboardInputLayout);
        }

        public void OpenColorPalette(CustomizationPart customizationPart)
        {
            // Layout disabling is switched off before the palette opens and restored by
            // WaitForPaletteExit after the palette is left.
            canDisableLayouts = false;
            ChangeLayout(colorPaletteLayout);
            // OnInit runs after ChangeLayout, so the palette's selection is stored once it is the
            // current layout.
            colorPaletteLayout.OnInit(customizationPart);
        }

        public void OpenColorPaletteFemale(CustomizationPart customizationPart)
        {
            canDisableLayouts = false;
            ChangeLayout(colorPaletteLayoutFemale);
            colorPaletteLayoutFemale.OnInit(customizationPart);
        }

        public void OnChangedColor()
        {
            // Back from a palette layout falls through to the base step in GoToPreviousLayout,
            // unless a story recruit action blocks it.
            GoToPreviousLayout();

            StartCoroutine(WaitForPaletteExit());
        }

        public void OnDidntChangeColor()
        {
            StartCoroutine(WaitForPaletteExit());
        }

        private IEnumerator WaitForPaletteExit()
        {
            // Polls each frame until no scheduled function is pending, and only then allows
            // layouts to be disabled again.
            yield return new WaitUntil(() => !HasScheduledFunction);
            canDisableLayouts = true;
        }
    }
}
