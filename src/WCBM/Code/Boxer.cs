/*
 * Holds one boxer's saved state and the rules for changing it: identity, seven capped combat
 * stats, reputation, stress and energy, fight record and streaks, training schedules and skills,
 * and flags for one-off events. Fields marked JsonProperty are written and read by Newtonsoft.Json
 * through the parameterless constructor, while the JsonIgnore snapshot properties and index fields
 * are left out of that data. Each combat-stat change goes through a Set method that calls SetStat,
 * so Add and DoTraining calls are bounded by the archetype cap from App.BoxersManager and by the
 * 1–100 range. Daily events from DailyEventManager and GameData change stress, energy and training
 * amounts at the moment they are applied. Stat decay relies on SetDaysWithoutTraining building the
 * per-stat counters before AddDaysWithoutTraining, CheckTraining or a positive DoTraining runs.
 */
using NoxLibrary;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;


namespace wcbm {

	/// <summary>
	/// Boxer base class, stores stats, name, number of wins, etc.
	/// </summary>
	[Serializable()]
	public class Boxer {

		[JsonProperty] private int m_id;
		[JsonProperty] private string m_name;
		[JsonProperty] private string m_originalName;
		[JsonProperty] private string m_surName;
		[JsonProperty] private string m_originalSurName;
		[JsonProperty] private bool m_isFemale;

		[JsonProperty] private float m_strength;
		[JsonProperty] private float m_speed;
		[JsonProperty] private float m_accuracy;
		[JsonProperty] private float m_technique;
		[JsonProperty] private float m_endurance;
		[JsonProperty] private float m_blocking;
		[JsonProperty] private float m_footwork;
		[JsonProperty] private float m_reputation;
		[JsonProperty] private float m_stress;
		/// <summary>
		/// Energy starts at 100, the MAX_STAT ceiling that SetEnergy enforces, so a boxer built by
		/// either constructor begins with full energy.
		/// </summary>
		[JsonProperty] private float m_energy = 100;

        /// <summary>
        /// Session ceiling used by CalculateStatGains; SetMaxTrainingSession keeps it within
        /// 380–520, but a newly constructed boxer holds 0 until that setter runs.
        /// </summary>
        [JsonProperty] private int m_maxTrainingSession;
		/// <summary>
		/// Stat indices compared against (int)BoxerAttributes by HasBonus and HasPenalty;
		/// DoTraining reads them for every positive gain, so they must be assigned before training.
		/// </summary>
		[JsonProperty] private int[] m_bonusStats;
		[JsonProperty] private int[] m_penaltyStats;
		[JsonProperty] private Training[] m_scheduledTrainings;
		/// <summary>
		/// Three seven-day presets, created by GetPresetTrainings on first access when fewer than
		/// three exist.
		/// </summary>
		[JsonProperty] private List<Training[]> m_presetTrainings = new List<Training[]>();
		[JsonProperty] private List<int> m_availableWorkouts;

		[JsonProperty] private List<Skill> m_innateSkills = new List<Skill>();
		/// <summary>
		/// Tiers at which AddInnateSkills granted a skill; because this is a set, several grants in
		/// one tier count once.
		/// </summary>
		[JsonProperty] private HashSet<BoxerTier> m_skillPerTier = new HashSet<BoxerTier>();
		[JsonProperty] private Skill m_skillInProgress;

		[JsonProperty] private int m_workoutSessions;
		[JsonProperty] private int m_wins;
		[JsonProperty] private int m_winsInRow;
		[JsonProperty] private int m_losses;
		[JsonProperty] private int m_lossesInRow;
		[JsonProperty] private int m_draws;
		[JsonProperty] private int m_KOs;
		[JsonProperty] private int m_KOsInRow;
		[JsonProperty] private MatchResults m_lastMatch;
		[JsonProperty] private LocalDate m_lastFightDate;

		/// <summary>
		/// Multiplier carried to the next fight, starting at 1.0; AddStatModifierOnNextFight adds
		/// to it rather than multiplying it.
		/// </summary>
		[JsonProperty] private float m_statModifiedOnNextFight = 1.0f;
		[JsonProperty] private HashSet<WorkoutType> m_unlockedTrainings = new HashSet<WorkoutType>();
		[JsonProperty] private HashSet<string> m_tournamentsWon = new HashSet<string>();
		/// <summary>
		/// Dates are kept in a set, so scheduling the same date twice stores one entry.
		/// </summary>
		[JsonProperty] private HashSet<LocalDate> m_scheduledFights = new HashSet<LocalDate>();
		[JsonProperty] private bool m_doneTreatment;
		[JsonProperty] private bool m_doneTherapy;
		[JsonProperty] private bool m_managedByPlayer;
		[JsonProperty] private bool m_welcomed;
		[JsonProperty] private bool m_congratulated;
		/// <summary>
		/// One counter per trainable stat once SetDaysWithoutTraining has run; the list starts
		/// empty, and a second call appends another seven entries.
		/// </summary>
		[JsonProperty] private List<TrainingDays> daysWithoutTraining = new List<TrainingDays>();
		[JsonProperty] private BoxerCustomization m_boxerCustomization;
		/// <summary>
		/// Kept within 0–10 by SetSpoiledAmount.
		/// </summary>
		[JsonProperty] private int m_spoiledAmount;
		[JsonProperty] private BoxerArchetype m_boxerArchetype;
		[JsonProperty] private BoxerTier m_boxerRank;
		[JsonProperty] private bool m_isOrthodox;
        [JsonProperty] private bool m_dontOverridePreviousStats;
		

        /// <summary>
        /// SetStat uses MIN_STAT as the floor and MAX_STAT as the ceiling unless the archetype cap
        /// is lower; stress and energy use MAX_STAT with a floor of 0.
        /// </summary>
        public const int MIN_STAT = 1;
		public const int MAX_STAT = 100;

