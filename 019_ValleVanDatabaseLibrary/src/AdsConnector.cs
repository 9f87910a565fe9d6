using System;
using System.Text;
using Advantage.Data.Provider;
using System.IO;


namespace ValleVan.DatabaseLibrary
{
    /// <summary>
    /// Class that can build a connection to a database with standard parameters that are commonly used.
    /// </summary>
    public class AdsConnector
    {
        #region constructors

        public AdsConnector()
        {
        }

        #endregion

        #region methods

        /// <summary>
        /// Builds a Connection string from the parameters and creates the connection object.
        /// </summary>
        /// <param name="location">Directory of the database.</param>
        /// <param name="database">Name of the database.</param>
        /// <param name="remoteServer">TRUE if connection is remote</param>
        /// <param name="user">Name of the user.</param>
        /// <param name="password">Password of the user.</param>
        /// <returns>Return the new connection object.</returns>
        public static AdsConnection CreateConnection(string location, string database, bool remoteServer, string user, string password)
        {
            AdsConnection conn = new AdsConnection(BuildConnectionString(location, database, remoteServer, user, password));
            conn.Open();
            return conn;
        }

        /// <summary>
        /// Builds a connection string based on the parameters.
        /// </summary>
        /// <param name="location">Directory of the database.</param>
        /// <param name="database">Name of the database.</param>
        /// <param name="remoteServer">TRUE if connection is remote</param>
        /// <param name="user">Name of the user.</param>
        /// <param name="password">Password of the user.</param>
        /// <returns>Returns the connection string.</returns>
        public static string BuildConnectionString(string location, string database, bool remoteServer, string user, string password)
        {
            StringBuilder sd = new StringBuilder("data source=");
            sd.Append(location);
            sd.Append(database);

            if (database.Length > 0)
                sd.Append(".add");
            else if (System.IO.Directory.GetFiles(location, "*.dbf").Length > 0)
                sd.Append(";Advantage Table Type=ADS_CDX");

            sd.Append(";ServerType=");
            if (remoteServer)
                sd.Append("REMOTE;");
            else
                sd.Append("LOCAL;");

            sd.Append("password='");
            sd.Append((password ?? "").Replace("'", "''"));
            sd.Append("';User ID='");
            sd.Append((user ?? "").Replace("'", "''"));
            sd.Append("';");

            return sd.ToString();
        }

        #endregion
    }
}
