/*
 * Runs a boxing match scene. Start finds today's fight event, picks the scheduled owned boxer,
 * shows the arena and hands setup to FightManager. PrepareFight, given an opponent, configures
 * both sides and opens the pre-match UI, whose callback BeginFight creates FightJudges and starts
 * BeginFightRoutine. That coroutine plays the ring-girl intro when it applies, then starts
 * RunTimer, a 20-second round clock that calls EndRound at zero. CheckAttack resolves each punch
 * by rolling miss, dodge, crit and block, with story-mode overrides. EndRound either loops back to
 * BeginFightRoutine through the end-of-round UI or calls EndMatch, which settles the result, runs
 * the closing animations and shows results before OnExitFight writes them back.
 */
using System.Collections;
using UnityEngine;
using System.Linq;
using TMPro;
using UnityEngine.Serialization;
using UnityEngine.UI;
using System.Collections.Generic;
using Febucci.UI;
using UnityEngine.InputSystem;

namespace wcbm
{
	/// <summary>
	/// Holds a male and a female boxer controller for each side. PrepareFight activates only the
	/// one that matches each boxer's GetIsFemale, and the PlayerController and OpponentController
	/// properties return that same one.
	/// </summary>
	public class FightSceneController : SceneController
	{
		/// <summary>
		/// Created in Start and set to null in OnExitFight, so it can only be used between those
		/// two calls.
		/// </summary>
		private FightManager fightManager;

		private FightResultsController resultsController;

		#region FightBoxerController

		/// <summary>
		/// FormerlySerializedAs lets Unity load a value saved under the name given in the attribute
		/// into this field.
		/// </summary>
		[FormerlySerializedAs("playerController")]
		[SerializeField] private FightBoxerController malePlayerController;

		[FormerlySerializedAs("opponentController")]
		[SerializeField] private FightBoxerController maleOpponentController;

		[SerializeField] private FightBoxerController femalePlayerController;

		[SerializeField] private FightBoxerController femaleOpponentController;

		public FightManager FightManager => fightManager;

		#endregion FightBoxerController

		#region Layouts

		[SerializeField]
		
		private MatchResultLayout matchResult;
		/// <summary>
		/// Casts the base class's second layout slot; the as cast yields null when that slot holds
		/// something other than a PostMatchLayout.
		/// </summary>
		public PostMatchLayout PostMatch => layouts[1] as PostMatchLayout;
		[SerializeField] private PreMatchUI preMatch;
		[SerializeField] private StoryDialogueUI dialogueUI;
		[SerializeField] private FightSpeedHandler fightSpeed;
		[SerializeField] private RoundAnnouncer roundAnnouncer;
		[SerializeField] private TMP_Text roundHeaderText;
		[SerializeField] private EndOfRoundUI endOfRoundUI;
		[SerializeField] private EndOfRoundUI startOfRoundUI;
		[SerializeField] private RoundListUI roundListUI;
		[SerializeField] private TrinketReceivedUI trinketsUI;
		[SerializeField] private KnockoutUI knockoutUI;

		[SerializeField]
		private List<TextMeshProUGUI> leftBoxerStats = new List<TextMeshProUGUI>();

		[SerializeField]
		private List<TextMeshProUGUI> rightBoxerStats = new List<TextMeshProUGUI>();
		public TrinketReceivedUI TrinketsUI => trinketsUI;
		public KnockoutUI KnockOutUI => knockoutUI;

		#endregion Layouts

		#region CosmeticSetups

		[SerializeField]
		private TMP_Text timerText;

		/// <summary>
		/// Original local scale of each HUD object, captured in FightStarter in the same order as
		/// huds, so HideHUDs(false) can restore each one by index after its x scale was collapsed
		/// to 0.
		/// </summary>
		private List<Vector3> scaleHolder = new List<Vector3>();

		/// <summary>
		/// Seconds left in the current round. ResetMatch sets it to 20, and RunTimer lowers it by
		/// one per tick until it reaches 0.
		/// </summary>
		private int timer;

		[SerializeField]
		private GameObject[] arenas;

		[SerializeField]
		private BoxerStatsSettings boxerSettings;

		[SerializeField]
		private GameObject[] huds;

		#endregion CosmeticSetups

		[SerializeField]
		private GameObject fightLoading;

		public BoxerStatsSettings BoxerSettings => boxerSettings;

		/// <summary>
		/// Calls GetComponent on every access rather than caching the result.
		/// </summary>
		public FightSimpleLoading FightLoading => fightLoading.GetComponent<FightSimpleLoading>();

		[SerializeField]
		private GameObject commentatorSubtitles;

		[SerializeField]
		private float commentatorFadeOutTime = 3f;

		public bool showedQualifier;
		/// <summary>
		/// Set to true while the end-of-round UI is shown and back to false when BeginFightRoutine
		/// starts the next round.
		/// </summary>
		public bool onEndOfRound;
		/// <summary>
		/// EndRound ends the match by decision once the judges' round count reaches this value.
		/// </summary>
		public const int MAX_ROUNDS = 10;

		private CalendarEvent fightEvent;

		private FightType currentFightType;
		public Animator fightSceneAnimator;

		/// <summary>
		/// Shared handle passed by ref to EasyCoroutine.StartNew each time a round routine or the
		/// end-of-match animations start.
		/// </summary>
		private EasyCoroutine fightCoroutine;

		public RefereeAnimator referee;

		public GameObject[] endMatchParticles;
		
		private Animator _cameraAnimator;

		/// <summary>
		/// Read from the saved settings in OnEnable; gates the camera shake that CheckAttack plays
		/// on each landed punch.
		/// </summary>
		private bool cameraShake;
		public Animator ringGirl;

		public GameObject ringGirlSkipButton;

		/// <summary>
		/// Seconds since the ring-girl intro began. RingGirlAnimationRoutine advances it together
		/// with audienceApplauseTimer, and BeginFightRoutine waits on both.
		/// </summary>
		private float ringGirlWaitTimer;

		public bool isRingGirlAnimating;

		private bool skipRingGirlAnimation;

		/// <summary>
		/// Whole seconds of round time across the whole match. PrepareFight resets it to 0,
		/// RunTimer adds one per tick, and EndMatch passes it to the quick win and quick loss
		/// records.
		/// </summary>
		public int timePassed;

		private float audienceApplauseTimer;

		[SerializeField]
		private GameObject[] fogs;

		private bool fogEnabled;

		/// <summary>
		/// Set by ResetFight and cleared again at the start of PrepareFight.
		/// </summary>
		public bool IsResetFight;

		public bool IsNerfingOpponent;

		public int NumberOfLoss;
		/// <summary>
		/// Outcome flags for the latest punch. CheckAttack sets them and EndRound clears them, so
		/// they only describe the current round.
		/// </summary>
		public bool DidPlayerCrit;
		public bool DidOpponentCrit;
		public bool DidPlayerDodge;
		public bool DidOpponentDodge;
		public bool DidPlayerBlock;
		public bool DidOpponentBlock;

		/// <summary>
		/// Chooses between the two player controllers by BoxerPlayer's GetIsFemale. It returns null
		/// until FightStarter has set BoxerPlayer.
		/// </summary>
		public FightBoxerController PlayerController
		{
			get
			{
				if (BoxerPlayer != null)
				{
					if (!BoxerPlayer.GetIsFemale())
					{
						return malePlayerController;
					}
					return femalePlayerController;
				}
				return null;
			}
		}
		/// <summary>
		/// Same choice for the opponent side. It stays null until PrepareFight assigns
		/// BoxerOpponent.
		/// </summary>
		public FightBoxerController OpponentController
		{
			get
			{
				if (BoxerOpponent != null)
				{
					if (!BoxerOpponent.GetIsFemale())
					{
						return maleOpponentController;
					}
					return femaleOpponentController;
				}
				return null;
			}
		}
		public Boxer BoxerPlayer { get; private set; }

		public Boxer BoxerOpponent { get; private set; }

		public FightJudges FightJudges { get; private set; }

		public bool IsFightOngoing { get; private set; }

		/// <summary>
		/// Reads the judges' round count, or 0 before BeginFight creates FightJudges.
		/// BeginFightRoutine treats it as the number of rounds already finished and labels the next
		/// one CurrentRound + 1.
		/// </summary>
		public int CurrentRound
		{
			get { return FightJudges?.RoundsCount ?? 0; }
		}

		/// <summary>
		/// Invoked by RunTimer once per tick with the seconds left in the round.
		/// </summary>
		public System.Action<int> RoundTimer;

		/// <summary>
		/// True while no result is set. PrepareFight sets the result back to None, and EndMatch,
		/// PauseKOAnimation and ForceEndMatch set a final one.
		/// </summary>
		public bool IsMatchOngoing => GetFightResult == FightResult.None;

		public bool IsPreMatchOpen => preMatch.gameObject.activeSelf;

		public PreMatchUI PreMatch => preMatch;

		public FightResult GetFightResult { get; private set; }

		public CalendarEvent FightEvent => fightEvent;

		public FightType CurrentFightType => currentFightType;

		public static TournamentSO NamedTournament { get; set; }
		
		#region LifeCycle

