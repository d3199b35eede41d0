// Stand-in for SQL Server Compact (System.Data.SqlServerCe) backed by SQLite through Mono.Data.Sqlite.
// The connection, its transactions and the connection string translation.
using System.IO;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeConnection : IDisposable
    {
        readonly string file;
        internal SqliteConnection Inner;

        public SqlCeConnection(string connectionString)
        {
            file = ConnectionStrings.DataSource(connectionString);
        }

        public ConnectionState State
        {
            get { return Inner == null ? ConnectionState.Closed : Inner.State; }
        }

        // SQL Server Compact does not create a missing file on open, and checks the format at once.
        public void Open()
        {
            if (Inner != null)
                return;
            if (!File.Exists(file))
                throw new SqlCeException("The database file cannot be found. Check the path to the database. [ Data Source = " + file + " ]");
            Inner = ConnectionStrings.OpenSqlite(file);
        }

        public void Close()
        {
            if (Inner != null)
            {
                Inner.Dispose();
                Inner = null;
            }
        }

        public void Dispose()
        {
            Close();
        }

        public SqlCeCommand CreateCommand()
        {
            return new SqlCeCommand { Connection = this };
        }

        // Nested calls are allowed; Mono.Data.Sqlite commits when the outermost one commits.
        public SqlCeTransaction BeginTransaction()
        {
            if (Inner == null)
                throw new InvalidOperationException("The connection is not open.");
            try
            {
                return new SqlCeTransaction(Inner.BeginTransaction());
            }
            catch (SqliteException e)
            {
                throw SqlCeErrors.Wrap(e);
            }
        }
    }

    public sealed class SqlCeTransaction : IDisposable
    {
        readonly SqliteTransaction inner;

        internal SqlCeTransaction(SqliteTransaction inner)
        {
            this.inner = inner;
        }

        public void Commit()
        {
            try { inner.Commit(); }
            catch (SqliteException e) { throw SqlCeErrors.Wrap(e); }
        }

        public void Rollback()
        {
            try { inner.Rollback(); }
            catch (SqliteException e) { throw SqlCeErrors.Wrap(e); }
        }

        // Disposing an uncommitted transaction rolls it back.
        public void Dispose()
        {
            inner.Dispose();
        }
    }

    internal static class ConnectionStrings
    {
        // Reads the file from "Data Source=" or "Datasource =", with or without quotes.
        // "Max Database Size" and "Password" are ignored: SQLite has no size cap and no encryption here.
        internal static string DataSource(string connectionString)
        {
            foreach (string part in (connectionString ?? "").Split(';'))
            {
                int eq = part.IndexOf('=');
                if (eq < 0)
                    continue;
                string key = part.Substring(0, eq).Replace(" ", "").ToLowerInvariant();
                if (key == "datasource")
                    return part.Substring(eq + 1).Trim().Trim('\'', '"');
            }
            throw new ArgumentException("The connection string has no Data Source: " + connectionString);
        }

        // Opens (and creates if missing) the SQLite file and checks that it is a database. A lock held
        // by another connection is waited for 2 s, SQL Server Compact's default lock timeout.
        internal static SqliteConnection OpenSqlite(string file)
        {
            var c = new SqliteConnection("Data Source=" + file + ";Version=3;Default Timeout=2");
            try
            {
                c.Open();
                using (var cmd = new SqliteCommand("SELECT COUNT(*) FROM sqlite_master", c))
                    cmd.ExecuteScalar();
                return c;
            }
            catch (SqliteException e)
            {
                c.Dispose();
                throw SqlCeErrors.Wrap(e);
            }
        }
    }
}
