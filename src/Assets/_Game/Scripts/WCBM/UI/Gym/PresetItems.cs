/*
 * Fills a row of workout images from a preset of trainings and rewrites each entry with the stat
 * values of the matching stats training in App.BoxersManager. The rewritten array is what
 * GetPreset returns.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

namespace wcbm
{
	public class PresetItems : MonoBehaviour
	{
		[SerializeField] private Image[] workoutImages;
		private GymSceneController controller;

		private Training[] workouts;

		private void Awake()
		{
			controller = FindObjectOfType<GymSceneController>();
		}


		public void ReplacePreset(Training[] preset)
		{
			for (int i = 0; i < preset.Length; i++)
			{
				// Entries are matched by workout type, and workoutImages needs at least as many
				// slots as the preset has entries.
				var CurrentTraining = App.BoxersManager.StatsTrainings.FirstOrDefault(x => x.workout == preset[i].workout);
				if (CurrentTraining.IsNull())
				{
					// With no matching stats training, fight and skill days show the controller's
					// rest-day sprite and become rest days. Other unmatched workouts keep their
					// image and values.
					switch (preset[i].workout)
					{
						case WorkoutType.FightDay:
						case WorkoutType.SkillTraining:
							workoutImages[i].sprite = controller.RestDaySprite;
							preset[i].workout = WorkoutType.RestDay;
							break;
					}
					continue;
				}

				workoutImages[i].sprite = CurrentTraining.trainingImage;

				preset[i].workout = CurrentTraining.workout;
				preset[i].majorIncrease = CurrentTraining.majorIncrease;
				preset[i].minorIncrease = CurrentTraining.minorIncrease;
				preset[i].minorDecrease = CurrentTraining.minorDecrease;
				Debug.Log($"Temp Workout: {preset[i].workout} - Major {preset[i].majorIncrease} - Minor {preset[i].minorIncrease} - Decrease {preset[i].minorDecrease}");
			}
			// The array passed in is the one that is stored, so GetPreset returns it with the
			// changes above.
			workouts = preset;
		}

		public Training[] GetPreset()
		{
			return workouts;
		}
	}
}
