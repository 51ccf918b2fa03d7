using NoxLibrary;
using UnityEngine;

namespace wcbm
{
	[CreateAssetMenu(fileName = "Lounge Therapy", menuName = "ScriptableObjects/LoungeTherapy")]
	public class LoungeTherapySO : ScriptableObject
	{
		public string therapyName;
		public BoxerTier unlockTier;
		public int stressReduce;
		public int cost;

		/// <summary>
		/// The price to pay: therapist Samuel Davis, who reduces stress less, charges less for it
		/// (a half when paid double, else three quarters).
		/// </summary>
		public int GetCost()
		{
			var therapist = GameData.GetTherapist();
			var costMultiplier = 1.0f;

			if (therapist?.name == "Samuel Davis")
			{
				costMultiplier = therapist.paidDouble ? 0.50f : 0.75f;
			}

			// Example: cost 100 gives 50 when paid double, 75 otherwise, and 100 with any other
			// therapist or none; cost 45 at 0.75 is 33.75, rounded to 34.
			return Mathn.RoundToInt(costMultiplier * cost);
		}
	}
}
