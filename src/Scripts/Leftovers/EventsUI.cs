/*
 * Keeps one persistent UI object that shows a running log of events, newest first, and the name
 * and SKU of the latest event.
 */
using UnityEngine;
using MuxyGameLink;
using TMPro;

public class EventsUI : MonoBehaviour
{
    public static EventsUI instance { get; private set; }

    [SerializeField] private TMP_Text txtEventsLogList;
    [SerializeField] private TMP_Text txtEventName;
    [SerializeField] private TMP_Text txtEventMuxySKU;

    /// <summary>
    /// The first instance survives scene loads; any later copy destroys its whole GameObject.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
        {     
            instance = this;
            DontDestroyOnLoad(gameObject);
            Debug.Log("Initialized Events UI");
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void UpdateEventsLog(string eventName, string type = "NA")
    {
        if(eventName != "")
        {
            // Inserting at index 0 puts each entry above older ones; for example, Rain with the
            // default type adds "Rain | NA". An empty name changes nothing.
            txtEventsLogList.SetText(txtEventsLogList.text.Insert(0, eventName + " | " + type + "\r\n"));
        }

    }

    public void UpdateEventDetails(string eventName, string muxySKU, string type = "NA")
    {
        if (eventName != "")
        {
            txtEventName.SetText(eventName + " | " + type);
            txtEventMuxySKU.SetText(muxySKU + " | " + type);
        }
    }

}
