/*
 * Holds the state of one save slot and serves it through static accessors that look up the active
 * save on every call. Current reads DataManager.GameDatas at DataManager.CurrentSaveSlot, so each
 * static getter and setter acts on whichever slot is selected at that moment. Most of them return
 * a default or do nothing when no save is loaded. Newtonsoft.Json writes and reads the instance
 * fields marked JsonProperty for a save, while a few static fields hold state outside any one
 * instance. Several mutators also push achievement progress or PlayerPrefs values, and
 * SettingsData is a separate value-compared record of display and audio options.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using Object = System.Object;

namespace wcbm
{
    /// <summary>
    /// Instances are built fresh for a new game or rebuilt by Newtonsoft.Json from a save; the
    /// private fields carry the state and the static methods reach them through Current.
    /// </summary>
    public class GameData
    {
        /// <summary>
        /// Returns null both when no slot dictionary exists and when the current slot has no entry,
        /// so callers must treat null as "no game loaded".
        /// </summary>
        public static GameData Current
        {
            get
            {
                if (DataManager.GameDatas == null) return null;
                if (!DataManager.GameDatas.TryGetValue(DataManager.CurrentSaveSlot, out var gameData)) return null;

                return gameData;
            }
        }
        
        /// <summary>
        /// Lets callers test for and read the active save in one step; current is null whenever
        /// false is returned.
        /// </summary>
        public static bool TryGetCurrent(out GameData current)
        {
            return (current = Current) != null;
        }

        /// <summary>
        /// Marked JsonIgnore, so it is not saved and reads true again after every load or new game.
        /// </summary>
        [JsonIgnore]
        public bool IsBoxerRecruitment { get; set; } = true;

        /// <summary>
        /// gameVersion changes through SetGameVersion, while originalGameVersion is assigned only
        /// by the public constructor and by loading, so after an update the two can differ and the
        /// second keeps the version the save began with.
        /// </summary>
        [JsonProperty]
        private string gameVersion;
        [JsonProperty]
        private string originalGameVersion;
        [JsonProperty]
        private GameMode gameMode;

        /// <summary>
        /// A new game starts with 100; because field initializers also run before deserialization
        /// fills the fields, a save lacking this key keeps that value.
        /// </summary>
        [JsonProperty]
        private int cash = 100;
        [JsonProperty]
        private int extraMonthlyDiscount = 0;
        [JsonProperty]
        private int playtime = 0;
        /// <summary>
        /// Holds the DateTime ticks of the last save; SetSaveTime writes it together with
        /// lastSavedTime.
        /// </summary>
        [JsonProperty]
        private long savetime = 0;
        [JsonProperty]
        private DateTime lastSavedTime;

        [JsonProperty]
        private bool showChampionshipPopup = true;
        [JsonProperty]
        private HashSet<string> tutorialsCompleted = new HashSet<string>();

        [JsonProperty]
        private LocalDate currentDate;
        [JsonProperty]
        private List<Boxer> ownedBoxers = new List<Boxer>();
        [JsonProperty]
        private Dictionary<string, LocalDate> storyBoxerRehireDate = new Dictionary<string, LocalDate>();
        [JsonProperty]
        private List<Boxer> challengersBoxers = new List<Boxer>();
        [JsonProperty]
        private List<Boxer> rivalBoxers = new List<Boxer>();
        [JsonProperty]
        private List<CalendarEvent> calendar = new List<CalendarEvent>();
        
        /// <summary>
        /// Fight days for the consecutive-days check in AddLastFight; the set is cleared whenever a
        /// gap appears.
        /// </summary>
        [JsonProperty]
        private HashSet<LocalDate> lastFights = new HashSet<LocalDate>();
        
        [JsonProperty] 
        private List<LearnedSkillNotification> learnedSkills = new List<LearnedSkillNotification>();
        [JsonProperty]
        private List<UnlockedTraining> unlockedTrainings = new List<UnlockedTraining>();
        [JsonProperty]
        private List<Trinket> OwnedTrinkets = new List<Trinket>();

        [JsonProperty]
        private Doctor doctor;
        [JsonProperty]
        private Therapist therapist;
        [JsonProperty]
        private Trainer trainer;
        [JsonProperty]
        private Secretary secretary;
        [JsonProperty]
        private Manager manager;
        [JsonProperty]
        private Gym gym;
        [JsonProperty]
        private Clinic clinic;
        [JsonProperty]
        private Lounge lounge;

        /// <summary>
        /// Boxed values keyed by event name; SetEventData removes keys set to null rather than
        /// storing null.
        /// </summary>
        [JsonProperty]
        private Dictionary<string, Object> eventsData = new Dictionary<string, object>();

        /// <summary>
        /// Int pairs keyed by name; a (0, 0) pair is never stored because SetRecord removes the key
        /// instead, and GetRecord returns (0, 0) for absent keys.
        /// </summary>
        [JsonProperty]
        private Dictionary<string, (int, int)> records = new Dictionary<string, (int, int)>();

        /// <summary>
        /// This and surprisePackageDelta are static, so they live on the class rather than in one
        /// save instance and hold whatever was last assigned, whichever slot is active.
        /// </summary>
        [JsonProperty] 
        private static Tuple<string, bool> diabolicDealData;

        [JsonProperty]
        private static Tuple<LocalDate, bool> surprisePackageDelta;

        /// <summary>
        /// Static and not marked for JSON, so the flag lasts only while the program runs.
        /// </summary>
        private static bool officeRecordStar = false;

        /// <summary>
        /// Every distinct event name passed to AddEventPlayed; its size drives the "Life's What You
        /// Make It" achievement, and being static it is shared by all slots.
        /// </summary>
        public static HashSet<string> eventsPlayed = new HashSet<string>();

        /// <summary>
        /// Static set filled by AddUnlockedScenarios; GetUnlockedScenarios reports its size.
        /// </summary>
        [JsonProperty]
        private static HashSet<StoryScenario> unlockedScenarios = new HashSet<StoryScenario>();
        [JsonProperty]
        private StoryScenario currentStoryName;
        /// <summary>
        /// Absent scenarios read as progress 0; SetScenarioProgress deletes entries set to 0.
        /// </summary>
        [JsonProperty]
        private Dictionary<StoryScenario, int> storiesProgress = new Dictionary<StoryScenario, int>();
        [JsonProperty]
        private Dictionary<string, int> storiesData = new Dictionary<string, int>();

        /// <summary>
        /// This and DaysToClockOut are static counters shared by all slots rather than fields of a
        /// save instance.
        /// </summary>
        public static int StoryScheduledFights = 0;
        public static int DaysToClockOut = 0;

        /// <summary>
        /// Used by Newtonsoft.Json when loading, so the new-game setup below does not run; field
        /// initializers still run, then saved values overwrite them.
        /// </summary>
        [JsonConstructor]
        protected GameData()
        {
        }

        /// <summary>
        /// Sets up a brand-new game: both version strings start equal, the date begins at
        /// StartDate, and staff and facilities get fresh instances. The manager field is not
        /// assigned here and stays null until SetManager is called.
        /// </summary>
        public GameData(string version, GameMode mode)
        {
            gameVersion = version;
            originalGameVersion = version;
            gameMode = mode;
            currentDate = StartDate;

            doctor = new Doctor();
            therapist = new Therapist();
            trainer = new Trainer();
            secretary = new Secretary();
            gym = new Gym(BoxerTier.Amateur, 1.4f);
            clinic = new Clinic(BoxerTier.Amateur, 1.0f);
            lounge = new Lounge(BoxerTier.Amateur, 1.0f);
        }

        /// <summary>
        /// Being async void, the call returns at the first await and the save finishes later, so
        /// callers cannot await it or catch its exceptions; the mode passed is read from the active
        /// save at call time.
        /// </summary>
        public static async void Save()
        {
            await DataManager.SaveGameAsync(GetGameMode());
        }

        public static string GetGameVersion()
        {
            return Current?.gameVersion;
        }

        public static string GetOriginalGameVersion()
        {
            return Current?.originalGameVersion;
        }

        public static void SetGameVersion(string version)
        {
            if (Current == null) return;

            Current.gameVersion = version;
        }

        [JsonIgnore]
        public GameMode GameMode=>gameMode;

        public static GameMode GetGameMode()
        {
            // Returns GameMode.None when no save is loaded.
            return Current?.gameMode ?? GameMode.None;
        }

        [JsonIgnore]
        public int Cash => cash;

        /// <summary>
        /// Returns 0 when no save is loaded, which looks the same as a save with no cash.
        /// </summary>
        public static int GetCash()
        {
            return Current?.cash ?? 0;
        }

        public static void SetCash(int amount)
        {
            // Does nothing without a loaded save or when the amount is unchanged.
            if (Current == null || Current.cash == amount) return;
            Current.cash = amount;
        }

        [JsonIgnore]
        public int PlayTime => playtime;

        public static System.TimeSpan GetPlaytime()
        {
            return TimeSpan.FromSeconds(Current?.playtime ?? 0);
        }

        /// <summary>
        /// Stores whole seconds because the cast truncates: 90.7 s becomes 90. The check compares
        /// the stored int with the double seconds, so any fractional value counts as a change.
        /// </summary>
        public static void SetPlaytime(System.TimeSpan playtime)
        {
            if (Current != null && Current.playtime != playtime.TotalSeconds)
            {
                Current.playtime = (int) playtime.TotalSeconds;
            }
        }

        /// <summary>
        /// Reads, adds and writes through the two accessors above, so it inherits their truncation
        /// and their handling of a missing save.
        /// </summary>
        public static void AddPlaytime(System.TimeSpan addPlaytime)
        {
            SetPlaytime(GetPlaytime() + addPlaytime);
        }

        [JsonIgnore]
        public long SaveTime => savetime;

        [JsonIgnore]
        public DateTime LastSavedTime => lastSavedTime;

        /// <summary>
        /// savetime holds DateTime ticks, so this TimeSpan counts from DateTime.MinValue rather
        /// than measuring a duration.
        /// </summary>
        public static System.TimeSpan GetSaveTime()
        {
            return TimeSpan.FromTicks(Current?.savetime ?? 0);
        }

        /// <summary>
        /// Updates the ticks and the DateTime together so SaveTime and LastSavedTime stay
        /// consistent; nothing changes if the ticks match.
        /// </summary>
        public static void SetSaveTime(DateTime saveTime)
        {
            if (Current != null && Current.savetime != saveTime.Ticks)
            {
                Current.savetime = saveTime.Ticks;
                Current.lastSavedTime = saveTime;
            }
        }

        /// <summary>
        /// In story mode, every scenario except An_Underdog_Story reports all tutorials as done, so
        /// tutorials only trigger outside story mode or in that scenario. Current.GameMode is read
        /// before any null check, so a save must be loaded.
        /// </summary>
        public static bool GetTutorialCompleted(string key)
        {
            if ((Current.GameMode == GameMode.StoryMode) && (Current.currentStoryName != StoryScenario.An_Underdog_Story))
            {
                return true;
            }
            
            return Current?.tutorialsCompleted?.Contains(key) == true;
        }

        public static void SetTutorialCompleted(string key, bool value = true)
        {
            // Logs the key even when no save is loaded.
            Debug.Log("Tutorial Completed: " + key);
            if (Current == null) return;
            // Recreates the set if a loaded save left it null.
            if (Current.tutorialsCompleted == null) Current.tutorialsCompleted = new HashSet<string>();

            // Passing false un-completes the tutorial so it can show again.
            if (!value)
            {
                Current.tutorialsCompleted.Remove(key);
            }
            else
            {
                Current.tutorialsCompleted.Add(key);
            }
        }
        [JsonIgnore]
        public int OwnedBoxersCount => ownedBoxers.Count;
        
        /// <summary>
        /// Returns a read-only wrapper over the live list, so callers see later additions but must
        /// change membership through AddBoxer and RemoveBoxer; returns null when no save is loaded.
        /// </summary>
        public static IList<Boxer> GetOwnedBoxers()
        {
            return Current?.ownedBoxers?.AsReadOnly();
        }

        /// <summary>
        /// Keeps the largest rank cast to int, or 0 for an empty roster; for example, ranks with
        /// values 1, 3 and 2 give 3.
        /// </summary>
        public static int GetHighestRank()
        {
            int highestRank = 0;
            foreach (Boxer boxer in GetOwnedBoxers())
            {
                if ((int)boxer.GetBoxerRank() <= highestRank) continue;
                highestRank = (int)boxer.GetBoxerRank();
            }
            return highestRank;
        }

        public static void AddBoxer(Boxer boxer)
        {
            // A null boxer is ignored; otherwise the boxer is flagged as player-managed even when
            // no save is loaded to add it to.
            if (boxer == null) return;

            boxer.SetManagedByPlayer(true);

            if (Current != null) Current.ownedBoxers.Add(boxer);

        }

        /// <summary>
        /// Returns false and touches nothing when the boxer is not owned; on success it also drops
        /// every calendar event scheduled for that boxer's id.
        /// </summary>
        public static bool RemoveBoxer(Boxer boxer)
        {
            if (Current == null || !Current.ownedBoxers.Remove(boxer)) return false;

            // ToArray snapshots the matches first, because GetCalendar wraps the live list and
            // removing from it while the query enumerates would throw InvalidOperationException.
            foreach (CalendarEvent calendarEvent in GetCalendar().Where(c => c.fight.scheduledBoxerId == boxer.GetId()).ToArray())RemoveCalendarEvent(calendarEvent);

            return true;

        }

        public static void TurnOwnedBoxerToRival(Boxer boxer)
        {
            // Adds the boxer to the rivals only after a successful removal, so a boxer that was
            // not owned never becomes a rival here.
            if (RemoveBoxer(boxer))
            {
                AddRival(boxer);
            }
        }

        /// <summary>
        /// Returns null if no owned boxer has this id; a save must be loaded.
        /// </summary>
        public static Boxer GetOwnedBoxerByID(int id)
        {
            return Current.ownedBoxers.FirstOrDefault(boxer => id == boxer.GetId());
        }

        /// <summary>
        /// A name with no stored rehire date may be rehired at once; otherwise rehire is allowed
        /// once the current date reaches the stored date. Example: with a stored day 10, current
        /// day 9 gives false and day 10 gives true.
        /// </summary>
        public static bool CanRehireBoxer(string name)
        {
            if (Current != null && !Current.storyBoxerRehireDate.ContainsKey(name))
            {
                return true;
            }
            else
            {
                LocalDate date = null;
                Current?.storyBoxerRehireDate.TryGetValue(name, out date);
                if (date <= GetCurrentDate())
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Overwrites an existing date or adds one, so each name holds at most one rehire date.
        /// </summary>
        public static void SetRehireBoxerDate(string name, LocalDate timeForRehire)
        {
            if (Current != null)
            {
                if (Current.storyBoxerRehireDate.ContainsKey(name))
                    Current.storyBoxerRehireDate[name] = timeForRehire;
                else
                    Current.storyBoxerRehireDate.Add(name, timeForRehire);
            }
        }

        /// <summary>
        /// With a save loaded, removing the entry makes CanRehireBoxer return true for the name
        /// again.
        /// </summary>
        public static void RemoveRehireBoxerDate(string name)
        {
            if (Current != null)
            {
                Current.storyBoxerRehireDate.Remove(name);
            }
        }

        /// <summary>
        /// Returns the field itself rather than a copy; a save must be loaded.
        /// </summary>
        public static List<Boxer> ChallengerBoxers => Current.challengersBoxers;

        public static bool ShowChampionshipPopup => Current.showChampionshipPopup;

        public static void SetShowChampionshipPopup(bool showPopup)
        {
            Current.showChampionshipPopup = showPopup;
        }

        /// <summary>
        /// Picks the first challenger whose rank equals the tier and whose female flag matches; the
        /// log line dereferences the result, so a matching challenger must exist.
        /// </summary>
        public static Boxer GetChallenger(BoxerTier tier, bool isFemale)
        {
            Boxer boxer = Current.challengersBoxers.FirstOrDefault(x => x.GetBoxerRank().Equals(tier) && x.GetIsFemale().Equals(isFemale));
            Debug.Log($"PRESENTING {boxer.GetFullName()} THE CHAMPION OF {boxer.GetBoxerRank()} TIER");
            return boxer;
        }

        /// <summary>
        /// Appends one generated boxer for the tier and sex without removing any existing one, so
        /// two calls for the same pair leave two, and GetChallenger keeps returning the earlier
        /// one.
        /// </summary>
        public static void GenerateNewChallengers(BoxerTier tier, bool isFemale = false)
        {
            Current.challengersBoxers.Add(App.BoxersManager.GenerateBoxer(tier, "", "", false, isFemale, false, false));
        }

        /// <summary>
        /// Swaps the current challenger for a tier and sex with a freshly generated one, which
        /// keeps one challenger per pair when the list started with one.
        /// </summary>
        public static void UpdateNewChallenger(BoxerTier tier, bool isFemale = false)
        {
            Boxer challenger = GetChallenger(tier, isFemale);
            Current.challengersBoxers.Remove(challenger);
            GenerateNewChallengers(tier, isFemale);
        }

        /// <summary>
        /// Fills twelve entries, one per tier for each sex, male first; it appends without
        /// clearing, so it suits an empty list.
        /// </summary>
        public static void GenerateNewChallengers()
        {
            //Male
            GenerateNewChallengers(BoxerTier.Amateur);
            GenerateNewChallengers(BoxerTier.Novice);
            GenerateNewChallengers(BoxerTier.Bronze);
            GenerateNewChallengers(BoxerTier.Silver);
            GenerateNewChallengers(BoxerTier.Gold);
            GenerateNewChallengers(BoxerTier.WorldClass);
            //Female
            GenerateNewChallengers(BoxerTier.Amateur, true);
            GenerateNewChallengers(BoxerTier.Novice, true);
            GenerateNewChallengers(BoxerTier.Bronze, true);
            GenerateNewChallengers(BoxerTier.Silver, true);
            GenerateNewChallengers(BoxerTier.Gold, true);
            GenerateNewChallengers(BoxerTier.WorldClass, true);
        }

        /// <summary>
        /// Unlike the owned list, this returns the live list typed as IEnumerable, or null when no
        /// save is loaded.
        /// </summary>
        public static IEnumerable<Boxer> GetRivalBoxers()
        {
            return Current?.rivalBoxers;
        }

        public static void AddRival(Boxer boxer)
        {
            if (Current != null)
                Current.rivalBoxers.Add(boxer);
        }

         /// <summary>
         /// Returns null when no rival has this id; a save must be loaded.
         /// </summary>
         public static Boxer GetRivalByID(int id)
        {
            return Current.rivalBoxers.FirstOrDefault(boxer => id == boxer.GetId());
        }

        /// <summary>
        /// Builds a new LocalDate on every read, so changes to one returned instance do not affect
        /// later reads.
        /// </summary>
        [JsonIgnore]
        public static LocalDate StartDate => new LocalDate(1, 1, 1);

        public static LocalDate GetCurrentDate()
        {
            return Current?.currentDate;
        }

        public static void SetCurrentDate(LocalDate date)
        {
            if (Current != null) Current.currentDate = date;
        }

        /// <summary>
        /// Relies on LocalDate's ++ operator and stores its result back into currentDate.
        /// </summary>
        public static void AdvanceOneDay()
        {
            if (Current != null) Current.currentDate++;
        }

        /// <summary>
        /// Returns a read-only view of the sorted list; additions must go through AddCalendarEvent
        /// so the order holds.
        /// </summary>
        public static IList<CalendarEvent> GetCalendar()
        {
            return Current?.calendar?.AsReadOnly();
        }

        /// <summary>
        /// Keeps the calendar sorted by CalendarEvent's own comparison. BinarySearch returns the
        /// bitwise complement of the insertion point when no equal item exists: for keys [3, 5, 9]
        /// and a new 7 it returns ~2, which flips to 2 and gives [3, 5, 7, 9]. An equal key yields
        /// that key's index, so the new event goes just before the found one.
        /// </summary>
        public static void AddCalendarEvent(CalendarEvent calendarEvent)
        {
            if (Current == null) return;
            
            List<CalendarEvent> list = Current.calendar;
            int index = list.BinarySearch(calendarEvent);
            if (index < 0) index = ~index;
            list.Insert(index, calendarEvent);
        }

        public static void RemoveCalendarEvent(CalendarEvent calendarEvent)
        {
            // Removes the first equal event; does nothing without a loaded save.
            Current?.calendar.Remove(calendarEvent);
        }

        /// <summary>
        /// Tracks consecutive fight days for the "Hell Week" achievement. After the add, the two
        /// days enumerated last are compared by DayOfYear; a difference other than 1 clears the
        /// set, including the new day, and reports 0, otherwise the count is reported. Example:
        /// days 10 and 11 report 2, and adding 13 next clears. A day already present leaves the set
        /// unchanged but the check still runs.
        /// </summary>
        public static void AddLastFight(LocalDate fightDay)
        {
            Current.lastFights.Add(fightDay);
           
            if (Current.lastFights.Count > 1 && Current.lastFights.ElementAt(Current.lastFights.Count - 1).DayOfYear - Current.lastFights.ElementAt(Current.lastFights.Count - 2).DayOfYear != 1) //if nao for sequencial
            {
                Current.lastFights.Clear();
                AchievementsManager.GetAchievement("Hell Week").SetProgressIfHigher(0);
            }
            else
            {
                AchievementsManager.GetAchievement("Hell Week").SetProgressIfHigher(Current.lastFights.Count);
            }
        }

        public static void SetDaysToClockOut(int days)
        {
            DaysToClockOut = days;
        }

        /// <summary>
        /// Since the calendar is kept sorted, the first weekly tournament found is the earliest by
        /// that order; false means the found event's date is null.
        /// </summary>
        public static bool TryGetNextTournament(out LocalDate localDate)
        {
            localDate = GetCalendar().FirstOrDefault(ce => ce.fight.fightType == FightType.WeeklyTournament).date;
            return localDate != null;
        }

        public static IList<LearnedSkillNotification> GetLearnedSkillNotifications()
        {
            return Current?.learnedSkills?.AsReadOnly();
        }

        /// <summary>
        /// Builds a notification record and queues it; nothing happens without a loaded save.
        /// </summary>
        public static void AddLearnedSkill(string firstName, string lastName, string skillName, string skillDescription)
        {
            if (Current != null)
            {
                LearnedSkillNotification newSkill = new LearnedSkillNotification();
                newSkill.firstName = firstName;
                newSkill.lastName = lastName;
                newSkill.skillName = skillName;
                newSkill.skillDescription = skillDescription;
                Current.learnedSkills.Add(newSkill);
            }
        }

        public static void RemoveLearnedSkill(LearnedSkillNotification skill)
        {
            if (Current != null)
            {
                Current.learnedSkills.Remove(skill);
            }
        }

        public static void ClearLearnedSkillNotifications()
        {
            if (Current != null)
            {
                Current.learnedSkills.Clear();
            }
        }

        public static IList<UnlockedTraining> GetUnlockedTrainings()
        {
            return Current?.unlockedTrainings?.AsReadOnly();
        }

        public static void AddUnlockedTraining(UnlockedTraining training)
        {
            if (Current != null)
            {
                Current.unlockedTrainings.Add(training);
            }
        }

        public static void RemoveUnlockedTraining(UnlockedTraining training)
        {
            if (Current != null)
            {
                Current.unlockedTrainings.Remove(training);
            }
        }

        public static void ClearUnlockedTrainings()
        {
            if (Current != null)
            {
                Current.unlockedTrainings.Clear();
            }
        }

        public static IEnumerable<Trinket> GetOwnedTrinkets()
        {
            return Current?.OwnedTrinkets;
        }

        /// <summary>
        /// Always adds the trinket, then updates the collection achievements. sameTrinket is set
        /// before the add if an owned trinket shares its MainAttribute. A Masterwork trinket sets
        /// "Work of the Master" to at least 1, and also raises "Pristine Collection" by 1 when its
        /// attribute is new. Any trinket with a new attribute raises "Locked and Loaded" by 1.
        /// Example: already owning an attribute-A trinket and adding a Masterwork attribute-A one
        /// changes only "Work of the Master".
        /// </summary>
        public static void AddTrinket(Trinket trinket)
        {
            if (Current == null) return;
            var sameTrinket = false;
            bool isMasterWork = false;

            // The scan does not stop at the first match; the flag can only turn true.
            foreach (var ownedTrinket in GetOwnedTrinkets())
            {
                if (ownedTrinket.MainAttribute == trinket.MainAttribute)
                {
                    sameTrinket = true;
                    Debug.Log($"{trinket.Name} - {trinket.MainAttribute} == {ownedTrinket.Name} - {ownedTrinket.MainAttribute} - Same trinket: {sameTrinket}");
                }
            }

                Current.OwnedTrinkets.Add(trinket);

                if (trinket.Rarity == TrinketRarity.Masterwork)
                {
                    isMasterWork = true;
                }

                if (isMasterWork == true)
                {
                    AchievementsManager.GetAchievement("Work of the Master").SetProgressIfHigher(1);
                    if (sameTrinket != true)
                            AchievementsManager.GetAchievement("Pristine Collection").CurrentProgress +=1;
                }
                if (sameTrinket != true)
                    AchievementsManager.GetAchievement("Locked and Loaded").CurrentProgress +=1;
                
                Debug.Log("Trinket " + AchievementsManager.GetAchievement("Locked and Loaded").CurrentProgress);
                
        }

        public static void RemoveTrinket(Trinket trinket)
        {
            if (Current == null) return;
            Current.OwnedTrinkets.Remove(trinket);
          
        }

        public static void ClearTrinket()
        {
            if (Current == null) return;
            Current.OwnedTrinkets.Clear();
        }

        /// <summary>
        /// Like the other staff and facility accessors, this returns null when no save is loaded,
        /// and the matching setters do nothing then.
        /// </summary>
        public static Doctor GetDoctor()
        {
            return Current?.doctor;
        }

        public static void SetDoctor(Doctor val)
        {
            if (Current != null) Current.doctor = val;
        }

        public static Therapist GetTherapist()
        {
            return Current?.therapist;
        }

        public static void SetTherapist(Therapist val)
        {
            if (Current != null) Current.therapist = val;
        }

        public static Trainer GetTrainer()
        {
            return Current?.trainer;
        }

        public static void SetTrainer(Trainer val)
        {
            if (Current != null) Current.trainer = val;
        }

        public static Secretary GetSecretary()
        {
            return Current?.secretary;
        }

        public static void SetSecretary(Secretary val)
        {
            if (Current != null) Current.secretary = val;
        }

        public static Manager GetManager()
        {
            return Current?.manager;
        }

        public static void SetManager(Manager val)
        {
            if (Current != null) Current.manager = val;
        }

        public static Gym GetGym()
        {
            return Current?.gym;
        }

        public static void SetGym(Gym val)
        {
            if (Current != null) Current.gym = val;
        }

        public static Clinic GetClinic()
        {
            return Current?.clinic;
        }

        public static void SetClinic(Clinic val)
        {
            if (Current != null) Current.clinic = val;
        }

        public static Lounge GetLounge()
        {
            return Current?.lounge;
        }

        public static void SetLounge(Lounge val)
        {
            if (Current != null) Current.lounge = val;
        }

        /// <summary>
        /// Both properties read the static fields, so they return whatever SetSurprisePackage and
        /// SetDiabolicDeal last assigned.
        /// </summary>
        public static Tuple<LocalDate, bool> SuprisePackageData => surprisePackageDelta;

        public static Tuple<string, bool> DiabolicDealData => diabolicDealData;

        /// <summary>
        /// Returns null for a missing key, a null dictionary or no loaded save.
        /// </summary>
        public static Object GetEventData(string key)
        {
            Object data = null;
            Current?.eventsData?.TryGetValue(key, out data);
            return data;
        }

        public static void SetDiabolicDeal(string boxerName, bool shouldKill)
        {
            diabolicDealData = Tuple.Create(boxerName, shouldKill);
        }

        public static void SetSurprisePackage(LocalDate day, bool working)
        {
            surprisePackageDelta = Tuple.Create(day, working);
        }

        /// <summary>
        /// Missing or null entries return default(T), such as 0 for int; a stored value of another
        /// type makes the cast throw InvalidCastException.
        /// </summary>
        public static T GetEventData<T>(string key)
        {
            if (Current?.eventsData == null || !Current.eventsData.TryGetValue(key, out Object data) || data == null) return default(T);
            return (T)data;
        }

        /// <summary>
        /// Duplicate names do not grow the set, so replaying an event does not advance the
        /// achievement.
        /// </summary>
        public static void AddEventPlayed(string eventName)
        {
            eventsPlayed.Add(eventName);
            AchievementsManager.GetAchievement("Life's What You Make It").SetProgressIfHigher(eventsPlayed.Count);
        }

        /// <summary>
        /// Assigning null deletes the key, so absent and null read the same. != on object compares
        /// references, so a new boxed value counts as a change even when it equals the stored one.
        /// </summary>
        public static void SetEventData(string key, Object value)
        {
            if (Current == null) return;

            if (Current.eventsData == null) Current.eventsData = new Dictionary<string, object>();

            if (value != GetEventData(key))
            {
                if (value == null)
                {
                    Current.eventsData.Remove(key);
                }
                else
                {
                    Current.eventsData[key] = value;
                }
            }
        }

        /// <summary>
        /// Resets by removing the key through SetEventData.
        /// </summary>
        public static void ResetEventData(string key)
        {
            SetEventData(key, null);
        }

        /// <summary>
        /// A static flag, not saved with any slot.
        /// </summary>
        public static bool OfficeRecordStar()
        {
            return officeRecordStar;
        }

        public static void SetOfficeRecordStar(bool b)
        {
            officeRecordStar = b;
        }
        /// <summary>
        /// Missing keys or no loaded save give (0, 0), the tuple default.
        /// </summary>
        public static (int, int) GetRecord(string key)
        {
            (int, int) data = new();
            Current?.records?.TryGetValue(key, out data);
            return data;
        }

        /// <summary>
        /// Writes only on change, and (0, 0) removes the key. Example: a record (3, 1) set to (0,
        /// 0) disappears, and GetRecord still returns (0, 0).
        /// </summary>
        public static void SetRecord(string key, (int, int) value)
        {
            if (Current == null) return;

            var currentValue = GetRecord(key);

            if (value.Item1 != currentValue.Item1 || value.Item2 != currentValue.Item2)
            {
                if (value.Item1 == 0 && value.Item2 == 0)
                {
                    Current.records.Remove(key);
                }
                else
                {
                    Current.records[key] = value;
                }
            }
        }

        /// <summary>
        /// Counts the static set, which can differ from the "UnlockedScenarios" PlayerPrefs number
        /// written by AddUnlockedScenarios.
        /// </summary>
        public static int GetUnlockedScenarios()
        {
            return unlockedScenarios.Count;
        }

        /// <summary>
        /// Records the scenario in the static set, then recounts separately. Each of seven
        /// PlayerPrefs unlock keys that equals exactly 1 adds one, and missing keys read as 0.
        /// Example: three keys at 1 and four absent store 3 under "UnlockedScenarios". The count
        /// does not depend on the scenario argument.
        /// </summary>
        public static void AddUnlockedScenarios(StoryScenario scenario)
        {
           
            unlockedScenarios.Add(scenario);
            List<int> unlockedList = new List<int>();
            unlockedList.Add(PlayerPrefs.GetInt("UNLOCK_SUGARRAY"));
            unlockedList.Add(PlayerPrefs.GetInt("UNLOCK_AXEL"));
            unlockedList.Add(PlayerPrefs.GetInt("UNLOCK_JACQUI"));
            unlockedList.Add(PlayerPrefs.GetInt("UNLOCK_SID"));
            unlockedList.Add(PlayerPrefs.GetInt("UNLOCK_DICK"));
            unlockedList.Add(PlayerPrefs.GetInt("UNLOCK_SUE"));
            unlockedList.Add(PlayerPrefs.GetInt("UNLOCK_TEDDY"));
            
            int currentlyBeaten = 0;

            foreach (int item in unlockedList)
            {
                if (item == 1)
                    currentlyBeaten += 1;
            }

            PlayerPrefs.SetInt("UnlockedScenarios", currentlyBeaten);
            Debug.Log("Currently beaten Scenarios: " + currentlyBeaten);
        }

        /// <summary>
        /// Returns StoryScenario.None when no save is loaded.
        /// </summary>
        public static StoryScenario GetCurrentStoryScenario()
        {
            return Current?.currentStoryName ?? StoryScenario.None;
        }

        public static void SetCurrentStoryScenario(StoryScenario storyName)
        {
            if (Current == null) return;
            Current.currentStoryName = storyName;
        }

        public static int GetScenarioProgress(StoryScenario key)
        {
            int data = 0;
            Current?.storiesProgress?.TryGetValue(key, out data);
            return data;
        }

        /// <summary>
        /// Writes only on change, and 0 removes the entry, matching the 0 that GetScenarioProgress
        /// returns for missing keys.
        /// </summary>
        public static void SetScenarioProgress(StoryScenario key, int value)
        {
            if (Current == null) return;
            if (value != GetScenarioProgress(key))
            {
                if (value == 0)
                {
                    Current.storiesProgress.Remove(key);
                }
                else
                {
                    Current.storiesProgress[key] = value;
                }
            }
        }

        public static int GetScenarioData(string key)
        {
            int data = 0;
            Current?.storiesData?.TryGetValue(key, out data);
            return data;
        }

        /// <summary>
        /// Uses the same scheme as SetScenarioProgress, keyed by string.
        /// </summary>
        public static void SetScenarioData(string key, int value)
        {
            if (Current == null) return;

            if (value != GetScenarioData(key))
            {
                if (value == 0)
                {
                    Current.storiesData.Remove(key);
                }
                else
                {
                    Current.storiesData[key] = value;
                }
            }
        }
    }

    /// <summary>
    /// Serializable for Unity and compared by value through the members below.
    /// </summary>
    [Serializable]
    public class SettingsData : IEquatable<SettingsData>
    {
        public FullScreenMode fullScreenMode = default;
        public int screenWidth = default;
        public int screenHeight = default;
        public bool cameraShakeEnabled = true;
        public bool fogEnabled = true;
        public float masterVolume = 1f;
        public float musicVolume = 1f;
        public float sfxVolume = 1f;
        public float voiceVolume = 1f;
        public int fightSpeed = default;
        public int language = default;

        /// <summary>
        /// Takes the current screen mode and size from Unity's Screen so the defaults match the
        /// running display; fightSpeed and language start at 0.
        /// </summary>
        public SettingsData()
        {
            this.fullScreenMode = Screen.fullScreenMode;
            this.screenWidth = Screen.width;
            this.screenHeight = Screen.height;
            this.cameraShakeEnabled = true;
            this.fogEnabled = true;
            this.masterVolume = 1.0f;
            this.musicVolume = 1.0f;
            this.voiceVolume = 1.0f;
            this.sfxVolume = 1.0f;
            fightSpeed = default;
            language = default;
        }

        public SettingsData(FullScreenMode fullScreenMode, int screenWidth, int screenHeight, bool cameraShakeEnable, bool fogEnabled, float masterVolume, float musicVolume, float sfxVolume, float voiceVolume, int fightSpeed, int language)
        {
            this.fullScreenMode = fullScreenMode;
            this.screenWidth = screenWidth;
            this.screenHeight = screenHeight;
            this.cameraShakeEnabled = cameraShakeEnable;
            this.fogEnabled = fogEnabled;
            this.masterVolume = masterVolume;
            this.musicVolume = musicVolume;
            this.sfxVolume = sfxVolume;
            this.voiceVolume = voiceVolume;
            this.fightSpeed = fightSpeed;
            this.language = language;
        }

        /// <summary>
        /// Routes through the typed overload; an object that is not a SettingsData becomes null and
        /// compares false.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj as SettingsData);
        }

        /// <summary>
        /// Compares all eleven fields; the float volumes use exact equality, so 0.5f and 0.50001f
        /// differ.
        /// </summary>
        public bool Equals(SettingsData other)
        {
            return !ReferenceEquals(other, null) &&
                   fullScreenMode == other.fullScreenMode &&
                   screenWidth == other.screenWidth &&
                   screenHeight == other.screenHeight &&
                   cameraShakeEnabled == other.cameraShakeEnabled &&
                 fogEnabled == other.fogEnabled &&
                   masterVolume == other.masterVolume &&
                   musicVolume == other.musicVolume &&
                   sfxVolume == other.sfxVolume &&
                   voiceVolume == other.voiceVolume &&
                    fightSpeed == other.fightSpeed &&
                    language == other.language;
        }

        /// <summary>
        /// Mixes ten fields and leaves language out, which still gives equal settings equal hashes.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = -1651479350;
            hashCode = hashCode * -1521134295 + fullScreenMode.GetHashCode();
            hashCode = hashCode * -1521134295 + screenWidth.GetHashCode();
            hashCode = hashCode * -1521134295 + screenHeight.GetHashCode();
            hashCode = hashCode * -1521134295 + cameraShakeEnabled.GetHashCode();
            hashCode = hashCode * -1521134295 + fogEnabled.GetHashCode();
            hashCode = hashCode * -1521134295 + masterVolume.GetHashCode();
            hashCode = hashCode * -1521134295 + musicVolume.GetHashCode();
            hashCode = hashCode * -1521134295 + voiceVolume.GetHashCode();
            hashCode = hashCode * -1521134295 + sfxVolume.GetHashCode();
            hashCode = hashCode * -1521134295 + fightSpeed.GetHashCode();
            return hashCode;
        }

        /// <summary>
        /// Handles nulls: two nulls are equal and one null is not; otherwise it defers to Equals.
        /// </summary>
        public static bool operator ==(SettingsData left, SettingsData right)
        {
            return !ReferenceEquals(left, null) ? left.Equals(right) : ReferenceEquals(right, null);
        }

        public static bool operator !=(SettingsData left, SettingsData right)
        {
            return !(left == right);
        }
    }
}
