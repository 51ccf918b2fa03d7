/*
 * An asset holding one manager's display name, description and sprite.
 */
using UnityEngine;

namespace wcbm
{
	[CreateAssetMenu(fileName = "Manager", menuName = "ScriptableObjects/Manager")]
	public class ManagerSO : ScriptableObject
	{
		public string managerName;
		public string managerDescription;
		public Sprite managerSprite;
	}
}
