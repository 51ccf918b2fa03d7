/*
 * Settles a finished fight and drives the screens shown after it. DoResults is the main path: it
 * records the fight date and match summary, updates win/loss/draw/KO tallies and streaks for both
 * boxers, advances achievements and records, pays rewards, and, on a competition's last stage,
 * applies energy and stress costs and books any follow-up fight. OnCloseMatchResults runs when the
 * results view closes; it may roll a trinket, hand off to a story scene, or go straight to
 * ShowPostMatch. All state comes from the shared FightSceneController, so DoResults expects the
 * fight result, round count and both fighters' HP to be final.
 */
using System;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

namespace wcbm 
{
    public class FightResultsController
    {
        /// <summary>
        /// Scene controller that supplies both boxers, their in-fight controllers, the fight event,
        /// the result and the UI objects used here.
        /// </summary>
        FightSceneController controller;

        public FightResultsController(FightSceneController controller)
        {
            this.controller = controller;
        }

        /// <summary>
        /// Tally updates run before the record checks further down, so streak records already count
        /// this fight.
        /// </summary>
        public void DoResults()
        {
            var fightType = controller.FightEvent.fight.fightType;

            GameData.AddLastFight(controller.FightEvent.date);

            // The match summary is stored even for exhibitions, which otherwise skip the tally
            // updates below.
            controller.BoxerPlayer.SetLastMatchResults(new MatchResults(controller.BoxerOpponent.GetFullName(), fightType, controller.GetFightResult));

            if (fightType != FightType.Exhibition)
            {
                switch (controller.GetFightResult)
                {
                    case FightResult.Winner:
                        // Count win for prized fight, if active
                        if (StoryManager.IsActive() && GameData.GetScenarioData("PrizedFightQuestStart") != 0)
                        {
                            // Counts local-match wins toward the prize quest; the counter stops at
                            // 5 and other fight types never add to it.
                            var wins = GameData.GetScenarioData("PrizedFightQuest");
                            if (wins < 5 && fightType == FightType.LocalMatch)
                            {
                                // The compound assignment bumps the local copy too, so the check
                                // below sees the new count; e.g. 4 stored wins becomes 5 here and
                                // triggers completion.
                                GameData.SetScenarioData("PrizedFightQuest", wins += 1);
                                if (wins == 5)
                                {
                                    // On the fifth win both quest counters are cleared and only
                                    // the completed flag stays set.
                                    GameData.SetScenarioData("PrizedFightQuest", 0);
                                    GameData.SetScenarioData("PrizedFightQuestStart", 0);
                                    GameData.SetScenarioData("PrizedFightQuestCompleted", 1);
                                }
                            }
                        }
                        
                        controller.BoxerPlayer.AddWins();
                        controller.BoxerOpponent.AddLosses();

                        // The win counts as a KO only when the opponent's HP reached zero; a
                        // points win also clears the player's KO streak.
                        if (controller.OpponentController.CurHP <= 0)
                        {
                            controller.BoxerPlayer.InRowResults("WinKO");
                            controller.BoxerPlayer.AddKOs();
                        }
                        else
                        {
                            controller.BoxerPlayer.InRowResults("Win");
                            controller.BoxerPlayer.ResetKOsInRow();
                        }

                        // Winning a champion fight clears the congratulated flag and raises the
                        // player one tier.
                        if (fightType == FightType.ChampionFight)
                        {
                            controller.BoxerPlayer.SetCongratulated(false);
                            CheckTierPromotion();
                        }

                        break;
                    case FightResult.Loser:
                        controller.BoxerPlayer.AddLosses();
                        controller.BoxerOpponent.AddWins();
                        controller.BoxerPlayer.InRowResults("Loss");

                        // The opponent gets a KO credit only when the player's HP hit zero; unlike
                        // a win, a loss leaves the player's KO streak as it is.
                        if (controller.PlayerController.CurHP <= 0)
                        {
                            controller.BoxerOpponent.AddKOs();
                        }
                        break;
                    case FightResult.Draw:
                        controller.BoxerPlayer.AddDraws();
                        controller.BoxerPlayer.InRowResults("Draw");
                        controller.BoxerOpponent.AddDraws();
                        break;
                    case FightResult.None:
                    default:
                        Debug.LogWarning($"Fight ended with unexpected result {controller.GetFightResult}");
                        break;
                }
            }

            // Progress is granted when the fight went the full round count and the player never
            // tired.
            if (controller.CurrentRound == FightSceneController.MAX_ROUNDS && controller.PlayerController.GotTired == false)
            {
                AchievementsManager.GetAchievement("Mechanical Dozen").SetProgressIfHigher(1);
            }
            
            // This second switch runs for every fight type, including exhibitions, so achievements
            // and close-win records can still advance there.
            switch (controller.GetFightResult)
            {
                case FightResult.Winner:
                    if (GameData.GetGameMode() == GameMode.CareerMode)
                    {
                        AchievementsManager.GetAchievement("Through Adversity").CurrentProgress += 1;
                    }

                    // The close-win record is checked against the winner's remaining HP, cast to
                    // int; on a loss the opponent is the winner.
                    if (RecordManager.GetRecord("Close win") != null)
                    {
                        RecordManager.GetRecord("Close win").CheckRecord(controller.BoxerPlayer, (int)controller.PlayerController.CurHP);
                    }
                    if (controller.OpponentController.CurHP <= 0)
                    {
                        // Only a knockout landed while the opponent was tired counts here.
                        if (controller.OpponentController.IsTired)
                        {
                            AchievementsManager.GetAchievement("Opportunity Strikes").SetProgressIfHigher(1);
                        }
                    }
                    break;
                case FightResult.Loser:
                    if (RecordManager.GetRecord("Close win") != null)
                    {
                        RecordManager.GetRecord("Close win").CheckRecord(controller.BoxerOpponent, (int)controller.OpponentController.CurHP);
                    }
                    // A loss that lasted to the final round still earns progress.
                    if (controller.CurrentRound == FightSceneController.MAX_ROUNDS)
                    {
                        AchievementsManager.GetAchievement("Close Fight").SetProgressIfHigher(1);
                    }
                    break;
                case FightResult.Draw:
                    {
                        AchievementsManager.GetAchievement("A Worthy Opponent").SetProgressIfHigher(1);
                        break;
                    }
                case FightResult.None:
                default:
                    Debug.LogWarning($"Fight ended with unexpected result {controller.GetFightResult}");
                    break;
            }

            // Each record is looked up by name, skipped if absent, and checked for both boxers so
            // either one can set it.
            if (RecordManager.GetRecord("Wins in row") != null)
            {
                RecordManager.GetRecord("Wins in row").CheckRecord(controller.BoxerPlayer, controller.BoxerPlayer.GetWinsInRow());
                RecordManager.GetRecord("Wins in row").CheckRecord(controller.BoxerOpponent, controller.BoxerOpponent.GetWinsInRow());
            }
            if (RecordManager.GetRecord("Losses in row") != null)
            {
                RecordManager.GetRecord("Losses in row").CheckRecord(controller.BoxerPlayer, controller.BoxerPlayer.GetLossesInRow());
                RecordManager.GetRecord("Losses in row").CheckRecord(controller.BoxerOpponent, controller.BoxerOpponent.GetLossesInRow());
            }
            if (RecordManager.GetRecord("KOs in row") != null)
            {
                RecordManager.GetRecord("KOs in row").CheckRecord(controller.BoxerPlayer, controller.BoxerPlayer.GetKOsInRow());
                RecordManager.GetRecord("KOs in row").CheckRecord(controller.BoxerOpponent, controller.BoxerOpponent.GetKOsInRow());
            }
            if (RecordManager.GetRecord("High accuracy") != null)
            {
                // Accuracy is truncated to int before comparison, and both the high and low
                // records see the same value.
                RecordManager.GetRecord("High accuracy").CheckRecord(controller.BoxerPlayer, (int)controller.BoxerPlayer.GetAccuracy());
                RecordManager.GetRecord("High accuracy").CheckRecord(controller.BoxerOpponent, (int)controller.BoxerOpponent.GetAccuracy());
            }
            if (RecordManager.GetRecord("Low accuracy") != null)
            {
                RecordManager.GetRecord("Low accuracy").CheckRecord(controller.BoxerPlayer, (int)controller.BoxerPlayer.GetAccuracy());
                RecordManager.GetRecord("Low accuracy").CheckRecord(controller.BoxerOpponent, (int)controller.BoxerOpponent.GetAccuracy());
            }

            // Rewards are paid for every fight type, exhibitions included; WinRewards itself
            // returns early unless the player won.
            WinRewards(fightType);

            // Energy, stress and follow-up fights are applied only once, on a competition's last
            // stage.
            if (controller.FightManager.IsCompetitionLastStage)
            {
                FightConsume();

                if (fightType == FightType.ChallengerTournament)
                {
                    ScheduleChallengeFight();
                }

                if (fightType == FightType.Qualifier)
                {
                    CheckIfQualifiedToChampionship();
                }
            }
        }

