/*
 * Lets the player pick which owned boxer fights on the controller's selected day, or choose
 * nobody. OnActivated builds the list with a "No Boxer" entry at index 0, followed by each boxer
 * that passes the availability, rank and tournament checks, then queues highlighting of curIndex.
 * Keyboard steps and pointer hovers both go through ChangeSelectionVertically, which refreshes the
 * stat bars and trinket name for the highlighted entry. Submit writes the choice back to the
 * controller, possibly clearing the trinket, and returns to the previous layout. OnDisable
 * destroys the list, but curIndex survives for the next activation.
 */
using NoxLibrary;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace wcbm
{
    public class BoxerSelectionLayout : LayoutController
    {
        [SerializeField] private BoxerPanelItem boxerItemPrefab;

        [SerializeField] private Slider sliderBar;
        [SerializeField] private GameObject sliderHandle;
        [SerializeField] private ScrollRect scrollRect;
        [SerializeField] private Transform content;

        [SerializeField] private TMP_Text boxerName;
        [SerializeField] private BoxerPortrait boxerPortrait;
        [SerializeField] private BoxerPortrait femaleBoxerPortrait;

        [SerializeField] private Image strengthBar;
        [SerializeField] private Image blockingBar;
        [SerializeField] private Image enduranceBar;
        [SerializeField] private Image footworkBar;
        [SerializeField] private Image accuracyBar;
        [SerializeField] private Image speedBar;
        [SerializeField] private Image techniqueBar;
        [SerializeField] private Image reputationBar;

        [SerializeField] private TMP_Text trinketName;

        [SerializeField] private Image projectedStrength;
        [SerializeField] private Image projectedBlocking;
        [SerializeField] private Image projectedEndurance;
        [SerializeField] private Image projectedFootwork;
        [SerializeField] private Image projectedAccuracy;
        [SerializeField] private Image projectedSpeed;
        [SerializeField] private Image projectedTechnique;
        [SerializeField] private Image projectedReputation;

        readonly float valueBarMaxWidth = 187; // The maximum width of the value bars (when full)

        /// <summary>
        /// Index 0 is always the blank entry, so after activation the list never holds fewer than
        /// one item.
        /// </summary>
        private List<BoxerPanelItem> boxerItems = new();
        private BoxerPanelItem curBoxerItem;
        private BoxerPanelItem blankItem;
        /// <summary>
        /// Kept across activations, since OnDisable does not reset it, and clamped against the new
        /// list in OnActivated.
        /// </summary>
        private int curIndex;

        public ScheduleSceneController Controller => controller as ScheduleSceneController;

        public override void OnActivated()
        {
            sliderBar.onValueChanged.AddListener(OnMoveSlider);

            // Events already on the selected day, used below to skip boxers booked into any of
            // them.
            FightEvent?[] tempFightEvents = Controller.FightEvents.Where(x => x.Value.day == Controller.SelectedDay).ToArray();
            foreach (FightEvent fEvent in tempFightEvents)
                Debug.Log($"Schedule Log: Fight Events on day {fEvent.day}, type {fEvent.fightType}, and is booked - {fEvent.isBooked}");

            Debug.Log($"Schedule Log: To confirm current fight type is - {Controller.CurrentFightType}");

            // Created first so it sits at sibling and list index 0, which UpdateTrinketInfo treats
            // as the blank entry.
            blankItem = Instantiate(boxerItemPrefab, content);
            blankItem.InitializeBlank(LocalizationManager.RealtimeTextLocalization("No Boxer"));
            boxerItems.Add(blankItem);

            // Clicking submits the highlighted entry and hovering selects it. The hover hook is
            // added only when the prefab has a PointerEnter trigger entry.
            if (blankItem.TryGetComponentInChildren<CustomButton>(out CustomButton cb)) cb.onClick.AddListener(Submit);
            if (blankItem.TryGetComponentInChildren<EventTrigger>(out var et) &&
                et.triggers.FirstOrDefault(entry => entry.eventID == EventTriggerType.PointerEnter) is EventTrigger.Entry entry)
            {
                entry.callback.AddListener((_) => Select(blankItem));
            }

            foreach (Boxer boxer in GameData.GetOwnedBoxers())
            {
                // Is this boxer booked for a different event?
                if (tempFightEvents.Any(x => x.Value.boxerId == boxer.GetId()) || boxer.IsScheduledForFight(new LocalDate(Controller.SelectedDay, Controller.CurrentDate.Month, Controller.CurrentDate.Year)))
                    continue;

                // Is this boxer doing custom training instead of a bout?
                int daysForward = Controller.SelectedDay - Controller.CurrentDate.Day;
                // Scheduled trainings are checked only within a week, with daysForward as the
                // array index. For example, today 10 and selected day 13 give training[3], and a
                // SkillTraining there hides the boxer.
                if (daysForward < 7)
                {
                    Training[] training = boxer.GetScheduledTrainings();
                    if (training != null && training[daysForward] != null && training[daysForward].workout == WorkoutType.SkillTraining)
                        continue;
                }

                // Skip if boxers arent viable for the current fight type
                if (!BoxerRankMatches(boxer, Controller.CurrentFightType))
                    continue;

                // Named Tournaments add an extra check that the Boxer is qualified for it
                if (Controller.CurrentFightType == FightType.NamedTournament &&
                    !BoxerQualifiesForNamedTournament(boxer, Controller.CurrentNamedTournament))
                    continue;


                // Same wiring as the blank entry; the lambda captures this item.
                BoxerPanelItem item = Instantiate(boxerItemPrefab, content);
                if (item.TryGetComponentInChildren<CustomButton>(out CustomButton cb2)) cb2.onClick.AddListener(Submit);
                if (item.TryGetComponentInChildren<EventTrigger>(out var et2) &&
                    et2.triggers.FirstOrDefault(entry => entry.eventID == EventTriggerType.PointerEnter) is EventTrigger.Entry entry2)
                {
                    entry2.callback.AddListener((_) => Select(item));
                }

                item.Setup(boxer);
                boxerItems.Add(item);
            }

            // A count of 1 means only the blank entry was added, so no boxer qualified. The
            // alert's continue action leaves the layout.
            if (boxerItems.Count == 1)
            {
                curBoxerItem = blankItem;
                UpdateBoxerInfo();

                App.AlertManager.ShowAlert("Fight Event", "There's no boxers available for this date.", "Continue", () =>
                {
                    PlayOut();
                    controller.GoToPreviousLayout();
                });
            }
            else
            {
                sliderHandle.SetActive(boxerItems.Count >= 10);

                // The list may be shorter than on the last visit, e.g. curIndex 5 with 4 entries
                // becomes 3.
                if (curIndex >= boxerItems.Count) curIndex = boxerItems.Count - 1;
                // Highlighting is handed to Controller.Scheduler with a 0 argument instead of
                // running at once.
                Controller.Scheduler(HighlightBoxerItem, 0);
            }
        }

        /// <summary>
        /// Relies on the declared order of BoxerRank, so Contender passes both the Challenger limit
        /// and the Qualifier and Championship minimum. Named tournaments pass here because
        /// qualification is checked separately. None and unlisted types fail.
        /// </summary>
        protected virtual bool BoxerRankMatches(Boxer boxer, FightType fightType)
        {
            switch (fightType)
            {
                case FightType.Exhibition:
                    return boxer.GetBoxerRank() >= BoxerRank.Amateur;

                case FightType.ChallengerTournament:
                    return boxer.GetBoxerRank() <= BoxerRank.Contender;
          
                case FightType.Qualifier:
                case FightType.Championship:
                    return boxer.GetBoxerRank() >= BoxerRank.Contender;

                case FightType.WeeklyTournament:
                case FightType.LocalMatch:
                    return true;

                case FightType.NamedTournament:
                    return true;

                case FightType.None:
                default:
                    return false;
            }
        }

        /// <summary>
        /// Defers entirely to the tournament asset's own Qualifies rule; a subclass may override
        /// it.
        /// </summary>
        protected virtual bool BoxerQualifiesForNamedTournament(Boxer boxer, TournamentSO namedTournament)
        {
            return namedTournament.Qualifies(boxer);
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            sliderBar.onValueChanged.RemoveListener(OnMoveSlider);

            // Destroys the blank entry as well; OnActivated builds a new one each time.
            foreach (BoxerPanelItem boxer in boxerItems) Destroy(boxer.gameObject);

            boxerItems.Clear();
        }

        protected void Select(BoxerPanelItem item)
        {
            // Turns a hovered item into a relative step, e.g. curIndex 1 and hovered sibling 4
            // give a step of 3. This assumes sibling order matches boxerItems.
            ChangeSelectionVertically(item.GetSiblingIndex() - curIndex);
        }

        protected override void ChangeSelectionVertically(int dir)
        {
            int lastIndex = curIndex;
            curIndex = Mathf.Clamp(curIndex + dir, 0, boxerItems.Count - 1);

            // Nothing refreshes when the clamp leaves the index unchanged, e.g. stepping up from
            // 0.
            if (curIndex != lastIndex)
                HighlightBoxerItem();
        }

        public override void Submit()
        {
            if (Controller.BlockInput) return;

            // Choosing the blank entry clears both the boxer and the trinket, so the next block
            // never reads Boxer on the blank item.
            if (curBoxerItem == blankItem)
            {
                Controller.SelectedBoxer = null;
                if(Controller.SelectedTrinket != null)
                {
                    Controller.SelectedTrinket.UnequipTrinket();
                    Controller.SelectedTrinket = null;
                }
            }
            else
                Controller.SelectedBoxer = curBoxerItem.Boxer;

            // A trinket is kept only if it is equipped to the chosen boxer for the selected day;
            // otherwise it is unequipped and cleared.
            if(Controller.SelectedTrinket != null)
            {
                if (Controller.SelectedTrinket.EquippedBoxerId != curBoxerItem.Boxer.GetId() || Controller.SelectedTrinket.EquippedDate.Day != Controller.SelectedDay)
                {
                    Controller.SelectedTrinket.UnequipTrinket();
                    Controller.SelectedTrinket = null;
                }
            }
            Controller.GoToPreviousLayout();
        }

        public override void HighlightSelectable()
        {
            //No Highlight needed
        }

        public void OnMoveSlider(float value)
        {
            // Slider value 0 shows the top of the list and 1 shows the bottom.
            scrollRect.normalizedPosition = (1 - value) * Vector2.up;
        }

        public void HighlightBoxerItem()
        {
            // Records the highlighted item before both panels refresh, because they read
            // curBoxerItem.
            curBoxerItem = boxerItems[curIndex];
            App.InputManager.StoreSelection(curBoxerItem.gameObject);
            UpdateBoxerInfo();
            UpdateTrinketInfo();
        }

        private void UpdateBoxerInfo()
        {   
            if (curBoxerItem != blankItem)
            {
                boxerName.text = curBoxerItem.Boxer.GetFullName();
                UpdatePortrait(boxerPortrait, femaleBoxerPortrait, curBoxerItem.Boxer);

                SetBarWidth(strengthBar, projectedStrength, curBoxerItem.Boxer.GetStrength(), BoxerAttributes.Strength, Controller.SelectedTrinket);
                SetBarWidth(blockingBar, projectedBlocking, curBoxerItem.Boxer.GetBlocking(), BoxerAttributes.Blocking, Controller.SelectedTrinket);
                SetBarWidth(enduranceBar, projectedEndurance, curBoxerItem.Boxer.GetEndurance(), BoxerAttributes.Endurance, Controller.SelectedTrinket);
                SetBarWidth(footworkBar, projectedFootwork, curBoxerItem.Boxer.GetFootwork(), BoxerAttributes.Footwork, Controller.SelectedTrinket);
                SetBarWidth(accuracyBar, projectedAccuracy, curBoxerItem.Boxer.GetAccuracy(), BoxerAttributes.Accuracy, Controller.SelectedTrinket);
                SetBarWidth(speedBar, projectedSpeed, curBoxerItem.Boxer.GetSpeed(), BoxerAttributes.Speed, Controller.SelectedTrinket);
                SetBarWidth(techniqueBar, projectedTechnique, curBoxerItem.Boxer.GetTechnique(), BoxerAttributes.Technique, Controller.SelectedTrinket);
                // Reputation passes BoxerAttributes.None, so its projected bar never includes a
                // trinket bonus.
                SetBarWidth(reputationBar, projectedReputation, curBoxerItem.Boxer.GetReputation(), BoxerAttributes.None, Controller.SelectedTrinket);
            }
            else
            {
                // The blank entry hides both portraits and draws every bar from a value of 0.
                boxerName.text = "";
                boxerPortrait.gameObject.SetActive(false);
                femaleBoxerPortrait.gameObject.SetActive(false);

                SetBarWidth(strengthBar, projectedStrength, 0, BoxerAttributes.Strength, Controller.SelectedTrinket);
                SetBarWidth(blockingBar, projectedBlocking, 0, BoxerAttributes.Blocking, Controller.SelectedTrinket);
                SetBarWidth(enduranceBar, projectedEndurance, 0, BoxerAttributes.Endurance, Controller.SelectedTrinket);
                SetBarWidth(footworkBar, projectedFootwork, 0, BoxerAttributes.Footwork, Controller.SelectedTrinket);
                SetBarWidth(accuracyBar, projectedAccuracy, 0, BoxerAttributes.Accuracy, Controller.SelectedTrinket);
                SetBarWidth(speedBar, projectedSpeed, 0, BoxerAttributes.Speed, Controller.SelectedTrinket);
                SetBarWidth(techniqueBar, projectedTechnique, 0, BoxerAttributes.Technique, Controller.SelectedTrinket);
                SetBarWidth(reputationBar, projectedReputation, 0, BoxerAttributes.None, Controller.SelectedTrinket);
            }
        }

        private void UpdateTrinketInfo()
        {
            // curIndex 0 is tested first, so the blank entry's Boxer is not read. The name shows
            // only when the trinket is equipped to this boxer on the selected day.
            if(curIndex == 0 || Controller.SelectedTrinket == null || (Controller.SelectedTrinket.EquippedBoxerId != curBoxerItem.Boxer.GetId() || Controller.SelectedTrinket.EquippedDate.Day != Controller.SelectedDay))
                trinketName.text = "-";
            else
            {
                // If no text is found, the previous trinket name stays.
                if(TrinketTextSO.TryGetText(Controller.SelectedTrinket, out string name, out _, out _, out _))
                    trinketName.text = name;
            }
        }

        private void SetBarWidth(Image img, Image projected, float val, BoxerAttributes attribute, Trinket trinket = null)
        {
            // The fill is the value scaled by Mathn.ToRelative over the 1 to 100 range.
            img.fillAmount = Mathn.ToRelative(val, 1, 100);
            
            if (trinket != null)
            {
                // The projected bar adds the trinket's bonus for this attribute, e.g. 40 plus a
                // bonus of 10 is drawn from 50. With no trinket, or with None, it matches the base
                // bar, so no extra segment shows.
                if (attribute != BoxerAttributes.None)
                    projected.fillAmount = Mathn.ToRelative(val + trinket.GetStatBonus(attribute, val), 1, 100);
                else
                    projected.fillAmount = img.fillAmount;
            }
            else
                projected.fillAmount = img.fillAmount;
        }
    }
}
