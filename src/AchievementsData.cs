/*
 * Stores achievement progress as a JSON-serialized map from key to count, reached through a lazily
 * loaded static instance. The first read of Current loads saved data through DataManager, or
 * starts empty. It then calls UpdateGOG for each stored key that AchievementsManager recognises.
 * The static Get, Set and Reset helpers all go through Current, and any write that changes a value
 * saves the whole instance back through DataManager.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace wcbm
{
    [Serializable]
    public class AchievementsData : IEquatable<AchievementsData>
    {
        static AchievementsData _current;
        public static AchievementsData Current
        {
            get
            {
                if (_current == null)
                {
                    // This runs only while _current is null, so the load and the UpdateGOG pass
                    // happen once per process.
                    _current = DataManager.TryLoadAchievements(out var data) ? data : new AchievementsData();
                    foreach (var key in _current?.achievementProgress?.Keys)
                    {
                        if (AchievementsManager.TryGetAchievement(key, out var achievement))
                        {
                            achievement.UpdateGOG();
                        }
                    }
                }
                return _current;
            }
        }

        public static int GetAchievementProgress(string key)
        {
            int value = 0;
            // When TryGetValue fails it writes the default 0, so a missing key reads as 0, the
            // same as stored zero progress.
            Current?.achievementProgress?.TryGetValue(key, out value);
            return value;
        }
        public static void SetAchievementProgress(string key, int value)
        {
            // An unchanged value returns before saving. For example, with progress 3, calling
            // Set(key, 3) writes nothing.
            if (Current == null || value == GetAchievementProgress(key))
            {
                return;
            }
            // Zero removes the entry instead of storing it, so the saved map holds only nonzero
            // progress and Get still reads 0.
            if (value == 0)
            {
                Current.achievementProgress.Remove(key);
            }
            else
            {
                Current.achievementProgress[key] = value;
            }
            DataManager.SaveAchievements(Current);
        }
        public static void ResetAchievementProgress(string key)
        {
            SetAchievementProgress(key, 0);
        }

        /// <summary>
        /// JsonProperty lets Newtonsoft include this private field when serializing.
        /// </summary>
        [JsonProperty]
        Dictionary<string, int> achievementProgress = new Dictionary<string, int>();

        public bool Equals(AchievementsData data)
        {
            return EqualityComparer<Dictionary<string, int>>.Default.Equals(achievementProgress, data.achievementProgress);
        }

        public override bool Equals(object obj)
        {
            AchievementsData data = obj as AchievementsData;
            // The object cast makes this a plain reference null check, so the overloaded == below
            // is not involved.
            return (object)data != null && Equals(data);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(achievementProgress);
        }

        public static bool operator ==(AchievementsData left, AchievementsData right)
        {
            return EqualityComparer<AchievementsData>.Default.Equals(left, right);
        }

        public static bool operator !=(AchievementsData left, AchievementsData right)
        {
            return !(left == right);
        }
    }
}
