/*
 * Holds static references to the shared managers so any code can reach them as App.GameManager,
 * App.AudioManager and so on. InitializeApplication assigns seven of them in one call and then
 * runs TrinketTextSO.Init, while the tutorial manager is assigned on its own through
 * SetTutorialManager. Until those calls run, the properties are null, so code such as
 * AlertManager.Update that reads App.InputManager depends on initialization having happened first.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;
using Debug = UnityEngine.Debug;

namespace wcbm
{
    /// <summary>
    /// A global static class holding references to commonly used controllers/util classes
    /// </summary>
    public static class App
    {
        #region Properties
        /// <summary>
        /// Setters are private, so only the two methods below can change these references.
        /// </summary>
        public static GameManager GameManager { get; private set; }
        public static AudioManager AudioManager { get; private set; }
        public static AlertManager AlertManager { get; private set; }
        public static InputManager InputManager { get; private set; }
        public static BoxersManager BoxersManager { get; private set; }
        public static StaffsManager StaffsManager { get; private set; }
        public static ManagersManager ManagersManager { get; private set; }

        public static TutorialManager TutorialManager { get; private set; }

        /// <summary>
        /// A plain public static field rather than a property, so any code can assign or read it
        /// directly.
        /// </summary>
        public static SceneBypass BypassToScene;
        #endregion

        public static void InitializeApplication(GameManager gameManager, InputManager inputManager, AudioManager audioManager, AlertManager alertManager, BoxersManager boxersManager, StaffsManager staffsManager, ManagersManager managersManager)
        {
            GameManager = gameManager;
            InputManager = inputManager;
            AudioManager = audioManager;
            AlertManager = alertManager;
            BoxersManager = boxersManager;
            StaffsManager= staffsManager;
            ManagersManager = managersManager;
            TrinketTextSO.Init();
        }

        /// <summary>
        /// Kept separate from InitializeApplication, so TutorialManager stays null until this is
        /// called.
        /// </summary>
        public static void SetTutorialManager(TutorialManager tutorialManager)
        {
            TutorialManager = tutorialManager;
        }
    }
}
