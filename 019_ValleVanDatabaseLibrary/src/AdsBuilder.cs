using System;
using System.Collections.Generic;
using System.Text;
using Advantage.Data.Provider;
using System.Data;
using System.IO;

namespace ValleVan.DatabaseLibrary
{
    /// <summary>
    /// Class that can create a Database and Tables based on the definition in the DatabaseDefinition class and it`s child classes.
    /// </summary>
    /// <remarks>You can alter existing database definitions.</remarks>
    public class AdsBuilder
    {
        #region constructors

        public AdsBuilder()
        {
        }

        #endregion

        #region methods

        /// <summary>
        /// Checks if the database specified in the database deffinition exits, and if not, creates the database.
        /// Additionally checks tables.
        /// </summary>
        /// <param name="dd"></param>
        public void CheckDatabase(DatabaseDefinition dd)
        {
            //if normal call check if the directory exists and create
            if (!Directory.Exists(dd.Location))
                Directory.CreateDirectory(dd.Location);

            if (!File.Exists(dd.Location + dd.DatabaseName))
                this.CreateDatabase(dd);

            this.CheckTables(dd);
        }

        /// <summary>
        /// Creates a new database based on a given DatabaseDefinition
        /// </summary>
        /// <param name="dd">Defines the Database that should be created.</param>
        public void CreateDatabase(DatabaseDefinition dd)
        {
            AdsConnection conn = AdsConnector.CreateConnection(dd.Location, "", dd.RemoteServer, "adssys", "");
            conn.Open();
            AdsCommand cmd = conn.CreateCommand();
            cmd.CommandText = "CREATE DATABASE [" + dd.Location + dd.DatabaseName + "] PASSWORD '" + (dd.MasterPassword ?? "").Replace("'", "''") + "';";
            cmd.ExecuteNonQuery();
            conn.Close();
        }

        /// <summary>
        /// Internal method that checks if the tables in the DatabaseDefinition are exists. If not they will be generated.
        /// </summary>
        /// <param name="dd"></param>
        private void CheckTables(DatabaseDefinition dd)
        {
            //create a connection to the database
            AdsConnection conn = AdsConnector.CreateConnection(dd.Location, dd.DatabaseName, dd.RemoteServer, "adssys", dd.MasterPassword);

            //for every table in the table definition list
            foreach (TableDefinition newTable in dd.TableDefinitions)
            {
                //create the definition of the currendly created database
                TableDefinition currentTable = this.GetTableDefinition(conn, newTable.TableName);
                if (currentTable.Fields.Count == 0)
                    this.CreateTable(conn, newTable);
                else
                    this.AlterTable(conn, currentTable, newTable, AlterTableEnum.Backup, AlterTableUnusedFieldsBehaviorEnum.KeepFields, AlterTableFieldTypeChangedBehaviorEnum.RenameOriginalFields);

            }
            conn.Close();
        }

