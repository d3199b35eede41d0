// Stand-in for SQL Server Compact (System.Data.SqlServerCe) backed by SQLite through Mono.Data.Sqlite.
// File-level operations: create, compact, repair and upgrade.
using System.IO;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public enum RepairOption
    {
        RecoverCorruptedRows = 1
    }

    public sealed class SqlCeEngine : IDisposable
    {
        readonly string file;

        public SqlCeEngine(string connectionString)
        {
            file = ConnectionStrings.DataSource(connectionString);
        }

        public void Dispose() { }

        // Writes an empty SQLite database; like SQL Server Compact it refuses an existing file.
        public void CreateDatabase()
        {
            if (File.Exists(file))
                throw new SqlCeException("The database file already exists. [ File name = " + file + " ]");
            Run(ConnectionStrings.OpenSqlite(file), "PRAGMA user_version = 0", null);
        }

        // Compacts into the file named by destConnectionString, or in place when it is null or empty.
        public void Compact(string destConnectionString)
        {
            string dest = string.IsNullOrEmpty(destConnectionString) ? null : ConnectionStrings.DataSource(destConnectionString);
            if (dest == null || Path.GetFullPath(dest) == Path.GetFullPath(file))
            {
                Run(Open(file), "VACUUM", null);
                return;
            }
            if (File.Exists(dest))
                throw new SqlCeException("The database file already exists. [ File name = " + dest + " ]");
            Run(Open(file), "VACUUM INTO @dest", dest);
        }

        // SQLite has no row recovery: the file is checked and, if damaged, rebuilt with VACUUM
        // (which fails, as a SqlCeException, when the damage is too great).
        public void Repair(string connectionString, RepairOption options)
        {
            string target = connectionString == null ? file : ConnectionStrings.DataSource(connectionString);
            using (SqliteConnection c = Open(target))
            using (var cmd = new SqliteCommand("PRAGMA integrity_check", c))
            {
                try
                {
                    if ((cmd.ExecuteScalar() as string) == "ok")
                        return;
                    cmd.CommandText = "REINDEX";
                    cmd.ExecuteNonQuery();
                    cmd.CommandText = "VACUUM";
                    cmd.ExecuteNonQuery();
                }
                catch (SqliteException e)
                {
                    throw SqlCeErrors.Wrap(e);
                }
            }
        }

        // There is no older SQLite format to convert from; this only checks that the file opens.
        public void Upgrade()
        {
            Open(file).Dispose();
        }

        static SqliteConnection Open(string path)
        {
            if (!File.Exists(path))
                throw new SqlCeException("The database file cannot be found. Check the path to the database. [ Data Source = " + path + " ]");
            return ConnectionStrings.OpenSqlite(path);
        }

        // Runs one statement on c, then closes c.
        static void Run(SqliteConnection c, string sql, string dest)
        {
            using (c)
            using (var cmd = new SqliteCommand(sql, c))
            {
                if (dest != null)
                    cmd.Parameters.Add(new SqliteParameter("@dest", dest));
                try
                {
                    cmd.ExecuteNonQuery();
                }
                catch (SqliteException e)
                {
                    throw SqlCeErrors.Wrap(e);
                }
            }
        }
    }
}