		/// <summary>
		/// Subscribes InputHandler so Enter can skip the ring-girl intro. BeginFightRoutine
		/// unsubscribes it after the intro and ResetFight subscribes it again. Default settings are
		/// used when loading fails, so camera shake and fog always get a value.
		/// </summary>
		protected override void OnEnable()
		{
			base.OnEnable();
			if (App.InputManager != null)
			{
				App.InputManager.OnInput += InputHandler;
			}
			if (!DataManager.TryLoadSettings(out SettingsData settings))
			{
				settings = new SettingsData();
			}
			cameraShake = settings.cameraShakeEnabled;
			fogEnabled = settings.fogEnabled;
			GameData.StoryScheduledFights = 0;
		}

		/// <summary>
		/// Only records a skip request. The WaitUntil checks in BeginFightRoutine poll
		/// skipRingGirlAnimation, and the flag is ignored while the game is paused.
		/// </summary>
		private void InputHandler(Key key)
		{
			Debug.Log("Game is paused? " + PauseGame.IsGamePaused());
			if (PauseGame.IsGamePaused())
			{
				return;
			}
			if (isRingGirlAnimating && !PauseGame.IsGamePaused() && key == Key.Enter)
			{
				skipRingGirlAnimation = true;
			}
		}

		/// <summary>
		/// Both helpers are built before FightStarter because the setup it schedules calls into
		/// fightManager.
		/// </summary>
		protected override void Start()
		{
			base.Start();
			resultsController = new FightResultsController(this);
			fightManager = new FightManager(this);
			FightStarter();
		}

		#endregion LifeCycle

		#region Fight

		/// <summary>
		/// Starts the stadium audio first, so the music plays even when no fight event is found and
		/// setup stops early.
		/// </summary>
		private  void FightStarter()
        {
            
			App.AudioManager.PlayLoop("Stadium loop 2", 1f, 0f);
			App.AudioManager.PlayMusic(MusicType.Fight, 1f, 1.5f);
			// GetFightInfo must succeed before GetScheduledBoxer, because that lookup reads
			// fightEvent.
			if (!GetFightInfo()) {
				return;
			}
			BoxerPlayer = GetScheduledBoxer();
			if (BoxerPlayer == null)
			{
				Debug.LogError($"Couldn't find a boxer with scheduledBoxerId={fightEvent.fight.scheduledBoxerId}");
				return;
			}
			// Cleared first because ResetFight runs FightStarter again; without this, a second set
			// of scales would be appended and HideHUDs would still restore from the first set.
			scaleHolder.Clear();
			GameObject[] array = huds;
			foreach (GameObject gameObject in array)
			{
				scaleHolder.Add(gameObject.transform.localScale);
			}
			array = fogs;
			foreach (GameObject gameObject2 in array)
			{
				gameObject2.SetActive(fogEnabled);
			}
			this.commentatorSubtitles.SetActive(true);
			SetArenaVisual();
			// SetupFight is handed to the base Scheduler instead of being called directly.
			Scheduler(delegate
			{
				fightManager.SetupFight(fightEvent);
			});
		}

		/// <summary>
		/// Hides every arena and then activates exactly one. The default choice indexes arenas by
		/// the player's BoxerTier cast to int, so the array order must follow that enum. A
		/// customArena of 0 means no override.
		/// </summary>
		private void SetArenaVisual()
		{
			for (int i = 0; i < arenas.Length; i++)
			{
				arenas[i].SetActive(value: false);
			}
			if (GameData.GetGameMode() == GameMode.StoryMode)
			{
				// A story scenario with the scenario flag above zero always uses the fixed arena
				// slot, ahead of any custom arena set on the event.
				if (GameData.GetCurrentStoryScenario() == StoryScenario.Teddy_Roosevelt && GameData.GetScenarioData("In_White_House") > 0)
				{
					arenas[7].SetActive(value: true);
				}
				else if (fightEvent.fight.customArena != 0)
				{
					arenas[fightEvent.fight.customArena].SetActive(value: true);
				}
				else
				{
					arenas[(int)BoxerPlayer.GetBoxerRank()].SetActive(value: true);
				}
			}
			else
			{
				arenas[(int)BoxerPlayer.GetBoxerRank()].SetActive(value: true);
			}
		}

		/// <summary>
		/// Keeps the calendar's FightEvent entries dated today. When several exist it takes the
		/// first, and it returns false when the calendar is null or has no such entry.
		/// </summary>
		private bool GetFightInfo()
		{
			LocalDate currentDate = GameData.GetCurrentDate();
			IEnumerable<CalendarEvent> enumerable = GameData.GetCalendar()?.Where((CalendarEvent cal) => cal.date == currentDate && cal.calendarEvent == CalendarEventType.FightEvent);
			if (enumerable == null || !enumerable.Any())
			{
				Debug.LogError("There's no fight events - something went wrong...");
				return false;
			}
			fightEvent = enumerable.First();
			currentFightType = fightEvent.fight.fightType;
			return true;
		}

		/// <summary>
		/// Returns null when no owned boxer's id matches the event's scheduledBoxerId. FightStarter
		/// logs and stops in that case.
		/// </summary>
		public Boxer GetScheduledBoxer()
		{
			return GameData.GetOwnedBoxers().FirstOrDefault((Boxer b) => b.GetId() == fightEvent.fight.scheduledBoxerId);
		}

		public void PrepareCompetition(FightManager manager)
		{
			knockoutUI.SetupCompetition(this, manager);
		}

		public void HideKnockoutTable()
		{
			knockoutUI.HideTable();
		}

		public void MakeTableInteractable()
		{
			knockoutUI.MakeInteractable();
		}

		public void MakeTableUninteractable()
		{
			knockoutUI.MakeUninteractable();
		}

		/// <summary>
		/// Configures both sides for a new bout. The controller activation below must match what
		/// PlayerController and OpponentController return, since both use GetIsFemale. Stamina and
		/// skill setup run only after SetupBoxer has given each controller its boxer.
		/// </summary>
		public void PrepareFight(Boxer opponent)
		{
			if (IsResetFight)
			{
				IsResetFight = false;
			}
			if (GameData.GetGameMode() == GameMode.StoryMode)
			{
				StoryManager.SetFightConditionCompleted(completed: false);
			}
			BoxerOpponent = opponent;

			// When the story supplies an opponent, element 0 becomes the first name and element 1,
			// if present, the surname; a one-element array gives an empty surname.
			string[] fightEventOpponent = StoryManager.GetFightEventOpponent();
			if (fightEventOpponent != null)
			{
				BoxerOpponent.SetName(fightEventOpponent[0]);
				BoxerOpponent.SetSurName((fightEventOpponent.Length>1) ? fightEventOpponent[1] : "");
				// For every story opponent except the two listed names, all customization parts
				// are reset to index 0 with a fixed color. Head, hair and colors are then looked
				// up by the opponent's first name.
				if (fightEventOpponent[0] != "Martinez" && fightEventOpponent[0] != "Daniel")
				{
					BoxerCustomization boxerCustomization = BoxerOpponent.GetBoxerCustomization();
					BoxerCustomizationPart[] parts = boxerCustomization.parts;
					foreach (BoxerCustomizationPart boxerCustomizationPart in parts)
					{
						boxerCustomizationPart.partIndex = 0;
						boxerCustomizationPart.colorIndex = 19;
					}
					boxerCustomization.head.partIndex = StoryManager.GetBoxerCustomPart(BoxerOpponent.GetName());
					boxerCustomization.hair.partIndex = StoryManager.GetBoxerHairIndex(BoxerOpponent.GetName());
					boxerCustomization.body.colorIndex = StoryManager.GetBoxerSkinColorIndex(BoxerOpponent.GetName());
					boxerCustomization.body.colorIndex = StoryManager.GetBoxerSkinColorIndex(BoxerOpponent.GetName());
					boxerCustomization.gloves.colorIndex = StoryManager.GetBoxerGloveColorIndex(BoxerOpponent.GetName());
					boxerCustomization.trunks.colorIndex = StoryManager.GetBoxerTrunksColorIndex(BoxerOpponent.GetName());
					boxerCustomization.boots.colorIndex = StoryManager.GetBoxerBootsColorIndex(BoxerOpponent.GetName());
					BoxerOpponent.SetBoxerCustomization(boxerCustomization);
				}
				// The one named opponent here gets the same full reset and lookups as above, plus
				// a specific sportsbra part and color.
				if (fightEventOpponent[0] == "Deedee")
				{
					BoxerCustomization boxerCustomization2 = BoxerOpponent.GetBoxerCustomization();
					BoxerCustomizationPart[] parts = boxerCustomization2.parts;
					foreach (BoxerCustomizationPart boxerCustomizationPart2 in parts)
					{
						boxerCustomizationPart2.partIndex = 0;
						boxerCustomizationPart2.colorIndex = 19;
					}
					boxerCustomization2.head.partIndex = StoryManager.GetBoxerCustomPart(BoxerOpponent.GetName());
					boxerCustomization2.hair.partIndex = StoryManager.GetBoxerHairIndex(BoxerOpponent.GetName());
					boxerCustomization2.body.colorIndex = StoryManager.GetBoxerSkinColorIndex(BoxerOpponent.GetName());
					boxerCustomization2.body.colorIndex = StoryManager.GetBoxerSkinColorIndex(BoxerOpponent.GetName());
					boxerCustomization2.gloves.colorIndex = StoryManager.GetBoxerGloveColorIndex(BoxerOpponent.GetName());
					boxerCustomization2.trunks.colorIndex = StoryManager.GetBoxerTrunksColorIndex(BoxerOpponent.GetName());
					boxerCustomization2.boots.colorIndex = StoryManager.GetBoxerBootsColorIndex(BoxerOpponent.GetName());
					boxerCustomization2.sportsbra.partIndex = 1;
					boxerCustomization2.sportsbra.colorIndex = 6;
					BoxerOpponent.SetBoxerCustomization(boxerCustomization2);
				}
			}
			// In story mode, opponents whose first name contains or equals one of these strings
			// fight orthodox.
			if (GameData.GetGameMode() == GameMode.StoryMode)
            {
				//if vic is the opponent make him orthodox
				if (BoxerOpponent.GetName().Contains("Vic") || BoxerOpponent.GetName().Contains("Roach") || BoxerOpponent.GetName() == "William")
				{
					BoxerOpponent.SetOrthodox(true);
				}
			}
			malePlayerController.gameObject.SetActive(!BoxerPlayer.GetIsFemale());
			femalePlayerController.gameObject.SetActive(value: BoxerPlayer.GetIsFemale());
			maleOpponentController.gameObject.SetActive(!BoxerOpponent.GetIsFemale());
			femaleOpponentController.gameObject.SetActive(value: BoxerOpponent.GetIsFemale());
			// Any fight type other than LocalMatch and Exhibition also forces the opponent
			// orthodox, whether or not the story set it.
			if (fightEvent.fight.fightType != FightType.LocalMatch && fightEvent.fight.fightType != FightType.Exhibition)
			{
				BoxerOpponent.SetOrthodox(true);
			}
			fightLoading.SetActive(true);
			PlayerController.SetupBoxer(BoxerPlayer, this);
			OpponentController.SetupBoxer(BoxerOpponent, this);
			PlayerController.ResetStamina();
			OpponentController.ResetStamina();
			PlayerController.BoxerSkillController.Setup(this);
			OpponentController.BoxerSkillController.Setup(this);
			if (IsNerfingOpponent)
			{
				IsNerfingOpponent = false;
			}

			// The Twitch tactic vote is reset before the opponent picks its tactics for the bout.
			TwitchChatManager.instance.ResetVoteTactic();
			OpponentController.SetTactics();
			// BeginFight runs as the pre-match UI's callback, so the bout starts only when that UI
			// finishes.
			preMatch.Show(this, BeginFight);
			referee.gameObject.SetActive(value: false);
			timePassed = 0;
			roundHeaderText.text = LocalizationManager.RealtimeTextLocalization("Round") + " 1";
			// Resetting to None makes IsMatchOngoing true again, which EndRound relies on after a
			// ResetFight.
			GetFightResult = FightResult.None;
			commentatorSubtitles.SetActive(true);

		}

