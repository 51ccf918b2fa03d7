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


		public void ReplacePreset(Training[] val)
		{
			Training[] tempWorkout = val;

			for (int i = 0; i < tempWorkout.Length; i++)
			{
				var CurrentTraining = App.BoxersManager.StatsTrainings.FirstOrDefault(x => x.workout == tempWorkout[i].workout);
				if (CurrentTraining.IsNull())
				{
					WorkoutType currentWorkout = tempWorkout[i].workout;
					switch (currentWorkout)
					{
						case WorkoutType.FightDay:
						case WorkoutType.SkillTraining:
							workoutImages[i].sprite = controller.RestDaySprite;
							tempWorkout[i].workout = WorkoutType.RestDay;
							break;
					}
					continue;
				}

				workoutImages[i].sprite = CurrentTraining.trainingImage;

				tempWorkout[i].workout = CurrentTraining.workout;
				tempWorkout[i].majorIncrease = CurrentTraining.majorIncrease;
				tempWorkout[i].minorIncrease = CurrentTraining.minorIncrease;
				tempWorkout[i].minorDecrease = CurrentTraining.minorDecrease;
				Debug.Log($"Temp Workout: {tempWorkout[i].workout} - Major {tempWorkout[i].majorIncrease} - Minor {tempWorkout[i].minorIncrease} - Decrease {tempWorkout[i].minorDecrease}");
			}
			workouts = tempWorkout;
		}

		public Training[] GetPreset()
		{
			return workouts;
		}
	}
}
