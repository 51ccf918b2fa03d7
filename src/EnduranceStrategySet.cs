/*
 * Pairs a fight tactic with an endurance fraction, both stored as readonly fields.
 */
namespace wcbm {
public struct EnduranceStrategySet {
	public readonly FightTactic Tactic;
	public readonly float EndurancePercentage;

	public EnduranceStrategySet(FightTactic tactic, float endurancePerc) {
		Tactic = tactic;
		EndurancePercentage = endurancePerc;
	}

}}
