// Stand-in for SQL Server's OLE DB provider (System.Data.OleDb), which can't be had here: the
// members that the plug-in calls, handing the SQL to SQLite through Mono.Data.Sqlite. The
// connection string's database value names the SQLite file, relative to the application's base
// folder; the file must exist, as a server refuses an unknown database. Provider and server are
// not used.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public class OleDbConnection : IDisposable
    {
        internal SqliteConnection connection;

        static OleDbConnection()
        {
            SqliteFunction.RegisterFunction(typeof(CharIndexFunction));
        }

        public OleDbConnection(string connectionString)
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder.ConnectionString = connectionString;
            object database;
            builder.TryGetValue("database", out database);
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Convert.ToString(database));
            connection = new SqliteConnection(string.Format("Data Source={0};FailIfMissing=True", file));
        }

        public void Open()
        {
            connection.Open();
        }

        public void Dispose()
        {
            connection.Dispose();
        }
    }

    public class OleDbParameter
    {
        public OleDbParameter(string name, object value)
        {
            Value = value;
        }

        public object Value { get; set; }
    }

    public class OleDbCommand
    {
        private string commandText;
        private OleDbConnection connection;

        public OleDbCommand(string commandText, OleDbConnection connection)
        {
            this.commandText = commandText;
            this.connection = connection;
            Parameters = new List<OleDbParameter>();
        }

        /// <summary>
        /// Bound in order to the ? marks of the SQL, as OLE DB binds them.
        /// </summary>
        public List<OleDbParameter> Parameters { get; private set; }

        public OleDbDataReader ExecuteReader()
        {
            SqliteCommand command = new SqliteCommand(commandText, connection.connection);
            foreach (OleDbParameter parameter in Parameters)
            {
                SqliteParameter sqliteParameter = new SqliteParameter();
                sqliteParameter.Value = parameter.Value;
                command.Parameters.Add(sqliteParameter);
            }
            return new OleDbDataReader(command.ExecuteReader());
        }
    }

    public class OleDbDataReader : DbDataReader
    {
        private SqliteDataReader reader;

        internal OleDbDataReader(SqliteDataReader reader)
        {
            this.reader = reader;
        }

        public override object this[string name] { get { return reader.GetValue(GetOrdinal(name)); } }
        public override object this[int ordinal] { get { return reader.GetValue(ordinal); } }
        public override int Depth { get { return reader.Depth; } }
        public override int FieldCount { get { return reader.FieldCount; } }
        public override bool HasRows { get { return reader.HasRows; } }
        public override bool IsClosed { get { return reader.IsClosed; } }
        public override int RecordsAffected { get { return reader.RecordsAffected; } }
        public override void Close() { reader.Close(); }
        public override bool GetBoolean(int ordinal) { return reader.GetBoolean(ordinal); }
        public override byte GetByte(int ordinal) { return reader.GetByte(ordinal); }
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) { return reader.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length); }
        public override char GetChar(int ordinal) { return reader.GetChar(ordinal); }
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) { return reader.GetChars(ordinal, dataOffset, buffer, bufferOffset, length); }
        public override string GetDataTypeName(int ordinal) { return reader.GetDataTypeName(ordinal); }
        public override DateTime GetDateTime(int ordinal) { return reader.GetDateTime(ordinal); }
        public override decimal GetDecimal(int ordinal) { return reader.GetDecimal(ordinal); }
        public override double GetDouble(int ordinal) { return reader.GetDouble(ordinal); }
        public override IEnumerator GetEnumerator() { return reader.GetEnumerator(); }
        public override Type GetFieldType(int ordinal) { return reader.GetFieldType(ordinal); }
        public override float GetFloat(int ordinal) { return reader.GetFloat(ordinal); }
        public override Guid GetGuid(int ordinal) { return reader.GetGuid(ordinal); }
        public override short GetInt16(int ordinal) { return reader.GetInt16(ordinal); }
        public override int GetInt32(int ordinal) { return reader.GetInt32(ordinal); }
        public override long GetInt64(int ordinal) { return reader.GetInt64(ordinal); }
        public override string GetName(int ordinal) { return reader.GetName(ordinal); }
        public override int GetOrdinal(string name) { return reader.GetOrdinal(name); }
        public override DataTable GetSchemaTable() { return reader.GetSchemaTable(); }
        public override string GetString(int ordinal) { return reader.GetString(ordinal); }
        public override object GetValue(int ordinal) { return reader.GetValue(ordinal); }
        public override int GetValues(object[] values) { return reader.GetValues(values); }
        public override bool IsDBNull(int ordinal) { return reader.IsDBNull(ordinal); }
        public override bool NextResult() { return reader.NextResult(); }
        public override bool Read() { return reader.Read(); }
    }

    /// <summary>
    /// T-SQL's charindex(find, text): the 1-based position of find in text, 0 when absent.
    /// </summary>
    [SqliteFunction(Name = "charindex", Arguments = 2, FuncType = FunctionType.Scalar)]
    internal class CharIndexFunction : SqliteFunction
    {
        /// <summary>
        /// Compares ordinally, so case matters here. SQL Server's charindex follows the column's
        /// collation, which is often case-insensitive.
        /// </summary>
        public override object Invoke(object[] args)
        {
            if (args[0] is DBNull || args[1] is DBNull)
                return DBNull.Value;
            return Convert.ToString(args[1]).IndexOf(Convert.ToString(args[0]), StringComparison.Ordinal) + 1;
        }
    }
}
