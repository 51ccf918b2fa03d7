/*
 * An asset holding an ordered list of tutorial steps. The property returns that same list, not a
 * copy.
 */
using System.Collections.Generic;
using UnityEngine;

namespace wcbm
{
	[CreateAssetMenu(fileName = "Tutorials", menuName = "ScriptableObjects/Tutorials")]
	public class TutorialSO : ScriptableObject
	{
		[SerializeField] private List<TutorialStep> tutorialSteps = new List<TutorialStep>();

		public List<TutorialStep> TutorialSteps => tutorialSteps;
	}
}