		/// <summary>
		/// Has no JsonProperty and is reached only through the JsonIgnore BoxerDescription
		/// property, so it is not part of the saved data.
		/// </summary>
		private string m_description;


		/// <summary>
		/// Snapshot filled by StorePreviousData and set to null by ClearPreviousData; it stays null
		/// until the first snapshot.
		/// </summary>
		[JsonIgnore] public Dictionary<BoxerAttributes, float> PreviousStats { get; private set; }
		/// <summary>
		/// Value of m_reputation just before the latest SetReputation or an explicit
		/// UpdatePreviousReputation call.
		/// </summary>
		[JsonIgnore] public float PreviousReputation { get; private set; }
		[JsonIgnore] public Dictionary<string, int> PreviousRecord { get; private set; }
		[JsonIgnore] public Skill PreviousLearningSkill { get; private set; }
        [JsonIgnore] public int archetypeIndex;
        [JsonIgnore] public int descriptionIndex;
        #region constructor	

        /// <summary>
        /// Used by Json.NET when loading. Field initializers still run first, so a collection that
        /// is missing from the JSON stays an empty instance.
        /// </summary>
        [JsonConstructor]
		public Boxer() {
		}

		/// <summary>
		/// ctor
		/// </summary>
		public Boxer( bool isFemale ) {
			m_isFemale = isFemale;
		}
		#endregion



		#region Setters/Getters

		public int GetId() {
			return m_id;
		}

		public void SetId( int val ) {
			m_id = val;
		}

		public string GetName() {
			return m_name;
		}

		public void SetName( string val ) {
			m_name = val;
		}

		public string GetOriginalName() {
			return m_originalName;
		}

		public void SetOriginalName( string val ) {
			m_originalName = val;
		}

		public string GetSurName() {
			return m_surName;
		}

		public void SetSurName( string val ) {
			m_surName = val;
		}

		public string GetOriginalSurName() {
			return m_originalSurName;
		}

		public void SetOriginalSurName( string val ) {
			m_originalSurName = val;
		}
		/// <summary>
		/// Joins first name and surname with a space; when the surname is empty, the first name
		/// alone is returned and null becomes an empty string.
		/// </summary>
		public string GetFullName() {
			if (!m_surName.Equals("")) {
				return m_name + " " + m_surName;
			} else {
				return m_name ?? "";
			}
		}

		public bool GetIsFemale() {
			return m_isFemale;
		}

		public bool IsOrthodox() {
			return m_isOrthodox;
		}

		public void SetOrthodox( bool value ) {
			m_isOrthodox = value;
		}

		public bool GetManagedByPlayer() {
			return m_managedByPlayer;
		}

		public void SetManagedByPlayer( bool wasManaged ) {
			m_managedByPlayer = wasManaged;
		}

		public bool GetWelcomed() {
			return m_welcomed;
		}

		public void SetWelcomed( bool welcomed ) {
			m_welcomed = welcomed;
		}

		public bool GetCongratulated() {
			return m_congratulated;
		}

		public void SetCongratulated( bool congratulated ) {
			m_congratulated = congratulated;
		}

		public LocalDate GetLastFightDate()
		{
			return m_lastFightDate;
		}

		public void SetLastFightDate( LocalDate lastFight )
		{
			m_lastFightDate = lastFight;
		}

		/// <summary>
		/// Caps val at the smaller of the archetype maximum and MAX_STAT, with MIN_STAT as the
		/// floor; with a cap of 80, an input of 85 becomes 80 and -3 becomes 1.
		/// </summary>
		protected void SetStat( ref float stat, float val, float max ) {
			stat = Mathn.Clamp( val, MIN_STAT, Mathf.Min(max, MAX_STAT) );
		}

		public float GetStrength() {
			return m_strength;
		}

		/// <summary>
		/// Goes through SetStrength so every increment meets the cap; the other Add methods below
		/// follow the same pattern.
		/// </summary>
		public void AddStrength( float val ) {
			SetStrength( m_strength + val );
		}

		public void SetStrength( float val ) {
			SetStat( ref m_strength, val, GetMaxStrength() );
		}

		/// <summary>
		/// Looked up on each call for the current archetype, so changing the archetype changes the
		/// cap for later sets. A stored value above the new cap is left unchanged until it is next
		/// set.
		/// </summary>
		public float GetMaxStrength() {
			return  App.BoxersManager.GetMaxStat( m_boxerArchetype, BoxerAttributes.Strength );
		}

		public float GetSpeed() {
			return m_speed;
		}

		public void AddSpeed( float val ) {
			SetSpeed( m_speed + val );
		}

		public void SetSpeed( float val ) {
			SetStat( ref m_speed, val, GetMaxSpeed() );
		}

		public float GetMaxSpeed() {
			return App.BoxersManager.GetMaxStat( m_boxerArchetype, BoxerAttributes.Speed );
		}

		public float GetAccuracy() {
			return m_accuracy;
		}

		public void AddAccuracy( float val ) {
			SetAccuracy( m_accuracy + val );
		}

		public void SetAccuracy( float val ) {
			SetStat( ref m_accuracy, val, GetMaxAccuracy() );
		}

		public float GetMaxAccuracy() {
			return App.BoxersManager.GetMaxStat( m_boxerArchetype, BoxerAttributes.Accuracy );
		}

		public float GetTechnique() {
			return m_technique;
		}

		public void AddTechnique( float val ) {
			SetTechnique( m_technique + val );
		}

		public void SetTechnique( float val ) {
			SetStat( ref m_technique, val, GetMaxTechnique() );
		}

		public float GetMaxTechnique() {
			return App.BoxersManager.GetMaxStat( m_boxerArchetype, BoxerAttributes.Technique );
		}

		public float GetEndurance() {
			return m_endurance;
		}

