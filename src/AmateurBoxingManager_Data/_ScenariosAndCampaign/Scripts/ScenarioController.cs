/*
 * Base story-scenario logic bound to a StorySceneController. CheckActionIdentifiers runs a fixed
 * game action chosen by the current dialogue scene's ActionIdentifier. The other Check methods are
 * empty virtual hooks for subclasses to fill. The protected helpers let subclasses book story
 * fights, reset facility ranks from a boxer's rank and wait a set number of days. Shared state
 * lives in GameData and StoryManager, and some parameters come from StoryManager.ActionIdentifier
 * split on '|'.
 */
using UnityEngine;
using Muxy.GameLink.Packet;
using Muxy.GameLink;
using System;
using System.Linq;
using UnityEngine.SceneManagement;

namespace wcbm
{
    public class ScenarioController
    {
        /// <summary>
        /// The story scene controller, used for the fake ending, the unlocked-boxer popup and the
        /// facility rank data.
        /// </summary>
        protected StorySceneController sceneController;

        public ScenarioController(StorySceneController controller)
        {
            sceneController = controller;
        }

        public virtual void CheckActionIdentifiers(StoryDialogueSO currentScene)
        {
            Debug.Log("(On check actionidentifier playing scene: " 
                      + currentScene.name +  ")"); ;
            // The split parameters come from StoryManager.ActionIdentifier, but the switch below
            // uses the scene's own ActionIdentifier.
            string[] parameters = StoryManager.ActionIdentifier.Split('|');
            string identifier = currentScene.ActionIdentifier;
            string param0 = null;
            if (parameters != null)
            {
                if (parameters[0] != null)
                    param0 = parameters[0];

                // With fewer than two parts, or a non-numeric second part, the exception is
                // swallowed and processing continues.
                try
                {
                    if (parameters[1] != null)
                        int.Parse(parameters[1]);
                }
                catch (Exception e)
                {
                }
            }
            
            switch (identifier)
            {
                case "Rest_and_Heal_Boxers":
                    // Every owned boxer gets 100 energy.
                    foreach (Boxer boxer in GameData.GetOwnedBoxers())
                    {
                        boxer.AddEnergy(100f);
                    }

                    break;
                // The three Return_Control cases and PrizedFightQuest all end dialogue, mark the
                // return to the office and highlight a menu button when an OfficeSceneController
                // is in the scene.
                case "Return_Control":
                    StoryManager.SetDialoguePlaying(false);
                    StoryManager.SetReturningToOffice(true);

                    OfficeSceneController controller = UnityEngine.Object.FindObjectOfType<OfficeSceneController>();
                    if (controller != null)
                    {
                        controller.HighlightAButtonInMenu();
                    }

                    break;

                case "Return_Control_and_Fight":
                    StoryManager.SetDialoguePlaying(false);
                    StoryManager.SetReturningToOffice(true);
                    OfficeSceneController fightOffice = UnityEngine.Object.FindObjectOfType<OfficeSceneController>();
                    if (fightOffice != null)
                    {
                        fightOffice.HighlightAButtonInMenu();
                    }

                    break;

                case "Return_Control_Scheduled":
                    StoryManager.SetDialoguePlaying(false);
                    StoryManager.SetReturningToOffice(true);
                    OfficeSceneController scheduledOffice = UnityEngine.Object.FindObjectOfType<OfficeSceneController>();
                    if (scheduledOffice != null)
                    {
                        scheduledOffice.HighlightAButtonInMenu();
                    }

                    break;
                case "RecruitStaff":
                    StaffSO[] doctors =
                        App.StaffsManager.StaffSO.Where(staff => staff.staffType == StaffType.Doctor).ToArray();
                    StaffSO[] therapists =
                        App.StaffsManager.StaffSO.Where(staff => staff.staffType == StaffType.Therapist).ToArray();

                    // Random.Range with int arguments excludes its upper bound, so the index stays
                    // within each array.
                    StaffSO doctorToHire = doctors[UnityEngine.Random.Range(0, doctors.Length)];
                    StaffSO therapistToHire = therapists[UnityEngine.Random.Range(0, therapists.Length)];
                    
                    GameData.SetDoctor(new Doctor
                        {
                            isHired = true,
                            name = doctorToHire.staffName,
                            hiredDate = GameData.GetCurrentDate().GetDeepCopy()
                        }
                    );
                    
                    GameData.SetTherapist(new Therapist
                        {
                            isHired = true,
                            name = therapistToHire.staffName,
                            hiredDate = GameData.GetCurrentDate().GetDeepCopy()

                        }
                    );
                    break;
                case "Clock_Out":
                    // This is an exact type comparison, so a subclass of OfficeSceneController
                    // would not clock out here.
                    if (typeof(OfficeSceneController) == App.GameManager.CurrentSceneController.GetType())
                    {
                        OfficeSceneController officeController =
                            ((OfficeSceneController)App.GameManager.CurrentSceneController);
                        App.InputManager.ClearSelection();
                        officeController.OnClockOut();
                    }

                    break;
                case "Fake_End":
                    sceneController.PlayFakeEnd();
                    break;
                
                case "PrizedFightQuest":
                    StoryManager.SetDialoguePlaying(false);
                    StoryManager.SetReturningToOffice(true);
                    OfficeSceneController questOffice = UnityEngine.Object.FindObjectOfType<OfficeSceneController>();
                    if (questOffice != null)
                    {
                        questOffice.HighlightAButtonInMenu();
                    }
                    // Unlike the plain return cases, this one also sets both prized-fight scenario
                    // flags to 1.
                    GameData.SetScenarioData("PrizedFightQuestStart", 1);
                    GameData.SetScenarioData("PrizedFightNotify", 1);
                    break;
            }
        }

