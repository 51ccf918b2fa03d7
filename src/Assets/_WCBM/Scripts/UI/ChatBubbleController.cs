/*
 * Sends each chat message to the first bubble point that is not already showing one, and drops the
 * message if every point is busy.
 */
using UnityEngine;
using UnityEngine.InputSystem;

namespace wcbm
{
    public class ChatBubbleController : MonoBehaviour
    {
        private string[] usernames = { "Test1", "Test2", "Test3", "Test4" };
        private string text = "Lorem ipsum dolor sit amet, consectetur adipiscing elit. Fusce facilisis risus eget orci commodo, eu.";
        [SerializeField] private ChatBubblePoint[] chatBubblePoints;

        private void Update()
        {
            // for temporary testing
            if (Keyboard.current != null && Keyboard.current.spaceKey.wasPressedThisFrame)
            {
                // Random.Range with integers excludes the upper bound, so it picks an index from 0
                // to 3 among the four names.
                CallChatBubble(usernames[Random.Range(0, 4)], text, 2.5f);
            }
        }

        public void CallChatBubble(string username, string text, float displayTime)
        {
            // Points are tried in inspector order, so earlier points fill first.
            foreach (var chatBubblePoint in chatBubblePoints)
            {
                if (!chatBubblePoint.IsDisplayed)
                {
                    chatBubblePoint.Setup(username, text, displayTime);
                    return;
                }
            }
        }
    }
}
