namespace BaseGui
{
    /// <summary>
    /// The product's string table is not in the repository, so each id gives a placeholder made
    /// from the id alone, for example dgf(116632) gives "dgf116632".
    /// </summary>
    public class StringLookup
    {
        public static string dgf(int id)
        {
            return "dgf" + id;
        }

        public static string GetString(int id)
        {
            return dgf(id);
        }
    }

    /// <summary>
    /// The same table under the name some files use.
    /// </summary>
    public class StringTable : StringLookup
    {
    }
}
