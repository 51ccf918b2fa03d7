/*
 * An asset describing a staff member: name, staff type, sprite, a description and an effect
 * description.
 */
using UnityEngine;

namespace wcbm
{
	[CreateAssetMenu(fileName = "Staff", menuName = "ScriptableObjects/Staff")]
	public class StaffSO : ScriptableObject
	{
		public string staffName;
		public StaffType staffType;
		public Sprite staffSprite;
		public string staffDescription;
		public string effectDescription;
	}
}
