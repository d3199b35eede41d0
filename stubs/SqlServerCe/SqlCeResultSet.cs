// Stand-in for SQL Server Compact (System.Data.SqlServerCe) backed by SQLite through Mono.Data.Sqlite.
// A forward-only result set over a SQLite reader, converting values to the type asked for.
using System.Globalization;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeResultSet : IDisposable
    {
        readonly SqliteCommand command;
        readonly SqliteDataReader reader;

        internal SqlCeResultSet(SqliteCommand command, SqliteDataReader reader)
        {
            this.command = command;
            this.reader = reader;
        }

        public bool Read()
        {
            try
            {
                return reader.Read();
            }
            catch (SqliteException e)
            {
                throw SqlCeErrors.Wrap(e);
            }
        }

        public void Close()
        {
            reader.Close();
        }

        public void Dispose()
        {
            reader.Dispose();
            command.Dispose();
        }

        public bool IsDBNull(int i)
        {
            return reader.IsDBNull(i);
        }

        public int GetInt32(int i)
        {
            return Convert.ToInt32(Value(i), CultureInfo.InvariantCulture);
        }

        public byte GetByte(int i)
        {
            return Convert.ToByte(Value(i), CultureInfo.InvariantCulture);
        }

        public bool GetBoolean(int i)
        {
            return Convert.ToBoolean(Value(i), CultureInfo.InvariantCulture);
        }

        public float GetFloat(int i)
        {
            return Convert.ToSingle(Value(i), CultureInfo.InvariantCulture);
        }

        public double GetDouble(int i)
        {
            return Convert.ToDouble(Value(i), CultureInfo.InvariantCulture);
        }

        public string GetString(int i)
        {
            return Convert.ToString(Value(i), CultureInfo.InvariantCulture);
        }

        // Dates are stored as "yyyy-MM-dd HH:mm:ss.fff" text; they come back with Kind Unspecified.
        public DateTime GetDateTime(int i)
        {
            object v = Value(i);
            if (v is DateTime d)
                return d;
            return DateTime.Parse(Convert.ToString(v, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture, DateTimeStyles.None);
        }

        // A NULL read as a value throws, as it does on SQL Server Compact (callers test IsDBNull first).
        object Value(int i)
        {
            object v = reader.GetValue(i);
            if (v is DBNull)
                throw new System.Data.SqlTypes.SqlNullValueException();
            return v;
        }
    }
}