        /// <summary>
        /// Creates the definition of the currendly created database
        /// </summary>
        /// <param name="conn">Connection of the database.</param>
        /// <param name="tableName">Name of the database.</param>
        /// <returns>Returns the definition of the database.</returns>
        public TableDefinition GetTableDefinition(AdsConnection conn, string tableName)
        {
            TableDefinition td = new TableDefinition(tableName);
            //<gets the primary key of the table
            IDbCommand cmd = conn.CreateCommand();
            cmd.CommandText = "select c.name from system.columns as c ,system.indexes as i, system.tables as t where i.Index_expression = c.name and c.parent = :parent and i.parent = :parent and t.name = :parent and i.name = t.table_primary_key";
            cmd.Parameters.Add(new AdsParameter() { ParameterName = ":parent", DbType = DbType.String, Value = tableName });

            string primaryKey = (string)cmd.ExecuteScalar();
            if (primaryKey != null)
                primaryKey = primaryKey.Trim().ToUpper();
            // gets the primary key of the table />

            cmd.Dispose();
            cmd = conn.CreateCommand();
            cmd.CommandText = "SELECT * FROM system.columns where parent = :parent";
            cmd.Parameters.Add(new AdsParameter() { ParameterName = ":parent", DbType = DbType.String, Value = tableName });

            IDataReader dr = cmd.ExecuteReader();
            while (dr.Read())
            {
                FieldDefinition fd = new FieldDefinition();
                fd.Name = dr.GetString(dr.GetOrdinal("name")).Trim();
                UInt16 valueType = (UInt16)dr.GetInt16(dr.GetOrdinal("Field_Type"));
                fd.Type = this.MapAdsTypeToDbType(valueType);
                if (valueType == 20)
                    fd.IsCaseSensitive = false;
                fd.Length = dr.GetInt32(dr.GetOrdinal("Field_Length"));
                fd.DecimalLength = dr.GetInt32(dr.GetOrdinal("Field_Decimal"));
                fd.IsNullable = dr.GetBoolean(dr.GetOrdinal("Field_Can_Be_Null"));
                if(!dr.IsDBNull(dr.GetOrdinal("Field_Default_Value")))
                    fd.DefaultValue = dr.GetString(dr.GetOrdinal("Field_Default_Value"));

                if (fd.UpperName == primaryKey)
                    fd.PrimaryKey = true;
                else
                    fd.PrimaryKey = false;

                // add field to definition
                td.Fields.Add(fd);
            }

            //and finally, add the index definitions to the Table Definition
            td.Indixes.AddRange(this.GetIndexDefinitions(conn, tableName));
            return td;
        }

        /// <summary>
        /// Creates a new table defined with the TableDefinition in the database.
        /// </summary>
        /// <param name="connection">Connection of the table.</param>
        /// <param name="table">Definition of the table.</param>
        public void CreateTable(AdsConnection connection, TableDefinition table)
        {
            AdsCommand cmd = connection.CreateCommand();
            cmd.CommandText = this.GetCreateTableCommand(table, table.FreeTable);
            cmd.ExecuteNonQuery();
            cmd.Dispose();
        }

        /// <summary>
        /// Changes a table to the new definitons. 
        /// </summary>
        /// <param name="connection">Connection to the database</param>
        /// <param name="currentTable">TableDefinition of the current table structure.</param>
        /// <param name="newTable">TableDefinition for the new tabel structure.</param>
        /// <param name="alterTableEnum">Creates backup of the database.</param>
        /// <param name="unusedFieldsBehavior">Behavior of unused data fields.</param>
        /// <param name="typeChangedBehavior">Behavior of type changed Fields.</param>
        public void AlterTable(AdsConnection connection, TableDefinition currentTable, TableDefinition newTable, AlterTableEnum alterTableEnum, AlterTableUnusedFieldsBehaviorEnum unusedFieldsBehavior, AlterTableFieldTypeChangedBehaviorEnum typeChangedBehavior)
        {
            AdsCommand cmd = connection.CreateCommand();
            cmd.CommandText = GetAlterTableCommand(currentTable, newTable, alterTableEnum, unusedFieldsBehavior, typeChangedBehavior);
            cmd.ExecuteNonQuery();
            cmd.Dispose();

        }

        /// <summary>
        /// Represents the part of the new table deffinition.
        /// </summary>
        /// <param name="table">Table deffinition.</param>
        /// <param name="freeTable">Determines if the table should be a free table.</param>
        /// <returns>Returns the part of the new command.</returns>
        public string GetCreateTableCommand(TableDefinition table, bool freeTable)
        {
            StringBuilder sd = new StringBuilder();
            //lets create the table itselft first 
            sd.Append("CREATE TABLE ");
            sd.Append(table.TableName);
            sd.Append(" (");
            //the fields are one after the other 
            for (int i = 0; i < table.Fields.Count; i++)
            {
                FieldDefinition fd = table.Fields[i];
                sd.Append(this.GetCreateFieldCommandPart(fd, freeTable));
                //append a comma after "each" field 
                if (i < table.Fields.Count - 1)
                    sd.Append(", ");
            }
            sd.Append(")");
            //append freetable info
            if (freeTable)
                sd.Append(" AS FREE TABLE");
            else
                sd.Append(" IN DATABASE");

            sd.AppendLine(";");

            //create the indexes if there are any
            if (table.Indixes.Count > 0)
            {
                for (int i = 0; i < table.Indixes.Count; i++)
                {
                    IndexDefinition id = table.Indixes[i];
                    sd.AppendLine(this.GetCreateIndexCommandPart(id, table.TableName));
                }
            }
            return sd.ToString();
        }

