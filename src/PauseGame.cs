/*
 * Runs the pause overlay as a singleton: the configured pause input toggles pausing during
 * dialogue or in the fight scene, which freezes time and pauses the audio channels, while arrow
 * keys and Enter choose between two buttons, options and return to title. Pause state lives in
 * static fields, so other code can query or block it through static methods; the instance holds
 * only the animator and the buttons. Unpause does nothing while options are open, which is why
 * ComingBackFromOptions has to run first.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

namespace wcbm
{
    public class PauseGame : SingletonMB<PauseGame>
    {       
        [SerializeField] protected InputType pauseKey;
        [SerializeField] protected Animator animator;
        [SerializeField] protected CustomButton[] selectables;

        /// <summary>
        /// These static fields are shared by every instance and outlive scene loads; blockPause,
        /// isOptionsAccessed or an open tutorial makes InputHandler drop every key.
        /// </summary>
        private static bool blockPause = false;
        private static bool isPaused;
        private static GameObject selector;
        public static bool isOptionsAccessed = false;
        static bool isAccessedFromFight = false;
        static GameObject fightSceneLastSelection;
        private int selectionIndex;
        
        private void Start() {
            selector = selectables[0].gameObject;
            isPaused = false;
        }

        private void OnEnable() {
            if (App.InputManager != null) {
                App.InputManager.OnInput += InputHandler;
            }
        }

        private void OnDisable() {
            if (App.InputManager != null) {
                App.InputManager.OnInput -= InputHandler;
            }
        }

        public static void BlockPause(bool isBlocking) {
            blockPause = isBlocking;
        }

        private void InputHandler(Key key) {
            // Arrow keys move the pause selection only while the game is paused.
            if (isOptionsAccessed || App.TutorialManager.IsOpen || blockPause || ((!isPaused) && (key == Key.DownArrow || key == Key.UpArrow)) ) return;

            // Recomputed on each key that gets past the guard; Pause and Unpause read this value
            // to decide whether to save or restore the fight scene's selection.
            isAccessedFromFight = App.GameManager.CurrentScene.Equals(SceneName.Fight.ToString());



            // Maps the serialized InputType to the Key that input arrives as; a type not listed
            // yields default(Key).
            var pauseButton = pauseKey switch {
                InputType.Confirm => Key.Confirm,
                InputType.Cancel => Key.Escape,
                InputType.Start => Key.Start,
                InputType.Delete => Key.Delete,
                InputType.North => Key.North,
                InputType.RightShoulder => Key.RightShoulder,
                InputType.LeftShoulder => Key.LeftShoulder,
                InputType.East => Key.East,
                _ => default
            };

            // The pause key toggles only during dialogue or in the fight scene.
            if (key.Equals(pauseButton) && (StoryManager.IsDialoguePlaying() || isAccessedFromFight)) {
                TogglePause();
                
                // TogglePause has already flipped isPaused, so this reads the new state: pausing
                // focuses the first button and unpausing clears the focus.
                if(isPaused) App.InputManager.StoreSelection(selectables[0].gameObject);
                else App.InputManager.ClearSelection();
            }
            else if (key.Equals(Key.Enter)) {
                if (isPaused) {
                    // Index 0 opens options and index 1 returns to the title, and the selection is
                    // cleared before either one.
                    switch (selectionIndex) {
                        case 0:
                            App.InputManager.ClearSelection();
                            OpenOptions();
                            break;

                        case 1:
                            App.InputManager.ClearSelection();
                            GoToMenu();
                            break;
                    }
                }
            }

            else if (key.Equals(Key.DownArrow)) {
                // Down focuses the first button (index 0) and Up the second (index 1), so
                // selectionIndex stays in step with what Enter acts on.
                App.InputManager.StoreSelection(selectables[0].gameObject);
                selectionIndex = 0;
            }

            else if (key.Equals(Key.UpArrow)) {
                App.InputManager.StoreSelection(selectables[1].gameObject);
                selectionIndex = 1;
            }
        }

        public void ChangeSelectionIndex(int num) {
            // Values outside 0..1 are clamped, so 5 becomes 1 and -2 becomes 0.
            selectionIndex = Mathf.Clamp(num, 0, 1);
        }

        public static void Pause() {
            
            App.AudioManager.PlaySfx("PauseMenu", 1);

            // isAccessedFromFight comes from the last key InputHandler handled, so a Pause called
            // from anywhere else uses that earlier value.
            if (isAccessedFromFight) {
                fightSceneLastSelection = EventSystem.current.currentSelectedGameObject;
            }

            App.AudioManager.PauseDialogue(true);  
            App.AudioManager.PauseAmbiance(true);
            App.AudioManager.PauseLoop(true);
            App.AudioManager.PauseCommentator(true);

            isPaused = true;
            Time.timeScale = 0; // Pause the game with 0
            RefreshPausedOverlayState();
        }

        public static void OpenOptions() {
            isOptionsAccessed = true;
            App.AudioManager.PlaySfx("window pop up", 1);
            App.GameManager.ShowOptions(true);
        }

        /// <summary>
        /// Until this runs, Unpause returns early and InputHandler ignores all input.
        /// </summary>
        public static void ComingBackFromOptions() {
            isOptionsAccessed = false;
            App.InputManager.StoreSelection(selector);
        }
        
        public static void Unpause() {
            if (isOptionsAccessed) return;

            App.AudioManager.PlaySfx("stamp", 1);
            isPaused = false;
            // Restores FightSpeedHandler.TimeScale, which the story-mode dialogue case below
            // overrides.
            Time.timeScale = FightSpeedHandler.TimeScale;

            if (GameData.GetGameMode() == GameMode.StoryMode) {
                if (StoryManager.IsDialoguePlaying()) {
                    Time.timeScale = 1;   // Force to be 1 since the GameMode.Story does not have slow button
                }
            }
            RefreshPausedOverlayState();

            if (isAccessedFromFight) {
                App.InputManager.StoreSelection(fightSceneLastSelection);
            }
        }

        public static void TogglePause() {
            if (isPaused) Unpause();
            else Pause();
            // Reports the state after the toggle; if Unpause returned early because options were
            // open, this still reports paused.
            App.AudioManager.OnPauseMenu(isPaused);
        }

        public static void GoToMenu() {
            App.AudioManager.StopAmbiance(0);
            App.AudioManager.StopDialogue(0);
            App.AudioManager.StopLoop(0);
            App.AudioManager.StopSfx(0);
            App.AudioManager.StopCommentator(0);

            App.AudioManager.PlayMusic(MusicType.Title, 1, 1.5f);
            App.AudioManager.PlaySfx("window transition 1");

            // Assigning null removes every OnInput subscriber, not only this class's handler.
            App.InputManager.OnInput = null;

            SingletonMB<PauseGame>.Instance.StopAllCoroutines();
            isPaused = false;
            // Time.timeScale is global, so it is set back to 1 here, otherwise the title scene
            // would start frozen.
            Time.timeScale = 1;

            RefreshPausedOverlayState();

            App.GameManager.SkipTitleSplashScreen = true;
            App.GameManager.UnloadScene(SceneName.Story);
            App.GameManager.UnloadScene(SceneName.Fight);
            
            App.GameManager.UnloadAndGo(SceneName.Title);
        }

        public static void RefreshPausedOverlayState() {
            // Unity's object check skips the call when the instance or its animator is missing or
            // destroyed; the animator's Enabled bool mirrors isPaused.
            if (SingletonMB<PauseGame>.Instance && SingletonMB<PauseGame>.Instance.animator) {
                SingletonMB<PauseGame>.Instance.animator.SetBool("Enabled", isPaused);
            }
        }

        public static bool IsGamePaused() => isPaused;
        
        public static bool IsPauseBlocked() => blockPause;
    }
}