        /// <summary>
        /// Empty virtual hook for subclasses.
        /// </summary>
        public virtual void CheckDialogueModifiers(StoryDialogueSO currentScene)
        {
        }

        /// <summary>
        /// Empty virtual hook for subclasses.
        /// </summary>
        public virtual void CheckCharacterPortrait(StoryDialogueSO currentScene)
        {
        }

        /// <summary>
        /// Empty virtual hook for subclasses.
        /// </summary>
        public virtual void CheckDialogueBranches(StoryDialogueSO currentScene)
        {
        }

        /// <summary>
        /// By default never allows moving on to the next scene; subclasses override this.
        /// </summary>
        public virtual bool CheckNextSceneConditions(StoryDialogueSO currentScene)
        {
            return false;
        }

        /// <summary>
        /// Books a fight event in the calendar.
        /// </summary>
        /// <param name="upcomingDays">The date where the fight will be scheduled.</param>
        /// <param name="boxerIndex">the boxer Index on the list of owned boxers.</param>
        protected void BookFight(int upcomingDays = 0, int boxerIndex = 0, FightType fightType = FightType.LocalMatch, bool isStoryMode = true, int arena = 2, bool showMessage = true, bool moreFights = false, string customName = "", int numberOfFights = 1)
        {
            // The ActionIdentifier "X|3|Title" sets arena to 3 and customName to "Title". With
            // only "X|3", arena becomes 3 and the IndexOutOfRange on the third part keeps the
            // default customName.
            try
            {
                string[] parameters = StoryManager.ActionIdentifier.Split("|");
                if (parameters != null)
                {
                    if (parameters[1] != null)
                        arena = int.Parse(parameters[1]);
                    if (parameters[2] != null)
                        customName = parameters[2];
                }
            }
            catch (Exception e)
            {
            }
            LocalDate date = GameData.GetCurrentDate() + upcomingDays;
            // Both conditions must hold before the scheduled story fight count is set to 2 for
            // moreFights, otherwise 1.
            if (upcomingDays > 0 & showMessage)
            {
                if (moreFights)
                {
                    GameData.StoryScheduledFights = 2;
                }
                else
                {
                    GameData.StoryScheduledFights = 1;
                }
            }
            // A fight within the next seven days also marks that day's entry in the boxer's
            // training plan as FightDay, indexed by the day offset.
            if(upcomingDays < 7)
            {
                Training[] plan = GameData.GetOwnedBoxers()[boxerIndex].GetScheduledTrainings();
                if (plan != null)
                {
                    plan[upcomingDays].workout = WorkoutType.FightDay;
                }
                GameData.GetOwnedBoxers()[boxerIndex].SetTrainingsSchedule(plan);
            }
            
            //  Clear existing events
            CalendarEvent[] events = GameData.GetCalendar()
                .Where(cal => cal.date == date)
                .ToArray();

            // Every event on the target date is removed. The ToArray snapshot means removing from
            // the calendar does not disturb the loop.
            if (events != null)
            {
                for (int i = events.Count() - 1; i >= 0; i--)
                    GameData.RemoveCalendarEvent(events[i]);
            }
            
            // Next, story-mode fight events are removed when DaysUntil from their date to the
            // current date is zero or more.
            events = GameData.GetCalendar()
                .Where(cal => (cal.fight.isStoryMode == true && !((cal.date).DaysUntil(GameData.GetCurrentDate()) < 0)))
                .ToArray();

            if (events != null)
            {
                for (int i = events.Count() - 1; i >= 0; i--)
                    GameData.RemoveCalendarEvent(events[i]);
            }
            
            events = GameData.GetCalendar()
                .Where(cal => cal.fight.isStoryMode == true)
                .ToArray();
            // If enough story fights are still booked after the removals, nothing new is added.
            if (events != null && events.Count() >= numberOfFights)
            {
                return;
            }

            // The fight belongs to the owned boxer at boxerIndex and uses the chosen arena, custom
            // name and story-mode flag.
            GameData.AddCalendarEvent(new CalendarEvent(
                date,
                CalendarEventType.FightEvent,
                new Fight(
                    fightType,
                    GameData.GetOwnedBoxers()[boxerIndex].GetId(), false, 0, arena, customName, isStoryMode)
            ));
        }
        