        /// <summary>
        /// Money scales with opponent tier, fight type and player reputation; reputation gain is
        /// the tier base times the fight-type multiplier plus the fight's fixed reputationGain.
        /// </summary>
        public void WinRewards(FightType fightType)
        {
            if (controller.GetFightResult != FightResult.Winner)
            {
                return;
            }

            int addedRep = controller.FightEvent.fight.reputationGain;

            float moneyMultiplier = 0;
            float repMultiplier = 0;

            int baseRep = 0;

            // Tier is read from the opponent; a tier not listed below leaves both multiplier and
            // base reputation at zero, so only the fixed gain is paid.
            BoxerTier boxerTier = App.BoxersManager.GetOpponentTier(controller.BoxerOpponent);

            switch (boxerTier)
            {
                case BoxerTier.Amateur:
                    moneyMultiplier = 5f;
                    baseRep = 1;
                    break;
                case BoxerTier.Novice:
                    moneyMultiplier = 10f;
                    baseRep = 2;
                    break;
                case BoxerTier.Bronze:
                    moneyMultiplier = 15f;
                    baseRep = 4;
                    break;
                case BoxerTier.Silver:
                    moneyMultiplier = 20f;
                    baseRep = 8;
                    break;
                case BoxerTier.Gold:
                    moneyMultiplier = 25f;
                    baseRep = 16;
                    break;
                case BoxerTier.WorldClass:
                    moneyMultiplier = 30f;
                    baseRep = 32;
                    break;
            }

            // Local matches and exhibitions still pay money but give no tier-based reputation;
            // None pays nothing.
            switch (fightType)
            {
                case FightType.Championship:
                    moneyMultiplier *= 2.5f;
                    repMultiplier = 2.5f;
                    break;
                case FightType.Qualifier:
                    moneyMultiplier *= 2f;
                    repMultiplier = 2f;
                    break;
                case FightType.ChallengerTournament:
                case FightType.ChampionFight:
                    moneyMultiplier *= 1.5f;
                    repMultiplier = 1.5f;
                    break;
                case FightType.WeeklyTournament:
                case FightType.NamedTournament:
                    moneyMultiplier *= 1f;
                    repMultiplier = 1f;
                    break;
                case FightType.LocalMatch:
                    moneyMultiplier *= 0.5f;
                    repMultiplier = 0f;
                    break;
                case FightType.Exhibition:
                    moneyMultiplier *= 0.25f;
                    repMultiplier = 0f;
                    break;
                case FightType.None:
                default:
                    moneyMultiplier *= 0f;
                    repMultiplier = 0f;
                    break;
            }

            // Example: Silver opponent in a Qualifier with player reputation 50 gives 20 × 2 = 40,
            // then 100 × 40 × 1.5 = 6000 coins; the cast drops any fraction.
            int money = (int)(100f * moneyMultiplier * (1f + (controller.BoxerPlayer.GetReputation()/100f)));

            // While the loan event is active a quarter is withheld (6000 becomes 4500) and the
            // event's saved data is reset, so it applies to one payout.
            if (DailyEventManager.LoanSharks.IsActive())
            {
                money = Mathf.FloorToInt(money * 0.75f);
                DailyEventManager.LoanSharks.ResetSavedData();
            }

            App.GameManager.CreditMoney(money);
            controller.BoxerPlayer.AddReputation((baseRep * repMultiplier) + addedRep);
        }

