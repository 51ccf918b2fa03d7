namespace wcbm
{
    /// <summary>
    /// The first names and surnames generated boxers are given, read from a JSON text asset
    /// ({"FirstNames": [...], "Surnames": [...]}).
    /// </summary>
    public class BoxersNames
    {
        public string[] FirstNames { get; set; }
        public string[] Surnames { get; set; }
    }
}
