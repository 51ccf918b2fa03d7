using UnityEngine;

namespace wcbm
{
	/// <summary>
	/// Every story mode scenario, in the order of the scenario selection.
	/// </summary>
	[CreateAssetMenu(fileName = "Scenarios", menuName = "ScriptableObjects/Scenarios")]
	public class ScenariosSO : ScriptableObject
	{
		public Scenario[] scenarios;
	}
}