        /// <summary>
        /// Applies the energy cost and stress change after a competition's last stage; energy is
        /// negative and grows with the stage reached, stress falls on a win and rises on a loss.
        /// </summary>
        void FightConsume()
        {
            // CurrentStage is offset by one so the first stage still costs energy; e.g.
            // CurrentStage 1 in a weekly tournament gives -30 × 2 = -60 energy.
            float fightStage = controller.FightManager.CurrentStage + 1;
            bool playerWins = controller.GetFightResult == FightResult.Winner;

            float energyConsume = 0;
            float stressConsume = 0;

            // Uses CurrentFightType rather than the event's fight type; NamedTournament and
            // Exhibition are not listed, so they leave both values at zero.
            switch (controller.CurrentFightType)
            {
                case FightType.Championship:
                    energyConsume = -25 * fightStage;
                    stressConsume = playerWins ? -100f : 50;
                    break;
                case FightType.Qualifier:
                    energyConsume = -25 * fightStage;
                    stressConsume = playerWins ? -32f : 40;
                    break;
                case FightType.ChallengerTournament:
                    energyConsume = -25 * fightStage;
                    stressConsume = playerWins ? -24f : 30;
                    break;
                case FightType.ChampionFight:
                    energyConsume = -25 * fightStage;
                    stressConsume = playerWins ? -24f : 30;
                    break;
                case FightType.WeeklyTournament:
                    energyConsume = -30 * fightStage;
                    stressConsume = playerWins ? -12f : 20;
                    break;
                case FightType.LocalMatch:
                    energyConsume = -20 * fightStage;
                    stressConsume = playerWins ? -8f : 10;
                    break;
                case FightType.None:
                    break;
            }

            // In career mode a hired trainer, matched by name, scales one of the two values: by
            // 0.8, or 0.6 when paidDouble is set; e.g. -60 energy becomes -36.
            if(GameData.GetGameMode() == GameMode.CareerMode)
            {
                var trainer = GameData.GetTrainer();

                if (trainer != null)
                {
                    switch (trainer.name)
                    {
                        case "Irene Edwards":
                            stressConsume *= trainer.paidDouble ? 0.6f : 0.8f;
                            break;
                        case "Jeanne Patel":
                            energyConsume *= trainer.paidDouble ? 0.6f : 0.8f;
                            break;
                    }
                }
            }

            // Both values are passed through AddEnergy and AddStress, so their signs decide the
            // direction of change.
            controller.BoxerPlayer.AddEnergy(energyConsume);
            controller.BoxerPlayer.AddStress(stressConsume);
        }
        
