/*
 * Shows one achievement popup at a time and queues the rest. Setup either shows the achievement at
 * once or, if the popup is already active, appends it to a list. OnFinishAnimation hides the popup
 * and replays Setup with the oldest queued entry, so achievements appear in the order they
 * arrived.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace wcbm
{
    public class AchievementsNotification : MonoBehaviour
    {
        /// <summary>
        /// Achievements waiting their turn, oldest first; entries are only added while the popup is
        /// active.
        /// </summary>
        private List<Achievement> pendingAchievements = new();
        [SerializeField] private TextMeshProUGUI achievementTitle;
        [SerializeField] private Image achievementIcon;
        [SerializeField] private Animator anim;

        [SerializeField] private Sprite[] trophies;


        public void Setup(Achievement ach)
        {
            if (gameObject.activeInHierarchy)
            {
                pendingAchievements.Add(ach);
                return;
            }
            else
            {
                gameObject.SetActive(true);
                achievementTitle.text = ach.Name;

                // Spaces and the characters ! - ' , are removed, so a title such as "Knock-Out!"
                // becomes "KnockOut".
                var achName = ach.Name.Replace(" ", "");
                achName = achName.Replace("!", "");
                achName = achName.Replace("-", "");
                achName = achName.Replace("'", "");
                achName = achName.Replace(",", "");

                // The stripped title must appear case-insensitively inside a trophy sprite's name;
                // if no name contains it, FirstOrDefault yields null and the icon is cleared.
                achievementIcon.sprite =
                    trophies.FirstOrDefault(trophy =>
                        trophy.name.IndexOf(achName, System.StringComparison.OrdinalIgnoreCase) >= 0);
            }

            Debug.Log("Showing notification " + ach.Name);
            anim.SetTrigger("Intro");
        }

        public void OnFinishAnimation()
        {
            // Deactivating comes first because Setup treats an active popup as busy and would only
            // requeue the entry.
            gameObject.SetActive(false);
            if (pendingAchievements.Count > 0)
            {
                Setup(pendingAchievements[0]);
                pendingAchievements.RemoveAt(0);
            }
        }
    }
}
