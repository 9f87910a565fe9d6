using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Advantage.Data.Provider;
using ValleVan.DatabaseLibrary;
using ValleVan.DRTLib;

namespace ValleVan.DRT.Tests
{
    /// <summary>
    /// A client directory whose schema on the test server (ADS_PG, default 127.0.0.1:54320 as
    /// .ci/run starts it) is made anew, with the tables of 020_ValleVanDRTLib/schema.sql.
    /// </summary>
    sealed class Db : IDisposable
    {
        /// <summary>One folder per test process, so that runs side by side keep apart.</summary>
        public static readonly string Root = Path.Combine(Path.GetTempPath(), "drt-tests-" + Process.GetCurrentProcess().Id) + "/";

        public readonly string Dir;
        public readonly AdsConnection Conn;

        /// <summary>Without the setting ADS_PG, the default server is started (a no-op when it runs).</summary>
        static Db()
        {
            string script = Path.Combine(Path.GetDirectoryName(typeof(Db).Assembly.Location), "../../../stubs/Advantage/start-postgres.sh");
            if (Environment.GetEnvironmentVariable("ADS_PG") == null && File.Exists(script))
                Process.Start(new ProcessStartInfo("bash", "\"" + script + "\"") { UseShellExecute = false }).WaitForExit();
        }

        public Db(string name, bool drtTables = true)
        {
            Dir = Root + name + "/";
            if (Directory.Exists(Dir)) Directory.Delete(Dir, true);
            Directory.CreateDirectory(Dir);
            Conn = new AdsConnection(AdsConnector.BuildConnectionString(Dir, "", false, "adssys", ""));
            Conn.Open();
            Exec("DROP SCHEMA \"" + Conn.Database + "\" CASCADE; CREATE SCHEMA \"" + Conn.Database + "\"; SET search_path TO \"" + Conn.Database + "\"");
            if (drtTables)
                Exec(File.ReadAllText(Path.Combine(Path.GetDirectoryName(typeof(Db).Assembly.Location), "schema.sql")));
        }

        /// <summary>Runs sql with the values as :p0, :p1, ...</summary>
        public int Exec(string sql, params object[] values)
        {
            AdsCommand c = Conn.CreateCommand();
            c.CommandText = sql;
            for (int i = 0; i < values.Length; i++) c.Parameters.Add(new AdsParameter("p" + i, values[i]));
            return c.ExecuteNonQuery();
        }

        /// <summary>Every row of a query, its values joined by '|' (numbers invariant, nulls empty).</summary>
        public List<string> Rows(string sql)
        {
            List<string> rows = new List<string>();
            AdsCommand c = Conn.CreateCommand();
            c.CommandText = sql;
            using (AdsDataReader r = c.ExecuteReader())
                while (r.Read())
                {
                    string[] v = new string[r.FieldCount];
                    for (int i = 0; i < v.Length; i++) v[i] = Convert.ToString(r.GetValue(i), System.Globalization.CultureInfo.InvariantCulture);
                    rows.Add(string.Join("|", v));
                }
            return rows;
        }

        /// <summary>One pass of the service over this directory, as DRT.OnTimer makes it.</summary>
        public void RunController()
        {
            AdsController.CreateAsSingleton(Dir, false);
            AdsController ac = AdsController.GetSingleton();
            ac.InitDefaultConnection();
            new Controller().Run();
            ac.CloseDefaultConnection();
            AdsController.DeleteSingleton();
        }

        public void Dispose()
        {
            Exec("DROP SCHEMA \"" + Conn.Database + "\" CASCADE");
            Conn.Close();
            Directory.Delete(Dir, true);
        }
    }
}
