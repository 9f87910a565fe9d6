/*
 * Extends a database definition with a list of sub-databases, which starts empty, and a current
 * mandant number, which starts at 0. AdsController takes this type for its master-database
 * constructor.
 */
namespace ValleVan.DatabaseLibrary
{    
    using System.Collections.Generic;

    /// <summary>
    /// Extends a DatabaseDefinition
    /// </summary>
     public class MasterDatabaseDefinition : DatabaseDefinition
    {

         private List<DatabaseDefinition> subDatabases;

         private int currentMandant = 0;
         public int CurrentMandant
         {
             get { return currentMandant; }
             set { currentMandant = value; } 
         }

         public List<DatabaseDefinition> SubDatabases
         {
             get { return subDatabases; }
         }
       
        public MasterDatabaseDefinition(string databaseName, string location, string masterPassword) : base(databaseName, location, masterPassword)
        {
            subDatabases = new List<DatabaseDefinition>();

        }


    }
}
