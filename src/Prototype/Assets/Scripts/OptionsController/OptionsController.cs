/*
 * Drives the options screen: it loads saved settings into choice fields, toggles and sliders, lets
 * arrow, Space and Escape keys move through and change them, and writes the chosen values back
 * through DataManager. A ShowOptions overload activates the object, whose OnEnable reloads the UI
 * and subscribes InputHandler, and closing runs an outro that unblocks scene input, fires
 * callbacks and deactivates the object again. Volume sliders are previewed live through
 * AudioManager. A resolution or screen-mode change is applied at once and followed by a countdown,
 * after which the previous mode is restored, while two further confirm presses during it save the
 * new one. A non-null resChangeCoro is the shared flag that switches saving, cancelling and
 * navigation into that confirmation mode.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.InputSystem;
using TMPro;
using Febucci.UI;
using NoxLibrary;

namespace wcbm {

    public class OptionsController : MonoBehaviour
    {
        
        /// <summary>
        /// Callback run by OnWaitClose after the outro; the parameterless and bool overloads of
        /// ShowOptions set it to null.
        /// </summary>
        private System.Action onClose;
        /// <summary>
        /// Items that the up and down keys cycle through, in array order; itemSelectionIndex
        /// indexes this array and wraps at both ends.
        /// </summary>
        [SerializeField] private Selectable[] selectables;
        /// <summary>
        /// Seconds counted down in ApplySettings; the loop shows every value from this one down to
        /// 0 inclusive, so 10 gives eleven one-second steps.
        /// </summary>
        [SerializeField] private int resolutionConfirmationTimer;
        [SerializeField] private Animator animatorController;
        [SerializeField] private string animInState;
        [SerializeField] private string animOutState;
        /// <summary>
        /// Its choice list holds boxed (width, height) tuples, which GetSelectedSettingsData and
        /// ApplySettings cast back.
        /// </summary>
        [SerializeField] private ChoiceField resolutionField;
        /// <summary>
        /// ChosenIndex doubles as the language code that is saved in settings and mapped to a
        /// language name in OnSelectSave.
        /// </summary>
        [SerializeField] private ChoiceField languageField;
        [SerializeField] private ChoiceField fightSpeedField;
        /// <summary>
        /// ReloadUIValues turns this toggle or fullscreenToggle on from the live
        /// Screen.fullScreenMode, and ApplySettings reads both of them.
        /// </summary>
        [SerializeField] private Toggle windowedToggle;
        [SerializeField] private Toggle fullscreenToggle;
        /// <summary>
        /// The row that horizontal input targets; the ON and OFF toggles below hold the actual
        /// value, and only the ON one is read when saving. fogToggle and its pair work the same
        /// way.
        /// </summary>
        [SerializeField] private Toggle cameraShakeToggle;
        [SerializeField] private Toggle cameraShakeToggleON;
        [SerializeField] private Toggle cameraShakeToggleOFF;
        [SerializeField] private Toggle fogToggle;
        [SerializeField] private Toggle fogToggleON;
        [SerializeField] private Toggle fogToggleOFF;
        [SerializeField] private Slider masterVolumeSlider;
        [SerializeField] private Slider musicSlider;
        [SerializeField] private Slider sfxSlider;
        [SerializeField] private Slider voiceSlider;
        /// <summary>
        /// Panel shown while a changed resolution waits for confirmation.
        /// </summary>
        [SerializeField] private GameObject resChangeConfirmation;
        [SerializeField] private TextAnimatorPlayer resChangeConfirmationText;
        /// <summary>
        /// Keyboard and gamepad variants of the confirmation hint; DetermineControlSceheme shows
        /// exactly one of them.
        /// </summary>
        [SerializeField] private TMP_Text resChangeTextKB;
        [SerializeField] private TMP_Text resChangeTextGamepad;
        [SerializeField] private GameObject twitchIntegrationPrompt;
        [SerializeField] private GameObject creditPrefab;
        /// <summary>
        /// Latest volume values; ReloadUIValues seeds them from saved data, the slider handlers
        /// overwrite them, and GetSelectedSettingsData saves them.
        /// </summary>
        private float tempMasterVolume;
        private float tempMusicVolume;
        private float tempVoiceVolume;
        private float tempSfxVolume;
        private float confirmPressCount;
        private int previousLanguage;
        private int itemSelectionIndex;

        /// <summary>
        /// When true, InputHandler ignores every key; OnSelectTwitch and OnSelectCredits set it,
        /// and nothing in this class clears it.
        /// </summary>
        public bool blockOptionControls;

        /// <summary>
        /// Set only by ShowOptions(bool), so the other overloads leave the last value in place;
        /// OnWaitClose reads it to call PauseGame.ComingBackFromOptions.
        /// </summary>
        private bool comingFromPause;
        /// <summary>
        /// Set only by the two-argument overload and otherwise kept from earlier calls; OnWaitClose
        /// clears its accessedOption flag.
        /// </summary>
        private TitleMainLayout toClose;

        /// <summary>
        /// Confirm presses counted while a resolution change is pending; the second one saves.
        /// </summary>
        private int numConfirmKeyPress;
        
        /// <summary>
        /// Non-null while a resolution change waits for confirmation; OnChangeVertically,
        /// OnChangeHorizontally, OnSelectSave and OnSelectCancel all branch on it.
        /// </summary>
        private EasyCoroutine resChangeCoro;
        /// <summary>
        /// Screen size and mode captured just before ApplySettings changes them, and restored by
        /// RevertResChange.
        /// </summary>
        private int previousWidth, previousHeight;
        private FullScreenMode previousFullScreen;

        /// <summary>
        /// The four ShowOptions overloads differ only in which of onClose, toClose and
        /// comingFromPause they set. Activating the object runs OnEnable, which reloads values and
        /// subscribes input, before focus is placed on the resolution box and the hint text is
        /// matched to the control scheme. Scene input stays blocked until OnWaitClose releases it.
        /// </summary>
        public void ShowOptions(System.Action onClose)
        {
            this.onClose = onClose;

            if (App.GameManager.CurrentSceneController != null)
            {
                App.GameManager.CurrentSceneController.BlockInput = true;
            }
            
            gameObject.SetActive(true);
            App.InputManager.StoreSelection(resolutionField.ChoiceBox.gameObject);

            DetermineControlSceheme();
        }

        /// <summary>
        /// Same as the first overload, and also remembers the title layout whose accessedOption
        /// flag is cleared on close.
        /// </summary>
        public void ShowOptions(System.Action onClose, TitleMainLayout toClose)
        {
            this.onClose = onClose;
            this.toClose = toClose;

            if (App.GameManager.CurrentSceneController != null)
            {
                App.GameManager.CurrentSceneController.BlockInput = true;
            }
            
            gameObject.SetActive(true);
            App.InputManager.StoreSelection(resolutionField.ChoiceBox.gameObject);
            
            DetermineControlSceheme();
        }

        public void ShowOptions()
        {
            this.onClose = null;
            if (App.GameManager.CurrentSceneController != null)
            {
                App.GameManager.CurrentSceneController.BlockInput = true;
            }

            gameObject.SetActive(true);
            App.InputManager.StoreSelection(resolutionField.ChoiceBox.gameObject);
            DetermineControlSceheme();
        }

        /// <summary>
        /// Clears onClose and records whether the screen was opened from pause.
        /// </summary>
        public void ShowOptions(bool comingFromPause)
        {
            this.onClose = null;
            this.comingFromPause = comingFromPause;
            if (App.GameManager.CurrentSceneController != null)
            {
                App.GameManager.CurrentSceneController.BlockInput = true;
            }

            gameObject.SetActive(true);
            App.InputManager.StoreSelection(resolutionField.ChoiceBox.gameObject);
            DetermineControlSceheme();
        }
        
        // Start is called before the first frame update
        void Start()
        {
            // Listeners are attached once here. Unity runs OnEnable before Start, so the first
            // ReloadUIValues sets the sliders before these listeners exist, and that first load
            // does not push volumes to AudioManager.
            resolutionField.ChoiceButtonLeft.onClick.AddListener(() => OnChangeResolution(-1));
            resolutionField.ChoiceButtonRight.onClick.AddListener(() => OnChangeResolution(1));
            
            languageField.ChoiceButtonLeft.onClick.AddListener(() => OnChangeLanguage(-1));
            languageField.ChoiceButtonRight.onClick.AddListener(() => OnChangeLanguage(1));
            
            fightSpeedField.ChoiceButtonLeft.onClick.AddListener(() => OnChangeFightSpeed(-1));
            fightSpeedField.ChoiceButtonRight.onClick.AddListener(() => OnChangeFightSpeed(1));
            
            // The slider listeners ignore the value they are passed and read the slider directly.
            masterVolumeSlider.onValueChanged.AddListener(a => OnMasterVolumeChanged());
            musicSlider.onValueChanged.AddListener(a => OnMusicVolumeChanged());
            sfxSlider.onValueChanged.AddListener(a => OnSfxVolumeChanged());
            voiceSlider.onValueChanged.AddListener(a => OnVoiceVolumeChanged());
            
            resChangeCoro = null;
        }

        /// <summary>
        /// Load saved settings data and use it on the UI
        /// </summary>
        private void ReloadUIValues()
        {
            SettingsData settingsdata;
            if (!DataManager.TryLoadSettings(out settingsdata))
                // default settings if there is no value for the settings that can be loaded
                settingsdata = new SettingsData();
            
            // The screen-mode toggles follow the live window, not the saved fullScreenMode;
            // exclusive and borderless fullscreen both count as fullscreen, and every other mode
            // counts as windowed.
            switch (Screen.fullScreenMode)
            {
                case FullScreenMode.ExclusiveFullScreen:
                case FullScreenMode.FullScreenWindow:
                    fullscreenToggle.isOn = true;
                    break;
                case FullScreenMode.Windowed:
                case FullScreenMode.MaximizedWindow:
                default:
                    windowedToggle.isOn = true;
                    break;
            }

            // Screen.resolutions lists each size once per refresh rate, so keeping only width and
            // height and applying Distinct leaves one entry per size; 1920x1080 at 60 Hz and at
            // 144 Hz become a single "1920 x 1080" choice.
            var resolutions = Screen.resolutions
                .Select(res => (res.width, res.height))
                .Distinct();

            resolutionField.SetChoiceList(resolutions.Select(a => (object)a).ToList(),
                resolutions.ToStringList(res => $"{res.width} x {res.height}"));
            // The initial entry is picked from the current window size, not from the saved
            // settings.
            resolutionField.SetChoice(resolutions.IndexOf((Screen.width, Screen.height)));

            // Order matters here: the chosen index is saved as the language code, and OnSelectSave
            // maps 0 to English through 8 to Russian in this same order, so both lists must change
            // together.
            languageField.SetChoiceList(new List<string> {
                LocalizationManager.RealtimeTextLocalization("English"),
                LocalizationManager.RealtimeTextLocalization("Spanish"),
                LocalizationManager.RealtimeTextLocalization("French"),
                LocalizationManager.RealtimeTextLocalization("German"),
                LocalizationManager.RealtimeTextLocalization("Italian"),
                LocalizationManager.RealtimeTextLocalization("Japanese"),
                LocalizationManager.RealtimeTextLocalization("Simplified Chinese"),
                LocalizationManager.RealtimeTextLocalization("Brazilian Portuguese"),
                LocalizationManager.RealtimeTextLocalization("Russian")
            });
            
            languageField.SetChoice(settingsdata.language);

            // The chosen index, 0 for Normal through 3 for 4x, is what gets saved as fightSpeed.
            fightSpeedField.SetChoiceList(new List<string> {
                LocalizationManager.RealtimeTextLocalization("Normal"),
                LocalizationManager.RealtimeTextLocalization("2x Fast"),
                LocalizationManager.RealtimeTextLocalization("3x Fast"),
                LocalizationManager.RealtimeTextLocalization("4x Fast"),
            });
            fightSpeedField.SetChoice(settingsdata.fightSpeed);
            
            // Only the ON or the OFF toggle matching the saved flag is switched on here.
            if (settingsdata.cameraShakeEnabled)
            {
                cameraShakeToggleON.isOn = true;
            }
            else
            {
                cameraShakeToggleOFF.isOn = true;
            }

            if (settingsdata.fogEnabled)
            {
                fogToggleON.isOn = true;
            }
            else
            {
                fogToggleOFF.isOn = true;
            }

            // The temp values are set first, so they are correct even when a slider assignment
            // fires no change event. When a value does change, the slider listener also sends it
            // to AudioManager, which undoes any unsaved volume preview.
            tempMasterVolume = settingsdata.masterVolume;
            tempMusicVolume = settingsdata.musicVolume;
            tempSfxVolume = settingsdata.sfxVolume;
            tempVoiceVolume = settingsdata.voiceVolume;
            
            masterVolumeSlider.value = tempMasterVolume;
            musicSlider.value = tempMusicVolume;
            sfxSlider.value = tempSfxVolume;
            voiceSlider.value = tempVoiceVolume;
        }
        
        private IEnumerator OnWaitReloadUIValues(float delay)
        {
            // Waits in unscaled time, so the delay still passes while Time.timeScale is zero, for
            // example during pause.
            yield return new WaitForSecondsRealtime(delay);
            
            ReloadUIValues();
        }

        private void OnEnable()
        {
            // Runs on every activation, so each opening starts navigation at the first selectable
            // and shows saved values rather than leftover ones.
            itemSelectionIndex = 0;
            
            ReloadUIValues();

            if (App.InputManager != null)
            {
                App.InputManager.OnInput += InputHandler;    
            }
        }

        private void OnDisable()
        {
            // Releases the directional block that ApplySettings may have set, returns the
            // highlight to the underlying layout outside fight and story scenes, unsubscribes so
            // the hidden screen ignores keys, and stops coroutines running on this component.
            if (App.InputManager.BlockDirectionals)
            {
                App.InputManager.BlockDirectionals = false;
            }
            
            if (App.GameManager.CurrentSceneController != null)
            {
                // only highlight the layout's selectable if we're not in a fight or story scene
                if (App.GameManager.CurrentScene != SceneName.Fight.ToString() && App.GameManager.CurrentScene != SceneName.Story.ToString())
                {
                    App.GameManager.CurrentSceneController.CurrentLayout.HighlightSelectable();
                }
            }
            
            if (App.InputManager != null)
            {
                App.InputManager.OnInput -= InputHandler;    
            }

            StopAllCoroutines();
        }
        
        /// <summary>
        /// Handles input events
        /// </summary>
        private void InputHandler(Key key)
        {
            if (blockOptionControls)
            {
                return;
            }
            
            // Space saves, Escape cancels and the arrow keys navigate; all other keys are ignored.
            switch (key)
            {
                case Key.Space:
                    OnSelectSave();
                    break;
                case Key.Escape:
                    OnSelectCancel();
                    break;
                case Key.LeftArrow:
                    OnChangeHorizontally(-1);
                    break;
                case Key.RightArrow:
                    OnChangeHorizontally(1);
                    break;
                case Key.UpArrow:
                    OnChangeVertically(-1);
                    break;
                case Key.DownArrow:
                    OnChangeVertically(1);
                    break;
            }
        }

        private void OnChangeVertically(int dir)
        {
            // can't navigate options while in resolution confirmation screen
            if (resChangeCoro != null)
            {
                return;
            }
            
            App.AudioManager.PlaySfx("UI select 2", 0.7f);

            // Wraps in both directions: with five selectables, moving down from index 4 gives 5,
            // which exceeds maxIdx and becomes 0, and moving up from 0 gives -1, which becomes 4.
            // The index is tracked here and is not read back from the current selection.
            int maxIdx = selectables.Length - 1;
            itemSelectionIndex += dir;
            itemSelectionIndex = (itemSelectionIndex < 0) ? maxIdx : (itemSelectionIndex > maxIdx) ? 0 : itemSelectionIndex;
            App.InputManager.StoreSelection(selectables[itemSelectionIndex].gameObject);
        }
        
        private void OnChangeHorizontally(int dir)
        {
            // can't navigate options while in resolution confirmation screen
            if (resChangeCoro != null)
            {
                return;
            }
            
            // Acts on whichever object the input manager has selected, so it only works while that
            // object is one of these five controls; fight speed plays no sound on this path.
            var obj = App.InputManager.GetCurrentSelection();
            if (obj == resolutionField.ChoiceBox.gameObject)
            {
                App.AudioManager.PlaySfx("UI select 2", 0.7f);
                OnChangeResolution(dir);
            }
            else if (obj == languageField.ChoiceBox.gameObject)
            {
                App.AudioManager.PlaySfx("UI select 2", 0.7f);
                OnChangeLanguage(dir);
            }
            else if (obj == fightSpeedField.ChoiceBox.gameObject)
            {
                OnChangeFightSpeed(dir);
            }
            else if (obj == cameraShakeToggle.gameObject)
            {
                OnChangeCameraShake(dir);
            }
            else if (obj == fogToggle.gameObject)
            {
                OnChangeFog(dir);
            }
        }
        
        public void OnChangeResolution(int dir)
        {
            resolutionField.OnChangeField(dir);
        }

        private void OnChangeLanguage(int dir)
        {
            // Records the index before stepping; the game language itself only switches when
            // OnSelectSave runs.
            previousLanguage = languageField.ChosenIndex;
            
            languageField.OnChangeField(dir);
        }

        private void OnChangeFightSpeed(int dir)
        {
            fightSpeedField.OnChangeField(dir);
        }

        private void OnChangeCameraShake(int dir)
        {
            // A positive direction selects ON and a negative one selects OFF, so repeated presses
            // in one direction keep the same value instead of toggling.
            if (dir > 0)
            {
                cameraShakeToggleON.isOn = true;
            }
            else
            {
                cameraShakeToggleOFF.isOn = true;
            }
            
            App.AudioManager.PlaySfx("UI select 2", 0.7f);
        }
        
        private void OnChangeFog(int dir)
        {
            // Same rule as camera shake: right selects ON and left selects OFF.
            if (dir > 0)
            {
                fogToggleON.isOn = true;
            }
            else
            {
                fogToggleOFF.isOn = true;
            }
            
            App.AudioManager.PlaySfx("UI select 2", 0.7f);
        }
        
        public void OnChangeCameraShake()
        {
            (cameraShakeToggleON.isOn, cameraShakeToggleOFF.isOn) = (cameraShakeToggleOFF.isOn, cameraShakeToggleON.isOn);
        }
        
        public void OnChangeFog()
        {
            (fogToggleON.isOn, fogToggleOFF.isOn) = (fogToggleOFF.isOn, fogToggleON.isOn);
        }

        private void OnMasterVolumeChanged()
        {
            // Each volume handler records the value for saving and applies it at once, so the
            // change is audible before anything is saved.
            tempMasterVolume = masterVolumeSlider.value;
            App.AudioManager.UpdateMasterVolume(masterVolumeSlider.value);
        }

        private void OnMusicVolumeChanged()
        {
            tempMusicVolume = musicSlider.value;
            // The music slider also drives the ambiance volume.
            App.AudioManager.UpdateMusicVolume(musicSlider.value);
            App.AudioManager.UpdateAmbianceVolume(musicSlider.value);
        }

        private void OnSfxVolumeChanged()
        {
            tempSfxVolume = sfxSlider.value;
            App.AudioManager.UpdateSfxVolume(sfxSlider.value);
        }

        private void OnVoiceVolumeChanged()
        {
            tempVoiceVolume = voiceSlider.value;
            App.AudioManager.UpdateDialogueVolume(voiceSlider.value);
        }
        
        /// <summary>
        /// This is called when the player selects the Apply options selectable or
        /// when the player keeps pressing the confirm button during the resolution confirmation screen
        /// </summary>
        public void OnSelectSave()
        {
            // Input manager updates stay frozen until SaveAndClose or CloseResChange releases
            // them; the early return during confirmation leaves them frozen.
            App.InputManager.BlockInputManagerUpdate = true;
            
            var settings = GetSelectedSettingsData();
            
            SettingsData previousSettings;
            // If previousSettings comes back null, the ?. comparisons below treat every value as
            // changed: the language is applied, and the resolution path is taken.
            DataManager.TryLoadSettings(out previousSettings);

            // The language is applied before the confirmation branch, so it takes effect even on
            // presses that only count toward confirming a resolution. Indices follow the
            // languageField list, and unknown values fall back to English.
            if (settings.language != previousSettings?.language)
            {
                switch(settings.language)
                {
                    case 1:
                        LocalizationManager.SetLanguage("Spanish");
                        break;
                    case 2:
                        LocalizationManager.SetLanguage("French");
                        break;
                    case 3:
                        LocalizationManager.SetLanguage("German");
                        break;
                    case 4:
                        LocalizationManager.SetLanguage("Italian");
                        break;
                    case 5:
                        LocalizationManager.SetLanguage("Japanese");
                        break;
                    case 6:
                        LocalizationManager.SetLanguage("Simplified Chinese");
                        break;
                    case 7:
                        LocalizationManager.SetLanguage("Brazilian Portuguese");
                        break;
                    case 8:
                        LocalizationManager.SetLanguage("Russian");
                        break;
                    case 0:
                    default:
                        LocalizationManager.SetLanguage("English");
                        break;
                }
            }

            // During confirmation a press only counts. The first press raises the count to 1 and
            // returns; the second reaches 2, resets it, closes the panel and saves the new
            // resolution.
            if (resChangeCoro != null)
            {
                numConfirmKeyPress++;
            
                if (numConfirmKeyPress >= 2)
                {
                    numConfirmKeyPress = 0;
                    CloseResChange();
                    SaveAndClose();
                }
            
                return;
            }
            
            // An unchanged size and screen mode need no confirmation, so the other settings are
            // saved straight away.
            if (settings.screenWidth == previousSettings?.screenWidth &&
                settings.screenHeight == previousSettings?.screenHeight &&
                settings.fullScreenMode == previousSettings?.fullScreenMode)
            {
                SaveAndClose();
                return;
            }
            
            // Otherwise the new mode is applied through ApplySettings. Storing that coroutine in
            // resChangeCoro switches the other handlers into confirmation mode.
            if (resChangeCoro == null && !settings.Equals(previousSettings))
            {
                confirmPressCount = 0;
                EasyCoroutine.StartNew(ref resChangeCoro, ApplySettings());
                return;
            }
            
            SaveAndClose();
        }

        public SettingsData GetSelectedSettingsData()
        {
            // The cast assumes ChosenObj is one of the boxed (int, int) tuples stored by
            // ReloadUIValues; anything else throws InvalidCastException. Fullscreen is recorded as
            // ExclusiveFullScreen, and the volumes come from the temp fields.
            var choice = ((int screenWidth, int screenHeight))resolutionField.ChosenObj;

            return new SettingsData(
                fullscreenToggle.isOn ? FullScreenMode.ExclusiveFullScreen : FullScreenMode.Windowed,
                choice.screenWidth,
                choice.screenHeight,
                cameraShakeToggleON.isOn,
                fogToggleON.isOn,
                tempMasterVolume,
                tempMusicVolume,
                tempSfxVolume,
                tempVoiceVolume,
                fightSpeedField.ChosenIndex,
                languageField.ChosenIndex);
        }
        
        // convenience functions:

        public void SaveAndClose()
        {
            // Releases the freeze set in OnSelectSave, then saves the current UI values and starts
            // the outro.
            App.InputManager.BlockInputManagerUpdate = false;

            DataManager.SaveSettings(GetSelectedSettingsData());
            Close();
        }

        /// <summary>
        /// Apply settings from the settings UI
        /// </summary>
        public IEnumerator ApplySettings()
        {
            // Focus is stored and then cleared, with directional input blocked, so the arrow keys
            // cannot move focus while the countdown panel is up; ReselectLastInput brings the
            // stored focus back each second.
            App.InputManager.BlockDirectionals = true;
            App.InputManager.StoreCurrentSelection();
            App.InputManager.ClearSelection();
            
            // store current resolution before change
            previousWidth = Screen.width;
            previousHeight = Screen.height;
            previousFullScreen = Screen.fullScreenMode;

            var choice = ((int screenWidth, int screenHeight))resolutionField.ChosenObj;
            
            // change game resolution
            var nextFullScreen = fullscreenToggle.isOn && !windowedToggle.isOn ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed;
            // The window is changed and the panel shown only when size or mode differ. The target
            // mode is borderless FullScreenWindow when the fullscreen toggle is on and the
            // windowed toggle is off, and Windowed otherwise.
            if (previousWidth != choice.screenWidth || previousHeight != choice.screenHeight ||
                nextFullScreen != previousFullScreen)
            {
                Screen.SetResolution(choice.screenWidth, choice.screenHeight,
                    fullscreenToggle.isOn && !windowedToggle.isOn);
                
                if (App.GameManager.CurrentSceneController != null)
                {
                    App.GameManager.CurrentSceneController.BlockInput = true;
                }
                
                resChangeConfirmation.SetActive(true);
            }
            
            // Counts down in real time, so it also runs while the game is paused. With a timer of
            // 5 the text shows 5, 4, 3, 2, 1, 0, one second each, about six seconds in all. Each
            // step unblocks scene input and reselects the stored focus.
            for (var i = resolutionConfirmationTimer; i >= 0; i--) {
                resChangeConfirmationText.ShowText(i.ToString());
                yield return new WaitForSecondsRealtime(1f);
                
                if (App.GameManager.CurrentSceneController != null)
                {
                    App.GameManager.CurrentSceneController.BlockInput = false;
                }
                
                App.InputManager.ReselectLastInput();
            }

            // When the countdown finishes, the previous size and mode are restored.
            StartCoroutine(RevertResChange());
        }

        private IEnumerator RevertResChange()
        {
            Screen.SetResolution(previousWidth, previousHeight, previousFullScreen);

            // Waits one frame before reloading, because Unity applies a resolution change at the
            // end of the frame; reading Screen values at once would still return the new size.
            yield return null;
            
            ReloadUIValues();
            CloseResChange();
        }

        private void CloseResChange()
        {
            // Leaves confirmation mode: navigation restarts at the first item, both input blocks
            // are lifted, focus returns to the resolution box, the panel hides and resChangeCoro
            // is disposed through its ref.
            itemSelectionIndex = 0;
            App.InputManager.BlockDirectionals = false;
            App.InputManager.BlockInputManagerUpdate = false;
            App.InputManager.StoreSelection(resolutionField.ChoiceBox.gameObject);
            resChangeConfirmation.SetActive(false);
            EasyCoroutine.Dispose(ref resChangeCoro);
        }

        public void OnSelectCancel()
        {
            // During confirmation, Escape reverts the resolution at once instead of closing the
            // screen.
            if (resChangeCoro != null)
            {
                StartCoroutine(RevertResChange());
                return;
            }
            
            // Otherwise unsaved choices are discarded by reloading saved values after 0.5 s, the
            // same delay the outro waits.
            StartCoroutine(OnWaitReloadUIValues(0.5f));
            Close();
        }
        
        /// <summary>
        /// Closes the options layout
        /// </summary>
        private void Close()
        {
            StartCoroutine(OnWaitClose(0.5f));
        }

        private IEnumerator OnWaitClose(float delay)
        {
            // The outro animation and sound start at once; the state changes below wait for the
            // delay in real time.
            animatorController.Play(animOutState);
            App.AudioManager.PlaySfx("UI back 2", 1f, 0f);

            yield return new WaitForSecondsRealtime(delay);
            
            // unblock input
            if (App.GameManager.CurrentSceneController != null)
            {
                App.GameManager.CurrentSceneController.BlockInput = false;
            }
            
            // Scene input is released and IsOptionsOpen cleared before onClose runs. Deactivation
            // comes last and triggers OnDisable, with its highlight and unsubscribe steps.
            App.GameManager.IsOptionsOpen = false;
            onClose?.Invoke();
            
            if (comingFromPause)
            {
                PauseGame.ComingBackFromOptions();
            }

            if (toClose != null)
            {
                toClose.accessedOption = false;
            }
            
            gameObject.SetActive(false);
        }

        public void OnSelectTwitch()
        {
            // Options keys are ignored and focus is cleared, so input reaches the prompt rather
            // than the options behind it.
            blockOptionControls = true;
            App.InputManager.ClearSelection();
            twitchIntegrationPrompt.SetActive(true);
        }
        
        public void OnSelectCredits()
        {
            // Works like the Twitch prompt, and also freezes input manager updates.
            blockOptionControls = true;
            App.InputManager.BlockInputManagerUpdate = true;
            App.InputManager.ClearSelection();
            creditPrefab.SetActive(true);
        }

        private void DetermineControlSceheme()
        {
            // Shows the keyboard hint for the keyboard scheme and the gamepad hint for any other
            // scheme.
            if (App.InputManager.GetControlScheme == WCBMControlScheme.Keyboard)
            {
                resChangeTextKB.gameObject.SetActive(true);
                resChangeTextGamepad.gameObject.SetActive(false);
            }
            else
            {
                resChangeTextKB.gameObject.SetActive(false);
                resChangeTextGamepad.gameObject.SetActive(true);
            }
        }
    }
}
