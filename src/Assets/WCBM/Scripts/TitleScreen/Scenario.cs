/*
 * Serializable data for one story scenario, set in the inspector: its id, name, texts, picture,
 * cinematic image and custom boxers.
 */
using System;
using UnityEngine;

namespace wcbm
{
	[Serializable]
	public class Scenario
	{
		public StoryScenario scenarioID;
		public string scenarioName;
		[TextArea] public string scenarioDescription;
		public Sprite scenarioSprite;
		public Sprite scenarioCinematic;
		[Tooltip("Description of the boxer unlocked by finishing the scenario.")]
		[TextArea] public string boxerDescription;
		public ScenarioCustomBoxer[] customBoxers;
	}
}
