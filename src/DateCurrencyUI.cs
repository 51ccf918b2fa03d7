/*
 * Shows the in-game date, the location and the cash in the header, and animates cash that was just
 * gained. AnimateGain sets a shared target amount and restarts a shared timer. Each frame, Update
 * samples the curve at the elapsed time and multiplies it by the target, which gives the amount
 * still shown as gained. The cash label shows stored cash minus that amount, so the gain appears
 * to flow from the gained label into the total. While enabled, the component is registered with
 * the game manager as the current date display.
 */
using NoxLibrary;
using System.Globalization;
using TMPro;
using UnityEngine;

namespace wcbm
{
    public class DateCurrencyUI : MonoBehaviour
    {
        public static float RecentlyGainedCash { get; protected set; }

        [SerializeField] private TMP_Text monthYearText;
        [SerializeField] private TMP_Text weekDayText;

        [SerializeField] private TMP_Text cashText;
        [SerializeField] private TMP_Text cashGainedText;

        [SerializeField] private TMP_Text location;
        [SerializeField] private AnimationCurve cashAnimCurve;

        /// <summary>
        /// These fields are static, so all instances share one animation state.
        /// </summary>
        static int visibleGainedCash;
        static float elapsedTime;

        public static void AnimateGain(int amount)
        {
            // Adding the amount still on screen folds an unfinished animation into the new one.
            // For example, 30 still showing plus a gain of 50 restarts the timer with a target of
            // 80.
            RecentlyGainedCash = visibleGainedCash + amount;
            elapsedTime = 0f;
        }

        public void SetLocation(string loc)
        {
            location.text = LocalizationManager.RealtimeTextLocalization(loc);
        }

        private void Start()
        {
            if (App.GameManager == null) return;

            Destroy(monthYearText.GetComponent<TextLocalization>());
            Destroy(weekDayText.GetComponent<TextLocalization>());

            UpdateDate();
        }


        private void OnEnable()
        {
            if (App.GameManager)
            {
                App.GameManager.CurrentDateCurrency = this;
            }
        }


        private void OnDisable()
        {
            if (App.GameManager)
            {
                App.GameManager.CurrentDateCurrency = null;
            }
        }

        public void UpdateDate()
        {
            LocalDate date = GameData.GetCurrentDate();
            if (date == null) return;

            string month = date.ToDateTime().ToString("MMM", CultureInfo.GetCultureInfo(LocalizationManager.GetCultureInfo()));
            month = LocalizationManager.RealtimeTextLocalization(month);

            monthYearText.text = (month + " " + LocalizationManager.RealtimeTextLocalization("Year") + " " + date.Year).ToUpper();
            weekDayText.text = LocalizationManager.RealtimeTextLocalization("WEEK") + string.Format(" {0}, ", date.Week) + LocalizationManager.RealtimeTextLocalization("DAY") + string.Format(" {0}", date.DayOfWeek);

            UpdateCashText();
        }

        void Update()
        {
            // The timer keeps running after the curve ends, so the shown gain settles on whatever
            // the curve's last value gives.
            visibleGainedCash = Mathn.RoundToInt(cashAnimCurve.Evaluate(elapsedTime += Time.deltaTime) * RecentlyGainedCash);
            UpdateCashText();
        }

        void UpdateCashText()
        {
            int visible = visibleGainedCash;

            // With 500 stored cash and 80 still shown as gained, the total reads $420 and the gain
            // label reads $80. When the visible amount is 0, the gain label is blank.
            cashText.text = string.Format("${0}", GameData.GetCash() - visible);
            cashGainedText.text = visible == 0 ? "" : string.Format("${0}", visible);
        }
    }
}
