/*
 * Coordinates scene flow, money and options for the game, and builds the yearly fight calendar.
 * Awake hands the serialized managers to App, and Start builds the recurring fight list. Scenes
 * are loaded additively with activation held back, and Update finishes each load or unload on a
 * later frame, hiding the loading circle when it does. CurrentScene, LastScene and the two pending
 * operations are shared by the load, unload and Update paths, so a load or unload should go
 * through these methods rather than through SceneManager directly.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using Newtonsoft.Json;
using TMPro;
using UnityEngine.InputSystem;
using Febucci.UI;
using MoreLinq;
using Object = UnityEngine.Object;
using System.Linq.Expressions;

namespace wcbm {
    public class GameManager : MonoBehaviour {

        #region Constants

        /// <summary>
        /// Each sign carries the direction: decreases and reductions are negative, and gains are
        /// positive.
        /// </summary>
        public float ENERGY_DECREASE_PER_SKILL { get; } = -10;
        public float ENERGY_DECREASE_PER_WORKOUT { get; } = -6;
        public float ENERGY_GAIN_PER_REST { get; } = 8;
        public float STRESS_GAIN_PER_WORKOUT { get; } = 2;
        public float STRESS_REDUCE_PER_REST { get; } = -2;
		public int TRINKET_MAX_USES { get; } = 5;

		#endregion

		#region Variables

		[SerializeField] private BoxersManager boxersManager;
        [SerializeField] private StaffsManager staffsManager;
        [SerializeField] private ManagersManager managersManager;
        [SerializeField] private AudioManager audioManager;
        [SerializeField] private InputManager inputManager;
        [SerializeField] private AlertManager alertManager;
        [SerializeField] private OptionsController optionsController;
        [SerializeField] private AchievementsNotification achievementsNotification;
        [SerializeField] private HackHandler hackHandler;

        public HackHandler Hack => hackHandler;

        [Header("LOADING RELATED")]
        [SerializeField] private Animator loadingPanel;
        [SerializeField] private GameObject loadingCircle;

        //status
        private AsyncOperation loadScene;
        /// <summary>
        /// Pending unload, kept so Update can free unused assets and hide the circle when it
        /// completes.
        /// </summary>
        private AsyncOperation unloadScene;
        /// <summary>
        /// Accumulates only while isFirstLoad is true, and triggers the loading panel's jump to the
        /// title at 6.5 seconds.
        /// </summary>
        private float loadSplashTimer;
        private const float loadSplashTime = 6.5f;

		/// <summary>
		/// Filled by SetFightSchedules with the 13th and 27th of every month of the current year.
		/// </summary>
		public List<FightSchedule> RecurringFights { get; private set; } = new List<FightSchedule>();
        private bool isFirstLoad = true;

        public string CurrentScene { get; private set; } = null;
        public string LastScene { get; private set; } = null;

        /// <summary>
        /// Tells if we are putting a boxer back to roam.
        /// </summary>
        public bool IsComingBackFromFight { get; set; } = false;

        /// <summary>
        /// Tells if we have another boxer booked today while putting back one on the roam.
        /// </summary>
        public bool IsAnotherBoxerBooked { get; set; } = false;

        /// <summary>
        /// DEBUG ONLY!<br/>
        /// Decides whether or not to play the splash screen animation at the title.<br/>
        /// If set to false, will not flag false afterwards.
        /// </summary>
        public bool SkipTitleSplashScreen { get; set; } = false;

        public SceneController CurrentSceneController { get; set; }

        public DateCurrencyUI CurrentDateCurrency { get; set; }

		public bool IsTournamentsEnabled { get; set; } = false;
		public bool IsOptionsOpen { get; set; } = false;

        #endregion

        #region Functions

        private void Awake() {
            App.InitializeApplication(this, inputManager, audioManager, alertManager, boxersManager, staffsManager, managersManager);
            SkipTitleSplashScreen = false;
        }

        /// <summary>
        /// Builds the fight schedules after App has been initialized in Awake.
        /// </summary>
        private async void Start() {
            OnReady();
        }

        private void OnReady() {
            DataManager.OnLoadedAll -= OnReady;
            LocalizationManager.Initialization();

            SetFightSchedules();
        }

        /// <summary>
        /// With allowSceneActivation false, Unity holds async load progress at 0.9, so dividing by
        /// 0.9 and comparing to 1 detects "ready to activate". The final branch hides a circle left
        /// visible when nothing is pending.
        /// </summary>
        private void Update() { 
            if (isFirstLoad && (loadSplashTimer += Time.deltaTime) >= loadSplashTime)
                loadingPanel.GetComponent<LoadingScreenPanel>().GoToTitleNow();
            if (loadScene != null && CurrentScene != SceneName.System.ToString()) {
                if (Mathf.Approximately(loadScene.progress / 0.9f, 1)) {
                    loadScene.allowSceneActivation = true;
                    loadScene = null;
                    HideLoadingCircle();
                }
            } else if (unloadScene != null && unloadScene.isDone) {
                unloadScene = null;
                Resources.UnloadUnusedAssets();
                HideLoadingCircle();
            } else if (loadingCircle.activeSelf && unloadScene == null)
                HideLoadingCircle();
        }

        /// <summary>
        /// Asking for the scene already open disposes its audio and unloads it first, so the call
        /// reloads it. The new scene loads additively and stays inactive until Update sees it
        /// ready, then CheckLoadedScene picks its music.
        /// </summary>
        public void LoadScene(string sceneName) {
            if (sceneName.Equals(CurrentScene))
                if (SceneManager.GetSceneByName(CurrentScene).IsValid()) {
					CurrentSceneController?.AudioControl?.Dispose();
                    UnloadScene();
                }

            this.CurrentScene = sceneName;
            Debug.Log($"Loaded scene: {CurrentScene}");
            loadScene = SceneManager.LoadSceneAsync(CurrentScene, LoadSceneMode.Additive);
            loadScene.allowSceneActivation = false;

            CheckLoadedScene();
        }

        public void LoadScene(SceneName sceneName) {
            LoadScene(sceneName.ToString());
        }

        /// <summary>
        /// Fight, Title and Office stop the current music before starting their own. In story mode,
        /// other scenes start story music without stopping first, and every remaining scene plays
        /// the named track.
        /// </summary>
        private void CheckLoadedScene() {
            if (CurrentScene == SceneName.Fight.ToString()) {
                App.AudioManager.StopMusic(0f);
                App.AudioManager.PlayMusic(MusicType.Fight, 1f, 1.5f);
            }
            else if (CurrentScene == SceneName.Title.ToString()) {
                App.AudioManager.StopMusic(0f);
                App.AudioManager.PlayMusic(MusicType.Title, 1f, 1.5f);
            }
            else if (CurrentScene == SceneName.Office.ToString()) {
                App.AudioManager.StopMusic(0f);
                App.AudioManager.PlayMusic(MusicType.Office, 1.2f, 1.5f);
            }
            else if (GameData.GetGameMode() == GameMode.StoryMode) {
                App.AudioManager.PlayMusic(MusicType.Story, 0.7f, 1.5f);
            }
            else {
                App.AudioManager.PlayMusic("nq-Sports-Anthems-9", 1f, 1.5f);
            }

            App.AudioManager.RefreshSettings();
        }

        /// <summary>
        /// Does nothing when the current scene is not loaded. The circle is not shown for the
        /// System scene, and LastScene records what was left behind.
        /// </summary>
        public void UnloadScene() {
            if (!SceneManager.GetSceneByName(CurrentScene).IsValid())
                return;

            if (CurrentScene != SceneName.System.ToString())
                ShowLoadingCircle();

            LastScene = CurrentScene;
            unloadScene = SceneManager.UnloadSceneAsync(CurrentScene);
            Debug.Log($"Unloaded scene: {CurrentScene}");
        }

        /// <summary>
        /// Unloading the current scene by name sets CurrentScene to "None", so a later LoadScene of
        /// that name is not treated as a reload.
        /// </summary>
        public void UnloadScene(string sceneName) {
            if (!SceneManager.GetSceneByName(sceneName).IsValid())
                return;

            if (CurrentScene != SceneName.System.ToString())
                ShowLoadingCircle();

            LastScene = sceneName;
            unloadScene = SceneManager.UnloadSceneAsync(sceneName); 
            Debug.Log($"Unloading scene: {CurrentScene}");

            if (CurrentScene.Equals(sceneName))
                CurrentScene = "None";
        }

        /// <summary>
        /// Scans every loaded scene by name, instead of relying on GetSceneByName validity as the
        /// unload methods do.
        /// </summary>
        public bool CheckSceneOpen(string sceneName) {
            for (int i = 0; i < SceneManager.sceneCount; i++) {
                if (SceneManager.GetSceneAt(i).name == sceneName) {
                    return true;
                }
            }
            return false;
        }

        public void UnloadScene(SceneName sceneName) {
            UnloadScene(sceneName.ToString());
        }

        /// <summary>
        /// The order matters: the current scene's audio is disposed, and the scene is unloaded
        /// (which sets LastScene) before CurrentScene is replaced by the load.
        /// </summary>
        public void UnloadAndGo(SceneName sceneName) {
			CurrentSceneController?.AudioControl.Dispose();
            UnloadScene();
            LoadScene(sceneName);
        }

        /// <summary>
        /// Clearing isFirstLoad stops the splash timer in Update from firing again.
        /// </summary>
        public void GoToTitleNow() {
            isFirstLoad = false;
            LoadScene(App.BypassToScene.ToString());
        }

        public void ClearLastScene() {
            LastScene = null;
        }

        /// <summary>
        /// Zero or negative amounts are ignored. Each credit also adds to the "Moneybags"
        /// achievement progress.
        /// </summary>
        public void CreditMoney(int amount) {
            if (amount <= 0) return;
            GameData.SetCash(GameData.GetCash() + amount);
            AchievementsManager.GetAchievement("Moneybags").CurrentProgress += amount;
            UpdateCashUI(amount);
        }

        /// <summary>
        /// Fails without changing cash on a non-positive amount or an overdraft; for example, cash
        /// 100 and a debit of 150 gives -50, so it returns false.
        /// </summary>
        public bool DebitMoney(int amount) {
            if (amount <= 0) return false;
            int newCash = GameData.GetCash() - amount;
            if (newCash < 0) return false;
            GameData.SetCash(newCash);
            UpdateCashUI(-amount);
            return true;
        }

        /// <summary>
        /// The amount is signed, so debits are animated as losses.
        /// </summary>
        private void UpdateCashUI(int amount) {
            DateCurrencyUI.AnimateGain(amount);
            if (CurrentDateCurrency != null) {
                CurrentDateCurrency.UpdateDate();
            }
        }

        public void ShowOptions(Action onClose) {
            IsOptionsOpen = true;
            optionsController.ShowOptions(onClose);
        }
        /// <summary>
        /// Every overload marks options as open; nothing here sets the flag back to false.
        /// </summary>
        public void ShowOptions() {
            IsOptionsOpen = true;
            optionsController.ShowOptions();
        }

        public void ShowOptions(bool comingFromPause) {
            IsOptionsOpen = true;
            optionsController.ShowOptions(comingFromPause);
        }

        public void ShowOptions(Action onClose, TitleMainLayout layout) {
            IsOptionsOpen = true;
            optionsController.ShowOptions(onClose, layout);
        }

        private void SetFightSchedules() {
            // Falls back to year 1 when there is no current date. The loop yields 24 entries, the
            // 13th and 27th of each month, and appends to the list rather than replacing it.
            int currentYear = GameData.GetCurrentDate()?.Year ?? 1;
        
            for (int m = 1; m <= 12; m++) {
                for (int d = 1; d <= 28; d++) {
                    if (d == 13) {
						StoreFightDate(RecurringFights, d, m, currentYear, FightType.ChallengerTournament);    
					}

                    if (d == 27) {
                        StoreFightDate(RecurringFights, d, m, currentYear, FightType.ChallengerTournament);
                    }
                }
            }
        }

        private void StoreFightDate(List<FightSchedule> list, int day, int month, int year, FightType fightType) {
            FightSchedule fightSchedule = new FightSchedule(new LocalDate(day, month, year), fightType);
            list.Add(fightSchedule);
		}

		/// <summary>
		/// Always false when the boxer is not story-customized; otherwise true only for an exact,
		/// case-sensitive match with one of the eight listed names.
		/// </summary>
		public bool IsStoryBoxer(string name, bool isStoryCustomized) {
            if (!isStoryCustomized)
                return false;

            switch (name) {
                case "Teddy":
                case "Rocky":
                case "Axel":
                case "Jacqui":
                case "Sugar Ray":
                case "Sue":
                case "Sid":
                case "Dick":
                    return true;
            }

            return false;
        }

        public void ShowLoadingCircle() => loadingCircle.SetActive(true);
        public void HideLoadingCircle() => loadingCircle.SetActive(false);

        public void PlayAchievementNotification(Achievement ach) {
            achievementsNotification.Setup(ach);
        }



        #endregion
    }
}
