/*
 * Keeps a rolling on-screen log. Each message is queued, the oldest are dropped once the count
 * passes maxLines, and the rest are joined into logText one per line.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace wcbm
{
	public class HackHandler : MonoBehaviour
	{
		[SerializeField] private TMP_Text logText;
		[SerializeField] private int maxLines = 20;

		private readonly Queue<string> lines = new Queue<string>();

		public void LogMessage(string message)
		{
			lines.Enqueue(message);
			// If maxLines is zero or less, every call empties the queue, so the log shows nothing.
			while (lines.Count > maxLines)
			{
				lines.Dequeue();
			}

			logText.text = string.Join("\n", lines);
		}
	}
}