        /// <summary>
        /// After a won challenger tournament this books a champion fight a fixed number of days
        /// ahead; it is called with the defaults, and story mode books nothing.
        /// </summary>
        void ScheduleChallengeFight(int upcomingDays = 27, int boxerIndex = 0, FightType fightType = FightType.ChampionFight)
        {
            if (GameData.GetGameMode() == GameMode.StoryMode)
                return;

            if (controller.GetFightResult == FightResult.Winner)
            {
                var date = GameData.GetCurrentDate() + upcomingDays;

                // Any other fight already on the target date is removed so the new fight has the
                // day to itself; fights of the same type are kept.
                var dates = GameData.GetCalendar().Where(cal => cal.date == date).ToArray();

                if(dates != null)
                {
                    // Walking backwards keeps the remaining indices valid while events are removed
                    // from the calendar.
                    for (var i = dates.Count() - 1; i >= 0; i--)
                    {
                        if (dates[i].fight.fightType != fightType)
                        {
                            GameData.RemoveCalendarEvent(dates[i]);
                        }
                    }
                }

                GameData.AddCalendarEvent(new CalendarEvent(date, CalendarEventType.FightEvent, new Fight(fightType, controller.BoxerPlayer.GetId(), false, 0, false)));
                // The flag makes the championship popup appear later.
                GameData.SetShowChampionshipPopup(true);
            }


        }

