/*
 * Handles the main office menu. Most OnSelect methods do nothing while a story dialogue plays;
 * staff recruitment checks the game mode instead. Each handler then plays a sound and either loads
 * another scene through UnloadAndGo or opens a panel through the office scene controller. Flags
 * set when options, records/achievements or trinkets open are read later by HighlightSelectable to
 * decide which button gets focus when control returns. While any alert, tutorial, prompt,
 * clock-out or the options window is up, that method keeps the selection empty.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace wcbm
{
    using static SceneController;
    using static SceneName;

    /// <summary>
    /// The first layout the player sees when the main gameplay starts.
    /// </summary>
    public class OfficeMainLayout : LayoutController
    {
        /// <summary>
        /// The cover is only ever switched on, in OnEnable, when returning from a fight with no
        /// other boxer booked.
        /// </summary>
        [Header("VISUAL RELATED")]
        [SerializeField] private GameObject comingFromFightCover;

        /// <summary>
        /// While either prompt is open, HighlightSelectable clears the selection instead of
        /// focusing a button.
        /// </summary>
        [Header("SELECTOR RELATED")]
        [SerializeField] private NewBoxerPromptUI boxerPrompt;
        [SerializeField] private NewTrinketPromptUI trinketPrompt;

        /// <summary>
        /// Set when options open and cleared by the options close callback; while true,
        /// HighlightSelectable keeps the selection empty.
        /// </summary>
        private bool optionsOpened = false;
        /// <summary>
        /// Set when Records or Achievements opens; HighlightSelectable consumes it once to focus
        /// selectables[4] and then resets it.
        /// </summary>
        private bool recordsAchievementsOpened = false;
        /// <summary>
        /// Set when trinkets open; HighlightSelectable consumes it once to focus selectables[2] and
        /// then resets it.
        /// </summary>
        private bool trinketsOpened = false;

        /// <summary>
        /// The cast uses as, so this is null when the base controller is not an
        /// OfficeSceneController.
        /// </summary>
        public OfficeSceneController Controller => controller as OfficeSceneController;

        /// <summary>
        /// Handlers here index this array by fixed positions 0, 1, 2, 4, 6, 7, 8 and 9, so its
        /// order matters.
        /// </summary>
        public Selectable[] Selectables => selectables;

        public override void OnActivated()
        {
            base.OnActivated();
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            // The cover appears only when both conditions hold; this class never hides it again.
            if (App.GameManager.IsComingBackFromFight && !App.GameManager.IsAnotherBoxerBooked)
            {
                comingFromFightCover.SetActive(true);
            }
        }

        public void OnSelectBoxerRecruitment()
        {
            if (StoryManager.IsDialoguePlaying()) return;
            
            // Both recruitment handlers load the same Recruitment scene and differ only in this
            // flag: true here, false for staff.
            GameData.Current.IsBoxerRecruitment = true;
            App.AudioManager.PlaySfx("window transition 1");
            App.GameManager.UnloadAndGo(SceneName.Recruitment);
        }

        public void OnSelectStaffRecruitment()
        {
            // Story mode blocks staff recruitment silently, with no alert; unlike the other
            // handlers, this one does not check for a playing dialogue.
            if (GameData.GetGameMode() == GameMode.StoryMode) return;

            // Between these two tutorial steps the player is sent to boxer recruitment first, and
            // the alert's callback stores selectables[0] as the selection.
            if (GameData.GetTutorialCompleted("Clocked On Tuesday Finished") && !GameData.GetTutorialCompleted("Another Recruitment Finished"))
            {
                App.AlertManager.ShowAlert(
                    "Not yet!",
                    "First, go to Boxer Recruitment to hire a boxer.",
                    "Continue",
                    () => { App.InputManager.StoreSelection(selectables[0].gameObject); }
                );
                return;
            }
            
            GameData.Current.IsBoxerRecruitment = false;
            App.AudioManager.PlaySfx("window transition 1");
            App.GameManager.UnloadAndGo(SceneName.Recruitment);
        }

        public void OnSelectSchedule()
        {
            if (StoryManager.IsDialoguePlaying()) return;
            
            App.AudioManager.PlaySfx("UI-calender transition");
            App.GameManager.UnloadAndGo(SceneName.Schedule);
        }

        public void OnSelectTrinkets()
        {
            if (StoryManager.IsDialoguePlaying()) return;

            trinketsOpened = true;
            App.AudioManager.PlaySfx("window pop up");

            // Going back to the previous layout is turned off before the trinkets UI opens; this
            // class never sets it back to true.
            Controller.CanBackPreviousLayout = false;
            Controller.OpenTrinketsUI(); 
        }

        public void OnSelectAchievements()
        {
            if (StoryManager.IsDialoguePlaying()) return;
            
            recordsAchievementsOpened = true;
            // HighlightSelectable skips a LastSelection named Achievements_Button or
            // Records_Button and relies on recordsAchievementsOpened instead.
            App.InputManager.StoreCurrentSelection();
            App.AudioManager.PlaySfx("window pop up");
            Controller.OpenAchievementsUI();
            
        }

        public void OnSelectRecords()
        {
            if (StoryManager.IsDialoguePlaying()) return;
            
            recordsAchievementsOpened = true;
            App.InputManager.StoreCurrentSelection();
            App.AudioManager.PlaySfx("window pop up");
            Controller.OpenRecordsUI();
        }

        public void OnSelectClockOut()
        {
            if (StoryManager.IsDialoguePlaying()) return;
            
            // The tutorial gates apply only outside story mode and after the RecruitmentAnother
            // tutorial. They are checked in the order Roster, AfterRosterClosed,
            // AfterBookingFriday, and the first incomplete one shows its alert and stops
            // clock-out.
            if (GameData.GetTutorialCompleted(TutorialType.RecruitmentAnother.ToString()) && GameData.GetGameMode() != GameMode.StoryMode)
            {
                if (!GameData.GetTutorialCompleted(TutorialType.Roster.ToString()))
                {
                    App.AlertManager.ShowAlert("Tutorial", "Please hire a new boxer to continue!", "Continue", App.InputManager.ReselectLastInput);
                    return;
                }

                if (!GameData.GetTutorialCompleted(TutorialType.AfterRosterClosed.ToString()))
                {
                    App.AlertManager.ShowAlert("Tutorial", "Please go to roster to continue!", "Continue", App.InputManager.ReselectLastInput);
                    return;
                }
                
                if (!GameData.GetTutorialCompleted(TutorialType.AfterBookingFriday.ToString()))
                {
                    App.AlertManager.ShowAlert("Tutorial", "Please schedule a fight to continue!", "Continue", App.InputManager.ReselectLastInput);
                    return;
                }
            }

            // Input is blocked first, so HighlightSelectable, which checks BlockInput, clears the
            // selection rather than re-highlighting a button during clock-out.
            App.GameManager.CurrentSceneController.BlockInput = true;
            App.AudioManager.PlaySfx("UI clock out window");
            App.InputManager.StoreCurrentSelection();
            Controller.OnClockOut();
            
        }

        public void OnSelectClinic()
        {
            if (StoryManager.IsDialoguePlaying()) return;
            
            // The clinic opens only once the doctor is hired; otherwise an alert shows and its
            // callback reselects the last input.
            if (!GameData.GetDoctor().isHired)
            {
                App.AlertManager.ShowAlert(
                    "No Doctor",
                    "You need to hire a doctor first!",
                    "Continue",
                    () => { App.InputManager.ReselectLastInput(); }
                );
                return;
            }

            App.AudioManager.PlaySfx("window transition 1");
            App.GameManager.UnloadAndGo(SceneName.Clinic);
        }

        public void OnSelectLounge()
        {
            if (StoryManager.IsDialoguePlaying()) return;
            
            // Same gate as the clinic, using the therapist's hired state.
            if (!GameData.GetTherapist().isHired)
            {
                App.AlertManager.ShowAlert(
                    "No Therapist",
                    "You need to hire a therapist first!",
                    "Continue",
                    () => { App.InputManager.ReselectLastInput(); }
                );
                return;
            }

            App.AudioManager.PlaySfx("window transition 1");
            App.GameManager.UnloadAndGo(SceneName.Lounge);
        }

        public void OnSelectGym()
        {
            if (StoryManager.IsDialoguePlaying()) return;
            
            App.AudioManager.PlaySfx("window transition 1");
            App.GameManager.UnloadAndGo(SceneName.Gym);
        }

        public void OnSelectReturnToMainMenu()
        {
            if (StoryManager.IsDialoguePlaying()) return;
            
            // In story mode the scene named Story is also unloaded by name before the title scene
            // is loaded.
            if (GameData.GetGameMode() == GameMode.StoryMode)
            {
                SceneManager.UnloadSceneAsync("Story");
            }

            // Progress is saved before leaving, and SkipTitleSplashScreen is set before
            // UnloadAndGo so the flag is in place when the title load starts.
            GameData.Save();
            
            App.GameManager.SkipTitleSplashScreen = true;
            App.GameManager.UnloadAndGo(SceneName.Title);
            App.AudioManager.PlaySfx("window transition 1");
        }

        public void OnSelectOptions()
        {
            if (StoryManager.IsDialoguePlaying()) return;
            
            optionsOpened = true;
            App.AudioManager.PlaySfx("window pop up");
            // The close callback clears the options flag and drops the stored LastSelection so it
            // is not restored, then focuses selectables[9].
            App.GameManager.ShowOptions(() =>
            {
                optionsOpened = false;

                App.InputManager.LastSelection = null;
                App.InputManager.StoreSelection(selectables[9].gameObject);
            });
        }

        public void ShowStoryAlert()
        {
            Controller.ShowStoryAlert();
        }

        /// <summary>
        /// Priority order: an empty selection while any overlay is open; else a stored last
        /// selection other than Achievements or Records; else selectables[4] after
        /// records/achievements or selectables[2] after trinkets; else a button chosen by the last
        /// scene, for example selectables[8] after Gym. Any other scene falls back to
        /// HighlightNextInteractable.
        /// </summary>
        public override void HighlightSelectable()
        {
            if (controller == null)
            {
                return;
            }

            if (
                controller.BlockInput ||
                App.AlertManager.IsOpen ||
                App.TutorialManager.IsOpen ||
                boxerPrompt.isOpen ||
                trinketPrompt.isOpen ||
                Controller.isCurrentlyClockingOut ||
                optionsOpened
            )
            {
                // The selection is cleared only when one exists, so no button looks focused behind
                // the overlay.
                if (App.InputManager.GetCurrentSelection()) App.InputManager.ClearSelection();
                return;
            }
            
            if (selectables == null) return;

            // The Records and Achievements buttons are excluded here so the flag branch below
            // handles returns from those panels.
            if (LastSelection != null && LastSelection.name != "Achievements_Button" && LastSelection.name != "Records_Button")
            {
                App.InputManager.StoreSelection(LastSelection);
                return;
            }

            if (recordsAchievementsOpened)
            {
                App.InputManager.StoreSelection(selectables[4].gameObject);
                // Each flag is reset after use so the next call falls through to the scene-based
                // choice.
                recordsAchievementsOpened = false;
                return;
            }
            
            if (trinketsOpened)
            {
                App.InputManager.StoreSelection(selectables[2].gameObject);
                trinketsOpened = false;
                return;
            }
            
            // LastScene is compared with SceneName member names; for example, a LastScene of
            // "Clinic" focuses selectables[6].
            switch (App.GameManager.LastScene)
            {
                case nameof(Schedule):
                    App.InputManager.StoreSelection(selectables[1].gameObject);
                    break;
                case nameof(Gym):
                    App.InputManager.StoreSelection(selectables[8].gameObject);
                    break;
                case nameof(Clinic):
                    App.InputManager.StoreSelection(selectables[6].gameObject);
                    break;
                case nameof(Lounge):
                    App.InputManager.StoreSelection(selectables[7].gameObject);
                    break;
                default:
                    HighlightNextInteractable();
                    break;
            }
        }

        /// <summary>
        /// Left and right input leave the current selection unchanged on this layout.
        /// </summary>
        protected override void ChangeSelectionHorizontally(int dir)
        {
            //Need to override base to give option to not change selection
        }

        public override void Submit()
        {
            base.Submit();
        }
    }
}
