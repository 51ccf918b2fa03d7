using System;
using Galaxy.Api;

namespace wcbm
{
    /// <summary>
    /// An achievement: its name, what it asks for, and the progress at which it unlocks.
    /// The progress is kept in AchievementsData under the achievement's name; reaching the goal shows the
    /// achievement notification and unlocks the achievement on GOG Galaxy.
    /// </summary>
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
                bool wasUnlocked = IsUnlocked;
                AchievementsData.SetAchievementProgress(Name, Math.Clamp(value, 0, maxProgress));

                if (!wasUnlocked && IsUnlocked)
                {
                    UpdateGOG();
                    App.GameManager.PlayAchievementNotification(this);
                }
            }
        }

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
