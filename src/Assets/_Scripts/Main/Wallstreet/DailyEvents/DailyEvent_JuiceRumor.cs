/*
 * Rumor event that cuts a quarter of every owned boxer's reputation and then gives it back over
 * later days. Action saves one "id-amount|" entry per boxer. Each daily reset parses the entries,
 * restores part of each amount limited through Mathn.AtMost with the elapsed days, and rewrites
 * only the entries that still have reputation left. When none remain, the saved data is cleared.
 */
using System;
using System.Linq;
using System.Text;
using NoxLibrary;
using UnityEngine;

namespace wcbm
{
    public class DailyEvent_JuiceRumor : DailyEvent
    {
        public DailyEvent_JuiceRumor(int reputation, string identifier, string name, string description, DailyEventChoice choiceA, DailyEventChoice? choiceB = null) : base(reputation, identifier, name, description, choiceA, choiceB, "")
        {
        }
        
        public override void OnDailyReset(int elapsedDays)
        {
            var eventData = GetEventData();
            if (eventData is null) return;

            var stringBuilder = new StringBuilder();

            // RemoveEmptyEntries drops the empty piece after the trailing '|'.
            foreach (string data in Convert.ToString(eventData).Split("|", StringSplitOptions.RemoveEmptyEntries))
            {
                // Entries that fail to parse, or whose boxer is no longer owned, are dropped from
                // the rewritten data.
                if (TryGetInfo(data, out var boxer, out var recoveringRep))
                {
                    var repToRecover = Mathn.AtMost(elapsedDays, recoveringRep);
                    boxer.AddReputation(repToRecover);

                    recoveringRep -= repToRecover;

                    // Fully recovered boxers are not written back, so the data shrinks until it is
                    // reset.
                    if (recoveringRep > 0)
                    {
                        stringBuilder.Append($"{boxer.GetId()}-{recoveringRep}|");
                    }
                }
            }

            if (stringBuilder.Length > 0)
            {
                SetSavedData(stringBuilder);
            }
            else
            {
                ResetSavedData();
            }
        }

        protected static bool TryGetInfo(string data, out Boxer boxer, out int recoveringRep)
        {
            var dataArray = data.Split('-');
            // The single '&' runs both parses, so both out values are assigned before the log line
            // reads them.
            if (int.TryParse(dataArray[0], out var boxerId) & int.TryParse(dataArray[1], out recoveringRep))
            {
                boxer = GameData.GetOwnedBoxers().FirstOrDefault(b => b.GetId() == boxerId);
                return boxer != null;
            }

            Debug.Log($"Daily Event (Juicy Rumor): Invalid Data: ID: {boxerId} Rep: {recoveringRep}");
            boxer = null;
            return false;
        }

        public static string Action(string[] possibleOutcomesTexts)
        {
            var eventData = new StringBuilder();

            foreach (var boxer in GameData.GetOwnedBoxers())
            {
                // Example: reputation 50 gives FloorToInt(12.5) = 12 deducted, saved as "id-12|".
                var reputationToDeduct = Mathn.FloorToInt(boxer.GetReputation() * 0.25f);
                eventData.Append($"{boxer.GetId()}-{reputationToDeduct}|");
                boxer.AddReputation(-reputationToDeduct);
            }

            DailyEventManager.JuiceRumor.SetSavedData(eventData);

            return possibleOutcomesTexts.FirstOrDefault();
        }
    }
}
