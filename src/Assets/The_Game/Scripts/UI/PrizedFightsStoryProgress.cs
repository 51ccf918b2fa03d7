/*
 * Shows story-mode progress toward five prized-fight wins, read from scenario data. The component
 * removes itself outside story mode. A stored notification flag plays a one-time notification
 * animation, and ShowQuest and HideQuest drive Animator triggers.
 */
using UnityEngine;
using UnityEngine.UI;

namespace wcbm
{
    public class PrizedFightsStoryProgress : MonoBehaviour
    {
        [SerializeField] private Image progressBar;
        [SerializeField] private TMPro.TMP_Text progressText;
        
        [SerializeField] private TMPro.TMP_Text label;
        [SerializeField] private TMPro.TMP_Text description;
        
        private Animator animator;
        private int prizedFightsWon;

        private bool setNotification;
        
        void Awake()
        {
            animator = GetComponent<Animator>();
        }

        void Start()
        {
            if (!StoryManager.IsActive())
            {
                // Destroy(this) removes only this component; the GameObject and its Animator
                // remain.
                Destroy(this);
                return;
            }
            
            Debug.Log($"PrizedFightNotificationShow: {GameData.GetScenarioData("PrizedFightNotificationShow")} " +
                      $"| PrizedFightQuestCompleted: {GameData.GetScenarioData("PrizedFightQuestCompleted")}");
            
            // A completed quest clears the notification flag before it is read below, so
            // completion never triggers the notification.
            if (GameData.GetScenarioData("PrizedFightQuestCompleted") != 0)
            {
                GameData.SetScenarioData("PrizedFightNotificationShow", 0);
            }
            
            // Read once here. ShowQuest and the notification show this value even if the scenario
            // data changes later.
            prizedFightsWon = GameData.GetScenarioData("PrizedFightQuest");
            
            if (GameData.GetScenarioData("PrizedFightNotificationShow") != 0)
            {
                setNotification = true;
            }
        }

        void Update()
        {
            if (setNotification)
            {
                // Runs on the first Update after Start sets the flag, and the flag is then cleared
                // so it plays once.
                UpdateQuestInfo();
                
                animator.SetBool("Notification", true);
                setNotification = false;
            }
        }

        public void ShowQuest()
        {
            UpdateQuestInfo();
            
            animator.SetTrigger("Show");
        }

        private void UpdateQuestInfo()
        {
            // Three wins give a fill of 0.6 and the text "3/5".
            progressBar.fillAmount = prizedFightsWon / 5.0f;
            progressText.text = $"{prizedFightsWon}/5";
        }

        /// <summary>
        /// Resets all three texts to white.
        /// </summary>
        public void SetColor()
        {
            progressText.color = Color.white;
            label.color = Color.white;
            description.color = Color.white;
        }
        
        public void SetColor(Color targetColor)
        {
            progressText.color = targetColor;
            label.color = targetColor;
            description.color = targetColor;
        }
        
        public void HideQuest()
        {
            animator.SetTrigger("Hide");
        }
    }
}
