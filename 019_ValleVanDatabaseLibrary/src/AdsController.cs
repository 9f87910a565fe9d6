/*
 * Central access point for an Advantage database. It builds connection strings from a database
 * definition or a free-table directory, keeps one lazily opened default connection, and hands out
 * fresh connections and commands. A process-wide instance is created once through
 * CreateAsSingleton and then fetched with GetSingleton. Callers must open the default connection
 * through InitDefaultConnection or GetDefaultConnection before calling CreateDefaultCommand. Other
 * helpers create a database link, check a database through AdsBuilder, and turn a reader's rows
 * into INSERT statements.
 */
namespace ValleVan.DatabaseLibrary
{
    using System;
    using System.Data;
    using System.Globalization;
    using System.Text;
    using Advantage.Data.Provider;

   
    /// <summary>
    /// Encapsulates all Access to Ace-Databse
    /// </summary>
    public class AdsController
    {
        /// <summary>
        /// Shared instance, set by the first CreateAsSingleton call and cleared only by
        /// DeleteSingleton.
        /// </summary>
        private static AdsController _singletonInstance;
        private MasterDatabaseDefinition mdd;
        private string freeTableDirectory;
        /// <summary>
        /// Opened lazily in InitDefaultConnection and set back to null in CloseDefaultConnection,
        /// so null means no default connection exists yet.
        /// </summary>
        private AdsConnection defaultConnection;
        private string defaultConnectionString;
        private bool remoteServer = false;

        public MasterDatabaseDefinition MasterDatabase
        {
            get
            { return mdd; }
        }

        public bool RemoteServer
        {
            get { return remoteServer; }
            set { remoteServer= value; }
        }

        public string DefaultConnectionString
        { get { return defaultConnectionString; } set { defaultConnectionString = value; } }
        
        
        /// <summary>
        /// Creates a new instance of AdsController
        /// </summary>
        /// <param name="mdd"></param>
        /// <param name="user"></param>
        /// <param name="password"></param>
        public AdsController(MasterDatabaseDefinition mdd, string user, string password)
        {
            this.mdd = mdd;
            // The master definition's own location, name and RemoteServer flag go into the string,
            // so the remoteServer field keeps its default of false in this mode.
            DefaultConnectionString = BuildConnectionString(mdd, user, password);
        }

        /// <summary>
        /// Creates a new instance of AdsController
        /// </summary>
        /// <param name="freeTableDirectory"></param>
        /// <param name="remoteServer"></param>
        public AdsController(string freeTableDirectory, bool remoteServer)
        {
            this.freeTableDirectory = freeTableDirectory;
            this.remoteServer = remoteServer;
            // Free-table mode passes no database name, the fixed user "adssys" and an empty
            // password.
            this.DefaultConnectionString = AdsConnector.BuildConnectionString(freeTableDirectory, "",  remoteServer,"adssys", "");
        }

        /// <summary>
        /// Closes the default connection when the instance is collected, in case its owner never
        /// called CloseDefaultConnection.
        /// </summary>
        ~AdsController()
        {
            CloseDefaultConnection(); 
        }
       
  

        /// <summary>
        /// Creates the instance only if none exists. A second call keeps the first instance,
        /// ignores its arguments and still returns true.
        /// </summary>
        public static bool CreateAsSingleton(MasterDatabaseDefinition mdd, string user, string password)
        {
            if (_singletonInstance == null)
                _singletonInstance = new AdsController(mdd, user, password);
            return true;
        }

        public static bool CreateAsSingleton(string freeTableDirector, bool remoteServer)
        {
            if (_singletonInstance == null)
                _singletonInstance = new AdsController(freeTableDirector, remoteServer);
            return true;
        }

        public static AdsController GetSingleton()
        {
            if (_singletonInstance == null)
                throw new NullReferenceException("Call 'AdsController.CreateAsSingleton(String defaultConnection)' before AdsController.GetSingleton()");
            return _singletonInstance;
        }
        /// <summary>
        /// Only drops the shared reference. The default connection is not closed here.
        /// </summary>
        public static void DeleteSingleton()
        {
            if (_singletonInstance != null)
            {
                _singletonInstance = null;
            }
        }

        /// <summary>
        /// Closes the connection only if it is open, but clears the field in every case, so the
        /// next InitDefaultConnection creates a new connection.
        /// </summary>
        public void CloseDefaultConnection()
        {
            if (defaultConnection != null)
            {
                if (defaultConnection.State == ConnectionState.Open)
                    defaultConnection.Close();
                defaultConnection = null;
            }
        }

        /// <summary>
        /// Does nothing when a connection already exists, so repeated calls reuse the same
        /// connection.
        /// </summary>
        public void InitDefaultConnection()
        {

            if (defaultConnection == null)
            {
                defaultConnection = new AdsConnection(this.defaultConnectionString);
                defaultConnection.Open();
            }
        }

        public AdsConnection GetDefaultConnection()
        {
            InitDefaultConnection();
            return defaultConnection;
        }