        /// <summary>
        /// Sets new ranks for all facilities, based on the boxer's current rank.
        /// </summary>
        /// <param name="boxer">The boxer.</param>
        protected void SetFacilitiesRank(Boxer boxer)
        {
            // The boxer's rank is both the rank of each new facility and the index into that
            // facility's rank table for its point gain.
            GameData.SetGym(new Gym(
                boxer.GetBoxerRank(),
                sceneController.GymSO.facilityRank[(int)boxer.GetBoxerRank()].pointGain));
            
            GameData.SetClinic(new Clinic(
                boxer.GetBoxerRank(),
                sceneController.ClinicSO.facilityRank[(int)boxer.GetBoxerRank()].pointGain));
            
            GameData.SetLounge(new Lounge(
                boxer.GetBoxerRank(),
                sceneController.LoungeSO.facilityRank[(int)boxer.GetBoxerRank()].pointGain));
            
        }
        
        /// <summary>
        /// Waits x amount of days.
        /// </summary>
        /// <param name="amount">The amount of days to wait.</param>
        protected void WaitNextDays(int amount)
        {
            // Stores the elapsed-day count of the date that lies amount days ahead, for
            // CheckElapsedDays to compare against.
            LocalDate date = GameData.GetCurrentDate() + amount;
            GameData.SetScenarioData("Wait_X_Days", date.GetElapsedDays);
        }

        /// <summary>
        /// Checks if days elapsed has passed.
        /// </summary>
        /// <returns>True if days have passed. False if not.</returns>
        protected bool CheckElapsedDays()
        {
            int data = GameData.GetScenarioData("Wait_X_Days");
            Debug.Log(string.Format("Checking elpapsed days: {0} > {1}", GameData.GetCurrentDate().elapsedDays, data));
            // A stored 0 means no wait is pending. If 103 is stored, a day with elapsedDays 103
            // returns false and 104 returns true.
            if ( data != 0 && GameData.GetCurrentDate().elapsedDays > data)
            {
                // The stored value is reset so the wait reports completion only once.
                GameData.SetScenarioData("Wait_X_Days", 0);
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Shows the Boxer Unlocked popup
        /// </summary>
        /// <param name="boxer">The unlocked boxer.</param>
        public void ShowUnlockedBoxer(Boxer boxer)
        {
            sceneController.ShowUnlockedBoxer(boxer);
        }

        /// <summary>
        /// Check if the player has a boxer readily recruited.
        /// </summary>
        /// <param name="boxerName">The boxer name to be matched.</param>
        /// <returns></returns>
        protected bool HasBoxer(string boxerName)
        {
            // Matches by substring, so a partial name such as a surname also counts.
            return GameData.GetOwnedBoxers().Any(b => b.GetName().Contains(boxerName));
        } 
        
        protected int GetBoxerIndex(string boxerName)
        {
            // Uses the same substring match and returns the first matching index, or -1 when none
            // matches.
            return Array.FindIndex(GameData.GetOwnedBoxers().ToArray(), b => b.GetName().Contains(boxerName));
        }
    }
}
