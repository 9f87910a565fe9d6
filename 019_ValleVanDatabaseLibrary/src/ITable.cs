/*
 * Declares the options and contracts for creating and altering database schemas. The three enums
 * choose whether an alter keeps a backup, and what happens to fields missing from the new
 * definition or whose type changed. IDatabaseController checks and creates databases and reads a
 * table's definition back. IDatabaseCommandBuilder turns definitions into create or alter
 * statements. IDatabaseAccess names the same default-connection methods as AdsController, using
 * generic ADO.NET types.
 */
namespace ValleVan.DatabaseLibrary
{
    public enum AlterTableEnum
    {
        NoBackup,
        Backup
    }
    public enum AlterTableUnusedFieldsBehaviorEnum
    {
        KeepFields,
        DropFields,
        RenameFields
    }
    public enum AlterTableFieldTypeChangedBehaviorEnum
    {
        KeepOriginalField,
        DropOriginalFields,
        RenameOriginalFields
    }

    public interface IDatabaseController
    {
        void CheckDatabase(DatabaseDefinition dd);
        void CreateDatabase(string databaseName, string filePath, string password);
        /// <summary>
        /// creates a TableDefintion from an existing Table
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        TableDefinition GetTableDefinition(string tableName);
    }

    public interface IDatabaseCommandBuilder
    {
        string GetCreateTableCommand(TableDefinition table);

        /// <summary>
        /// Compares the current definition with the target one, and the three enum arguments decide
        /// the backup and the handling of dropped or retyped fields.
        /// </summary>
        string GetAlterTableCommand(TableDefinition currentTable, TableDefinition newTable, AlterTableEnum alterTableEnum, AlterTableUnusedFieldsBehaviorEnum unusedFieldsBehavior, AlterTableFieldTypeChangedBehaviorEnum typeChangedBehavior);
    }

    public interface IDatabaseAccess
    {
        void CloseDefaultConnection();
        void InitDefaultConnection();
        System.Data.IDbConnection GetDefaultConnection();
        System.Data.IDbCommand CreateDefaultCommand();
    }

}
