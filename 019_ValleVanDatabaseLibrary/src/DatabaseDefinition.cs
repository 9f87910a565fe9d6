/*
 * Describes one Advantage database: its name, its location, the master password used for
 * administrative connections, whether it sits on a remote server, and the tables it should
 * contain. Name, location and password are fixed at construction.
 */
namespace ValleVan.DatabaseLibrary
{    using System;
    using System.Collections.Generic;

    public class DatabaseDefinition
    {

        private string databaseName;
        private string location;
        private string masterPassword;
        private List<TableDefinition> tableDefinitions;
        private bool remoteServer = false;

        public string DatabaseName
        { get { return databaseName; } }

        public string Location
        {
            get
            {
                return location;
            }
        }

        public string MasterPassword
        {
            get { return masterPassword; }
        }

        public bool RemoteServer
        {
            get { return remoteServer; }
            set { remoteServer= value; }

        }

        public List< TableDefinition> TableDefinitions
        { get { return tableDefinitions; } }


        public DatabaseDefinition(string databaseName, string location, string masterPassword)
        {
            this.databaseName = databaseName;
            this.location = location;
            this.masterPassword = masterPassword;
            // The table list starts empty and is exposed directly, so callers fill it by adding to
            // TableDefinitions.
            tableDefinitions = new List<TableDefinition>(); 
        }


    }
}
