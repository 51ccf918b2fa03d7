/*
 * Fills one row of the office boxer list from a Boxer: name, localized tier, the date of the
 * boxer's next scheduled fight, and energy and stress as text and bar fills. SetBoxer stores the
 * boxer that GetBoxer later returns, and selecting the row through the event system calls the
 * OnSelected action that the row's owner assigns.
 */
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace wcbm
{
    public class OfficeBoxerList_Boxer : MonoBehaviour, ISelectHandler
    {
        [SerializeField] private GameObject selectableObj;
        [SerializeField] protected TextMeshProUGUI tmPro_Name;
        [SerializeField] protected TextMeshProUGUI tmPro_NextFight;
        [SerializeField] protected TextMeshProUGUI tmPro_Tier;
        [SerializeField] protected TextMeshProUGUI tmPro_Energy;
        [SerializeField] protected TextMeshProUGUI tmPro_Stress;
        [SerializeField] protected Image img_energy;
        [SerializeField] protected Image img_stress;

        public Action OnSelected;
        public GameObject GetSelectableObj() => selectableObj;
        public Boxer GetBoxer { get; protected set; }

        public void SetBoxer(Boxer boxer)
        {
            GetBoxer = boxer;

            tmPro_Name.text = boxer.GetFullName();
            tmPro_Tier.text = LocalizationManager.RealtimeTextLocalization(boxer.GetBoxerRank() == BoxerTier.WorldClass ? "World Class" : boxer.GetBoxerRank().ToString());
            LocalDate today = GameData.GetCurrentDate();
            // Takes the first calendar entry, in the calendar's own order, that is dated today or
            // later, is a fight event and is scheduled for this boxer; ev is null when nothing
            // matches.
            LocalDate ev = GameData.GetCalendar().FirstOrDefault(a => a.date >= today
                                                                 && a.calendarEvent is CalendarEventType.FightEvent
                                                                 && a.fight is not null
                                                                 && a.fight.scheduledBoxerId == boxer.GetId())?.date;

            if (ev is not null) {
                tmPro_NextFight.text = ev.ToDateTime().ToString("MMM dd", CultureInfo.GetCultureInfo(LocalizationManager.GetCultureInfo())).ToUpper() + ", " + LocalizationManager.RealtimeTextLocalization("YEAR") + " " + ev.Year;
            }
            else {
                tmPro_NextFight.text = " ";
            }
            
            tmPro_Energy.text = boxer.GetEnergy().ToString();
            tmPro_Stress.text = boxer.GetStress().ToString();

            // Energy and stress are read on a 0 to 100 scale, so energy 75 gives a fill of 0.75;
            // dividing by 100f keeps the result fractional.
            img_energy.fillAmount = boxer.GetEnergy() / 100f;
            img_stress.fillAmount = boxer.GetStress() / 100f;

        }

        public void OnSelect(BaseEventData eventData) {
            // OnSelected is called with no null check, so the owner must assign it before the row
            // can be selected.
            OnSelected();
        }
    }
}
