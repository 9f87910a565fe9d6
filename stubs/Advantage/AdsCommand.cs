// Stand-in for Advantage.Data.Provider.AdsCommand (the Advantage .NET data provider is not served).
// The SQL as the caller wrote it is translated by AdsSql and run on the connection's PostgreSQL
// schema through Npgsql. Results are read whole, so several readers may stay open on one connection.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Text.RegularExpressions;
using Npgsql;

namespace Advantage.Data.Provider
{
    public class AdsCommand : DbCommand
    {
        static readonly Regex IfThen = new Regex(@"^\s*IF\s+(.+?)\s+THEN\s+(.*?);?\s*ENDIF\s*;?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        static readonly Regex CreateDatabase = new Regex(@"^\s*CREATE\s+DATABASE\s+\[([^\]]+)\]", RegexOptions.IgnoreCase);

        readonly AdsParameterCollection parameters = new AdsParameterCollection();

        public AdsCommand() { CommandText = ""; }

        public AdsCommand(string commandText) { CommandText = commandText; }

        public override string CommandText { get; set; }
        public override int CommandTimeout { get; set; }
        public override CommandType CommandType { get; set; }
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }

        public new AdsConnection Connection { get; set; }

        protected override DbConnection DbConnection
        {
            get { return Connection; }
            set { Connection = (AdsConnection)value; }
        }

        public new AdsParameterCollection Parameters { get { return parameters; } }

        protected override DbParameterCollection DbParameterCollection { get { return parameters; } }

        protected override DbTransaction DbTransaction { get; set; }

        public override void Cancel() { }

        public override void Prepare() { }

        protected override DbParameter CreateDbParameter() { return new AdsParameter(); }

        public override int ExecuteNonQuery()
        {
            string sql = Conditional(CommandText);
            if (sql == null || AdsSql.Split(sql).Count == 0) return 0;
            using (NpgsqlCommand c = Build(sql)) return c.ExecuteNonQuery();
        }

        /// <summary>Counts come back as Int32, as the engine gives them.</summary>
        public override object ExecuteScalar()
        {
            string sql = Conditional(CommandText);
            if (sql == null) return null;
            object o;
            using (NpgsqlCommand c = Build(sql)) o = c.ExecuteScalar();
            if (o is long && (long)o >= int.MinValue && (long)o <= int.MaxValue) return (int)(long)o;
            return o;
        }

        public new AdsDataReader ExecuteReader() { return (AdsDataReader)ExecuteDbDataReader(CommandBehavior.Default); }