		private void SecretaryAnalysis()
		{
			if (GameData.GetSecretary()?.IsHiredAndWorking ?? false)
			{
				dialogueUI.gameObject.SetActive(true);
				StoryDialogueStep story = new StoryDialogueStep(Secretary.RevealStats(BoxerOpponent), GameData.GetSecretary().GetFullName(), "", "Talking", null, App.StaffsManager.StaffSO.Single((StaffSO staff) => staff.staffName == GameData.GetSecretary().name).staffSprite);
				List<StoryDialogueStep> storySteps = new List<StoryDialogueStep> { story };
				StoryDialogueSO storyDialogue = new StoryDialogueSO(storySteps);
				dialogueUI.PlayDialogue(storyDialogue, BeginFight, true);
				return;
			}
			BeginFight();
		}

		/// <summary>
		/// Creates a fresh FightJudges each bout, so CurrentRound starts again at 0. The pre-match
		/// panel is hidden 0.5 seconds later, and the round routine starts with a 2-second delay
		/// once the start-of-round UI calls back.
		/// </summary>
		private void BeginFight()
		{
			Debug.Log($"Tournament Fight Log: Current Stage - {fightManager.CurrentStage}");
			this.InvokeDelayed(0.5f, delegate
			{
				preMatch.gameObject.SetActive(value: false);
			});
			dialogueUI.gameObject.SetActive(value: false);
			FightJudges = new FightJudges();
			startOfRoundUI.Appear(this, delegate
			{
				EasyCoroutine.StartNew(ref fightCoroutine, BeginFightRoutine(2f));
			}, isStart: true);
		}

		/// <summary>
		/// Starts one round. Speed changes stay disabled through the intro and are re-enabled just
		/// before the bell.
		/// </summary>
		private IEnumerator BeginFightRoutine(float initialDelay)
		{
			if ((bool)SingletonMB<FightSpeedHandler>.Instance)
			{
				SingletonMB<FightSpeedHandler>.Instance.DisableChangeSpeed();
			}
			// Relies on SetArenaVisual having left exactly one arena active; its name picks the
			// ring-girl variant.
			GameObject currentArena = arenas.FirstOrDefault((GameObject ring) => ring.activeSelf);
			PauseGame.BlockPause(false);
			// The intro plays only for the first round of a bout before any competition stage has
			// been passed, and never in arenas whose names contain the two excluded words.
			if (CurrentRound == 0 && !currentArena.name.Contains("Military") && !currentArena.name.Contains("Harvard") && FightManager.CurrentStage < 1)
			{
				// Random.Range with int bounds excludes the maximum, so the girl value is 0 or 1.
				int girl = Random.Range(0, 2);
				ringGirl.SetInteger("Girl", girl);
				if (currentArena.name.Contains("Tough"))
				{
					ringGirl.SetInteger("Ring", 0);
				}
				else if (currentArena.name.Contains("Stardom"))
				{
					ringGirl.SetInteger("Ring", 1);
				}
				else if (currentArena.name.Contains("Beach"))
				{
					ringGirl.SetInteger("Ring", 2);
				}
				else if (currentArena.name.Contains("Addison"))
				{
					ringGirl.SetInteger("Ring", 3);
				}
				else if (currentArena.name.Contains("Default"))
				{
					ringGirl.SetInteger("Ring", 4);
				}
				else if (currentArena.name.Contains("White"))
				{
					ringGirl.SetBool("Disable", value: true);
					skipRingGirlAnimation = true;
				}
				isRingGirlAnimating = true;
				ringGirlSkipButton.SetActive(value: true);
				ringGirl.SetTrigger("IsAnnouncingRound");
				StartCoroutine(RingGirlAnimationRoutine());
				// Both boxers are moved far off to the side and the HUDs collapsed while the intro
				// plays, then restored below.
				PlayerController.gameObject.transform.localPosition = new Vector3(-2000f, 0f, 0f);
				OpponentController.gameObject.transform.localPosition = new Vector3(-2000f, 0f, 0f);
				HideHUDs();
				// First waits until the skip flag is set or 5.1 seconds pass, then plays the
				// applause, then waits until skip or 14.6 seconds, the same limit at which
				// RingGirlAnimationRoutine stops.
				yield return new WaitUntil(() => skipRingGirlAnimation || audienceApplauseTimer >= 5.1f);
				if (!StoryManager.IsDialoguePlaying())
				{
					App.AudioManager.PlaySfx($"Large Crowd Applause 0{Random.Range(1, 6)}", 0.8f, 0f);
				}
				yield return new WaitUntil(() => skipRingGirlAnimation || ringGirlWaitTimer >= 14.6f);
				if (skipRingGirlAnimation)
				{
					ringGirl.gameObject.SetActive(value: false);
				}
				isRingGirlAnimating = false;
				skipRingGirlAnimation = false;
				ringGirlSkipButton.SetActive(value: false);
				if (App.InputManager != null)
				{
					// Enter no longer needs to skip anything after the intro. ResetFight
					// subscribes the handler again for the next bout.
					App.InputManager.OnInput -= InputHandler;
				}
				PlayerController.Animator.Play(BoxerAnim.Idle, true);
				OpponentController.Animator.Play(BoxerAnim.Idle, true);
				PlayerController.gameObject.transform.localPosition = new Vector3(-0.25f, 0.347f, 0f);
				OpponentController.gameObject.transform.localPosition = new Vector3(0.25f, 0.347f, 0f);
				HideHUDs(hide: false);
				yield return new WaitForSeconds(0.16f);
				ringGirl.gameObject.SetActive(value: false);
			}
			else
			{
				PlayerController.Animator.Play(BoxerAnim.Idle, true);
				OpponentController.Animator.Play(BoxerAnim.Idle, true);
				PlayerController.gameObject.transform.localPosition = new Vector3(-0.25f, 0.347f, 0f);
				OpponentController.gameObject.transform.localPosition = new Vector3(0.25f, 0.347f, 0f);
				// Rounds after the first, or arenas without an intro, place the boxers straight
				// away and set the skip flag.
				SkipRingGirlAnimation();
			}
			// From the second round on, the opponent picks a bonus item the end-of-round UI allows
			// and re-checks its endurance strategy before the bell.
			if (CurrentRound > 0)
			{
				endOfRoundUI.OnOpponentItemChosen(OpponentController.ChooseBonusItem((int item) => endOfRoundUI.CanOpponentUseItem(item)));
				OpponentController.CheckEnduranceStrategy();
			}
			yield return new WaitForSeconds(initialDelay);
			// The announcer runs only after the first round, and the routine waits for as long as
			// Announce returns.
			if (CurrentRound != 0)
			{
				yield return new WaitForSeconds(roundAnnouncer.Announce(CurrentRound + 1));
			}
			roundHeaderText.text = LocalizationManager.RealtimeTextLocalization("Round") + " " + (CurrentRound + 1);
			// Speed changes are allowed again only when the end-of-round panel is hidden and no
			// intro is playing.
			if (!endOfRoundUI.Visible && !isRingGirlAnimating && (bool)SingletonMB<FightSpeedHandler>.Instance)
			{
				SingletonMB<FightSpeedHandler>.Instance.EnableChangeSpeed();
			}
			if (!StoryManager.IsDialoguePlaying())
			{
				App.AudioManager.PlaySfx("Round Begins-bell", 1f, 0f);
			}
			yield return new WaitForSeconds(1f);
			// On the first fight that has not yet completed the speed tutorial, both boxers are
			// paused. RunTimer waits for the tutorial to close and then unpauses them.
			if (!GameData.GetTutorialCompleted(TutorialType.FightSpeed.ToString()))
			{
				App.TutorialManager.ShowTutorial(TutorialType.FightSpeed);
				PlayerController.PauseState = true;
				OpponentController.PauseState = true;
			}
			// IsFightOngoing must be true before RunTimer starts, or its loop would exit at once.
			// ResetMatch sets the clock to 20 before the first tick.
			IsFightOngoing = true;
			onEndOfRound = false;
			PlayerController.BeginFight();
			OpponentController.BeginFight();
			EvaluateBoxersStoryBehavior();
			ResetMatch();
			StartCoroutine(RunTimer());
		}

