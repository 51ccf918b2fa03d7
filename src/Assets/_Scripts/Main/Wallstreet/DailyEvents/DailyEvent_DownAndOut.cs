/*
 * Puts one working staff member out of work for a few days. Action picks a hired, working staff
 * member, sets isWorking to false, and saves "days|name" with 2 days. Each daily reset subtracts
 * the elapsed days and rewrites the data. Once the count reaches zero or below, it puts any of the
 * four staff roles whose name matches back to work and clears the data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NoxLibrary;
using UnityEngine;

namespace wcbm
{
    public class DailyEvent_DownAndOut : DailyEvent
    {
        public DailyEvent_DownAndOut(int reputation, string identifier, string name, string description, DailyEventChoice choiceA, DailyEventChoice? choiceB = null) : base(reputation, identifier, name, description, choiceA, choiceB, "")
        {
        }

        public override void OnDailyReset(int elapsedDays)
        {
            // Staff are matched by name, so every role whose name equals the saved one is
            // restored.
            void ResetStaff(Staff staff, string staffName)
            {
                if (staff?.name == staffName) staff.isWorking = true;
            }

            var eventDataObject = GetEventData();
            if (eventDataObject is not null)
            {
                var data = ((string)eventDataObject).Split('|');

                // Example: "2|name" after one elapsed day becomes "1|name"; the next single-day
                // reset reaches 0 and restores the staff.
                var remainingDays = int.Parse(data[0]) - elapsedDays;
                var staffName = data[1];

                // Skipping several days at once, such as 3 elapsed days against 2 remaining, also
                // ends the effect in one reset.
                if (remainingDays <= 0)
                {
                    ResetStaff(GameData.GetDoctor(), staffName);
                    ResetStaff(GameData.GetTherapist(), staffName);
                    ResetStaff(GameData.GetTrainer(), staffName);
                    ResetStaff(GameData.GetSecretary(), staffName);

                    ResetSavedData();
                }
                else
                {
                    SetSavedData($"{remainingDays}|{staffName}");
                }
            }
        }

        public override bool RequirementsMet(float reputation, bool forcePlay = false)
        {
            // The base check runs with forcePlay false, so forcePlay cannot bypass it here.
            var originalRequirementsCheck = base.RequirementsMet(reputation, false);
            if (originalRequirementsCheck)
            {
                // At least one of the four roles must be hired and working, or there is nobody to
                // take out.
                if (GameData.GetDoctor()?.IsHiredAndWorking != true && GameData.GetTherapist()?.IsHiredAndWorking != true && GameData.GetTrainer()?.IsHiredAndWorking != true && GameData.GetSecretary()?.IsHiredAndWorking != true)
                {
                    return false;
                }

                return true;
            }

            return false;
        }

        public static string Action(string[] possibleOutcomesTexts)
        {
            var workingStaffsList = new List<Staff>(4)
            {
                GameData.GetDoctor(),
                GameData.GetTherapist(),
                GameData.GetTrainer(),
                GameData.GetSecretary()
            };

            // Roles that are not hired come back as null and are filtered out by the
            // null-conditional check.
            var selectedStaff = workingStaffsList.Where(staff => staff?.IsHiredAndWorking == true).Random();

            selectedStaff.isWorking = false;
            DailyEventManager.DownAndOut.SetSavedData("2" + "|" + selectedStaff.name);
            // The [staff] placeholder in the first outcome text is replaced with the chosen staff
            // member's full name.
            return possibleOutcomesTexts[0].Replace("[staff]", selectedStaff.GetFullName());
        }
    }
}
