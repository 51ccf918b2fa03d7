/*
 * Creates and configures boxers for the game: random generated fighters, existing rivals, and
 * fixed story characters. Each creation path takes a persistent ID from PlayerPrefs. It then fills
 * in training data, innate stats, a possible skill and appearance, and ends in GenerateNewStats,
 * which splits a tier-based stat budget across a randomly chosen archetype. The same component
 * also serves later queries: per-archetype maximum stats, tier thresholds and next tiers, tier
 * achievements, and which advanced workout a boxer's stats unlock. Inspector assets (archetypes,
 * tier totals, skill parts, materials, customization variants) must be assigned before any
 * generation call.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;
using NoxLibrary;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using static NoxLibrary.Extensions;



namespace wcbm {
    /// <summary>
    /// Scene component that holds the inspector data used to build boxers. Its methods keep no
    /// per-boxer state of their own and write only into the Boxer passed or created.
    /// </summary>
    public class BoxersManager : MonoBehaviour {

        #region Inspector

        /// <summary>
        /// Indexed by an archetype number: GenerateNewStats stores the picked index and also casts
        /// it to BoxerArchetype, so the array order must match the enum order.
        /// </summary>
        [SerializeField] BoxerArchetypeSO[] boxerArchetypes = null;
        /// <summary>
        /// Holds one total stat budget per tier. GetTierTotalStats reads these as budgets, and
        /// GetOpponentTier reads them as ascending upper thresholds.
        /// </summary>
        [SerializeField] BoxerTierSO boxerTier = null;
        [SerializeField] StatsTrainingSO[] statsTrainings = null;
        /// <summary>
        /// CheckForRandomSkill picks one prefix and one suffix at random, so each array needs at
        /// least one entry once the 10% roll succeeds.
        /// </summary>
        [SerializeField] BoxerSkillPrefixSO[] skillPrefixTrainings = null;
        [SerializeField] BoxerSkillSuffixSO[] skillSuffixTrainings = null;
        /// <summary>
        /// GenerateCustomization draws colour indices from the lengths of generalMaterials or
        /// skinMaterials, depending on whether a variant uses general colours.
        /// </summary>
        [SerializeField] Material[] generalMaterials = null;
        [SerializeField] Material[] uiGeneralMaterials = null;
        [SerializeField] Material[] skinMaterials = null;
        [SerializeField] Material[] uiSkinMaterials = null;
        /// <summary>
        /// Lets this field keep values that were serialized under the name boxerCustomVariants.
        /// </summary>
        [FormerlySerializedAs("boxerCustomVariants")]
        [SerializeField] CustomizationVariantSO[] maleBoxerCustomVariants = null;
        /// <summary>
        /// Used instead of the male list whenever the boxer is female.
        /// </summary>
        [SerializeField] CustomizationVariantSO[] femaleBoxerCustomVariants = null;

        /// <summary>
        /// Each entry below supplies a description, a portrait sprite and head, skin, glove, trunks
        /// and boots indices that GenerateStoryBoxer and GetBoxerCustomSprite read.
        /// </summary>
        [Header("STORY UNLOCKABLE BOXERS")]
        [SerializeField] ScenarioCustomBoxer sugarRayRobinson;
        [SerializeField] ScenarioCustomBoxer axel;
        [SerializeField] ScenarioCustomBoxer jacqui;
        [SerializeField] ScenarioCustomBoxer sid;
        [SerializeField] ScenarioCustomBoxer dickSpencer;
        [SerializeField] ScenarioCustomBoxer rockyMarciano;
        [SerializeField] ScenarioCustomBoxer sueTiger;
        [SerializeField] ScenarioCustomBoxer teddyRoosevelt;

		#endregion

		#region Variables
		/// <summary>
		/// These properties return the serialized arrays themselves, so callers share and can
		/// mutate the same instances.
		/// </summary>
		public StatsTrainingSO[] StatsTrainings => statsTrainings;
        public BoxerSkillPrefixSO[] SkillPrefixTrainings => skillPrefixTrainings;
        public BoxerSkillSuffixSO[] SkillSuffixTrainings => skillSuffixTrainings;

        public Material[] GeneralMaterials => generalMaterials;
        public Material[] UIGeneralMaterials => uiGeneralMaterials;
        public Material[] SkinMaterials => skinMaterials;
        public Material[] UISkinMaterials => uiSkinMaterials;

        /// <summary>
        /// Random.value is in [0,1], so the comparison in GenerateBoxer passes true to SetOrthodox
        /// about 30% of the time.
        /// </summary>
        const float southPawGenerationChance = 0.3f;

        #endregion

        #region Public Methods

        /// <summary>
        /// Random.value below rivalChance (5% by default) tries to reuse a saved rival of the same
        /// rank and sex. Otherwise, or when that pick yields null, a new non-rival boxer is
        /// generated with a random name.
        /// </summary>
        public Boxer GetGeneratedBoxerOrRival(BoxerTier tier, bool isFemale, float rivalChance = 0.05f) {
            float randomChance = Random.value;

            if (randomChance < rivalChance) {
				return GameData.GetRivalBoxers().Where(rival => 
                rival.GetBoxerRank() == tier && rival.GetIsFemale() == isFemale).RandomOrDefault() ?? 
                GenerateBoxer(tier, "", "", false, isFemale, false, false);
            } 

			return GenerateBoxer(tier, "", "", false, isFemale, false, false);
        }

		/// <summary>
		/// An empty name and surname together mean "pick random names". A boxer whose name is in
		/// the fixed list below is always given SetOrthodox(true). Rivals skip the default
		/// seven-day schedule. The returned boxer comes from GenerateNewStats, which runs last so
		/// that archetype stats are applied after everything else.
		/// </summary>
		public Boxer GenerateBoxer(BoxerTier tier, string boxerName = "", string boxerSurname = "",
                                                                        bool isRival = false, bool isFemale = false, bool isStoryModeCustomized = false, bool makeStronger = false) {
            // In the Tiger_Lilly story scenario, while the must-win-four-rounds flag is set, the
            // requested sex is overridden and a male boxer is always produced.
            if (GameData.GetGameMode() == GameMode.StoryMode) {
                if (GameData.GetCurrentStoryScenario().Equals(StoryScenario.Tiger_Lilly) && StoryManager.GetMustWin4RoundsFight()) {
                    isFemale = false;
                } 
            }

            Boxer boxer      = new Boxer(isFemale);
            // The stored key holds the last ID handed out, and the default of -1 makes the first
            // ID 0. The counter wraps after 9999: a stored 9999 gives 10000, which becomes 0, so
            // IDs repeat after 10000 boxers.
            int    newBoxerId = PlayerPrefs.GetInt("BOXER_ID", -1) + 1;
            if (newBoxerId > 9999) {
                newBoxerId = 0; 
            }

            PlayerPrefs.SetInt("BOXER_ID", newBoxerId);
            boxer.SetId(newBoxerId);
            boxer.SetOrthodox(Random.value <= southPawGenerationChance);

            // This check runs before the "J.J." case below, so J.J. is not forced orthodox here.
            // J.J. can still be forced orthodox later by a tattoo or bandage arm part in
            // GenerateCustomization.
            if (isStoryModeCustomized || boxerName == "Axel" || boxerName == "Dick" || boxerName == "Jacqui" ||
                boxerName == "Vic" || boxerName == "Sue" || boxerName == "William") {  
                boxer.SetOrthodox(true);
            }

            if (boxerName == "Axel") {
                boxer.BoxerDescription = axel.boxerDescription;
            }

            // Only flips the flag that GenerateCustomization reads, so J.J. gets StoryManager's
            // fixed look instead of random parts.
            if (boxerName == "J.J.") {
                isStoryModeCustomized = true;
            }

            boxer.SetBoxerRank(tier);

            BoxersNames boxerNames = isFemale ? DataManager.CommonData.FemaleBoxersNames : DataManager.CommonData.MaleBoxersNames;

            // Random names are drawn only when both strings are empty. If just one is given, the
            // other stays empty. The original-name copies are recorded so the displayed name can
            // later be compared or restored.
            if (boxerName.Equals("") && boxerSurname.Equals("")) {
                boxer.SetName(boxerNames.FirstNames[Random.Range(0, boxerNames.FirstNames.Length)] ?? "");
                boxer.SetOriginalName(boxer.GetName());
                boxer.SetSurName(boxerNames.Surnames[Random.Range(0, boxerNames.Surnames.Length)] ?? "");
                boxer.SetOriginalSurName(boxer.GetSurName());
            } else {
                boxer.SetName(boxerName);
                boxer.SetOriginalName(boxerName);
                boxer.SetSurName(boxerSurname);
                boxer.SetOriginalSurName(boxerSurname);
            }

            // Random.Range with ints excludes the upper bound, so the training-session cap is 380
            // to 520.
            boxer.SetMaxTrainingSession(Random.Range(380, 521));

            if (!isRival) {
                InitializeDefaultTrainings(boxer);
            }

            boxer.SetDaysWithoutTraining();

            // Available workouts, innate stats and the random skill are set before customization
            // and stats, and none of them depend on those later steps.
            InitializeAvailableTrainings(boxer);

            InitializeInnateStats(boxer);

            CheckForRandomSkill(boxer);

            GenerateCustomization(boxer, isStoryModeCustomized);

            return GenerateNewStats(boxer, tier, false, makeStronger);
        }


        /// <summary>
        /// Builds one of the eight story characters with fixed looks and no surname, at Amateur
        /// rank. For any other value it returns null before an ID is consumed, because the ID
        /// counter is advanced only after the switch.
        /// </summary>
        public Boxer GenerateStoryBoxer(StoryUnlockable storyBoxer) {
            Boxer                        boxer;
            BoxerCustomization           customization = new BoxerCustomization();

            // Every part starts at partIndex 0 and colour 19. The switch then overrides only head,
            // body, gloves, trunks and boots (plus sportsbra for the two female characters), so
            // all other parts keep these defaults.
            foreach(var part in customization.parts) {
				part.partIndex = 0;
				part.colorIndex = 19;
			}

			switch (storyBoxer) {
                case StoryUnlockable.SugarRay:
                    boxer = new Boxer(false);
                    boxer.SetName("Sugar Ray");
                    customization.head.isStoryModeCustomized = true;
                    customization.head.partIndex             = sugarRayRobinson.boxerCustomPartIndex;
                    customization.body.colorIndex            = sugarRayRobinson.boxerSkinColorIndex;
                    customization.gloves.colorIndex          = sugarRayRobinson.gloveColorIndex;
                    customization.trunks.colorIndex          = sugarRayRobinson.trunksColorIndex;
                    customization.boots.colorIndex           = sugarRayRobinson.bootsColorIndex;
                    boxer.BoxerDescription                   = sugarRayRobinson.boxerDescription;
                    break;
                case StoryUnlockable.Axel:
                    boxer = new Boxer(false);
                    boxer.SetName("Axel");
                    customization.head.isStoryModeCustomized = true;
                    customization.head.partIndex             = axel.boxerCustomPartIndex;
                    customization.body.colorIndex            = axel.boxerSkinColorIndex;
                    customization.gloves.colorIndex          = axel.gloveColorIndex;
                    customization.trunks.colorIndex          = axel.trunksColorIndex;
                    customization.boots.colorIndex           = axel.bootsColorIndex;
                    boxer.BoxerDescription                   = axel.boxerDescription;
                    break;
                case StoryUnlockable.Jacqui:
                    boxer = new Boxer(true);
                    boxer.SetName("Jacqui");
                    customization.head.isStoryModeCustomized = true;
                    customization.head.partIndex             = jacqui.boxerCustomPartIndex;
                    customization.body.colorIndex            = jacqui.boxerSkinColorIndex;
                    customization.gloves.colorIndex          = jacqui.gloveColorIndex;
                    customization.trunks.colorIndex          = jacqui.trunksColorIndex;
                    customization.boots.colorIndex           = jacqui.bootsColorIndex;
                    customization.sportsbra.partIndex        = 1;
                    customization.sportsbra.colorIndex       = 4;
                    boxer.BoxerDescription                   = jacqui.boxerDescription;
                    break;
                case StoryUnlockable.Sid:
                    boxer = new Boxer(false);
                    boxer.SetName("Sid");
                    customization.head.isStoryModeCustomized = true;
                    customization.head.partIndex             = sid.boxerCustomPartIndex;
                    customization.body.colorIndex            = sid.boxerSkinColorIndex;
                    customization.gloves.colorIndex          = sid.gloveColorIndex;
                    customization.trunks.colorIndex          = sid.trunksColorIndex;
                    customization.boots.colorIndex           = sid.bootsColorIndex;
                    boxer.BoxerDescription                   = sid.boxerDescription;
                    break;
                case StoryUnlockable.DickSpencer:
                    boxer = new Boxer(false);
                    boxer.SetName("Dick");
                    customization.head.isStoryModeCustomized = true;
                    customization.head.partIndex             = dickSpencer.boxerCustomPartIndex;
                    customization.body.colorIndex            = dickSpencer.boxerSkinColorIndex;
                    customization.gloves.colorIndex          = dickSpencer.gloveColorIndex;
                    customization.trunks.colorIndex          = dickSpencer.trunksColorIndex;
                    customization.boots.colorIndex           = dickSpencer.bootsColorIndex;
                    boxer.BoxerDescription                   = dickSpencer.boxerDescription;
                    break;
                case StoryUnlockable.RockyMarciano:
                    boxer = new Boxer(false);
                    boxer.SetName("Rocky");
                    customization.head.isStoryModeCustomized = true;
                    customization.head.partIndex             = rockyMarciano.boxerCustomPartIndex;
                    customization.body.colorIndex            = rockyMarciano.boxerSkinColorIndex;
                    customization.gloves.colorIndex          = rockyMarciano.gloveColorIndex;
                    customization.trunks.colorIndex          = rockyMarciano.trunksColorIndex;
                    customization.boots.colorIndex           = rockyMarciano.bootsColorIndex;
                    boxer.BoxerDescription                   = rockyMarciano.boxerDescription;
                    break;
                case StoryUnlockable.TeddyRoosevelt:
                    boxer = new Boxer(false);
                    boxer.SetName("Teddy");
                    customization.head.isStoryModeCustomized = true;
                    customization.head.partIndex             = teddyRoosevelt.boxerCustomPartIndex;
                    customization.body.colorIndex            = teddyRoosevelt.boxerSkinColorIndex;
                    customization.gloves.colorIndex          = teddyRoosevelt.gloveColorIndex;
                    customization.trunks.colorIndex          = teddyRoosevelt.trunksColorIndex;
                    customization.boots.colorIndex           = teddyRoosevelt.bootsColorIndex;
                    boxer.BoxerDescription                   = teddyRoosevelt.boxerDescription;
                    break;
                case StoryUnlockable.SueTiger:
                    boxer = new Boxer(true);
                    boxer.SetName("Sue Fox");
                    customization.head.isStoryModeCustomized = true;
                    customization.head.partIndex             = sueTiger.boxerCustomPartIndex;
                    customization.body.colorIndex            = sueTiger.boxerSkinColorIndex;
                    customization.gloves.colorIndex          = sueTiger.gloveColorIndex;
                    customization.trunks.colorIndex          = sueTiger.trunksColorIndex;
                    customization.boots.colorIndex           = sueTiger.bootsColorIndex;
                    customization.sportsbra.partIndex        = 1;
                    customization.sportsbra.colorIndex       = 19;
                    boxer.BoxerDescription                   = sueTiger.boxerDescription;
                    break;
                default:
                    return null;
            }
            
            // Same wrapping counter as GenerateBoxer, shared through the "BOXER_ID" key, so story
            // and generated boxers never get the same ID until the counter wraps.
            int newBoxerId = PlayerPrefs.GetInt("BOXER_ID", -1) + 1;
            if (newBoxerId > 9999) {
                newBoxerId = 0;
            }

            PlayerPrefs.SetInt("BOXER_ID", newBoxerId);
            boxer.SetId(newBoxerId);

            boxer.SetOrthodox(true);
            boxer.SetSurName("");
            boxer.SetBoxerRank(BoxerTier.Amateur);
            boxer.SetMaxTrainingSession(Random.Range(380, 521));
            boxer.SetDaysWithoutTraining();

            // The customization is set directly here and GenerateCustomization is not called.
            // Passing isUnlockable true to GenerateNewStats keeps the inspector description
            // instead of replacing it with an archetype description.
            InitializeDefaultTrainings(boxer);
            InitializeAvailableTrainings(boxer);
            InitializeInnateStats(boxer);
            CheckForRandomSkill(boxer);
            boxer.SetBoxerCustomization(customization);

            return GenerateNewStats(boxer, boxer.GetBoxerRank(), true);
        }

        /// <summary>
        /// Returns the inspector portrait for a story character, or null for any other unlockable
        /// value.
        /// </summary>
        public Sprite GetBoxerCustomSprite(StoryUnlockable unlockable) {
            switch (unlockable) {
                case StoryUnlockable.SugarRay:
                    return sugarRayRobinson.boxerPortraitSprite;
                case StoryUnlockable.Axel:
                    return axel.boxerPortraitSprite;
                case StoryUnlockable.Jacqui:
                    return jacqui.boxerPortraitSprite;
                case StoryUnlockable.Sid:
                    return sid.boxerPortraitSprite;
                case StoryUnlockable.DickSpencer:
                    return dickSpencer.boxerPortraitSprite;
                case StoryUnlockable.RockyMarciano:
                    return rockyMarciano.boxerPortraitSprite;
                case StoryUnlockable.TeddyRoosevelt:
                    return teddyRoosevelt.boxerPortraitSprite;
                case StoryUnlockable.SueTiger:
                    return sueTiger.boxerPortraitSprite;
                default:
                    return null;
            }
        }
        #endregion

        /// <summary>
        /// Seven schedule slots, each a rest day. GenerateBoxer calls this only for non-rivals, so
        /// a generated rival keeps whatever schedule the Boxer constructor gives it.
        /// </summary>
        void InitializeDefaultTrainings(Boxer boxer) {
            Training[] trainingSchedule = new Training[7];
            for (int i = 0; i < trainingSchedule.Length; i++) {
                trainingSchedule[i] = new(workout: WorkoutType.RestDay);
            }

            boxer.SetTrainingsSchedule(trainingSchedule);
        }

        /// <summary>
        /// Every boxer starts with the same eight base workouts. Sorting by enum value gives a
        /// fixed order, and HasUnlockedTraining later checks this list for advanced workouts.
        /// </summary>
        void InitializeAvailableTrainings(Boxer boxer) {
            var availableWorkouts = new List<int>{  (int)WorkoutType.RestDay, (int)WorkoutType.Weightlifting,
                                                (int)WorkoutType.Sprinting, (int)WorkoutType.TennisBallTraining,
                                                (int)WorkoutType.Marathon, (int)WorkoutType.PunchStopper,
                                                (int)WorkoutType.LadderExercises, (int)WorkoutType.Swimming };
            
            availableWorkouts.Sort();
            boxer.SetAvailableWorkouts(availableWorkouts);
        }

        /// <summary>
        /// Draws two bonus and two penalty values, then clears any value drawn on both sides so no
        /// stat is both a bonus and a penalty. Example: bonus [3,5] and penalty [5,2] become bonus
        /// [3,RestDay] and penalty [RestDay,2].
        /// </summary>
        void InitializeInnateStats(Boxer boxer) {
            int[] bonusStats  = ChooseInnateStats(); 
            int[] penaltyStats = ChooseInnateStats();

            for (int i = 0; i < 2; ++i) {
                for (int j = 0; j < 2; ++j) {
                    if (bonusStats[i] == penaltyStats[j]) {
                        bonusStats[i]  = (int)WorkoutType.RestDay;
                        penaltyStats[j] = (int)WorkoutType.RestDay;
                    }
                }
            }

            boxer.SetBonusStats(bonusStats);
            boxer.SetPenaltyStats(penaltyStats);
        }

        /// <summary>
        /// Returns two values from 1 to 7 (Random.Range excludes 8). A draw is rejected only when
        /// it equals the previously accepted one, which guarantees the two entries differ. The
        /// initial -1 lets the first draw always pass.
        /// </summary>
        int[] ChooseInnateStats() {
            int curResult   = -1;
            int i          = 0;
            int[] innateStats = new int[2];
            while (i < 2) {
                int result = Random.Range(1, 8);
                if (result != curResult) {
                    curResult = result;
                    innateStats[i] = curResult;
                    i++;
                }
            }
            return innateStats;
        }

        void CheckForRandomSkill(Boxer boxer) {
            // Range 0 to 99, so values below 10 give a 10% chance of an innate skill. The same
            // variable is then reused as the prefix and suffix indices.
            int skillChance = Random.Range(0, 100);
            if (skillChance < 10) {
                skillChance = Random.Range(0, skillPrefixTrainings.Length);
                var skillPrefixSO = skillPrefixTrainings[skillChance];
                skillChance = Random.Range(0, skillSuffixTrainings.Length);
                var skillSuffixSO = skillSuffixTrainings[skillChance];

                Skill newSkill = new Skill {
                    prefix = skillPrefixSO.prefix,
                    suffix = skillSuffixSO.suffix
                };

                boxer.AddInnateSkills(newSkill);
                    
                // Saves at once outside story mode. In story mode no save happens here.
                if (GameData.GetGameMode() != GameMode.StoryMode) {
                    GameData.Save();
                }
                    
            }
        }

        /// <summary>
        /// Does nothing in story mode or at Amateur rank. SetProgressIfHigher makes repeat calls
        /// harmless for the single-step achievements, but each World Class call adds one more to
        /// the Legendary Manager counter.
        /// </summary>
        public void CheckTierAchievements(Boxer boxer) {
            BoxerTier boxerTier = boxer.GetBoxerRank();
            if (GameData.GetGameMode() != GameMode.StoryMode) {
                switch (boxerTier) {
                    case BoxerTier.Amateur:
                        break;
                    case BoxerTier.Novice:
                        AchievementsManager.GetAchievement("Greenhorn").SetProgressIfHigher(1);
                        break;
                    case BoxerTier.Bronze:
                        AchievementsManager.GetAchievement("Chasing Bronze").SetProgressIfHigher(1);
                        break;
                    case BoxerTier.Silver:
                        AchievementsManager.GetAchievement("Cry Me a Silver").SetProgressIfHigher(1);
                        break;
                    case BoxerTier.Gold:
                        AchievementsManager.GetAchievement("Gold Turkey").SetProgressIfHigher(1);
                        break;
                    case BoxerTier.WorldClass: {
                        AchievementsManager.GetAchievement("We Run the World").SetProgressIfHigher(1);
                        AchievementsManager.GetAchievement("Legendary Manager").CurrentProgress++;
                        // Unlocks only when the boxer reaches World Class with zero losses at the
                        // time of the check.
                        if (boxer.GetLosses() <= 0) {
                            AchievementsManager.GetAchievement("Definitely Not Rigged").SetProgressIfHigher(1);
                        }
                        break;
                    }
                }
            }
        }
        #region GENERATE STATS STATUS

        #region PUBLIC METHODS

        /// <summary>
        /// The archetype's asset computes its maximums using the whole archetype array.
        /// </summary>
        public IEnumerable<float> GetMaxStats(BoxerArchetype boxerArchetype) {
            return boxerArchetypes[(int)boxerArchetype].GetMaxStats(boxerArchetypes);
        }

        public float GetMaxStat(BoxerArchetype boxerArchetype, BoxerAttributes attribute) {
            return boxerArchetypes[(int)boxerArchetype].GetMaxStat(boxerArchetypes, attribute);
        }

        #endregion PUBLIC METHODS

        /// <summary>
        /// Picks a random archetype and derives a stat budget from the tier. makeStronger moves the
        /// budget 33% of the way toward the next tier's total: amateur 100 and novice 200 give
        /// RoundToInt(100*0.33+100) = 133. At World Class the gap is zero, so the budget is
        /// unchanged. A jitter of -15 to 14 follows. Each stat is the floored share of the budget
        /// given by the archetype's percentage, e.g. 133 with strength 20 gives floor(26.6) = 26.
        /// </summary>
        public Boxer GenerateNewStats(Boxer boxer, BoxerTier tier, bool isUnlockable = false, bool makeStronger = false) {
            int           rnd = Random.Range(0, boxerArchetypes.Length);
            BoxerArchetypeSO boxerArkSO = boxerArchetypes[rnd];
            // Stored so GenerateNewDescription can later use the same archetype's description
            // lists.
            boxer.archetypeIndex = rnd;

            int statPoints;
            if (makeStronger) {
                var minimumTotalStats = GetTierTotalStats(tier);
                statPoints = Mathf.RoundToInt(((tier == BoxerTier.WorldClass ?
                                                    GetTierTotalStats(tier) 
                                                    : GetTierTotalStats(tier + 1)) - minimumTotalStats) * 0.33f 
                                                        + minimumTotalStats);
            } else {
                statPoints = GetTierTotalStats(tier);
            }

            statPoints += Random.Range(-15, 15);

            boxer.SetStrength(Mathf.FloorToInt(statPoints *  boxerArkSO.strength       / 100f));
            boxer.SetSpeed(Mathf.FloorToInt(statPoints *     boxerArkSO.speed          / 100f));
            boxer.SetAccuracy(Mathf.FloorToInt(statPoints *  boxerArkSO.accuracy       / 100f));
            boxer.SetTechnique(Mathf.FloorToInt(statPoints * boxerArkSO.technique      / 100f));
            boxer.SetEndurance(Mathf.FloorToInt(statPoints * boxerArkSO.endurance      / 100f));
            boxer.SetBlocking(Mathf.FloorToInt(statPoints *  boxerArkSO.blocking       / 100f));
            boxer.SetFootwork(Mathf.FloorToInt(statPoints *  boxerArkSO.footwork       / 100f));

            // Reputation is reset here, so regenerating stats for an existing boxer also clears
            // its reputation.
            boxer.SetReputation(0);
            boxer.SetBoxerArchetype((BoxerArchetype)rnd);

            // Unlockables keep the description they already have. Others get a random entry from
            // the male or female list of the chosen archetype, and its index is stored for
            // GenerateNewDescription.
            if (!isUnlockable) {
                int descriptionIndex = -1;

				if (!boxer.GetIsFemale()) {
                    descriptionIndex       = Random.Range(0, boxerArkSO.Descriptions.Length);
                    boxer.BoxerDescription = boxerArkSO.Descriptions[descriptionIndex];
                    boxer.descriptionIndex = descriptionIndex;
                } else {
					descriptionIndex       = Random.Range(0, boxerArkSO.FemaleDescriptions.Length);
					boxer.BoxerDescription = boxerArkSO.FemaleDescriptions[descriptionIndex];
				}

				boxer.descriptionIndex = descriptionIndex;
            }

            return boxer;
        }

        /// <summary>
        /// When the boxer has a stored archetype and description, it rerolls until a different
        /// index from the same sex-appropriate list comes up. Otherwise it first picks a random
        /// archetype. For unlockables neither branch picks anything, so BoxerDescription ends up
        /// empty and descriptionIndex -1.
        /// </summary>
        public void GenerateNewDescription(Boxer boxer, bool isUnlockable = false) {
            string descriptionString = "";
            int descriptionIndex = -1;

            if (boxer.archetypeIndex >= 0 && boxer.descriptionIndex >= 0) {
                BoxerArchetypeSO boxerArkSO = boxerArchetypes[boxer.archetypeIndex];

                if (!isUnlockable) {
                    if (!boxer.GetIsFemale()) {
                        descriptionIndex = Random.Range(0, boxerArkSO.Descriptions.Length);
                        while (descriptionIndex == boxer.descriptionIndex) {
                            descriptionIndex = Random.Range(0, boxerArkSO.Descriptions.Length);
                        }
                        descriptionString = boxerArkSO.Descriptions[descriptionIndex];
                    } else {
                        descriptionIndex = Random.Range(0, boxerArkSO.FemaleDescriptions.Length);
                        while (descriptionIndex == boxer.descriptionIndex) {
                            descriptionIndex = Random.Range(0, boxerArkSO.FemaleDescriptions.Length);
                        }
                        descriptionString = boxerArkSO.FemaleDescriptions[descriptionIndex];
                    }
                }
            } else {
                int rnd = Random.Range(0, boxerArchetypes.Length);
                BoxerArchetypeSO boxerArkSO = boxerArchetypes[rnd];
                boxer.archetypeIndex = rnd;

                if (!isUnlockable) {
                    if (!boxer.GetIsFemale()) {
                        descriptionIndex  = Random.Range(0, boxerArkSO.Descriptions.Length);
                        descriptionString = boxerArkSO.Descriptions[descriptionIndex];
                    } else {
                        descriptionIndex = Random.Range(0, boxerArkSO.FemaleDescriptions.Length);
                        descriptionString = boxerArkSO.FemaleDescriptions[descriptionIndex];
                    }
                }
            }

            boxer.BoxerDescription = descriptionString;
            boxer.descriptionIndex = descriptionIndex;
        }

        /// <summary>
        /// Any tier outside the six listed falls back to the Amateur total.
        /// </summary>
        int GetTierTotalStats(BoxerTier tier) {
            switch (tier) {
                case BoxerTier.Amateur:    return boxerTier.amateurTier;
                case BoxerTier.Novice:     return boxerTier.noviceTier;
                case BoxerTier.Bronze:     return boxerTier.bronzeTier;
                case BoxerTier.Silver:     return boxerTier.silverTier;
                case BoxerTier.Gold:       return boxerTier.goldTier;
                case BoxerTier.WorldClass: return boxerTier.worldClassTier;
                default:                   return boxerTier.amateurTier;
            }
        }

        /// <summary>
        /// Returns the lowest tier whose threshold is at or above the boxer's stat total, with
        /// World Class also covering totals past the top threshold. Example: with amateur 100 and
        /// novice 200, a total of 150 gives Novice and exactly 100 gives Amateur.
        /// </summary>
        public BoxerTier GetOpponentTier(Boxer boxer) {
            float statTotal = boxer.GetStatTotal();
            if (statTotal <= boxerTier.amateurTier)
                return BoxerTier.Amateur;
            else if (statTotal <= boxerTier.noviceTier)
                return BoxerTier.Novice;
            else if (statTotal <= boxerTier.bronzeTier)
                return BoxerTier.Bronze;
            else if (statTotal <= boxerTier.silverTier)
                return BoxerTier.Silver;
            else if (statTotal <= boxerTier.goldTier)
                return BoxerTier.Gold;
            else if (statTotal <= boxerTier.worldClassTier)
                return BoxerTier.WorldClass;

            return BoxerTier.WorldClass;
        }

        /// <summary>
        /// Story-customized boxers get StoryManager's fixed parts and colours looked up by name.
        /// All others get random parts and colours from the variants for their sex. Either way the
        /// arm checks at the end can still force orthodox.
        /// </summary>
        void GenerateCustomization(Boxer boxer, bool isStoryModeCustomized = false) {
			var       customization  = new BoxerCustomization();
            CustomizationVariantSO[] customVariants = boxer.GetIsFemale() ? femaleBoxerCustomVariants : maleBoxerCustomVariants;

            // All parts are reset first so that anything StoryManager does not set has the same
            // defaults (part 0, colour 19) as GenerateStoryBoxer uses.
            if (isStoryModeCustomized) {
				foreach (var part in customization.parts) {
					part.partIndex = 0;
					part.colorIndex = 19;
				}

				customization.head.isStoryModeCustomized = true;
                customization.head.partIndex             = StoryManager.GetBoxerCustomPart(boxer.GetName());
                customization.body.colorIndex            = StoryManager.GetBoxerSkinColorIndex(boxer.GetName());
                customization.gloves.colorIndex          = StoryManager.GetBoxerGloveColorIndex(boxer.GetName());
                customization.trunks.colorIndex          = StoryManager.GetBoxerTrunksColorIndex(boxer.GetName());
                customization.boots.colorIndex           = StoryManager.GetBoxerBootsColorIndex(boxer.GetName());

                // Sportsbra settings apply only to these names. Deedee matches any name containing
                // that text, while the other two need an exact match.
                if (boxer.GetName() == "Jacqui") {
                    customization.sportsbra.partIndex    = 1;
                    customization.sportsbra.colorIndex   = 4;
                } else if (boxer.GetName() == "Sue") {
                    customization.sportsbra.partIndex    = 1;
                    customization.sportsbra.colorIndex   = 5;
				} else if (boxer.GetName().Contains("Deedee")) {
                    Debug.Log("Deedee sportsbra");
                    customization.sportsbra.partIndex    = 1;
                    customization.sportsbra.colorIndex   = 6;
                }
            } else {
                // For each part, every variant whose body part matches is applied, and only its
                // first CustomVariants entry's sub-variant count is used. Head and male hair draw
                // from 0 to Length-2, female hair from 1 to Length-2 so index 0 is never chosen,
                // and independent parts from 0 to Length-1. Dependent parts other than head and
                // hair keep their default partIndex but still get a random colour.
                foreach (var parts in customization.parts) {
                    foreach (var boxerCustomVariant in customVariants) {
						if (boxerCustomVariant.BoxerBodyPart == parts.boxerPart) {
							if (parts.boxerPart == BoxerPart.Head) {
							    parts.partIndex = Random.Range(0, boxerCustomVariant.CustomVariants[0].SubVariants.Length - 1);
                            } else if (parts.boxerPart == BoxerPart.Hair) {
                                if (boxer.GetIsFemale()) {
                                    parts.partIndex = Random.Range(1, boxerCustomVariant.CustomVariants[0].SubVariants.Length - 1);
                                } else {
									parts.partIndex = Random.Range(0, boxerCustomVariant.CustomVariants[0].SubVariants.Length - 1);
								}
                            } else if (parts.partDependency == PartDependency.Independent) {
								parts.partIndex = Random.Range(0, boxerCustomVariant.CustomVariants[0].SubVariants.Length);
							}

							parts.colorIndex = Random.Range(0, boxerCustomVariant.IsGeneralColor ? generalMaterials.Length : skinMaterials.Length);
						}
                    }
                }
            }

            // Checked after both branches, so arm part 2 on either the tattoo or the bandage slot
            // forces SetOrthodox(true) whatever the earlier roll gave.
            if (customization.tattooArm.partIndex == 2 || customization.bandagesArm.partIndex == 2) {
                boxer.SetOrthodox(true);
            }

            boxer.SetBoxerCustomization(customization);
        }
		#endregion GENERATE STATS STATUS

		/// <summary>
		/// World Class maps to itself, so promotion stops at the top. Unknown values map to
		/// Amateur.
		/// </summary>
		public BoxerTier GetNextTier(BoxerTier tier) {
            switch (tier) {
                case BoxerTier.Amateur:
                    return BoxerTier.Novice;
                case BoxerTier.Novice:
                    return BoxerTier.Bronze;
                case BoxerTier.Bronze:
                    return BoxerTier.Silver;
                case BoxerTier.Silver:
                    return BoxerTier.Gold;
                case BoxerTier.Gold:
                    return BoxerTier.WorldClass;
                case BoxerTier.WorldClass:
                    return BoxerTier.WorldClass;
                default:
                    return BoxerTier.Amateur;
            }
        }

		/// <summary>
		/// For a base workout, returns the first linked advanced workout that is not yet in the
		/// boxer's list and whose needs are met: the primary stat at least 40 and a second stat at
		/// least 20. It returns RestDay when none qualifies. It does not add anything to the list
		/// itself. Example: Weightlifting with strength 45, footwork 25 and blocking 30 returns
		/// RoastingChestnutRetrieval first, and TirePulling only once the former is available.
		/// </summary>
		public WorkoutType HasUnlockedTraining(Boxer boxer, WorkoutType workout) {
			var availableTrainings = boxer.GetAvailableWorkouts();

			switch (workout) {
				case WorkoutType.Weightlifting:
					if (!availableTrainings.Contains((int)WorkoutType.RoastingChestnutRetrieval) 
						&& boxer.GetStrength() >= 40f && boxer.GetFootwork() >= 20f) {
						return WorkoutType.RoastingChestnutRetrieval;
					}
					else if (!availableTrainings.Contains((int)WorkoutType.TirePulling) 
						&& boxer.GetStrength() >= 40f && boxer.GetBlocking() >= 20f) {
						return WorkoutType.TirePulling;
					} 
						break;
				case WorkoutType.Sprinting:
					if (!availableTrainings.Contains((int)WorkoutType.Cycling) 
						&& boxer.GetSpeed() >= 40f && boxer.GetTechnique() >= 20f) {
						return WorkoutType.Cycling;
					}
					else if (!availableTrainings.Contains((int)WorkoutType.ObstacleCourse)
						&& boxer.GetSpeed() >= 40f && boxer.GetFootwork() >= 20f) {
						return WorkoutType.ObstacleCourse;
					} 
					break;
				case WorkoutType.TennisBallTraining:
					if (!availableTrainings.Contains((int)WorkoutType.Archery) 
						&& boxer.GetAccuracy() >= 40f && boxer.GetStrength() >= 20f) {
						return WorkoutType.Archery;
					}
					else if (!availableTrainings.Contains((int)WorkoutType.FlyCatching)
						&& boxer.GetAccuracy() >= 40f && boxer.GetTechnique() >= 20f) {
						return WorkoutType.FlyCatching;
					} 
					break;
				case WorkoutType.Marathon:
					if (!availableTrainings.Contains((int)WorkoutType.OceanRun) 
						&& boxer.GetEndurance() >= 40f && boxer.GetSpeed() >= 20f) {
						return WorkoutType.OceanRun;
					}
					else if (!availableTrainings.Contains((int)WorkoutType.GeneralCleaning)
						&& boxer.GetEndurance() >= 40f && boxer.GetStrength() >= 20f) {
						return WorkoutType.GeneralCleaning;
					} 
					break;
				case WorkoutType.PunchStopper:
					if (!availableTrainings.Contains((int)WorkoutType.Catch) 
						&& boxer.GetBlocking() >= 40f && boxer.GetAccuracy() >= 20f) {
						return WorkoutType.Catch;
					}
					else if (!availableTrainings.Contains((int)WorkoutType.BattingCage)
						&& boxer.GetBlocking() >= 40f && boxer.GetSpeed() >= 20f) {
						return WorkoutType.BattingCage;
					} 
					break;
				case WorkoutType.LadderExercises:
					if (!availableTrainings.Contains((int)WorkoutType.Firewalking) 
						&& boxer.GetFootwork() >= 40f && boxer.GetEndurance() >= 20f) {
						return WorkoutType.Firewalking;
					}
					else if (!availableTrainings.Contains((int)WorkoutType.PunchPunchRevolution)
						&& boxer.GetFootwork() >= 40f && boxer.GetAccuracy() >= 20f) {
						return WorkoutType.PunchPunchRevolution;
					} 
				break;
				case WorkoutType.Swimming:
					if (!availableTrainings.Contains((int)WorkoutType.SalmonHunt) 
						&& boxer.GetTechnique() >= 40f && boxer.GetBlocking() >= 20f) {
						return WorkoutType.SalmonHunt;
					}
					else if (!availableTrainings.Contains((int)WorkoutType.Takigyo)
						&& boxer.GetTechnique() >= 40f && boxer.GetEndurance() >= 20f) {
						return WorkoutType.Takigyo;
					} 
					break;
				default:
					break;
			}

			// Base workouts with no linked unlocks, and any other value, reach this shared RestDay
			// result.
			return WorkoutType.RestDay;
		}
	}
}