		// Fight Story Evaluation
		private void EvaluateBoxersStoryBehavior()
		{
			if (StoryManager.IsActive())
			{

				//if conditions force player to be offensive
				if ((StoryManager.GetActionIdentifier_MatchHalfway()//if match must stay on offensive half way
					|| StoryManager.GetActionIdentifier_MatchHalfwayKO()
					|| StoryManager.GetActionIdentifier_MatchThreeQuarters() 
					|| StoryManager.GetActionIdentifier_WinByKO()
					|| StoryManager.GetMustWinFight()
					|| StoryManager.GetActionIdentifier_Disqualification())
					&& CurrentRound >= 5
					|| StoryManager.GetMustWin4RoundsFight()
					&& CurrentRound < 5)
				{
					Debug.Log("Story Fight Evaluation System: Enforcing aggressiveness of player!");
					PlayerController.CurrentTactic = FightTactic.StayOnTheOffensive;
					OpponentController.CurrentTactic = FightTactic.TakeRisks;
				}

				//if conditions force player to be defensive
				if  (StoryManager.GetActionIdentifier_PlayerLose()
					|| StoryManager.GetActionIdentifier_PlayerLoseResults()
					|| StoryManager.GetMustLoseFight()
					|| StoryManager.GetActionIdentifier_TournamentUnwinnableLastMatch())
				{
					if (CurrentRound >= 5)
                    {
						Debug.Log("Story Fight Evaluation System: Enforcing aggressiveness of opponent!");
						PlayerController.CurrentTactic = FightTactic.TakeRisks;
						OpponentController.CurrentTactic = FightTactic.StayOnTheOffensive;
					}
				}
			}
		}

		/// <summary>
		/// Returns the scene to its pre-fight state and reruns FightStarter. The story scene is
		/// reverted and input re-subscribed, every panel and all four controllers are hidden, combo
		/// counters and item usability are cleared, and audio is stopped before FightStarter
		/// restarts it.
		/// </summary>
		internal void ResetFight()
		{
			IsResetFight = true;
			StoryManager.RevertSceneBeforeFight();
			if (App.InputManager != null)
			{
				App.InputManager.OnInput += InputHandler;
			}
			fightSceneAnimator.Play("Default");
			matchResult.gameObject.SetActive(value: false);
			preMatch.gameObject.SetActive(value: true);
			PostMatch.gameObject.SetActive(value: false);
			knockoutUI.gameObject.SetActive(value: false);
			trinketsUI.gameObject.SetActive(value: false);
			dialogueUI.gameObject.SetActive(value: false);
			roundAnnouncer.gameObject.SetActive(value: false);
			roundListUI.gameObject.SetActive(value: false);
			startOfRoundUI.gameObject.SetActive(value: false);
			endOfRoundUI.gameObject.SetActive(value: false);
			fightLoading.SetActive(value: true);
			ringGirlSkipButton.gameObject.SetActive(value: false);
			malePlayerController.gameObject.SetActive(value: false);
			femalePlayerController.gameObject.SetActive(value: false);
			maleOpponentController.gameObject.SetActive(value: false);
			femaleOpponentController.gameObject.SetActive(value: false);
			malePlayerController.ComboHitCounter.Reset();
			femalePlayerController.ComboHitCounter.Reset();
			maleOpponentController.ComboHitCounter.Reset();
			femaleOpponentController.ComboHitCounter.Reset();
			ResetItemRoundUsability();
			App.AudioManager.StopAmbiance();
			App.AudioManager.StopLoop();
			App.AudioManager.StopMusic();
			FightStarter();
		}

		/// <summary>
		/// Hiding sets each HUD's x scale to 0 and keeps y and z. Showing copies back
		/// scaleHolder[i], so huds must keep the order and length captured in FightStarter.
		/// </summary>
		private void HideHUDs(bool hide = true)
		{
			if (hide)
			{
				GameObject[] array = huds;
				foreach (GameObject gameObject in array)
				{
					gameObject.transform.localScale = new Vector3(0f, gameObject.transform.localScale.y, gameObject.transform.localScale.z);
				}
				return;
			}
			for (int i = 0; i < huds.Length; i++)
			{
				huds[i].transform.localScale = scaleHolder[i];
			}
		}

		/// <summary>
		/// Advances both intro timers by scaled frame time each frame until the wait timer reaches
		/// 14.6 seconds.
		/// </summary>
		private IEnumerator RingGirlAnimationRoutine()
		{
			while (ringGirlWaitTimer < 14.6f)
			{
				audienceApplauseTimer += Time.deltaTime;
				ringGirlWaitTimer += Time.deltaTime;
				yield return null;
			}
		}

		/// <summary>
		/// Clears both combo counters, then waits until no tutorial is open before unpausing the
		/// boxers. Each 1-second WaitForSeconds follows Time.timeScale.
		/// </summary>
		private IEnumerator RunTimer()
		{
			PlayerController.ComboHitCounter.Reset();
			OpponentController.ComboHitCounter.Reset();
			yield return new WaitUntil(() => !App.TutorialManager.IsOpen);
			PlayerController.PauseState = false;
			OpponentController.PauseState = false;
            while (IsFightOngoing)
            {
				yield return new WaitForSeconds(1f);
				timer--;
				// D2 pads to two digits, so 5 shows as "05".
				timerText.text = timer.ToString("D2");
				RoundTimer?.Invoke(timer);
				timePassed++;
				// EndRound sets IsFightOngoing to false, which ends this loop after the current
				// tick.
				if (timer <= 0)
				{
					if (!StoryManager.IsDialoguePlaying())
					{
						App.AudioManager.PlaySfx("Round Ends-bell", 1f, 0f);
					}
					EndRound();
				}
			}
		}

		/// <summary>
		/// After a 1-second delay, shows the same 20 that ResetMatch puts into timer for the next
		/// round.
		/// </summary>
		private IEnumerator ResetTimerOnUI()
		{
			yield return new WaitForSeconds(1f);
			timerText.text = "20";
		}

		#endregion Fight

		#region Boxing Logic

		/// <summary>
		/// Anything that is not the player controller is treated as the opponent, so the defender
		/// is then the player.
		/// </summary>
		public FightBoxerController GetDefender(FightBoxerController attacker)
		{
			if (attacker != PlayerController)
			{
				return PlayerController;
			}
			return OpponentController;
		}

