using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace wcbm
{
	/// <summary>
	/// Handles the selection from UI elements related to boxers and stats. NOT to be confused with TrainingLayout.
	/// </summary>
    public class TherapyLayout : LayoutController
    {
        [Header("GENERAL")]
        [SerializeField] private Popup therapyOffers;
        private bool isChoosingOffer;

        [Header("BOXERS LIST RELATED")]
        [SerializeField] private BoxerListItem boxerItem;
        [SerializeField] private Slider sliderBar;
        [SerializeField] private GameObject sliderHandle;
        [SerializeField] private ScrollRect scrollRect;
        [SerializeField] private Transform content;

        private List<BoxerListItem> boxersList;
        private int boxerSelectedIndex;

        [Header("BOXER INFO RELATED")]
        [SerializeField] private TMP_Text boxerName;
        [SerializeField] private BoxerPortrait boxerPortrait;
        [SerializeField] private BoxerPortrait femaleBoxerPortrait;

        //Stats
        [SerializeField] private Image strengthBar;
        [SerializeField] private Image blockingBar;
        [SerializeField] private Image enduranceBar;
        [SerializeField] private Image footworkBar;
        [SerializeField] private Image accuracyBar;
        [SerializeField] private Image speedBar;
        [SerializeField] private Image techniqueBar;
        [SerializeField] private Image reputationBar;
        private readonly float valueBarMaxWidth = 187f;

        //Training Schedule
        [SerializeField] private Image[] trainingImages;

        //Stress related
        [SerializeField] private GameObject stressGo;
        [SerializeField] private Image stressBar;
        [SerializeField] private TMP_Text stressText;

		[Header("TREATMENT OFFERS RELATED")]
        [SerializeField] private ClinicLoungeOfferUI[] offerUis;
        [SerializeField] private TherapyPrompt therapyPrompt;
        private int selectedOfferIndex;
        private int selectedBoxerItemCurrent;
        private bool isConfirming;

        public LoungeSceneController Controller => controller as LoungeSceneController;

        protected override void OnEnable()
        {
	        base.OnEnable();

	        sliderBar.onValueChanged.AddListener(OnMoveSlider);
	        sliderHandle.SetActive(GameData.GetOwnedBoxers().Count >= 8);
	        boxersList = new List<BoxerListItem>();
	        foreach (var b in GameData.GetOwnedBoxers())
	        {
		        var item = Instantiate(boxerItem, content);
		        item.Setup(b.GetFullName(), BoxerListType.Treatment);
		        boxersList.Add(item);
		        if (item.TryGetComponentInChildren(out CustomButton btnClick))
		        {
			        btnClick.onClick.AddListener(() => { Select(item); });
		        }
	        }

	        for (var i = 0; i < offerUis.Length; i++)
	        {
		        var therapy = Controller.LoungeTherapy[i];
		        if (GameData.GetGameMode() == GameMode.StoryMode)
		        {
			        offerUis[i].Setup(therapy.GetCost(),
				        $"-{(int)(therapy.stressReduce * GameData.GetLounge().pointGain)} {LocalizationManager.RealtimeTextLocalization("Stress")}");
		        }
		        else
		        {
                    offerUis[i].Setup(therapy.GetCost(),
                        $"-{(int)(therapy.stressReduce * (GameData.GetTherapist()?.GetStressReductionMultiplier() ?? 1f) * GameData.GetLounge().pointGain)} {LocalizationManager.RealtimeTextLocalization("Stress")}");
                }
	        }
        }

        protected override void OnDisable()
        {
	        base.OnDisable();

	        sliderBar.onValueChanged.RemoveListener(OnMoveSlider);
	        foreach (var b in boxersList)
		        Destroy(b.gameObject);
	        boxersList.Clear();
        }

        public override void OnActivated()
        {
	        base.OnActivated();

	        Controller.Scheduler(() =>
	        {
		        App.InputManager.StoreSelection(boxersList[0].gameObject);
		        boxerSelectedIndex = 0;
		        OnBoxerHighlighted(0);
	        });
	        Controller.BlockInput = false;
	        isChoosingOffer = false;
        }

        public void OnMoveSlider(float value)
        {
	        scrollRect.normalizedPosition = (1f - value) * Vector2.up;
        }

        public void Select(BoxerListItem item)
        {
	        var indexOffset = item.transform.GetSiblingIndex() - boxerSelectedIndex;
	        if (indexOffset == 0)
	        {
		        Submit();
		        return;
            }

	        selectedBoxerItemCurrent = indexOffset;
	        ChangeSelectionVertically(selectedBoxerItemCurrent);
        }

        protected override void ChangeSelectionVertically(int dir)
        {
            if (Controller.BlockInput) return;
            if (!isChoosingOffer)
			{
				var selectIndex = Mathf.Clamp(boxerSelectedIndex + dir, 0, boxersList.Count - 1);
				App.InputManager.StoreSelection(boxersList[selectIndex].gameObject);

				if (selectIndex != boxerSelectedIndex)
				{
					boxerSelectedIndex = selectIndex;
					OnBoxerHighlighted(boxerSelectedIndex);
				}
			}
            else
			{
				offerUis[selectedOfferIndex].SetEnable(false);
				selectedOfferIndex = Mathf.Clamp(selectedOfferIndex + dir, 0, offerUis.Length - 1);
				offerUis[selectedOfferIndex].SetEnable(true);
				App.InputManager.StoreSelection(offerUis[selectedOfferIndex].gameObject);
			}
		}

		public override void Submit()
        {
	        if (Controller.BlockInput || isConfirming) return;

	        if (!isChoosingOffer)
	        {
		        //Check the currently selected boxer has the cotreatment (per day) availability
		        var canTreat = Controller.CheckTherapy();
		        if (canTreat)
		        {
			        Controller.Scheduler(() =>
			        {
				        therapyOffers.gameObject.SetActive(true);
				        App.AlertManager.IsOpen = false;
				        isChoosingOffer = true;
				        selectedOfferIndex = 0;
				        foreach (var offerUI in offerUis)
					        offerUI.SetEnable(false);

				        offerUis[0].SetEnable(true);
				        Controller.CanBackPreviousLayout = false;
			        });
		        }
	        }
	        else
	        {
		        //Check the currently selected treatment offer are unlocked
		        var canPurchase = Controller.CheckUnlockedTreatment(selectedOfferIndex);
		        if (canPurchase)
		        {
			        isConfirming = true;
			        therapyPrompt.ShowMessage(Controller.SelectedBoxer.GetFullName(), Controller.SelectedTherapy,
				        OnTherapyResult, () =>
				        {
					        if (Controller.SelectedTherapy.GetCost() > GameData.GetCash()) isConfirming = false;
				        }, () => { isConfirming = false; });
		        }
	        }
        }

        public override void Back(Action callback = null)
        {
	        App.AudioManager.PlaySfx("UI back 2", 0.7f);
	        Debug.Log("bakc " + isConfirming);
	        if (isConfirming) return;
	        
	        if (!isChoosingOffer)
	        {
		        Controller.CanBackPreviousLayout = true;
		        therapyOffers.gameObject.SetActive(false);
		        App.AlertManager.IsOpen = false;
	        }
	        else
	        {
		        therapyOffers.ClosePopup();
		        isChoosingOffer = false;
	        }

	        isConfirming = false;
        }

        public void UpdateCurrentBoxerStats()
        {
	        OnBoxerHighlighted(boxerSelectedIndex);
        }

        private void OnBoxerHighlighted(int index)
        {
	        var boxer = GameData.GetOwnedBoxers()[index];
	        Controller.SelectedBoxer = boxer;
	        boxerName.text = Controller.SelectedBoxer.GetFullName();
	        if (boxer.GetIsFemale())
	        {
		        boxerPortrait.gameObject.SetActive(false);
		        femaleBoxerPortrait.gameObject.SetActive(true);
		        femaleBoxerPortrait.UpdatePortrait(boxer);
	        }
	        else
	        {
		        boxerPortrait.gameObject.SetActive(true);
		        femaleBoxerPortrait.gameObject.SetActive(false);
		        boxerPortrait.UpdatePortrait(boxer);
	        }
            
	        SetBarWidth(strengthBar, boxer.GetStrength());
	        SetBarWidth(blockingBar, boxer.GetBlocking());
	        SetBarWidth(enduranceBar, boxer.GetEndurance());
	        SetBarWidth(footworkBar, boxer.GetFootwork());
	        SetBarWidth(accuracyBar, boxer.GetAccuracy());
	        SetBarWidth(speedBar, boxer.GetSpeed());
	        SetBarWidth(techniqueBar, boxer.GetTechnique());
	        SetBarWidth(reputationBar, boxer.GetReputation());
	        SetBarWidth(stressBar, boxer.GetStress(), 228);
	        stressText.text = Mathf.FloorToInt(boxer.GetStress()).ToString();
	        UpdateTrainingSchedule();
        }

        private void SetBarWidth(Image img, float val, int customWidth = 0)
        {
            img.fillAmount = val / 100f;
        }

        private void UpdateTrainingSchedule()
        {
	        var trainings = Controller.SelectedBoxer.GetScheduledTrainings();
	        for (var i = 0; i < 7; i++)
	        {
		        var training = App.BoxersManager.StatsTrainings.FirstOrDefault(x=>x.workout == trainings[i].workout);
		        if (training.IsNull())
		        {
			        if (trainings[i].workout == WorkoutType.FightDay)
			        {
				        trainingImages[i].sprite = Controller.FightDaySprite;
			        }
			        else
			        {
				        trainingImages[i].sprite = Controller.RestDaySprite;
			        }
		        }
		        else
		        {
			        if (training.workout == WorkoutType.SkillTraining) trainingImages[i].sprite = Controller.SkillTrainingSprite;
			        else if (training.workout == WorkoutType.FightDay) trainingImages[i].sprite = Controller.FightDaySprite;
			        else trainingImages[i].sprite = training.trainingImage;
		        }
	        }
        }
        
		private void OnTherapyResult(bool result)
		{
			if (!result) return;
            //Effectively do the treatment only after dialog is closed and have obtained a result

			Controller.Scheduler(Controller.DoTreatment);
			therapyOffers.ClosePopup();
			isChoosingOffer = false;
			isConfirming = false;
			App.InputManager.ClearSelection();

			Controller.Scheduler(() => { App.InputManager.StoreSelection(boxersList[boxerSelectedIndex].gameObject); }, 0.1f);
		}

		public void SetSelectedTreamentIndex(int index)
		{
			selectedOfferIndex = index;
		}
    }
}
