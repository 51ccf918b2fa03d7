/*
 * Event that needs at least two hired, working staff and affects one of them until the next daily
 * reset. Paying costs 200 and marks a doctor, therapist or trainer as paidDouble. Resting takes
 * any of the four roles off work. Both save the chosen staff member's name. The next daily reset
 * clears both flags on any staff with that name and removes the saved data, whatever the number of
 * elapsed days.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NoxLibrary;
using UnityEngine;

namespace wcbm
{
    public class DailyEvent_SchedulingConflict : DailyEvent
    {
        public DailyEvent_SchedulingConflict(int reputation, string identifier, string name, string description, DailyEventChoice choiceA, DailyEventChoice? choiceB = null) : base(reputation, identifier, name, description, choiceA, choiceB, "")
        {
        }
        
        public override void OnDailyReset(int elapsedDays)
        {
            void ResetStaff(Staff staff, string staffName)
            {
                // Only staff whose name matches the saved one are touched. Both flags are cleared
                // because the saved name does not record which choice was made.
                if (staff?.name != staffName) return;
                if (!staff.isWorking) staff.isWorking = true;
                if (staff.paidDouble) staff.paidDouble = false;
            }

            var eventData = GetEventData();

            if (eventData != null)
            {
                var staffName = Convert.ToString(eventData);
                
                ResetStaff(GameData.GetDoctor(), staffName);
                ResetStaff(GameData.GetTherapist(), staffName);
                ResetStaff(GameData.GetTrainer(), staffName);
                ResetStaff(GameData.GetSecretary(), staffName);

                // The data is cleared after a single reset, so the effect lasts at most until the
                // next one.
                ResetSavedData();
            }
        }

        public override bool RequirementsMet(float reputation, bool forcePlay = false)
        {
            // Unhired roles are null, and the null-conditional check leaves them out of the count.
            var hiredStaffsCount = 0;
            if (GameData.GetDoctor()?.IsHiredAndWorking == true) hiredStaffsCount++;
            if (GameData.GetTherapist()?.IsHiredAndWorking == true) hiredStaffsCount++;
            if (GameData.GetTrainer()?.IsHiredAndWorking == true) hiredStaffsCount++;
            if (GameData.GetSecretary()?.IsHiredAndWorking == true) hiredStaffsCount++;
            
            // The staff count is computed before the base check, and both must hold.
            return base.RequirementsMet(reputation, forcePlay) && hiredStaffsCount >= 2;
        }

        public static string Action_Pay(string[] possibleOutcomesTexts)
        {
            // The secretary is left out here, so only these three roles can be paid double.
            var workingStaffsList = new List<Staff>(3)
            {
                GameData.GetDoctor(),
                GameData.GetTherapist(),
                GameData.GetTrainer()
            };

            var selectedStaff = workingStaffsList.Where(staff => staff?.IsHiredAndWorking == true).Random();

            // The 200 is debited with no cash check in this method.
            App.GameManager.DebitMoney(200);
            selectedStaff.paidDouble = true;
            DailyEventManager.SchedulingConflict.SetSavedData(selectedStaff.name);

            return possibleOutcomesTexts[0].Replace("[staff]", selectedStaff.GetFullName());
        }

        /// <summary>
        /// Unlike Action_Pay, all four roles can be picked.
        /// </summary>
        public static string Action_Rest(string[] possibleOutcomesTexts)
        {
            var workingStaffsList = new List<Staff>(4)
            {
                GameData.GetDoctor(),
                GameData.GetTherapist(),
                GameData.GetTrainer(),
                GameData.GetSecretary()
            };

            var selectedStaff = workingStaffsList.Where(staff => staff?.IsHiredAndWorking == true).Random();

            selectedStaff.isWorking = false;
            DailyEventManager.SchedulingConflict.SetSavedData(selectedStaff.name);

            return possibleOutcomesTexts[0].Replace("[staff]", selectedStaff.GetFullName());
        }
    }
}