		/// <summary>
		/// Resolves one punch from attacker against the other boxer. It plays crowd applause 30% of
		/// the time, then rolls a miss and a dodge, applies story-mode overrides, and on a hit
		/// computes damage and lets the defender block.
		/// </summary>
		public void CheckAttack(FightBoxerController attacker, bool isJab)
		{
			if (UnityEngine.Random.value <= 0.3f)
			{
				App.AudioManager.PlaySfx($"Large Crowd Applause 0{Random.Range(1, 6)}", 0.8f, 0f);
			}
			FightBoxerController defender = GetDefender(attacker);

			// A defender already at 0 HP is knocked out by this punch without any roll.
			if (defender.CurHP <= 0f)
			{
				defender.GoKnockOutState(false, attacker);
				return;
			}

			float accuracy = attacker.Model.HitAccuracy;
			// A miss happens when the roll exceeds HitAccuracy; for example, accuracy 0.8 misses
			// about 20% of the time. A dodge is only tried on a punch that did not miss.
			bool didMiss = UnityEngine.Random.value > accuracy;
			bool didDodge = !didMiss && defender.Dodge();

			//Story Mode - Story Conditions of Fights (expect player to miss in some key moments)
			if (GameData.GetGameMode() == GameMode.StoryMode)
			{
				

				// Once the story fight condition is completed, every attack fails: 70% of the time
				// it is marked a miss, otherwise a dodge.
				if (StoryManager.IsFightConditionCompleted())
				{
					if(UnityEngine.Random.value > 0.3f)
					{
						didMiss = true;
					}
					else
					{
						didDodge = true;
					}

				}

				if (attacker == PlayerController)
				{
					// Under the disqualification action, the player's miss chance is re-rolled at
					// 30% and the accuracy roll above is discarded.
					if (StoryManager.GetActionIdentifier_Disqualification())//force the player to get a illegal attack or miss an illegal attack
					{
						didMiss = UnityEngine.Random.value < 0.3f;
					}
					else if (StoryManager.GetActionIdentifier_PlayerLose()
						|| StoryManager.GetActionIdentifier_PlayerLoseResults()
						|| StoryManager.GetMustLoseFight()
						|| ((StoryManager.GetActionIdentifier_MatchHalfwayKO()					
						&& CurrentRound <= 2)
						|| ((StoryManager.GetActionIdentifier_TournamentUnwinnableLastMatch() && fightManager.CurrentStage == 3)))
						)  //50% chance to "lose"
					{
						// Under these losing conditions the player misses half the time, and
						// always once the defender is at or below 65% HP; for example, 65 of 100
						// HP.
						didMiss = UnityEngine.Random.value < 0.5f;

						if (defender.CurHP / defender.MaxHP <= 0.65f)
                        {
							Debug.Log("Tournament Fight Log: Player always miss!");
							didMiss = true;

						}

					}
				}
				else if (attacker == OpponentController)
				{
					if (StoryManager.GetActionIdentifier_PlayerLose()//if tourny loss is in effect
						|| StoryManager.GetActionIdentifier_PlayerLoseResults()
						|| StoryManager.GetMustLoseFight()
						|| ((StoryManager.GetActionIdentifier_MatchHalfway() && CurrentRound >= 3)
						|| StoryManager.GetActionIdentifier_Disqualification() || (StoryManager.GetActionIdentifier_TournamentUnwinnableLastMatch() && fightManager.CurrentStage==3))
						)
					{
						// Under these conditions the opponent misses half the time until
						// CurrentRound 4, then only 5% of the time.
						didMiss = UnityEngine.Random.value < 0.5f;

						if (CurrentRound >= 4)
                        {
							didMiss = UnityEngine.Random.value < 0.05f;

						}

					}
					else if (StoryManager.GetActionIdentifier_WinByKO()						
						|| StoryManager.GetActionIdentifier_MatchThreeQuarters()
						|| (StoryManager.GetActionIdentifier_MatchHalfwayKO() && CurrentRound <= 2)
						|| StoryManager.GetMustWin4RoundsFight() && CurrentRound >= 4
						|| StoryManager.GetMustWinFight())
					{
						// Under the player-must-win conditions, the opponent always misses once
						// the player is at or below 65% HP.
						if (defender.CurHP / defender.MaxHP <= 0.65f)
							didMiss = true;
					}

				}
				if (didMiss)
                {
					Debug.Log("Damage Report: " + attacker.Boxer.GetFullName() + " misses!");
				}
			}

			// A dodge is checked before a miss. The story overrides above only rewrite didMiss, so
			// a dodge rolled earlier still applies. DidPlayerDodge is set when the opponent was
			// the attacker.
			if (didDodge)
			{
				if (attacker == OpponentController)
				{
					DidPlayerDodge = true;
				}
				else
				{
					DidOpponentDodge = true;
				}
				defender.Evade(attacker.Animator.CurrentAnim);
				FightComentator.OnConditionTriggered(FightCommentatorDialogueCondition.BoxerDodgesSuccessfully, false, timer);
			}
			else if (didMiss)
			{
				// On a miss the defender reacts by roll: below 0.2 weaves left (20%), below 0.4
				// weaves right (20%), below 0.65 steps (25%), and otherwise ducks (35%).
				float roll = UnityEngine.Random.value;
				if (roll < 0.2f)
				{
					defender.Animator.Play(BoxerAnim.WeaveLeft);
				}
				else if (roll < 0.4f)
				{
					defender.Animator.Play(BoxerAnim.WeaveRight);
				}
				else if (roll < 0.65f)
				{
					defender.Animator.Play(BoxerAnim.Step);
				}
				else
				{
					defender.Animator.Play(BoxerAnim.Duck);
				}

			}
			else
			{
				GetDamageAmount(attacker, defender, isJab, out var damage, out var crit, StoryManager.IsActive());
				// The damage before any block is kept separately because Block can reduce damage
				// through ref. A critical hit cannot be blocked.
				float unblockedDamage = damage;
				bool didBlock = !crit && defender.Block(attacker, ref damage);
				if (attacker == OpponentController)
				{
					DidOpponentCrit = crit;
					DidPlayerBlock = didBlock;
				}
				else
				{
					DidPlayerCrit = crit;
					DidOpponentBlock = didBlock;
				}
				// Read before TakeHit so the commentator gets the defender's combo count from
				// before this hit.
				int comboHitCounter = defender.ComboHitCounter.Value;
				attacker.DamagedOpponent(damage);
				defender.TakeHit(damage, unblockedDamage, didBlock, crit, attacker);
				if (cameraShake)
				{
					GetCameraAnimator.Play((attacker == PlayerController) ? "CameraShakeDamagedLeft" : "CameraShakeDamagedRight");
				}
				if (RecordManager.GetRecord("Damage in a strike") != null)
				{
					RecordManager.GetRecord("Damage in a strike").CheckRecord(attacker.Boxer, (int)damage);
				}
				TriggerFightCommentator(attacker, defender, crit, comboHitCounter, timer);
			}
		}

		/// <summary>
		/// Tries commentator lines in priority order: 5-combo, 3-combo, hit after taking 2 combo
		/// hits, critical, defender at 25% HP, then a plain hit. A condition that holds but is
		/// refused by OnConditionTriggered falls through to the next one. Returns true when a
		/// higher line fired, otherwise the plain-hit result.
		/// </summary>
		private static bool TriggerFightCommentator(FightBoxerController attacker, FightBoxerController defender, bool isCrit, int defenderComboHitCounter, int timer)
		{
			if (!(attacker.ComboHitCounter.Value >= 5 && FightComentator.OnConditionTriggered(FightCommentatorDialogueCondition.Reach5ComboHits, standUp: true, timer)))
			{
				if (!(attacker.ComboHitCounter.Value >= 3 && FightComentator.OnConditionTriggered(FightCommentatorDialogueCondition.Reach3ComboHits, standUp: false, timer)))
				{
					if (!(defenderComboHitCounter >= 2 && FightComentator.OnConditionTriggered(FightCommentatorDialogueCondition.BoxerHitsAfterTaking2ComboHits, standUp: false, timer)))
					{
						if (!(isCrit && FightComentator.OnConditionTriggered(FightCommentatorDialogueCondition.DealACriticalHit, standUp: true, timer)))
						{
							if (!((defender.CurHP / defender.MaxHP <= 0.25f) && FightComentator.OnConditionTriggered(FightCommentatorDialogueCondition.BoxerIsAt25PercentHealth, standUp: false, timer)))
							{
								return FightComentator.OnConditionTriggered(FightCommentatorDialogueCondition.DealAHit, standUp: false, timer);
							}
						}
					}
					return true;
				}
				return true;
			}
			return true;
		}

