/*
 * Trinket list screen. On enable it creates one TrinketPanelItem per owned trinket, with equipped
 * ones sorted first. Hovering a row selects it, clicking submits, and the current index drives the
 * side panel of trinket details. On the schedule scene, Submit equips or unequips the current
 * trinket for the selected boxer through prompts. Elsewhere it opens TrinketEquipUI, but only when
 * a fight event falls in the current or next month. Every change saves outside story mode and
 * rebuilds the list, and input is ignored until EnableInteraction runs.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace wcbm
{
    public class TrinketsSelectionLayout : LayoutController, IScrollHandler
    {
        [SerializeField]
        private TrinketPanelItem trinketItemPrefab;
        
        [SerializeField]
        private Slider sliderBar;
        [SerializeField]
        private GameObject sliderHandle;
        [SerializeField]
        private ScrollRect scrollRect;
        [SerializeField]
        private Transform content;
        [SerializeField]
        private TMP_Text trinketName;
        [SerializeField]
        private TMP_Text timesUsed;
        [SerializeField]
        private Image trinketImage;
        [SerializeField]
        private CanvasGroup[] trinketStars;
        [SerializeField]
        private TMP_Text statNameA;
        [SerializeField]
        private TMP_Text statValueA;
        [SerializeField]
        private TMP_Text statNameB;
        [SerializeField]
        private TMP_Text statValueB;
        [SerializeField]
        private TMP_Text boxerName;
        [SerializeField]
        private TMP_Text equippedDate;
        [SerializeField]
        private GameObject canvasSideContent;
        [SerializeField]
        private TrinketsEquipPrompt trinketPrompt;
        
        [Header("SELECTION RELATED")]
        
        [SerializeField]
        private GameObject trinketsButton;
        
        /// <summary>
        /// Rows are kept in the order they were created, which is the sorted trinket order and
        /// their order under content.
        /// </summary>
        private List<TrinketPanelItem> trinketItems = new List<TrinketPanelItem>();
        private TrinketPanelItem curTrinketItem;
        /// <summary>
        /// Not reset when the list is rebuilt, so UpdateTrinkets selects the same position again.
        /// </summary>
        private int curIndex;
        
        /// <summary>
        /// When true, Submit and every equip, unequip or save path returns early, leaving only
        /// browsing.
        /// </summary>
        private bool isViewOnly;

        /// <summary>
        /// Starts false, so navigation, Submit, Back and scrolling do nothing until
        /// EnableInteraction is called.
        /// </summary>
        private bool canInteract;

        [Header("TRINKET EQUIP UI RELATED")]
        [SerializeField]
        private TrinketEquipUI trinketEquipUI;
        /// <summary>
        /// Submit sets this to true when it opens the equip UI. While it is true, vertical
        /// navigation, Submit and Back are ignored, and BuildUI skips restoring the first selection
        /// and the tutorial.
        /// </summary>
        public bool isOnEquipTrinketUI;

        public void CustomSetup(bool isViewOnly)
        {
            this.isViewOnly = isViewOnly;
        }

        /// <summary>
        /// OnEnable adds the slider listener and OnDisable removes it, so repeated enabling does
        /// not stack listeners. The list is also built and destroyed in step with them.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();

            sliderBar.onValueChanged.AddListener(OnMoveSlider);

            BuildUI();
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            sliderBar.onValueChanged.RemoveListener(OnMoveSlider);

            DestroyUI();
        }

        private void BuildUI()
        {
            // Unequipped trinkets have negative EquippedBoxerId values, so sorting by it in
            // descending order puts them last.
            foreach (Trinket t in GameData.GetOwnedTrinkets().OrderByDescending(x => x.EquippedBoxerId)) //show equipped items on top
            {
                TrinketPanelItem obj = Instantiate(trinketItemPrefab, content);

                if (obj.TryGetComponent(out EventTrigger eventTrigger))
                {
                    // Only the first PointerEnter entry gets the listener. With no such entry the
                    // null-conditional skips the hookup and hovering that row does nothing.
                    eventTrigger.triggers.FirstOrDefault(entry => entry.eventID == EventTriggerType.PointerEnter)?.callback
                        .AddListener((_) => { Select(obj); });
                }

                if (obj.TryGetComponent(out CustomButton customButton))
                {
                    // A click submits whichever item is current, which hovering has just made the
                    // clicked one.
                    customButton.onClick.AddListener(Submit);
                }
                
                obj.Setup(t, this);
                trinketItems.Add(obj);
            }

            // With no trinkets, the side panel is hidden and an alert returns to the previous
            // layout. The early return means HighlightTrinketItem never indexes an empty list.
            if (trinketItems.Count == 0)
            {
                canvasSideContent.SetActive(false);
                App.InputManager.ClearSelection();
                App.AlertManager.ShowAlert(LocalizationManager.RealtimeTextLocalization("Trinkets"), LocalizationManager.RealtimeTextLocalization("No Trinkets Available."), LocalizationManager.RealtimeTextLocalization("Continue"), Controller.GoToPreviousLayout);
                return;
            }

            canvasSideContent.SetActive(true);
            // The scroll handle appears only when there are ten or more rows.
            sliderHandle.SetActive(trinketItems.Count >= 10);
            // The first highlight is deferred through Controller.Scheduler instead of running
            // during the build.
            Controller.Scheduler(() => HighlightTrinketItem());
            
            if(isOnEquipTrinketUI) return;
            App.InputManager.StoreSelection(trinketItems[0].GetSelectableObj());

            // The trinket tutorial is shown only until GameData marks it completed.
            if (!GameData.GetTutorialCompleted(TutorialType.TrinketSystem.ToString()))
                App.TutorialManager.ShowTutorial(TutorialType.TrinketSystem);
        }

        private void DestroyUI()
        {
            // Both the row objects and the list are cleared, so a later BuildUI starts empty.
            foreach (TrinketPanelItem item in trinketItems)
                Destroy(item.gameObject);
            trinketItems.Clear();
        }
        
        protected void Select(TrinketPanelItem item)
        {
            // The row's sibling index under content is used as the list index. This holds only
            // while content contains just these rows, in creation order.
            curIndex = item.GetSiblingIndex();
            HighlightTrinketItem();
        }

        public void OnMoveSlider(float value)
        {
            // A slider value of 0 scrolls to the top, giving normalizedPosition (0,1), and 1
            // scrolls to the bottom. A value of 0.25 gives y = 0.75.
            scrollRect.normalizedPosition = (1 - value) * Vector2.up;
        }

        protected override void ChangeSelectionVertically(int dir)
        {
            if (!canInteract)
            {
                return;
            }
            
            if (isOnEquipTrinketUI) return;
            
            if (trinketItems.Count <= 0)
                return;

            // Clamped, not wrapped: moving up from row 0 stays on row 0, and moving down from the
            // last row stays there.
            curIndex = Mathf.Clamp(curIndex + dir, 0, trinketItems.Count - 1);
            HighlightTrinketItem();
        }

        public override void Submit()
        {
            if (!canInteract)
            {
                return;
            }
            
            if (isViewOnly) return;
            
            if (isOnEquipTrinketUI) return;
            
            if (trinketItems.Count <= 0)
                return;

            // On the schedule scene, the action depends on whether the current trinket is already
            // on the selected boxer.
            if (Controller is ScheduleSceneController ssc)
            {
                // A trinket already on this boxer goes straight to the unequip prompt.
                if (curTrinketItem.Trinket.EquippedBoxerId == ssc.SelectedBoxer.GetId())
                {
                    trinketPrompt.ShowMessage(curTrinketItem.Trinket, false, OnUnequippedTrinket);
                    return;
                }

                // The localized text carries a literal backslash-n, which is turned into a real
                // line break.
                string message =
                    LocalizationManager.RealtimeTextLocalization("Only one fighter can use a trinket at a time.\\nProceed anyway?").Replace("\\n", "\n");

                // Equipping needs two confirmations: this warning prompt first, then
                // OnAcceptChangeTrinket opens the equip prompt.
                App.AlertManager.ShowPrompt("Trinket",
                    message, "Confirm", "Decline",
                    OnAcceptChangeTrinket);
                return;
            }
            
            LocalDate currentDate = GameData.GetCurrentDate();
            // The next month wraps at December: month 12 gives month 1 and year plus one, while
            // month 5 gives month 6 in the same year.
            int nextMonth = currentDate.Month % 12 + 1;
            int nextYear = currentDate.Month == 12 ? currentDate.Year + 1 : currentDate.Year;
            // Counts fight events that have a non-null fight and fall in either the current month
            // or the next one.
            if (GameData.GetCalendar().Where(cal => ((cal.date.Year == currentDate.Year
                                                      && cal.date.Month == currentDate.Month)
                                                      || (cal.date.Year == nextYear && cal.date.Month == nextMonth))
                                                      && cal.calendarEvent == CalendarEventType.FightEvent
                                                      && cal.fight != null).ToArray().Length == 0)
            {
                // The current selection is stored so the alert's callback can restore it.
                App.InputManager.StoreCurrentSelection();
                App.AlertManager.ShowAlert("Fight Event",
                    "No scheduled fight events", "Okay",
                    App.InputManager.ReselectLastInput);
                return;
            }

            // Setting the flag first makes this layout's own input handlers ignore input while the
            // equip UI is open.
            isOnEquipTrinketUI = true;
            trinketEquipUI.Setup(curTrinketItem, this);
            trinketEquipUI.gameObject.SetActive(true);
        }

        private void OnAcceptChangeTrinket()
        {
            if (isViewOnly) return;

            if (Controller is ScheduleSceneController ssc)
            {
                // Opens the equip prompt for the selected boxer, with OnEquippedTrinket as the
                // confirm step.
                trinketPrompt.ShowMessage(curTrinketItem.Trinket, true, OnEquippedTrinket, ssc.SelectedBoxer);
            }

        }

        private void OnEquippedTrinket()
        {
            if (isViewOnly) return;
            
            if (Controller is ScheduleSceneController scheduleController)
            {
                // The equip date is built from the selected day in the schedule controller's
                // current month and year.
                LocalDate scheduleDate = new LocalDate(scheduleController.SelectedDay, scheduleController.CurrentDate.Month, scheduleController.CurrentDate.Year);
                
                //Force unequip in case user did not first swap to another boxer
                var equippedTrinket = GameData.GetOwnedTrinkets().FirstOrDefault(tt => tt.EquippedBoxerId == scheduleController.SelectedBoxer.GetId() && tt.EquippedDate == scheduleDate);
                if (equippedTrinket != null) equippedTrinket.UnequipTrinket();
                
                scheduleController.SelectedTrinket = curTrinketItem.Trinket;
                curTrinketItem.Trinket.EquipTrinket(scheduleController.SelectedBoxer.GetId(), scheduleDate);
                // Saving and rebuilding happen before leaving, so the list is re-sorted to put the
                // newly equipped trinket near the top.
                UpdateTrinkets();

                Controller.GoToPreviousLayout();
            }
        }

        private void OnUnequippedTrinket()
        {
            if (isViewOnly) return;
            
            if (Controller is ScheduleSceneController ssc)
                ssc.SelectedTrinket = null;

            // The schedule controller's selection is cleared before the trinket itself is
            // unequipped, and the list is then saved and rebuilt.
            curTrinketItem.Trinket.UnequipTrinket();
            UpdateTrinkets();
        }

        /// <summary>
        /// Lets other UI, such as the equip screen, reuse this layout's prompt with its own
        /// callbacks and boxer.
        /// </summary>
        public void ShowTrinketPromptMessage(Trinket trinket, bool equip, System.Action onConfirm, Boxer selectedBoxer, System.Action onDecline)
        {
            trinketPrompt.ShowMessage(trinket, equip, onConfirm, selectedBoxer, onDecline);
        }
        
        public void UpdateTrinkets()
        {
            if (isViewOnly) return;

            // Changes are saved immediately only outside story mode. In every mode the list is
            // rebuilt.
            if (GameData.GetGameMode() != GameMode.StoryMode)
                GameData.Save();

            DestroyUI();
            BuildUI();
        }

        public void HighlightTrinketItem()
        {
            // Requires curIndex to be a valid index into trinketItems. It also moves the input
            // system's stored selection to this row.
            curTrinketItem = trinketItems[curIndex];
            App.InputManager.StoreSelection(curTrinketItem.gameObject);
            UpdateTrinketInfo();
        }

        public void HighlightRefreshedItem()
        {
            HighlightTrinketItem();
        }

        private void UpdateTrinketInfo()
        {
            // Only the image and name depend on TryGetText. The use count, stats, stars and equip
            // details below are updated whether or not it succeeds.
            if (TrinketTextSO.TryGetText(curTrinketItem.Trinket, out string trinketText, out string statText, 
                    out Sprite trinketSprite, out _))
            {
                trinketImage.sprite = trinketSprite;
                trinketName.text = trinketText;
            }
            
            timesUsed.text = LocalizationManager.RealtimeTextLocalization("Used:") + $" {curTrinketItem.Trinket.TimesUsed}/{App.GameManager.TRINKET_MAX_USES}";
            
            UpdateTrinketStatValue(statNameA, statValueA, curTrinketItem.Trinket.MainAttribute, curTrinketItem.Trinket.MainAttributeValue);
            
            // The second stat row is filled only when the trinket has a secondary attribute, and
            // is blanked otherwise.
            if(curTrinketItem.Trinket.SecondaryAttribute != BoxerAttributes.None)
                UpdateTrinketStatValue(statNameB, statValueB, curTrinketItem.Trinket.SecondaryAttribute, curTrinketItem.Trinket.SecondaryAttributeValue);
            else
                statNameB.text = statValueB.text = "";
            
            
            for (int i = 0; i < trinketStars.Length; i++)
            {
                // Uses the same rule as the row stars: index i is lit when i is at most the rarity
                // value.
                if (i <= (int) curTrinketItem.Trinket.Rarity)
                    trinketStars[i].alpha = 1f;
                else
                    trinketStars[i].alpha = 0f;
            }
            
            Boxer equippedBoxer = null;
            LocalDate trinketEquippedDate = null;
            System.DateTime equippedDateTime = default;
            
            // The equip details are read only when EquippedBoxerId is not negative. If no owned
            // boxer has that id, the name shows "None" but the date is still shown.
            if (curTrinketItem.Trinket.EquippedBoxerId >= 0)
            {
                equippedBoxer = GameData.GetOwnedBoxers()
                    .FirstOrDefault(x => x.GetId() == curTrinketItem.Trinket.EquippedBoxerId);
                trinketEquippedDate = curTrinketItem.Trinket.EquippedDate;
                equippedDateTime = trinketEquippedDate.ToDateTime();
            }
            
            boxerName.text = equippedBoxer == null ? LocalizationManager.RealtimeTextLocalization("None") : equippedBoxer.GetFullName();
            // A null date means not equipped and shows "N/A". Otherwise it shows "on" followed by
            // the uppercased en-US date.
            equippedDate.text = trinketEquippedDate == null ? "N/A" : "on " + equippedDateTime.ToString("MMM dd, yyyy", CultureInfo.GetCultureInfo("en-US")).ToUpper();
        }

        private void UpdateTrinketStatValue(TMP_Text statName, TMP_Text statValue, BoxerAttributes boxerAttribute, float attributeValue)
        {
            statName.text = LocalizationManager.RealtimeTextLocalization(boxerAttribute.ToString());
            // The attribute value is treated as a fraction: 0.05 becomes "+5.00%".
            statValue.text = $"+{100f * attributeValue:F2}%";
        }

        public void OnScroll(PointerEventData eventData)
        {
            if (!canInteract)
            {
                return;
            }
            
            // Scrolling up (positive y) lowers the slider by 0.1, which moves the list toward the
            // top. The Slider clamps the value to its range.
            if (eventData.scrollDelta.y > 0)
                sliderBar.value -= 0.1f;
            else
                sliderBar.value += 0.1f;
        }
        
        /// <summary>
        /// Does nothing while the equip UI is open. On the office scene it allows going back and
        /// makes the trinkets button the one to highlight there.
        /// </summary>
        public override void Back(System.Action callback = null)
        {
            if (!canInteract)
            {
                return;
            }
            
            if (isOnEquipTrinketUI) return;
            
            if(Controller is OfficeSceneController ofc)
            {
                ofc.CanBackPreviousLayout = true;
                ofc.AssignedHighlightButton = trinketsButton;
            }
        }

        public void SetTrinketDisableHoverSound(bool val)
        {
            foreach (TrinketPanelItem item in trinketItems)
            {
                if (item.TryGetComponent(out CustomButton btn))
                {
                    // Each row's hover sound is switched through its CustomButton. Rows without
                    // one are skipped.
                    btn.SetDisableHoverSound(val);
                }
            }
        }

        public void DisableInteraction()
        {
            canInteract = false;
        }

        public void EnableInteraction()
        {
            canInteract = true;
        }
    }
}