        /// <summary>
        /// The behavior argument is ignored, so with CommandBehavior.CloseConnection the connection
        /// stays open after the returned reader is closed, whereas under the ADO.NET contract a
        /// provider's reader closes the connection when it is closed.
        /// </summary>
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            string sql = Conditional(CommandText);
            DataTable table = new DataTable();
            int affected = 0;
            if (sql != null)
            {
                using (NpgsqlCommand c = Build(sql))
                using (NpgsqlDataReader r = c.ExecuteReader())
                {
                    for (int i = 0; i < r.FieldCount; i++)
                    {
                        // Repeated column names get '_' appended until unique (two columns named
                        // id are read as id and id_), because a DataTable needs unique names; a
                        // provider's reader gives each column its own name from GetName, repeats
                        // included.
                        string name = r.GetName(i);
                        while (table.Columns.Contains(name)) name += "_";
                        table.Columns.Add(name, r.GetFieldType(i));
                    }
                    object[] values = new object[r.FieldCount];
                    while (r.Read())
                    {
                        r.GetValues(values);
                        table.Rows.Add(values);
                    }
                    while (r.NextResult()) { }
                    affected = r.RecordsAffected;
                }
            }
            return new AdsDataReader(table, affected);
        }

        /// <summary>
        /// "IF cond THEN statements ENDIF": tests cond first and gives the statements, or null when
        /// cond is false; any other text is given as it is.
        /// </summary>
        string Conditional(string text)
        {
            Match m = IfThen.Match(text ?? "");
            if (!m.Success) return text;
            using (NpgsqlCommand c = Build("SELECT CASE WHEN " + m.Groups[1].Value + " THEN 1 ELSE 0 END"))
                return Convert.ToInt32(c.ExecuteScalar()) == 1 ? m.Groups[2].Value : null;
        }

        NpgsqlCommand Build(string text)
        {
            if (Connection == null || Connection.State != ConnectionState.Open)
                throw new InvalidOperationException("The connection is not open.");
            List<string> statements = new List<string>();
            foreach (string s in AdsSql.Split(text))
            {
                Match db = CreateDatabase.Match(s);
                if (db.Success)
                {
                    // The data dictionary file marks the database; its tables live in the schema.
                    File.WriteAllText(db.Groups[1].Value, "PostgreSQL schema " + AdsConnection.SchemaFor(db.Groups[1].Value) + "\n");
                    statements.Add("CREATE SCHEMA IF NOT EXISTS \"" + AdsConnection.SchemaFor(db.Groups[1].Value) + "\"");
                }
                else
                    statements.AddRange(AdsSql.Translate(s));
            }
            NpgsqlCommand c = new NpgsqlCommand(string.Join(";\n", statements), Connection.Pg);
            foreach (AdsParameter p in parameters)
                c.Parameters.Add(new NpgsqlParameter(p.ParameterName.TrimStart(':', '@'), p.Value ?? DBNull.Value));
            return c;
        }
    }

    public class AdsParameter : DbParameter
    {
        public AdsParameter() { SourceVersion = DataRowVersion.Current; Direction = ParameterDirection.Input; ParameterName = ""; SourceColumn = ""; }

        public AdsParameter(string name, object value) : this() { ParameterName = name; Value = value; }

        public AdsParameter(string name, DbType type) : this() { ParameterName = name; DbType = type; }

        public AdsParameter(string name, DbType type, int size, string sourceColumn) : this(name, type)
        {
            Size = size;
            SourceColumn = sourceColumn;
        }

        public override DbType DbType { get; set; }
        public override ParameterDirection Direction { get; set; }
        public override bool IsNullable { get; set; }
        public override string ParameterName { get; set; }
        public override int Size { get; set; }
        public override string SourceColumn { get; set; }
        public override bool SourceColumnNullMapping { get; set; }
        public override DataRowVersion SourceVersion { get; set; }
        public override object Value { get; set; }

        public override void ResetDbType() { DbType = DbType.String; }
    }

    public class AdsParameterCollection : DbParameterCollection
    {
        readonly List<AdsParameter> list = new List<AdsParameter>();

        public new AdsParameter this[int index] { get { return list[index]; } set { list[index] = value; } }

        public new AdsParameter this[string name] { get { return list[IndexOf(name)]; } set { list[IndexOf(name)] = value; } }

        public AdsParameter Add(AdsParameter p) { list.Add(p); return p; }

        public override int Add(object value) { list.Add((AdsParameter)value); return list.Count - 1; }
        public override void AddRange(Array values) { foreach (object o in values) Add(o); }
        public override void Clear() { list.Clear(); }
        public override bool Contains(object value) { return list.Contains(value as AdsParameter); }
        public override bool Contains(string value) { return IndexOf(value) >= 0; }
        public override void CopyTo(Array array, int index) { ((System.Collections.ICollection)list).CopyTo(array, index); }
        public override int Count { get { return list.Count; } }
        public override System.Collections.IEnumerator GetEnumerator() { return list.GetEnumerator(); }
        public override int IndexOf(object value) { return list.IndexOf(value as AdsParameter); }

        /// <summary>Names compare without their ':' or '@' and without case.</summary>
        public override int IndexOf(string name)
        {
            string n = (name ?? "").TrimStart(':', '@');
            return list.FindIndex(p => string.Equals(p.ParameterName.TrimStart(':', '@'), n, StringComparison.OrdinalIgnoreCase));
        }

        public override void Insert(int index, object value) { list.Insert(index, (AdsParameter)value); }
        public override bool IsFixedSize { get { return false; } }
        public override bool IsReadOnly { get { return false; } }
        public override bool IsSynchronized { get { return false; } }
        public override void Remove(object value) { list.Remove(value as AdsParameter); }
        public override void RemoveAt(int index) { list.RemoveAt(index); }
        public override void RemoveAt(string name) { list.RemoveAt(IndexOf(name)); }
        public override object SyncRoot { get { return list; } }
        protected override DbParameter GetParameter(int index) { return list[index]; }
        protected override DbParameter GetParameter(string name) { return this[name]; }
        protected override void SetParameter(int index, DbParameter value) { list[index] = (AdsParameter)value; }
        protected override void SetParameter(string name, DbParameter value) { this[name] = (AdsParameter)value; }
    }

    /// <summary>A result read whole into memory.</summary>
    public class AdsDataReader : DbDataReader
    {
        readonly DataTableReader r;
        readonly int affected;

        internal AdsDataReader(DataTable table, int recordsAffected) { r = table.CreateDataReader(); affected = recordsAffected; }

        public override int RecordsAffected { get { return affected; } }
        public override int Depth { get { return 0; } }
        public override int FieldCount { get { return r.FieldCount; } }
        public override bool HasRows { get { return r.HasRows; } }
        public override bool IsClosed { get { return r.IsClosed; } }
        public override object this[int i] { get { return r[i]; } }
        public override object this[string name] { get { return r[name]; } }
        public override void Close() { r.Close(); }
        public override DataTable GetSchemaTable() { return r.GetSchemaTable(); }
        public override bool NextResult() { return r.NextResult(); }
        public override bool Read() { return r.Read(); }
        public override bool GetBoolean(int i) { return r.GetBoolean(i); }
        public override byte GetByte(int i) { return r.GetByte(i); }
        public override long GetBytes(int i, long o, byte[] b, int bo, int n) { return r.GetBytes(i, o, b, bo, n); }
        public override char GetChar(int i) { return r.GetChar(i); }
        public override long GetChars(int i, long o, char[] b, int bo, int n) { return r.GetChars(i, o, b, bo, n); }
        public override string GetDataTypeName(int i) { return r.GetDataTypeName(i); }
        public override DateTime GetDateTime(int i) { return r.GetDateTime(i); }
        public override decimal GetDecimal(int i) { return r.GetDecimal(i); }
        public override double GetDouble(int i) { return r.GetDouble(i); }
        public override System.Collections.IEnumerator GetEnumerator() { return r.GetEnumerator(); }
        public override Type GetFieldType(int i) { return r.GetFieldType(i); }
        public override float GetFloat(int i) { return r.GetFloat(i); }
        public override Guid GetGuid(int i) { return r.GetGuid(i); }
        public override short GetInt16(int i) { return r.GetInt16(i); }
        public override int GetInt32(int i) { return r.GetInt32(i); }
        public override long GetInt64(int i) { return r.GetInt64(i); }
        public override string GetName(int i) { return r.GetName(i); }
        public override int GetOrdinal(string name) { return r.GetOrdinal(name); }
        public override string GetString(int i) { return r.GetString(i); }
        public override object GetValue(int i) { return r.GetValue(i); }
        public override int GetValues(object[] values) { return r.GetValues(values); }
        public override bool IsDBNull(int i) { return r.IsDBNull(i); }
    }

    public class AdsDataAdapter : DbDataAdapter
    {
        public AdsDataAdapter(string selectCommandText, AdsConnection connection)
        {
            SelectCommand = new AdsCommand(selectCommandText) { Connection = connection };
        }

        public new AdsCommand SelectCommand { get { return (AdsCommand)base.SelectCommand; } set { base.SelectCommand = value; } }
        public new AdsCommand InsertCommand { get { return (AdsCommand)base.InsertCommand; } set { base.InsertCommand = value; } }
        public new AdsCommand UpdateCommand { get { return (AdsCommand)base.UpdateCommand; } set { base.UpdateCommand = value; } }
        public new AdsCommand DeleteCommand { get { return (AdsCommand)base.DeleteCommand; } set { base.DeleteCommand = value; } }
    }
}
