/*
 * A strategy variant holding a single starting tactic, set through the base.
 */
namespace wcbm {
public class TacticsRandomStrategy : TacticsStrategy {
	public TacticsRandomStrategy(FightTactic tactic) : base(tactic) {
	}

}}
