/*
 * Tracks one achievement's progress, which AchievementsData stores under the achievement's name,
 * and reacts when that progress first reaches its maximum. Setting CurrentProgress clamps the
 * value to 0..maxProgress. Only a write that moves progress from below the maximum to at or above
 * it pushes the unlock to GOG Galaxy and plays the in-game notification.
 */
using System;
using Galaxy.Api;

namespace wcbm
{
    public class Achievement
    {
        private readonly string description;
        private readonly int maxProgress;

        public Achievement(string name, string description, int maxProgress)
        {
            Name = name;
            this.description = description;
            this.maxProgress = maxProgress;
        }

        public string Name { get; }

        private bool IsUnlocked => CurrentProgress >= maxProgress;

        public int CurrentProgress
        {
            get => AchievementsData.GetAchievementProgress(Name);
            set
            {
                // Read before the write so that a repeated write at the maximum, such as 5 of 5
                // again, doesn't unlock or notify a second time.
                bool wasUnlocked = IsUnlocked;
                AchievementsData.SetAchievementProgress(Name, Math.Clamp(value, 0, maxProgress));

                if (!wasUnlocked && IsUnlocked)
                {
                    UpdateGOG();
                    App.GameManager.PlayAchievementNotification(this);
                }
            }
        }

        /// <summary>
        /// Only raises progress: with 3 stored, passing 2 does nothing and passing 4 writes 4.
        /// </summary>
        public void SetProgressIfHigher(int progress)
        {
            if (progress > CurrentProgress)
            {
                CurrentProgress = progress;
            }
        }

        /// <summary>
        /// Brings GOG Galaxy up to date with this achievement: unlocks it there once it is unlocked here.
        /// </summary>
        public void UpdateGOG()
        {
            if (!IsUnlocked)
            {
                return;
            }

            GalaxyInstance.Stats().SetAchievement(Name);
            GalaxyInstance.Stats().StoreStatsAndAchievements();
        }
    }
}
