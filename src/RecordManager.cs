/*
 * Keeps a static array of office records and a lookup by name over them. GenerateNewRecords
 * replaces the array with fourteen new Record instances, each of which may seed GameData with a
 * generated rival. GetRecord builds a dictionary keyed by ID on its first successful call and
 * caches it.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace wcbm
{
    public static class RecordManager
    {
        /// <summary>
        /// Starts as fourteen null slots, so before GenerateNewRecords runs, GetRecords yields
        /// nulls and GetRecord's dictionary build fails, which returns null.
        /// </summary>
        static Record[] records = new Record[14];

        static Dictionary<string, Record> dictionary = null;

        public static Record GetRecord(string name)
        {
            try
            {
                Dictionary<string, Record> dictionary = RecordManager.dictionary ??= records.ToDictionary(a => a.ID,
                    a =>
                    {
                        return a;
                    });

                // An unknown name throws KeyNotFoundException, which the catch below turns into a
                // null result.
                return dictionary[name];
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static IEnumerable<Record> GetRecords()
        {
            return records;
        }

        public static void GenerateNewRecords()
        {
            // The third argument is the starting record value, and true marks records where a
            // lower value wins; for example, Quick win starts at 50 seconds.
            records = new Record[]
            {
                new Record("Damage in match", "Most Damage Dealt in a Match", 312),
                new Record("Damage in a strike", "Highest Damage in a Strike", 48),
                new Record("Quick win", "Quickest Win (Seconds)", 50, true),
                new Record("Quick loss", "Quickest Loss (Seconds)", 50, true),
                new Record("Close win", "Closest Win", 4, true),
                new Record("Wins in row", "Most Wins in a Row", 6),
                new Record("Losses in row", "Most Losses in a Row", 4),
                new Record("KOs in row", "Most KOs in a Row", 5),
                new Record("High accuracy", "Highest Accuracy", 26),
                new Record("Low accuracy", "Lowest Accuracy", 6, true),
                new Record("Blocks in match", "Most Blocks in a Match", 4),
                new Record("Critics in match", "Most Critical Hits in a Match", 4),
                new Record("Punches thrown", "Most Punches Thrown in a Match", 167),
                new Record("Punches landed", "Most Punches Landed in a Match", 61)
            };
        }
    }
}
