using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace wcbm
{
    public class ClockOutHandler : MonoBehaviour
    {
        [Header("CLOCK PROMPT RELATED")]
        [SerializeField] private GameObject clockOutPrompt;
        [SerializeField] private TMP_Text futureDateText;
        [SerializeField] private GameObject scheduledFightObj;
        [SerializeField] private TMP_Text daysAmountText;
        [SerializeField] private Button leftButton;
        [SerializeField] private GameObject leftActive;
        [SerializeField] private GameObject leftInactive;
        [SerializeField] private Button rightButton;
        [SerializeField] private GameObject rightActive;
        [SerializeField] private GameObject rightInactive;
        private Animator clockOutPromptAnim;
        
        private OfficeSceneController sceneController;
        private int daysAmount = 1;
        private int maxDays = 30;
        [Header("CLOCK ANIMATION RELATED")]
        [SerializeField] private ClockOutTransition clockOutTransition;
        public ClockOutTransition ClockTransition => clockOutTransition;
        
        private LocalDate curDate;
		
        private bool confirmationPromptIsOpen;

        public void StartClockOut(OfficeSceneController controller)
        {
	        daysAmount = 1;
	        if (App.InputManager != null)
	        {
		        App.InputManager.OnInput += InputHandler;
	        }
	        sceneController = controller;
            sceneController.BlockInput = true;
            clockOutPromptAnim = clockOutPrompt.GetComponent<Animator>();

			curDate = GameData.GetCurrentDate();
			if(!scheduledFightObj.GetComponentInChildren<TMP_Text>(true).text.Equals("Scheduled Fight!"))
				scheduledFightObj.GetComponentInChildren<TMP_Text>(true).text = "Scheduled Fight!";
			
            //Clock out is limited to 2 days in tutorial to avoid being able to make
            //a sucessfull recruitment of a different boxer in the first day
            if (!GameData.GetTutorialCompleted("Complete Clockout Tutorial") && GameData.GetGameMode() != GameMode.StoryMode)
	        {
		        daysAmount = 2;
		        maxDays    = Mathf.Clamp(maxDays, 1, 2);
				scheduledFightObj.GetComponentInChildren<TMP_Text>().text = LocalizationManager.RealtimeTextLocalization("Complete Tutorial!");
            }
            else
            {
                maxDays = 30;
            }

            if (GameData.GetGameMode() == GameMode.StoryMode)
            {
                if (!GameData.GetTutorialCompleted(TutorialType.ClockOutSkipDays.ToString()))
                {
                    App.InputManager.StoreCurrentSelection();
                    App.TutorialManager.ShowTutorial(TutorialType.ClockOutSkipDays);
                }
            }

            //Search for next fight event
            var futureDate = curDate + 30;
            var futureFight = GameData.GetCalendar()?.Where(c => c.date >= curDate && c.date <= futureDate)
                .FirstOrDefault(e => e.calendarEvent == CalendarEventType.FightEvent);
            if (futureFight != null) maxDays = Mathf.Clamp(curDate.DaysUntil(futureFight.date), 1, 30);
            
            clockOutPrompt.SetActive(true);
            clockOutPromptAnim.Play("PromptPanelAnimation");
            UpdateClockPromptInfo();

        }

        public void AutoStartClockOut(OfficeSceneController controller, int days = 1)
        {
            daysAmount = days;
            sceneController = controller;
            sceneController.BlockInput = true;
            clockOutPromptAnim = clockOutPrompt.GetComponent<Animator>();

            curDate = GameData.GetCurrentDate();
            StartDayTransition();
        }

        private void UpdateClockPromptInfo()
		{
			leftActive.SetActive(daysAmount > 1);
			leftInactive.SetActive(daysAmount <= 1);

			rightActive.SetActive(daysAmount < maxDays);
			rightInactive.SetActive(daysAmount >= maxDays);
			
			//During the tutorial both arrows are shown inactive, as the player
			//can only clock out for 2 days
			if (!GameData.GetTutorialCompleted("Complete Clockout Tutorial") && GameData.GetGameMode() != GameMode.StoryMode)
			{
				leftActive.SetActive(false);
				leftInactive.SetActive(true);

				rightActive.SetActive(false);
				rightInactive.SetActive(true);
			}

			daysAmountText.text = daysAmount.ToString();
			var date = curDate + daysAmount;
			futureDateText.text = date.ToDateTime()
				.ToString("MMM", CultureInfo.GetCultureInfo(LocalizationManager.GetCultureInfo()))
				.ToUpper() + $" {date.Day}, {LocalizationManager.RealtimeTextLocalization("YEAR")} {date.Year}";

			scheduledFightObj.SetActive(daysAmount != 30 && daysAmount >= maxDays);
		}

        private void InputHandler(Key key)
        {
	        if (App.TutorialManager.IsOpen) return;
            if (confirmationPromptIsOpen) return;
	        switch (key)
	        {
		        case Key.LeftArrow:
			        OnSelectArrow(-1);
			        break;
		        case Key.RightArrow:
			        OnSelectArrow(+1);
			        break;
		        case Key.Enter:
			        OnSelectConfirm();
			        break;
		        case Key.Escape:
			        OnSelectDecline();
			        break;
	        }
        }

        public void OnSelectArrow(int dir)
        {
	        var val = Mathf.Clamp(daysAmount + dir, 1, maxDays);
	        if(dir <= 0 && leftActive.active || dir > 0 && rightActive.active) App.AudioManager.PlaySfx("UI select 2", 0.7f);
	        if (!GameData.GetTutorialCompleted("Complete Clockout Tutorial") && GameData.GetGameMode() != GameMode.StoryMode) val = 2;
	        if (val != daysAmount)
	        {
		        daysAmount = val;
		        UpdateClockPromptInfo();
	        }
        }

        public void OnSelectConfirm()
        {
	        App.AudioManager.PlaySfx("UI select 2", 0.7f);
            var msg = "Are you sure you wanted to end\\nthe day?";
            msg = LocalizationManager.RealtimeTextLocalization(msg);
            msg = msg.Replace("\\n", "\n");

            confirmationPromptIsOpen = true;
            App.AlertManager.ShowPrompt("Clock Out", msg, "Confirm","Decline", StartDayTransition,()=>
            {
	            confirmationPromptIsOpen = false;
            	sceneController.BlockInput = true;

            });
        }

        public void OnSelectDecline()
        {
            HidePrompt();
	        sceneController.BlockInput = false;
			sceneController.StoreHighlightClockOut();
        }

        private void HidePrompt()
        {
	        if (App.InputManager != null)
	        {
		        App.InputManager.OnInput -= InputHandler;
	        }
			App.AudioManager.PlaySfx("UI back 2");
			clockOutPromptAnim.Play("PromptPanelOutro");
        }

        private void StartDayTransition()
        {
            if (confirmationPromptIsOpen)
                confirmationPromptIsOpen = false;
            
            //If boxer recruitment has not yet been done on tutorial, only allow clocking out for exactly 2 days
            if (!GameData.GetTutorialCompleted(TutorialType.RecruitmentAnother.ToString()) && GameData.GetGameMode() != GameMode.StoryMode)
            {
                if (daysAmount != 2)
                {
                    App.AlertManager.ShowAlert("Clock out", "Take a break! Clock out for two days to continue.", "Continue",
                        sceneController.CurrentLayout.HighlightSelectable, null, false, false);
                    return;
                }

                if (GameData.GetGameMode() != GameMode.StoryMode)
                {
                    GameData.SetTutorialCompleted(TutorialType.ClockingOut.ToString(), true);

                }

                GameData.SetTutorialCompleted("Complete Clockout Tutorial", true);
                GameObject.Find("Recruitment_Button").GetComponent<ButtonCondition>().Recalculate();

            }

            HidePrompt();

	        clockOutTransition.StartClockTransition(sceneController, daysAmount);
        }
    }
}
