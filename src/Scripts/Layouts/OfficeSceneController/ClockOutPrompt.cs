using UnityEngine;

namespace wcbm
{
	public class ClockOutPrompt : MonoBehaviour
	{
		public void FinishedOutAnim()
		{
			gameObject.SetActive(false);
		}
	}
}
