/*
 * Exposes the staff assets and prices monthly staff cost by highest boxer tier: tiers 0 to 4 give
 * 350 to 2750, and any other value gives 3600.
 */
using UnityEngine;

namespace wcbm
{
	public class StaffsManager : MonoBehaviour
	{
		
		[SerializeField] private StaffSO[] staffs;
		public StaffSO[] StaffSO { get { return staffs; } }

		public static int StaffMonthlyCost(int highBoxerTier) {
			switch (highBoxerTier + 1) {
				case 1: return 350;
				case 2: return 750;
				case 3: return 1350;
				case 4: return 2000;
				case 5: return 2750;
				default: return 3600;
			}
		}

	}
}
