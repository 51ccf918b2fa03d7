using UnityEngine;

namespace wcbm
{
	/// <summary>
	/// A manager the player can pick at the start of a career: name, portrait and description.
	/// </summary>
	[CreateAssetMenu(fileName = "Manager", menuName = "ScriptableObjects/Manager")]
	public class ManagerSO : ScriptableObject
	{
		public string managerName;
		public string managerDescription;
		public Sprite managerSprite;
	}
}