        /// <summary>
        /// Raises the player one tier; the Min keeps a WorldClass player at WorldClass, and tier
        /// achievements are checked only when the tier actually rose.
        /// </summary>
        void CheckTierPromotion()
        {
            bool wasBelowWorldClass = true;

            if (controller.GetFightResult == FightResult.Winner)
            {
                // Relies on BoxerTier values being consecutive, so that rank + 1 is the next tier
                // up.
                int rankIndex = Mathf.Min((int)controller.BoxerPlayer.GetBoxerRank() + 1, (int)BoxerTier.WorldClass);

                if (controller.BoxerPlayer.GetBoxerRank().Equals(BoxerTier.WorldClass))
                {
                    wasBelowWorldClass = false;
                }

                // SetBoxerRank still runs for a WorldClass player, with the same tier.
                controller.BoxerPlayer.SetBoxerRank((BoxerTier)rankIndex, true);

                if (wasBelowWorldClass) App.BoxersManager.CheckTierAchievements(controller.BoxerPlayer);
            }
        }

        /// <summary>
        /// A won qualifier books a championship fight seven days after the qualifier's date; story
        /// mode books nothing.
        /// </summary>
        void CheckIfQualifiedToChampionship()
        {
            if (GameData.GetGameMode() == GameMode.StoryMode)
                return;

            if (controller.GetFightResult == FightResult.Winner)
            {
                GameData.AddCalendarEvent(new CalendarEvent(controller.FightEvent.date + 7, CalendarEventType.FightEvent, new Fight(FightType.Championship, controller.BoxerPlayer.GetId(), false, 0, StoryManager.IsActive())));
            }
        }

        /// <summary>
        /// Runs when the results view closes; a trinket drop routes to ShowPostMatch through the
        /// trinket UI's callback and returns early, skipping the story branch below.
        /// </summary>
        public void OnCloseMatchResults()
        {
            var fightType = controller.FightEvent.fight.fightType;

            Debug.Log($"[FightResultsController] OnCloseMatchResults() | Winner? {controller.GetFightResult}, fightType: {fightType}");

            if (controller.GetFightResult == FightResult.Winner && fightType != FightType.Exhibition)
            {
                BoxerTier boxerTier = App.BoxersManager.GetOpponentTier(controller.BoxerOpponent);
                Trinket trinket = null;
                // Random.Range with ints excludes the upper bound, so the roll is 0 to 99.
                int rarityOdds = Random.Range(0, 100);

                // Rolls 0 is Masterwork only against Gold or higher, rolls below 4 are Superior
                // only against Bronze or higher, and rolls up to 11 are Refined; a failed tier
                // test falls through, so a Novice roll of 2 gives Refined.
                Debug.Log($"[FightResultsController] Attempting to generate trinket: Odds: {rarityOdds}");

                // Roll for trinket
                if (rarityOdds < 1 && (int)boxerTier >= (int)BoxerTier.Gold) trinket = Trinket.GenerateFromRarity(TrinketRarity.Masterwork);
                else if (rarityOdds < 4 && (int)boxerTier >= (int)BoxerTier.Bronze) trinket = Trinket.GenerateFromRarity(TrinketRarity.Superior);
                else if (rarityOdds < 12) trinket = Trinket.GenerateFromRarity(TrinketRarity.Refined);
                else if (rarityOdds < 31) trinket = Trinket.GenerateFromRarity(TrinketRarity.Common);

                // Rolls 12 to 30 give Common and 31 or above give nothing, so 69 of 100 rolls drop
                // no trinket.
                if (trinket != null)
                {
                    GameData.AddTrinket(trinket);
                    controller.TrinketsUI.Setup(trinket, ShowPostMatch);
                    // Activation is passed through the scheduler with zero delay rather than done
                    // inline.
                    controller.Scheduler(() => {
                        controller.TrinketsUI.gameObject.SetActive(true);
                    }, 0f);
                    return;
                }
            }

            // If the story has a scene queued for this result, it plays first and its callback
            // hides the dialogue and then shows the post-match view.
            if (StoryManager.GetActionIdentifier_PlayerLoseResults())
            {
                StoryManager.PlayNextScene();
                StoryManager.SetCustomCallback(() => {
                    StoryManager.DisableStoryDialogueUI();
                    ShowPostMatch();
                });
                App.GameManager.IsComingBackFromFight = true;
            }
            else
            {
                ShowPostMatch();
            }
        }

