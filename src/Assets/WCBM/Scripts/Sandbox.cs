/*
 * Drives a debug scene whose buttons exercise career systems directly. The first init button loads
 * all game data; when loading finishes, the other buttons are enabled. TestNewGame or
 * TestSelectFirstBoxer must then set the shared boxer field that every other test reads. Training,
 * clinic, lounge, facility and fight-booking tests read and change GameData, charge money through
 * App.GameManager and refresh the on-screen status through LogGameStatus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using wcbm;
using Random = UnityEngine.Random;

public class Sandbox : MonoBehaviour
{

    #region Init and Setup Vars
    [SerializeField] private GameMode gameMode;
    [SerializeField] private GameObject grid;
    [SerializeField] private Button[] initButtons;
    [SerializeField] private Text debugText;

    /// <summary>
    /// The boxer all tests act on; it stays null until TestNewGame or TestSelectFirstBoxer runs.
    /// </summary>
    private Boxer boxer;
    #endregion

    #region Training Vars
    [Header("TRAINING RELATED")]
    [SerializeField] private StatsTrainingSO[] statsTrainings;
    [SerializeField] private BoxerSkillPrefixSO[] skillPrefixTrainings;
    [SerializeField] private BoxerSkillSuffixSO[] skillSuffixTrainings;

    /// <summary>
    /// Candidate skill parts gathered through Utils.AddSkills for the current boxer;
    /// TestAddInnateSkills picks randomly from these.
    /// </summary>
    [SerializeField] private List<BoxerSkillPrefixSO> prefixes = new List<BoxerSkillPrefixSO>();
    [SerializeField] private List<BoxerSkillSuffixSO> suffixes = new List<BoxerSkillSuffixSO>();
    #endregion

    #region Clinic And Lounge Vars
    [Header("CLINIC AND LOUNGE RELATED")]
    [SerializeField] private GameObject treatmentOptions;
    [SerializeField] private GameObject therapiesOptions;
    [SerializeField] private ClinicTreatmentSO[] clinicTreatments;
    [SerializeField] private LoungeTherapySO[] loungeTherapies;
    #endregion

    #region Facilities Vars
    [Header("FACILITIES RELATED")]
    [SerializeField] private FacilitySO gymUpgrades;
    [SerializeField] private FacilitySO clinicUpgrades;
    [SerializeField] private FacilitySO loungeUpgrades;
    #endregion

    #region Standard Methods
    /// <summary>
    /// Without a GameManager, the sandbox cannot run, so control goes to the Initialization scene
    /// instead.
    /// </summary>
    private void Awake()
    {
        if (App.GameManager == null)
        {
            SceneManager.LoadScene(nameof(SceneName.Initialization));
            return;
        }
    }

    /// <summary>
    /// Hides the test grid and leaves only the first init button usable until data has loaded.
    /// </summary>
    private void Start()
    {
        grid.SetActive(false);

        foreach (Button button in initButtons)
            button.interactable = false;

        initButtons[0].interactable = true;
    }

    /// <summary>
    /// Subscribes before starting the load, so the completion callback cannot be missed.
    /// </summary>
    public async void InitGame()
    {
        DataManager.OnLoadedAll += OnDataLoaded;
        await DataManager.LoadAllAsync(gameMode);
    }

    /// <summary>
    /// Reverses the button states: the load button is disabled and all others are enabled.
    /// Unsubscribing prevents a later load from calling this again.
    /// </summary>
    private void OnDataLoaded()
    {
        foreach (Button button in initButtons)
            button.interactable = true;

        initButtons[0].interactable = false;

        DataManager.OnLoadedAll -= OnDataLoaded;
    }

    // First thing to be done (after all data is loaded)
    public void TestNewGame()
    {
        // Starts a career game, adds five amateur rivals and one owned amateur boxer, then selects
        // it.
        DataManager.NewGame(GameMode.CareerMode);

        for(int i = 0; i < 5; i++)
            GameData.AddRival(App.BoxersManager.GenerateBoxer(BoxerTier.Amateur, isRival: true));
        
        boxer = App.BoxersManager.GenerateBoxer(BoxerTier.Amateur);

        GameData.AddBoxer(boxer);

        TestSelectFirstBoxer();
    }

    public void TestSelectFirstBoxer()
    {
        // Takes the first owned boxer, so this needs at least one boxer in GameData.
        boxer = GameData.GetOwnedBoxers()[0];

        grid.SetActive(true);
        LogGameStatus();
    }

    public void TestAddMoney()
    {
        // Credits 500 through the GameManager and refreshes the status text to show the new cash.
        App.GameManager.CreditMoney(500);

        LogGameStatus();
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// Writes the boxer's stats, energy, stress and tier, a blank line and the current cash into
    /// the debug text.
    /// </summary>
    private void LogGameStatus()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append(boxer.ShowBoxerStats()).AppendLine()
          .Append("Energy: ").Append(boxer.GetEnergy()).AppendLine()
          .Append("Stress: ").Append(boxer.GetStress()).AppendLine()
          .Append("Tier: ").Append(boxer.GetBoxerRank()).AppendLine().AppendLine()
          .Append("Cash: ").Append(GameData.GetCash());
        debugText.text = sb.ToString();
    }
    #endregion

    #region Training Methods
    public void TestAddTrainingStats()
    {
        // Seven trainings, starting with a rest day, replace the boxer's schedule.
        Training[] trainings = {
            new Training(WorkoutType.RestDay),
            new Training(WorkoutType.Archery),
            new Training(WorkoutType.BattingCage),
            new Training(WorkoutType.Catch),
            new Training(WorkoutType.Cycling),
            new Training(WorkoutType.Firewalking),
            new Training(WorkoutType.FlyCatching),
        };

        boxer.SetTrainingsSchedule(trainings);
    }

    /// <summary>
    /// Tries to schedule a week of skill training for a random prefix and suffix pair. It stops and
    /// logs a reason if no parts are available, if the pair is already learned, if the boxer misses
    /// either stat requirement or if a fight falls within the week. On success, it clears the stat
    /// training schedule, removes that week's stat training events and adds seven skill training
    /// events.
    /// </summary>
    public void TestAddInnateSkills()
    {
        GetAvailableSkillTrainings();

        if (prefixes.Count == 0)
        {
            Debug.Log($"<color=red>No available Skill Prefixes</color>");
            return;
        }

        if (suffixes.Count == 0)
        {
            Debug.Log($"<color=red>No available Skill Suffixes</color>");
            return;
        }

        int random = Random.Range(0, prefixes.Count);
        BoxerSkillPrefixSO chosenPrefix = prefixes[random];
        Debug.Log($"<color=red>chosenPrefix: {chosenPrefix.prefix}</color>");

        random = Random.Range(0, suffixes.Count);
        BoxerSkillSuffixSO chosenSuffix = suffixes[random];
        Debug.Log($"<color=red>chosenSuffix: {chosenSuffix.suffix}</color>");

        Skill innateSkillLearned = new Skill();
        innateSkillLearned.prefix = chosenPrefix.prefix;
        innateSkillLearned.suffix = chosenSuffix.suffix;

        // A skill counts as learned only when both prefix and suffix match an existing innate
        // skill.
        IList<Skill> innateSkills = boxer.GetInnateSkills();
        if (innateSkills != null)
        {
            foreach (Skill sk in innateSkills)
            {
                if (sk.prefix == innateSkillLearned.prefix
                    && sk.suffix == innateSkillLearned.suffix)
                {
                    Debug.Log("<color=red>Skill already learned</color>");
                    return;
                }
            }
        }

        // Both parts must pass their requirement, so failing either one rejects the pair.
        if (!Utils.CheckSkillRequirement(chosenPrefix.statRequirement, chosenPrefix.requirementAmount, boxer)
         || !Utils.CheckSkillRequirement(chosenSuffix.statRequirement, chosenSuffix.requirementAmount, boxer))
        {
            Debug.Log("<color=red>Requirements weren't fulfilled</color>");
            return;
        }

        LocalDate currentDate = GameData.GetCurrentDate();
        LocalDate futureDate = currentDate.GetDeepCopy();
        var skillTrainingEvents = new List<CalendarEvent>();

        // Builds one event per day from today through six days ahead: i = 0 uses today, then each
        // step advances one day, leaving futureDate at today plus six.
        for (int i = 0; i < 7; i++)
        {
            if (i > 0)
                futureDate++;

            skillTrainingEvents.Add(new CalendarEvent(futureDate.GetDeepCopy(), CalendarEventType.SkillTrainingEvent));
        }

        // Collects calendar entries in that inclusive week; ToList takes a snapshot, so removing
        // events from the calendar below does not change the collection being looped over.
        List<CalendarEvent> dates = GameData.GetCalendar()
                                            .Where(c => c.date >= currentDate && c.date <= futureDate)
                                            .ToList();

        var events = dates.Where(e => e.calendarEvent == CalendarEventType.FightEvent);

        if (events != null && events.Count() > 0)
        {
            Debug.Log("<color=red>Can't undergo a skill training because there is a fight scheduled for the week</color>");
            return;
        }

        // The stat training schedule is cleared before stat training events are removed and skill
        // events are added, so the week holds only skill training.
        boxer.SetTrainingsSchedule(null);

        IEnumerable<CalendarEvent> calendarEvents = dates.Where(e => e.calendarEvent == CalendarEventType.StatTrainingEvent);
        if (calendarEvents != null && calendarEvents.Count() > 0)
        {
            foreach (CalendarEvent ev in calendarEvents)
            {
                GameData.RemoveCalendarEvent(ev);
            }
        }

        foreach (var t in skillTrainingEvents)
        {
            GameData.AddCalendarEvent(t);
        }

        Debug.Log("<color=red>SKILL TRAINING SUCCESFULLY SCHEDULED!!!</color>");
    }

    private void GetAvailableSkillTrainings()
    {
        foreach (BoxerSkillPrefixSO skTraining in skillPrefixTrainings)
        {
            Utils.AddSkills(prefixes,
                skTraining,
                skTraining.statRequirement,
                skTraining.requirementAmount,
                boxer);
        }

        foreach (BoxerSkillSuffixSO skTraining in skillSuffixTrainings)
        {
            Utils.AddSkills(suffixes,
                skTraining,
                skTraining.statRequirement,
                skTraining.requirementAmount,
                boxer);
        }
    }

    public void TestAdvanceDay()
    {
        // Logs fixed values only, Month 1 (floor of 9/7) and Day 8; no date or game state is read
        // or changed.
        Debug.Log($"<color=red>Month: {Mathf.FloorToInt(9f / 7f)}</color>");
        Debug.Log($"<color=red>Day: {8f}</color>");
    }
    #endregion

    #region Clinic Methods
    /// <summary>
    /// Opens the treatment menu only if a doctor is hired and working today and the boxer has not
    /// been treated today.
    /// </summary>
    public void TestTreatment()
    {
        Doctor doctor = GameData.GetDoctor();

        if (doctor == null || !doctor.isHired)
        {
            Debug.Log($"<color=red>You don't have a doctor. Please, hire one and try again!</color>");
            return;
        }

        if (!doctor.isWorking)
        {
            Debug.Log($"<color=red>The doctor isn't working today!</color>");
            return;
        }

        if (boxer.HasDoneTreatment())
        {
            Debug.Log($"<color=red>Boxers can only be treated at the Clinic once per day!</color>");
            return;
        }

        treatmentOptions.SetActive(true);
    }

    /// <summary>
    /// The option index selects the treatment; it is rejected if the boxer's rank is below the
    /// treatment's unlock tier.
    /// </summary>
    public void TestDoTreatment(int i)
    {
        if (boxer.GetBoxerRank() < clinicTreatments[i].unlockTier)
        {
            Debug.Log($"<color=red>Unlocked at {clinicTreatments[i].unlockTier} Rank.</color>");
            return;
        }

        if (CanAffordTreatment(clinicTreatments[i].GetCost()))
            DoTreatment(clinicTreatments[i].energyRestore);
    }

    /// <summary>
    /// Besides checking the price, this debits the cost when affordable, so a true result means the
    /// money is already spent.
    /// </summary>
    private bool CanAffordTreatment(int cost)
    {
        if (GameData.GetCash() < cost)
        {
            Debug.Log($"<color=red>Not enough money...</color>");
            return false;
        }

        App.GameManager.DebitMoney(cost);
        LogGameStatus();

        return true;
    }

    private void DoTreatment(int energyAmount)
    {
        // Restores the treatment's energy and marks the boxer as treated, which blocks another
        // treatment today.
        boxer.AddEnergy(energyAmount);
        boxer.SetTreatment(true);

        LogGameStatus();
    }
    #endregion

    #region Lounge Methods
    /// <summary>
    /// Opens the therapy menu only if a therapist is hired and working today and the boxer has had
    /// no therapy today.
    /// </summary>
    public void TestTherapy()
    {
        Therapist therapist = GameData.GetTherapist();
        if (therapist == null || !therapist.isHired)
        {
            Debug.Log($"<color=red>You don't have a therapist. Please, hire one and try again!</color>");
            return;
        }

        if (!therapist.isWorking)
        {
            Debug.Log($"<color=red>The therapist isn't working today!</color>");
            return;
        }

        if (boxer.HasDoneTherapy())
        {
            Debug.Log($"<color=red>Boxers can only stay at the Lounge to relive stress once per day!</color>");
            return;
        }

        therapiesOptions.SetActive(true);
    }

    public void TestDoTherapy(int i)
    {
        if (boxer.GetBoxerRank() < loungeTherapies[i].unlockTier)
        {
            Debug.Log($"<color=red>Unlocked at {loungeTherapies[i].unlockTier} Rank.</color>");
            return;
        }

        if (CanAffordTherapy(loungeTherapies[i].GetCost()))
            DoTherapy(loungeTherapies[i].stressReduce);
    }

    /// <summary>
    /// Like CanAffordTreatment, this also debits the cost when it returns true.
    /// </summary>
    private bool CanAffordTherapy(int cost)
    {
        if (GameData.GetCash() < cost)
        {
            Debug.Log($"<color=red>Not enough money...</color>");
            return false;
        }

        App.GameManager.DebitMoney(cost);
        LogGameStatus();

        return true;
    }

    private void DoTherapy(int amount)
    {
        // Stress is lowered by adding the negative amount, and the therapy flag blocks another
        // session today.
        boxer.AddStress(-amount);
        boxer.SetTherapy(true);

        LogGameStatus();
    }
    #endregion

    #region Facilities Methods
    public void TestImproveGym()
    {
        ImproveFacility(GameData.GetGym(), gymUpgrades);
    }

    public void TestImproveClinic()
    {
        ImproveFacility(GameData.GetClinic(), clinicUpgrades);
    }

    public void TestImproveLounge()
    {
        ImproveFacility(GameData.GetLounge(), loungeUpgrades);
    }

    /// <summary>
    /// Raises a facility one tier when affordable. The tier's integer value plus one indexes
    /// facilityRank for the cost and point gain, e.g. a tier with value 2 reads entry 3, so the
    /// array needs an entry for every tier up to WorldClass.
    /// </summary>
    private void ImproveFacility(Facilities facilities, FacilitySO facilitySO)
    {
        if (facilities.rank == BoxerTier.WorldClass)
        {
            Debug.Log($"<color=red>Facility is at max rank!</color>");
            return;
        }

        // WorldClass is rejected above, so this never goes past the top tier.
        int newRank = (int)facilities.rank + 1;

        int cost = facilitySO.facilityRank[newRank].cost;
        if (GameData.GetCash() < cost)
        {
            Debug.Log($"<color=red>Not enough money...</color>");
            return;
        }

        App.GameManager.DebitMoney(cost);
        LogGameStatus();

        facilities.rank = (BoxerTier)newRank;
        facilities.pointGain = facilitySO.facilityRank[newRank].pointGain;

        // The save is started but not awaited, so the success log below can appear before saving
        // completes.
        DataManager.SaveGameAsync(GameData.GetGameMode());

        Debug.Log($"<color=red>Facility improved!</color>");
    }
    #endregion

    #region Fight Booking
    public void Test()
    {
        LocalDate currentDate = GameData.GetCurrentDate();
        // Books an exhibition fight for the selected boxer on day 1 of the current month and year.
        GameData.AddCalendarEvent(new CalendarEvent(new LocalDate(1, currentDate.Month, currentDate.Year), CalendarEventType.FightEvent, 
            new Fight(FightType.Exhibition, boxer.GetId())));
    }
    #endregion
}
