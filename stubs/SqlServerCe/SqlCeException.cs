// Stand-in for SQL Server Compact (System.Data.SqlServerCe) backed by SQLite through Mono.Data.Sqlite.
// Exceptions, and the mapping of SQLite errors to the SQL Server Compact message texts callers test.
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// This stub's exception carries only a message and an inner exception, unlike SQL Server
    /// Compact's, which also exposes an Errors collection and a native error number.
    /// </summary>
    public class SqlCeException : DbException
    {
        public SqlCeException(string message) : base(message) { }
        public SqlCeException(string message, Exception inner) : base(message, inner) { }
    }

    public class SqlCeLockTimeoutException : SqlCeException
    {
        public SqlCeLockTimeoutException(string message, Exception inner) : base(message, inner) { }
    }

    public class SqlCeInvalidDatabaseFormatException : SqlCeException
    {
        public SqlCeInvalidDatabaseFormatException(string message, Exception inner) : base(message, inner) { }
    }

    internal static class SqlCeErrors
    {
        // Turns a SQLite error into the SqlCeException type and text that SQL Server Compact gives.
        internal static SqlCeException Wrap(SqliteException e)
        {
            string detail = Detail(e);
            switch (e.ErrorCode)
            {
                case SQLiteErrorCode.Busy:
                case SQLiteErrorCode.Locked:
                    return new SqlCeLockTimeoutException(
                        "SQL Server Compact timed out waiting for a lock. The database file is locked. [ " + detail + " ]", e);
                case SQLiteErrorCode.NotADatabase:
                    return new SqlCeInvalidDatabaseFormatException(
                        "The database file is not a valid database file or is in an older format. [ " + detail + " ]", e);
                case SQLiteErrorCode.Corrupt:
                    return new SqlCeException("The database file may be corrupted. Run the repair utility to check the database file. [ " + detail + " ]", e);
            }
            string text = detail;
            if (detail.StartsWith("NOT NULL constraint failed: "))
                text = "Column '" + AfterDot(detail.Substring(28)) + "' cannot accept a NULL value. [ " + detail + " ]";
            else if (detail.StartsWith("UNIQUE constraint failed") || detail.StartsWith("PRIMARY KEY"))
                text = "A duplicate value cannot be inserted into a unique index. [ " + detail + " ]";
            else if (detail.EndsWith(" already exists"))
                text = "There is already an object named " + LastWord(detail.Substring(0, detail.Length - 15)) + " in the database. [ " + detail + " ]";
            else if (detail.StartsWith("no such table: "))
                text = "The specified table does not exist. [ " + detail.Substring(15) + " ]";
            else if (detail.StartsWith("no such column: "))
                text = "The column name is not valid. [ Column name = " + detail.Substring(16) + " ]";
            // Any other SQLite error keeps SQLite's own wording here, so its message differs from
            // the text SQL Server Compact would give.
            return new SqlCeException(text, e);
        }

        // Mono puts the error code's description on the first line and SQLite's own text after it.
        static string Detail(SqliteException e)
        {
            string m = e.Message.Replace("\r", "");
            int nl = m.LastIndexOf('\n');
            return (nl >= 0 ? m.Substring(nl + 1) : m).Trim();
        }

        static string AfterDot(string s)
        {
            return s.Substring(s.LastIndexOf('.') + 1);
        }

        static string LastWord(string s)
        {
            return s.Substring(s.LastIndexOf(' ') + 1);
        }
    }
}