		public void AddEndurance( float val ) {
			SetEndurance( m_endurance + val );
		}

		public void SetEndurance( float val ) {
			SetStat( ref m_endurance, val, GetMaxEndurance() );
		}

		public float GetMaxEndurance() {
			return  App.BoxersManager.GetMaxStat( m_boxerArchetype, BoxerAttributes.Endurance );
		}

		public float GetBlocking() {
			return m_blocking;
		}

		public void AddBlocking( float val ) {
			SetBlocking( m_blocking + val );
		}

		public void SetBlocking( float val ) {
			SetStat( ref m_blocking, val, GetMaxBlocking() );
		}

		public float GetMaxBlocking() {
			return App.BoxersManager.GetMaxStat( m_boxerArchetype, BoxerAttributes.Blocking );
		}

		public float GetFootwork() {
			return m_footwork;
		}

		public void AddFootwork( float val ) {
			SetFootwork( m_footwork + val );
		}

		public void SetFootwork( float val ) {
			SetStat( ref m_footwork, val, GetMaxFootwork() );
		}

		public float GetMaxFootwork() {
			return App.BoxersManager.GetMaxStat( m_boxerArchetype, BoxerAttributes.Footwork );
		}

		
		public float GetReputation() {
			return m_reputation;
		}

        public bool DontOverridePreviousStats {
            get {
                return m_dontOverridePreviousStats;
            }
            set {
                m_dontOverridePreviousStats = value;
			}
        }//Save scumming or the tournaments make too easily to lose the trained stats, not a fan of this, but also don't want to let it bug

        public void AddReputation( float val ) {
			SetReputation( m_reputation + val );
		}

		/// <summary>
		/// Records the old value first, so PreviousReputation shows the state before this change.
		/// The ceiling comes from MaxReputation and rises with rank. The achievement receives the
		/// truncated whole value, so 42.9 reports 42.
		/// </summary>
		public void SetReputation( float val ) {
			UpdatePreviousReputation();
			m_reputation = Mathn.Clamp( val, 1, MaxReputation );

			AchievementsManager.GetAchievement( "Famous" ).SetProgressIfHigher( (int)m_reputation );
		}

		public void UpdatePreviousReputation() {
			PreviousReputation = m_reputation;
		}

		public int MaxReputation {
			get {
				return GetMaxReputation( m_boxerRank );
			}
		}

		/// <summary>
		/// The cast uses the enum's underlying integer, so the result follows the declared order of
		/// the tiers.
		/// </summary>
		public static int GetMaxReputation( BoxerTier boxerTier ) {
			// 25, 40, 55, 70, 85, 100
			return 25 + 15 * (int)boxerTier;
		}

		/// <summary>
		/// Rounds half away from zero, so a stored 2.5 reads as 3 while the unrounded field keeps
		/// collecting fractional changes.
		/// </summary>
		public float GetStress() {
			return MathF.Round( m_stress, MidpointRounding.AwayFromZero );
		}

		/// <summary>
		/// Order matters. The surprise package takes 1 off before the sign test, so an increase of
		/// 1 becomes 0 and skips both events. InTheZone then halves the rest and calls
		/// ResetSavedData, even if CommunityRecognition zeroes the value right after. Example: 6
		/// with the package and InTheZone gives 5, then 2.5. Decreases skip both events but still
		/// lose the package deduction.
		/// </summary>
		public void AddStress( float val ) {
            if (GameData.SuprisePackageData != null && GameData.SuprisePackageData.Item2) {
				val --;
			}
			if (val > 0) {
				if (DailyEventManager.InTheZone.IsActive()) {
					val /= 2;
					DailyEventManager.InTheZone.ResetSavedData();
				}

				if (DailyEventManager.CommunityRecognition.IsActive()) {
					val = 0;
				}
			}
			SetStress( m_stress + val );
		}

		public void SetStress( float val ) {
			m_stress = Mathn.Clamp( val, 0, MAX_STAT );
		}

		public float GetEnergy() {
			return MathF.Round( m_energy, MidpointRounding.AwayFromZero );
		}

		/// <summary>
		/// AGoodNightsSleep affects only losses, halving -20 to -10; gains pass through unchanged
		/// before the 0–100 clamp.
		/// </summary>
		public void AddEnergy( float val ) {
			if (val < 0) {
				if (DailyEventManager.AGoodNightsSleep.IsActive()) {
					val /= 2;
				}
			}
			Debug.Log($"Boxer Log [{m_name}]: {val} energy");
            SetEnergy( m_energy + val );
		}

		public void SetEnergy( float val ) {
			m_energy = Mathn.Clamp( val, 0, MAX_STAT );
		}

		/// <summary>
		/// Take the highest stat.
		/// </summary>
		/// <returns>The highest stat.</returns>
		public float GetHighestStat() {
			// Pairwise Max over the seven stats, in the same order that the type searches below
			// use.
			return Mathf.Max(
					Mathf.Max( 
						Mathf.Max(
							Mathf.Max(
								Mathf.Max(
									Mathf.Max(GetStrength(), GetSpeed()), 
									GetAccuracy()
								), GetTechnique()
							), GetEndurance()
						), GetBlocking()
					), GetFootwork()
			);
		}

		/// <summary>
		/// Take the lowest stat.
		/// </summary>
		/// <returns>The lowest stat.</returns>
		public float GetLowestStat() {
			return Mathf.Min(
					Mathf.Min( 
						Mathf.Min(
							Mathf.Min(
								Mathf.Min(
									Mathf.Min(GetStrength(), GetSpeed()),
									GetAccuracy()
								), GetTechnique()
							), GetEndurance()
						), GetBlocking()
					), GetFootwork()
			);
		}

