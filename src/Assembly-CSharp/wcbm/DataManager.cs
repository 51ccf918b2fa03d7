/*
 * Keeps every loaded save slot in memory, keyed by slot number, and reads and writes saves,
 * settings and achievements as JSON files under the application's persistent data folder.
 * LoadAllAsync rebuilds GameDatas from one game mode's folder, falling back to backup copies, and
 * then raises OnLoadedAll. NewGame chooses a slot and sets CurrentSaveSlot. SaveGameAsync then
 * writes GameData.Current to that slot's path for the active mode, along with a backup copy. The
 * playtime marker in SavedPlaytimeThisSession links successive saves, so each save adds only the
 * time since the previous one.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using MoreLinq;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace wcbm
{
    public static class DataManager
    {
        /// <summary>
        /// Maps slot number to its loaded save; a slot whose file failed to parse may be present
        /// with a null value, so lookups check for null as well as presence.
        /// </summary>
        public static Dictionary<byte, GameData> GameDatas { get; private set; } = new Dictionary<byte, GameData>();
        public static CommonData CommonData { get; private set; } = new CommonData();

        /// <summary>
        /// Raised once at the end of each LoadAllAsync, after LoadingComplete is set.
        /// </summary>
        public static Action OnLoadedAll;

        private static volatile byte currentSaveSlot = 0;
        public static byte CurrentSaveSlot
        {
            get
            {
                return currentSaveSlot;
            }
            set
            {
                currentSaveSlot = value;
            }
        }

        public static byte GetMostRecentSlot()
        {
            // Maxima returns every entry sharing the largest SaveTime, and null saves rank lowest;
            // with an empty dictionary the default pair gives slot 0.
            return GameDatas.Maxima(kvp => kvp.Value?.SaveTime ?? long.MinValue).FirstOrDefault().Key;
        }
        public static byte GetMostRecentStoryModeSlot()
        {
            // Same rule restricted to story-mode saves; returns 0 when none exist.
            return GameDatas.Where(kvp => kvp.Value?.GameMode == GameMode.StoryMode).Maxima(kvp => kvp.Value?.SaveTime ?? long.MinValue).FirstOrDefault().Key;
        }
        public static byte GetMostRecentCareerModeSlot()
        {
            return GameDatas.Where(kvp => kvp.Value?.GameMode == GameMode.CareerMode).Maxima(kvp => kvp.Value?.SaveTime ?? long.MinValue).FirstOrDefault().Key;
        }

        /// <summary>
        /// Realtime-since-startup value at the last save, used as the starting point for the next
        /// playtime increment.
        /// </summary>
        public static float SavedPlaytimeThisSession { get; private set; }
        public static bool LoadingComplete { get; private set; }

        public static string RootSaveFolder => Application.persistentDataPath;
        public static string GameLogPath => Path.Combine(RootSaveFolder, "GameLog.txt");
        public static string SettingsPath => Path.Combine(RootSaveFolder, "Settings.txt");
        public static string AchievementsPath => Path.Combine(RootSaveFolder, "Achievements.txt");
        /// <summary>
        /// One subfolder per game mode, named after the enum value.
        /// </summary>
        public static string SaveFolder(GameMode gameMode) => Path.Combine(RootSaveFolder, gameMode.ToString());
        public static string GetSaveSlotLocation(GameMode gameMode)
        {
            return GetSaveSlotLocation(gameMode, CurrentSaveSlot);
        }
        public static string GetSaveSlotLocation(GameMode gameMode, int saveSlot, int trailIndex = 0)
        {
            // Slot 3 with trail 0 gives "Save_03_00.json"; the two-digit padding is what
            // LoadAllAsync parses back, so slots of 100 or more are written but never reloaded.
            return Path.Combine(SaveFolder(gameMode), $"Save_{saveSlot:00}_{trailIndex:00}.json");
        }

        public const string BACKUP_ADDITIONAL_EXTENSION = "bkp";

        /// <summary>
        /// Without an explicit slot, takes the lowest slot from 0 to 254 that is missing or null;
        /// only if all of them are filled does it overwrite the slot with the oldest SaveTime.
        /// </summary>
        public static void NewGame(GameMode gameMode, byte? slot = null)
        {
            // The loop condition stops the scan as soon as a free slot has been assigned.
            for (byte iSave = 0; slot == null && iSave < byte.MaxValue; iSave++)
            {
                if (!GameDatas.TryGetValue(iSave, out GameData save) || save == null)
                    slot = iSave;
            }
            currentSaveSlot = slot ?? GameDatas.Minima(kvp => kvp.Value.SaveTime).FirstOrDefault().Key;
            GameDatas[currentSaveSlot] = new GameData(Application.version, gameMode);

            // Challengers and records are regenerated after the new save is installed, so they
            // belong to it.
            GameData.GenerateNewChallengers();
            RecordManager.GenerateNewRecords();
        }

        public static async Task SaveGameAsync()
        {
            await SaveGameAsync(GameData.GetGameMode());
        }
        public static async Task SaveGameAsync(GameMode gameMode)
        {
            // Save metadata must be updated before serializing, otherwise the file would hold the
            // previous playtime and time stamp.
            SetInfo();

            await SaveGameAsync(GetSaveSlotLocation(gameMode), Serialize(GameData.Current, Newtonsoft.Json.Formatting.None));
        }

        private static void SetInfo()
        {
            // Adds only the time since the last save: saving at 300 s adds 300 s, and a second
            // save at 500 s adds 200 s.
            GameData.AddPlaytime(TimeSpan.FromSeconds(Time.realtimeSinceStartup - SavedPlaytimeThisSession));
            GameData.SetSaveTime(DateTime.Now);
            GameData.SetGameVersion(Application.version);
            SavedPlaytimeThisSession = Time.realtimeSinceStartup;
        }

        private static async Task SaveGameAsync(string saveLocation, byte[] data)
        {
            // The primary file is written first and the backup second, each with its own retries;
            // their success results are not checked here.
            await SaveFileAsync(saveLocation, data);

            // The backup name appends "bkp" directly, with no dot, e.g. "Save_03_00.jsonbkp".
            await SaveFileAsync(saveLocation + BACKUP_ADDITIONAL_EXTENSION, data);
        }
        /// <summary>
        /// Tries up to retryCount times, waiting retryInterval ms after each failure; the directory
        /// is created on every attempt so a missing folder does not fail the write.
        /// </summary>
        private static async Task<bool> SaveFileAsync(string location, byte[] data, int retryCount = 3, int retryInterval = 100)
        {
            for (int i = 0; i < retryCount; i++)
            {
                try
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(location));
                    File.WriteAllBytes(location, data);
                    return true;
                }
                catch (Exception) { }

                await Task.Delay(retryInterval);
            }

            return false;
        }

        public static void SaveSettings(SettingsData settingsData)
        {
            File.WriteAllBytes(SettingsPath, Serialize(settingsData, Newtonsoft.Json.Formatting.Indented));
        }
        public static void SaveAchievements(AchievementsData achievementsData)
        {
            File.WriteAllBytes(AchievementsPath, Serialize(achievementsData, Newtonsoft.Json.Formatting.Indented));
        }

        public static DateTime GetModifiedTime(GameMode gameMode, int saveSlot)
        {
            // Uses the last access time, not the write time, preferring the primary file, then the
            // backup, then default(DateTime) if neither exists.
            string saveLocation = GetSaveSlotLocation(gameMode, saveSlot);
            if (!File.Exists(saveLocation))
            {
                if (!File.Exists(saveLocation + BACKUP_ADDITIONAL_EXTENSION))
                    return default;

                return File.GetLastAccessTime(saveLocation + BACKUP_ADDITIONAL_EXTENSION);
            }

            return File.GetLastAccessTime(saveLocation);
        }

        public static async Task LoadAllAsync(GameMode gameMode)
        {
            LoadingComplete = false;
            await Task.Yield();
            string saveFolder = SaveFolder(gameMode);
            // The dictionary is replaced rather than cleared, so slots from a previously loaded
            // mode do not carry over.
            GameDatas = new Dictionary<byte, GameData>();
            if (Directory.Exists(saveFolder))
            {
                // For "…/Save_03_00.json" the last 10 characters are "03_00.json", so the first
                // two give slot 3; unparsable names map to 255 and are filtered out by the check
                // below 100.
                List<(byte slot, string location)> saves = EnumerateFiles(saveFolder, "Save_??_00.json").Select(location => (byte.TryParse(location.Substring(location.Length - 10, 2), out byte s) ? s : byte.MaxValue, location)).Where(b => b.Item1 < 100).ToList();
                await Task.Yield();
                // The backup suffix adds three characters, so the offset becomes 13; a backup is
                // used only for slots with no primary file.
                saves.AddRange(EnumerateFiles(saveFolder, $"Save_??_00.json{BACKUP_ADDITIONAL_EXTENSION}").Select(location => (byte.TryParse(location.Substring(location.Length - 13, 2), out byte s) ? s : byte.MaxValue, location)).Where(b => b.Item1 < 100 && !saves.Any(save => save.slot == b.Item1)));
                await Task.Yield();
                foreach ((byte slot, string location) in saves)
                {
                    // Each slot is loaded on the thread pool but awaited one at a time, so writes
                    // to GameDatas do not overlap.
                    await Task.Run(() => LoadGame(slot, location));
                }
            }

            UnityEngine.Debug.Log("DataManager: Loading completed!");
            LoadingComplete = true;
            OnLoadedAll?.Invoke();
        }
        private static void LoadGame(byte saveSlot, string location)
        {
            // A slot counts as loaded only if it holds a non-null value, so an empty file, which
            // deserializes to null, also triggers the backup.
            bool loadSuccessful() => GameDatas.TryGetValue(saveSlot, out GameData loaded) && loaded != null;

            try
            {
                if (File.Exists(location))
                {
                    GameDatas[saveSlot] = Deserialize<GameData>(File.ReadAllBytes(location));
                }
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }

            try
            {
                if (!loadSuccessful() && File.Exists(location + BACKUP_ADDITIONAL_EXTENSION))
                {
                    GameDatas[saveSlot] = Deserialize<GameData>(File.ReadAllBytes(location + BACKUP_ADDITIONAL_EXTENSION));
                }

                // Records are regenerated after every slot load attempt, whether or not it
                // succeeded.
                RecordManager.GenerateNewRecords();
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        private static byte[] Serialize(object data, Newtonsoft.Json.Formatting formatting)
        {
            return NoxLibrary.ByteConverter.GetBytes(Newtonsoft.Json.JsonConvert.SerializeObject(data, formatting));
        }
        private static T Deserialize<T>(byte[] data)
        {
            // Empty input yields default(T) instead of reaching the JSON parser.
            if (data == null || data.Length <= 0)
                return default;

            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(NoxLibrary.ByteConverter.GetString(data));
        }

        public static bool TryLoadSettings(out SettingsData settingsData)
        {
            try
            {
                if (File.Exists(SettingsPath))
                {
                    settingsData = Deserialize<SettingsData>(File.ReadAllBytes(SettingsPath));
                    return true;
                }
                else
                {
                    // With no settings file, defaults based on the current screen resolution are
                    // created and immediately written, so later loads find a file.
                    settingsData = new SettingsData(FullScreenMode.ExclusiveFullScreen, Screen.currentResolution.width, Screen.currentResolution.height, true, true, 1, 0.5f, 1, 0.5f, 0, 0);
                    SaveSettings(settingsData);
                    return true;
                }
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.Log(ex);
            }
            settingsData = null;
            UnityEngine.Debug.Log("try load settings issue");
            return false;
        }
        public static bool TryLoadAchievements(out AchievementsData achievementsData)
        {
            try
            {
                if (File.Exists(AchievementsPath))
                {
                    // Unlike settings, missing achievements produce no default file; the method
                    // returns false with null.
                    achievementsData = Deserialize<AchievementsData>(File.ReadAllBytes(AchievementsPath));
                    return true;
                }
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }

            achievementsData = null;
            UnityEngine.Debug.Log("try load achievements issue");
            return false;
        }

        public static void DeleteAll()
        {
            try
            {
                // Recursively removes the entire persistent data folder, including settings,
                // achievements and the game log, but leaves GameDatas in memory unchanged.
                Directory.Delete(RootSaveFolder, true);
            }
            catch (Exception ex)
            {
                Debug.LogErrorFormat("The process failed: {0}", ex.Message);
            }
        }
        public static void DeleteSlot(GameMode gameMode, byte saveSlot)
        {
            // Clears the in-memory slot first, then both its primary and backup files; failures
            // while deleting are ignored.
            GameDatas.Remove(saveSlot);
            Delete(GetSaveSlotLocation(gameMode, saveSlot));
            Delete(GetSaveSlotLocation(gameMode, saveSlot) + BACKUP_ADDITIONAL_EXTENSION);
        }

        private static IEnumerable<string> EnumerateFiles(string path)
        {
            return Directory.EnumerateFiles(path);
        }
        private static IEnumerable<string> EnumerateFiles(string path, string searchPattern)
        {
            return Directory.EnumerateFiles(path, searchPattern);
        }
        private static void Delete(string path)
        {
            try
            {
                File.Delete(path);
            }
            catch (Exception) { }
        }
    }
}
