/*
 * Runs the Tiger Lilly story's actions, picked by the first '|'-separated segment of the current
 * action identifier. The cases recruit or rename a boxer to Sue Fox, book fights, wait a set
 * number of days, or clear today's calendar events so the story can continue. The last cases
 * unlock the boxer and grant an achievement. Scene advance depends only on the base class's
 * elapsed-days check.
 */
using System;
using System.Linq;
using UnityEngine;

namespace wcbm
{
    public class Scenario_TigerLilly : ScenarioController
    {
        public Scenario_TigerLilly(StorySceneController controller) : base(controller)
        {
        }

        public override void CheckActionIdentifiers(StoryDialogueSO currentScene)
        {
            base.CheckActionIdentifiers(currentScene);

            string[] identifiersSplit = StoryManager.ActionIdentifier.Split('|');

            string identifierType = "";
            if (identifiersSplit[0] != null)
                identifierType = identifiersSplit[0];

            switch (identifierType)
            {
                case "Recruit_SueFox":
                    var sue = App.BoxersManager.GenerateBoxer(BoxerTier.Silver, "Sue", "Fox", false, true, true, false);
                    GameData.AddBoxer(sue);
                    SetFacilitiesRank(sue);
                    break;
                case "Wait_21_Days":
                    WaitNextDays(21);
                    break;
                case "Wait_42_Days":
                    WaitNextDays(42);
                    break;
                case "Fight_Now":
                    BookFight(0, 0, FightType.LocalMatch, true, 2, true, false, "", 1);
                    break;
                case "Book_Fight":
                    BookFight(21, 0, FightType.LocalMatch, true, 2, true, false, "", 1);
                    break;
                case "Tiger_Lilly":
                    // Renames the first owned boxer and saves at once. This is one of the two ways
                    // a boxer named "Sue" comes to exist for the Unlock_Boxer lookup.
                    var player = GameData.GetOwnedBoxers()[0];
                    player.SetName("Sue");
                    player.SetSurName("Fox");
                    GameData.Save();
                    break;
                case "Book_Tournament":
                    BookFight(21, 0, FightType.WeeklyTournament, true, 2, true, false, "", 1);
                    break;
                case "Remove_Event_For_Story_Flow":
                    var date = GameData.GetCurrentDate();
                    // Only events dated today are copied out and then removed, walking from last
                    // to first.
                    var events = GameData.GetCalendar().Where(cal => cal.date == date).ToArray();
                    if (events != null)
                    {
                        for (int i = events.Count() - 1; i >= 0; i--)
                        {
                            GameData.RemoveCalendarEvent(events[i]);
                        }
                    }
                    break;
                case "Unlock_Boxer":
                    PlayerPrefs.SetInt("UNLOCK_SUE", 1);

                    try
                    {
                        // When no owned boxer's name contains "Sue", First throws and the story
                        // skips to the next scene.
                        ShowUnlockedBoxer(GameData.GetOwnedBoxers().First(b => b.GetName().Contains("Sue")));
                    }
                    catch (Exception)
                    {
                        StoryManager.PlayNextScene();
                    }
                    break;
                case "Get_Achievement":
                    AchievementsManager.GetAchievement("Frontierswoman").SetProgressIfHigher(1);
                    break;
            }
        }

        public override bool CheckNextSceneConditions(StoryDialogueSO currentScene)
        {
            if (CheckElapsedDays())
                return true;

            return false;
        }

        /// <summary>
        /// Books a fight for the boxer with the given name, at that boxer's roster index instead of
        /// index 0. When GetBoxerIndex returns a negative index, nothing is booked.
        /// </summary>
        void CheckBookFight(string boxerName, int days, FightType fightType = FightType.LocalMatch, int arena = 3, bool showMessage = true)
        {
            var index = GetBoxerIndex(boxerName);
            if(index >= 0)
            {
                BookFight(days, index, fightType, true, 2, showMessage, false, "", 1);
            }
        }
    }
}