		/// <summary>
		/// Search for the lowest BoxerAttribute (stat) 
		/// </summary>
		public BoxerAttributes GetLowestStatType() {
			// Strict less-than keeps the earlier stat on ties, so equal values resolve in the
			// order Strength, Speed, Accuracy, Technique, Endurance, Blocking, Footwork.
			BoxerAttributes statType = BoxerAttributes.Strength;
			float statValue = GetStrength();

			if ( GetSpeed() < statValue ) {
				statType = BoxerAttributes.Speed;
				statValue = GetSpeed();
			}

			if ( GetAccuracy() < statValue ) {
				statType = BoxerAttributes.Accuracy;
				statValue = GetAccuracy();
			}

			if ( GetTechnique() < statValue ) {
				statType = BoxerAttributes.Technique;
				statValue = GetTechnique();
			}

			if ( GetEndurance() < statValue ) {
				statType = BoxerAttributes.Endurance;
				statValue = GetEndurance();
			}

			if ( GetBlocking() < statValue ) {
				statType = BoxerAttributes.Blocking;
				statValue = GetBlocking();
			}

			if ( GetFootwork() < statValue ) {
				statType = BoxerAttributes.Footwork;
				statValue = GetFootwork();
			}

			return statType;
		}


		/// <summary>
		/// Same scan as the overload above, and it also returns the lowest value through statValue.
		/// </summary>
		public BoxerAttributes GetLowestStatType(out float statValue) {
			BoxerAttributes statType = BoxerAttributes.Strength;
			statValue = GetStrength();

			if ( GetSpeed() < statValue ) {
				statType = BoxerAttributes.Speed;
				statValue = GetSpeed();
			}

			if ( GetAccuracy() < statValue ) {
				statType = BoxerAttributes.Accuracy;
				statValue = GetAccuracy();
			}

			if ( GetTechnique() < statValue ) {
				statType = BoxerAttributes.Technique;
				statValue = GetTechnique();
			}

			if ( GetEndurance() < statValue ) {
				statType = BoxerAttributes.Endurance;
				statValue = GetEndurance();
			}

			if ( GetBlocking() < statValue ) {
				statType = BoxerAttributes.Blocking;
				statValue = GetBlocking();
			}

			if ( GetFootwork() < statValue ) {
				statType = BoxerAttributes.Footwork;
				statValue = GetFootwork();
			}

			return statType;
		}

		/// <summary>
		/// Unlike GetLowestStatType, this yields every stat that ties the minimum, using exact
		/// float equality against GetLowestStat. It treats enum values as consecutive integers from
		/// 1 up to the value count minus one.
		/// </summary>
		public IEnumerable<BoxerAttributes> GetAllLowestStatTypes() {
			float lowestStatValue = GetLowestStat();
			int statCount = System.Enum.GetValues(typeof(BoxerAttributes)).Length;

			// Skip 'None' (index 0 of the enum)
			for (int i = 1; i < statCount; i++)
			{
				if (GetStatValueByBoxerAttributes((BoxerAttributes)i) == lowestStatValue)
				{
					yield return (BoxerAttributes)i;
				}
			}
		}


		/// <summary>
		/// Search for the highest BoxerAttribute (stat) 
		/// </summary>
		public BoxerAttributes GetHighestStatType() {
			// Strict greater-than keeps the earliest stat on ties, in the same order as the
			// lowest-stat search.
			BoxerAttributes statType = BoxerAttributes.Strength;
			float statValue = GetStrength();

			if ( GetSpeed() > statValue ) {
				statType = BoxerAttributes.Speed;
				statValue = GetSpeed();
			}

			if ( GetAccuracy() > statValue ) {
				statType = BoxerAttributes.Accuracy;
				statValue = GetAccuracy();
			}

			if ( GetTechnique() > statValue ) {
				statType = BoxerAttributes.Technique;
				statValue = GetTechnique();
			}

			if ( GetEndurance() > statValue ) {
				statType = BoxerAttributes.Endurance;
				statValue = GetEndurance();
			}

			if ( GetBlocking() > statValue ) {
				statType = BoxerAttributes.Blocking;
				statValue = GetBlocking();
			}

			if ( GetFootwork() > statValue ) {
				statType = BoxerAttributes.Footwork;
				statValue = GetFootwork();
			}

			return statType;
		}


		/// <summary>
		/// Same scan as the overload above, and it also reports the highest value through
		/// statValue.
		/// </summary>
		public BoxerAttributes GetHighestStatType( out float statValue) {
			BoxerAttributes statType = BoxerAttributes.Strength;
			statValue = GetStrength();

			if ( GetSpeed() > statValue ) {
				statType = BoxerAttributes.Speed;
				statValue = GetSpeed();
			}

			if ( GetAccuracy() > statValue ) {
				statType = BoxerAttributes.Accuracy;
				statValue = GetAccuracy();
			}

			if ( GetTechnique() > statValue ) {
				statType = BoxerAttributes.Technique;
				statValue = GetTechnique();
			}

			if ( GetEndurance() > statValue ) {
				statType = BoxerAttributes.Endurance;
				statValue = GetEndurance();
			}

			if ( GetBlocking() > statValue ) {
				statType = BoxerAttributes.Blocking;
				statValue = GetBlocking();
			}

			if ( GetFootwork() > statValue ) {
				statType = BoxerAttributes.Footwork;
				statValue = GetFootwork();
			}

			return statType;
		}

		public int GetMaxTrainingSession()
		{
			return m_maxTrainingSession;
		}

		public void SetMaxTrainingSession(int val)
		{
			// Forces the limit into 380–520, so 600 becomes 520; this also bounds the denominator
			// in CalculateStatGains.
			m_maxTrainingSession = Mathf.Clamp( val, 380, 520);
		}

		public int[] GetBonusStats()
		{
			return m_bonusStats;
		}

		public void SetBonusStats(int[] val)
		{
			m_bonusStats = val;
		}

