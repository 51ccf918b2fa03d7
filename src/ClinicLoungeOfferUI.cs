/*
 * A clickable offer in the clinic or lounge menu. A click passes its configured offer id to
 * whichever treatment or therapy layout is in the scene. It then switches off the highlight object
 * on the offers it found and turns its own highlight back on, so that only the clicked offer looks
 * selected. Setup fills in the cost and effect labels.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace wcbm
{
    public class ClinicLoungeOfferUI : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField] private GameObject active;
        [SerializeField] private TMP_Text costText;
        [SerializeField] private TMP_Text effectText;

        [Header("SELECTION RELATED")]
        [SerializeField] private int offerId;

        private TreatmentLayout treatmentLayout;
        private TherapyLayout therapyLayout;

        /// <summary>
        /// Filled once, on the first enable, with every active ClinicLoungeOfferUI in the scene,
        /// this one included. Offers that appear or become active later are not added.
        /// </summary>
        private ClinicLoungeOfferUI[] offers;

        private void OnEnable()
        {
            treatmentLayout = FindObjectOfType<TreatmentLayout> ();
            therapyLayout = FindObjectOfType<TherapyLayout> ();
            
            if (offers == null)
            {
                offers = FindObjectsOfType<ClinicLoungeOfferUI>();
            }
        }

        public void Setup(int cost, string effect)
        {
            costText.text = string.Format("${0}", cost);
            effectText.text = LocalizationManager.RealtimeTextLocalization(effect);
        }

        public void SetEnable(bool enable)
        {
            active.SetActive(enable);
        }


        public void OnPointerClick(PointerEventData eventData)
        {
            if (treatmentLayout != null)
            {
                treatmentLayout.SetSelectedTreamentIndex(offerId);
            }

            if (therapyLayout != null)
            {
                therapyLayout.SetSelectedTreamentIndex(offerId);
            }

            // All highlights are cleared before this one is enabled; the reverse order would
            // switch this offer's own highlight off as well.
            RefreshSelection();
            SetEnable(true);
        }

        private void RefreshSelection()
        {
            foreach (var offer in offers)
            {
                offer.SetEnable(false);
            }
        }
    }
}