        /// <summary>
        /// Uses current Default connection for this Command
        /// </summary>
        /// <returns></returns>
        public AdsCommand CreateDefaultCommand()
        {
            // Unlike GetDefaultConnection, this method does not open a connection itself.
            if (defaultConnection == null)
                throw new System.InvalidOperationException("No default connection initialized. Call InitDefaultConnection or GetDefaultConnection first.");
            return defaultConnection.CreateCommand();
        }

        public string BuildConnectionString(DatabaseDefinition dd, string user, string password)
        {
            return AdsConnector.BuildConnectionString(dd.Location, dd.DatabaseName, dd.RemoteServer, user, password);
        }

        public AdsConnection GetConnection(DatabaseDefinition dd, string user, string password)
        {
            return GetConnection(dd.Location, dd.DatabaseName,dd.RemoteServer, user, password); 
        }
        /// <summary>
        /// Opens a new connection on each call and leaves the default connection alone. The caller
        /// owns the returned connection and must close it.
        /// </summary>
        public AdsConnection GetConnection(string location, string database, bool remoteServer, string user, string password)
        {
            AdsConnection cn = new AdsConnection(AdsConnector.BuildConnectionString(location, database, remoteServer, user, password));
            cn.Open();
            return cn;
        }

        public void CheckDatabase(DatabaseDefinition dd) 
        {
            AdsBuilder builder= new AdsBuilder();
            builder.CheckDatabase(dd); 
        }
       
        /// <summary>
        /// Registers the client database as a link in the master database, connecting as adssys
        /// with the master password. The link path is Location followed directly by DatabaseName
        /// and ".add". For example, location "D:\data\" and name "Sales" give "D:\data\Sales.add",
        /// so Location must end with a separator.
        /// </summary>
        public void CreateLink(DatabaseDefinition master, DatabaseDefinition client)
        {
            AdsConnection cn = new AdsConnection(BuildConnectionString(master, "adssys", master.MasterPassword));
            try
            {
                cn.Open();
                using (AdsCommand cm = cn.CreateCommand())
                {
                    cm.CommandText = "EXECUTE PROCEDURE sp_CreateLink('" + EscapeSqlLiteral(client.DatabaseName) + "','" + EscapeSqlLiteral(client.Location) + EscapeSqlLiteral(client.DatabaseName) + ".add',TRUE,FALSE,TRUE,'','');";
                    cm.ExecuteNonQuery(); 
                }
            }
            finally
            {
                // Closing in finally releases the connection even when the procedure call throws.
                cn.Close(); 
            }
        }

        public string CheckTableMapping(string sqlStatement)
        {
            string s = sqlStatement;
            return s;
        }



        /// <summary>
        /// Returns one INSERT statement per remaining reader row, each on its own line. The column
        /// list is built once from the reader's field names. Reading consumes the reader, so a
        /// second call on the same reader yields an empty string.
        /// </summary>
        public string GetBulkInsertCommand(AdsDataReader reader, string tableName)
        {
            StringBuilder sb = new StringBuilder();
            StringBuilder fieldBuilder = new StringBuilder("(");
            int i;
            for (i = 0; i < reader.FieldCount; i++)
            {
                fieldBuilder.Append(reader.GetName(i));
                if (i < reader.FieldCount - 1)
                    fieldBuilder.Append(", ");
            }
            fieldBuilder.Append(") ");
            string fieldsString = fieldBuilder.ToString();

            while (reader.Read())
            {
                StringBuilder builder = new StringBuilder("INSERT INTO ");
                builder.Append(tableName);
                builder.Append(fieldsString);
                builder.Append(" VALUES (");
                for (i = 0; i < reader.FieldCount; i++)
                {
                    object value = reader.GetValue(i);
                    // Null or DBNull becomes NULL. Strings lose trailing spaces and have their
                    // quotes doubled, so "O'Neil  " becomes 'O''Neil'. DateTime values drop the
                    // time part when it is midnight. Any other value is appended through its
                    // ToString.
                    if (value == null || value == DBNull.Value)
                    {
                        builder.Append("NULL");
                    }
                    else if (value.GetType() == typeof(string))
                    {
                        builder.Append("'");
                        builder.Append(EscapeSqlLiteral(((string)value).TrimEnd(' ')));
                        builder.Append("'");
                    }
                    else if (value is DateTime)
                    {
                        DateTime dt = (DateTime)value;
                        builder.Append("'");
                        builder.Append(dt.ToString(dt.TimeOfDay == TimeSpan.Zero ? "yyyy-MM-dd" : "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
                        builder.Append("'");
                    }
                    else
                    {
                        builder.Append(value);
                    }
                    if (i < reader.FieldCount - 1)
                        builder.Append(", ");
                }
                builder.Append(");");
                sb.AppendLine(builder.ToString());
            }
            return sb.ToString();
        }

        public string GetTableName(TableLocationEnum location, string tableName)
        {
            // Uses the enum member's name as a prefix, so Mandant and "Kunde" give
            // "Mandant_Kunde".
            return location+"_"+tableName;
        }

        public static string GetSqlDateString(DateTime date)
        {
            return date.ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// Doubles single quotes so the value can sit inside a quoted SQL literal. Null passes
        /// through unchanged.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
