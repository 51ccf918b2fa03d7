/*
 * Drives the title screen: on start it silences leftover audio and opens the first layout.
 * Choosing a game mode subscribes to DataManager's load-complete event and loads all saves
 * asynchronously, and only when that event fires does the pending layout open. Loading a slot
 * records it in DataManager, then a two-second scheduled delay passes before the title is unloaded
 * for the story or office scene.
 */
using System;
using UnityEngine;
using Debug = NoxLibrary.LogManager;

namespace wcbm
{
public class TitleSceneController : SceneController
{
    [SerializeField] private LayoutController loadLayout;

    public LayoutController LoadLayout => loadLayout;

    public GameMode CurrentGameMode { get; private set; }

    private LayoutController nextLayout;

    public bool canBackPreviousLayout;

    protected override void Start()
    {
        base.Start();
        // Audio stops are wrapped so that a failure in the audio manager cannot stop the first
        // layout from opening; any exception is discarded.
        try
        {
            App.AudioManager.StopDialogue();
            App.AudioManager.StopAmbiance();
            App.AudioManager.StopLoop();
            App.AudioManager.StopSfx();
        }
        catch (Exception)
        {
        }

        canBackPreviousLayout = true;

        ChangeLayout(layouts[0]);
    }

    public async void ChangeGameMode(LayoutController layout, GameMode gameMode)
    {
        try
        {
            CurrentGameMode = gameMode;
            // Kept until OnDataLoaded fires, because the layout switch waits until every save has
            // been loaded.
            nextLayout = layout;

            DataManager.OnLoadedAll += OnDataLoaded;

            await DataManager.LoadAllAsync(gameMode);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    private void OnDataLoaded()
    {
        // Unsubscribes itself, so each ChangeGameMode call switches layout once.
        DataManager.OnLoadedAll -= OnDataLoaded;
        ChangeLayout(nextLayout);
    }

    public void OnGameLoaded(GameMode gameMode, byte saveSlot)
    {
        if (gameMode != GameMode.StoryMode)
            StoryManager.SetActive(false);

        DataManager.CurrentSaveSlot = saveSlot;

        StartGame(gameMode == GameMode.StoryMode ? SceneName.Story : SceneName.Office);
    }

    public void StartGame(SceneName sceneName)
    {
        App.AudioManager.StopMusic();
        BlockInput = true;

        App.InputManager.ClearSelection();
        App.InputManager.StoreLastSelection(null);

        App.AudioManager.PlaySfx("UI-Start game-continue");

        // Career mode with zero owned boxers overrides the requested scene and sends the player to
        // recruitment.
        if (CurrentGameMode == GameMode.CareerMode)
            if (GameData.GetOwnedBoxers().Count == 0)
                sceneName = SceneName.Recruitment;

        App.GameManager.ShowLoadingCircle();

        Scheduler(() => { LoadScene(sceneName); }, 2f);
    }

    private void LoadScene(SceneName sceneName)
    {
        App.AudioManager.PlaySfx("window transition 1");
        App.GameManager.UnloadAndGo(sceneName);
    }

    public override void GoToPreviousLayout()
    {
        // Back navigation is refused on the root layout and whenever canBackPreviousLayout is
        // false.
        if (currentLayout == layouts[0] || !canBackPreviousLayout) return;

        base.GoToPreviousLayout();
    }
}
}