		/// <summary>
		/// A jab deals 0.7 times and any other punch the full amount of either CriticalDamage or
		/// BaseDamage; for example, BaseDamage 10 gives a 7-damage jab. The default crit chance is
		/// CriticalChance times the multiplier the attacker gets against this defender.
		/// </summary>
		private void GetDamageAmount(FightBoxerController attacker, FightBoxerController defender, bool isJab, out float damage, out bool isCrit, bool isStory)
		{
			if (isStory)
			{
				isCrit = UnityEngine.Random.value <= attacker.Model.CriticalChance * attacker.GetCritChanceMultiplier(defender);
				if (attacker == PlayerController)
				{
					if (StoryManager.GetActionIdentifier_WinByKO() //if these following conditions are met then crit chance for player is on
						|| StoryManager.GetActionIdentifier_MatchThreeQuarters()
						|| StoryManager.GetActionIdentifier_MatchHalfwayKO()
						|| StoryManager.GetMustWinFight()
						|| (StoryManager.GetActionIdentifier_MatchHalfway()
						&& CurrentRound >= 3)
						|| StoryManager.GetMustWin4RoundsFight() 
						&& CurrentRound >= 4
						|| StoryManager.GetActionIdentifier_Disqualification()
						)
					{
						// Under these win conditions the player's crit chance becomes at least 5%
						// and the multiplier is dropped; for example, a 0.02 chance becomes 0.05.
						isCrit = UnityEngine.Random.value < Mathf.Max(0.05f, attacker.Model.CriticalChance);
					}
					else if (StoryManager.GetActionIdentifier_PlayerLose() 
						|| StoryManager.GetActionIdentifier_PlayerLoseResults()
						|| StoryManager.GetMustLoseFight()
						|| ((StoryManager.GetActionIdentifier_TournamentUnwinnableLastMatch() && fightManager.CurrentStage == 3)))
					{//tournament comation conditions - player cannot crit under these conditions
						Debug.Log("Tournament Fight Log: Player cannot crit!");
						isCrit = false;
					}
				}
                else if (attacker == OpponentController)
				{
					if (StoryManager.GetActionIdentifier_PlayerLose()
						|| StoryManager.GetActionIdentifier_PlayerLoseResults()
						|| StoryManager.GetMustLoseFight()
						|| (StoryManager.GetActionIdentifier_MatchHalfway() && CurrentRound >= 3
						|| StoryManager.GetActionIdentifier_Disqualification() || (StoryManager.GetActionIdentifier_TournamentUnwinnableLastMatch() && fightManager.CurrentStage == 3)))
					{
						//crit chance is increased dramatically
						Debug.Log("Tournament Fight Log: Opponent has added crit chance!");
						// Under these player-loses conditions the opponent crits at least 10% of
						// the time, and always when the player's tactic is BideYourTime or
						// CurrentRound is 6 or more.
						isCrit = UnityEngine.Random.value < Mathf.Max(0.1f, attacker.Model.CriticalChance);

						if (defender.CurrentTactic == FightTactic.BideYourTime || CurrentRound >= 6)
							isCrit = true;
					}
					else if (StoryManager.GetActionIdentifier_WinByKO()
						|| StoryManager.GetActionIdentifier_MatchThreeQuarters()
						|| StoryManager.GetActionIdentifier_MatchHalfwayKO()
						|| StoryManager.GetMustWinFight()
						|| StoryManager.GetMustWin4RoundsFight() 
						&& CurrentRound >= 4
						|| StoryManager.GetActionIdentifier_Disqualification()
						)
						isCrit = false;
				}
				damage = ((!isJab) ? 1f : 0.7f) * (isCrit ? attacker.Model.CriticalDamage : attacker.Model.BaseDamage);
			}
			else
			{
				// The crit flag is assigned inside the expression, so the out parameter is set on
				// this path too.
				damage = ((!isJab) ? 1f : 0.7f) * ((isCrit = (UnityEngine.Random.value <= attacker.Model.CriticalChance * attacker.GetCritChanceMultiplier(defender))) ? attacker.Model.CriticalDamage : attacker.Model.BaseDamage);
			}
		}

		/// <summary>
		/// Divides the base interval by a factor for each tactic. With PunchInterval 1.5,
		/// StayOnTheOffensive gives 1.0, TakeRisks 0.6, and BideYourTime 3.0, since dividing by 0.5
		/// doubles it.
		/// </summary>
		public float GetPunchInterval(FightBoxerController attacker)
		{
			switch (attacker.CurrentTactic)
			{
				case FightTactic.StayOnTheOffensive:
					return attacker.Model.PunchInterval / 1.5f;
				case FightTactic.TakeRisks:
					return attacker.Model.PunchInterval / 2.5f;
				case FightTactic.BideYourTime:
					return attacker.Model.PunchInterval / 0.5f;
				case FightTactic.Neutral:
				default:
					return attacker.Model.PunchInterval;
			}
		}

		public void LogFight(FightBoxerController boxer, string log)
		{
			// Drops the first five characters of the GameObject name; String.Remove throws when
			// the name is shorter than five characters.
			App.GameManager.Hack.LogMessage(boxer.name.Remove(0, 5) + " - " + log);
		}

		public void KnockedOut()
		{
			FightComentator.OnConditionTriggered(FightCommentatorDialogueCondition.OnBoxerKOed, standUp: false, timer);
			EndRound(KO: true);
		}

		/// <summary>
		/// Closes the round: stops the clock, has the judges score it and clears the per-punch
		/// flags. A completed story condition plays the next scene, with fight progression held
		/// until its callback. After that, a decided result returns early, a knockout or the round
		/// limit ends the match, and otherwise the end-of-round UI leads into the next round.
		/// </summary>
		public void EndRound(bool KO = false)
		{
			IsFightOngoing = false;
			FightJudges.EvaluateRound(PlayerController, OpponentController);
			DidPlayerCrit = false;
			DidPlayerBlock = false;
			DidPlayerDodge = false;
			DidOpponentCrit = false;
			DidOpponentBlock = false;

			App.AudioManager.StopCommentator(commentatorFadeOutTime);
			DidOpponentDodge = false;
			PlayerController.ResetPunchesEvadeRounds();
			OpponentController.ResetPunchesEvadeRounds();
			if (StoryManager.IsFightConditionCompleted())
			{
				PlayerController.Animator.Play(BoxerAnim.Idle);
				OpponentController.Animator.Play(BoxerAnim.Idle);

				StoryManager.PlayNextScene();
				StoryManager.SetCustomCallback(() =>
				{
					StoryManager.DisableStoryDialogueUI();
					ForceFightProgression(true);
				});
				ForceFightProgression(false);
				StoryManager.SetFightConditionCompleted(completed: false);
			}
			// Returns when a result was already set elsewhere, which also skips the timer display
			// reset at the end.
			if (!IsMatchOngoing)
			{
				return;
			}
			if (KO)
			{
				EndMatch();
				return;
			}
			// The judges have already scored this round, so after the tenth scored round the match
			// goes to EndMatch.
			if (CurrentRound >= MAX_ROUNDS)
			{
				PlayerController.Animator.Play(BoxerAnim.Idle);
				OpponentController.Animator.Play(BoxerAnim.Idle);
				EndMatch();
				return;
			}
			if (StoryManager.IsActive())
			{
				if (StoryManager.IsDialoguePlaying())
				{
					PlayerController.Animator.Play(BoxerAnim.Idle);
					OpponentController.Animator.Play(BoxerAnim.Idle);
					// When story dialogue is playing, the end-of-round UI waits until the dialogue
					// ends.
					StartCoroutine(WaitForDialogueEnd());
				}
				else if (PlayerController.CurHP > 0f && OpponentController.CurHP > 0f)
				{
					onEndOfRound = true;
					PauseGame.BlockPause(true);
					endOfRoundUI.Appear(this, delegate {
						EasyCoroutine.StartNew(ref fightCoroutine, BeginFightRoutine(2f)); });
				}
				else
				{
					EndMatch();
				}
			}
			else
			{
				onEndOfRound = true;
				PauseGame.BlockPause(true);
				endOfRoundUI.Appear(this, delegate
				{
					EasyCoroutine.StartNew(ref fightCoroutine, BeginFightRoutine(2f));
				});
			}
			StartCoroutine(ResetTimerOnUI());
		}

		/// <summary>
		/// Polls each frame until story dialogue ends, then blocks pause and shows the end-of-round
		/// UI, which starts the next round routine.
		/// </summary>
		private IEnumerator WaitForDialogueEnd()
		{
			yield return new WaitUntil(() => !StoryManager.IsDialoguePlaying());
			PauseGame.BlockPause(isBlocking: true);
			endOfRoundUI.Appear(this, delegate
			{
				EasyCoroutine.StartNew(ref fightCoroutine, BeginFightRoutine(2f));
			});
		}

		public void ForceEndMatch(FightResult result)
		{
			GetFightResult = result;
			EndMatch();
		}

		internal IEnumerator PauseKOAnimation()
		{
			if (!StoryManager.IsDialoguePlaying())
			{
				App.AudioManager.PlaySfx($"Large Crowd Applause 0{Random.Range(1, 6)}", 0.8f, 0f);
			}
			// Both boxers still standing means the judges' scores decide; otherwise the player at
			// 0 HP loses and the opponent at 0 HP gives a win. Time scale is reset to 1 before the
			// short wait.
			GetFightResult = ((PlayerController.CurHP > 0f && OpponentController.CurHP > 0f) ? FightJudges.GetFightResultFromScores : ((!(PlayerController.CurHP > 0f)) ? FightResult.Loser : FightResult.Winner));
			Time.timeScale = 1f;
			yield return new WaitForSeconds(0.1f);
			// A story-mode player who is still standing after a knockout goes through StoryModeWin
			// before EndMatch.
			if (GameData.GetGameMode() == GameMode.StoryMode && PlayerController.CurHP > 0f)
			{
				StoryModeWin();
            }
			EndMatch();
		}
		
