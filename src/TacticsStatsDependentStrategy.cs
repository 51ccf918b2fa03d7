/*
 * A strategy with a starting tactic, a SecondaryTactic and two attributes, MyStats and
 * OpponentStats. Their setters are protected, so after construction only subclasses can change
 * them.
 */
namespace wcbm {
public class TacticsStatsDependentStrategy : TacticsStrategy {
	public FightTactic SecondaryTactic { get; protected set; }
	public BoxerAttributes MyStats { get; protected set; }
	public BoxerAttributes OpponentStats { get; protected set; }

	public TacticsStatsDependentStrategy(FightTactic startTactic, FightTactic secondaryTactic, BoxerAttributes myStats, BoxerAttributes opponentStats) : base(startTactic) {
		SecondaryTactic = secondaryTactic;
		MyStats = myStats;
		OpponentStats = opponentStats;
	}

}}
