/*
 * An asset holding the array of story scenarios.
 */
using UnityEngine;

namespace wcbm
{
	[CreateAssetMenu(fileName = "Scenarios", menuName = "ScriptableObjects/Scenarios")]
	public class ScenariosSO : ScriptableObject
	{
		public Scenario[] scenarios;
	}
}
