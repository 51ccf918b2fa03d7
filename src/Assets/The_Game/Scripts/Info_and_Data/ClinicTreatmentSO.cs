/*
 * Works out what a clinic treatment costs. The base cost is scaled by a discount that depends on
 * which doctor GameData reports.
 */
using NoxLibrary;
using UnityEngine;

namespace wcbm
{
    [CreateAssetMenu(fileName = "Clinic Treatment", menuName = "ScriptableObjects/ClinicTreatment", order = 1)]
    public class ClinicTreatmentSO : ScriptableObject
    {
        public string treatmentName;
        public BoxerTier unlockTier;
        public int energyRestore;
        public int cost;

        public int GetCost()
        {
            var doc = GameData.GetDoctor();
            var costMultiplier = 0.0f;

            // A null doctor fails this comparison and pays full price. With cost 200, the named
            // doctor charges 100 if paidDouble is set and 150 if not.
            if (doc?.name == "Dr. Gray")
            {
                costMultiplier = doc.paidDouble ? 0.50f : 0.75f;
            }
            else
            {
                costMultiplier = 1.0f;
            }

            return Mathn.RoundToInt(costMultiplier * cost);
        }
    }
}