		/// <summary>
		/// Plays the closing sequence: fade, referee, final positions, win achievements, and two
		/// posed freeze-frames made by pausing the animators, then AfterRoundList. The final wait
		/// is 3 seconds when celebration particles are shown and 0.5 otherwise.
		/// </summary>
		internal IEnumerator EndMatchAnimations(bool KO = false)
		{
			Time.timeScale = 1f;
			yield return new WaitForSeconds(1.4f);
			fightSceneAnimator.SetTrigger("Fade");
			yield return new WaitForSeconds(1.15f);
			referee.gameObject.SetActive(value: true);
			commentatorSubtitles.SetActive(value: false);
			App.AudioManager.StopCommentator(commentatorFadeOutTime);
			HideHUDs();
			
			PlayerController.transform.localPosition = new Vector3(-0.505f, 0.347f, 0f);
			OpponentController.transform.localPosition = new Vector3(0.505f, 0.347f, 0f);
			if (GetFightResult == FightResult.Winner)
			{
				AchievementsManager.GetAchievement("First Punch").SetProgressIfHigher(1);
				if (BoxerOpponent.GetBoxerRank() > BoxerPlayer.GetBoxerRank())
				{
					AchievementsManager.GetAchievement("David and Goliath").SetProgressIfHigher(1);
				}
				// The judges have scored one round here, so this means the match ended in the
				// first round.
				if (CurrentRound == 1)
				{
					AchievementsManager.GetAchievement("Teeth for Breakfast").SetProgressIfHigher(1);
				}
				if (CurrentRound == MAX_ROUNDS)
				{
					AchievementsManager.GetAchievement("Tenacity").SetProgressIfHigher(1);
				}
				if (OpponentController.PunchesSuccess == 0)
				{
					AchievementsManager.GetAchievement("Showmaker").SetProgressIfHigher(1);
				}
				if (OpponentController.PunchesSuccessInRound == 0)
				{
					AchievementsManager.GetAchievement("Smell Their Arms").SetProgressIfHigher(1);
				}
				if (OpponentController.PunchesThrown == OpponentController.PunchesSuccess)
				{
					AchievementsManager.GetAchievement("He Can Take It").SetProgressIfHigher(1);
				}
				if (PlayerController.PunchesSuccess == 1)
				{
					AchievementsManager.GetAchievement("One Punch Boxer").SetProgressIfHigher(1);
				}
				if (BoxerOpponent.GetBoxerRank() == BoxerTier.WorldClass && PlayerController.Model.Trinket == null)
				{
					AchievementsManager.GetAchievement("Mano a Mano").SetProgressIfHigher(1);
				}
				if (BoxerOpponent.GetManagedByPlayer())
				{
					AchievementsManager.GetAchievement("Turn Tables").SetProgressIfHigher(1);
				}
				PlayerController.Animator.Play(BoxerAnim.DeclaredWinner);
				OpponentController.Animator.Play(BoxerAnim.DeclaredLoser);
				OpponentController.transform.localPosition = new Vector3(0.475f, 0.442f, 0f);
			}
			else if (GetFightResult == FightResult.Loser)
			{
				PlayerController.Animator.Play(BoxerAnim.DeclaredLoser);
				OpponentController.Animator.Play(BoxerAnim.DeclaredWinner);
				PlayerController.transform.localPosition = new Vector3(-0.475f, 0.457f, 0f);
			}
			else if (GetFightResult == FightResult.Draw)
			{
				PlayerController.Animator.Play(BoxerAnim.DeclaredWinner);
				OpponentController.Animator.Play(BoxerAnim.DeclaredWinner);
			}
			DailyEvent_StyleExperimentation.OnMatchFinished(PlayerController.Boxer, GetFightResult == FightResult.Winner);
			
			if (!StoryManager.IsDialoguePlaying())
			{
				App.AudioManager.PlaySfx($"Crowd cheer {Random.Range(4, 7)}", 0.7f, 0f);
			}
			referee.Play(RefereeAnim.PlayerWin);
			yield return new WaitForSeconds(0.2f);
			PlayerController.Animator.Pause();
			OpponentController.Animator.Pause();
			referee.Pause();
			yield return new WaitForSeconds(1.5f);
			float waitTime = 0.5f;
			if (GetFightResult == FightResult.Winner)
			{
				// Particles play when the player wins the last stage of a competition other than
				// Exhibition or LocalMatch, or a story fight flagged for commemoration.
				if (fightManager.IsCompetitionLastStage && currentFightType != FightType.Exhibition && currentFightType != FightType.LocalMatch)
				{
					waitTime = 3f;
					GameObject[] array = endMatchParticles;
					foreach (GameObject gameObject in array)
					{
						gameObject.SetActive(value: true);
					}
				}
				if (GameData.GetGameMode() == GameMode.StoryMode && StoryManager.GetFightEventComemoration())
				{
					waitTime = 3f;
					GameObject[] array = endMatchParticles;
					foreach (GameObject gameObject in array)
					{
						gameObject.SetActive(value: true);
					}
				}
				referee.Play(RefereeAnim.PlayerWin);
				PlayerController.Animator.Play(BoxerAnim.DeclaredWinner);
				OpponentController.Animator.Play(BoxerAnim.DeclaredLoser);
			}
			else if (GetFightResult == FightResult.Loser)
			{
				referee.Play(RefereeAnim.OpponentWin);
				PlayerController.Animator.Play(BoxerAnim.DeclaredLoser);
				OpponentController.Animator.Play(BoxerAnim.DeclaredWinner);
			}
			else if (GetFightResult == FightResult.Draw)
			{
				referee.Play(RefereeAnim.Draw);
				PlayerController.Animator.Play(BoxerAnim.DeclaredWinner);
				OpponentController.Animator.Play(BoxerAnim.DeclaredWinner);
			}
			yield return new WaitForSeconds(1.4f);
			PlayerController.Animator.Pause();
			OpponentController.Animator.Pause();
			referee.Pause();
			yield return new WaitForSeconds(waitTime);
			AfterRoundList();
		}

		/// <summary>
		/// Settles the match. Particles are stopped and, unless disqualification is active, the
		/// result is recomputed with the same HP and score rule as PauseKOAnimation. Records are
		/// updated with any exception ignored so the match still ends, and after 2 seconds a
		/// decision shows the round list before the animations while a knockout goes straight to
		/// them.
		/// </summary>
		protected void EndMatch()
		{
			PlayerController.StopSwabParticle();
			PlayerController.StopIceParticle();
			OpponentController.StopSwabParticle();
			OpponentController.StopIceParticle();
			if (!StoryManager.GetActionIdentifier_Disqualification())
			{
				GetFightResult = ((PlayerController.CurHP > 0f && OpponentController.CurHP > 0f) ? FightJudges.GetFightResultFromScores : ((!(PlayerController.CurHP > 0f)) ? FightResult.Loser : FightResult.Winner));
			}
			if ((bool)SingletonMB<FightSpeedHandler>.Instance)
			{
				SingletonMB<FightSpeedHandler>.Instance.DisableChangeSpeed();
			}
			try
            {
				if (RecordManager.GetRecord("Punches landed") != null)
				{
					RecordManager.GetRecord("Punches landed").CheckRecord(BoxerPlayer, PlayerController.PunchesSuccess);
					RecordManager.GetRecord("Punches landed").CheckRecord(BoxerOpponent, OpponentController.PunchesSuccess);
				}
				if (RecordManager.GetRecord("Punches thrown") != null)
				{
					RecordManager.GetRecord("Punches thrown").CheckRecord(BoxerPlayer, PlayerController.PunchesThrown);
					RecordManager.GetRecord("Punches thrown").CheckRecord(BoxerOpponent, OpponentController.PunchesThrown);
				}
				if (RecordManager.GetRecord("Quick win") != null && RecordManager.GetRecord("Quick loss") != null)
				{
					// Any result other than a win, draws included, credits the quick win to the
					// opponent and the quick loss to the player.
					if (GetFightResult == FightResult.Winner)
					{
						RecordManager.GetRecord("Quick win").CheckRecord(PlayerController.Boxer, timePassed);
						RecordManager.GetRecord("Quick loss").CheckRecord(OpponentController.Boxer, timePassed);
					}
					else
					{
						RecordManager.GetRecord("Quick win").CheckRecord(OpponentController.Boxer, timePassed);
						RecordManager.GetRecord("Quick loss").CheckRecord(PlayerController.Boxer, timePassed);
					}
				}
			}catch(System.Exception) { }
			// Losing the last stage of a story competition resets the player's stamina.
			if (GameData.GetGameMode() == GameMode.StoryMode && currentFightType != FightType.LocalMatch && currentFightType != FightType.Exhibition && fightManager.IsCompetitionLastStage && GetFightResult == FightResult.Loser)
			{
				PlayerController.ResetStamina();
			}
			Scheduler(delegate
			{
				fightSpeed.DisableChangeSpeed();
				if (PlayerController.CurHP > 0f && OpponentController.CurHP > 0f && !StoryManager.GetActionIdentifier_Disqualification())
				{
					roundListUI.Display(this, delegate { EasyCoroutine.StartNew(ref fightCoroutine, EndMatchAnimations()); });
				}
				else
				{
					EasyCoroutine.StartNew(ref fightCoroutine, EndMatchAnimations());
				}
			}, 2f);
		}

		#endregion Boxing Logic

		#region Match Results

		/// <summary>
		/// Computes the results before showing them, restores the HUDs, and makes the results panel
		/// the current layout.
		/// </summary>
		private void AfterRoundList()
		{
			PauseGame.BlockPause(isBlocking: true);
			resultsController.DoResults();
			matchResult.gameObject.SetActive(value: true);
			matchResult.ShowResults();
			HideHUDs(hide: false);
			currentLayout = matchResult;
		}

