// Stand-in for SQL Server Compact (System.Data.SqlServerCe) backed by SQLite through Mono.Data.Sqlite.
// Rewrites the SQL Server Compact forms the callers use into SQLite's.
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    internal static class SqlDialect
    {
        const RegexOptions I = RegexOptions.IgnoreCase;

        const string InfoTables =
            "(SELECT name COLLATE NOCASE AS TABLE_NAME, 'TABLE' AS TABLE_TYPE FROM sqlite_master WHERE type = 'table')";

        const string InfoColumns =
            "(SELECT m.name COLLATE NOCASE AS TABLE_NAME, c.name COLLATE NOCASE AS COLUMN_NAME, c.type AS DATA_TYPE, " +
            "c.cid + 1 AS ORDINAL_POSITION FROM sqlite_master AS m, pragma_table_info(m.name) AS c WHERE m.type = 'table')";

        // Returns the SQLite text, or null for a statement that SQLite has no use for (ALTER COLUMN).
        // identity is set when the text reads @@IDENTITY / SCOPE_IDENTITY().
        internal static string Translate(string sql, SqliteConnection conn, out bool identity)
        {
            identity = false;
            string s = sql;

            // ALTER TABLE t ALTER COLUMN c ...: SQLite columns have no enforced type; nothing to do.
            if (Regex.IsMatch(s, @"^\s*ALTER\s+TABLE\s+\S+\s+ALTER\s+COLUMN\b", I))
                return null;

            if (Regex.IsMatch(s, @"@@IDENTITY\b|\bSCOPE_IDENTITY\s*\(\s*\)", I))
            {
                identity = true;
                s = Regex.Replace(s, @"@@IDENTITY\b|\bSCOPE_IDENTITY\s*\(\s*\)", "last_insert_rowid()", I);
            }

            // N'text' literals, dbo. schema prefix, cast('date' as datetime).
            s = Regex.Replace(s, @"(?<![\w'])N'", "'");
            s = Regex.Replace(s, @"\bdbo\.", "", I);
            s = Regex.Replace(s, @"\bcast\s*\(\s*'([^']*)'\s+as\s+datetime\s*\)", m => "'" + NormalizeDate(m.Groups[1].Value) + "'", I);

            s = Regex.Replace(s, @"^\s*TRUNCATE\s+TABLE\s+", "DELETE FROM ", I);
            s = Regex.Replace(s, @"^\s*RENAME\s+TABLE\s+(\S+)\s+TO\s+", "ALTER TABLE $1 RENAME TO ", I);
            s = Regex.Replace(s, @"^\s*DROP\s+INDEX\s+(\S+)\s+FROM\s+\S+", "DROP INDEX $1", I);
            s = Regex.Replace(s, @"^\s*DROP\s+VIEW\s+(?!IF\s)", "DROP VIEW IF EXISTS ", I);

            // SQLite cannot add a primary key to a table; a unique index gives the same constraint.
            s = Regex.Replace(s, @"^\s*ALTER\s+TABLE\s+(\S+)\s+ADD\s+PRIMARY\s+KEY\s*(\([^)]*\))",
                m => "CREATE UNIQUE INDEX IF NOT EXISTS [PK_" + m.Groups[1].Value.Trim('[', ']') + "] ON " + m.Groups[1].Value + " " + m.Groups[2].Value, I);

            s = Regex.Replace(s, @"^\s*INSERT\s+(?!INTO\s|OR\s)", "INSERT INTO ", I);
            s = InsertSkippingIdentity(s, conn);

            s = Regex.Replace(s, @"\bFROM\s+sys\.indexes\s+WHERE\s+object_id\s*=\s*OBJECT_ID\s*\(\s*'([^']*)'\s*\)",
                "FROM sqlite_master WHERE type = 'index' AND tbl_name = '$1' COLLATE NOCASE", I);
            s = Regex.Replace(s, @"\bINFORMATION_SCHEMA\.TABLES\b", InfoTables, I);
            s = Regex.Replace(s, @"\bINFORMATION_SCHEMA\.COLUMNS\b", InfoColumns, I);

            if (Regex.IsMatch(s, @"^\s*CREATE\s+TABLE\b", I))
                s = IdentityColumn(s);

            // SELECT [DISTINCT] TOP n ... -> SELECT [DISTINCT] ... LIMIT n
            Match top = Regex.Match(s, @"^(\s*SELECT\s+(?:DISTINCT\s+)?)TOP\s*\(?\s*(\d+)\s*\)?\s+", I);
            if (top.Success)
                s = top.Groups[1].Value + s.Substring(top.Length).TrimEnd(' ', '\t', '\r', '\n', ';') + " LIMIT " + top.Groups[2].Value;

            return s;
        }

        // "c INT IDENTITY(1,1) [NOT NULL] [PRIMARY KEY]" -> "c INTEGER PRIMARY KEY AUTOINCREMENT", and a
        // separate PRIMARY KEY (c) constraint on the same column is dropped. The seed is not kept (starts at 1).
        static string IdentityColumn(string s)
        {
            Match m = Regex.Match(s,
                @"(\[[^\]]+\]|\w+)\s+(?:int|integer|bigint)\s+(?:NOT\s+NULL\s+)?IDENTITY\s*(?:\(\s*\d+\s*,\s*\d+\s*\))?(?:\s+NOT\s+NULL)?(?:\s+(?:CONSTRAINT\s+\S+\s+)?PRIMARY\s+KEY)?", I);
            if (!m.Success)
                return s;
            string column = m.Groups[1].Value;
            s = s.Substring(0, m.Index) + column + " INTEGER PRIMARY KEY AUTOINCREMENT" + s.Substring(m.Index + m.Length);
            string name = Regex.Escape(column.Trim('[', ']'));
            return Regex.Replace(s, @",\s*(?:CONSTRAINT\s+\S+\s+)?PRIMARY\s+KEY\s*(?:CLUSTERED\s*|NONCLUSTERED\s*)?\(\s*\[?" + name + @"\]?\s*\)", "", I);
        }

        // "INSERT INTO t VALUES (...)" leaves out the identity column on SQL Server Compact, so the
        // values are given an explicit list of the other columns.
        static string InsertSkippingIdentity(string s, SqliteConnection conn)
        {
            Match m = Regex.Match(s, @"^\s*INSERT\s+INTO\s+(\[[^\]]+\]|\w+)\s+VALUES\b", I);
            if (!m.Success)
                return s;
            string table = m.Groups[1].Value.Trim('[', ']');
            var columns = new List<string>();
            bool skipped = false;
            using (var cmd = new SqliteCommand("SELECT sql FROM sqlite_master WHERE type = 'table' AND name = @t COLLATE NOCASE", conn))
            {
                cmd.Parameters.Add(new SqliteParameter("@t", table));
                string create = cmd.ExecuteScalar() as string;
                if (create == null || create.IndexOf("AUTOINCREMENT", StringComparison.OrdinalIgnoreCase) < 0)
                    return s;
            }
            using (var cmd = new SqliteCommand("SELECT name, type, pk FROM pragma_table_info(@t) ORDER BY cid", conn))
            {
                cmd.Parameters.Add(new SqliteParameter("@t", table));
                using (SqliteDataReader r = cmd.ExecuteReader())
                    while (r.Read())
                    {
                        if (!skipped && Convert.ToInt64(r.GetValue(2)) == 1 && string.Equals(r.GetValue(1) as string, "INTEGER", StringComparison.OrdinalIgnoreCase))
                            skipped = true;
                        else
                            columns.Add("[" + r.GetValue(0) + "]");
                    }
            }
            if (!skipped)
                return s;
            return s.Substring(0, m.Index) + "INSERT INTO [" + table + "] (" + string.Join(", ", columns) + ") VALUES" + s.Substring(m.Index + m.Length);
        }

        // A date literal in the same text form as bound DateTime values, so the two compare.
        static string NormalizeDate(string text)
        {
            DateTime d;
            if (DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out d))
                return SqlCeParameter.FormatDate(d);
            return text;
        }
    }
}