        /// <summary>
        /// Gets an ALTER TABLE command to change the table from an old structure to an new one.
        /// </summary>
        /// <param name="currentTable">TableDefinition of the current table structure.</param>
        /// <param name="newTable">TableDefinition for the new tabel structure.</param>
        /// <param name="alterTableEnum">Creates backup of the database.</param>
        /// <param name="unusedFieldsBehavior">Behavior of unused data fields.</param>
        /// <param name="typeChangedBehavior">Behavior of type changed Fields.</param>
        /// <returns>Returns the ALTER table command as a string.</returns>
        public string GetAlterTableCommand(TableDefinition currentTable, TableDefinition newTable, AlterTableEnum alterTableEnum, AlterTableUnusedFieldsBehaviorEnum unusedFieldsBehavior, AlterTableFieldTypeChangedBehaviorEnum typeChangedBehavior)
        {
            List<string> fieldsAlterDrop = new List<string>();
            List<string> fieldsAlter = new List<string>();
            List<string> fieldsDrop = new List<string>();
            //lets iterate throuh the field of the current table and synchronice it to the new one
            foreach (FieldDefinition fd in currentTable.Fields)
            {
                FieldDefinition updatedFieldDefinition = newTable.GetFieldDefinitionByName(fd.UpperName);
                if (updatedFieldDefinition != null) //only if it still exists
                {
                    if (fd.Type != updatedFieldDefinition.Type)
                    {
                        switch (typeChangedBehavior)
                        {
                            case AlterTableFieldTypeChangedBehaviorEnum.RenameOriginalFields:
                                fieldsAlterDrop.Add("ALTER COLUMN " + this.GetRenameFieldCommandPart(currentTable, fd, fd.Name + "_" + fd.Type.ToString()));
                                break;
                            case AlterTableFieldTypeChangedBehaviorEnum.DropOriginalFields:
                                fieldsDrop.Add("DROP COLUMN " + fd.Name); //here we must drop first before we can add a new column
                                break;
                        }
                    }

                    if (!fd.Equals(updatedFieldDefinition))
                    {
                        if (fd.Type != updatedFieldDefinition.Type)  //if type is changed reverse to add column for again
                            fieldsAlter.Add("ADD COLUMN " + this.GetCreateFieldCommandPart(updatedFieldDefinition, false));
                        else
                            fieldsAlter.Add("ALTER COLUMN " + updatedFieldDefinition.Name + " " + this.GetCreateFieldCommandPart(updatedFieldDefinition, false));
                    }
                }
            }

            for (int i = 0; i < newTable.Fields.Count; i++)
            {
                if (currentTable.GetFieldDefinitionByName(newTable.Fields[i].UpperName) == null)
                    fieldsAlter.Add("ADD COLUMN " + this.GetCreateFieldCommandPart(newTable.Fields[i], false));
            }

            if (unusedFieldsBehavior != AlterTableUnusedFieldsBehaviorEnum.KeepFields)
            {
                for (int i = 0; i < currentTable.Fields.Count; i++) //here we must separatly check the other direction
                {
                    if (newTable.GetFieldDefinitionByName(currentTable.Fields[i].UpperName) == null)
                    {
                        if (unusedFieldsBehavior == AlterTableUnusedFieldsBehaviorEnum.RenameFields)
                        {
                            FieldDefinition newName = currentTable.Fields[i].Clone();
                            newName.Name = newName.Name + "_" + DateTime.Now.Ticks.ToString();
                            fieldsAlter.Add("ALTER COLUMN " + currentTable.Fields[i].Name + " " + this.GetCreateFieldCommandPart(newName, false));
                            if (currentTable.GetFieldDefinitionByName(newName.UpperName) != null)
                                fieldsDrop.Add("DROP COLUMN " + newName.Name); //here we must drop first before we can add a new column
                        }
                        else
                        {
                            fieldsDrop.Add("DROP COLUMN " + currentTable.Fields[i].Name); //here we must drop first before we can add a new column
                        }
                    }
                }

            }
            //build the Alter Table Command...
            StringBuilder sd = new StringBuilder();
            if (alterTableEnum == AlterTableEnum.Backup)
            {
                if (fieldsDrop.Count > 0 || fieldsAlter.Count > 0 || fieldsAlterDrop.Count > 0)
                    sd.Append(GetBackupCommand(currentTable, CreateBackupTableName(currentTable)));
            }
            if (fieldsDrop.Count > 0)
            {
                sd.Append("ALTER TABLE ");
                sd.Append(currentTable.TableName);
                sd.Append(" ");
                for (int i = 0; i < fieldsDrop.Count; i++)
                {
                    sd.Append(fieldsDrop[i]);
                    if (i < fieldsDrop.Count - 1)
                        sd.Append(" ");
                }
                sd.AppendLine(";");
                
            }
            if (fieldsAlterDrop.Count > 0)
            {
                sd.Append("ALTER TABLE ");
                sd.Append(currentTable.TableName);
                sd.Append(" ");
                for (int i = 0; i < fieldsAlterDrop.Count; i++)
                {
                    sd.Append(fieldsAlterDrop[i]);
                    if (i < fieldsAlterDrop.Count - 1)
                        sd.Append(" ");
                }
                sd.AppendLine(";");
                
            }
            if (fieldsAlter.Count > 0)
            {
                sd.Append("ALTER TABLE ");
                sd.Append(currentTable.TableName);
                sd.Append(" ");
                for (int i = 0; i < fieldsAlter.Count; i++)
                {
                    sd.Append(fieldsAlter[i]);
                    if (i < fieldsAlter.Count - 1)
                        sd.Append(" ");
                }
                sd.AppendLine(";");
            }
            return sd.ToString();
        }

