/*
 * Makes one owned boxer of a non-generic archetype try another style. Each archetype raises some
 * attributes and lowers others by a quarter of their current value. Every applied change is saved
 * as "boxerId|attr:change|...". When that boxer's next match ends, a win keeps the changes and a
 * loss reverses them. Either way the data is cleared. While data is pending the event cannot play
 * again unless forced, and a daily reset drops the data if the boxer is no longer owned or the ID
 * cannot be parsed.
 */
using System.Linq;
using System.Text;
using NoxLibrary;

namespace wcbm
{
    public class DailyEvent_StyleExperimentation : DailyEvent
    {
        public DailyEvent_StyleExperimentation(int reputation, string identifier, string name, string description, DailyEventChoice choiceA, DailyEventChoice? choiceB = null, string requirements = "") : base(reputation, identifier, name, description, choiceA, choiceB, requirements)
        {
        }

        public override void OnDailyReset(int elapsedDays)
        {
            var data = GetEventData();
            if (data is null) return;

            // Only the leading boxer ID is checked here; the attribute entries are read in
            // OnMatchFinished.
            if (!int.TryParse(((string) data).Split('|')[0], out var boxerId)
                || GameData.GetOwnedBoxerByID(boxerId) == null)
            {
                SetSavedData(null);
            }
        }

        public override bool RequirementsMet(float reputation, bool forcePlay = false)
        {
            // forcePlay bypasses every check, including the pending-data block below.
            if (forcePlay)
            {
                return true;
            }

            var originalRequirementsCheck = base.RequirementsMet(reputation, false);
            if (!originalRequirementsCheck)
            {
                return false;
            }

            // Saved data means a style change is still waiting for a match result, so a second one
            // is not started.
            if (GetEventData() != null)
            {
                return false;
            }

            // Generic boxers have no case in Action, so at least one non-generic boxer is needed.
            return GameData.GetOwnedBoxers().Any(boxer => boxer.GetBoxerArchetype() != BoxerArchetype.Generic);
        }

        public static string Action(string[] possibleOutcomesTexts)
        {
            var boxer = GameData.GetOwnedBoxers().Where(boxer => boxer.GetBoxerArchetype() != BoxerArchetype.Generic).Random();

            // Every case calls StatsChange twice. The first call starts the saved string with the
            // boxer ID, because RequirementsMet ensures there is no data yet unless play was
            // forced. The second call appends to that saved string.
            switch (boxer.GetBoxerArchetype())
            {
                case BoxerArchetype.Acrobat:
                    // Acrobat gains strength, endurance and blocking, and loses footwork and
                    // technique.
                    StatsChange(boxer, true,
                        BoxerAttributes.Strength, BoxerAttributes.Endurance, BoxerAttributes.Blocking);
                    StatsChange(boxer, false, BoxerAttributes.Footwork, BoxerAttributes.Technique);
                    break;
                case BoxerArchetype.Defensive:
                    StatsChange(boxer, true, BoxerAttributes.Strength, BoxerAttributes.Speed,
                        BoxerAttributes.Accuracy, BoxerAttributes.Technique);
                    StatsChange(boxer, false, BoxerAttributes.Endurance, BoxerAttributes.Blocking,
                        BoxerAttributes.Footwork);
                    break;
                case BoxerArchetype.GlassCannon:
                    StatsChange(boxer, true, BoxerAttributes.Endurance,
                        BoxerAttributes.Blocking, BoxerAttributes.Footwork);
                    StatsChange(boxer, false, BoxerAttributes.Strength, BoxerAttributes.Technique);
                    break;
                case BoxerArchetype.Hare:
                    StatsChange(boxer, true, BoxerAttributes.Strength,
                        BoxerAttributes.Accuracy, BoxerAttributes.Endurance, BoxerAttributes.Blocking, BoxerAttributes.Technique);
                    StatsChange(boxer, false, BoxerAttributes.Speed, BoxerAttributes.Footwork);
                    break;
                case BoxerArchetype.Juggernaut:
                    StatsChange(boxer, true, BoxerAttributes.Footwork);
                    StatsChange(boxer, false, BoxerAttributes.Strength,
                        BoxerAttributes.Technique, BoxerAttributes.Accuracy);
                    break;
                case BoxerArchetype.Offensive:
                    StatsChange(boxer, true, BoxerAttributes.Endurance,
                        BoxerAttributes.Blocking, BoxerAttributes.Footwork);
                    StatsChange(boxer, false, BoxerAttributes.Strength, BoxerAttributes.Speed,
                        BoxerAttributes.Accuracy, BoxerAttributes.Technique);
                    break;
                case BoxerArchetype.Tank:
                    // Tank raises only speed and lowers endurance and blocking.
                    StatsChange(boxer, true, BoxerAttributes.Speed);
                    StatsChange(boxer, false, BoxerAttributes.Endurance,
                        BoxerAttributes.Blocking);
                    break;
                case BoxerArchetype.Tortoise:
                    StatsChange(boxer, true, BoxerAttributes.Speed,
                        BoxerAttributes.Footwork);
                    StatsChange(boxer, false, BoxerAttributes.Strength, BoxerAttributes.Accuracy, BoxerAttributes.Endurance,
                        BoxerAttributes.Blocking, BoxerAttributes.Technique);
                    break;
            }

            return possibleOutcomesTexts.FirstOrDefault();
        }

