/*
 * Builds a scrollable list of record panels each time the layout is enabled and tears it down
 * again when it is disabled. OnEnable creates one panel per record from RecordManager, wires
 * pointer-enter to Select and button clicks to the inherited Submit, and stores the first panel as
 * the input selection. Select and vertical navigation share curIndex, which must stay a valid
 * index into records. The slider scrolls the view directly through OnMoveSlider.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace wcbm
{
    public class RecordSelectionLayout : LayoutController
    {
        [SerializeField] private RecordItemPanel recordItemPrefab;
        [SerializeField] private Slider sliderBar;
        [SerializeField] private GameObject sliderHandle;
        [SerializeField] private ScrollRect scrollRect;
        [SerializeField] private Transform content;
        [SerializeField] private GameObject recordsStatsButton;
        
        /// <summary>
        /// Index into records of the panel last stored as the input selection; Select measures its
        /// step from here.
        /// </summary>
        public int curIndex = 0;
        private bool isViewOnly = false;

        public List<RecordItemPanel> records = new List<RecordItemPanel>();

        /// <summary>
        /// Read-only access to the inherited controller field.
        /// </summary>
        public SceneController Controller { get { return controller; } }

        public void CustomSetup(bool isViewOnly)
        {
            this.isViewOnly = isViewOnly;
        }

        protected override void Start()
        {
            base.Start();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            sliderBar.onValueChanged.AddListener(OnMoveSlider);
            // When this returns false, every panel is marked read as soon as it has been set up
            // below.
            var isFirstTimesRead = GameData.OfficeRecordStar();

            foreach (var record in RecordManager.GetRecords())
            {
                var item = Instantiate(recordItemPrefab, content);
                if (item.TryGetComponent(out EventTrigger eventTrigger))
                {
                    // The listener is only added if the prefab's EventTrigger already has a
                    // PointerEnter entry; otherwise FirstOrDefault yields null and the
                    // null-conditional skips the call.
                    eventTrigger.triggers.FirstOrDefault(entry => entry.eventID == EventTriggerType.PointerEnter)?.callback.AddListener(_ => Select(item));
                }
                if (item.TryGetComponent(out CustomButton btn))
                {
                    btn.onClick.AddListener(Submit);
                }
                item.Setup(record);
                if (!isFirstTimesRead)
                {
                    item.OnRead();
                }
                records.Add(item);
            }

            // While the tutorial is pending, the first panel is stored as the selection before the
            // tutorial opens; the block below stores it again either way and resets curIndex.
            if (!GameData.GetTutorialCompleted(TutorialType.Records.ToString()))
            {
                if (records.Count > 0) App.InputManager.StoreSelection(records[0].GetSelectableObj());
                App.TutorialManager.ShowTutorial(TutorialType.Records);
            }
            
            if (records.Count > 0)
            {
                App.InputManager.StoreSelection(records[0].GetSelectableObj());
                curIndex = 0;
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            sliderBar.onValueChanged.RemoveListener(OnMoveSlider);
            // Every panel is marked read before it is destroyed and the list is cleared, so the
            // next OnEnable rebuilds all panels from RecordManager.
            foreach (var record in records)
            {
                record.OnRead();
                Destroy(record.gameObject);
            }
            records.Clear();
            Debug.Log("OnDisable of RecordSelectionLayout");
        }

        protected void Select(RecordItemPanel item)
        {
            // Relies on the item's sibling index under content matching its index in records,
            // since both follow instantiation order. Example: with curIndex 2, entering the item
            // at sibling 5 gives dir 3 and lands on index 5.
            var dir = item.transform.GetSiblingIndex() - curIndex;
            ChangeSelectionVertically(dir);
        }

        public void OnMoveSlider(float value)
        {
            // Slider value 0 maps to the top of the scroll view and 1 to the bottom, and the
            // horizontal position is always set to 0; for example, 0.25 gives (0, 0.75).
            scrollRect.normalizedPosition = (1 - value) * Vector2.up;
        }

        protected override void ChangeSelectionVertically(int dir)
        {
            // Clamping stops navigation at either end of the list: with 4 records, curIndex 3 and
            // dir 1 stays at 3.
            var choice = Mathf.Clamp(curIndex +dir, 0, records.Count - 1);
            App.InputManager.StoreSelection(records[choice].GetSelectableObj());
            curIndex = choice;
        }

        public override void HighlightSelectable()
        {
        }
    }

}
