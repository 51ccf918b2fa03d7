/*
 * Base of all tactic strategies; it stores the constructor's tactic in TacticsType, which only
 * subclasses can reassign.
 */
namespace wcbm {
public class TacticsStrategy {
	public FightTactic TacticsType { get; protected set; }

	public TacticsStrategy(FightTactic tactic) {
		TacticsType = tactic;
	}

}}