        /// <summary>
        /// Shows the post-match view, except in story fights that must be won, where a non-win
        /// offers a retry or a return to the main menu.
        /// </summary>
        void ShowPostMatch()
        {
            // Progress is saved before the view appears, except in story mode.
            if (GameData.GetGameMode() != GameMode.StoryMode)
            {
                GameData.Save();
            }

            if (StoryManager.IsActive())
            {
                App.AudioManager.PlaySfx("window pop up");
                App.AudioManager.PlayMusic(MusicType.Office, 1f, 1.5f);

                // The action identifier is split on '|', and its second part names the win
                // condition.
                string[] actionIdentifierParts = StoryManager.ActionIdentifier.Split('|');

                if(actionIdentifierParts.Length > 1 && (actionIdentifierParts[1].Equals("Must_Win") || actionIdentifierParts[1].Equals("Must_Win_4_Rounds")))
                {
                    if (controller.GetFightResult != FightResult.Winner)
                    {
                        string[] nervousPlayerPhrases = new string[]
                        {
                            "Get back up. Always get back up.",
                            "Only cowards stay down.",
                            "Life is tough. Try harder."
                        };

                        string alertText = "Defeated";

                        if (controller.GetFightResult == FightResult.Draw)
                        {
                            alertText = "Draw";
                        }

                        // Marks the rematch to weaken the opponent and counts the failed attempt
                        // before offering the retry.
                        controller.IsNerfingOpponent = true;
                        controller.NumberOfLoss++;

                        // Pause is blocked so the prompt cannot be covered by the pause menu.
                        PauseGame.BlockPause(true);

                        // Random.Range(0,3) picks one of the three phrases; Confirm calls
                        // ResetFight and the other button returns to the main menu.
                        App.AlertManager.ShowPrompt(alertText, nervousPlayerPhrases[Random.Range(0,3)], "Confirm", "Return to Main Menu", controller.ResetFight, controller.GoBackToMainMenu);
                        return;
                    }
                }

            }

            controller.PostMatch.gameObject.SetActive(true);

            // ShowPostMatch on the view is deferred through the scheduler, after the object has
            // been activated.
            controller.Scheduler(() => { controller.PostMatch.ShowPostMatch(controller.BoxerPlayer); }, 0f);
        }

        /// <summary>
        /// Plays the transition sound and unloads the fight scene to go to the title screen.
        /// </summary>
        public void GoToTitle()
        {
            App.AudioManager.PlaySfx("window transition 1", .7f);
            App.GameManager.UnloadAndGo(SceneName.Title);
        }

        /// <summary>
        /// Sets the coming-back flag before unloading, so the office scene can tell it was reached
        /// from a fight.
        /// </summary>
        public void OnAdvance()
        {
            App.GameManager.IsComingBackFromFight = true;
            App.AudioManager.PlaySfx("window transition 1", .7f);
            App.GameManager.UnloadAndGo(SceneName.Office);
        }
    }
}