        /// <summary>
        /// Represents the part of the new command.
        /// </summary>
        /// <param name="currentTable">Current table definiton</param>
        /// <param name="currentField">Current field definition</param>
        /// <param name="newFieldName">New field name/</param>
        /// <returns>Returns the part of the new command.</returns>
        private string GetRenameFieldCommandPart(TableDefinition currentTable, FieldDefinition currentField, string newFieldName)
        {
            int num = 0;
            for (int i = 0; i < currentTable.Fields.Count; i++)
            {
                if (currentTable.Fields[i].UpperName == newFieldName.ToUpper())
                    num++;
                if (currentTable.Fields[i].UpperName == (newFieldName + num.ToString()).ToUpper())
                    num++;
            }
            if (num > 0)
                newFieldName = newFieldName + num.ToString();

            string oldName = currentField.Name;
            currentField.Name = newFieldName;

            string result = this.GetCreateFieldCommandPart(currentField, false);

            currentField.Name = oldName;

            return oldName + " " + result;
        }

        /// <summary>
        /// Represents the part of the new command.
        /// </summary>
        /// <param name="field">Field we want to create a new part command of.</param>
        /// <param name="freeTable">Determines if the table should be a free one.</param>
        /// <returns>Returns the part of the new command.</returns>
        private string GetCreateFieldCommandPart(FieldDefinition field, bool freeTable)
        {
            StringBuilder sd = new StringBuilder();
            sd.Append(field.Name);
            sd.Append(" ");
            switch (field.Type)
            {
                case DbType.Int32:
                    sd.Append("INTEGER");
                    break;
                case DbType.String:
                    if (field.IsCaseSensitive)
                        sd.Append("CHAR");
                    else
                        sd.Append("CICHAR");
                    break;
                case DbType.Decimal:
                    sd.Append("NUMERIC");
                    break;
                case DbType.Boolean:
                    sd.Append("LOGICAL");
                    break;
                case DbType.Int16:
                    sd.Append("SHORT");
                    break;
                case DbType.DateTime:
                    sd.Append("TIMESTAMP");
                    break;
                case DbType.Currency:
                    sd.Append("MONEY");
                    break;
                case DbType.Object:
                    sd.Append("MEMO");
                    break;
                default:
                    sd.Append(field.Type.ToString());
                    break;
            }
            sd.Append(" ");
            switch (field.Type)
            {
                case DbType.AnsiString:
                case DbType.String:
                case DbType.AnsiStringFixedLength:
                case DbType.StringFixedLength:

                    sd.Append("(");
                    sd.Append(field.Length.ToString());
                    sd.Append(") ");
                    break;
                case DbType.Decimal:

                    sd.Append("(");
                    sd.Append(field.Length.ToString());
                    sd.Append(",");
                    sd.Append(field.DecimalLength.ToString());
                    sd.Append(") ");
                    break;
            }
            if (!freeTable)
            {
                if (!field.IsNullable || field.PrimaryKey)
                    sd.Append(" CONSTRAINT NOT NULL");

                if (field.PrimaryKey)
                    sd.Append(" PRIMARY KEY");

                if (field.DefaultValue.Length > 0)
                    sd.Append(" DEFAULT '" + field.DefaultValue.Replace("'", "''") + "'");
            }
            return sd.ToString();
        }

