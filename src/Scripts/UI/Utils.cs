using System.Collections.Generic;
using UnityEngine;

namespace wcbm
{
    public static class Utils
    {
        /// <summary>
        /// Puts the list's items in a random order, in place (Fisher-Yates).
        /// </summary>
        public static void Shuffle<T>(IList<T> list)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = Random.Range(0, i + 1);
                (list[i], list[j]) = (list[j], list[i]);
            }
        }

        /// <summary>
        /// Adds a skill training to the list of those the boxer can take, when the boxer meets its stat requirement
        /// and it isn't listed yet.
        /// </summary>
        public static void AddSkills<T>(List<T> skills, T skill, BoxerAttributes statRequirement, float requirementAmount, Boxer boxer)
        {
            if (!skills.Contains(skill) && CheckSkillRequirement(statRequirement, requirementAmount, boxer))
            {
                skills.Add(skill);
            }
        }

        /// <summary>
        /// Whether the boxer's stat is at least the amount a skill asks for (a skill that asks for no stat always qualifies).
        /// </summary>
        public static bool CheckSkillRequirement(BoxerAttributes statRequirement, float requirementAmount, Boxer boxer)
        {
            return statRequirement == BoxerAttributes.None || boxer.GetStatValueByBoxerAttributes(statRequirement) >= requirementAmount;
        }
    }
}
