/*
 * Shows one boxer's name and a seven-day training schedule as sprites in a schedule list. Scroll
 * events are passed to the StatTrainingFirstLayout given in Setup, so the list scrolls while the
 * pointer is over an item.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace wcbm { 

	public class TrainingScheduleItem : MonoBehaviour, IScrollHandler
	{
		[SerializeField] GameObject selectableObj = default;
		[SerializeField] TMP_Text boxerNameText = default;
		[SerializeField] TMP_Text[] dayTexts = default;
		[SerializeField] Image[] trainingImages = default;
		public GameObject trainingItem;

		StatTrainingFirstLayout layoutController; 

		public GameObject GetSelectableObj()
		{
			return selectableObj;
		}

		public void Setup(Boxer boxer, Sprite restDaySprite, Sprite fightDaySprite, Sprite skillTrainingSprite, StatTrainingFirstLayout layout)
		{
			layoutController = layout;

			// An empty surname shows only the first name; otherwise the text reads "Surname,
			// Name".
			if (boxer.GetSurName().Equals(""))
			{
				boxerNameText.text = boxer.GetName();
			}
			else
			{
				boxerNameText.text = boxer.GetSurName() + ", " + boxer.GetName();
			}


			Training[] trainings = boxer.GetScheduledTrainings();
			//Display Boxer Scheduled Training
			for (int i = 0; i < 7; i++)
			{
				// The loop reads seven entries, so the scheduled trainings, day texts and images
				// each need at least seven.
				dayTexts[i].gameObject.SetActive(false); ;

				if (trainings[i].workout == WorkoutType.FightDay)
				{
					// A fight day stands only if the calendar holds a fight for this boxer on the
					// current date plus i days, so i = 2 looks two days ahead. Otherwise the entry
					// in the array the boxer returned becomes a rest day.
					var fight = GameData.GetCalendar().FirstOrDefault(fightEvent => fightEvent.date == GameData.GetCurrentDate() + i && fightEvent.fight.scheduledBoxerId == boxer.GetId());
					if (fight == null)
					{
						trainings[i].workout = WorkoutType.RestDay;
					}
				}
				
					var CurrentTraining = App.BoxersManager.StatsTrainings.FirstOrDefault(x => x.workout == trainings[i].workout);
					if (CurrentTraining.IsNull())
					{
						// Fight and skill days have no stats-training entry, so they use the
						// sprites passed in; any other unmatched workout shows the rest-day
						// sprite.
						switch (trainings[i].workout)
						{
							case WorkoutType.FightDay:
								trainingImages[i].sprite = fightDaySprite;
								break;
							case WorkoutType.SkillTraining:
								trainingImages[i].sprite = skillTrainingSprite;
								break;
							default:
								trainingImages[i].sprite = restDaySprite;
								break;
						}
						continue;
					}
					trainingImages[i].sprite = CurrentTraining.trainingImage;
			}
		}

		public void OnScroll(PointerEventData eventData)
		{
			layoutController.OnScroll(eventData);
		}
	}
}
