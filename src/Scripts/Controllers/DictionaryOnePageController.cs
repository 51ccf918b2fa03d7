/*
 * Runs a knowledge dictionary panel. On activation it spawns one list item per knowledge asset
 * into one of three category containers and shows the first category. Arrow keys then move within
 * a category or switch between categories. Selecting an item, by key or by pointer hover, stores
 * it as the input selection and fills the title, description and either a static graphic or an
 * animation from the matching KnowledgeSO. ClosePrompt unsubscribes input, destroys every spawned
 * item, clears the lists and re-enables the title buttons. Activation and closing must alternate,
 * because activation adds a handler and appends items each time.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using UnityEngine.InputSystem;
using System;
using TMPro;
using UnityEngine.EventSystems;

namespace wcbm
{
    public class DictionaryOnePageController : LayoutController
    {
        [SerializeField] private TextMeshProUGUI categoryTitle;
        [SerializeField] private TextMeshProUGUI itemTitle;
        [SerializeField] private TextMeshProUGUI description;
        [SerializeField] private KnowledgeLayoutItem itemKnowledge;
        /// <summary>
        /// ActivateDctionary fills these by position: 0 for gloves, 1 for gear and 2 for
        /// techniques. ChangeCategory instead picks the list by each object's name.
        /// </summary>
        [SerializeField] private GameObject[] categories;
        [SerializeField] private Image graphic;
        [SerializeField] private Animator boxerAnim;
        [SerializeField] private List<KnowledgeSO> knowledges;
        [SerializeField] private Animator canvasAnim;
        [SerializeField] private CustomButton[] titleButtons;
        [SerializeField] private CustomButton[] menuButtons;

        private int categoryIndex;
        /// <summary>
        /// The position of the selected item within actualList. It is reset to 0 on every category
        /// switch and on close.
        /// </summary>
        public int curIndex;
        public bool isMouseDown;

        public List<KnowledgeLayoutItem> glovesList = new List<KnowledgeLayoutItem>();
        public List<KnowledgeLayoutItem> gearList = new List<KnowledgeLayoutItem>();
        public List<KnowledgeLayoutItem> techniquesList = new List<KnowledgeLayoutItem>();

        /// <summary>
        /// Refers to one of the three category lists rather than holding a copy.
        /// </summary>
        public List<KnowledgeLayoutItem> actualList = new List<KnowledgeLayoutItem>();

        public SceneController Controller { get => controller; }

        protected override void Start()
        {
            base.Start();

            foreach (CustomButton button in titleButtons)
            {
                // The title buttons stay disabled until ClosePrompt re-enables them.
                button.interactable = false;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
        }

        public void ActivateDctionary()
        {
            if (App.InputManager != null)
            {
                App.InputManager.OnInput += InputHandler;
            }
            

            foreach (var element in knowledges)
            {
                var item = new KnowledgeLayoutItem();
                if (element.category == KnowledgeCategory.Gloves)
                {
                    item = Instantiate(itemKnowledge, categories[0].transform);
                    glovesList.Add(item);
                }
                else if (element.category == KnowledgeCategory.Gear)
                {
                    item = Instantiate(itemKnowledge, categories[1].transform);
                    gearList.Add(item);
                }
                else if (element.category == KnowledgeCategory.Techniques)
                {
                    item = Instantiate(itemKnowledge, categories[2].transform);
                    techniquesList.Add(item);
                }

                if(item.TryGetComponent<EventTrigger>(out EventTrigger trigger))
                {
                    // Hovering an item selects it, but only if its EventTrigger already has a
                    // PointerEnter entry; none is added when that entry is absent.
                    trigger.triggers
                        .FirstOrDefault(entry => entry.eventID == EventTriggerType.PointerEnter)
                        ?.callback.AddListener(_ => Select(item));
                }

                item.Setup(element);
            }

            categoryIndex = 0;
            graphic.gameObject.SetActive(false);
            boxerAnim.gameObject.SetActive(false);
            foreach (GameObject category in categories)
            {
                category.SetActive(false);
            }

            categories[categoryIndex].SetActive(true);
            categoryTitle.text = categories[categoryIndex].name.RealtimeTextLocalization();
            // "BagGloves" must equal some knowledge's item.ToString(), because UpdateDictionary
            // matches on that string.
            UpdateDictionary("BagGloves");
            actualList = glovesList;
            // Requires at least one gloves item, since the first element is read directly.
            App.InputManager.StoreSelection(actualList[0].gameObject);
        }

        public void ClosePrompt()
        {
            if (App.InputManager != null)
            {
                App.InputManager.OnInput -= InputHandler;
            }
            foreach (KnowledgeLayoutItem item in actualList)
            {
                Destroy(item.gameObject);
            }
            foreach (KnowledgeLayoutItem item in gearList)
            {
                Destroy(item.gameObject);
            }
            foreach (KnowledgeLayoutItem item in glovesList)
            {
                Destroy(item.gameObject);
            }
            foreach (KnowledgeLayoutItem item in techniquesList)
            {
                Destroy(item.gameObject);
            }

            glovesList.Clear();
            actualList.Clear();
            gearList.Clear();
            techniquesList.Clear();
            curIndex = 0;
            foreach (CustomButton button in titleButtons)
            {
                button.interactable = true;
            }

            App.AudioManager.PlaySfx("UI-enter confirm");
            // Returns input focus to the selection the input manager held before the panel opened.
            App.InputManager.ReselectLastInput();
            canvasAnim.SetTrigger("Close");
        }

        public void ActivateMenuButtons()
        {
            foreach (CustomButton button in menuButtons)
            {
                button.interactable = true;
            }
        }

        public void DectivateMenuButtons()
        {
            foreach (CustomButton button in menuButtons)
            {
                button.interactable = false;
            }
        }

        /// <summary>
        /// Up and Down move within the current category, Left and Right switch categories with
        /// wrap-around, and Escape closes the panel.
        /// </summary>
        private void InputHandler(Key key)
        {
            switch (key)
            {
                case Key.UpArrow:
                    ChangeSelectionVertically(-1);
                    break;
                case Key.DownArrow:
                    ChangeSelectionVertically(1);
                    break;
                case Key.LeftArrow:
                    ChangeCategory(-1);
                    break;
                case Key.RightArrow:
                    ChangeCategory(1);
                    break;
                case Key.Escape:
                    ClosePrompt();
                    break;
            }
        }

        protected void Select(KnowledgeLayoutItem item)
        {
            // Turns a hovered item into a relative step. If curIndex is 1 and the hovered sibling
            // index is 4, the step is 3, which lands on index 4. This relies on sibling order in
            // the container matching list order.
            ChangeSelectionVertically(item.GetSiblingIndex() - curIndex);
        }

        protected override void ChangeSelectionVertically(int dir)
        {
            // Movement is clamped, not wrapped. Pressing Up at index 0 stays at 0, and the
            // equality check then skips the selection update.
            int newIndex = Mathf.Clamp(curIndex + dir, 0 , actualList.Count - 1);
            if (newIndex != curIndex)
            {
                curIndex = newIndex;
                App.InputManager.StoreSelection(actualList[curIndex].gameObject);
                UpdateDictionary(actualList[curIndex].item.ToString());
            }
        }

        public void UpdateDictionary(string item)
        {
            // The match is on the item's string form. If no knowledge matches, selectedItem is
            // null and the lines below cannot read it.
            KnowledgeSO selectedItem = knowledges.FirstOrDefault(k => k.item.ToString() == item);
            itemTitle.text = selectedItem.categoryName.RealtimeTextLocalization();
            description.text = selectedItem.description.RealtimeTextLocalization();
            // Exactly one of the static graphic and the animated boxer is shown, chosen by
            // isAnimated.
            graphic.gameObject.SetActive(!selectedItem.isAnimated);
            boxerAnim.gameObject.SetActive(selectedItem.isAnimated);
            // When the asset has no graphic, the previously shown sprite is left in place.
            if (selectedItem.graphic != null)
            {
                graphic.sprite = selectedItem.graphic;
            }
            if(selectedItem.animation != KnowledgeAnimation.None)
            {
                // The enum value's name is used as the Animator trigger name, so the animator's
                // triggers must be named identically.
                boxerAnim.SetTrigger(selectedItem.animation.ToString());
            }
        }

        public void ChangeCategory(int categoryValue)
        {
            App.AudioManager.PlaySfx("window pop up");
            categories[categoryIndex].SetActive(false);
            // With 3 categories, stepping +1 from 2 gives 3, which wraps to 0; stepping -1 from 0
            // gives -1, which wraps to 2.
            categoryIndex += categoryValue;

            // Wraps categoryIndex around from last to first and vice versa
            if (categoryIndex > categories.Length - 1)
            {
                categoryIndex = 0;
            }
            else if (categoryIndex < 0)
            {
                categoryIndex = categories.Length - 1;
            }

            categories[categoryIndex].SetActive(true);
            categoryTitle.text = categories[categoryIndex].name.RealtimeTextLocalization();

            // The list is chosen by a substring of the category object's name; if no name matches,
            // actualList keeps the previous list.
            if (categories[categoryIndex].gameObject.name.Contains("Gloves"))
            {
                actualList = glovesList;
            }
            else if (categories[categoryIndex].gameObject.name.Contains("Gear"))
            {
                actualList = gearList;
            }
            // This is a separate if, not an else-if, so a name containing both "Gear" and
            // "Techniques" ends up on the techniques list.
            if (categories[categoryIndex].gameObject.name.Contains("Techniques"))
            {
                actualList = techniquesList;
            }

            // Each category switch moves the selection back to that category's first item.
            curIndex = 0;
            App.InputManager.StoreSelection(actualList[curIndex].gameObject);
            UpdateDictionary(actualList[curIndex].item.ToString());
        }
    }
}
