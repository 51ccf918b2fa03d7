/*
 * Builds a scrollable list of the player's owned boxers and shows the highlighted boxer's details
 * across three animated info pages. Start creates one list item per owned boxer in list order.
 * Every highlight reads the boxer back from GameData by that same index, so item order and data
 * order must match. Vertical input, clicks and the slider move the highlight, while horizontal
 * input steps between pages once the current page animation has finished. Setup must supply the
 * controller before OnActivated or any input arrives, since both read it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace wcbm
{
    public class BoxerListUI : MonoBehaviour
    {
        [Header("BOXERS LIST RELATED")]
        [SerializeField] private BoxerListItem boxerItem;
        [SerializeField] private Slider sliderBar;
        [SerializeField] private GameObject sliderHandle;
        [SerializeField] private ScrollRect scrollRect;
        [SerializeField] private Transform content;
        /// <summary>
        /// Filled in owned-boxer order in Start; Select turns an item's sibling index into a boxer
        /// index, so content should hold only these items.
        /// </summary>
        private List<BoxerListItem> boxerItems;
        
        /// <summary>
        /// Index of the highlighted item, kept between 0 and boxerItems.Count - 1 by the clamp in
        /// ChangeSelectionVertically.
        /// </summary>
        private int boxerSelectedIndex;

        /// <summary>
        /// Raised with the boxer on each highlight change, before this panel's fields are updated.
        /// </summary>
        public Action<Boxer> OnBoxerSelected;


        [Header("BOXER INFO RELATED")]
        [SerializeField] private Animator boxerInfoPanelAnimator;
        /// <summary>
        /// Animator state names passed to Animator.Play, one for each page-to-page transition.
        /// </summary>
        [SerializeField] private string page1to2;
        [SerializeField] private string page2to3;
        [SerializeField] private string page3to2;
        [SerializeField] private string page2to1;
        /// <summary>
        /// Every text in this array receives the same full name.
        /// </summary>
        [SerializeField] private TMP_Text[] boxerName;
        [SerializeField] private BoxerPortrait[] boxerPortrait; 
        [SerializeField] private BoxerPortrait[] femaleBoxerPortrait; 
        [SerializeField] private TMP_Text energyText;
        [SerializeField] private Image energyBar;
        [SerializeField] private Image strengthBar;
        [SerializeField] private Image blockingBar;
        [SerializeField] private Image enduranceBar;
        [SerializeField] private Image footworkBar;
        [SerializeField] private Image accuracyBar;
        [SerializeField] private Image speedBar;
        [SerializeField] private Image techniqueBar;
        [SerializeField] private Image reputationBar;
        [SerializeField] private Image[] trainingImages;
        [SerializeField] private GameObject nextPageButton;
        [SerializeField] private GameObject previousPageButton;
        
        /// <summary>
        /// Current info page, from 0 to 2; OnActivated resets it to 0.
        /// </summary>
        private int panelIndex;
        
        [Header("SKILLS LIST RELATED")]
        [SerializeField] private SkillItem[] skillItems;
        
        [Header("FIGHT RECORDS RELATED")]
        [SerializeField] private TMP_Text boxerRank;
        [SerializeField] private TMP_Text boxerWins;
        [SerializeField] private TMP_Text boxerLosses;
        [SerializeField] private TMP_Text boxerDraws;
        [SerializeField] private TMP_Text lastMatchOpponent;
        [SerializeField] private TMP_Text lastMatchType;
        [SerializeField] private TMP_Text lastMatchResult;
        
        [Header("MISC")]
        [SerializeField] private TMP_Text titleText;
        [SerializeField] private Sprite fightDaySprite;
        [SerializeField] private Sprite restDaySprite;
        [SerializeField] private Sprite skillTrainingSprite;
        
        
        /// <summary>
        /// Kept from the first Setup call only.
        /// </summary>
        private SceneController controller;
        private Boxer selectedBoxer;

        public void Setup(SceneController controller)
        {
            // Once a controller is set, later calls are ignored, so the first caller's controller
            // stays in use.
            if (this.controller == null)
            {
                this.controller = controller;
            }
        }

        protected void Start()
        {
            // Items are created in the order GetOwnedBoxers returns, which OnBoxerHighlighted
            // relies on when it indexes that list.
            boxerItems = new List<BoxerListItem>();

            foreach (var boxer in GameData.GetOwnedBoxers())
            {
                var item = Instantiate(boxerItem, content);
                if (item.TryGetComponent(out CustomButton button))
                {
                    // The handler captures the item itself, so the target index is read from its
                    // sibling position at click time.
                    button.onClick.AddListener(() => Select(item));
                }
                item.Setup(boxer.GetFullName(), BoxerListType.Skill);
                boxerItems.Add(item);
            }
        }

        protected void OnEnable()
        {
            // Added here and removed in OnDisable, so re-enabling the object does not stack
            // duplicate listeners.
            sliderBar.onValueChanged.AddListener(OnMoveSlider);
            // The handle shows only with eight or more owned boxers: 7 boxers hide it, 8 show it.
            sliderHandle.SetActive(GameData.GetOwnedBoxers().Count >= 8);
        }
        
        /// <summary>
        /// Waits 0.2 seconds, then calls Translate on every TextLocalization under this object,
        /// inactive ones included, skipping null entries.
        /// </summary>
        System.Collections.IEnumerator TranslationRoutine()
        {
            yield return new WaitForSeconds(0.2f);
            TextLocalization[] allLocalization = transform.GetComponentsInChildren<TextLocalization>(true);
            foreach (TextLocalization localization in allLocalization)
            {
                if (localization != null)
                {
                    localization.Translate();
                }
            }
        }

        protected void OnDisable()
        {
            sliderBar.onValueChanged.RemoveListener(OnMoveSlider);
        }
        
        public void OnActivated()
        {
            // Selecting and highlighting the first boxer goes through the controller's Scheduler
            // with zero delay instead of running inline; it reads boxerItems[0], so at least one
            // item must exist.
            controller.Scheduler(() =>
            {
                App.InputManager.StoreSelection(boxerItems[0].gameObject);
                boxerSelectedIndex = 0;
                OnBoxerHighlighted(0);
            },0f);
            
            // Page state is reset to match the first-page idle state played here: next button on,
            // previous button off.
            boxerInfoPanelAnimator.Play("SkillTrainingPage1Idle");
            panelIndex = 0;
            nextPageButton.SetActive(true);
            previousPageButton.SetActive(false);
        }

        public void OnMoveSlider(float value)
        {
            // Maps the slider to vertical scroll, inverted: value 0 gives y 1 (top), 0.25 gives y
            // 0.75, and 1 gives y 0 (bottom), with x always 0.
            scrollRect.normalizedPosition = (1f - value) * Vector2.up;
        }

        private void Select(BoxerListItem item)
        {
            // Turns a click into a relative move; clicking the item at sibling 5 while 2 is
            // highlighted passes dir 3.
            ChangeSelectionVertically(item.transform.GetSiblingIndex() - boxerSelectedIndex);
        }
        
        public void ChangeSelectionVertically(int dir)
        {
            if (controller.BlockInput) return;
           
            // Clamped to the list bounds, so at index 1 with dir -3 the result is 0.
            var newIndex = Mathf.Clamp(boxerSelectedIndex + dir, 0, boxerItems.Count - 1);
            // The selection and hover sound happen even when the clamp leaves the index unchanged;
            // only the info refresh is skipped.
            App.InputManager.StoreSelection(boxerItems[newIndex].gameObject);
            App.AudioManager.PlaySfx("UI mouse hover 2", .7f);
            
            if (newIndex != boxerSelectedIndex)
            {
                boxerSelectedIndex = newIndex;
                OnBoxerHighlighted(boxerSelectedIndex);
            }
        }

        public void Submit()
        {
           
        }

        public void ChangeSelectionHorizontally(int dir)
        {
            if (controller.BlockInput) return;
            // Input is ignored until layer 0's current state reaches normalized time 1, so page
            // transitions cannot overlap.
            if (boxerInfoPanelAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f) return;
            // There are three pages, 0 to 2; at page 2 with dir 1 the index stays 2 and nothing
            // happens.
            var newIndex = Mathf.Clamp(panelIndex + dir, 0, 2);

            if (newIndex != panelIndex)
            {
                // The clip depends on direction and target page: forward to 1 or 2 uses page1to2
                // or page2to3, and backward to 1 or 0 uses page3to2 or page2to1.
                var clip = page1to2;
                
                if (dir > 0)
                {
                    if (newIndex == 1)
                    {
                        clip = page1to2;
                    }
                    else if (newIndex == 2)
                    {
                        clip = page2to3;
                    }
                }
                else 
                {
                    if (newIndex == 1)
                    {
                        clip = page3to2;
                    }
                    else if (newIndex == 0)
                    {
                        clip = page2to1;
                    }
                }

                // Next is hidden on the last page and previous on the first.
                nextPageButton.SetActive(newIndex < 2);
                previousPageButton.SetActive(newIndex > 0);
                App.AudioManager.PlaySfx("UI cursor-pan through characters");
                panelIndex = newIndex;
                boxerInfoPanelAnimator.Play(clip);
            }
        }
        
        private void OnBoxerHighlighted(int index)
        {
            // The boxer is read from GetOwnedBoxers by position, so index must be valid for that
            // list as it is now.
            var boxer = GameData.GetOwnedBoxers()[index];
            OnBoxerSelected?.Invoke(boxer);
            selectedBoxer = boxer;
            
            foreach (var name in boxerName)
            {
                name.text = selectedBoxer.GetFullName();
            }
            UpdatePortraitList(boxerPortrait, femaleBoxerPortrait, boxer);
            
            // Energy is shown both as a bar and as text rounded down, so 42.9 shows as 42.
            SetBarWidth(energyBar, boxer.GetEnergy());
            energyText.text = Mathf.FloorToInt(boxer.GetEnergy()).ToString();
            
            SetBarWidth(strengthBar, boxer.GetStrength());
            SetBarWidth(blockingBar, boxer.GetBlocking());
            SetBarWidth(enduranceBar, boxer.GetEndurance());
            SetBarWidth(footworkBar, boxer.GetFootwork());
            SetBarWidth(accuracyBar, boxer.GetAccuracy());
            SetBarWidth(speedBar, boxer.GetSpeed());
            SetBarWidth(techniqueBar, boxer.GetTechnique());
            SetBarWidth(reputationBar, boxer.GetReputation());
            
            UpdateTrainingSchedule();

            // SKILLS LIST
            foreach (var skillItem in skillItems)
            {
                // Every slot is hidden first, so slots beyond this boxer's skill count do not keep
                // showing the previous boxer's skills.
                skillItem.gameObject.SetActive(false);
            }
            if (boxer.GetInnateSkills() != null && boxer.GetInnateSkills().Count > 0)
            {
                // Skill i goes into slot i, so a boxer must not have more innate skills than
                // skillItems has slots.
                for (int skillIndex = 0; skillIndex < boxer.GetInnateSkills().Count; skillIndex++)
                {
                    var skillItem = skillItems[skillIndex];
                    var skill = boxer.GetInnateSkills()[skillIndex];
                    if (skill != null)
                    {
                        // First throws if no training matches the skill's prefix or suffix; the
                        // two descriptions are localized separately and joined with a space.
                        string prefixDescription = App.BoxersManager.SkillPrefixTrainings.First(x => x.prefix == skill.prefix).description;
                        string suffixDescription = App.BoxersManager.SkillSuffixTrainings.First(x => x.suffix == skill.suffix).description;
                        
                        string skillDescription = LocalizationManager.RealtimeTextLocalization(prefixDescription) + " " + LocalizationManager.RealtimeTextLocalization(suffixDescription);
                        skillItem.Setup(skill, skillDescription);
                    }
                }  
            }

            //FIGHT RECORDS
            boxerRank.text = LocalizationManager.RealtimeTextLocalization(boxer.GetBoxerRank().ToString());
            boxerWins.text = boxer.GetWins().ToString();
            boxerLosses.text = boxer.GetLosses().ToString();
            boxerDraws.text = boxer.GetDraws().ToString();
            var matchResult = boxer.GetLastMatchResults();
            // With no last match, all three fields show N/A.
            lastMatchOpponent.text = matchResult != null ? matchResult.opponentName : "N/A";
            // The fight type name is converted by FightTypeStringCorrection before it is
            // localized.
            lastMatchType.text = matchResult != null ? LocalizationManager.RealtimeTextLocalization(FightTypeStringCorrection(matchResult.fightType.ToString())) : "N/A";
            lastMatchResult.text = matchResult != null ? LocalizationManager.RealtimeTextLocalization(matchResult.fightResult.ToString()) : "N/A";
        }

        private string FightTypeStringCorrection(string fightType)
        {
            // Turns fight type enum names into the spaced keys used for localization, so
            // LocalMatch becomes Local Match-Up; an unrecognised name yields an empty string.
            return fightType switch
            {
                "None" => "None",
                "WeeklyTournament" => "Weekly Tournament",
                "PromotionTournament" => "Promotion Tournament",
                "Qualifier" => "Qualifiers",
                "Championship" => "Championship",
                "Exhibition" => "Exhibition",
                "LocalMatch" => "Local Match-Up",
                "NamedTournament" => "Named Tournament",
                _ => ""
            };
        }
        
        public void UpdateTrainingSchedule()
        {
            // Reads seven schedule entries with one image each, so both the schedule and
            // trainingImages need at least seven.
            var trainings = selectedBoxer.GetScheduledTrainings();
            for (int i = 0; i < 7; i++)
            {
                // FirstOrDefault gives the default value when no stats training has this workout,
                // and the IsNull check below handles that case.
                var training = App.BoxersManager.StatsTrainings
                    .FirstOrDefault(x => x.workout == trainings[i].workout);
                
                if (training.IsNull())
                {
                    // A workout with no stats training entry shows the fight-day sprite for
                    // FightDay and the rest-day sprite for anything else.
                    if (trainings[i].workout == WorkoutType.FightDay)
                    {
                        trainingImages[i].sprite = fightDaySprite;
                    }
                    else
                    {
                        trainingImages[i].sprite = restDaySprite;
                    }
                }
                else
                {
                    // Skill training and fight day use fixed sprites even when a stats entry
                    // exists; any other workout shows that entry's own image.
                    if (training.workout == WorkoutType.SkillTraining)
                    {
                        trainingImages[i].sprite = skillTrainingSprite;
                    }
                    else if (training.workout == WorkoutType.FightDay)
                    {
                        trainingImages[i].sprite = fightDaySprite;
                    }
                    else
                    {
                        trainingImages[i].sprite = training.trainingImage;
                    }
                }
            }
        }
        
        private void SetBarWidth(Image img, float val)
        {
            // Stats are treated as 0 to 100, so a value of 75 fills 0.75 of the bar.
            img.fillAmount = val / 100f;
        }
        
        public void SetTitle(string val)
        {
            titleText.text = val;
        }
        
        protected void UpdatePortraitList(BoxerPortrait[] malePortrait, BoxerPortrait[] femalePortrait, Boxer boxer)
        {
            // Only the portrait set matching the boxer's sex is shown and refreshed; the other set
            // is hidden.
            if (boxer.GetIsFemale())
            {
                foreach (BoxerPortrait boxerPortrait in malePortrait)
                {
                    boxerPortrait.gameObject.SetActive(false);
                }

                foreach (BoxerPortrait boxerPortrait in femalePortrait)
                {
                    boxerPortrait.gameObject.SetActive(true);
                    boxerPortrait.UpdatePortrait(boxer);
                }
            }
            else
            {
                foreach (BoxerPortrait boxerPortrait in femalePortrait)
                {
                    boxerPortrait.gameObject.SetActive(false);
                }
                foreach (BoxerPortrait boxerPortrait in malePortrait)
                {

                    boxerPortrait.gameObject.SetActive(true);
                    boxerPortrait.UpdatePortrait(boxer);
                }
            }
        }
    }
}
