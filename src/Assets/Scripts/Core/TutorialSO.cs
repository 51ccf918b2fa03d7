using System.Collections.Generic;
using UnityEngine;

namespace wcbm
{
	/// <summary>
	/// The set of tutorial steps of a game mode; the TutorialManager shows the step matching a TutorialType.
	/// </summary>
	[CreateAssetMenu(fileName = "Tutorials", menuName = "ScriptableObjects/Tutorials")]
	public class TutorialSO : ScriptableObject
	{
		[SerializeField] private List<TutorialStep> tutorialSteps = new List<TutorialStep>();

		public List<TutorialStep> TutorialSteps => tutorialSteps;
	}
}
