/*
 * A strategy variant that holds one tactic, passed straight to the base.
 */
namespace wcbm {
public class TacticsPermanentStrategy : TacticsStrategy {
	public TacticsPermanentStrategy(FightTactic tactic) : base(tactic) {
	}

}}
