using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace wcbm
{
    public class AchievementsNotification : MonoBehaviour
    {
        private List<Achievement> achievement = new();
        [SerializeField] private TextMeshProUGUI achievementTitle;
        [SerializeField] private Image achievementIcon;
        [SerializeField] private Animator anim;

        [SerializeField] private Sprite[] trophies;


        public void Setup(Achievement ach)
        {
            if (gameObject.activeInHierarchy)
            {
                achievement.Add(ach);
                return;
            }
            else
            {
                gameObject.SetActive(true);
                achievementTitle.text = ach.Name;

                var achName = ach.Name.Replace(" ", "");
                achName = achName.Replace("!", "");
                achName = achName.Replace("-", "");
                achName = achName.Replace("'", "");
                achName = achName.Replace(",", "");

                achievementIcon.sprite =
                    trophies.FirstOrDefault(spriteName =>
                        spriteName.name.IndexOf(achName, System.StringComparison.OrdinalIgnoreCase) >= 0);
            }

            Debug.Log("Showing notification " + ach.Name);
            anim.SetTrigger("Intro");
        }

        public void OnFinishAnimation()
        {
            gameObject.SetActive(false);
            if (achievement.Count > 0)
            {
                Setup(achievement[0]);
                achievement.RemoveAt(0);
            }
        }
    }
}
