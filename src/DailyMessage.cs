/*
 * Holds the text, button labels and callbacks of one message. The first constructor builds a plain
 * or multiple-choice message that answers through onConfirm, and the second builds a payment
 * message that carries a cost and answers with a bool through onResult.
 */
using System;

namespace wcbm
{
    public class DailyMessage
    {
        public string title;
        public string message;

        public bool isMultipleChoice;
        public bool isPayment;
        public string confirmText;
        public string declineText;
        public int cost;

        public Action onConfirm;
        public Action<bool> onResult;
        public Staff tempStaff;

        /// <summary>
        /// isPayment stays false and cost stays zero here, and both button texts default to empty
        /// strings.
        /// </summary>
        public DailyMessage(string title, string message, bool isMultipleChoice, string confirmText = "", string declineText = "", Action onConfirm = null)
        {
            this.title = title;
            this.message = message;
            this.isMultipleChoice = isMultipleChoice;
            this.confirmText = confirmText;
            this.declineText = declineText;
            this.onConfirm = onConfirm;
        }

        /// <summary>
        /// Sets isPayment, which the other constructor leaves false, and leaves onConfirm null, so
        /// payment messages answer only through onResult.
        /// </summary>
        public DailyMessage(int cost, string title, string message, string confirmText = "", string declineText = "", Action<bool> onResult = null)
        {
            this.title = title;
            this.message = message;
            this.confirmText = confirmText;
            this.declineText = declineText;
            this.isPayment = true;
            this.cost = cost;
            this.onResult = onResult;
        }
    }
}
