/*
 * Builds a scrollable list of customization rows for the controller's current boxer. On first
 * activation it creates a row for each listed body part that has variants, sorting rows into a
 * looks list headed by the rename row, or an attire list. ChangeTab shows one of the two lists and
 * points itemsList at it. Vertical moves highlight a row by its index in that list, then
 * UpdateSliderPosition sets the slider, whose listener scrolls the view. OnDisable destroys the
 * generated rows and resets the flags so the next activation builds them again.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
namespace wcbm
{
    public class CustomizationLayout : LayoutController
    {
        [Header("RIGHT PANEL")]
        [SerializeField]
        GameObject looksActive = null;
        [SerializeField]
        GameObject looksInactive = null;
        [SerializeField]
        GameObject attireActive = null;
        [SerializeField]
        GameObject attireInactive = null;

        [Header("MAIN PANEL")]
        [SerializeField]
        CustomizationItem itemPrefab = null;
        [SerializeField]
        Slider sliderBar = null;
        [SerializeField]
        GameObject sliderHandle = null;
        [SerializeField]
        ScrollRect scrollRect = null;
        [SerializeField]
        Transform content = null;
        [SerializeField]
        UIScrollToSelectionMod scrollTo = null;

        /// <summary>
        /// Filled once from the portrait's body parts and, unlike the row lists, kept across
        /// disable.
        /// </summary>
        List<CustomizationPart> parts = null;
        int lastSelectedItem = 0;
        /// <summary>
        /// Index into itemsList, meaning a position within whichever tab is showing.
        /// </summary>
        int selectedItem = 0;
        int lastSelectedLooks = 0;
        int lastSelectedAttire = 0;
        /// <summary>
        /// Starts false so the ChangeTab(true) call in OnActivated sees a change and shows the
        /// looks rows.
        /// </summary>
        bool _isLooksTab = false;

        List<CustomizationItem> looksItems = new List<CustomizationItem>();
        List<CustomizationItem> attireItems = new List<CustomizationItem>();
        /// <summary>
        /// After the first ChangeTab this refers to the same list object as looksItems or
        /// attireItems, not a copy.
        /// </summary>
        List<CustomizationItem> itemsList = new List<CustomizationItem>();

        [Header("CUSTOMIZATION PARTS")]
        [SerializeField]
        CanvasGroup cgChangeViewButton = null;
        [SerializeField]
        CanvasGroup cgRecolorButton = null;
        [SerializeField]
        CustomizationItem renameBoxer = null;
        [SerializeField]
        BoxerPortrait boxerPortrait = null;
        [SerializeField]
        BoxerOverworld boxerOverworld = null;
        bool isPortraitView = true;
        /// <summary>
        /// Guards OnActivated so rows are built once per enable; cleared in OnDisable after the
        /// rows are destroyed.
        /// </summary>
        bool hasInstantiatedItems = false;

        public RecruitmentSceneController Controller => controller as RecruitmentSceneController;

        protected override void OnEnable()
        {
            base.OnEnable();

            if(!GameData.GetTutorialCompleted(TutorialType.Customization.ToString()))
            {
                App.TutorialManager.ShowTutorial(TutorialType.Customization);
            }

            sliderBar.onValueChanged.AddListener(OnMoveSlider);
            renameBoxer.GetComponent<CustomizationBoxerName>().SetBoxer(Controller.CurrentBoxer);
        }

        public override void OnActivated()
        {
            if (hasInstantiatedItems)
            {
                return;
            }

            hasInstantiatedItems = true;

            if (parts == null)
            {
                parts = new List<CustomizationPart>();
                parts.AddRange(boxerPortrait.BodyParts);
            }

            boxerPortrait.UpdatePortrait(Controller.CurrentBoxer);

            int iLooks = 0;
            int iAttire = 0;
            // The rename row is the serialized renameBoxer, not a prefab copy, and takes looks
            // index 0 on every build.
            renameBoxer.BoxerNameSetup();
            looksItems.Add(renameBoxer);
            renameBoxer.SetHighlightCallback(HighlightCustomizationItem, iLooks++);

            foreach (CustomizationPart part in parts)
            {
                // Parts without variants, or flagged hidden, get no row and no index.
                if (part.CustomVariants != null && part.CustomVariants.Length > 0 
                    && !part.HideFromList)
                {
                    CustomizationItem item = Instantiate(itemPrefab, content);
                    item.Setup(part);

                    // Looks and attire use separate counters, so an index equals the row's
                    // position in its own list.
                    if(part.IsLooks)
                    {
                        looksItems.Add(item);
                        item.SetHighlightCallback(HighlightCustomizationItem, iLooks++);
                    }
                    else
                    {
                        attireItems.Add(item);
                        item.SetHighlightCallback(HighlightCustomizationItem, iAttire++);
                    }

                    foreach (GameObject arrowObj in item.ArrowObjs)
                    {
                        // The handler reads selectedItem when clicked, so it checks the
                        // highlighted row, not the arrow's owner.
                        arrowObj.GetComponent<Button>().onClick.AddListener(() => {
                            CheckDisableCoat(itemsList[selectedItem]);
                        });
                    }
                }
            }

            // Because _isLooksTab is false here, this returns true, shows the looks rows and hides
            // the attire rows.
            ChangeTab(true);

            // Direction 0 keeps the current index, resets the scroll to the top and highlights
            // that row.
            if (looksItems.Count > 0)
            {
                ChangeSelectionVertically(0);
            }

            isPortraitView = true;
            boxerPortrait.gameObject.SetActive(isPortraitView);
            boxerOverworld.gameObject.SetActive(!isPortraitView);
            renameBoxer.GetComponent<CustomizationBoxerName>().SetBoxer(Controller.CurrentBoxer);
            
        }

        public override void PlayOut()
        {
            if(!isPortraitView)
            {
                boxerOverworld.gameObject.SetActive(false);
            }
            
            base.PlayOut();
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            Controller.OnChangeBoxer(0);

            sliderBar.onValueChanged.RemoveListener(OnMoveSlider);

            // The rename row is recognised by its GameObject name and kept for reuse; every other
            // looks row is destroyed.
            foreach (CustomizationItem item in looksItems.Where(item => !item.gameObject.name.Equals("CustomizationBoxerName")))
            {
                Destroy(item.gameObject);
            }
            looksItems.Clear();
            foreach (CustomizationItem item in attireItems)
            {
                Destroy(item.gameObject);
            }
            attireItems.Clear();
            // Resetting both flags lets the next OnActivated rebuild the rows and apply
            // ChangeTab(true).
            _isLooksTab = false;
            hasInstantiatedItems = false;
        }

        /// <summary>
        /// Slider 0 means top, while ScrollRect uses 1 for top, so a value of 0.25 scrolls to 0.75.
        /// </summary>
        void OnMoveSlider(float value)
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(scrollRect.content);
            scrollRect.verticalNormalizedPosition = 1f - value;
        }
        #region button-callbacks
        public override void HighlightSelectable()
        {
            
        }

        public override void Submit()
        {
            // Nothing is saved here; the portrait is committed only if the prompt is confirmed.
            App.AlertManager.ShowPrompt("Customization", "Ready?", "Confirm", "Decline", OnConfirmCustomizationChanges);
        }

        void OnConfirmCustomizationChanges()
        {
            Controller.UpdateBoxerCustomization(boxerPortrait.GetUpdatedPortrait());
            Controller.OnChangeBoxer(0);
            Debug.Log($"Hired Boxers Count: {GameData.GetOwnedBoxers().Count}");
            // Marks this tutorial done once at least one boxer is already owned before this hire.
            if (GameData.GetOwnedBoxers().Count>0 && !GameData.GetTutorialCompleted("Another Recruitment Finished"))
            {
                GameData.SetTutorialCompleted("Another Recruitment Finished");
            }
            Controller.OnBoxerHireConfirm();
            AchievementsManager.GetAchievement("Strict Standards").SetProgressIfHigher(1);
        }

        public override void LeftShoulderButton()
        {
            OnSelectLooks();
        }

        public override void RightShoulderButton()
        {
            OnSelectAttire();
        }

        /// <summary>
        /// Toggling the view is allowed only for parts shown in both views; the rename row has no
        /// view to switch.
        /// </summary>
        public override void EastButton()
        {
            if (itemsList[selectedItem].gameObject.name.Equals("CustomizationBoxerName"))
            {
                return;
            }

            if (itemsList[selectedItem].CustomPart.BoxerView != BoxerView.Both)
            {
                return;
            }

            isPortraitView = !isPortraitView;
            boxerPortrait.gameObject.SetActive(isPortraitView);
            boxerOverworld.gameObject.SetActive(!isPortraitView);
            renameBoxer.GetComponent<CustomizationBoxerName>().SetBoxer(Controller.CurrentBoxer);

            UpdateSliderPosition();
        }
        /// <summary>
        /// The rename row opens text entry; other rows open a palette only if recolorable, chosen
        /// by the boxer's sex.
        /// </summary>
        public override void NorthButton()
        {
            if (itemsList[selectedItem].gameObject.name.Equals("CustomizationBoxerName"))
            {
                Controller.OpenKeyboardInput();
                return;
            }
            
            if(!itemsList[selectedItem].CustomPart.CustomVariantSO.IsRecolorable)
            return;

            if (Controller.CurrentBoxer.GetIsFemale())
            {
                Controller.OpenColorPaletteFemale(itemsList[selectedItem].CustomPart);
            }
            else
            {
                Controller.OpenColorPalette(itemsList[selectedItem].CustomPart);
            }
        }
        #endregion
        protected override void ChangeSelectionVertically(int dir)
        {
            if (dir == 0)
            {
                scrollRect.normalizedPosition = Vector2.up;
            }

            lastSelectedItem = selectedItem;
            // Clamped, not wrapped: moving up from row 0 stays on row 0, and moving down from the
            // last row stays there.
            int newIndex = Mathf.Clamp(selectedItem + dir, 0, itemsList.Count - 1);
            HighlightCustomizationItem(itemsList[newIndex], newIndex);
            UpdateSliderPosition();
        }

        /// <summary>
        /// Turns the selected row's position into a slider value that keeps it in view. Example:
        /// parent height 600, top padding 20, row 90, spacing 10 gives round(580 / 100) = 6 visible
        /// rows; with 10 active rows, 4 are hidden. With row 0 at the top and row 8 selected, 8 is
        /// past row 5, so the view moves to 8 - 6 + 1 = 3 and the slider becomes 3 / 4 = 0.75.
        /// </summary>
        void UpdateSliderPosition()
        {
            CustomizationItem customizationItem = itemsList[selectedItem];
            float itemHeight = customizationItem.GetHeight();
            float contentHeight = content.parent.GetHeight();
            GridLayoutGroup gridLayoutGroup = content.GetComponent<GridLayoutGroup>();
            float paddingTop = gridLayoutGroup.padding.top;
            float spacingY = gridLayoutGroup.spacing.y;
            int visibleCount = Mathf.RoundToInt((contentHeight - paddingTop) / (itemHeight + spacingY));
            int buttonCount = content.GetActiveChildCount();
            int invisibleCount = buttonCount - visibleCount;
            float currentPosition = Mathf.RoundToInt(content.GetRectTransform().anchoredPosition.y / (itemHeight + spacingY));
            int siblingIndex = customizationItem.GetActiveSiblingIndex();
            
            void MoveToIndex(int newIndex)
            {
                // When every row fits, the slider stays at 0. A changed value fires OnMoveSlider,
                // which does the scrolling.
                sliderBar.value = invisibleCount > 0 ? (float)(newIndex) / (float)(invisibleCount) : 0f;
            }

            // A row above the view goes to the top, a row below it goes to the bottom, and
            // otherwise the position is kept.
            if (siblingIndex < currentPosition)
            {
                MoveToIndex(siblingIndex);
                
            }
            else if (siblingIndex > (currentPosition + visibleCount - 1))
            {
                MoveToIndex(siblingIndex - visibleCount + 1);
                
            }
            else
            {
                //Set to current position
                MoveToIndex((int)currentPosition);
            }

            LayoutRebuilder.ForceRebuildLayoutImmediate(scrollRect.GetRectTransform());
        }

        /// <summary>
        /// Index must be the item's position in the showing list, since selectedItem indexes
        /// itemsList everywhere.
        /// </summary>
        void HighlightCustomizationItem(CustomizationItem item, int index)
        {
            App.InputManager.StoreSelection(item.gameObject);
            foreach (CustomizationItem customizationItem in itemsList)
            {
                customizationItem.SetPointer(false);
            }
            item.SetPointer(true);
            selectedItem = index;

            TextMeshProUGUI buttonLabel = cgRecolorButton.transform.Find("Button Label").GetComponent<TextMeshProUGUI>();
            
            // The rename row reuses the recolor button as a rename button and dims the view
            // toggle.
            if(item.gameObject.name == "CustomizationBoxerName")
            {
                buttonLabel.text = "Rename".RealtimeTextLocalization();
                cgChangeViewButton.alpha = 0.5f;
                cgRecolorButton.alpha = 1f;
            }else
            {
                buttonLabel.text = "Recolor".RealtimeTextLocalization();
                cgRecolorButton.alpha = item.CustomPart.CustomVariantSO.IsRecolorable ? 1f: 0.5f;
            }

             CheckBoxerView();
             CheckDisableCoat(item);
        }

        protected override void ChangeSelectionHorizontally(int dir)
        {
            if (itemsList[selectedItem].name.Equals("CustomizationBoxerName"))
            {
                return;
            }
            itemsList[selectedItem].OnChangeItem(dir);
            CheckDisableCoat(itemsList[selectedItem]);
        }
        
        /// <summary>
        /// Dims the view toggle for single-view parts and forces their view; parts shown in both
        /// views keep the current view.
        /// </summary>
        void CheckBoxerView()
        {
            if(itemsList[selectedItem].CustomPart == null)
            {
                return;
            }

            cgChangeViewButton.alpha = itemsList[selectedItem].CustomPart.BoxerView == BoxerView.Both ? 1f : 0.5f;
            
            if(itemsList[selectedItem].CustomPart.BoxerView != BoxerView.Both)
            {
                isPortraitView = itemsList[selectedItem].CustomPart.BoxerView == BoxerView.Portrait;
                boxerPortrait.gameObject.SetActive(isPortraitView);
                boxerOverworld.gameObject.SetActive(!isPortraitView);
                UpdateSliderPosition();
            }
        }

        /// <summary>
        /// Hides the coat while the part's name exactly matches one of these names, and shows it
        /// for any other part; rows without a part leave it unchanged.
        /// </summary>
        void CheckDisableCoat(CustomizationItem currentItem)
        {
            if(currentItem.CustomPart == null)
            {
                return;
            }
            string[] itemNames = {
                "Hair",
                "Arm Tattoo",
                "Right Arm Scar",
                "Left Arm Scar",
                "Torso Tattoo",
                "Torso Scar",
                "Arms Bandage"
            };
            boxerPortrait.CoatVisibility(!itemNames.Any(itemName => currentItem.CustomPart.BodyPartName.Equals(itemName)));
        }

        /// <summary>
        /// Saves the outgoing selection; the saved one is restored only if the tab actually
        /// changes. The scroll handle appears only with 7 or more rows.
        /// </summary>
        public void OnSelectLooks()
        {
            lastSelectedAttire = selectedItem;

            if (ChangeTab(true))
            {
                selectedItem = lastSelectedLooks;
                sliderHandle.SetActive(looksItems.Count >= 7);
                ChangeSelectionVertically(0);
            }
        }

        public void OnSelectAttire()
        {
            lastSelectedLooks = selectedItem;
            
            if (ChangeTab(false))
            {
                selectedItem = lastSelectedAttire;
                sliderHandle.SetActive(attireItems.Count >= 7);
                ChangeSelectionVertically(0);
            }
        }

        /// <summary>
        /// Returns false when the requested tab is already showing, so callers skip restoring the
        /// selection.
        /// </summary>
        bool ChangeTab(bool enableLooks)
        {
            if (_isLooksTab == enableLooks)
                return false;

            _isLooksTab = enableLooks;
            looksActive.SetActive(_isLooksTab);
            looksInactive.SetActive(!_isLooksTab);
            attireActive.SetActive(!_isLooksTab);
            attireInactive.SetActive(_isLooksTab);
            
            foreach (CustomizationItem looksItem in looksItems)
            {
                looksItem.gameObject.SetActive(_isLooksTab);
            }

            foreach (CustomizationItem attireItem in attireItems)
            {
                attireItem.gameObject.SetActive(!_isLooksTab);
            }

            itemsList = _isLooksTab
                ? looksItems
                : attireItems;

            return true;
        }
    }
}
