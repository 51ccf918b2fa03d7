/*
 * Represents one workout tile in the stat-training selection. SetupAvailable swaps the question
 * mark for the training's icon and links the StatTrainingSecondLayout that OnPressed reports to,
 * while scroll events go to the MouseWheelDetector set through SetMouseWheel.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;

namespace wcbm
{
	public class WorkoutItem : MonoBehaviour, IScrollHandler
	{
		[SerializeField] CanvasGroup questionMarkCG = default;
		[SerializeField] Image workoutIcon = default;
		[SerializeField] StatTrainingSecondLayout statTrainingSecondLayout = default;
		StatsTrainingSO statsTrainingSO;

		MouseWheelDetector mouseWheel;

		public StatsTrainingSO StatsTraining { get { return statsTrainingSO; } }

		public bool IsAvailable { get; private set; }

		public void OnScroll(PointerEventData eventData)
		{
			// SetMouseWheel must run before the first scroll reaches this item.
			mouseWheel.OnScroll(eventData);
		}

		public void SetupAvailable(StatsTrainingSO statsTraining, StatTrainingSecondLayout controller)
		{
			IsAvailable = true;
			statsTrainingSO = statsTraining;
			workoutIcon.sprite = statsTraining.trainingImage;
			workoutIcon.gameObject.SetActive(true);
			questionMarkCG.alpha = 0;
			statTrainingSecondLayout = controller;
		}

		public void SetMouseWheel(MouseWheelDetector obj)
		{
			mouseWheel = obj;
		}

		public string GetWorkoutName()
		{
			return statsTrainingSO.trainingName;
		}

		public void OnPressed()
		{
			// A tile never linked to a layout ignores presses.
			if(statTrainingSecondLayout != null)
			{
				statTrainingSecondLayout.SetSelectedWorkout(this);
			}
		}
	}
}
