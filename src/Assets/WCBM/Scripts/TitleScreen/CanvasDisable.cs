/*
 * Hides a canvas by disabling the component, leaving its GameObject active.
 */
using UnityEngine;

namespace wcbm
{
	public class CanvasDisable : MonoBehaviour
	{
		[SerializeField] private Canvas canvas;

		public void CanvasClose()
		{
			canvas.enabled = false;
		}
	}
}
