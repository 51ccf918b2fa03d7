/*
 * Shows a summary report for owned boxers: a scrollable list of names and a side panel with the
 * highlighted boxer's record, skill, energy, stress and stat changes. On enable it subscribes to
 * input, builds one list item per owned boxer, selects the first and fills the panel. On disable
 * it unsubscribes, destroys the items and invokes OnCloseSummary. Arrow keys, mouse hover and the
 * scroll wheel all move the selection through ChangeSelectionVertically. Enter or Escape closes
 * the report by deactivating the object.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace wcbm
{
    public class SummaryReportUI : MonoBehaviour, IScrollHandler
    {
        /// <summary>
        /// Invoked from OnDisable, so it fires whenever the object is deactivated, not only through
        /// Close.
        /// </summary>
        public Action OnCloseSummary;
        
        [Header("BOXERS LIST RELATED")]
        [SerializeField] private BoxerListItem boxerItem;
        [SerializeField] private Slider sliderBar;
        [SerializeField] private GameObject sliderHandle;
        [SerializeField] private ScrollRect scrollRect;
        [SerializeField] private Transform content;
        [SerializeField] private TMP_Text txt_date;
        private List<BoxerListItem> boxerItems;
        /// <summary>
        /// Indexes both boxerItems and GameData.GetOwnedBoxers(); the two stay aligned because
        /// items are created in owned-boxer order.
        /// </summary>
        private int boxerSelectedIndex = 0;
        
        [Header("SIDE PANEL")]
        [SerializeField] private TMP_Text txt_boxerName;
        [SerializeField] private TMP_Text txt_boxerRank;
        [SerializeField] private BoxerPortrait boxerPortrait;
        [SerializeField] private BoxerPortrait femaleBoxerPortrait;
        [SerializeField] private TMP_Text txt_previousWin;
        [SerializeField] private TMP_Text txt_currentWin;
        [SerializeField] private TMP_Text txt_previousLoss;
        [SerializeField] private TMP_Text txt_currentLoss;
        [SerializeField] private TMP_Text txt_previousDraw;
        [SerializeField] private TMP_Text txt_currentDraw;
        [SerializeField] private TMP_Text txt_previousKO;
        [SerializeField] private TMP_Text txt_currentKO;

        [SerializeField] private TMP_Text txt_skill_change;
        [SerializeField] private TMP_Text txt_skill_name;

        [SerializeField] private Image img_energy;
        [SerializeField] private TMP_Text txt_energy;
        [SerializeField] private Image img_stress;
        [SerializeField] private TMP_Text txt_stress;

        /// <summary>
        /// OnBoxerHighlighted needs at least eight entries: indexes 0 to 6 for the seven attributes
        /// and index 7 for reputation.
        /// </summary>
        [SerializeField] private SummaryReportStats[] summaryReportStats;

        public void Show()
        {
            gameObject.SetActive(true);
        }

        protected void OnEnable()
        {
            // Paired with the unsubscribe in OnDisable, so each enable adds exactly one handler.
            if (App.InputManager != null) App.InputManager.OnInput += InputHandler;

            sliderBar.onValueChanged.AddListener(OnMoveSlider);

            boxerItems = new List<BoxerListItem>();

            foreach (Boxer eachBoxer in GameData.GetOwnedBoxers())
            {
                BoxerListItem itemInstance = Instantiate(boxerItem, content);
                itemInstance.Setup(eachBoxer.GetFullName(), BoxerListType.Skill);
                boxerItems.Add(itemInstance);

                if (itemInstance.TryGetComponentInChildren(out EventTrigger eventTrigger))
                {
                    // Hovering an item selects it through Select; the listener goes only on an
                    // existing PointerEnter entry, and no new entry is created.
                    eventTrigger.triggers.FirstOrDefault(entry => entry.eventID == EventTriggerType.PointerEnter)?.callback.AddListener((_) => { Select(itemInstance); });
                }
            }

            // The slider handle is shown only when there are eight or more boxers.
            sliderHandle.SetActive(GameData.GetOwnedBoxers().Count >= 8);

            // Month and day are formatted in the localization culture and upper-cased, then the
            // localized YEAR word and the year number are appended.
            txt_date.text = $"{ GameData.GetCurrentDate().ToDateTime().ToString("MMM dd", CultureInfo.GetCultureInfo(LocalizationManager.GetCultureInfo())).ToUpper() }" + $", { LocalizationManager.RealtimeTextLocalization("YEAR") } { GameData.GetCurrentDate().Year }";

            App.InputManager.ClearSelection();
            boxerSelectedIndex = 0;
            // Requires at least one owned boxer, because index 0 is read here and in
            // OnBoxerHighlighted.
            App.InputManager.StoreSelection(boxerItems[0].gameObject);
            
            if (!GameData.GetTutorialCompleted(TutorialType.SummaryReport.ToString()))
            {
                // The selection is stored before the tutorial opens, and InputHandler ignores keys
                // while the tutorial is open.
                App.InputManager.StoreCurrentSelection();
                App.TutorialManager.ShowTutorial(TutorialType.SummaryReport);
            }
            
            OnBoxerHighlighted(0);
        }

        protected void OnDisable()
        {
            if (App.InputManager != null) App.InputManager.OnInput -= InputHandler;

            sliderBar.onValueChanged.RemoveListener(OnMoveSlider);

            //Destroy all the boxer items from this layout
            boxerItems.Clear();
            content.DestroyAllChildren();
            
            OnCloseSummary?.Invoke();
        }

        
        public void OnMoveSlider(float value)
        {
            // A slider value of 0 maps to the top of the list (normalized y of 1) and 1 maps to
            // the bottom (y of 0); x is always set to 0.
            scrollRect.normalizedPosition = (1 - value) * Vector2.up;
        }

        private void InputHandler(Key key)
        {
            if (App.TutorialManager.IsOpen) return;
            
            switch (key)
            {
                case Key.UpArrow:
                    ChangeSelectionVertically(-1);
                    break;
                case Key.DownArrow:
                    ChangeSelectionVertically(1);
                    break;
                // Enter and Escape both close the report; left and right do nothing.
                case Key.Enter: Close();break;
                case Key.Escape:
                    Close();
                    break;
                case Key.LeftArrow:
                case Key.RightArrow:
                    break;
            }
        }

        private void Select(BoxerListItem item)
        {
            // Turns the hovered item's sibling index into a relative step; for example, hovering
            // index 5 while 2 is selected passes 3.
            ChangeSelectionVertically(item.transform.GetSiblingIndex() - boxerSelectedIndex);
        }
        
        private void ChangeSelectionVertically(int dir)
        {
            // Clamping keeps the index in range, so Up at index 0 stays at 0. The item is still
            // stored as the selection, but the panel is rebuilt only when the index actually
            // changes.
            int tempIndex = Mathf.Clamp(boxerSelectedIndex + dir, 0, boxerItems.Count - 1);
                
            App.InputManager.StoreSelection(boxerItems[tempIndex].gameObject);
            
            if (tempIndex != boxerSelectedIndex)
            {
                boxerSelectedIndex = tempIndex;
                OnBoxerHighlighted(boxerSelectedIndex);
            }
        }

        public void Close()
        {
            gameObject.SetActive(false);
        }

        void OnBoxerHighlighted(int index)
        {
            // Reads the boxer by the same index as the list, so the owned list must not change
            // while the summary is open.
            var boxer = GameData.GetOwnedBoxers()[index];
            txt_boxerName.text = boxer.GetFullName();
            txt_boxerRank.text = boxer.GetBoxerRank().ToString();

            // Only one of the two portraits is active at a time, chosen by GetIsFemale.
            if (boxer.GetIsFemale())
            {
                femaleBoxerPortrait.gameObject.SetActive(true);
                boxerPortrait.gameObject.SetActive(false);
                femaleBoxerPortrait.UpdatePortrait(boxer);
            }
            else
            {
                femaleBoxerPortrait.gameObject.SetActive(false);
                boxerPortrait.gameObject.SetActive(true);
                boxerPortrait.UpdatePortrait(boxer);
            }

            txt_currentWin.text = boxer.GetWins().ToString();
            txt_currentLoss.text = boxer.GetLosses().ToString();
            txt_currentDraw.text = boxer.GetDraws().ToString();
            txt_currentKO.text = boxer.GetKOs().ToString();

            if (boxer.PreviousLearningSkill != null)
            {
                txt_skill_change.text = "Learned";
                txt_skill_name.text = boxer.PreviousLearningSkill.GetSkillName();
            }
            else
            {
                txt_skill_change.text = "-";
                txt_skill_name.text = "";
            }

            float currentEnergy = boxer.GetEnergy();
            float currentStress = boxer.GetStress();

            // Energy and stress are treated as values out of 100; for example, 75 energy fills the
            // bar to 0.75.
            img_energy.fillAmount = currentEnergy / 100;
            img_stress.fillAmount = currentStress / 100;

            txt_energy.text = currentEnergy.ToString() + " / 100";
            txt_stress.text = currentStress.ToString() + " / 100";

            for (int i = 0; i < 7; i++)
            {
                // Attribute values 1 to 7 fill entries 0 to 6, skipping attribute value 0.
                summaryReportStats[i].Setup(boxer, (BoxerAttributes)i + 1);
            }
            
            summaryReportStats[7].SetupReputationValue(boxer);
            
        }

        public void OnScroll(PointerEventData eventData)
        {
            // Any non-positive vertical delta, including zero, moves the selection down; a
            // positive delta moves it up.
            if (eventData.scrollDelta.y > 0)
            {
                ChangeSelectionVertically(-1);
            }
            else
            {
                ChangeSelectionVertically(1);
            }
        }
    }
}
