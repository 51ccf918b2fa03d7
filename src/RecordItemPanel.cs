/*
 * Displays one Record as a list row. Setup looks up the holder among owned boxers and then among
 * rivals, turns the background on only for an owned holder, and fills the localized description,
 * holder name and value. The animator's Unread flag mirrors the record's IsRead state, and OnRead
 * clears it and marks the record read.
 */
using UnityEngine;
using TMPro;

namespace wcbm
{
    public class RecordItemPanel : MonoBehaviour
    {
        [SerializeField] private Animator animator;
        [SerializeField] private GameObject selectableObj;
        [SerializeField] private GameObject background;
        [SerializeField] private TMP_Text description;
        [SerializeField] private TMP_Text boxer;
        [SerializeField] private TMP_Text recordValue;
        [SerializeField] private Color textColorDefault;
        [SerializeField] private Color textColorUnread;

        private bool isRead = false;
        private Record recordRef;

        public GameObject GetSelectableObj()
        {
            return selectableObj;
        }

        public void Setup(Record record)
        {
            this.recordRef = record;
            
            Boxer boxer = GameData.GetOwnedBoxerByID(recordRef.Current.id);
            if (boxer == null)
            {
                boxer = GameData.GetRivalByID(recordRef.Current.id);
            }
            else
            {
                background.SetActive(true);
            }
            
            description.text = LocalizationManager.RealtimeTextLocalization(recordRef.Description);
            // If neither lookup finds the holder, the name text is set to null instead of
            // throwing.
            this.boxer.text = boxer?.GetFullName();
            recordValue.text = recordRef.Current.value.ToString();
            animator.SetBool("Unread", !recordRef.IsRead);
        }

        public void OnRead()
        {
            Debug.Log($"[RecordItemPanel] OnRead() | {description.text}: isRead: {recordRef.IsRead}");
            if (!recordRef.IsRead)
            {
                animator.SetBool("Unread", false);
                // This branch runs only while IsRead is false, so the toggle always sets it to
                // true.
                recordRef.IsRead = !recordRef.IsRead;
            }
        }
    }
}
