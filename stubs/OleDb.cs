// Stand-in for System.Data.OleDb with the Access engine (Jet OLE DB), which runs on Windows only.
// Off Windows the library is built with this file instead: it has only the members DbSQL calls and
// hands the SQL to SQLite (Microsoft.Data.Sqlite), in the file that the connection string's
// Data Source names. It does what Access does and SQLite does not for this project's SQL: `?`
// parameters bind by position, a #date# literal becomes the date as text 'yyyy-MM-dd HH:mm:ss'
// (the form in which DateTime parameters are stored), and COUNTER becomes SQLite's autonumber.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace System.Data.OleDb
{
    public class OleDbConnection : IDisposable
    {
        internal readonly SqliteConnection Sqlite;

        public OleDbConnection(string connectionString)
        {
            DbConnectionStringBuilder access = new DbConnectionStringBuilder { ConnectionString = connectionString };
            Sqlite = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = (string)access["Data Source"], Pooling = false }.ToString());
        }

        public void Open() => Sqlite.Open();

        public void Dispose() => Sqlite.Dispose();
    }

    public class OleDbParameter
    {
        public object Value;

        public OleDbParameter(string name, object value)
        {
            Value = value;
        }
    }

    public class OleDbCommand : IDisposable
    {
        // #date# literals and DateTime parameters both become this text, so that they compare alike.
        private const string DateText = "yyyy-MM-dd HH:mm:ss";
        private static readonly Regex AccessOnly = new Regex(@"'(?:[^']|'')*'|#([^#']*)#|\?|\bCOUNTER\b", RegexOptions.IgnoreCase);
        private readonly string sql;
        private readonly OleDbConnection connection;
        public readonly List<OleDbParameter> Parameters = new List<OleDbParameter>();

        public OleDbCommand(string sql, OleDbConnection connection)
        {
            this.sql = sql;
            this.connection = connection;
        }

        public int ExecuteNonQuery()
        {
            using (SqliteCommand command = ToSqlite())
            {
                return command.ExecuteNonQuery();
            }
        }

        internal SqliteCommand ToSqlite()
        {
            SqliteCommand command = connection.Sqlite.CreateCommand();
            int position = 0;
            command.CommandText = AccessOnly.Replace(sql, m =>
            {
                if (m.Groups[1].Success)
                {
                    return "'" + DateTime.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture).ToString(DateText, CultureInfo.InvariantCulture) + "'";
                }
                if (m.Value == "?")
                {
                    object value = Parameters[position].Value;
                    command.Parameters.AddWithValue("@p" + position, value is DateTime d ? d.ToString(DateText, CultureInfo.InvariantCulture) : value);
                    return "@p" + position++;
                }
                return m.Value.StartsWith("'") ? m.Value : "INTEGER";
            });
            return command;
        }

        public void Dispose()
        {
        }
    }

    public class OleDbDataAdapter
    {
        private readonly OleDbCommand command;

        public OleDbDataAdapter(string sql, OleDbConnection connection)
        {
            command = new OleDbCommand(sql, connection);
        }

        public int Fill(DataSet dataSet)
        {
            DataTable table = new DataTable("Table");
            using (SqliteCommand sqlite = command.ToSqlite())
            using (SqliteDataReader reader = sqlite.ExecuteReader())
            {
                table.Load(reader);
            }
            dataSet.Tables.Add(table);
            return table.Rows.Count;
        }
    }
}
