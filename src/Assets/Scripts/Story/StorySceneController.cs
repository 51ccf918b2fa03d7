/*
 * Runs a story scenario as an ordered list of dialogue assets. Start picks the scenario matching
 * the saved story key and resumes from the nearest checkpoint at or before the saved progress. It
 * also builds a per-scenario controller from the same index. PlayScene loads or unloads the extra
 * scenes a dialogue asks for, saves progress at checkpoints and hands the dialogue to the UI. The
 * UI's completion callback, FinishedScene, then chooses what follows: the ending, a cinematic, a
 * scene change, a choice prompt, a custom callback, a jump, or the next index. The end, fake end
 * and cinematic overlays each subscribe an Enter-key handler; their Finish method removes it, then
 * a coroutine waits for the closing animation.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace wcbm
{
public class StorySceneController : SceneController
{
    [SerializeField] private Canvas sceneCanvas;

    [SerializeField] private StoryDialogueUI storyDialogueUI;

    [SerializeField] private StoryDialoguePrompt storyPrompt;

    [SerializeField] private ScenariosSO scenariosSO;
    
    [SerializeField] private FacilitySO gymSO;

    public FacilitySO GymSO => gymSO;
    
    [SerializeField] private FacilitySO clinicSO;

    public FacilitySO ClinicSO => clinicSO;
    
    [SerializeField] private FacilitySO loungeSO;

    public FacilitySO LoungeSO => loungeSO;
    
    [Header("Scenario Story Dialogues")]
    [SerializeField] private StoryDialogueSO[] scrappyEntrepreneur;
    [SerializeField] private StoryDialogueSO[] familyFeud;
    [SerializeField] private StoryDialogueSO[] brocktonBomber;
    [SerializeField] private StoryDialogueSO[] uppercutsAndSnowglobes;
    [SerializeField] private StoryDialogueSO[] sugarTheStory;
    [SerializeField] private StoryDialogueSO[] becomingRespectively;
    [SerializeField] private StoryDialogueSO[] tigerLilly;
    [SerializeField] private StoryDialogueSO[] teddyRoosevelt;

    [SerializeField] private Animator endScene;

    [SerializeField] private Animator cinematic;

    [SerializeField] private NewUnlockableBoxerUI boxerPrompt;
    
    /// <summary>
    /// One index selects from this array, scenariosSO.scenarios and the cases of
    /// InstantiateScenarioController, so their orders must match.
    /// </summary>
    private StoryDialogueSO[][] allScenarios;
    
    [SerializeField] private GameObject pauseMenu;

    [SerializeField] private GameObject dialoguePromptButtons;

    [SerializeField] private GameObject endSkipButton;

    [SerializeField] private GameObject fakeEndSkipButton;

    private StoryDialogueSO[] curScenarioScenes;

    private StoryDialogueSO currentScene;

    public Scenario CurrentScenario { get; private set; }

    public GameObject DialoguePromptButtons => dialoguePromptButtons;

    public StoryDialogueSO CurrentScene => currentScene;

    private ScenarioController scenarioController;

    private StoryScenario storyKey;

    /// <summary>
    /// Position in curScenarioScenes of the dialogue now playing.
    /// </summary>
    private int sceneIndex;
    private int totalScenes;
    /// <summary>
    /// Time scale saved when a scene starts; it is restored only on the plain-advance path at the
    /// end of FinishedScene.
    /// </summary>
    private float tempTimeScale;
    /// <summary>
    /// Index of the last scene that started or ended in the fight scene, replayed by
    /// RevertSceneBeforeFight; -1 until such a scene is reached.
    /// </summary>
    private int sceneIndexBeforeFight = -1;

    protected override void Start()
    {
        // Falls back to default settings when none are saved, so a voice volume is still applied.
        if (!DataManager.TryLoadSettings(out SettingsData settings))
            settings = new SettingsData();

        App.AudioManager.UpdateDialogueVolume(settings.voiceVolume);

        StoryManager.SetActive(true);
        StoryManager.SetStorySceneController(this);


        // Array order is the scenario index: for example, index 1 is sugarTheStory, and case 1
        // below builds Scenario_SugarRay.
        allScenarios = new[]
        {
            scrappyEntrepreneur,             
            sugarTheStory,                
            familyFeud,                   
            teddyRoosevelt,               
            uppercutsAndSnowglobes,       
            tigerLilly,                   
            becomingRespectively,         
            brocktonBomber
        };

        sceneCanvas.renderMode = RenderMode.ScreenSpaceCamera;
        // Puts the canvas one unit in front of the first camera found, so the UI renders through
        // that camera.
        sceneCanvas.worldCamera = FindObjectOfType<Camera>();
        sceneCanvas.planeDistance = 1;

        storyKey = GameData.GetCurrentStoryScenario();

        Debug.Log($"[StorySceneController] storyKey: {storyKey}");

        // FindIndex returns -1 when no scenario's ID equals the story key.
        var scenarioIndex = Array.FindIndex(scenariosSO.scenarios, scene => scene.scenarioID.Equals(storyKey));
        Debug.Log($"[cont] scenarioIndex: {scenarioIndex}");
        CurrentScenario = scenariosSO.scenarios[scenarioIndex];
        curScenarioScenes = allScenarios[scenarioIndex];
        totalScenes = curScenarioScenes.Length;
        // Resumes at a checkpoint rather than at the exact saved index.
        sceneIndex = GetLastSceneCheckpoint(GameData.GetScenarioProgress(storyKey));
        InstantiateScenarioController(scenarioIndex);

        PlayScene();
    }

    /// <summary>
    /// Walks backward from the given index to the nearest dialogue flagged as a checkpoint,
    /// returning 0 if none is flagged; with checkpoints at 0 and 4, a saved progress of 6 resumes
    /// at 4.
    /// </summary>
    private int GetLastSceneCheckpoint(int index)
    {
        for (int i = index; i >= 0; i--)
        {
            if (curScenarioScenes[i].Checkpoint)
            {
                return i;
            }
        }

        return 0;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Clears the reference registered in Start, so StoryManager no longer points at this
        // controller once it is disabled.
        StoryManager.SetStorySceneController(null);
    }

    public void PlayNextScene()
    {
        // Starts story music only when it is not already playing, so advancing scenes does not
        // restart the track.
        if (!App.AudioManager.IsPlayingMusicType(MusicType.Story))
            App.AudioManager.PlayMusic(MusicType.Story, .7f, 1.5f);
        sceneIndex++;
        PlayScene();
    }

    public void PlayNextScene(StoryDialogueSO storyDialogue)
    {
        // Jumps by asset reference instead of by index; choice prompts and CustomNextDialogue use
        // this overload.
        sceneIndex = Array.FindIndex(curScenarioScenes, dialogue => dialogue == storyDialogue);

        if (sceneIndex == -1)
        {
            Debug.LogError("Could not find storyDialogue...");
            return;
        }

        PlayScene();
    }

    private void PlayScene()
    {
        // Remembers the current time scale and forces normal speed so the dialogue runs even if
        // the game was paused.
        tempTimeScale = Time.timeScale;
        Time.timeScale = 1;

        //      this check is to prevent story dialogues from auto pausing the title scene
        if (App.GameManager.CurrentScene == SceneName.Title.ToString())
            return;


        // Resets the per-scene flags before this scene's own settings are applied.
        StoryManager.SetPopupPlayed(false);
        StoryManager.SetReturningToOffice(false);

        App.AudioManager.StopDialogue();
        App.AudioManager.StopAmbiance();
        App.AudioManager.StopLoop();

        App.AudioManager.StopCommentator();
        App.AudioManager.StopSfx();


        // Reaching a checkpoint saves progress at once; GetLastSceneCheckpoint resumes from this
        // on the next load.
        currentScene = curScenarioScenes[sceneIndex];
        if (currentScene.Checkpoint)
        {
            GameData.SetScenarioProgress(storyKey, sceneIndex);
            GameData.Save();
        }

        Debug.Log("(Playing scene: " + currentScene.name + ")");

        StoryManager.SetDialoguePlaying(true);

        if (currentScene.Ambiance != null)
        {
            App.AudioManager.PlayAmbiance(currentScene.Ambiance, 2);
        }

        StoryManager.SetActionIdentifier(currentScene.ActionIdentifier);


        // With no start scene, the dialogue plays over the story scene itself, so whatever other
        // scene is open is unloaded, unless it is the fight scene.
        if (currentScene.StartScene == SceneName.None)
        {
            if (!App.GameManager.CurrentScene.Equals(SceneName.Fight.ToString()))
                if (!App.GameManager.CurrentScene.Equals(SceneName.Story.ToString()))
                    App.GameManager.UnloadScene(App.GameManager.CurrentScene);

            pauseMenu.SetActive(true);

            storyDialogueUI.gameObject.SetActive(true);
        }
        else
        {
            // The office and recruitment scenes hide the story pause menu.
            if (currentScene.StartScene == SceneName.Office || currentScene.StartScene == SceneName.Recruitment)
                pauseMenu.SetActive(false);
            else
                pauseMenu.SetActive(true);

            // Pause is blocked during fights, and the index is recorded so RevertSceneBeforeFight
            // can replay from this scene.
            if (currentScene.StartScene == SceneName.Fight)
                PauseGame.BlockPause(true);

            if (currentScene.StartScene.Equals(SceneName.Fight))
                sceneIndexBeforeFight = sceneIndex;

            // just gotta shamelessly hard code this part in
            if (currentScene.StartScene.ToString() != App.GameManager.CurrentScene)
            {
                // don't want to unload the fight scene while in story mode, because it takes a while to load 
                if (!currentScene.StartScene.Equals(SceneName.Fight))
                    if (App.GameManager.CurrentScene != SceneName.Story.ToString())
                        App.GameManager.UnloadScene(App.GameManager.CurrentScene);
            }


            var shouldUnloadAndLoadScene = true;

            if (currentScene.StartScene == SceneName.Office)
                if (!currentScene.ActionIdentifier.Equals("Return_Control") &&
                    !currentScene.ActionIdentifier.Equals("Return_Control_and_Fight") &&
                    !currentScene.ActionIdentifier.Equals("Return_Control_Scheduled") &&
                    !currentScene.ActionIdentifier.Equals("Block_Schedule_Return_Control"))
                    shouldUnloadAndLoadScene = false;


            // Scenes other than the office load only when the fight scene is not currently open;
            // an office start scene is loaded through one branch or the other.
            if (shouldUnloadAndLoadScene && !App.GameManager.CurrentScene.Equals(SceneName.Fight.ToString()))
                App.GameManager.LoadScene(currentScene.StartScene);
            else if (currentScene.StartScene == SceneName.Office)
                App.GameManager.LoadScene(currentScene.StartScene);


            // Flags the return to the office, which was reset to false near the top of this
            // method.
            if (currentScene.StartScene == SceneName.Office)
                StoryManager.SetReturningToOffice(true);


            // The story dialogue box is hidden whenever the dialogue plays inside another scene.
            storyDialogueUI.gameObject.SetActive(false);
        }


        Debug.Log("(Still trying to play scene: " + currentScene.name + ")");

        // The scenario controller inspects the scene before its dialogue starts; the UI calls
        // FinishedScene when the dialogue is over.
        scenarioController.CheckActionIdentifiers(currentScene);

        scenarioController.CheckDialogueModifiers(currentScene);

        scenarioController.CheckCharacterPortrait(currentScene);

        storyDialogueUI.PlayDialogue(currentScene, FinishedScene);
    }

    /// <summary>
    /// The checks below run in order, and the first flag that matches returns, so only a scene with
    /// none of them falls through to PlayNextScene.
    /// </summary>
    private void FinishedScene()
    {
        StoryManager.SetDialoguePlaying(false);
        if (currentScene.IsFinalDialogue)
        {
            PlayEnd();

            // After the final dialogue, the story save slot is deleted, so this playthrough can no
            // longer be loaded.
            DataManager.DeleteSlot(GameMode.StoryMode, DataManager.CurrentSaveSlot);

            return;
        }

        if (currentScene.IsCinematic)
        {
            PlayCinematic();

            return;
        }
        
        // Returns without advancing, leaving the next step to another caller.
        if (currentScene.IsUnlockingBoxer)
        {
            return;
        }

        App.AudioManager.StopAmbiance();

        // Disable non-functional dialogue box
        if (currentScene.StoryDialogueSteps == null || currentScene.StoryDialogueSteps.Count == 0)
        {
            // A scene with no steps leaves no usable dialogue box, so the box is hidden.
            storyDialogueUI.gameObject.SetActive(false);
        }

        // An end scene is handled like a start scene in PlayScene, with two differences: pause is
        // blocked for every end scene, not just fights, and the method returns without advancing
        // the index.
        if (currentScene.EndScene != SceneName.None)
        {
            if (currentScene.EndScene == SceneName.Office || currentScene.EndScene == SceneName.Recruitment)
                pauseMenu.SetActive(false);
            else
                pauseMenu.SetActive(true);

            PauseGame.BlockPause(true);

            if (currentScene.EndScene.Equals(SceneName.Fight))
                sceneIndexBeforeFight = sceneIndex;


            if (currentScene.EndScene.ToString() != App.GameManager.CurrentScene)
                if (!currentScene.EndScene.Equals(SceneName.Fight))
                    if (App.GameManager.CurrentScene != SceneName.Story.ToString())
                        App.GameManager.UnloadScene(App.GameManager.CurrentScene);

            var shouldUnloadAndLoadScene = true;

            if (currentScene.EndScene == SceneName.Office)
                if (!currentScene.ActionIdentifier.Equals("Return_Control") &&
                    !currentScene.ActionIdentifier.Equals("Return_Control_and_Fight") &&
                    !currentScene.ActionIdentifier.Equals("Return_Control_Scheduled") &&
                    !currentScene.ActionIdentifier.Equals("Block_Schedule_Return_Control"))
                    shouldUnloadAndLoadScene = false;


            if (shouldUnloadAndLoadScene && !App.GameManager.CurrentScene.Equals(SceneName.Fight.ToString()))
                App.GameManager.LoadScene(currentScene.EndScene);
            else if (currentScene.EndScene == SceneName.Office)
                App.GameManager.LoadScene(currentScene.EndScene);

            storyDialogueUI.gameObject.SetActive(false);

            return;
        }

        // A break dialogue stops the chain here.
        if (currentScene.BreakDialogue)
        {
            return;
        }

        if (currentScene.DialogueChoices != null && currentScene.DialogueChoices.Length != 0)
        {
            // The prompt receives PlayNextScene(StoryDialogueSO) as its callback, so a choice
            // jumps to the chosen dialogue asset.
            storyPrompt.Setup(scenariosSO, currentScene, PlayNextScene);
            return;
        }

        if (currentScene.CallCustomAction)
        {
            StoryManager.OnCustomCallback();
            return;
        }

        if (currentScene.CustomNextDialogue != null)
        {
            PlayNextScene(currentScene.CustomNextDialogue);
            return;
        }

        if (currentScene.DialogueBranches != null && currentScene.DialogueBranches.Length != 0)
        {
            scenarioController.CheckDialogueBranches(currentScene);
            return;
        }

        // Only this plain-advance path restores the time scale saved by PlayScene.
        Time.timeScale = tempTimeScale;

        Debug.Log($"2 -- Temp time scale {tempTimeScale} / time scale {Time.timeScale}");

        PlayNextScene();
    }

    public void RevertSceneBeforeFight()
    {
        // Replays from the scene recorded when a fight was entered.
        sceneIndex = sceneIndexBeforeFight;
        PlayScene();
    }

    public void ShowUnlockedBoxer(Boxer boxer)
    {
        boxerPrompt.gameObject.SetActive(true);
        boxerPrompt.UpdateBoxerInfo(boxer, CurrentScenario.boxerDescription);
    }

    public void ResetAndFinishScene()
    {
        // Unloads the current extra scene, shows the dialogue box again, and advances the same way
        // as FinishedScene's jump-or-next cases.
        App.GameManager.UnloadScene();
        storyDialogueUI.gameObject.SetActive(true);

        if (currentScene.CustomNextDialogue != null)
        {
            PlayNextScene(currentScene.CustomNextDialogue);
            return;
        }

        PlayNextScene();
    }

    /// <summary>
    /// Marks the current scenario unlocked, checks an achievement and plays the end animation;
    /// FinishEnd, reached by Enter or the skip button, later returns to the title.
    /// </summary>
    public void PlayEnd()
    {
        dialoguePromptButtons.SetActive(false);

        if (App.GameManager.CheckSceneOpen(SceneName.Fight.ToString()))
            App.GameManager.UnloadScene(SceneName.Fight);

        GameData.AddUnlockedScenarios(GameData.GetCurrentStoryScenario());
        AchievementsManager.CheckAnOpenBookAchivement();

        storyDialogueUI.gameObject.SetActive(false);
        endScene.gameObject.SetActive(true);
        endSkipButton.SetActive(true);
        fakeEndSkipButton.SetActive(false);
        App.InputManager.OnInput += InputHandlerForEnd;
        endScene.SetTrigger("StartEnd");
    }

    /// <summary>
    /// Plays the same end animation with its own skip button; FinishFakeEnd then continues the
    /// story instead of leaving it.
    /// </summary>
    public void PlayFakeEnd()
    {
        storyDialogueUI.gameObject.SetActive(false);
        endScene.gameObject.SetActive(true);
        endSkipButton.SetActive(false);
        fakeEndSkipButton.SetActive(true);
        App.InputManager.OnInput += InputHandlerForFakeEnd;
        endScene.SetTrigger("StartEnd");
    }

    private void InputHandlerForEnd(Key obj)
    {
        if (obj == Key.Enter)
            FinishEnd();
    }

    private void InputHandlerForFakeEnd(Key obj)
    {
        if (obj == Key.Enter)
            FinishFakeEnd();
    }

    public void FinishFakeEnd()
    {
        App.InputManager.OnInput -= InputHandlerForFakeEnd;
        fakeEndSkipButton.SetActive(false);
        StartCoroutine(FinishFakeEndRoutine());
    }

    public void FinishEnd()
    {
        App.InputManager.OnInput -= InputHandlerForEnd;
        // Time scale is reset here because FinishEndRoutine waits with WaitForSeconds, which
        // counts scaled time and would not finish at a scale of zero.
        Time.timeScale = 1;
        endSkipButton.SetActive(false);
        StartCoroutine(FinishEndRoutine());
    }


    public void PlayCinematic()
    {
        dialoguePromptButtons.SetActive(false);

        App.InputManager.StoreCurrentSelection();
        App.InputManager.ClearSelection();
        // The cinematic image comes from the current scenario's data, not from the scene asset.
        cinematic.GetComponent<Image>().sprite = CurrentScenario.scenarioCinematic;

        if (App.GameManager.CheckSceneOpen(SceneName.Fight.ToString()))
            App.GameManager.UnloadScene(SceneName.Fight);

        cinematic.gameObject.SetActive(true);
        App.InputManager.OnInput += InputHandlerForCinematic;
        cinematic.transform.GetComponentInChildren<Button>().gameObject.SetActive(true);
        cinematic.SetTrigger("StartCinematic");
    }

    private void InputHandlerForCinematic(Key obj)
    {
        if (obj == Key.Enter)
        {
            FinishCinematic();
        }
    }

    public void FinishCinematic()
    {
        App.InputManager.OnInput -= InputHandlerForCinematic;
        // Restores the selection stored by PlayCinematic.
        App.InputManager.ReselectLastInput();
        cinematic.transform.GetComponentInChildren<Button>().gameObject.SetActive(false);
        StartCoroutine(FinishCinematicRoutine());
    }

    private IEnumerator FinishFakeEndRoutine()
    {
        endScene.SetTrigger("EndEnd");

        yield return new WaitForSeconds(1.5f);

        storyDialogueUI.gameObject.SetActive(true);
        endSkipButton.SetActive(true);
        fakeEndSkipButton.SetActive(false);
        endScene.gameObject.SetActive(false);

        PlayNextScene();
    }

    private IEnumerator FinishEndRoutine()
    {
        endScene.SetTrigger("EndEnd");

        // Waits 1.5 seconds of scaled time for the EndEnd animation before leaving.
        yield return new WaitForSeconds(1.5f);

        App.GameManager.IsComingBackFromFight = false;
        App.AudioManager.PlaySfx("window transition 1");
        App.GameManager.UnloadScene(SceneName.Fight);
        // The fight and story scenes are unloaded explicitly before UnloadAndGo takes the game
        // back to the title.
        App.GameManager.UnloadScene(SceneName.Story);
        App.GameManager.UnloadAndGo(SceneName.Title);
        StoryManager.SetActive(false);
    }

    private IEnumerator FinishCinematicRoutine()
    {
        cinematic.SetTrigger("EndCinematic");

        yield return new WaitForSeconds(1f);
        cinematic.gameObject.SetActive(false);

        PlayNextScene();
    }

    public void DisableDialogueUI()
    {
        storyDialogueUI.gameObject.SetActive(false);
    }

    /// <summary>
    /// Cases follow the scenario order built in Start; an index outside 0 to 7 leaves
    /// scenarioController unset.
    /// </summary>
    private void InstantiateScenarioController(int index)
    {
        switch (index)
        {
            case 0:
                scenarioController = new Scenario_ScrappyEntrepreneur(this);
                break;

            case 1:
                scenarioController = new Scenario_SugarRay(this);
                break;

            case 2:
                scenarioController = new Scenario_FamilyFeud(this);
                break;

            case 3:
                scenarioController = new Scenario_Teddy(this);
                break;

            case 4:
                scenarioController = new Scenario_UppercutsAndSnowglobes(this);
                break;

            case 5:
                scenarioController = new Scenario_TigerLilly(this);
                break;

            case 6:
                scenarioController = new Scenario_Becoming(this);
                break;

            case 7:
                scenarioController = new Scenario_RockyMarciano(this);
                break;
        }
    }

    /// <summary>
    /// Delegates the check to the scenario-specific rules for the current scene.
    /// </summary>
    public bool CheckScenarioNextSceneConditions()
    {
        return scenarioController.CheckNextSceneConditions(currentScene);
    }
}
}
