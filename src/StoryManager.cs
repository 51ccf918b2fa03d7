/*
 * Holds global story-mode state in static fields: flags for an active story, a playing dialogue,
 * returning to the office, a shown popup and a completed fight condition, plus an action
 * identifier string and the StorySceneController registered through SetStorySceneController. The
 * action identifier is a '|' separated string: field 0 names the action, field 1 a fight
 * condition, field 2 space-separated opponent names, field 3 an arena index, field 5 a
 * commemoration flag and field 6 a tournament name. Each query splits the string anew, so changes
 * from SetActionIdentifier show up at once. FinishScene, RevertSceneBeforeFight and an active
 * CurrentSceneLoadScene use the controller without a null check, so it has to be registered first.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace wcbm
{
    public static class StoryManager
    {
        /// <summary>
        /// Returns the whole raw identifier, which starts as an empty string.
        /// </summary>
        public static string ActionIdentifier
        {
            get
            {
                return actionIdentifer;
            }
        }

        private static System.Action onCustomCallback;
        private static bool isActive;
        private static bool isDialoguePlaying;
        private static bool returningToOffice;
        private static bool popupPlayed;
        private static bool fightConditionCompleted;
        private static string actionIdentifer = "";
        private static StorySceneController sceneController;

        public static void SetStorySceneController(StorySceneController controller)
        {
            sceneController = controller;
        }
        public static void DisableStoryDialogueUI()
        {
            sceneController?.DisableDialogueUI();
        }
        public static void PlayNextScene()
        {
            sceneController?.PlayNextScene();
        }
        public static bool IsActive()
        {
            return isActive;
        }

        public static void SetActive(bool val)
        {
            isActive = val;
        }

        /// <summary>
        /// Reports a dialogue only while the story is active, even if the dialogue flag is still
        /// set.
        /// </summary>
        public static bool IsDialoguePlaying()
        {
            if (!isActive)
            { 
                return false;
            }
            return isDialoguePlaying;
        }
        public static void SetDialoguePlaying(bool val)
        {
            isDialoguePlaying = val;
            // The flag is also passed to the audio manager so music can follow dialogue state.
            App.AudioManager.UpdateMusicOnDialogue(0.5f, val);
        }

        public static bool IsFightConditionCompleted()
        {
            return fightConditionCompleted;
            
        }
        public static void SetFightConditionCompleted(bool completed)
        {
            fightConditionCompleted = completed;
        }
        /// <summary>
        /// Compares the whole identifier with ordinal, case-sensitive equality, unlike the named
        /// helpers, which look only at field 0.
        /// </summary>
        public static bool GetActionIdentifier(string val)
        {
            return actionIdentifer.Equals(val);
        }

        public static bool PopupPlayed => popupPlayed;
        public static bool ReturningToOffice => returningToOffice;

        public static void SetActionIdentifier(string val)
        {
            actionIdentifer = val;
        }

        public static bool GetActionIdentifier_MatchHalfway()
        {
            return CheckFightActions("Match_Halfway");
        }

        public static bool GetActionIdentifier_MatchHalfwayKO()
        {
            return CheckFightActions("Match_Halfway_KO");
        }

        public static bool GetActionIdentifier_Disqualification()
        {
            return CheckFightActions("Disqualification");
        }

        public static bool GetActionIdentifier_MatchStart()
        {
            return CheckFightActions("Match_Start");
        }
        public static bool GetActionIdentifier_ScheduleFight()
        {
            return CheckFightActions("Schedule");
        }
        public static bool GetActionIdentifier_MatchThreeQuarters()
        {
            return CheckFightActions("Match_Three_Quarter");
        }
        public static bool GetActionIdentifier_PlayerLose()
        {
            return CheckFightActions("Player_Lose");
        }
        public static bool GetActionIdentifier_PlayerLoseResults()
        {
            return CheckFightActions("Player_Lose_Results");
        }

        public static bool GetActionIdentifier_FightEvent()
        {
            return CheckFightActions("Fight_Event");
        }
        public static bool GetActionIdentifier_ClearDivision()
        {
            return CheckFightActions("Clear_Division");
        }

        public static bool GetActionIdentifier_WinByKO()
        {
            return CheckFightActions("Win_by_KO");
        }

        public static bool GetActionIdentifier_TournamentUnwinnableLastMatch()
        {
            return CheckFightActions("Tournament_Unwinnable_Last_Match");
        }

        /// <summary>
        /// Only field 0 is compared: "Fight_Event|Must_Win|Rival" matches "Fight_Event" but not
        /// "Match_Start". Split never returns null, and an empty identifier yields one empty field,
        /// so nothing matches.
        /// </summary>
        static bool CheckFightActions(string actionId)
        {
            string[] sceneActionIdentifers = ActionIdentifier.Split('|');
            if (sceneActionIdentifers != null && sceneActionIdentifers[0].Equals(actionId))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// With "Fight_Event||Red Fox" this returns ["Red", "Fox"]; it returns null when there are
        /// fewer than three fields or field 2 is empty.
        /// </summary>
        public static string[] GetFightEventOpponent()
        {
            string[] sceneActionIdentifers = ActionIdentifier.Split('|');
            if(sceneActionIdentifers != null && sceneActionIdentifers.Length > 2 && !string.IsNullOrEmpty(sceneActionIdentifers[2]))
            {
                return sceneActionIdentifers[2].Split(' ');
            }
            return null;
        }

        public static bool GetMustLoseFight()
        {
            string[] sceneActionIdentifers = ActionIdentifier.Split('|');
            // Field 1 must match exactly, so "Must_Lose_Later" would not count.
            if(sceneActionIdentifers != null && sceneActionIdentifers.Length >= 2 &&  sceneActionIdentifers[1].Equals("Must_Lose"))
            {
                return true;
            }

            return false;
        }

        public static bool GetMustWinFight()
        {
            string[] sceneActionIdentifers = ActionIdentifier.Split('|');
            if (sceneActionIdentifers != null && sceneActionIdentifers.Length >= 2 && sceneActionIdentifers[1].Equals("Must_Win"))
            {
                return true;
            }
            
            return false;
        }

        public static bool GetMustWin4RoundsFight()
        {
            string[] sceneActionIdentifers = ActionIdentifier.Split('|');
            if (sceneActionIdentifers != null && sceneActionIdentifers.Length >= 2 && sceneActionIdentifers[1].Equals("Must_Win_4_Rounds"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only Must_Win and Must_Lose count as conditions; a missing field 1 or any other value,
        /// Must_Win_4_Rounds included, returns true.
        /// </summary>
        public static bool IsNoFightConditions()
        {
            string[] sceneActionIdentifers = ActionIdentifier.Split('|');
            if (sceneActionIdentifers != null && sceneActionIdentifers.Length >= 2)
            {
                if (sceneActionIdentifers[1].Equals("Must_Win") || sceneActionIdentifers[1].Equals("Must_Lose"))
                {
                    return false;
                }
            }
            
            return true;
        }

        public static int GetFightArena()
        {
            int arenaIndex = 0;
            string[] sceneActionIdentifers = ActionIdentifier.Split('|');
            if (sceneActionIdentifers != null && sceneActionIdentifers.Length > 3)
            {
                // TryParse leaves 0 on failure, so a missing or non-numeric field 3 gives arena 0.
                int.TryParse(sceneActionIdentifers[3], out arenaIndex);
            }
            return arenaIndex;
        }

        public static BoxerTier GetFightEventOpponentTier(Boxer boxer)
        {
            BoxerTier tourneyRank = boxer.GetBoxerRank();
            // An unranked boxer is matched against the Amateur tier; any other rank is used
            // unchanged.
            if(tourneyRank == BoxerTier.Unranked)
            {
                return BoxerTier.Amateur;
            }
            return tourneyRank;
        }

        public static bool GetFightEventComemoration()
        {
            string[] sceneActionIdentifers = ActionIdentifier.Split('|');
            // Field 5 must be exactly "True"; "true" or a missing field gives false.
            if (sceneActionIdentifers != null && sceneActionIdentifers.Length > 5 && sceneActionIdentifers[5].Equals("True"))
            {
                return true;
            }
            return false;
        }

        public static string GetTournamentName(string initialName)
        {
            string[] sceneActionIdentifers = ActionIdentifier.Split('|');
            if (sceneActionIdentifers != null && sceneActionIdentifers.Length > 6)
            {
                // An empty field 6 keeps the caller's name, so "a|b|c|d|e|f|" behaves like an
                // identifier with no name field.
                if (sceneActionIdentifers[6].Equals(""))
                {
                    return initialName;
                }
                return sceneActionIdentifers[6];
            }
            return initialName;
        }

        public static void FinishScene()
        {
            //Lets reset
            sceneController.ResetAndFinishScene();
        }

        public static void OnCustomCallback()
        {
            onCustomCallback?.Invoke();
            // Cleared after invoking so each registered callback runs at most once.
            onCustomCallback = null;
        }
        public static void SetCustomCallback(System.Action callback)
        {
            onCustomCallback = callback;
        }

        public static bool CheckNextSceneConditions()
        {
            // Without a registered controller this returns false.
            return sceneController?.CheckScenarioNextSceneConditions() ?? false;
        }

        public static int GetBoxerCustomPart(string boxerName)
        {
            var customBoxer = FindCustomBoxer(boxerName);
            // An unknown boxer name gives index 0; the other getters follow the same default.
            return customBoxer != null ? customBoxer.Value.boxerCustomPartIndex : 0;
        }
        public static int GetBoxerHairIndex(string boxerName)
        {
            var customBoxer = FindCustomBoxer(boxerName);
            return customBoxer != null? customBoxer.Value.hairIndex : 0;
        }
        public static int GetBoxerSkinColorIndex(string boxerName)
        {
            var customBoxer = FindCustomBoxer(boxerName);
            return customBoxer != null ? customBoxer.Value.boxerSkinColorIndex : 0;
        }
        public static int GetBoxerGloveColorIndex(string boxerName)
        {
            var customBoxer = FindCustomBoxer(boxerName);
            return customBoxer != null ? customBoxer.Value.gloveColorIndex : 0;
        }
        public static int GetBoxerTrunksColorIndex(string boxerName)
        {
            var customBoxer = FindCustomBoxer(boxerName);
            return customBoxer != null ? customBoxer.Value.trunksColorIndex : 0;
        }
        public static int GetBoxerBootsColorIndex(string boxerName)
        {
            var customBoxer = FindCustomBoxer(boxerName);
            return customBoxer != null ? customBoxer.Value.bootsColorIndex : 0;
        }
        public static Sprite GetBoxerCustomSprite(string boxerName)
        {
            Debug.Log("Sprite " + boxerName);
            var customBoxer = FindCustomBoxer(boxerName);
            return customBoxer != null ? customBoxer.Value.boxerPortraitSprite : null;
        }

        /// <summary>
        /// Returns null when the list is null or empty, when no name matches or when a null
        /// reference along sceneController.CurrentScenario throws; duplicates resolve to the first
        /// match.
        /// </summary>
        private static ScenarioCustomBoxer? FindCustomBoxer(string boxerName)
        {
            try
            {
                // Casting each match to the nullable type makes FirstOrDefault return null for no
                // match instead of a default-valued struct.
                return sceneController.CurrentScenario.customBoxers == null || sceneController.CurrentScenario.customBoxers.Length == 0 ? (ScenarioCustomBoxer?)null : sceneController.CurrentScenario.customBoxers.Where(b => b.boxerName.Equals(boxerName)).Select(b => (ScenarioCustomBoxer?)b).FirstOrDefault();
            }
            catch(NullReferenceException)
            {
                return null;
            }
        }
        public static void RevertSceneBeforeFight()
        {
            sceneController.RevertSceneBeforeFight();
        }

        public static bool CurrentSceneLoadScene()
        {
            if (isActive)
            {
                // True only when the current scene has a StartScene or an EndScene other than
                // None.
                return !(sceneController.CurrentScene.StartScene == StartScene.None && sceneController.CurrentScene.EndScene == EndScene.None);
            }

            return false;
        }

        public static void SetReturningToOffice(bool isReturning)
        {
            returningToOffice = isReturning;
        }

        public static void SetPopupPlayed(bool showed)
        {
            popupPlayed = showed;
        }

        public static bool IsCustomOpponent()
        {
            var opponents = GetFightEventOpponent();
            if (opponents != null)
            {
                // Only the first space-separated opponent name is looked up among the custom
                // boxers.
                return FindCustomBoxer(opponents[0]).HasValue;
            }
            return false;
        }
    }
}
