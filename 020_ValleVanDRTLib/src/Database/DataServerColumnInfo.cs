using System.Data;

namespace ValleVan.DRTLib.Database
{
    /// <summary>
    /// Describes one column of the select and where it is written back: DataServer builds a parameter
    /// named FieldNameInSelect of DataType for the column FieldNameInSourceTable of SourceTableName.
    /// </summary>
    public class DataServerColumnInfo
    {
        private string sSourceTableName;
        public string SourceTableName
        {
            get { return sSourceTableName; }
            set { sSourceTableName = value; }
        }

        private string sFieldNameInSelect;
        public string FieldNameInSelect
        {
            get { return sFieldNameInSelect; }
            set { sFieldNameInSelect = value; }
        }

        private string sFieldNameInSourceTable;
        public string FieldNameInSourceTable
        {
            get { return sFieldNameInSourceTable; }
            set { sFieldNameInSourceTable = value; }
        }

        private DbType dataType;
        public DbType DataType
        {
            get { return dataType; }
            set { dataType = value; }
        }

        private bool bUpdateField;
        /// <summary>
        /// Whether UPDATE sets the column; the id column is only matched, so its callers clear it.
        /// </summary>
        public bool UpdateField
        {
            get { return bUpdateField; }
            set { bUpdateField = value; }
        }

        public DataServerColumnInfo()
        {
            this.UpdateField = true;
        }
    }
}
