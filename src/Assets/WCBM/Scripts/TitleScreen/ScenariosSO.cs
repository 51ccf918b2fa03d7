using UnityEngine;

namespace wcbm
{
	/// <summary>
	/// Every story mode scenario, in the order that its user indexes: the selection by unlock key, the story scene by its dialogues.
	/// </summary>
	[CreateAssetMenu(fileName = "Scenarios", menuName = "ScriptableObjects/Scenarios")]
	public class ScenariosSO : ScriptableObject
	{
		public Scenario[] scenarios;
	}
}
