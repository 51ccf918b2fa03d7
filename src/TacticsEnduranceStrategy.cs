/*
 * A strategy with a starting tactic plus an array of tactic and endurance-fraction pairs.
 */
namespace wcbm {
public class TacticsEnduranceStrategy : TacticsStrategy {
	public EnduranceStrategySet[] StrategySets { get; protected set; }

	public TacticsEnduranceStrategy(FightTactic startTactic, EnduranceStrategySet[] strategySets) : base(startTactic) {
		StrategySets = strategySets;
	}

}}
