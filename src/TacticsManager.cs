/*
 * Holds fixed tables of tactic strategies, one table per boxer archetype, and hands out one entry
 * at random. Each table has three entries. Index 0 is a permanent strategy and index 1 an
 * endurance strategy. Index 2 is a stats-dependent, copy or random strategy. GetTacticsStrategy
 * rolls the index once and then looks it up in the archetype's table.
 */
using NoxLibrary;

namespace wcbm {
public static class TacticsManager {
	/// <summary>
	/// The Defensive, Tank and Tortoise tables have identical contents but are built as separate
	/// instances. Their stats-dependent entry starts on TakeRisks with BideYourTime as the
	/// secondary tactic, using Endurance for MyStats and Strength for OpponentStats.
	/// </summary>
	public static readonly TacticsStrategy[] DefensiveTacticsSets = {
		new TacticsPermanentStrategy(FightTactic.BideYourTime),
		new TacticsEnduranceStrategy(FightTactic.BideYourTime, new[] {new EnduranceStrategySet(FightTactic.StayOnTheOffensive, .5f)}),
		new TacticsStatsDependentStrategy(FightTactic.TakeRisks, FightTactic.BideYourTime, BoxerAttributes.Endurance, BoxerAttributes.Strength),
	};

	public static readonly TacticsStrategy[] TankTacticsSets = {
		new TacticsPermanentStrategy(FightTactic.BideYourTime),
		new TacticsEnduranceStrategy(FightTactic.BideYourTime, new[] {new EnduranceStrategySet(FightTactic.StayOnTheOffensive, .5f)}),
		new TacticsStatsDependentStrategy(FightTactic.TakeRisks, FightTactic.BideYourTime, BoxerAttributes.Endurance, BoxerAttributes.Strength),
	};

	public static readonly TacticsStrategy[] TortoiseTacticsSets = {
		new TacticsPermanentStrategy(FightTactic.BideYourTime),
		new TacticsEnduranceStrategy(FightTactic.BideYourTime, new[] {new EnduranceStrategySet(FightTactic.StayOnTheOffensive, .5f)}),
		new TacticsStatsDependentStrategy(FightTactic.TakeRisks, FightTactic.BideYourTime, BoxerAttributes.Endurance, BoxerAttributes.Strength),
	};

	/// <summary>
	/// Generic and Hare differ only in their third entry, copy versus random. Their endurance entry
	/// starts on TakeRisks and carries two pairs: BideYourTime at 0.66 and StayOnTheOffensive at
	/// 0.33.
	/// </summary>
	public static readonly TacticsStrategy[] GenericTacticsSets = {
		new TacticsPermanentStrategy(FightTactic.Neutral),
		new TacticsEnduranceStrategy(FightTactic.TakeRisks, new[] {new EnduranceStrategySet(FightTactic.BideYourTime, .66f), new EnduranceStrategySet(FightTactic.StayOnTheOffensive, .33f)}),
		new TacticsCopyStrategy(FightTactic.Neutral),
	};

	/// <summary>
	/// Same contents as OffensiveTacticsSets: the endurance entry switches to TakeRisks at 0.5, and
	/// the stats-dependent entry starts on BideYourTime with StayOnTheOffensive as the secondary
	/// tactic.
	/// </summary>
	public static readonly TacticsStrategy[] JuggernautTacticsSets = {
		new TacticsPermanentStrategy(FightTactic.StayOnTheOffensive),
		new TacticsEnduranceStrategy(FightTactic.StayOnTheOffensive, new[] {new EnduranceStrategySet(FightTactic.TakeRisks, .5f)}),
		new TacticsStatsDependentStrategy(FightTactic.BideYourTime, FightTactic.StayOnTheOffensive, BoxerAttributes.Strength, BoxerAttributes.Endurance),
	};

	public static readonly TacticsStrategy[] HareTacticsSets = {
		new TacticsPermanentStrategy(FightTactic.Neutral),
		new TacticsEnduranceStrategy(FightTactic.TakeRisks, new[] {new EnduranceStrategySet(FightTactic.BideYourTime, .66f), new EnduranceStrategySet(FightTactic.StayOnTheOffensive, .33f)}),
		new TacticsRandomStrategy(FightTactic.Neutral),
	};

	/// <summary>
	/// Same contents as AcrobatTacticsSets, with the endurance entry switching to BideYourTime at
	/// 0.5.
	/// </summary>
	public static readonly TacticsStrategy[] GlassCannonTacticsSets = {
		new TacticsPermanentStrategy(FightTactic.TakeRisks),
		new TacticsEnduranceStrategy(FightTactic.TakeRisks, new[] {new EnduranceStrategySet(FightTactic.BideYourTime, .5f)}),
		new TacticsStatsDependentStrategy(FightTactic.StayOnTheOffensive, FightTactic.TakeRisks, BoxerAttributes.Technique, BoxerAttributes.Blocking),
	};

	public static readonly TacticsStrategy[] AcrobatTacticsSets = {
		new TacticsPermanentStrategy(FightTactic.TakeRisks),
		new TacticsEnduranceStrategy(FightTactic.TakeRisks, new[] {new EnduranceStrategySet(FightTactic.BideYourTime, .5f)}),
		new TacticsStatsDependentStrategy(FightTactic.StayOnTheOffensive, FightTactic.TakeRisks, BoxerAttributes.Technique, BoxerAttributes.Blocking),
	};

	public static readonly TacticsStrategy[] OffensiveTacticsSets = {
		new TacticsPermanentStrategy(FightTactic.StayOnTheOffensive),
		new TacticsEnduranceStrategy(FightTactic.StayOnTheOffensive, new[] {new EnduranceStrategySet(FightTactic.TakeRisks, .5f)}),
		new TacticsStatsDependentStrategy(FightTactic.BideYourTime, FightTactic.StayOnTheOffensive, BoxerAttributes.Strength, BoxerAttributes.Endurance),
	};

	#region Get

	/// <summary>
	/// Range(int, int) excludes its maximum, so setIndex is 0, 1 or 2 with equal chance, matching
	/// the three entries in each table. The returned objects are the static instances themselves,
	/// shared by every caller.
	/// </summary>
	public static TacticsStrategy GetTacticsStrategy(BoxerArchetype archetype) {
		int setIndex = UnityEngine.Random.Range(0, 3);

		switch(archetype) {
			case BoxerArchetype.Defensive:
				return DefensiveTacticsSets[setIndex];
			case BoxerArchetype.Tank:
				return TankTacticsSets[setIndex];
			case BoxerArchetype.Tortoise:
				return TortoiseTacticsSets[setIndex];
			case BoxerArchetype.Generic:
				return GenericTacticsSets[setIndex];
			case BoxerArchetype.Juggernaut:
				return JuggernautTacticsSets[setIndex];
			case BoxerArchetype.Hare:
				return HareTacticsSets[setIndex];
			case BoxerArchetype.GlassCannon:
				return GlassCannonTacticsSets[setIndex];
			case BoxerArchetype.Acrobat:
				return AcrobatTacticsSets[setIndex];
			case BoxerArchetype.Offensive:
				return OffensiveTacticsSets[setIndex];
			// Any archetype not listed gets null, so callers must handle a null strategy.
			default:
				return null;
		}
	}

	#endregion
}}
