/*
 * Runs the staff hiring screen. Start builds the candidate list, keeping only trainers during the
 * Recruit_Staff story action and dropping two named entries in one story scenario, then shows the
 * first candidate. Stepping left or right wraps around and enables hiring only if that staff role
 * is still vacant. Submit either hires at once during the story action or asks for payment;
 * OnAskedHireStaff stores the hire in GameData by role, updates an achievement with the number of
 * filled roles and refreshes the screen. StaffCandidate fills one panel from a StaffSO.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace wcbm
{
    public class RecruitmentStaffLayout : LayoutController
    {
        [SerializeField]
        StaffCandidate[] staffCandidates;
        [SerializeField]
        Button hireButton = null;
        [SerializeField]
        CanvasGroup hireCg = null;
        [SerializeField]
        GameObject backButtonGB = null;
        [SerializeField]
        Button backButton = null;
        [SerializeField]
        CanvasGroup backCg = null;
        [SerializeField]
        DateCurrencyUI dateCurrencyUI = null;

        int staffIndex = 0;

        StaffSO currentStaff;
        StaffSO previousStaff;
        /// <summary>
        /// Mirrors the hire button's state; set only through EnableBottomButtons.
        /// </summary>
        bool canHire;
        StaffSO[] staffList;

        protected override void Start()
        {
            base.Start();

            // The story action check comes first, so the scenario filter below works on the
            // already narrowed list.
            staffList = StoryManager.GetActionIdentifier("Recruit_Staff")
                ? App.StaffsManager.StaffSO.Where(staff => staff.staffType == StaffType.Trainer).ToArray()
                : App.StaffsManager.StaffSO;

            if (GameData.GetGameMode() == GameMode.StoryMode
                && GameData.GetCurrentStoryScenario() == StoryScenario.An_Underdog_Story)
            {
                var list = new List<StaffSO>(staffList);
                // Entries are matched by substring of the object name; if none matches,
                // FirstOrDefault gives null and Remove changes nothing.
                list.Remove(list.FirstOrDefault(st => st.name.Contains("Irene")));
                list.Remove(list.FirstOrDefault(st => st.name.Contains("Jeanne")));
                staffList = list.ToArray();
                dateCurrencyUI.gameObject.SetActive(false);
            }
            
            if(StoryManager.GetActionIdentifier("Recruit_Staff"))
            {
                backButtonGB.SetActive(false);
                backButton.gameObject.SetActive(false);
            }
            OnChangeStaff();
        }

        #region navigation
        public override void ChangeSelection(Direction dir)
        {
            switch (dir)
            {
                case Direction.Left:
                    OnChangeStaff(-1);
                    break;
                case Direction.Right:
                    OnChangeStaff(1);
                    break;
            }
        }
        #endregion

        public override void Submit()
        {
            
            // The story action hires without checking canHire or asking for payment, then ends the
            // scene.
            if(StoryManager.GetActionIdentifier("Recruit_Staff"))
            {
                OnAskedHireStaff(true);
                StoryManager.FinishScene();
                return;
            }

            if (canHire)
            {
                // Placeholders are replaced after localization; the same rank-based cost is shown
                // in the text and passed as the charge.
                string confirmationMsg = "Hire {currentStaff.staffName} for ${StaffsManager.STAFF_MONTHLY_COST} for 28 days?";
                confirmationMsg = confirmationMsg.RealtimeTextLocalization();
                confirmationMsg = confirmationMsg.Replace("{currentStaff.staffName}", $"{currentStaff.staffName}");
                confirmationMsg = confirmationMsg.Replace("{StaffsManager.STAFF_MONTHLY_COST}", $"{StaffsManager.StaffMonthlyCost(GameData.GetHighestRank())}");
                App.AlertManager.ShowPayment("Staff Recruitment", confirmationMsg, StaffsManager.StaffMonthlyCost(GameData.GetHighestRank()), "Confirm", "Decline", OnAskedHireStaff);
            }
        }

        public void OnAskedHireStaff(bool result)
        {
            // False means the player declined, so nothing changes.
            if (!result)
            {
                return;                
            }
            
            // Each role has one slot, so a hire replaces that role's record. A type outside these
            // four stores nothing but still plays the sound and refreshes.
            switch (currentStaff.staffType)
            {
                case StaffType.Doctor:
                    GameData.SetDoctor(new Doctor() { isHired = true, name = currentStaff.staffName, hiredDate = GameData.GetCurrentDate().GetDeepCopy() });
                    break;
                case StaffType.Therapist:
                    GameData.SetTherapist(new Therapist { isHired = true, name = currentStaff.staffName, hiredDate = GameData.GetCurrentDate().GetDeepCopy() });
                    break;
                case StaffType.Trainer:
                    GameData.SetTrainer(new Trainer { isHired = true, name = currentStaff.staffName, hiredDate = GameData.GetCurrentDate().GetDeepCopy() });
                    break;
                case StaffType.Secretary:
                    GameData.SetSecretary(new Secretary { isHired = true, name = currentStaff.staffName, hiredDate = GameData.GetCurrentDate().GetDeepCopy() });
                    break;
            }

            // Counts filled roles, 0 to 4, and passes that to the achievement.
            int count = 0;
            if(GameData.GetDoctor().isHired)
            {
                count++;
            }   
            if(GameData.GetTherapist().isHired)
            {
                count++;
            }   
            if(GameData.GetTrainer().isHired)
            {
                count++;
            }   
            if(GameData.GetSecretary().isHired)
            {
                count++;
            }
            
            AchievementsManager.GetAchievement("Man of the People").SetProgressIfHigher(count);
            
            App.AudioManager.PlaySfx("Hire");

            // Refreshing re-checks the current role's hire state and the button.
            OnChangeStaff();
        }

        public void OnChangeStaff(int dir = 0)
        {
            App.AudioManager.PlaySfx("UI cursor-pan through characters");
            staffIndex = GetStaffIndex(staffIndex + dir);
            currentStaff = staffList[staffIndex];
            // The second panel shows the entry one step back, wrapping to the last one from index
            // 0.
            int previousIndex = GetStaffIndex(staffIndex - 1);
            previousStaff = staffList[previousIndex];

            staffCandidates[0].ShowStaff(currentStaff);
            staffCandidates[1].ShowStaff(previousStaff);

            switch (currentStaff.staffType)
            {
                case StaffType.Doctor:
                    // Comparing against false means a null record disables hiring too: null ==
                    // false is false.
                    EnableBottomButtons(GameData.GetDoctor()?.isHired == false);
                    break;
                case StaffType.Therapist:
                    EnableBottomButtons(GameData.GetTherapist()?.isHired == false);
                    break;
                case StaffType.Trainer:
                    EnableBottomButtons(GameData.GetTrainer()?.isHired == false);
                    break;
                case StaffType.Secretary:
                    EnableBottomButtons(GameData.GetSecretary()?.isHired == false);
                    break;
            }
        }

        /// <summary>
        /// Same one-step wraparound as the manager screen: -1 goes to the last index, Length goes
        /// to 0.
        /// </summary>
        int GetStaffIndex(int index)
        {
            if (index < 0)
            {
                index = staffList.Length - 1;
            }

            if (index >= staffList.Length)
            {
                index = 0;
            }

            return index;
        }
        #region others
        /// <summary>
        /// Disabled hiring is shown by dimming to half alpha as well as by blocking the button.
        /// </summary>
        public void EnableBottomButtons(bool active)
        {
            canHire = active;
            hireCg.alpha = active ? 1 : 0.5f;
            hireButton.interactable = active;
        }
        #endregion
    }

    public class StaffCandidate : MonoBehaviour
    {
        [SerializeField]
        TMP_Text staffName = null;

        [SerializeField]
        TMP_Text effectsDescription = null;

        [SerializeField]
        TMP_Text staffDescription = null;

        [SerializeField]
        TMP_Text staffPrice = null;

        [SerializeField]
        Image portraitImage = null;

        public void ShowStaff(StaffSO staff)
        {
            staffName.text = staff.staffName;
            effectsDescription.text = staff.effectDescription.RealtimeTextLocalization();
            // Localized text may contain a literal backslash-n, which becomes a real line break
            // here.
            effectsDescription.text = effectsDescription.text.Replace("\\n", "\n");
            staffDescription.text = staff.staffDescription.RealtimeTextLocalization();
            portraitImage.sprite = staff.staffSprite;
            staffPrice.text = $"{"Monthly Cost:".RealtimeTextLocalization()} ${StaffsManager.StaffMonthlyCost(GameData.GetHighestRank())}";

            // The price is only ever hidden here, never re-shown, so in that scenario it stays
            // hidden for this panel.
            if(GameData.GetGameMode() == GameMode.StoryMode
                && GameData.GetCurrentStoryScenario() == StoryScenario.An_Underdog_Story)
            {
                staffPrice.gameObject.SetActive(false);
            }
        }
    }
}
