// Stand-in for Advantage.Data.Provider.AdsConnection (the Advantage .NET data provider is not served).
// A connection string's data source (a free-table directory or a data dictionary path) selects a
// PostgreSQL schema on the server that the setting ADS_PG (an Npgsql connection string) names;
// without it the server of stubs/Advantage/start-postgres.sh on 127.0.0.1:54320 is used.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Npgsql;

namespace Advantage.Data.Provider
{
    public class AdsConnection : DbConnection
    {
        const string DefaultServer = "Host=127.0.0.1;Port=54320;Username=postgres;Database=postgres";

        static readonly Dictionary<IntPtr, object> handles = new Dictionary<IntPtr, object>();
        static long nextHandle = 0x1000;

        string connectionString = "";
        IntPtr handle = IntPtr.Zero;
        internal NpgsqlConnection Pg;

        public AdsConnection() { }

        public AdsConnection(string connectionString) { ConnectionString = connectionString; }

        public override string ConnectionString
        {
            get { return connectionString; }
            set { connectionString = value ?? ""; }
        }

        /// <summary>The directory or data dictionary named by "data source".</summary>
        public override string DataSource
        {
            get
            {
                DbConnectionStringBuilder b = new DbConnectionStringBuilder { ConnectionString = connectionString };
                object ds;
                return b.TryGetValue("data source", out ds) ? ds.ToString() : "";
            }
        }

        /// <summary>The PostgreSQL schema that holds the tables of DataSource.</summary>
        public override string Database { get { return SchemaFor(DataSource); } }

        public override string ServerVersion { get { return Pg == null ? "" : Pg.ServerVersion; } }

        public override ConnectionState State
        {
            get { return Pg != null && Pg.State == ConnectionState.Open ? ConnectionState.Open : ConnectionState.Closed; }
        }

        /// <summary>The handle that the client engine functions (AdvantageClientEngine.ACE) take.</summary>
        public IntPtr ConnectionHandle
        {
            get
            {
                if (handle == IntPtr.Zero) handle = Register(this);
                return handle;
            }
        }

        /// <summary>Opening an open connection leaves it as it is.</summary>
        public override void Open()
        {
            if (State == ConnectionState.Open) return;
            Pg = new NpgsqlConnection(Environment.GetEnvironmentVariable("ADS_PG") ?? DefaultServer);
            Pg.Open();
            string schema = "\"" + Database + "\"";
            using (NpgsqlCommand c = new NpgsqlCommand("CREATE SCHEMA IF NOT EXISTS " + schema + "; SET search_path TO " + schema, Pg))
                c.ExecuteNonQuery();
        }

        public override void Close()
        {
            if (Pg != null) { Pg.Dispose(); Pg = null; }
            if (handle != IntPtr.Zero) { Release(handle); handle = IntPtr.Zero; }
        }

        public new AdsCommand CreateCommand() { return new AdsCommand { Connection = this }; }

        protected override DbCommand CreateDbCommand() { return CreateCommand(); }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) { throw new NotSupportedException(); }

        public override void ChangeDatabase(string databaseName) { throw new NotSupportedException(); }

        /// <summary>
        /// The path with its ".add" dropped, lower-cased, every run of other characters made "_":
        /// "/srv/kd/Main\" gives srv_kd_main. Names over 63 characters keep their end and a hash.
        /// </summary>
        public static string SchemaFor(string path)
        {
            string p = (path ?? "").Replace('\\', '/').TrimEnd('/');
            if (p.EndsWith(".add", StringComparison.OrdinalIgnoreCase)) p = p.Substring(0, p.Length - 4);
            string s = Regex.Replace(p.ToLowerInvariant(), "[^a-z0-9]+", "_").Trim('_');
            if (s.Length == 0 || char.IsDigit(s[0])) s = "ads_" + s;
            if (s.Length > 63)
            {
                byte[] h = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(s));
                s = s.Substring(s.Length - 54) + "_" + BitConverter.ToString(h, 0, 4).Replace("-", "").ToLowerInvariant();
            }
            return s;
        }

        internal static IntPtr Register(object o)
        {
            lock (handles)
            {
                IntPtr h = new IntPtr(++nextHandle);
                handles[h] = o;
                return h;
            }
        }

        internal static T Lookup<T>(IntPtr h) where T : class
        {
            lock (handles)
            {
                object o;
                return handles.TryGetValue(h, out o) ? o as T : null;
            }
        }

        internal static void Release(IntPtr h) { lock (handles) handles.Remove(h); }
    }
}
