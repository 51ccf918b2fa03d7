/*
 * Panel for bracket competitions. SetupCompetition picks the 4-, 8- or 16-slot table that matches
 * the contender count and fills it. ShowStageResults plays the intro and runs the table's result
 * animation with the manager's stage, winner indexes and remaining contenders. HideTable plays the
 * outro and turns interaction off. The CanvasGroup and confirm button toggles keep clicks and the
 * prompt in step with whether the panel is showing.
 */
using TMPro;
using UnityEngine;

namespace wcbm {
    public class KnockoutUI : MonoBehaviour
    {
        [SerializeField] private TMP_Text matchTypeText;
        [SerializeField] private KnockoutTable table4, table8, table16;

        [SerializeField] private GameObject confirmButton;

        private FightSceneController controller;
        private FightManager manager;
        private KnockoutTable curTable;
        private Animator animator;

        /// <summary>
        /// ShowStageResults sets this and HideTable clears it.
        /// </summary>
        public bool isShowing = true;
        
        [Header("PROMPT BUTTON RELATED")]
        [SerializeField] private TMP_Text buttonText; 
        
        public void SetupCompetition(FightSceneController controller, FightManager manager)
        {
            this.manager = manager;
            this.controller = controller;
            this.animator = GetComponent<Animator>();
            
            this.transform.gameObject.SetActive(true);
            this.matchTypeText.text = LocalizationManager.RealtimeTextLocalization(StoryManager.GetTournamentName(controller.GetFightTypeName()));
         
            var mContendersList = manager.ContendersList;
            int tableItemSize = mContendersList.Count;
            table4.gameObject.SetActive(false);
            table8.gameObject.SetActive(false);
            table16.gameObject.SetActive(false);
         
            // Only 4, 8 or 16 contenders select a table; FightManager builds 4- or 16-entrant
            // brackets.
            if (tableItemSize == 4)
            {
                curTable = table4;
            }
            else if (tableItemSize == 8)
            {
                curTable = table8;
            }
            else if (tableItemSize == 16)
            {
                curTable = table16;
            }
            // Passing IsResetFight makes a retried tournament clear slot names and return slots to
            // idle.
            curTable.SetupTable(mContendersList, 0, controller.IsResetFight, buttonText);
        }

        public void HideTable()
        {
            App.AudioManager.PlaySfx("UI back 2");
            animator.Play("OutroAnim");
            // This also turns off the table's Enter handling, so key presses while the panel is
            // hidden do nothing.
            curTable.SetInteractionState(false);
            isShowing = false;
            
            MakeUninteractable();
        }

        public void ShowStageResults(System.Action onFinishResults, FightSceneController controller)
        {
            // Reads the manager's CurrentStage, WinnersIndexes and ContendersList, so the stage
            // results must already be processed when this is called.
            this.matchTypeText.text = LocalizationManager.RealtimeTextLocalization(StoryManager.GetTournamentName(controller.GetFightTypeName()));
            animator.Play("IntroAnim");
            curTable.SetInteractionState(true);
            isShowing = true;

            MakeInteractable();
            curTable.UpdateResults(manager.CurrentStage, manager.WinnersIndexes, manager.ContendersList, onFinishResults);
        }

        public void MakeInteractable()
        {
            // Looks up the CanvasGroup on every call, so the component must be on the same
            // GameObject.
            GetComponent<CanvasGroup>().interactable = true;
            GetComponent<CanvasGroup>().blocksRaycasts = true;
            confirmButton.SetActive(true);
        }

        public void MakeUninteractable()
        {
            GetComponent<CanvasGroup>().interactable = false;
            GetComponent<CanvasGroup>().blocksRaycasts = false;
            confirmButton.SetActive(false);
        }
    }
}