        protected static void StatsChange(Boxer boxer, bool isGain, params BoxerAttributes[] boxerAttributes)
        {
            // Each change is a quarter of the attribute's value at the moment it is changed.
            const float multiplier = .25f;

            float changeMultiplier = isGain ? 1 : -1;
            changeMultiplier *= multiplier;

            var data = DailyEventManager.StyleExperimentation.GetEventData();
            // A fresh record starts with the boxer ID and '|'; an existing record is extended so
            // both calls from Action end up in one string.
            var stringBuilder = data is not null
                ? new StringBuilder((string) data)
                : new StringBuilder().Append(boxer.GetId()).Append('|');

            foreach (var boxerAttribute in boxerAttributes)
            {
                var change = 0;

                switch (boxerAttribute)
                {
                    case BoxerAttributes.Strength:
                        // The cast truncates toward zero. Strength 30 gives +7 on a gain and -7 on
                        // a loss, and values of 3 or less give 0.
                        boxer.AddStrength(change = (int)(boxer.GetStrength() * changeMultiplier));
                        break;
                    case BoxerAttributes.Speed:
                        boxer.AddSpeed(change = (int)(boxer.GetSpeed() * changeMultiplier));
                        break;
                    case BoxerAttributes.Accuracy:
                        boxer.AddAccuracy(change = (int)(boxer.GetAccuracy() * changeMultiplier));
                        break;
                    case BoxerAttributes.Technique:
                        boxer.AddTechnique(change = (int)(boxer.GetTechnique() * changeMultiplier));
                        break;
                    case BoxerAttributes.Endurance:
                        boxer.AddEndurance(change = (int)(boxer.GetEndurance() * changeMultiplier));
                        break;
                    case BoxerAttributes.Blocking:
                        boxer.AddBlocking(change = (int)(boxer.GetBlocking() * changeMultiplier));
                        break;
                    case BoxerAttributes.Footwork:
                        boxer.AddFootwork(change = (int)(boxer.GetFootwork() * changeMultiplier));
                        break;
                }

                // Zero changes are not recorded, so the reversal in OnMatchFinished only undoes
                // stat changes that were actually applied.
                if (change != 0)
                {
                    // The attribute is stored as its enum integer value, and the change keeps its
                    // sign. Example: a loss of 7 is saved as the attribute number, ':' and -7.
                    stringBuilder.Append((int)boxerAttribute).Append(':').Append(change).Append('|');
                }
            }

            // Saved after each call, so the second call in Action reads the string written by the
            // first.
            DailyEventManager.StyleExperimentation.SetSavedData(stringBuilder.ToString());
        }

        /// <summary>
        /// Matches of other boxers leave the data untouched, so the record waits for the affected
        /// boxer's own next match.
        /// </summary>
        public static void OnMatchFinished(Boxer boxer, bool matchWon)
        {
            var data = DailyEventManager.StyleExperimentation.GetEventData();
            if (data is null) return;

            var dataArray = ((string) data).Split('|');

            // A record whose ID cannot be parsed is discarded without reversing anything.
            if (!int.TryParse(dataArray[0], out var boxerId))
            {
                DailyEventManager.StyleExperimentation.SetSavedData(null);
                return;
            }

            if (boxer.GetId() != boxerId)
            {
                return;
            }

            // Winning keeps the new stats permanently.
            if (matchWon)
            {
                DailyEventManager.StyleExperimentation.SetSavedData(null);
                return;
            }
            
            // Skip(1) passes over the boxer ID. The empty piece after the trailing '|' fails the
            // length check and is skipped.
            foreach (var dataEntry in dataArray.Skip(1))
            {
                var entryArray = dataEntry.Split(':');
                if (entryArray.Length < 2 || !int.TryParse(entryArray[0], out var attributeId) || !int.TryParse(entryArray[1], out var change))
                {
                    continue;
                }

                // Each recorded change is applied with its sign flipped, undoing it. Example: a
                // saved -7 gives back 7. Inside the switch, continue moves straight to the next
                // entry.
                switch ((BoxerAttributes)attributeId)
                {
                    case BoxerAttributes.Strength:
                        boxer.AddStrength(-change);
                        continue;
                    case BoxerAttributes.Speed:
                        boxer.AddSpeed(-change);
                        continue;
                    case BoxerAttributes.Accuracy:
                        boxer.AddAccuracy(-change);
                        continue;
                    case BoxerAttributes.Technique:
                        boxer.AddTechnique(-change);
                        continue;
                    case BoxerAttributes.Endurance:
                        boxer.AddEndurance(-change);
                        continue;
                    case BoxerAttributes.Blocking:
                        boxer.AddBlocking(-change);
                        continue;
                    case BoxerAttributes.Footwork:
                        boxer.AddFootwork(-change);
                        continue;
                }
            }

            // The record is cleared after the reversal, so the changes can be undone only once.
            DailyEventManager.StyleExperimentation.SetSavedData(null);
        }
    }
}
