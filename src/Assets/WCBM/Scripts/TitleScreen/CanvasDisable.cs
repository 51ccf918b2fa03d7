using UnityEngine;

namespace wcbm
{
	/// <summary>
	/// Turns off a canvas (the title's splash screen) once it has been closed.
	/// </summary>
	public class CanvasDisable : MonoBehaviour
	{
		[SerializeField] private Canvas canvas;

		public void CanvasClose()
		{
			canvas.enabled = false;
		}
	}
}
