using UnityEngine;

namespace wcbm
{
	/// <summary>
	/// A staff member that can be hired: name, role, portrait and the texts shown on recruitment.
	/// </summary>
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
