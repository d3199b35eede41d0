// Stand-in for SQL Server Compact (System.Data.SqlServerCe) backed by SQLite through Mono.Data.Sqlite.
// Parameters and the parameter collection; values are converted for SQLite only when bound.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeParameter
    {
        readonly SqlDbType? declaredType;

        public SqlCeParameter(string name, object value)
        {
            Name = name;
            Value = value;
        }

        internal SqlCeParameter(string name, SqlDbType type)
        {
            Name = name;
            declaredType = type;
        }

        internal string Name { get; }

        public object Value { get; set; }

        // Taken from the value, as SQL Server Compact infers it; callers compare it with DbType.DateTime.
        public DbType DbType
        {
            get
            {
                // A decimal, Guid or byte array, or a null declared as another SqlDbType, gives
                // DbType.Object in this stub, unlike SQL Server Compact, which maps each to its
                // own DbType.
                if (Value is DateTime || (Value == null && declaredType == SqlDbType.DateTime))
                    return DbType.DateTime;
                if (Value is string || (Value == null && declaredType == SqlDbType.NVarChar))
                    return DbType.String;
                if (Value is int || Value is Enum)
                    return DbType.Int32;
                if (Value is long || (Value == null && declaredType == SqlDbType.BigInt))
                    return DbType.Int64;
                if (Value is bool)
                    return DbType.Boolean;
                if (Value is float)
                    return DbType.Single;
                if (Value is double)
                    return DbType.Double;
                if (Value is byte)
                    return DbType.Byte;
                return DbType.Object;
            }
        }

        // The value as SQLite stores it: enums as their number, DateTime as sortable text
        // (millisecond precision, like SQL Server Compact's datetime), booleans as 0/1.
        internal object SqliteValue()
        {
            object v = Value;
            if (v == null || v is DBNull)
                return DBNull.Value;
            if (v is Enum)
                return Convert.ToInt64(v, CultureInfo.InvariantCulture);
            if (v is DateTime d)
                return FormatDate(d);
            if (v is bool b)
                return b ? 1 : 0;
            // A decimal is bound as a double here, keeping about 15 significant digits, unlike SQL
            // Server Compact's exact numeric.
            if (v is decimal m)
                return (double)m;
            return v;
        }

        internal static string FormatDate(DateTime d)
        {
            return d.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
        }
    }

    public sealed class SqlCeParameterCollection : IEnumerable<SqlCeParameter>
    {
        readonly List<SqlCeParameter> list = new List<SqlCeParameter>();

        public SqlCeParameter this[int index]
        {
            get { return list[index]; }
        }

        internal int Count
        {
            get { return list.Count; }
        }

        public SqlCeParameter Add(SqlCeParameter parameter)
        {
            list.Add(parameter);
            return parameter;
        }

        public SqlCeParameter Add(string name, object value)
        {
            return Add(new SqlCeParameter(name, value));
        }

        public SqlCeParameter Add(string name, SqlDbType type)
        {
            return Add(new SqlCeParameter(name, type));
        }

        /// <summary>
        /// The size is ignored in this stub, whereas SQL Server Compact sets the parameter's Size
        /// from it.
        /// </summary>
        public SqlCeParameter Add(string name, SqlDbType type, int size)
        {
            return Add(new SqlCeParameter(name, type));
        }

        public SqlCeParameter AddWithValue(string name, object value)
        {
            return Add(name, value);
        }

        public void Clear()
        {
            list.Clear();
        }

        // Finds a parameter by name; "@x", ":x" and "x" all match @x, ignoring case.
        internal SqlCeParameter Find(string name)
        {
            foreach (SqlCeParameter p in list)
                if (string.Equals((p.Name ?? "").TrimStart('@', ':', '$'), name, StringComparison.OrdinalIgnoreCase))
                    return p;
            return null;
        }

        public IEnumerator<SqlCeParameter> GetEnumerator()
        {
            return list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return list.GetEnumerator();
        }
    }
}
