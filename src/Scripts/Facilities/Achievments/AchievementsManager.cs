/*
 * Holds the game's fixed list of achievements and finds them by name. The static array is the
 * single source, and a name-keyed dictionary is built from it on the first lookup by either lookup
 * method. The other overload hands callers the array itself. CheckAnOpenBookAchivement reads the
 * count of unlocked scenarios from GameData and passes it as progress to the "An Open Book" entry,
 * using the throwing lookup.
 */
using System.Collections.Generic;
using System.Linq;

namespace wcbm
{
    public static class AchievementsManager
    {
        /// <summary>
        /// Each entry takes a display name, a description and a third constructor argument whose
        /// meaning is set by Achievement. Names must be unique: ToDictionary throws
        /// ArgumentException on a duplicate key, and it would do so on the first lookup rather than
        /// at load. Methods here look entries up by these exact strings, such as "An Open Book", so
        /// renaming one breaks those lookups.
        /// </summary>
        private readonly static Achievement[] achievements = new Achievement[]
        {
            new Achievement("Greenhorn", "Reach Novice Tier", 1),

            new Achievement("Chasing Bronze", "Reach Bronze Tier", 1),

            new Achievement("Cry Me a Silver", "Reach Silver Tier", 1),

            new Achievement("Gold Turkey", "Reach Gold Tier", 1),

            new Achievement("We Run the World", "Reach World Class Tier", 1),

            new Achievement("Legendary Manager", "Reach World Class Tier with more than one boxer", 2),

            new Achievement("Definitely Not Rigged", "Reach World Class Tier without losing", 1),

            new Achievement("Mechanical Dozen", "Reach 10 rounds in a match without getting winded", 1),

            new Achievement("Opportunity Strikes", "Knock out an opponent while they are winded", 1),

            new Achievement("Teeth for Breakfast", "Knock down the opponent in the first round", 1),

            new Achievement("One Punch Boxer", "Win after knocking out the opponent with the first punch that connects", 1),

            new Achievement("Smell Their Arms", "Dodge all of the opponent’s punches in a single round and win", 1),

            new Achievement("Showmaker", "Dodge all of the opponent’s punches for the entire match and win", 1),

            new Achievement("He Can Take It", "Dodge none of the opponent’s punches and win", 1),

            new Achievement("Tenacity", "Reach 10 rounds and win", 1),

            new Achievement("Close Fight", "Reach 10 rounds and lose", 1),

            new Achievement("A Worthy Opponent", "End a fight in a draw", 1),

            new Achievement("Critical Thinker", "Land a critical hit to knock down the opponent", 1),

            new Achievement("Life's What You Make It", "Experience all events", 30), 

            new Achievement("Come One, Come All!", "Advertise a fight", 1),

            new Achievement("Hell Week", "Participate in at least one fight a day for seven days", 7), 

            new Achievement("Famous", "Reach 100 Reputation", 100),

            new Achievement("Man of the People", "Hire one of each kind of staff", 4), 

            new Achievement("Locked and Loaded", "Gain at least one trinket of each type", 7),

            new Achievement("Work of the Master", "Obtain a Masterwork Trinket", 1),

            new Achievement("Pristine Collection", "Obtain at least one Masterwork trinket of each type", 7),

            new Achievement("Mano a Mano", "Win a fight against a World Class opponent without any trinket equipped", 1),

            new Achievement("Rags to Riches", "Finish the Scrappy Entrepreneur Scenario", 1),

            new Achievement("Thicker than Water", "Finish the Family Feud Scenario", 1),

            new Achievement("On the Razor's Edge", "Finish the Uppercuts & Snowglobes Scenario", 1),

            new Achievement("In Theory", "Finish the Becoming Respectively Scenario", 1),

            new Achievement("Too Sweet", "Finish the Sugar, The Story Scenario", 1),

            new Achievement("Susie QFTW", "Finish the Brockton Bomber Scenario", 1),

            new Achievement("Frontierswoman", "Finish the Women's Boxing Pioneer Scenario", 1),

            new Achievement("Bull Moose", "Finish the \"The Man in the Arena\" Scenario", 1),

            new Achievement("An Open Book", "Complete all Scenarios", 6), 

            new Achievement("Golden Gains", "Upgrade the Gym to its maximum level", 5), 

            new Achievement("Commendable Cure", "Upgrade the Clinic to its maximum level", 5), 

            new Achievement("Leading Leisure", "Upgrade the Lounge to its maximum level", 5), 

            new Achievement("Executive Lounge", "Upgrade all facilities to its maximum level", 3), 

            new Achievement("Time Traveling", "Use clock out to advance time by 7 days in one usage", 1),

            new Achievement("Strict Standards", "Customize a Boxer", 1), 

            new Achievement("Tricks of the Trade", "Learn a skill from Skill Training", 1),

            new Achievement("Three of a Kind", "Have three different skills on a single boxer", 3),

            new Achievement("On a Different Level", "Level a skill up through Skill Training", 1),

            new Achievement("Peak Condition", "Restore a boxer's Energy to full and Stress to zero using a facility before taking part in a fight on the same day", 1),

            new Achievement("Superhuman", "Reach the maximum amount in one stat", 100),

            new Achievement("Min-maxed", "Have the maximum amount in one stat, and the minimum in another.", 1),

            new Achievement("First Punch", "Win your first fight", 1), 

            new Achievement("Through Adversity", "Win a hundred fights", 100),

            new Achievement("David and Goliath", "Win against another boxer of a higher Tier", 1),

            new Achievement("Anniversary", "Reach Day 365", 365), 

            new Achievement("Three's a Crowd", "Recruit the maximum amount of boxers", 5), 

            new Achievement("Turn Tables", "Defeat a boxer that you used to manage", 1),

            new Achievement("Moneybags", "Earn a total of $1,000,000.00", 1000000), 
        };