        /// <summary>
        /// Gets the indexes of the table
        /// </summary>
        /// <param name="conn">Connection to the database.</param>
        /// <param name="tableName">Name of the table.</param>
        /// <returns>Retuns the indexes of the Table.</returns>
        private List<IndexDefinition> GetIndexDefinitions(AdsConnection conn, string tableName)
        {
            List<IndexDefinition> indexes = new List<IndexDefinition>();

            // <get the indexes as well
            IntPtr hTable;
            AdvantageClientEngine.ACE.AdsOpenTable90(conn.ConnectionHandle, tableName, tableName, (UInt16)0, (UInt16)0, (UInt16)0, (UInt16)0, 0, "", out hTable);
            UInt16 numIndexesFound = 50;
            IntPtr[] indexes2 = new IntPtr[50];
            for (int i = 0; i < indexes2.Length; i++)
                indexes2[i] = new IntPtr();

            AdvantageClientEngine.ACE.AdsGetAllIndexes(hTable, indexes2, ref numIndexesFound);

            for (int i = 0; i < numIndexesFound; i++)
            {
                if (indexes2[i] != IntPtr.Zero)
                {
                    UInt16 pbIsPrimaryKey;
                    AdvantageClientEngine.ACE.AdsIsIndexPrimaryKey(indexes2[i], out pbIsPrimaryKey);
                    if (pbIsPrimaryKey == 0) //remove primary key fields
                    {
                        IndexDefinition id = new IndexDefinition();

                        char[] name = new char[200];
                        UInt16 len = (UInt16)200;
                        AdvantageClientEngine.ACE.AdsGetIndexName(indexes2[i], name, ref len);

                        id.IndexName = new string(name, 0, len);
                        char[] expression = new char[500];
                        len = (UInt16)500;
                        AdvantageClientEngine.ACE.AdsGetIndexExpr(indexes2[i], expression, ref len);

                        id.IndexValue = new string(expression, 0, len);
                        id.IndexValue = id.IndexValue.Replace(';', ',');

                        UInt16 isASC;
                        AdvantageClientEngine.ACE.AdsIsIndexDescending(indexes2[i], out isASC);
                        if (isASC == 0) id.IsASC = true;
                        else id.IsASC = false;

                        UInt16 isUnique;
                        AdvantageClientEngine.ACE.AdsIsIndexUnique(indexes2[i], out isUnique);
                        if (isUnique > 0) id.IsUnique = true;
                        else id.IsUnique = false;

                        indexes.Add(id);
                    }
                }
            }
            AdvantageClientEngine.ACE.AdsCloseAllIndexes(hTable);
            AdvantageClientEngine.ACE.AdsCloseTable(hTable);

            return indexes;
        }

        /// <summary>
        /// Represents the part of the command.
        /// </summary>
        /// <param name="index">Index deffinition.</param>
        /// <param name="tableName">Name of the table.</param>
        /// <returns>Returns the part of create command.</returns>
        private string GetCreateIndexCommandPart(IndexDefinition index, string tableName)
        {
            StringBuilder sd = new StringBuilder("CREATE INDEX ");
            sd.Append(index.IndexName);
            sd.Append(" ON ");
            sd.Append(tableName);
            sd.Append(" ( ");
            sd.Append(index.IndexValue);

            if (!index.IsASC)
                sd.Append(" DESC");

            sd.Append(" )");

            if (index.IsUnique)
                sd.Append(" CANDIDATE");

            sd.Append(";");
            return sd.ToString();
        }

