/*
 * Lets the player pick a manager from the list held by ManagersManager, stepping left or right
 * with wraparound and showing the current entry beside the previous one. Confirming the prompt
 * records the manager in GameData, flags boxer recruitment and loads the recruitment scene.
 * ManagerCandidate only copies a ManagerSO's name, description and sprite into its UI.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace wcbm
{
    public class RecruitmentManagerLayout : LayoutController
    {
        [SerializeField]
        ManagerCandidate[] managerCandidates;

        int managerIndex = 0;

        ManagerSO currentManager;
        ManagerSO previousManager;
        ManagerSO[] managerList;

        protected override void Start()
        {
            base.Start();

            managerList = App.ManagersManager.ManagerSO;
            OnChangeManager();
            App.GameManager.SkipTitleSplashScreen = true;
        }
        #region navigations
        public override void ChangeSelection(Direction dir)
        {
            switch (dir)
            {
                case Direction.Left:
                    OnChangeManager(-1);
                    break;
                case Direction.Right:
                    OnChangeManager(1);
                    break;
            }
        }
        #endregion

        public override void Submit()
        {
            // The template is localized with its placeholder intact, then the name is inserted and
            // the literal backslash-n becomes a real line break.
            string confirmationMsg = "Select {currentManager.managerName}?\\nYou will not be able to change it later.";
            confirmationMsg = confirmationMsg.RealtimeTextLocalization();
            confirmationMsg = confirmationMsg.Replace("{currentManager.managerName}", $"{currentManager.managerName}");
            confirmationMsg = confirmationMsg.Replace("\\n", "\n");
            App.AlertManager.ShowPrompt("Manager Selection", confirmationMsg, "Confirm", "Decline", HireManager);
        }

        public void HireManager()
        {
            // The hire date is a deep copy of the current date.
            GameData.SetManager(new Manager() { isHired = true, name = currentManager.managerName, hiredDate = GameData.GetCurrentDate().GetDeepCopy() });
            OnChangeManager();

            GameData.Current.IsBoxerRecruitment = true;
            App.AudioManager.PlaySfx("window transition 1");
            App.GameManager.UnloadAndGo(SceneName.Recruitment);
        }

        public void OnChangeManager(int dir = 0)
        {
            Debug.Log("[RecruitmentManagerLayout] OnChangeManager() | Called");
            App.AudioManager.PlaySfx("UI cursor-pan through characters");
            managerIndex = GetManagerIndex(managerIndex + dir);
            currentManager = managerList[managerIndex];
            // The localized text is written back into the ManagerSO object itself, replacing its
            // description in place.
            currentManager.managerDescription = currentManager.managerDescription.RealtimeTextLocalization();
            // Previous wraps around: with 3 managers at index 0 it is index 2.
            previousManager = managerList[GetManagerIndex(managerIndex - 1)];
            previousManager.managerDescription = previousManager.managerDescription.RealtimeTextLocalization();

            managerCandidates[0].ShowManager(currentManager);
            managerCandidates[1].ShowManager(previousManager);
        }

        /// <summary>
        /// Wraps one step past either end: with 4 managers, -1 becomes 3 and 4 becomes 0. Larger
        /// jumps are not folded further; callers here only move by one.
        /// </summary>
        int GetManagerIndex(int index)
        {
            if (index < 0)
            {
                index = managerList.Length - 1;
            }

            if (index >= managerList.Length)
            {
                index = 0;
            }

            return index;
        }
    }

    public class ManagerCandidate : MonoBehaviour
    {
        [SerializeField]
        TMP_Text managerName = null;

        [SerializeField]
        TMP_Text managerDescription = null;

        [SerializeField]
        Image portraitImage = null;

        public void ShowManager(ManagerSO manager)
        {
            managerName.text = manager.managerName;
            managerDescription.text = manager.managerDescription;
            portraitImage.sprite = manager.managerSprite;
        }
    }
}
