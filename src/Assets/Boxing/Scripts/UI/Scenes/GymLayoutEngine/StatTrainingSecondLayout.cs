/*
 * Drives the gym screen where the player assigns a workout to each day of a boxer's seven-day
 * schedule. Init fills the day slots with sprites and energy-cost labels, spawns a four-column
 * grid of workout items with available ones first, and fills the stat bars. The layout then runs
 * in two modes switched by isChoosingWorkout: day selection, where horizontal input moves a
 * pointer across days, and workout selection, where the grid is navigated and a confirmed pick is
 * written back to the boxer's schedule and saved. A submitConsumed flag, cleared every LateUpdate,
 * stops one submit press from both opening and confirming a selection. Outside story mode, only
 * the first two days can be picked until the clocking-out tutorial is completed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.Events;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using UnityEngine.SceneManagement;


namespace wcbm
{
    /// <summary>
    /// Overrides the LayoutController input hooks (Submit, Back, directional changes, EastButton)
    /// so the same controller or keyboard actions act on days or on workouts depending on the
    /// current mode.
    /// </summary>
    public class StatTrainingSecondLayout : LayoutController
    {
		[Header("BOXER SCHEDULE RELATED")]
        [SerializeField] private TMP_Text boxerNameText;
        /// <summary>
        /// One button per schedule day; its length sets the upper clamp for dayIndex once clocked
        /// out, and Submit only enters workout selection when the focused day's button is
        /// interactable.
        /// </summary>
        [SerializeField] private Button[] daysGo;
        [SerializeField] private TMP_Text[] dayTexts;
        /// <summary>
        /// Day slot images; besides showing the assigned workout, their positions are where the
        /// schedule pointer is placed, and SubmitWorkout compares the slot sprite with the rest-day
        /// sprite.
        /// </summary>
        [SerializeField] private Image[] trainingImages;
        [SerializeField] Animator scheduleSelectionPointerAnimator;
        /// <summary>
        /// Focused schedule day, 0-based; every per-day array and the boxer's schedule are indexed
        /// by it, and OnMovePointerSchedule is the only place that changes it.
        /// </summary>
        int dayIndex;


        [Header("STATS RELATED")]
        [SerializeField] private TMP_Text trainingNameText;
        /// <summary>
        /// Filled in Init in the order strength, blocking, endurance, footwork, accuracy, speed,
        /// technique, reputation; ShowStatsChange relies on this order when mapping attribute codes
        /// to bars.
        /// </summary>
        [SerializeField] private TrainingStatItem[] statItems;

        [Header("WORKOUT RELATED")]
        [SerializeField] private WorkoutItem workoutItemPrefab;
        [SerializeField] ScrollRect scrollRect;
        [SerializeField] Transform content;
        [SerializeField] Slider sliderBar;
        [SerializeField] Animator workoutSelectionPointerAnimator;
        /// <summary>
        /// Toggled as a group by SetScheduleButtonsInteractable, which forces indices 2 to 6 off
        /// while the boxer is not clocked out.
        /// </summary>
        [SerializeField] List<CustomButton> scheduleButtons;
        /// <summary>
        /// Its ActualEnergy is compared with 0.06 in SubmitWorkout as one of the conditions that
        /// can trigger the tired-boxer alert.
        /// </summary>
        [SerializeField] StatTrainingEnergyDrain statTrainingEnergy;
        /// <summary>
        /// Parent the workout pointer starts under, cached once in OnEnable; OnDisable moves the
        /// pointer back here before destroying the workout items, since a child is destroyed along
        /// with its parent.
        /// </summary>
        Transform workoutSelectionPointerParent;
        /// <summary>
        /// Flat grid index, row * workoutMaxColumns + column, used for both workoutItems and
        /// statTrainingSOOrdered; the two lists line up because Init adds to them in the same loop.
        /// </summary>
        [SerializeField] int curWorkoutIndex = 0;
        int workoutHorizontalIndex;
        int workoutVerticalIndex;
        /// <summary>
        /// Row count computed in Init from the full training list; used as the clamp for vertical
        /// moves in the workout grid.
        /// </summary>
        int workoutMaxRows;
        /// <summary>
        /// Per-day energy labels whose text is also read back: the parsed sign decides whether a
        /// day that loses focus is coloured as a gain or a decrease.
        /// </summary>
        [SerializeField] TMP_Text[] energyCosts;
        [SerializeField] Color textColorDecrease;
        [SerializeField] Color textColorGain;
        [SerializeField] TMP_Text actualEnergyValue;

        [Header("UI RELATED")]
        [SerializeField] GameObject presetButton;

        #region Components
        /// <summary>
        /// Uses the as-cast, so it yields null if the base controller is not a GymSceneController.
        /// </summary>
        public GymSceneController Controller { get { return controller as GymSceneController; } }
        #endregion Components

        /// <summary>
        /// Spawned in Init and destroyed in OnDisable; list order matches the sibling order under
        /// content, which SelectWorkout relies on.
        /// </summary>
        private List<WorkoutItem> workoutItems = new List<WorkoutItem>();
        /// <summary>
        /// Buttons of the spawned items; non-interactable during day selection and enabled only
        /// while isChoosingWorkout is true.
        /// </summary>
        private List<CustomButton> workoutButtons = new List<CustomButton>();
        /// <summary>
        /// Grid width; every flat-index to row/column conversion divides or takes the remainder by
        /// this value.
        /// </summary>
        private int workoutMaxColumns = 4;

        /// <summary>
        /// Mode flag: false means input moves across schedule days, true means input moves inside
        /// the workout grid and submit confirms a workout.
        /// </summary>
        bool isChoosingWorkout;

        /// <summary>
        /// Set after any submit that changes mode and in OnEnable, then cleared in LateUpdate, so a
        /// single press is handled at most once per frame.
        /// </summary>
        bool submitConsumed;

        /// <summary>
        /// When false, only days 0 and 1 can be focused or clicked; set by
        /// CheckIfStatTrainingTutorialIsDone.
        /// </summary>
        bool isClockedOut;

        /// <summary>
        /// Training definitions in grid order, skill training excluded; index i describes
        /// workoutItems[i].
        /// </summary>
        private List<StatsTrainingSO> statTrainingSOOrdered = new List<StatsTrainingSO>();


        protected void LateUpdate()
		{
            // Runs after all Update calls, so the guard set by a submit lasts for the rest of that
            // frame and is lifted for the next one.
            submitConsumed = false;
		}

		protected override void Start()
        {
            base.Start();

            // Shows the stat-training tutorial the first time; while it is open, Submit, Back and
            // directional input are ignored.
            if (GameData.GetTutorialCompleted(TutorialType.StatTraining.ToString()) == false)
            {
                App.TutorialManager.ShowTutorial(TutorialType.StatTraining);
            }


            // Computes isClockedOut before any day clamp or button toggling reads it.
            CheckIfStatTrainingTutorialIsDone();

            if(!presetButton)
            {
                // Falls back to a lookup by hierarchy path when the preset button isn't assigned;
                // this throws if any of the named children is missing.
                presetButton = transform.Find("Content").Find("Prompt Buttons").Find("X").gameObject;
            }
        }

        /// <summary>
        /// Must run before the player interacts: it spawns the workout items that selection,
        /// highlighting and submit index into. Items are appended to workoutItems, so OnDisable has
        /// to clear them before Init runs again.
        /// </summary>
        public void Init(Boxer boxer)
        {
            #region UI Updates
            // A boxer with an empty surname is shown by first name only; otherwise the label reads
            // "surname, name".
            if (boxer.GetSurName().Equals(""))
            {
                boxerNameText.text = boxer.GetName(); 
            }
            else
            {
                boxerNameText.text = boxer.GetSurName() + ", " + boxer.GetName();
            }
            actualEnergyValue.text = boxer.GetEnergy() + " / 100";

            Training[] trainings = boxer.GetScheduledTrainings();
            
            CheckIfStatTrainingTutorialIsDone();
            SetScheduleButtonsInteractable(true);
            // Assumes the schedule, dayTexts, trainingImages and energyCosts each hold at least
            // seven entries.
            for (int i = 0; i < 7; i++)
            {
                dayTexts[i].gameObject.SetActive(false);
                // Looks up the definition matching the day's workout; only the default branch
                // below reads it, for its image.
                StatsTrainingSO trainingSO = App.BoxersManager.StatsTrainings.FirstOrDefault(x => x.workout == trainings[i].workout);
                energyCosts[i].text = "--";
                switch (trainings[i].workout)
                {
                    case WorkoutType.FightDay:
                        trainingImages[i].sprite = Controller.FightDaySprite;
                        energyCosts[i].text = "--";
                        energyCosts[i].color = textColorDecrease;
                        break;
                    case WorkoutType.SkillTraining:
                        trainingImages[i].sprite = Controller.SkillTrainingSprite;
                        energyCosts[i].text = string.Format("{0}", App.GameManager.ENERGY_DECREASE_PER_SKILL);
                        energyCosts[i].color = textColorDecrease;
                        break;
					case WorkoutType.RestDay:
						trainingImages[i].sprite = Controller.RestDaySprite;
						energyCosts[i].text = string.Format("+{0}", App.GameManager.ENERGY_GAIN_PER_REST );
						energyCosts[i].color = textColorGain;
						break;
					default :
                        trainingImages[i].sprite = trainingSO.trainingImage;
                        // Regular workout cost is the absolute per-workout decrease, plus 4 when
                        // the trainer with the name checked here is hired and working.
                        // SubmitWorkout and IsPreviousEnergySufficient use the same formula.
                        float energyValue = Mathf.Abs(App.GameManager.ENERGY_DECREASE_PER_WORKOUT) + (GameData.GetTrainer().name == "Jeanne Patel" && GameData.GetTrainer().IsHiredAndWorking ? 4f : 0f);
                        // The good-night's-sleep event halves only day 0; for example a cost of 12
                        // is shown as -6 for the first day and -12 for the others.
                        if (i == 0 && DailyEventManager.AGoodNightsSleep.IsActive())
                            energyValue /= 2f;
                        energyCosts[i].text = string.Format("-{0}", energyValue);
                        energyCosts[i].color = textColorDecrease;
                        break;
                }

                // Forces TextMeshPro to rebuild the label mesh now instead of waiting for its own
                // update.
                energyCosts[i].ForceMeshUpdate(true);   
            }
            // Marks the focused day's label; OnMovePointerSchedule later recolours it to yellow.
            energyCosts[dayIndex].color = Color.white;
            #endregion

            List<int> availableWorkouts = Controller.SelectedBoxer.GetAvailableWorkouts();

			#region Workout Item Spawning
			statTrainingSOOrdered.Clear();
			// Available workouts get key 1 and sort ahead of the rest; LINQ ordering is stable, so
			// each group keeps the manager's order.
			IEnumerable<StatsTrainingSO> ordered = App.BoxersManager.StatsTrainings.OrderByDescending(so => availableWorkouts.Contains((int)so.workout) ? 1 : 0);
			foreach (StatsTrainingSO so in ordered)
			{
				// Skill training never gets a grid item, so FindMatchingWorkout never finds it and
				// callers fall back to the "Skill Training" label.
				if (so.workout != WorkoutType.SkillTraining)
				{
					statTrainingSOOrdered.Add(so);
					WorkoutItem workout = Instantiate(workoutItemPrefab, content);

                    // Each item is given this layout's MouseWheelDetector, so wheel input over an
                    // item reaches the same detector.
                    workout.SetMouseWheel(GetComponent<MouseWheelDetector>());
					workoutItems.Add(workout);
					// Hovering an item moves the grid focus to it and clicking it goes through
					// Submit; both listeners do nothing unless workout selection is active.
					if (workout.TryGetComponentInChildren<EventTrigger>(out EventTrigger eventTrigger))
					{
						var pointerEnter = new EventTrigger.Entry();
                        pointerEnter.eventID = EventTriggerType.PointerEnter;
                        pointerEnter.callback.AddListener((a) => { this.SelectWorkout(workout.transform); });
						eventTrigger.triggers.Add(pointerEnter);
						var pointerClick = new EventTrigger.Entry();
						pointerClick.eventID = EventTriggerType.PointerClick;
						pointerClick.callback.AddListener((a) => { this.SelectWorkoutMouse(); });
						eventTrigger.triggers.Add(pointerClick);
					}
					if (workout.TryGetComponentInChildren<CustomButton>(out CustomButton customButton))
					{
						workoutButtons.Add(customButton);
						// Items start disabled; SubmitTraining enables all of them together when
						// workout selection opens.
						customButton.interactable = false;
					}

					// Only available workouts are set up; the others stay in the grid, but
					// HighlightWorkout shows "[?]" for them and SubmitWorkout rejects them.
					if (availableWorkouts.Contains((int)so.workout))
					{
						workout.SetupAvailable(so, this);
					}

				}
			}
            // Rounds up a partly filled last row; for example 10 trainings over 4 columns give 3
            // rows.
            workoutMaxRows = Mathf.CeilToInt((float)App.BoxersManager.StatsTrainings.Length / (float)workoutMaxColumns);
			// Resets the list's vertical world position so a reopened layout does not keep the old
			// scroll offset.
			content.position = new Vector3(content.position.x, 0, content.position.z);
			#endregion

			#region Default Workout Slot Selection
			// Shows the name of the focused day's current workout; a -1 result means fight day,
			// skill training or no match, which fall back to fixed labels.
			int index = FindMatchingWorkout(Controller.SelectedBoxer.GetScheduledTrainings()[dayIndex].workout);

			if (index >= 0) //Usual trainings
			{
				trainingNameText.text = "[" + LocalizationManager.RealtimeTextLocalization(statTrainingSOOrdered[index].trainingName) + "]";
			}
			else //Fight and Skill trainings
			{
				string name = "?";
				switch (Controller.SelectedBoxer.GetScheduledTrainings()[dayIndex].workout)
				{
					case WorkoutType.FightDay:
						name = "Fight Day";
						break;
					case WorkoutType.SkillTraining:
						name = "Skill Training";
						break;
				}
				trainingNameText.text = "[" + LocalizationManager.RealtimeTextLocalization(name) + "]";

			}
			#endregion
			#region Slider Bar Stats
			// The stat-to-bar order set here must match the indices used in ShowStatsChange.
			statItems[0].SetBarWidth(boxer.GetStrength());
            statItems[1].SetBarWidth(boxer.GetBlocking());
            statItems[2].SetBarWidth(boxer.GetEndurance());
            statItems[3].SetBarWidth(boxer.GetFootwork());
            statItems[4].SetBarWidth(boxer.GetAccuracy());
            statItems[5].SetBarWidth(boxer.GetSpeed());
            statItems[6].SetBarWidth(boxer.GetTechnique());
            statItems[7].SetBarWidth(boxer.GetReputation());
            #endregion
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Blocks submit for the first frame so the press that opened the layout isn't read
            // again as a submit here.
            submitConsumed = true;
            sliderBar.onValueChanged.AddListener(OnMoveSlider);
            if(!workoutSelectionPointerParent)
            {
                workoutSelectionPointerParent = workoutSelectionPointerAnimator.transform.parent;
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            sliderBar.onValueChanged.RemoveListener(OnMoveSlider);
            // The pointer may still be parented to a workout item; moving it back first keeps it
            // from being destroyed with that item.
            workoutSelectionPointerAnimator.transform.SetParent(workoutSelectionPointerParent);
            workoutSelectionPointerAnimator.transform.localPosition = Vector2.zero;
            foreach (var workoutItem in workoutItems)
            {
                Destroy(workoutItem.gameObject);
            }
            workoutItems.Clear();
            workoutButtons.Clear();
        }

		public override void OnActivated()
		{
			base.OnActivated();
            // A zero step leaves dayIndex where it is but recolours that day, updates the training
            // name and moves the schedule pointer onto it.
            OnMovePointerSchedule(0);
        }

        public void OnMoveSlider(float value)
        {
            // Slider 0 gives normalized position (0, 1), the top of the list, and slider 1 gives
            // (0, 0), the bottom; Back sets the slider to 0 to return to the top.
            scrollRect.normalizedPosition = (1 - value) * Vector2.up;
        }

        protected override void ChangeSelectionVertically(int dir)
        {
            if(!App.TutorialManager.IsOpen)
            {
                // Vertical input only has meaning inside the workout grid; in day selection it
                // does nothing.
                if (isChoosingWorkout)
                {
                    OnMovePointerWorkoutVertically(dir);
                }
            }
            
        }
        protected override void ChangeSelectionHorizontally(int dir)
        {
            if (!App.TutorialManager.IsOpen)
            {
                if (isChoosingWorkout)
                {
                    OnMovePointerWorkoutHorizontally(dir);
                }
                else
                {
                    // In day selection, left and right step dayIndex by dir, within the clamp in
                    // OnMovePointerSchedule.
                    OnMovePointerSchedule(dir);
                }
            }
        }

        protected virtual void SubmitTraining()
        {
            // Blocks a second submit in the same frame, as well as the first frame after OnEnable.
            if (submitConsumed) return;

            Training training = Controller.SelectedBoxer.GetScheduledTrainings()[dayIndex];

            if(training != null)
            {
                // Fight and skill days can't be changed here; the alert explains why and the
                // layout stays in day selection.
                if (training.workout == WorkoutType.FightDay || training.workout == WorkoutType.SkillTraining)
                {
                    App.AlertManager.ShowAlert("Info", training.workout == WorkoutType.FightDay ? "A fight is scheduled for this day!" : "A Skill Training is scheduled for this day!", "Continue", hideButton: false);
                    return;
                }
            }
            presetButton.SetActive(false);
            // Focuses the grid on the workout already scheduled for this day, so curWorkoutIndex
            // is valid before the pointer is attached to that item below.
            HighlightWorkout(true, training.workout);
            // Keeps the controller from leaving this layout while a workout is being chosen; Back
            // sets it to true again only from day selection.
            Controller.CanBackPreviousLayout = false;

            scheduleSelectionPointerAnimator.SetBool("Enabled", true);
            scheduleSelectionPointerAnimator.transform.position = trainingImages[dayIndex].transform.position;
            workoutSelectionPointerAnimator.SetBool("Enabled", true);
            
            // Attaching the pointer to the item and zeroing its anchored position centres it on
            // that item and keeps it there while the list scrolls.
            workoutSelectionPointerAnimator.transform.SetParent(workoutItems[curWorkoutIndex].transform);
            workoutSelectionPointerAnimator.GetRectTransform().anchoredPosition = Vector2.zero;

            isChoosingWorkout = true;
            submitConsumed = true;
            // Sets the guard so the rest of this frame can't also confirm a workout through
            // SubmitWorkout.
            workoutButtons.ForEach(button => button.interactable = true);

            // Restores the day's gain or decrease colour from its label: "+5" parses to 5 and gets
            // the gain colour, "-12" gets the decrease colour, and "--" fails to parse and gets
            // the decrease colour.
            if (float.TryParse(energyCosts[dayIndex].text, out float result))
            {
                if (result < 0)
                {
                    energyCosts[dayIndex].color = textColorDecrease;
                }
                else
                {
                    energyCosts[dayIndex].color = textColorGain;
                }
            }
            else
            {
                energyCosts[dayIndex].color = textColorDecrease;
            }

            // Schedule buttons are disabled so clicks on days can't change dayIndex while a
            // workout is being chosen.
            SetScheduleButtonsInteractable(false);
        }

        protected virtual void SubmitWorkout(bool goBackToDay)
        {
            var energy = Controller.SelectedBoxer.GetEnergy();
            Debug.Log("Submit: " + energy);

            // This check runs before the submitConsumed guard: when the projected week goes
            // negative or the drain component's energy is below 0.06, the pick is refused only if
            // the day's slot shows the rest-day sprite and the chosen workout isn't rest.
            if (!IsPreviousEnergySufficient(workoutItems[curWorkoutIndex].StatsTraining.workout) || statTrainingEnergy.ActualEnergy < 0.06f)
            {
                if (trainingImages[dayIndex].sprite == Controller.RestDaySprite && workoutItems[curWorkoutIndex].StatsTraining.workout != WorkoutType.RestDay)
                {
                    App.AlertManager.ShowAlert("Tired Boxer", "Your boxer is too tired to train. Give him some rest!", "Continue", hideButton: false);
                    return;
                }
            }
            
            // Checked after the energy check, so the tired alert can still show in a frame whose
            // submit was already consumed.
            if (submitConsumed) return;
            if (!workoutItems[curWorkoutIndex].IsAvailable) return;
            presetButton.SetActive(true);
            // The slot shows the new workout at once, although the schedule itself is written
            // further down.
            trainingImages[dayIndex].sprite = workoutItems[curWorkoutIndex].StatsTraining.trainingImage;
            // Fight and skill entries leave the label as it is; rest and regular workouts get
            // their labels rebuilt, using the same day-0 halving as Init.
            switch (workoutItems[curWorkoutIndex].StatsTraining.workout)
            {
                case WorkoutType.RestDay:
                    energyCosts[dayIndex].text = string.Format("+{0}", App.GameManager.ENERGY_GAIN_PER_REST);
                    energyCosts[dayIndex].color = textColorGain;
                    break;
                case WorkoutType.FightDay:
                case WorkoutType.SkillTraining:
                    break;
                default:
                    float energyValue = Mathf.Abs(App.GameManager.ENERGY_DECREASE_PER_WORKOUT) + (GameData.GetTrainer().name == "Jeanne Patel" && GameData.GetTrainer().IsHiredAndWorking ? 4f : 0f);
                    if (DailyEventManager.AGoodNightsSleep.IsActive() && dayIndex == 0)
                        energyValue /= 2f;
                    energyCosts[dayIndex].text = string.Format("-{0}", energyValue);
                    energyCosts[dayIndex].color = textColorDecrease;
                    break;
            }

            workoutSelectionPointerAnimator.transform.SetParent(workoutItems[curWorkoutIndex].transform);
            workoutSelectionPointerAnimator.GetRectTransform().anchoredPosition = Vector2.zero;
            // Clears the stat previews and the stored input selection before day focus is
            // restored.
            ResetWorkoutPointers();

			//Move back to Day Selection
            OnMovePointerSchedule(0);

			#region Training Data Submit
			// The new Training copies the definition's major increase, minor increase and minor
			// decrease, so the schedule entry holds these values itself.
			StatsTrainingSO statsTrainingSO = workoutItems[curWorkoutIndex].StatsTraining;
			//Create a training data
			Training training = new Training(statsTrainingSO.workout)
			{
				majorIncrease = statsTrainingSO.majorIncrease,
				minorIncrease = statsTrainingSO.minorIncrease,
				minorDecrease = statsTrainingSO.minorDecrease,
			}; 

			//Save the training data
			Training[] trainings = Controller.SelectedBoxer.GetScheduledTrainings();
			// Replaces the focused day in the fetched array and passes it to SetTrainingsSchedule
			// to commit the change.
			trainings[dayIndex] = training;
			Controller.SelectedBoxer.SetTrainingsSchedule(trainings);
            #endregion

            // The SetWorkout tutorial step counts as done once both of the first two days have an
            // entry.
            if (trainings[0] != null && trainings[1] != null)
            {
                GameData.SetTutorialCompleted("SetWorkout", true);
            }
            // Only outside story mode is the game saved here.
            if (GameData.GetGameMode() != GameMode.StoryMode)
            {
                GameData.Save();
            }

            // When the story is waiting on a training action, finishing the scene takes over and
            // the layout stays in its current mode.
            if (StoryManager.GetActionIdentifier("Training"))
			{
                StoryManager.FinishScene();
            }
            else
            {
                submitConsumed = true;
                // goBackToDay is true for keyboard submit and false for ClickWorkout; Back leaves
                // workout selection because isChoosingWorkout is still true, while false keeps the
                // grid open for another pick.
                if(goBackToDay)
                    Back();
            }
        }

        public override void Submit()
        {
            if (App.TutorialManager.IsOpen) return;

            // In workout selection, submit confirms the focused workout and then returns to day
            // selection.
            if (isChoosingWorkout)
            {
                SubmitWorkout(true);
                return;
            }
            // Disabled day buttons, days 2 to 6 before clocking out, can't open workout selection.
            if (daysGo[dayIndex].interactable)
            {
                SubmitTraining();
            }
        }
        public override void Back(Action callback = null)
        {
            if (App.TutorialManager.IsOpen) return;

            // Scrolls the workout list back to the top through OnMoveSlider on both paths.
            sliderBar.value = 0f;
            // The first Back only leaves workout selection, undoing what SubmitTraining set up; a
            // second Back from day selection lets the controller leave the layout. The callback
            // parameter isn't used.
            if (isChoosingWorkout)
            {
                ResetWorkoutPointers();
                OnMovePointerSchedule(0);
                isChoosingWorkout = false;
                scheduleSelectionPointerAnimator.SetBool("Enabled", false);
                workoutSelectionPointerAnimator.SetBool("Enabled", false);
                SetScheduleButtonsInteractable(true);
                workoutButtons.ForEach(button => button.interactable = false);

                presetButton.SetActive(true);

                return;
            }
            Controller.CanBackPreviousLayout = true;
        }

        private void ResetWorkoutPointers()
        {
            for (int i = 0; i < statItems.Length; i++)
            {
                statItems[i].ResetStatsChanges();
            }
            // Clears the stored selection so it doesn't still point at a workout item.
            App.InputManager.StoreSelection(null);
        }

        public void ResetSchedulePointer()
        {
            // Any step far enough below zero is clamped to day 0, so this always returns the
            // pointer to the first day.
            OnMovePointerSchedule(-99);
        }

        private void OnMovePointerSchedule(int dir = 0)
        {
            // Restores the colour of the day being left, using the same sign parsing as
            // SubmitTraining, before dayIndex changes.
            if (float.TryParse(energyCosts[dayIndex].text, out float result))
            {
                if(result < 0)
                {
                    energyCosts[dayIndex].color = textColorDecrease;
                }
                else
                {
                    energyCosts[dayIndex].color = textColorGain;
                }
            }
            else
            {
                energyCosts[dayIndex].color = textColorDecrease;
            }

            // Before clocking out the range is days 0 to 1, otherwise every day; for example from
            // day 1 a step of +3 gives day 4 once clocked out but stays at day 1 before.
            dayIndex = Mathf.Clamp(dayIndex + dir, 0 , isClockedOut? daysGo.Length - 1 : 1);
            // Yellow marks the focused day until the pointer moves away.
            energyCosts[dayIndex].color = Color.yellow;

            // Repeats the name lookup from Init for the new day, with the same fallback labels
            // when no grid entry matches.
            int index = FindMatchingWorkout(Controller.SelectedBoxer.GetScheduledTrainings()[dayIndex].workout);
            if (index >= 0)
            {
                trainingNameText.text = "[" + LocalizationManager.RealtimeTextLocalization(statTrainingSOOrdered[index].trainingName) + "]";
            }
            else
            {
                string name = "?";
                switch (Controller.SelectedBoxer.GetScheduledTrainings()[dayIndex].workout)
                {
                    case WorkoutType.FightDay:
                        name = "Fight Day";
                        break;
                    case WorkoutType.SkillTraining:
                        name = "Skill Training";
                        break;
                }
                trainingNameText.text = "[" + LocalizationManager.RealtimeTextLocalization(name) + "]";
            }

			scheduleSelectionPointerAnimator.transform.position = trainingImages[dayIndex].transform.position;
            // Stores the day button as the current input selection.
            App.InputManager.StoreSelection(daysGo[dayIndex].gameObject);
        }

        public void SelectSchedule(Transform transform)
        {
            if (isChoosingWorkout)
            {
                return;
            }
            // Turns a clicked day into a relative step; for example with dayIndex 1 and a click on
            // sibling 4 the step is +3, then clamped as usual.
            OnMovePointerSchedule(transform.GetSiblingIndex() - dayIndex);
        }

        public void SelectWorkout(Transform transform)
        {
            if (!isChoosingWorkout)
            {
                return;
            }
            // Assumes content has no children besides the workout items, so the sibling index
            // equals the flat grid index; for example index 6 gives row 1, column 2.
            int index = transform.GetSiblingIndex();
            workoutVerticalIndex = index / workoutMaxColumns;
            workoutHorizontalIndex = index % workoutMaxColumns;
            HighlightWorkout(false);
        }

        public void SelectWorkoutMouse()
        {
            if (!isChoosingWorkout)
            {
                return;
            }
            // Goes through Submit, so a click confirms like the keyboard does and is also blocked
            // while a tutorial is open.
            Submit();
        }

        public void ClickSchedule()
        {
            if (!isChoosingWorkout)
            {
                Submit();
            }
        }

        public void ClickWorkout()
        {
			if (isChoosingWorkout)
            {
				// Unlike Submit, this confirms without returning to day selection.
				SubmitWorkout(false);
			}
        }

		private void OnMovePointerWorkoutHorizontally(int dir = 0)
        {
            int prevIndex = workoutHorizontalIndex;
            // A move that would land past the last item is undone; for example with 10 items at
            // row 2, column 1 (index 9), moving right would reach index 10, so the column stays 1.
            workoutHorizontalIndex = Mathf.Clamp(workoutHorizontalIndex + dir, 0, workoutMaxColumns - 1);
            if (!IsWorkoutIndexInsideRange())
            {
                workoutHorizontalIndex = prevIndex;
            }
            HighlightWorkout(false);
        }

        private void OnMovePointerWorkoutVertically(int dir = 0)
        {
            // Clamped to the row count from Init; when the new cell is past the last item, focus
            // snaps to the last item instead.
            workoutVerticalIndex = Mathf.Clamp(workoutVerticalIndex + dir, 0, workoutMaxRows - 1);
            if (!IsWorkoutIndexInsideRange())
            {
                workoutVerticalIndex = workoutMaxRows - 1;
                // For example with 10 items, moving down from row 1, column 3 gives index 11, so
                // focus becomes row 2, column 10 % 4 - 1 = 1, which is index 9.
                workoutHorizontalIndex = (workoutItems.Count % workoutMaxColumns) - 1;
            }
            HighlightWorkout(false);
        }

        private bool IsWorkoutIndexInsideRange()
        {
            // A cell counts as valid when its flat index is below the number of spawned items.
            return (workoutVerticalIndex * workoutMaxColumns + workoutHorizontalIndex) < workoutItems.Count;
        }

        private void HighlightWorkout(bool selectCurrentAssigned = false, WorkoutType workoutType = WorkoutType.RestDay)
        {
            if (selectCurrentAssigned)
            {
                for (int i = 0; i < App.BoxersManager.StatsTrainings.Length; i++)
                {
                    if (statTrainingSOOrdered[i].workout == workoutType)
                    {
                        // When asked to select the assigned workout, finds its position in grid
                        // order and converts it to row and column; for example i = 6 gives row 1,
                        // column 6 - 8 + 4 = 2.
                        workoutVerticalIndex = Mathf.FloorToInt(i / workoutMaxColumns);
                        workoutHorizontalIndex = i - (workoutVerticalIndex + 1) * workoutMaxColumns + workoutMaxColumns;
                        break;
                    }
                }
            }
            // Every path recomputes curWorkoutIndex from the row and column, so moving, hovering
            // and the assigned-workout lookup all use the same result.
            curWorkoutIndex = workoutVerticalIndex * workoutMaxColumns + workoutHorizontalIndex;

            App.InputManager.StoreSelection(workoutItems[curWorkoutIndex].gameObject);

            for (int i = 0; i < statItems.Length; i++)
            {
                statItems[i].ResetStatsChanges();
            }

            // Previews are cleared first, so an unavailable item shows no stat changes, only the
            // "[?]" name.
            if (!workoutItems[curWorkoutIndex].IsAvailable)
            {
                trainingNameText.text = "[?]";
                return;
            }

            StatsTrainingSO trainingSO = statTrainingSOOrdered[curWorkoutIndex];
            trainingNameText.text = "[" + LocalizationManager.RealtimeTextLocalization(trainingSO.trainingName) + "]";
            ShowStatsChange((int)trainingSO.majorIncrease, true, false, false);
            ShowStatsChange((int)trainingSO.minorIncrease, false, true, false);
            ShowStatsChange((int)trainingSO.minorDecrease, false, false, true);
		}


        /// <summary>
        /// Maps an attribute code to its stat bar; code 0 or any unmapped value does nothing, and
        /// the reputation bar at index 7 is never a target.
        /// </summary>
        private void ShowStatsChange(int attributeIndex, bool isMajorIncrease = false, bool isMinorIncrease = false, bool isMinorDecrease = false)
        {
            switch (attributeIndex)
            {
                //None
                default:
                    break;
                //STR
                case 1:
                    statItems[0].ShowStatsChange(isMajorIncrease, isMinorIncrease, isMinorDecrease);
                    break;
                //SPD
                case 2:
                    statItems[5].ShowStatsChange(isMajorIncrease, isMinorIncrease, isMinorDecrease);
                    break;
                //ACC
                case 3:
                    statItems[4].ShowStatsChange(isMajorIncrease, isMinorIncrease, isMinorDecrease);
                    break;
                //TEC
                case 4:
                    statItems[6].ShowStatsChange(isMajorIncrease, isMinorIncrease, isMinorDecrease);
                    break;
                //END
                case 5:
                    statItems[2].ShowStatsChange(isMajorIncrease, isMinorIncrease, isMinorDecrease);
                    break;
                //DEF
                case 6:
                    statItems[1].ShowStatsChange(isMajorIncrease, isMinorIncrease, isMinorDecrease);
                    break;
                //FTW
                case 7:
                    statItems[3].ShowStatsChange(isMajorIncrease, isMinorIncrease, isMinorDecrease);
                    break;
            }
        }

        public override void HighlightSelectable()
        {
        }

        public override void EastButton()
        {
            // The preset button is hidden while a workout is being chosen, so the preset page can
            // only be opened from day selection.
            if (presetButton.activeSelf)
            {
                Controller.GoToStatPresetPage(Controller.SelectedBoxer);
            }
        }

        private void SetScheduleButtonsInteractable(bool val)
        {
            scheduleButtons.ForEach(button => button.interactable = val);
            // When enabling before clocking out, only the first two day buttons stay interactable,
            // in line with the day clamp in OnMovePointerSchedule; disabling always turns all of
            // them off.
            if (!isClockedOut & val)
            {
                scheduleButtons[2].interactable = false;
                scheduleButtons[3].interactable = false;
                scheduleButtons[4].interactable = false;
                scheduleButtons[5].interactable = false;
                scheduleButtons[6].interactable = false;
            }
        }

        private void CheckIfStatTrainingTutorialIsDone()
        {
            // Story mode always counts as clocked out; in other modes the flag follows whether the
            // clocking-out tutorial has been completed.
            isClockedOut = true;

            if (GameData.GetGameMode() != GameMode.StoryMode)
            {
                if (GameData.GetTutorialCompleted(TutorialType.ClockingOut.ToString()) == false)
                {
                    isClockedOut = false;
                    return;
                }

                isClockedOut = true;
            }
        }




        /// <summary>
        /// Projects the boxer's energy day by day through the schedule, with the candidate workout
        /// in place of the focused day, and returns false as soon as the running balance goes below
        /// zero.
        /// </summary>
        private bool IsPreviousEnergySufficient(WorkoutType workoutType)
        {
            float previousEnergy =  Controller.SelectedBoxer.GetEnergy();
            float totalRestEnergy = 0.0f;
            float totalTrainingEnergy = 0.0f;
            float trainingEnergyDrain = Mathf.Abs(App.GameManager.ENERGY_DECREASE_PER_WORKOUT) + (GameData.GetTrainer().name == "Jeanne Patel" && GameData.GetTrainer().IsHiredAndWorking ? 4f : 0f);
            // ToArray gives a separate array, so putting the candidate into it below does not
            // change the boxer's stored schedule.
            Training[] trainings = Controller.SelectedBoxer.GetScheduledTrainings().ToArray();
            trainings[dayIndex] = new Training(workoutType);
            for (int i = 0; i < trainings.Length; i++)
            {
                switch (trainings[i].workout)
                {
                    case WorkoutType.FightDay:
                        // A fight day adds nothing and also skips the balance check for that day.
                        continue;
                    case WorkoutType.RestDay:
                        totalRestEnergy += Mathf.Abs(App.GameManager.ENERGY_GAIN_PER_REST);
                        break;
                    case WorkoutType.SkillTraining:
                        totalTrainingEnergy += Mathf.Abs(App.GameManager.ENERGY_DECREASE_PER_SKILL);
                        break;
                    default:
                        totalTrainingEnergy += Mathf.Abs(trainingEnergyDrain);
                        break;
                }
                // For example with 20 energy and a workout cost of 12, two training days give 8
                // and then -4, so the result is false even if later rest days would make the total
                // positive again.
                if (previousEnergy + totalRestEnergy - totalTrainingEnergy < 0)
                {
                    return false;
                }
            }
            return true;
        }

        public void SetSelectedWorkout(WorkoutItem selected)
        {
            // Yields -1 when the item isn't in the list.
            curWorkoutIndex = workoutItems.FindIndex(i => i == selected);
        }

        /// <summary>
        /// Returns the first grid position whose training matches, or -1 when none does, as with
        /// skill training, which is never in the grid.
        /// </summary>
        private int FindMatchingWorkout(WorkoutType workoutType = WorkoutType.RestDay)
        {
            for (int i = 0; i < statTrainingSOOrdered.Count; i++)
            {
                if (statTrainingSOOrdered[i].workout == workoutType)
                {
                    return i;
                }
            }
            return -1;
        }

        public void SetWorkoutButtonHoverSound(bool val)
        {
            if (isChoosingWorkout)
            {
                // Hover sounds are toggled only while the workout buttons are in use.
                workoutButtons.ForEach(button => button.SetDisableHoverSound(val));
            }
        }

    }
}
