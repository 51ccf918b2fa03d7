/*
 * A strategy variant that holds only its starting tactic, passed to the base.
 */
namespace wcbm {
public class TacticsCopyStrategy : TacticsStrategy {
	public TacticsCopyStrategy(FightTactic tactic) : base(tactic) {
	}
}}
