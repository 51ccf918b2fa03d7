/*
 * Trainers add per-trainer modifiers to stat gains. ApplyTrainingEffects runs one workout: it
 * lowers the decrease stat, changes energy, raises the two increase stats, then adds stress and a
 * session. Story mode uses a fixed gain with no trainer or event effects.
 */
using System.Linq;

namespace wcbm
{
	[System.Serializable]
	public class Trainer : Staff
	{
		public override string GetFullName() => "Trainer " + name;

		/// <summary>
		/// Additive modifiers to stat gains. Can be used to both increase OR decrease stat gains.
		/// </summary>
		public (float majorIncrease, float minorIncrease, float minorDecrease) GetBaseStatGainAdditiveModifiers(Training training, Boxer boxer)
		{
			// Each value is added to the gain for its role; the minorDecrease value is added to an
			// already negative gain, so -0.2 deepens the loss.
			switch (name)
			{
				default: return (0, 0, 0);

				case "Anthony Robinson": break;
				
				case "Dale Cook": return (-0.1f, -0.1f, -0.1f);

				case "Irene Edwards": 
				case "Jeanne Patel": 
					return paidDouble ? (0.2f, 0.2f, 0.2f) : (0.1f, 0.1f, 0.1f);

				case "Ivan Nguyen":
					// Adds 0.1 to the major slot if its stat is among the boxer's lowest,
					// otherwise to the minor slot; paidDouble doubles it to 0.2.
					var statPrio = boxer.GetAllLowestStatTypes();
					var returnValues = (0f, 0f, 0f);

					if (statPrio.Contains(training.majorIncrease))
						returnValues.Item1 = 0.1f;
					else if (statPrio.Contains(training.minorIncrease))
						returnValues.Item2 = 0.1f;

					if (paidDouble)
					{
						returnValues.Item1 *= 2;
						returnValues.Item2 *= 2;
						returnValues.Item3 *= 2;
					}

					return returnValues.Item1 != 0 || returnValues.Item2 != 0 || returnValues.Item3 != 0 ? returnValues : default;
			}

			// Reached only by the break case, and only when both major and decrease stats are set.
			if (training.majorIncrease == BoxerAttributes.None || training.minorDecrease == BoxerAttributes.None)
				return default;

			return paidDouble ? (0.2f, 0f, -0.1f) : (0.1f, 0f, -0.2f);
		}

		public static void ApplyTrainingEffects(Boxer boxer, Training training, float baseGain)
		{
			if (StoryManager.IsActive())
			{
				float adjustedBaseGain = 1.5f;
				boxer.DoTraining(training.minorDecrease, -adjustedBaseGain);
				if (boxer.GetEnergy() <= 0) adjustedBaseGain *= 0.1f;
				boxer.DoTraining(training.majorIncrease, adjustedBaseGain * 2);
				boxer.DoTraining(training.minorIncrease, adjustedBaseGain);
				boxer.AddEnergy(App.GameManager.ENERGY_DECREASE_PER_WORKOUT);
				boxer.AddStress(App.GameManager.STRESS_GAIN_PER_WORKOUT);
				boxer.AddWorkoutSessions(1);
			}
			else
			{
				var trainer = GameData.GetTrainer();
				var modifiers = trainer.GetBaseStatGainAdditiveModifiers(training, boxer);
				int energyAdjustment = trainer?.name == "Jeanne Patel" ? -4 : 0;
				int stressAdjustment = trainer?.name == "Irene Edwards" ? 2 : 0;

				float eventBuff = DailyEventManager.AnOldFlame.IsActive() ? (baseGain * 0.25f) : 0;
				boxer.DoTraining(training.minorDecrease, -baseGain + modifiers.minorDecrease - eventBuff);
				boxer.AddEnergy(App.GameManager.ENERGY_DECREASE_PER_WORKOUT + energyAdjustment);

				// The check sees energy after this workout's change, so increases drop to a tenth;
				// e.g. baseGain 1, no modifiers, AnOldFlame active, energy positive: decrease
				// -1.25, major 2 + 0.5 = 2.5, minor 1.5.
				if (boxer.GetEnergy() <= 0) baseGain *= 0.1f;
				eventBuff = DailyEventManager.AnOldFlame.IsActive() ? (baseGain * 0.5f) : 0;
				boxer.DoTraining(training.majorIncrease, ((baseGain + modifiers.majorIncrease) * 2) + eventBuff);
				boxer.DoTraining(training.minorIncrease, baseGain + modifiers.minorIncrease + eventBuff);

				boxer.AddStress(App.GameManager.STRESS_GAIN_PER_WORKOUT + stressAdjustment);
				boxer.AddWorkoutSessions(1);
			}
		}
	}
}
