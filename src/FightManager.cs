/*
 * Prepares and runs fights for the fight scene controller. Exhibition, local match and champion
 * fights pick one opponent and pass it to PrepareFight. Every other fight type builds a bracket in
 * ContendersList that includes the player, shows it and waits for Enter before the first bout. In
 * each bout the player meets the neighbour at the paired index; ProcessStageResults keeps one
 * boxer per pair, and OnFinishedStageResults replays a draw, advances a stage or closes the
 * results. A reset fight reuses the earlier opponents and can weaken them according to the number
 * of losses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using Random = UnityEngine.Random;

namespace wcbm
{
    public class FightManager
    {
        private FightSceneController controller;
        /// <summary>
        /// The bracket as first built, kept so a reset fight starts from the same entrants.
        /// ProcessStageResults assigns a new list to ContendersList, so this one still holds the
        /// first-stage entrants.
        /// </summary>
        private List<Boxer> originalContendersList;
        /// <summary>
        /// Positions of the player and the current opponent in ContendersList.
        /// AdvanceCompetitionStage sets them, and ProcessStageResults and OnFinishedStageResults
        /// read them.
        /// </summary>
        private int playerIndex, opponentIndex;
        /// <summary>
        /// MiniInputHandler sets this when Enter is pressed; AdvanceCompetitionRoutine waits on it
        /// and then clears it.
        /// </summary>
        private bool isConfirm;
        
        public List<Boxer> ContendersList { get; private set; }
        public int CurrentStage { get; private set; } = 0;
        public List<int> WinnersIndexes { get; private set; }
        /// <summary>
        /// Stages count from 0, so with MaxStages 4 this becomes true at CurrentStage 3.
        /// </summary>
        public bool IsCompetitionLastStage => CurrentStage + 1 >= MaxStages;
        
        /// <summary>
        /// The Prepare methods overwrite this: 2 for a 4-entrant bracket, 4 for a 16-entrant one.
        /// </summary>
        public int MaxStages { get; private set; }= 1;
        
        /// <summary>
        /// Constructor for the class.
        /// </summary>
        /// <param name="controller">The controller used for the fight.</param>
        public FightManager(FightSceneController controller)
        {
            this.controller = controller;
        }

        public void SetupFight(CalendarEvent fightEvent)
        {
            var fightType = fightEvent.fight.fightType;
            if (controller.BoxerPlayer.GetStress() <= 0
                && controller.BoxerPlayer.GetEnergy() >= 100
                && controller.BoxerPlayer.HasDoneTherapy()
                && controller.BoxerPlayer.HasDoneTreatment())
            {
                AchievementsManager.GetAchievement("Peak Condition").SetProgressIfHigher(1);
            }

            // Process Exhibition/Local Matches
            if (fightType == FightType.Exhibition || fightType == FightType.LocalMatch)
            {
                if (GameData.GetGameMode() == GameMode.StoryMode)
                {
                    Boxer curOpponent;
                    
                    if (!controller.IsResetFight)
                    {
                        curOpponent = App.BoxersManager.GenerateBoxer(controller.BoxerPlayer.GetBoxerRank(), isFemale: controller.BoxerPlayer.GetIsFemale());
                        // When the PrizedFightQuest scenario value is 4, a local match opponent is
                        // generated at the player's tier with makeStronger; otherwise the opponent
                        // is generated one tier below the player.
                        if (fightType == FightType.LocalMatch && GameData.GetScenarioData("PrizedFightQuest") == 4)
                        {
                            curOpponent = MakeGeneratedBoxerStronger();
                        }
                        else
                        {
                            curOpponent = BalanceOutStoryBoxersWithNoCondition();
                        }
                        
                        controller.PrepareFight(curOpponent);
                    }
                    else
                    {
                        // A reset fight replays against the opponent the controller already holds
                        // instead of generating a new one.
                        curOpponent = controller.BoxerOpponent;
                        if (controller.IsNerfingOpponent)
                        {
                            // EX: 1st loss -10% .. 2nd loss -15% .. etc..
                            float opponentNerf = 0.05f;
                            // The loop makes the reduction 0.05 plus 0.05 per recorded loss. Each
                            // stat is then lowered by that fraction of its current value; for
                            // example, 15% of a strength of 60 is 9.
                            for (int i = 0; i < controller.NumberOfLoss; i++)
                            {
                                opponentNerf += 0.05f;
                            }
                            curOpponent.AddStrength(-(curOpponent.GetStrength() * opponentNerf));
                            curOpponent.AddSpeed(-(curOpponent.GetSpeed() * opponentNerf));
                            curOpponent.AddAccuracy(-(curOpponent.GetAccuracy() * opponentNerf));
                            curOpponent.AddTechnique(-(curOpponent.GetTechnique() * opponentNerf));
                            curOpponent.AddEndurance(-(curOpponent.GetEndurance() * opponentNerf));
                            curOpponent.AddBlocking(-(curOpponent.GetBlocking() * opponentNerf));
                            curOpponent.AddFootwork(-(curOpponent.GetFootwork() * opponentNerf));
                        }
                        controller.PrepareFight(curOpponent);
                    }
                }
                else
                {
                    // Outside story mode, the opponent comes from GetGeneratedBoxerOrRival at
                    // Amateur tier, matching the player's sex.
                    controller.PrepareFight(App.BoxersManager.GetGeneratedBoxerOrRival(BoxerTier.Amateur, controller.BoxerPlayer.GetIsFemale()));
                }
            }
            // Process Championship Fight
            else if (fightType == FightType.ChampionFight)
            {
                // The challenger comes from one tier above the player, capped at Dreamchaser.
                Boxer opponent = GameData.GetChallenger((BoxerTier)Mathf.Min((int)controller.BoxerPlayer.GetBoxerRank() + 1, (int)BoxerTier.Dreamchaser), controller.BoxerPlayer.GetIsFemale());
                controller.PrepareFight(opponent);
            }
            // Process Multi-Contender Bouts / Tournaments
            else
            {
                if (!controller.IsResetFight)
                {
                    // The player goes in first, but the Prepare methods shuffle the list, so the
                    // player's final slot is random.
                    ContendersList = new List<Boxer>();
                    ContendersList.Add(controller.BoxerPlayer);
                    BoxerTier curBoxerTier = controller.BoxerPlayer.GetBoxerRank();
                    switch (fightType)
                    {
                        case FightType.WeeklyTournament:
                            PrepareWeeklyTournament((int)curBoxerTier);
                            break;
                        case FightType.ChallengerTournament:
                            PreparePromotion((int)curBoxerTier);
                            break;
                        case FightType.Qualifier:
                            PrepareQualifier((int)curBoxerTier);
                            break;
                        case FightType.Championship:
                            PrepareChampionship((int)curBoxerTier);
                            break;
                        case FightType.NamedTournament:
                            PrepareNamedTournament((int)curBoxerTier);
                            break;
                    }
                    
                    originalContendersList = new List<Boxer>();
                    // Each non-player entrant is replaced in place by a boxer generated one tier
                    // below the player. The shuffled positions, including the player's, are kept.
                    for (int i = 0; i < ContendersList.Count; i++)
                    {
                        if (ContendersList[i] != controller.BoxerPlayer)
                        {
                            ContendersList[i] = BalanceOutStoryBoxersWithNoCondition();
                        }
                    }

                    // From here both fields refer to the same list instance.
                    originalContendersList = ContendersList;
                }
                else // isResetFight
                {
                        
                    // Only non-player entrants are weakened, using the same loss-based reduction
                    // as a single-opponent reset.
                    foreach (Boxer boxer in originalContendersList)
                    {
                        if (controller.IsNerfingOpponent && boxer != controller.BoxerPlayer)
                        {
                            // EX: 1st loss -10% .. 2nd loss -15% .. etc..
                            float opponentNerf = 0.05f;
                            for (int i = 0; i < controller.NumberOfLoss; i++)
                            {
                                opponentNerf += 0.05f;
                            }
                            boxer.AddStrength(-(boxer.GetStrength() * opponentNerf));
                            boxer.AddSpeed(-(boxer.GetSpeed() * opponentNerf));
                            boxer.AddAccuracy(-(boxer.GetAccuracy() * opponentNerf));
                            boxer.AddTechnique(-(boxer.GetTechnique() * opponentNerf));
                            boxer.AddEndurance(-(boxer.GetEndurance() * opponentNerf));
                            boxer.AddBlocking(-(boxer.GetBlocking() * opponentNerf));
                            boxer.AddFootwork(-(boxer.GetFootwork() * opponentNerf));
                        }
                    }
                    
                    ContendersList = originalContendersList;
                    // A reset restarts the bracket from its first stage.
                    CurrentStage = 0;
                }
                    
                // The bracket is shown first, and the first bout starts only after the player
                // confirms with Enter.
                controller.PrepareCompetition(this);
                controller.StartCoroutine(AdvanceCompetitionRoutine());
            }
        }

        private Boxer MakeGeneratedBoxerStronger()
        {
            return App.BoxersManager.GenerateBoxer(controller.BoxerPlayer.GetBoxerRank(), isFemale: controller.BoxerPlayer.GetIsFemale(), makeStronger: true);
        }
        
        private Boxer BalanceOutStoryBoxersWithNoCondition()
        {
            BoxerTier curOpponentTier = controller.BoxerPlayer.GetBoxerRank();
            // Subtracting 1 from the tier gives the tier below. Amateur is kept as Amateur instead
            // of being reduced.
            return App.BoxersManager.GenerateBoxer(curOpponentTier != BoxerTier.Amateur ? curOpponentTier - 1 : BoxerTier.Amateur, isFemale: controller.BoxerPlayer.GetIsFemale());
        }

        /// <summary>
        /// Three opponents plus the player make 4 entrants, which need 2 stages (4 → 2 → 1). Each
        /// opponent's tier is clamped between 0 and one tier above the player.
        /// </summary>
        private void PrepareWeeklyTournament(int playerTier)
        {
            MaxStages = 2;
            for (int i = 0; i < 3; i++)
            {
                int tierOpponent = PrepareOpponentsTier(playerTier, FightType.WeeklyTournament);
                tierOpponent = Mathf.Clamp(tierOpponent, 0, playerTier + 1);
                ContendersList.Add(App.BoxersManager.GetGeneratedBoxerOrRival((BoxerTier)tierOpponent, controller.BoxerPlayer.GetIsFemale()));
                
                Utils.Shuffle(ContendersList);
            }
        }
        
        /// <summary>
        /// Fifteen opponents plus the player make 16 entrants, which need 4 stages (16 → 8 → 4 → 2
        /// → 1).
        /// </summary>
        private void PreparePromotion(int playerTier)
        {
            MaxStages = 4;
            for (int i = 0; i < 15; i++)
            {
                int tierOpponent = PrepareOpponentsTier(playerTier, FightType.ChallengerTournament);
                ContendersList.Add(App.BoxersManager.GetGeneratedBoxerOrRival((BoxerTier)tierOpponent, controller.BoxerPlayer.GetIsFemale()));
                Utils.Shuffle(ContendersList);
            }
        }
        
        /// <summary>
        /// This is the same 16-entrant layout, but in story mode each opponent is generated at the
        /// story event's opponent tier.
        /// </summary>
        private void PrepareQualifier(int playerTier)
        {
            MaxStages = 4;
            for (int i = 0; i < 15; i++)
            {
                int tierOpponent = PrepareOpponentsTier(playerTier, FightType.Qualifier);
                
                if (GameData.GetGameMode() == GameMode.StoryMode)
                {
                    ContendersList.Add(App.BoxersManager.GenerateBoxer(StoryManager.GetFightEventOpponentTier(controller.BoxerPlayer), isFemale: controller.BoxerPlayer.GetIsFemale()));
                }
                else
                {
                    ContendersList.Add(App.BoxersManager.GetGeneratedBoxerOrRival((BoxerTier)tierOpponent, controller.BoxerPlayer.GetIsFemale()));
                }
                
                Utils.Shuffle(ContendersList);
            }
        }
        
        /// <summary>
        /// This is the same 16-entrant layout, with opponents chosen by the Championship tier rule.
        /// </summary>
        private void PrepareChampionship(int playerTier)
        {
            MaxStages = 4;
            for (int i = 0; i < 15; i++)
            {
                int tierOpponent = PrepareOpponentsTier(playerTier, FightType.Championship);
                ContendersList.Add(App.BoxersManager.GetGeneratedBoxerOrRival((BoxerTier)tierOpponent, controller.BoxerPlayer.GetIsFemale()));
                Utils.Shuffle(ContendersList);
            }
        }

        /// <summary>
        /// The named tournament's difficulty chooses the bracket: Easy uses the 4-entrant weekly
        /// layout and the other listed difficulties use 16-entrant ones. Any other value adds no
        /// opponents.
        /// </summary>
        private void PrepareNamedTournament(int playerTier)
        {
            switch (FightSceneController.NamedTournament.Difficulty)
            {
                case Difficulty.Easy:
                    PrepareWeeklyTournament(playerTier);
                    break;
                case Difficulty.Medium:
                    PreparePromotion(playerTier);
                    break;
                case Difficulty.Hard:
                    PrepareQualifier(playerTier);
                    break;
                case Difficulty.VeryHard:
                    PrepareChampionship(playerTier);
                    break;
            }
        }
        
        /// <summary>
        /// Returns a tier as an int. In story mode it uses StoryManager, clamped to 0..Dreamchaser
        /// for Qualifier and Championship. Otherwise, Weekly adds -1, 0 or 1 to the player's tier,
        /// because the int Random.Range excludes its upper bound. Challenger is one above the
        /// player, capped at 3. Mathf.Max keeps Qualifier at Legend or higher and Championship at
        /// Dreamchaser or higher. Other types return the player's tier.
        /// </summary>
        private int PrepareOpponentsTier(int playerTier, FightType type)
        {
            switch (type)
            {
                case FightType.WeeklyTournament:
                    if (GameData.GetGameMode() == GameMode.StoryMode)
                    {
                        return (int)StoryManager.GetFightEventOpponentTier(controller.BoxerPlayer);
                    }
                    return Random.Range(-1,2) + playerTier;
                
                case FightType.ChallengerTournament:
                    if (GameData.GetGameMode() == GameMode.StoryMode)
                    {
                        return (int)StoryManager.GetFightEventOpponentTier(controller.BoxerPlayer);
                    }
                    return Mathf.Min(playerTier + 1, 3);
                
                case FightType.Qualifier:
                    if (GameData.GetGameMode() == GameMode.StoryMode)
                    {
                        return Mathf.Clamp((int)StoryManager.GetFightEventOpponentTier(controller.BoxerPlayer), 0, (int)BoxerTier.Dreamchaser);
                    }
                    return Mathf.Max(playerTier, (int)BoxerTier.Legend);
                    
                case FightType.Championship:
                    if (GameData.GetGameMode() == GameMode.StoryMode)
                    {
                        return Mathf.Clamp((int)StoryManager.GetFightEventOpponentTier(controller.BoxerPlayer), 0, (int)BoxerTier.Dreamchaser);
                    }
                    return Mathf.Max(playerTier, (int)BoxerTier.Dreamchaser);
            }
            return playerTier;
        }
        
        /// <summary>
        /// Listens for Enter only while the bracket is waiting: it subscribes, makes the table
        /// interactable, waits, then unsubscribes and passes AdvanceCompetitionStage to the
        /// controller's Scheduler with 1f. isConfirm is cleared so the next wait does not pass at
        /// once.
        /// </summary>
        private IEnumerator AdvanceCompetitionRoutine()
        {
            App.InputManager.OnInput += MiniInputHandler;
            
            controller.MakeTableInteractable();
            yield return new WaitUntil(() => isConfirm);
            controller.MakeTableUninteractable();

            App.InputManager.OnInput -= MiniInputHandler;
            
            controller.Scheduler(AdvanceCompetitionStage, 1f);
            isConfirm = false;
        }

        private void MiniInputHandler(Key key)
        {
            // Enter is ignored while the game is paused.
            if (PauseGame.IsGamePaused()) return;
            if (key == Key.Enter)
            {
                isConfirm = true;
            }
        }

        public void AdvanceCompetitionStage()
        {
            controller.HideKnockoutTable();
            // Pairs are (0,1), (2,3) and so on: an even index pairs with the next one, an odd
            // index with the previous one. For example, a player at 5 meets index 4, and a player
            // at 2 meets index 3. The player must still be in ContendersList.
            playerIndex = ContendersList.IndexOf(controller.BoxerPlayer);
            opponentIndex = playerIndex % 2 == 0 ? playerIndex + 1 : playerIndex - 1;
            controller.PrepareFight(ContendersList[opponentIndex]);
        }

        
        /// <summary>
        /// Processes the results of a round in the competition stage.
        /// </summary>
        public void ProcessStageResults()
        {
            // Walks the list one pair at a time, since the inner i++ plus the loop's i++ step by
            // 2. It keeps one boxer per pair in bracket order, so the winner of pair k sits at
            // index k in the next stage; 16 entrants become 8. WinnersIndexes records the
            // pre-stage positions for the table animation.
            List<Boxer> winners = new List<Boxer>();
            WinnersIndexes = new();
            
            for (int i = 0; i < ContendersList.Count; i++)
            {
                // The player's pair is reached at its lower index. Any result other than Winner,
                // including Draw, sends the opponent through.
                if (i == playerIndex || i == opponentIndex)
                {
                    if (controller.GetFightResult == FightResult.Winner)
                    {
                        if (ContendersList[playerIndex] != null)
                        {
                            winners.Add(ContendersList[playerIndex]);
                            WinnersIndexes.Add(playerIndex);
                        }
                            
                    }
                    else
                    {
                        winners.Add(ContendersList[opponentIndex]);
                        WinnersIndexes.Add(opponentIndex);
                    }
                    
                    i++;
                    continue;
                }

                // Every other pair is settled by a coin flip, and a non-player winner is credited
                // with a win.
                if (Random.value < 0.5f)
                {
                    if (ContendersList[i] != controller.BoxerPlayer)
                    {
                        ContendersList[i].AddWins();
                    }
                    winners.Add(ContendersList[i]);
                    WinnersIndexes.Add(i);
                }
                else
                {
                    if (ContendersList[i + 1] != controller.BoxerPlayer)
                    {
                        ContendersList[i + 1].AddWins();
                    }
                    winners.Add(ContendersList[i + 1]);
                    WinnersIndexes.Add(i + 1);
                }

                i++;
            }

            ContendersList = winners;
        }
        
        public void OnFinishedStageResults()
        {
            // A draw replays the bout against ContendersList[opponentIndex] after resetting the
            // match and per-round item usability. The stage does not change.
            if (controller.GetFightResult == FightResult.Draw)
            {
                controller.ResetMatch();
                controller.ResetItemRoundUsability();
                controller.PrepareFight(ContendersList[opponentIndex]);
                return;
            }
            
            // A win before the last stage starts the next bout. AdvanceCompetitionStage runs
            // before CurrentStage is incremented and finds the player's new position in the
            // smaller list.
            if (controller.GetFightResult == FightResult.Winner && CurrentStage < MaxStages - 1)
            {
                controller.ResetMatch();
                controller.ResetItemRoundUsability();
                AdvanceCompetitionStage();
                CurrentStage++;
                return;
            }
            
            // A loss, or a win in the last stage, closes the bracket and the match results.
            controller.HideKnockoutTable();
            controller.DoCloseMatchResults();
        }
    }
}