        /// <summary>
        /// Represents the part of table deffinition.
        /// </summary>
        /// <param name="oldTable">Table deffinition.</param>
        /// <param name="backupTableName">Name of the table backup.</param>
        /// <returns>Returns the part of table deffinition.</returns>
        private string GetBackupCommand(TableDefinition oldTable, string backupTableName)
        {
            StringBuilder sd = new StringBuilder();

            TableDefinition table = oldTable.Clone();
            table.TableName = backupTableName;
            table.Indixes.Clear();

            sd.AppendLine(this.GetCreateTableCommand(table,true));
            sd.AppendLine("INSERT INTO " + table.TableName + " SELECT * FROM " + oldTable.TableName + ";");
            return sd.ToString();
        }

        
        /// <summary>
        /// Converts an Advantage type to a DBType
        /// </summary>
        /// <param name="adsType"></param>
        /// <returns></returns>
        private DbType MapAdsTypeToDbType(UInt16 adsType)
        {
            DbType result = DbType.Object;
            switch (adsType)
            {
                case 1:
                    result = DbType.Boolean;
                    break;
                case 2:
                    result = DbType.Decimal;
                    break;
                case 3:
                    result = DbType.Date;
                    break;
                case 20:
                    result = DbType.String;
                    break;
                case 4:
                    result = DbType.String;
                    break;
                case 6:
                    result = DbType.Binary;
                    break;
                case 10:
                    result = DbType.Double;
                    break;
                case 11:
                    result = DbType.Int32;
                    break;
                case 12:
                    result = DbType.Int16;
                    break;
                case 14:
                    result = DbType.DateTime;
                    break;

                case 15:
                    result = DbType.Int32;
                    break;
                case 18:
                    result = DbType.Currency;
                    break;
                case 21:
                    result = DbType.Int64;
                    break;
                case 22:
                    result = DbType.DateTime;
                    break;
            }
            return result;
        }
        /// <summary>
        /// Converts a DBType to an Advantage type
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private UInt16 MapDbTypeToAdsType(DbType type)
        {
            UInt16 result = 0;
            switch (type)
            {
                case DbType.Boolean:
                    result = 1;
                    break;
                case DbType.Decimal:
                    result = 2;
                    break;
                case DbType.Date:
                    result = 3;
                    break;
                case DbType.String:
                    result = 4;
                    break;
                case DbType.Binary:
                    result = 6;
                    break;
                case DbType.Double:
                    result = 10;
                    break;
                case DbType.Int32:
                    result = 11;
                    break;
                case DbType.Int16:
                    result = 12;
                    break;
                case DbType.DateTime:
                    result = 14;
                    break;

                case DbType.Currency:
                    result = 18;
                    break;
                case DbType.Int64:
                    result = 21;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Creates a new Name of the backup table.
        /// </summary>
        /// <param name="oldTable">The old table deffinition.</param>
        /// <returns>Returns the new name of the backup table.</returns>
        public string CreateBackupTableName(TableDefinition oldTable)
        {
            return "[Backup\\" + oldTable.TableName + DateTime.Now.ToString("_yyyyMMdd_HHmmss") + "]";
        }
        /// <summary>
        /// Creates a table backup.
        /// </summary>
        /// <param name="connection">Connection to the database.</param>
        /// <param name="oldTable">The old table deffinition.</param>
        /// <returns>Returns the backup table.</returns>
        public string BackupTable(AdsConnection connection, TableDefinition oldTable)
        {
            string backupTableName = this.CreateBackupTableName(oldTable);
            
            AdsCommand cmd = connection.CreateCommand();
            cmd.CommandText = this.GetBackupCommand(oldTable, backupTableName);
            cmd.ExecuteNonQuery();
            cmd.Dispose();
            
            return backupTableName;
        }
        #endregion

    }
}
