/*
 * Describes a tournament that recurs every interval days from a first date built out of three
 * serialized ints. It can list and test dates, decide whether a boxer may enter, build display
 * strings for a FightInfo and pick the opponent tier by difficulty. Each date method rebuilds
 * firstOccurrence from the serialized fields before using it. Until one of them has run,
 * FirstOccurrence holds no date built from those fields.
 */
using System.Collections.Generic;
using NoxLibrary;
using UnityEngine;

namespace wcbm
{
    [CreateAssetMenu(fileName = "Tournament", menuName = "ScriptableObjects/Tournament")]
    public class TournamentSO : ScriptableObject
    {
        [SerializeField] protected string tournamentName;
        [SerializeField] protected string tournamentDescription;
        [SerializeField] protected FightType fightType;
        [SerializeField] protected TournamentType tournamentType;
        [SerializeField] protected Difficulty difficulty;
        
        /// <summary>
        /// Not serialized. It is filled in by GetAllOccurrences, GetAllOccurrencesBetween and
        /// OccursOnDate.
        /// </summary>
        protected LocalDate firstOccurrence;
        
        [SerializeField] protected int firstOccurenceDay;
        [SerializeField] protected int firstOccurenceMonth;
        [SerializeField] protected int firstOccurenceYear;
        
        /// <summary>
        /// Number of days between occurrences. Both the modulo in OccursOnDate and the division in
        /// GetAllOccurrencesBetween need it to be nonzero.
        /// </summary>
        [SerializeField] [Range(0, 360)]protected int interval;
        /// <summary>
        /// Checked by Qualifies. Null, empty or a single space lets anyone in, "None" admits only
        /// boxers with no tournament win, and any other value names a tournament the boxer must
        /// have won.
        /// </summary>
        [SerializeField] protected string qualifyingTournament;
        
        public string TournamentName => tournamentName;
        public string TournamentDescription => tournamentDescription;
        public FightType FightType => fightType;
        public Difficulty Difficulty => difficulty;
        public LocalDate FirstOccurrence => firstOccurrence;
        public int Interval => interval;
        public string QualifyingTournament => qualifyingTournament;

        /// <summary>
        /// This iterator never ends, so callers must bound it, for example with Take or TakeWhile.
        /// It yields the first date plus 0, interval, 2*interval and so on.
        /// </summary>
        public IEnumerable<LocalDate> GetAllOccurrences()
        {
            firstOccurrence = new LocalDate(firstOccurenceDay, firstOccurenceMonth, firstOccurenceYear);

            for (var i = 0;; i += interval)
            {
                yield return firstOccurrence + i;
            }
        }
        
        public IEnumerable<LocalDate> GetAllOccurrencesBetween(LocalDate start, LocalDate end)
        {
            firstOccurrence = new LocalDate(firstOccurenceDay, firstOccurenceMonth, firstOccurenceYear);
            
            // i is your starting day.
            // find difference between start and first occurrence
            // divide the difference by interval
            // multiply the start day by interval to place it on the nearest occurrence date
            for (var i = ((start.GetElapsedDays - firstOccurrence.GetElapsedDays) / interval) * interval + firstOccurrence.GetElapsedDays;; i += interval)
            {
                var date = new LocalDate {elapsedDays = i};
                
                // The end date is inclusive. In the example with end 140, the loop yields 121, 128
                // and 135, then stops at 142.
                if (date > end) break;
                // Skips the first candidate when it falls before start, as 114 does in the
                // example.
                if (date < start) continue;

                yield return date;
            }
        }

        public bool OccursOnDate(LocalDate localDate)
        {
            firstOccurrence = new LocalDate(firstOccurenceDay, firstOccurenceMonth, firstOccurenceYear);
            // True when the day gap is a whole number of intervals. With first occurrence at 100
            // and interval 7, day 114 gives 14 % 7 = 0. Because C# % keeps the sign, a date before
            // the first occurrence on the same cycle, such as day 86, also returns true.
            return (localDate.GetElapsedDays - firstOccurrence.GetElapsedDays) % interval == 0;
        }
        
        public virtual bool Qualifies(Boxer boxer)
        {
            switch (qualifyingTournament)
            {
                case null:
                case "":
                case " ":
                    return true;
                case "None":
                    return !boxer.HasWonAnyTournament();
                default:
                    return boxer.HasWonTournament(qualifyingTournament);
            }
        }

        public virtual FightInfo GetFightInfo()
        {
            var tier = "";
            var type = "";

            // Tournament types not listed keep the empty string.
            type = tournamentType switch
            {
                TournamentType.Sponsored => "Sponsored",
                TournamentType.BLOJ => "Boxing League of Juniors",
                TournamentType.GBCS => "Global Boxing Confederation Series",
                TournamentType.OneOffs => "One-offs",
                TournamentType.Seasonal => "Seasonal",
                _ => type
            };

            // Difficulties not listed keep the empty string.
            tier = difficulty switch
            {
                Difficulty.Easy => "Amateur~Bronze",
                Difficulty.Medium => "Novice~Silver",
                Difficulty.Hard => "Bronze~Gold",
                Difficulty.VeryHard => "Silver~World Class",
                _ => tier
            };

            return new FightInfo()
            {
                fightName = TournamentName,
                fightDescription = TournamentDescription,
                fightType = type,
                fightTier = tier
            };
        }

        public virtual BoxerTier EnemyTier(Boxer boxer)
        {
            // Passes the boxer's current rank with a floor value to Mathn.AtLeast: 1 for Easy, 2
            // for Medium, 3 for Hard and 4 for VeryHard. The result is cast back to BoxerTier. Any
            // other difficulty throws.
            return difficulty switch
            {
                Difficulty.Easy => (BoxerTier)Mathn.AtLeast((int)boxer.GetBoxerRank(), 1),
                Difficulty.Medium => (BoxerTier)Mathn.AtLeast((int)boxer.GetBoxerRank(), 2),
                Difficulty.Hard => (BoxerTier)Mathn.AtLeast((int)boxer.GetBoxerRank(), 3),
                Difficulty.VeryHard => (BoxerTier)Mathn.AtLeast((int)boxer.GetBoxerRank(), 4),
                _ => throw new System.ArgumentOutOfRangeException($"TournamentSO.Difficulty out of range: {difficulty}")
            };
        }
        
        protected enum TournamentType
        {
            Sponsored, BLOJ, GBCS, OneOffs, Seasonal
        }
    }
}
