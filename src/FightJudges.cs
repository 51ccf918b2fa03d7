/*
 * Scores each round the way three judges would and keeps the rounds to decide the fight. For each
 * judge, EvaluateRound compares the fraction of max HP each boxer lost in the round and returns a
 * (player, opponent) card. RoundScores groups one round's cards, and FightJudges stores the rounds
 * and sums them on demand into totals and a Winner, Loser or Draw result.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace wcbm
{
    // read only struct for JudgeScores
    public readonly struct JudgeScores
    {
        public int PlayerScore { get; }
        public int OpponentScore { get; }
        
        public JudgeScores(int playerScore, int opponentScore)
        {
            PlayerScore = playerScore;
            OpponentScore = opponentScore;
        }
        
        /// <summary>
        /// Lets the scoring code return plain (player, opponent) tuples; Item1 is the player's
        /// score.
        /// </summary>
        public static implicit operator JudgeScores((int, int) tuple)
        {
            return new JudgeScores(tuple.Item1, tuple.Item2);
        }
    }
    
    public class RoundScores : IEnumerable<JudgeScores>
    {
        private readonly JudgeScores[] scores;

        public RoundScores(params JudgeScores[] scores)
        {
            // The array is stored as passed, not copied.
            this.scores = scores;
        }
        
        
        public JudgeScores this[int index] => scores[index];
        
        public int PlayerTotal => scores.Sum(score => score.PlayerScore);
        public int OpponentTotal => scores.Sum(score => score.OpponentScore);

        public IEnumerator<JudgeScores> GetEnumerator()
        {
            return ((IEnumerable<JudgeScores>)scores).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return scores.GetEnumerator();
        }
    }
    
    public class FightJudges
    {
        private List<RoundScores> matchScores;
        
        public FightJudges() 
        {
            // 10 is only the starting capacity; more rounds can still be added.
            matchScores = new List<RoundScores>(10);
        }

        public int RoundsCount => matchScores.Count;
        public RoundScores this[int index] => matchScores[index];
        public IEnumerable<RoundScores> GetMatchScores => matchScores;
        public int PlayerTotal => matchScores.Sum(score => score.PlayerTotal);
        public int OpponentTotal => matchScores.Sum(score => score.OpponentTotal);

        public FightResult GetFightResultFromScores
        {
            get
            {
                // Equal totals give a Draw.
                if (PlayerTotal > OpponentTotal) return FightResult.Winner;
                if (PlayerTotal < OpponentTotal) return FightResult.Loser;
                return FightResult.Draw;
            }
        }

        /// <summary>
        /// Each judge uses wider thresholds than the one before, so a close round can split the
        /// cards. With a diff of 0.10, the first two judges score 9–10 (above 0.05 and 0.09) and
        /// the third scores 10–10 (not above 0.13). The round is appended to the match before it is
        /// returned.
        /// </summary>
        public RoundScores EvaluateRound(FightBoxerController playerBoxer, FightBoxerController opponentBoxer)
        {
            RoundScores roundScore = new RoundScores
            (
                EvaluateRound(playerBoxer, opponentBoxer,0.05f, 0.15f),
                EvaluateRound(playerBoxer, opponentBoxer,0.09f, 0.2f),
                EvaluateRound(playerBoxer, opponentBoxer,0.13f, 0.25f)
            );
            matchScores.Add(roundScore);
            return roundScore;
        }
        
        public JudgeScores EvaluateRound(FightBoxerController playerBoxer, FightBoxerController opponentBoxer, float lowerBound = 0.1f, float upperBound = 0.3f)
        {
            float playerHPLost = playerBoxer.HPLostDuringRound / playerBoxer.MaxHP;
            float opponentHPLost = opponentBoxer.HPLostDuringRound / opponentBoxer.MaxHP;
            // A positive diff means the player lost the larger share of HP, so the player gets the
            // lower score. With the defaults, a lost fraction of 0.40 for the player against 0.05
            // for the opponent gives 0.35, which is above 0.3, so the card is 8–10.
            float diff = (playerHPLost) - (opponentHPLost);
            
            // The bounds are exclusive: a diff exactly equal to a bound falls through to the next,
            // milder case.
            if (diff > upperBound) return (8, 10);
            if (diff > lowerBound) return (9, 10);
            if (diff < -upperBound) return (10, 8);
            if (diff < -lowerBound) return (10, 9);
            return (10, 10);
        }
    }
}