		public int[] GetPenaltyStats()
		{
			return m_penaltyStats;
		}

		public void SetPenaltyStats(int[] val)
		{
			m_penaltyStats = val;
		}

		public Training[] GetScheduledTrainings()
		{
			return m_scheduledTrainings;
		}

		public void SetTrainingsSchedule( Training[] val ) {
			m_scheduledTrainings = val;
		}

		/// <summary>
		/// When fewer than three presets exist, three seven-day rest-day arrays are appended. The
		/// second and third are built from new Training objects, so the three presets do not share
		/// elements. index then selects among them.
		/// </summary>
		public Training[] GetPresetTrainings( int index ) {
			if (m_presetTrainings.Count < 3)
			{
				Training[] temp = new Training[7];
				for ( int i = 0; i < temp.Length; i++ ) {
					temp[ i ] = new Training( WorkoutType.RestDay );
				}
				m_presetTrainings.Add(temp);
				m_presetTrainings.Add(temp.Select(training => new Training(training.workout)).ToArray());
				m_presetTrainings.Add(temp.Select(training => new Training(training.workout)).ToArray());
				return m_presetTrainings[ index ];	
			} else
			{
				return m_presetTrainings[ index ];
			}
		}

		/// <summary>
		/// Empties the list returned by GetInnateSkills, which is m_innateSkills itself;
		/// m_skillPerTier is left unchanged.
		/// </summary>
		public void ClearLearnedSkills() {
			GetInnateSkills().Clear();
		}

		/// <summary>
		/// Replaces an existing slot, so GetPresetTrainings must have created the presets first;
		/// otherwise the List indexer throws for an index out of range.
		/// </summary>
		public void SetPresetTrainings( Training[] val, int index ) {
			m_presetTrainings[ index ] = val;
		}

		public List<int> GetAvailableWorkouts() {
			return m_availableWorkouts;
		}

		public void SetAvailableWorkouts( List<int> val ) {
			m_availableWorkouts = val;
		}

		// Storage for unlocked trainings
		public void AddUnlockedWorkout( WorkoutType val ) {
			m_unlockedTrainings.Add( val );
		}

		public bool HasUnlockedWorkout( WorkoutType val ) {
			return m_unlockedTrainings.Contains( val );
		}


		/// <summary>
		/// Get the list of innate skills in this boxer.
		/// </summary>
		public IList<Skill> GetInnateSkills() {
			return m_innateSkills;
		}

		/// <summary>
		/// Adds the skill and records the boxer's current rank in m_skillPerTier, whereas AddSkill
		/// below adds the skill without recording a tier.
		/// </summary>
		public void AddInnateSkills( Skill val ) {
			m_innateSkills.Add( val );
			AddSkillPerTier(GetBoxerRank());
		}

		public void AddSkill( Skill val ) {
			m_innateSkills.Add( val );
		}

		public HashSet<BoxerTier> GetSkillPerTier()
		{
			return m_skillPerTier;
		}

		public void AddSkillPerTier(BoxerTier tier)
		{
			m_skillPerTier.Add(tier);
		}

		public Skill GetSkillInProgress() {
			return m_skillInProgress;
		}
		
		public void SetSkillInProgress( Skill val ) {
			m_skillInProgress = val;
		}

		public int GetWorkoutSessions() {
			return m_workoutSessions;
		}

		public void AddWorkoutSessions(int val = 1)
		{
			SetWorkoutSessions( m_workoutSessions + val );
		}

		public void SetWorkoutSessions( int val ) {
			m_workoutSessions = val;
		}

		public int GetWins() {
			return m_wins;
		}

		/// <summary>
		/// Negative input is raised to 0, and the assigned value is also returned.
		/// </summary>
		public int SetWins( int val ) {
			return m_wins = Mathn.AtLeast( val, 0 );
		}

		public void AddWins() {
			m_wins++;
		}

		public int GetWinsInRow() {
			return m_winsInRow;
		}
		
		public void AddWinsInRow() {
			m_winsInRow++;
		}

		public void ResetWinsInRow() {
			m_winsInRow = 0;
		}

		public int GetLosses() {
			return m_losses;
		}

		public int SetLosses( int val ) {
			return m_losses = Mathn.AtLeast( val, 0 );
		}

		public void AddLosses() {
			m_losses++;
		}

		public int GetLossesInRow() {
			return m_lossesInRow;
		}
		public void AddLossesInRow() {
			m_lossesInRow++;
		}

		public void ResetLossesInRow() {
			m_lossesInRow = 0;
		}

		public int GetDraws() {
			return m_draws;
		}

		public int SetDraws( int val ) {
			return m_draws = Mathn.AtLeast( val, 0 );
		}

		public void AddDraws() {
			m_draws++;
		}

		public int GetKOs() {
			return m_KOs;
		}

		public int SetKOs( int val ) {
			return m_KOs = Mathn.AtLeast( val, 0 );
		}

		public void AddKOs() {
			m_KOs++;
		}

		public int GetKOsInRow() {
			return m_KOsInRow;
		}

		public void AddKOsInRow() {
			m_KOsInRow++;
		}

		public void ResetKOsInRow() {
			m_KOsInRow = 0;
		}

		/// <summary>
		/// Only the exact strings WinKO, Win and Loss are recognised; any other value, such as a
		/// draw, resets all three streaks. A plain Win ends the KO streak but continues the win
		/// streak.
		/// </summary>
		public void InRowResults(string result)
		{
			switch (result) {
				case "WinKO":
					AddWinsInRow(); AddKOsInRow(); ResetLossesInRow();
					break;
				case "Win":
					AddWinsInRow(); ResetKOsInRow(); ResetLossesInRow();
					break;
				case "Loss":
					ResetKOsInRow(); ResetWinsInRow(); AddLossesInRow(); 
					break;
				default: 
					ResetKOsInRow(); ResetLossesInRow(); ResetWinsInRow();
					break;
			}
		}

