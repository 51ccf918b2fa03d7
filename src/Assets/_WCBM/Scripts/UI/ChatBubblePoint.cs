/*
 * Manages one chat bubble drawn on the canvas at this point's screen position. Start spawns the
 * bubble and hides it. Setup fills in the name and message and starts a timed display, and
 * IsDisplayed reports whether the bubble is visible so that callers can find a free point. Start
 * must run before Setup, because Setup writes to text components that Start looks up.
 */
using System.Collections;
using System.Linq;
using TMPro;
using UnityEngine;

namespace wcbm
{
    public class ChatBubblePoint : MonoBehaviour
    {
        [SerializeField] private GameObject chatBubbleRightPrefab;
        [SerializeField] private GameObject chatBubbleLeftPrefab;
        private Transform canvas;
        private GameObject bubbleObject;
        private TextMeshProUGUI username;
        private TextMeshProUGUI text;
        private float displayTime;
        private bool isDisplayed;
        public bool IsDisplayed => isDisplayed;

        private void Start()
        {
            canvas = FindObjectOfType<Canvas>().transform;
            var screenPos = Camera.main.WorldToScreenPoint(transform.position);
            // A point with a positive world x gets the right-hand bubble; every other point,
            // including one at x = 0, gets the left-hand bubble.
            if (transform.position.x > 0)
                bubbleObject = Instantiate(chatBubbleRightPrefab, screenPos, Quaternion.identity, canvas);
            else
                bubbleObject = Instantiate(chatBubbleLeftPrefab, screenPos, Quaternion.identity, canvas);

            // Text fields are found by child object name, and a field stays null if no child
            // matches.
            username = bubbleObject.GetComponentsInChildren<TextMeshProUGUI>()
                .FirstOrDefault(o => o.gameObject.name == "UserName");
            text = bubbleObject.GetComponentsInChildren<TextMeshProUGUI>()
                .FirstOrDefault(o => o.gameObject.name == "ChatText");
            bubbleObject.SetActive(false);
        }

        public void Setup(string username, string text, float displayTime = 2.5f)
        {
            this.username.text = username;
            this.text.text = text;
            this.displayTime = displayTime;
            StartCoroutine(DisplayText());
        }

        private IEnumerator DisplayText()
        {
            // The flag is true for exactly as long as the bubble is visible.
            isDisplayed = true;
            bubbleObject.SetActive(true);
            yield return new WaitForSeconds(displayTime);
            isDisplayed = false;
            bubbleObject.SetActive(false);
        }
    }
}
