/*
 * Holds two string lists, first names and surnames.
 */
namespace wcbm
{
    public class BoxersNames
    {
        public string[] FirstNames { get; set; }
        public string[] Surnames { get; set; }
    }
}