		public int GetTotalMatches() {
			return m_wins + m_losses + m_draws;
		}


		/// <summary>
		/// works as a complimentary method for the boxer generator
		/// </summary>
		public void GenerateWLD(Boxer playerBoxer, Boxer opponentBoxer = null) {
			// Scales the player's wins by 0.1–2.5 and draws by 0.1–1.5, flooring each, then gives
			// the rest of the player's total matches as losses, floored at 0. Example: 10 wins ×
			// 0.5 = 5, 2 draws × 1.0 = 2, and 15 total matches leave 8 losses.
			int playerWins = playerBoxer.GetWins();
			int playerDraws = playerBoxer.GetDraws();

			m_wins = Mathn.FloorToInt(playerWins * Random.Range(0.1f, 2.5f));
			m_draws = Mathn.FloorToInt(playerDraws * Random.Range(0.1f, 1.5f));
			m_losses = Mathn.AtLeast(playerBoxer.GetTotalMatches() - m_wins - m_draws, 0);

			// If a scaled count exactly equals the player's and is above 2, it is shifted by a
			// floored offset in -2 to 2. Losses are not recomputed afterwards, so the total may
			// differ from the player's.
			if (playerWins == m_wins) {
				m_wins = (m_wins <= 2) ? m_wins : Mathn.FloorToInt(m_wins + Random.Range(-2f, 2f));
			}
			if (playerDraws == m_draws) {
				m_draws = (m_draws <= 2) ? m_draws : Mathn.FloorToInt(m_draws + Random.Range(-2f, 2f));
			}

			// An opponent whose full name contains this substring overrides the record with 2 or 3
			// wins and no draws or losses, because Unity's integer Random.Range excludes the upper
			// bound.
			if (opponentBoxer != null) {
				if (opponentBoxer.GetFullName().Contains("Brockton"))
				{
					Debug.Log("Brockton");
					m_wins = Random.Range(2, 4);
					m_draws = 0;
					m_losses = 0;

				}
			}
			
			// Sets the KO share for each archetype; an archetype outside the listed cases gets 0
			// and so 0 KOs. Example: Generic rolling 0.8 with 7 wins gives floor(5.6) = 5 KOs.
			float variation = 0f;
			switch (GetBoxerArchetype()) {
				case BoxerArchetype.Acrobat: variation = Random.Range(0.4f, 0.6f); break;
				case BoxerArchetype.Defensive: variation = Random.Range(0f, 0.4f); break;
				case BoxerArchetype.Generic: variation = Random.Range(0.65f, 1f); break;
				case BoxerArchetype.GlassCannon: variation = Random.Range(0.7f, 1f); break;
				case BoxerArchetype.Hare: variation = Random.Range(0f, 0.4f); break;
				case BoxerArchetype.Juggernaut: variation = Random.Range(0.55f, 0.9f); break;
				case BoxerArchetype.Offensive: variation = Random.Range(0f, 0.5f); break;
				case BoxerArchetype.Tank: variation = Random.Range(0.2f, 0.5f); break;
				case BoxerArchetype.Tortoise: variation = Random.Range(0.5f, 0.75f); break;
				default: variation = 0f; break;
			}

			m_KOs = Mathn.FloorToInt(variation * m_wins); 
		}

		/// <summary>
		/// Gets the last match results.
		/// Useful for scrapping the boxer if it needs to be reconstructed.
		/// </summary>
		/// <returns>The last match results.</returns>
		public MatchResults GetLastMatchResults() {
			return m_lastMatch;
		}

		public void SetLastMatchResults( MatchResults matchResult ) {
			m_lastMatch = matchResult;
		}

		public bool HasWonTournament( string name )
		{
			return m_tournamentsWon.Contains(name);
		}

		public bool HasWonAnyTournament()
		{
			return m_tournamentsWon.Any();
		}

		public bool AddWonTournament( string name )
		{
			return m_tournamentsWon.Add(name);
		}

		/// <summary>
		/// Scans the set and compares each date with LocalDate's == operator instead of using the
		/// set's own lookup.
		/// </summary>
		public bool IsScheduledForFight(LocalDate date)
		{
			foreach (LocalDate val in m_scheduledFights)
			{
				if (val == date) return true;
			}
			return false;
		}

		/// <summary>
		/// Each scheduled date also becomes the last fight date, even if it is earlier than the
		/// date already stored.
		/// </summary>
		public void AddScheduleForFight(LocalDate date)
		{
			SetLastFightDate(date);
			m_scheduledFights.Add(date);
		}

		/// <summary>
		/// Returns right after the removal, before the enumerator moves again; changing a HashSet
		/// during enumeration makes the next step throw.
		/// </summary>
		public bool RemoveScheduleForFight(LocalDate date)
		{
			foreach (LocalDate val in m_scheduledFights)
			{
				if (val == date)
				{
					m_scheduledFights.Remove(val);
					return true;
				}
			}
			return false;
		}

		public bool HasDoneTreatment()
		{
			return m_doneTreatment;
		}

		public void SetTreatment(bool val)
		{
			m_doneTreatment = val;
		}

		public float GetStatModifierOnNextFight()
		{
			return m_statModifiedOnNextFight;
		}

		public void SetStatModifierOnNextFight(float val)
		{
			m_statModifiedOnNextFight = val;
		}

		/// <summary>
		/// Adds to the multiplier: starting from 1.0, adding 0.1 twice gives 1.2.
		/// </summary>
		public void AddStatModifierOnNextFight(float val)
		{
			m_statModifiedOnNextFight += val;
		}

		public bool HasDoneTherapy()
		{
			return m_doneTherapy;
		}

		public void SetTherapy(bool val) {
			m_doneTherapy = val;
		}
		
