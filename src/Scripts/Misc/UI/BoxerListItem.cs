/*
 * Row in a boxer list that shows a boxer's name on a background chosen by the list type. It can
 * show an active-training marker by raising its canvas group's alpha. Scroll events over the row
 * go to a SummaryReportUI, if one existed in the scene when the row woke.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace wcbm
{
    public class BoxerListItem : MonoBehaviour, IScrollHandler
    {
        [SerializeField]
        private Image bgImage = default;
        [SerializeField]
        private TMP_Text boxerName = default;
        [SerializeField]
        private CanvasGroup activeTrainingCG = default;
        [SerializeField]
        private Image activeTrainingImage = default;

        //Background sprites
        [SerializeField]
        private Sprite bgSkillTraining = default;
        [SerializeField]
        private Sprite bgTreatment = default;
        [SerializeField]
        private Sprite bgTherapy = default;
        [SerializeField]
        private Sprite bgBoxerInfo = default;

        private Animator mAnimator;
        private SummaryReportUI summaryReport;

        void Awake()
        {
            mAnimator = GetComponent<Animator>();
            // Looked up once in Awake. If no SummaryReportUI exists at that moment it stays null,
            // and scrolling over the row does nothing.
            this.summaryReport = FindObjectOfType<SummaryReportUI>();
        }

        public void Setup(string boxerName, BoxerListType listType)
        {
            this.boxerName.text = boxerName;

            // Any list type without a case leaves the background sprite unchanged.
            switch (listType)
            {
                case BoxerListType.Skill:
                    this.bgImage.sprite = bgSkillTraining;
                    break;
                case BoxerListType.Treatment:
                    this.bgImage.sprite = bgTreatment;
                    break;
                case BoxerListType.Therapy:
                    this.bgImage.sprite = bgTherapy;
                    break;
                case BoxerListType.BoxerInfo:
                    this.bgImage.sprite = bgBoxerInfo;
                    break;
                default:
                    break;
            }
        }

        public void TrainingActive()
        {
            // Only sets the alpha to fully visible. Nothing in this class hides the marker again.
            activeTrainingCG.alpha = 1;
        }

        /// <summary>
        /// Forwarding here keeps the summary report scrolling while the pointer is over a row,
        /// which would otherwise receive the scroll event.
        /// </summary>
        public void OnScroll(PointerEventData eventData)
        {
            if (this.summaryReport != null)
            {
                this.summaryReport.OnScroll(eventData);
            }
        }
    }
}
