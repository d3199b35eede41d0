// Stand-in for SQL Server Compact (System.Data.SqlServerCe) backed by SQLite through Mono.Data.Sqlite.
// The command: translates the text to SQLite, binds parameters, and returns values typed as SQL Server Compact would.
using System.Text;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public enum ResultSetOptions
    {
        None = 0
    }

    public sealed class SqlCeCommand : IDisposable
    {
        public SqlCeCommand() { }

        public SqlCeCommand(string commandText)
        {
            CommandText = commandText;
        }

        public string CommandText { get; set; }

        public SqlCeConnection Connection { get; set; }

        // Kept for callers; on SQLite every command of a connection is inside its open transaction anyway.
        public SqlCeTransaction Transaction { get; set; }

        public SqlCeParameterCollection Parameters { get; } = new SqlCeParameterCollection();

        // Nothing to do: the text is prepared when it runs.
        public void Prepare() { }

        public void Dispose() { }

        // Returns the number of rows changed (0 for DDL, where SQL Server Compact gives -1).
        public int ExecuteNonQuery()
        {
            bool identity;
            SqliteCommand cmd = Build(out identity);
            if (cmd == null)
                return -1;
            using (cmd)
            {
                try
                {
                    return cmd.ExecuteNonQuery();
                }
                catch (SqliteException e)
                {
                    throw SqlCeErrors.Wrap(e);
                }
            }
        }

        // First column of the first row, or null when there is no row. @@IDENTITY gives a decimal, and
        // integers that SQL Server Compact would type as int (COUNT(*), int columns) come back as int.
        public object ExecuteScalar()
        {
            bool identity;
            SqliteCommand cmd = Build(out identity);
            if (cmd == null)
                return null;
            using (cmd)
            {
                try
                {
                    using (SqliteDataReader r = cmd.ExecuteReader())
                    {
                        if (r.FieldCount == 0 || !r.Read())
                            return null;
                        object v = r.GetValue(0);
                        if (v is long n)
                        {
                            if (identity)
                                return (decimal)n;
                            string type = r.GetDataTypeName(0) ?? "";
                            if (type.IndexOf("BIGINT", StringComparison.OrdinalIgnoreCase) < 0 && n >= int.MinValue && n <= int.MaxValue)
                                return (int)n;
                        }
                        return v;
                    }
                }
                catch (SqliteException e)
                {
                    throw SqlCeErrors.Wrap(e);
                }
            }
        }

        public SqlCeResultSet ExecuteResultSet(ResultSetOptions options)
        {
            bool identity;
            SqliteCommand cmd = Build(out identity);
            if (cmd == null)
                throw new SqlCeException("The statement returns no rows.");
            try
            {
                return new SqlCeResultSet(cmd, cmd.ExecuteReader());
            }
            catch (SqliteException e)
            {
                cmd.Dispose();
                throw SqlCeErrors.Wrap(e);
            }
        }

        // Translates the text and binds the parameters. Null when the statement has no SQLite equivalent
        // and is skipped. Parameters are renamed @p0, @p1...: "?" takes the collection's parameters in
        // order, "@name" the parameter of that name.
        SqliteCommand Build(out bool identity)
        {
            if (Connection == null || Connection.Inner == null)
                throw new InvalidOperationException("The command has no open connection.");
            SqliteConnection conn = Connection.Inner;
            string sql;
            try
            {
                sql = SqlDialect.Translate(CommandText ?? "", conn, out identity);
            }
            catch (SqliteException e)
            {
                throw SqlCeErrors.Wrap(e);
            }
            if (sql == null)
                return null;

            var cmd = new SqliteCommand(conn);
            var text = new StringBuilder();
            var names = new System.Collections.Generic.List<string>();
            int positional = 0;
            for (int i = 0; i < sql.Length; i++)
            {
                char c = sql[i];
                if (c == '\'' || c == '"' || c == '[')
                {
                    int end = sql.IndexOf(c == '[' ? ']' : c, i + 1);
                    if (end < 0)
                        end = sql.Length - 1;
                    text.Append(sql, i, end - i + 1);
                    i = end;
                }
                else if (c == '?')
                {
                    if (positional >= Parameters.Count)
                        throw new SqlCeException("A parameter is missing. [ Parameter ordinal = " + (positional + 1) + " ]");
                    text.Append(Bind(cmd, "?" + positional, Parameters[positional], names));
                    positional++;
                }
                else if (c == '@' && i + 1 < sql.Length && (char.IsLetterOrDigit(sql[i + 1]) || sql[i + 1] == '_'))
                {
                    int start = ++i;
                    while (i < sql.Length && (char.IsLetterOrDigit(sql[i]) || sql[i] == '_'))
                        i++;
                    string name = sql.Substring(start, i - start);
                    i--;
                    SqlCeParameter p = Parameters.Find(name);
                    if (p == null)
                        throw new SqlCeException("A parameter is missing. [ Parameter name = @" + name + " ]");
                    text.Append(Bind(cmd, name.ToLowerInvariant(), p, names));
                }
                else
                {
                    text.Append(c);
                }
            }
            cmd.CommandText = text.ToString();
            return cmd;
        }

        static string Bind(SqliteCommand cmd, string key, SqlCeParameter p, System.Collections.Generic.List<string> names)
        {
            int index = names.IndexOf(key);
            if (index < 0)
            {
                index = names.Count;
                names.Add(key);
                cmd.Parameters.Add(new SqliteParameter("@p" + index, p.SqliteValue()));
            }
            return "@p" + index;
        }
    }
}