		public BoxerCustomization GetBoxerCustomization() {
			return m_boxerCustomization;
		}

		public void SetBoxerCustomization(BoxerCustomization value) {
			m_boxerCustomization = value;
		}

		public int GetSpoiledAmount() {
			return m_spoiledAmount;
		}

		public void AddSpoiledAmount(int val) {
			SetSpoiledAmount( m_spoiledAmount + val );
		}

		public void SetSpoiledAmount(int val) {
			m_spoiledAmount = Mathn.Clamp(val, 0, 10);
		}

		public BoxerArchetype GetBoxerArchetype()
		{
			return m_boxerArchetype;
		}

		public void SetBoxerArchetype(BoxerArchetype archetype)
		{
			m_boxerArchetype = archetype;
		}

		public BoxerTier GetBoxerRank()
		{
			return m_boxerRank;
		}
		/// <summary>
		/// Changing the rank changes MaxReputation, but the current reputation is not clamped again
		/// until the next SetReputation.
		/// </summary>
		public void SetBoxerRank(BoxerTier tier, bool canUnlockAchievements = true)
		{
			m_boxerRank = tier;
		}


		[JsonIgnore]
		public string BoxerDescription {
			get {
				return m_description;
			} set {
				m_description = value;
			}
		}
		#endregion

		#region Get Description String
		public string ShowBoxerStats()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("Name: ").Append(GetName()).AppendLine(" " + GetSurName()).AppendLine();
			sb.Append("Strength: ").Append(GetStrength()).AppendLine();
			sb.Append("Speed: ").Append(GetSpeed()).AppendLine();
			sb.Append("Accuracy: ").Append(GetAccuracy()).AppendLine();
			sb.Append("Technique: ").Append(GetTechnique()).AppendLine();
			sb.Append("Endurance: ").Append(GetEndurance()).AppendLine();
			sb.Append("Blocking: ").Append(GetBlocking()).AppendLine();
			sb.Append("Footwork: ").Append(GetFootwork()).AppendLine();
			return sb.ToString();
		}
		#endregion

		#region Automatic Stat Training

		/// <summary>
		/// Sums the raw fields without rounding; stats that were never set contribute 0.
		/// </summary>
		public float GetStatTotal()
		{
			return m_strength + m_speed + m_accuracy + m_technique + m_endurance + m_blocking + m_footwork;
		}

		/// <summary>
		/// Must run once to create the seven counters that AddDaysWithoutTraining, CheckTraining
		/// and DoTraining use.
		/// </summary>
		public void SetDaysWithoutTraining()
		{
			daysWithoutTraining.Add(new TrainingDays(BoxerAttributes.Strength));
			daysWithoutTraining.Add(new TrainingDays(BoxerAttributes.Speed));
			daysWithoutTraining.Add(new TrainingDays(BoxerAttributes.Accuracy));
			daysWithoutTraining.Add(new TrainingDays(BoxerAttributes.Technique));
			daysWithoutTraining.Add(new TrainingDays(BoxerAttributes.Endurance));
			daysWithoutTraining.Add(new TrainingDays(BoxerAttributes.Blocking));
			daysWithoutTraining.Add(new TrainingDays(BoxerAttributes.Footwork));
		}

		/// <summary>
		/// Moves every counter forward by the same number of days, whatever its current count.
		/// </summary>
		public void AddDaysWithoutTraining(int clockOutDays)
		{
			foreach (var workout in daysWithoutTraining)
			{
				workout.days += clockOutDays;
			}
		}

		/// <summary>
		/// Adds a bonus to the gym's base gain: 4·s·(L−s)/L², where s is the session count capped
		/// at 85% of the limit L. The bonus peaks at 1 when s = L/2. For L = 400 it is 0.75 at s =
		/// 100, 1.0 at s = 200 and 0.51 at the cap s = 340, so gains shrink after half the limit.
		/// </summary>
		public float CalculateStatGains()
		{
			float baseGain = GameData.GetGym().pointGain;
			int sessionLimit = GetMaxTrainingSession();
			float sessions = Mathn.AtMost((float)GetWorkoutSessions(), sessionLimit * 0.85f);

			return (baseGain + 4.0f * sessions * (sessionLimit - sessions) / (sessionLimit * sessionLimit));
		}

		public void CheckTraining()
		{
			// Decay is half the current gain, negated, so it shrinks along with the training
			// curve.
			float result = -1 * (CalculateStatGains() / 2);

			// The else-if chain applies at most one step per stat on each call. Steps happen once
			// days pass 42, 63 and 74, then one per further week after 81, with timesReduced
			// counting the steps taken. Negative values never call Reset, so decay does not
			// restart the counter.
			foreach (TrainingDays a in daysWithoutTraining){
				if (a.days > 42 && a.timesReduced == 0)
				{
					DoTraining(a.attribute, result);
					a.timesReduced++;
				} else if (a.days > 63 && a.timesReduced == 1)
				{
					DoTraining(a.attribute, result);
					a.timesReduced++;
				} else if (a.days > 74 && a.timesReduced == 2)
				{
					DoTraining(a.attribute, result);
					a.timesReduced++;
				} else if (a.days > 81 && a.timesReduced >= 3)
				{
					// With timesReduced at 3 the stat needs more than 81 days, at 4 more than 88,
					// at 5 more than 95, and so on.
					int numOfWeeks = a.timesReduced - 3;
					if (a.days > 81 + (numOfWeeks * 7))
					{
						DoTraining(a.attribute, result);
						a.timesReduced++;
					}
				}
			}
		}