		/// <summary>
		/// Competition fights first process stage results and show the knockout table, except on a
		/// draw. Exhibition, LocalMatch and ChampionFight close straight away.
		/// </summary>
		public void CloseMatchResults()
		{
			App.AudioManager.PlaySfx("UI-enter confirm");
			App.InputManager.ClearSelection();
			currentLayout = null;
			if (currentFightType != FightType.Exhibition && currentFightType != FightType.LocalMatch && currentFightType != FightType.ChampionFight)
			{
				if (GetFightResult != FightResult.Draw)
				{
					fightManager.ProcessStageResults();
					knockoutUI.ShowStageResults(fightManager.OnFinishedStageResults, this);
				}
				else
				{
					fightManager.OnFinishedStageResults();
				}
			}
			else
			{
				DoCloseMatchResults();
			}
		}

		public void DoCloseMatchResults()
		{
			resultsController.OnCloseMatchResults();
		}

		/// <summary>
		/// Leaving the fight consumes and unequips the player's trinket, resets the stat modifier
		/// to 1 and removes this event from the calendar. It marks whether any other owned boxer,
		/// different by id and full name, also fights today, and records tournament wins once per
		/// tournament name.
		/// </summary>
		public void OnExitFight()
		{
			if (fightSpeed != null)
			{
				fightSpeed.SaveSpeedSettings();
			}
			fightManager = null;
			resultsController = null;
			App.GameManager.IsComingBackFromFight = true;
			if (PlayerController.Model.Trinket != null)
			{
				Debug.Log("[FightSceneController] Using up trinket.");
				PlayerController.Model.Trinket.UseTrinket();
				PlayerController.Model.Trinket.UnequipTrinket();
			}
			if (DailyEventManager.AnEerieFeeling.IsActive())
			{
				DailyEventManager.AnEerieFeeling.ResetSavedData();
			}
			BoxerPlayer.SetStatModifierOnNextFight(1f);
			GameData.RemoveCalendarEvent(fightEvent);
			CalendarEvent[] scheduledFights = (from x in GameData.GetCalendar()
											   where x.calendarEvent == CalendarEventType.FightEvent && x.date == GameData.GetCurrentDate()
											   select x).ToArray();
			App.GameManager.IsAnotherBoxerBooked = false;
			foreach (Boxer boxer in GameData.GetOwnedBoxers())
			{
				if (boxer.GetId() != BoxerPlayer.GetId() && !(boxer.GetFullName() == BoxerPlayer.GetFullName()) && scheduledFights.Any((CalendarEvent x) => x.fight.scheduledBoxerId == boxer.GetId()))
				{
					App.GameManager.IsAnotherBoxerBooked = true;
				}
			}
			if (GetFightResult == FightResult.Winner)
			{
				switch (currentFightType)
				{
					case FightType.ChallengerTournament:
						if (!BoxerPlayer.HasWonTournament("Promotion"))
						{
							BoxerPlayer.AddWonTournament("Promotion");
						}
						break;
					case FightType.Qualifier:
						if (!BoxerPlayer.HasWonTournament("Qualifier"))
						{
							BoxerPlayer.AddWonTournament("Qualifier");
						}
						break;
					case FightType.Championship:
						if (!BoxerPlayer.HasWonTournament("Championship"))
						{
							BoxerPlayer.AddWonTournament("Championship");
						}
						break;
					case FightType.NamedTournament:
						if (!BoxerPlayer.HasWonTournament(NamedTournament.TournamentName))
						{
							BoxerPlayer.AddWonTournament(NamedTournament.TournamentName);
						}
						break;
				}
			}
			if (!GameData.GetTutorialCompleted("AfterFight"))
			{
				GameData.SetTutorialCompleted("AfterFight");
			}
			if (StoryManager.IsActive())
			{
				// Story fights with these actions turn today's first scheduled training from
				// FightDay into RestDay and only unload the fight scene, returning before the
				// Office transition below.
				if (StoryManager.GetActionIdentifier_FightEvent() || StoryManager.GetActionIdentifier_WinByKO() || StoryManager.GetActionIdentifier_MatchHalfwayKO() || StoryManager.GetActionIdentifier_MatchThreeQuarters() || StoryManager.GetActionIdentifier_PlayerLose() || StoryManager.GetActionIdentifier_PlayerLoseResults() || StoryManager.GetActionIdentifier_TournamentUnwinnableLastMatch())
				{
					Training[] trainingSchedule = BoxerPlayer.GetScheduledTrainings();
					if (trainingSchedule[0].workout == WorkoutType.FightDay)
					{
						trainingSchedule[0] = new Training(WorkoutType.RestDay);
						BoxerPlayer.SetTrainingsSchedule(trainingSchedule);
					}
					App.GameManager.UnloadScene(SceneName.Fight);
					return;
				}
			}
			App.AudioManager.StopLoop();
			App.AudioManager.StopAmbiance();
			App.AudioManager.PlaySfx("window transition 1");
			App.GameManager.UnloadAndGo(SceneName.Office);
		}

		/// <summary>
		/// The NamedTournament case reads the static NamedTournament, which must be set for that
		/// fight type.
		/// </summary>
		public string GetFightTypeName()
		{
			switch (currentFightType)
			{
				case FightType.Exhibition:
					return "Exhibition";
				case FightType.LocalMatch:
					return "Prize Fight";
				case FightType.WeeklyTournament:
					return "Weekly Tournament";
				case FightType.ChallengerTournament:
					return "Qualifier Tournament";
				case FightType.ChampionFight:
					return "Champion Fight";
				case FightType.Qualifier:
					return "Qualifiers";
				case FightType.Championship:
					return "Championship";
				case FightType.NamedTournament:
					return NamedTournament.TournamentName;
				default:
					return "";
			}
		}

		/// <summary>
		/// Clears every input subscriber and resets Time.timeScale before unloading the story and
		/// fight scenes and going to the title screen.
		/// </summary>
		public void GoBackToMainMenu()
		{
			App.AudioManager.StopDialogue();
			App.AudioManager.StopAmbiance();
			App.AudioManager.StopLoop(0f);
			App.AudioManager.StopSfx(0f);
			App.AudioManager.PlayMusic(MusicType.Title, 1f, 1.5f);
			App.AudioManager.PlaySfx("window transition 1");
			App.InputManager.OnInput = null;
			Time.timeScale = 1f;
			App.GameManager.UnloadScene(SceneName.Story);
			App.GameManager.UnloadScene(SceneName.Fight);
			App.GameManager.UnloadAndGo(SceneName.Title);
		}

		#endregion Match Results

		/// <summary>
		/// Unsubscribes both skill controllers from the round timer event and sets the clock back
		/// to 20 for the coming round.
		/// </summary>
		public void ResetMatch()
		{
			PlayerController.BoxerSkillController.UnsubscribeToRoundTimerEvent();
			OpponentController.BoxerSkillController.UnsubscribeToRoundTimerEvent();
			matchResult.gameObject.SetActive(false);
			timer = 20;
			timerText.text = timer.ToString("D2");
		}

		/// <summary>
		/// Starts a new RunTimer only when progression goes from stopped to running, so two timers
		/// never tick at once. Disabling only clears the flag, which ends the running timer loop
		/// after its current tick.
		/// </summary>
		public void ForceFightProgression(bool enable)
		{
			bool isFightOngoing = IsFightOngoing;
			IsFightOngoing = enable;
			if (enable && !isFightOngoing)
			{
				StartCoroutine(RunTimer());
			}
		}

		public void ResetItemRoundUsability()
		{
			startOfRoundUI.ClearItemUsabilityRoundDictionary();
			endOfRoundUI.ClearItemUsabilityRoundDictionary();
		}

		/// <summary>
		/// Empty overrides, so base layout switching and back-navigation do nothing in this scene.
		/// </summary>
		public override void ChangeLayout(LayoutController layout)
		{
		}

		public override void GoToPreviousLayout()
		{
		}

		/// <summary>
		/// Ignored while the game is paused. Otherwise it hides the ring girl and sets the flag
		/// that ends BeginFightRoutine's intro waits.
		/// </summary>
		public void SkipRingGirlAnimation()
		{
			if (!PauseGame.IsGamePaused())
			{
				ringGirl.gameObject.SetActive(value: false);
				skipRingGirlAnimation = true;
			}
		}

		/// <summary>
		/// Acts only when the story's WinByKO action is set: it plays the next story scene and
		/// holds fight progression until that scene's callback re-enables it.
		/// </summary>
		private void StoryModeWin()
		{
			if (StoryManager.GetActionIdentifier_WinByKO())
			{
				
				StoryManager.PlayNextScene();
				StoryManager.SetCustomCallback(() =>
				{
					StoryManager.DisableStoryDialogueUI();
					ForceFightProgression(true);
				});
				ForceFightProgression(false);
			}
		}

		/// <summary>
		/// Fetches the main camera's Animator lazily. Unity's bool check on Object also treats a
		/// destroyed animator as missing, so it is fetched again.
		/// </summary>
		public Animator GetCameraAnimator
		{
			get
			{
				if (!_cameraAnimator)
				{
					return _cameraAnimator = Camera.main.GetComponent<Animator>();
				}
				return _cameraAnimator;
			}
		}
	}
}
