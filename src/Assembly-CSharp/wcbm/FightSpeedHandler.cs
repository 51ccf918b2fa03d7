/*
 * Keeps the fight speed as a static index from 0 to 3, which maps to a time scale of 1x to 4x. The
 * index is loaded from saved settings in Start, moved up and down by the E and Q keys, and written
 * back by SaveSpeedSettings. A new index changes Time.timeScale only while EnableChangeSpeed is in
 * effect. DisableChangeSpeed puts the time scale back to 1 unless the game is paused.
 * ApplyNewSpeed is the one place that turns the index into an animator state and a time scale.
 * While story dialogue plays, it holds the time scale at 1 instead.
 */
using UnityEngine;
using UnityEngine.InputSystem;

namespace wcbm
{
    public class FightSpeedHandler : SingletonMB<FightSpeedHandler> 
    {
        protected Animator GetAnimator
        {
            get
            {
                // Caches the Animator on first use. Unity's bool check also treats a destroyed
                // component as missing, so the component is fetched again.
                if (!_animator)
                    return _animator = GetComponent<Animator>(); 
                else
                    return _animator;
            }
        }

        public static int TimeScale
        {
            get
            {
                // Reports 1 when there is no instance or speed changes are off. Otherwise it
                // reports the 1-based speed, for example _index 2 gives 3.
                if (Instance && Instance._canChangeSpeed)
                    return _index + 1; 
                else
                    return 1;
            }
        }
        
        private Animator _animator;
        /// <summary>
        /// Static, so the chosen index outlives any one handler instance. SetNewSpeed clamps it to
        /// the range 0 to 3.
        /// </summary>
        private static int _index;
        private bool _canChangeSpeed;
        private SettingsData settings;

        private void Start()
        {
            // If loading fails, _index keeps whatever static value it already had and the settings
            // field is not assigned.
            if (DataManager.TryLoadSettings(out SettingsData settings))
            {
                this.settings = settings;
                _index = settings.fightSpeed;
            }
            // _canChangeSpeed starts out false, so before EnableChangeSpeed runs this call only
            // updates the animator state.
            ApplyNewSpeed();
        }

        private void OnEnable()
        {
            if (App.InputManager != null)
            {
                // Subscribed here and removed in OnDisable, so a disabled handler stops reacting
                // to keys.
                App.InputManager.OnInput += InputHandler;
            }
        }

        private void OnDisable()
        {
            if (App.InputManager != null)
            {
                App.InputManager.OnInput -= InputHandler;
            }
        }

        private void InputHandler(Key key)
        {
            // Key presses are ignored while a tutorial is open or the game is paused.
            if (App.TutorialManager.IsOpen)
                return;

            if (PauseGame.IsGamePaused())
                return;
            
            if (key == Key.E)
            {
                OnChangeSpeed(1);
            }
            else if (key == Key.Q)
            {
                OnChangeSpeed(-1);
            }
        }

        /// <param name="dir">Pass 1 for increasing 2x, 3x and 4x, or -1 for decreasing them</param>
        public void OnChangeSpeed(int dir)
        {
            // Turns the index into a 1-based speed and steps it. For example, index 1 (2x) with
            // dir 1 calls SetNewSpeed(3), which stores index 2.
            SetNewSpeed(_index + dir + 1);  
        }
        
        public void SetNewSpeed(int newSpeed)
        {
            if(!_canChangeSpeed)
                return;
            
            // Turns the 1-based speed into an index and clamps it. At 4x, pressing E gives
            // newSpeed 5 and index 3, which equals the current index, so nothing changes.
            int newIdx = Mathf.Clamp(newSpeed - 1, 0, 3);

            if(newIdx == _index)
                return;
            
            _index = newIdx;

            ApplyNewSpeed();
        }

        private void ApplyNewSpeed()
        {
            // During story dialogue the time scale is forced to 1 without checking _canChangeSpeed
            // or pause, and the animator is left as it is.
            if (StoryManager.IsActive() && StoryManager.IsDialoguePlaying())
                Time.timeScale = 1;
            else
            {
                switch (_index)
                {
                    case 0:
                        ChangeAnimation("Activate1x");
                        ChangeTimeScale(1);
                        break;
                    case 1:
                        ChangeAnimation("Activate2x");
                        ChangeTimeScale(2);
                        break;
                    case 2:
                        ChangeAnimation("Activate3x");
                        ChangeTimeScale(3);
                        break;
                    case 3:
                        ChangeAnimation("Activate4x");
                        ChangeTimeScale(4);
                        break;
                }
            }
        }
        
        private void ChangeAnimation(string anim)
        {
            GetAnimator.Play(anim);
        }

        private void ChangeTimeScale(float timeScale)
        {
            // Leaves Time.timeScale alone while paused or while speed changes are off. The
            // animation still switches either way.
            if(_canChangeSpeed && !PauseGame.IsGamePaused())
                Time.timeScale = timeScale;
        }

        public void EnableChangeSpeed()
        {
            _canChangeSpeed = true;
            // Reapplies the stored index at once, so a speed chosen earlier takes effect as soon
            // as changes are allowed.
            ApplyNewSpeed();
        }

        public void DisableChangeSpeed()
        {
            if (!PauseGame.IsGamePaused())
                Time.timeScale = 1;
            
            _canChangeSpeed = false;
        }

        public void SaveSpeedSettings()
        {
            // Reloads the stored settings first, so only fightSpeed is overwritten and the other
            // saved fields are kept.
            if (DataManager.TryLoadSettings(out SettingsData settings))
                this.settings = settings;
            
            this.settings.fightSpeed = _index;
            DataManager.SaveSettings(this.settings);
        }
    }
}