		public void DoTraining(BoxerAttributes attributes, float val)
		{
			// Bonus and penalty scale only gains; a stat in both lists gets the 1.5 bonus because
			// it is checked first. Negative decay values skip this scaling and the weather
			// doubling.
			if (val > 0)
			{
				if (HasBonus(attributes))
				{
					val *= 1.50f;
				} else if (HasPenalty(attributes))
				{
					val *= 0.67f;
				}
			}
			if (DailyEventManager.ExcellentWeatherConditions.IsActive() && val > 0) {
				val *= 2f;
			}
			// Rounds to two decimals: 1.234 with the bonus becomes 1.851, then 1.85.
			val = Mathf.Round(val * 100) * 0.01f;
			if (attributes != BoxerAttributes.None) {
				Debug.Log($"Do Training: {attributes} to {val}");
			}

			switch (attributes)
			{
				case BoxerAttributes.Strength:AddStrength(val); break;
				case BoxerAttributes.Speed: AddSpeed(val); break;
				case BoxerAttributes.Accuracy: AddAccuracy(val); break;
				case BoxerAttributes.Technique:AddTechnique(val); break;
				case BoxerAttributes.Endurance: AddEndurance(val); break;
				case BoxerAttributes.Blocking: AddBlocking(val); break;
				case BoxerAttributes.Footwork: AddFootwork(val); break;
				case BoxerAttributes.None: break;
			}

			// Only a real gain calls Reset on that stat's counter; the lookup needs
			// SetDaysWithoutTraining to have run.
			if (attributes != BoxerAttributes.None && val > 0)
			{
				daysWithoutTraining.FirstOrDefault(a => a.attribute == attributes).Reset();
			}
		}

		/// <summary>
		/// Linear search of m_bonusStats for the attribute's integer value; the array must be set
		/// before any positive DoTraining.
		/// </summary>
		private bool HasBonus(BoxerAttributes attribute)
		{
			for (int i = 0; i < GetBonusStats().Length; i++)
			{
				if ((int)attribute == GetBonusStats()[i])
				{
					return true;
				}
			}

			return false;
		}

		private bool HasPenalty(BoxerAttributes attribute)
		{
			// Same search as HasBonus, over m_penaltyStats.
			for (int i = 0; i < GetPenaltyStats().Length; i++)
			{
				if ((int)attribute == GetPenaltyStats()[i])
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Reports the truncated highest stat as progress. The second achievement needs one stat at
		/// 100 or more and another at 1 or less, both after truncation.
		/// </summary>
		public void CheckStats() {
			AchievementsManager.GetAchievement("Superhuman" ).SetProgressIfHigher( (int)GetHighestStat() );
			Debug.Log("Setting super Human as " + GetHighestStat());
			if ((int) GetHighestStat() >= MAX_STAT && (int) GetLowestStat() <= MIN_STAT) {
				AchievementsManager.GetAchievement("Min-maxed" ).SetProgressIfHigher( 1 );
			}
		}
		#endregion


		/// <summary>
		/// None and any unlisted value return 0; GetAllLowestStatTypes starts at 1, so it never
		/// asks for None.
		/// </summary>
		public float GetStatValueByBoxerAttributes(BoxerAttributes attributes)
		{
			switch (attributes)
			{
				case BoxerAttributes.Strength: return GetStrength();
				case BoxerAttributes.Speed: return GetSpeed();
				case BoxerAttributes.Accuracy: return GetAccuracy();
				case BoxerAttributes.Technique: return GetTechnique();
				case BoxerAttributes.Endurance: return GetEndurance();
				case BoxerAttributes.Blocking: return GetBlocking();
				case BoxerAttributes.Footwork: return GetFootwork();
				case BoxerAttributes.None: return 0;
				default: return 0;
			}
		}


		/// <summary>
		/// Attributes not listed, including None, are ignored.
		/// </summary>
		public void SetStatValueByBoxerAttributes(BoxerAttributes attributes, float val)
		{
			switch (attributes)
			{
				case BoxerAttributes.Strength: SetStrength(val); break;
				case BoxerAttributes.Speed: SetSpeed(val); break;
				case BoxerAttributes.Accuracy: SetAccuracy(val); break;
				case BoxerAttributes.Technique: SetTechnique(val); break;
				case BoxerAttributes.Endurance: SetEndurance(val); break;
				case BoxerAttributes.Blocking: SetBlocking(val); break;
				case BoxerAttributes.Footwork: SetFootwork(val); break;
			}
		}

		/// <summary>
		/// Copies current stats, record and skill in progress into new collections, so later
		/// changes leave the snapshot as it was. The record keys are the strings Win, Loss, Draw
		/// and KO, and PreviousReputation is tracked separately by SetReputation.
		/// </summary>
		public void StorePreviousData(){
			PreviousStats = new Dictionary<BoxerAttributes, float>();
			PreviousStats.Add(BoxerAttributes.Strength, GetStrength());
			PreviousStats.Add(BoxerAttributes.Speed, GetSpeed());
			PreviousStats.Add(BoxerAttributes.Accuracy, GetAccuracy());
			PreviousStats.Add(BoxerAttributes.Technique, GetTechnique());
			PreviousStats.Add(BoxerAttributes.Endurance, GetEndurance());
			PreviousStats.Add(BoxerAttributes.Blocking, GetBlocking());
			PreviousStats.Add(BoxerAttributes.Footwork, GetFootwork());
			PreviousRecord = new Dictionary<string, int>();
			PreviousRecord.Add("Win", GetWins());
			PreviousRecord.Add("Loss", GetLosses());
			PreviousRecord.Add("Draw", GetDraws());
			PreviousRecord.Add("KO", GetKOs());
			PreviousLearningSkill = GetSkillInProgress();
		}

		/// <summary>
		/// Drops the snapshot, so PreviousStats and PreviousRecord read null until
		/// StorePreviousData runs again; PreviousReputation is kept.
		/// </summary>
		public void ClearPreviousData() {
			PreviousStats = null;
			PreviousRecord = null;
			PreviousLearningSkill = null;
		}
	}
}