        /// <summary>
        /// Stays null until the first call to GetAchievement(string) or TryGetAchievement, which
        /// build it from the array. After that it is reused, so entries placed into the array later
        /// are not found by name.
        /// </summary>
        private static Dictionary<string, Achievement> dictionary = null;

        /// <summary>
        /// Uses the Dictionary indexer, so an unknown name throws KeyNotFoundException and a null
        /// name throws ArgumentNullException. Use TryGetAchievement when the name may not exist.
        /// </summary>
        public static Achievement GetAchievement(string name)
        {
            if (dictionary == null)
            {
                dictionary = achievements.ToDictionary(a => a.Name, a => a);
            }

            return dictionary[name];
        }

        /// <summary>
        /// Builds the dictionary on first use, like the other lookup. It returns false and sets
        /// achievement to null for an unknown name, so callers must check the result before using
        /// the out value.
        /// </summary>
        public static bool TryGetAchievement(string name, out Achievement achievement)
        {
            if (dictionary == null)
            {
                dictionary = achievements.ToDictionary(a => a.Name, a => a);
            }

            return dictionary.TryGetValue(name, out achievement);
        }

        /// <summary>
        /// Returns the static array itself, not a copy. Changes a caller makes to its elements are
        /// therefore seen by every later caller.
        /// </summary>
        public static Achievement[] GetAchievement()
        {
            return achievements;
        }

        /// <summary>
        /// Meant to run whenever the number of unlocked scenarios may have changed. The progress
        /// passed in is that count as GameData reports it.
        /// </summary>
        public static void CheckAnOpenBookAchivement()
        {
            int unlockedScenarios = GameData.GetUnlockedScenarios();

            // Logs the count to the Unity console on every call.
            UnityEngine.Debug.Log("Unlocked scenarios: " + unlockedScenarios);

            // Throws KeyNotFoundException if the "An Open Book" entry is renamed or removed from
            // the array.
            GetAchievement("An Open Book").SetProgressIfHigher(unlockedScenarios);
        }
    }
}
