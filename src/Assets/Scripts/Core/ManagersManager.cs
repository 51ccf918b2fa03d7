/*
 * Holds the inspector-assigned manager assets and a fixed monthly staff cost.
 */
using UnityEngine;

namespace wcbm
{
	public class ManagersManager : MonoBehaviour
	{
		[SerializeField] private ManagerSO[] managers;
		public ManagerSO[] ManagerSO { get { return managers; } }

		public const int STAFF_MONTHLY_COST = 3000;
	}
}
