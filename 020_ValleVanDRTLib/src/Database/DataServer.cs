/*
 * Keeps a query's result set in memory and moves an xBase-style record pointer over it, reading
 * and writing fields of the row under the pointer. Open fills a DataTable through an adapter and
 * wraps it in a DataView. All navigation and field access go through that view, so Sort and Filter
 * change which row a record number means. Commit first builds delete, insert and update statements
 * from SourceTableInfo and ColumnInfo for any command the adapter lacks, then sends the pending
 * row changes back to the database. A caller must Open before navigating and must set both info
 * arrays before the first Commit.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using Advantage.Data.Provider;

namespace ValleVan.DRTLib.Database
{
    /// <summary>
    /// Table, view, adapter and recNo form one state that Open creates and Close discards; every
    /// other member works on it and returns false, null, 0 or an empty string when it is absent.
    /// </summary>
    public class DataServer
    {
        /// <summary>
        /// Set by Connection or by Open, and given both to the adapter and to every generated
        /// command.
        /// </summary>
        private AdsConnection externalConnection;

        private DataTable _internalDataTable;
        public DataTable DataTable
        {
            get { { return _internalDataTable; } }
        }
        /// <summary>
        /// RecNo counts rows of this view in its current sort and filter order, not rows of the
        /// table.
        /// </summary>
        private DataView internalDataView;
        private AdsDataAdapter internalDataAdapter;

        private string tableName;
        public string TableName
        {
            get { return tableName; }
            set { tableName = value; }
        }

        /// <summary>
        /// Without this array Commit builds no commands, and Update then has no statements to send.
        /// </summary>
        private DataServerSourceTableInfo[] sourceTableInfo;
        public DataServerSourceTableInfo[] SourceTableInfo
        {
            get { return sourceTableInfo; }
            set { sourceTableInfo = value; }
        }

        /// <summary>
        /// Each entry's FieldNameInSelect becomes both a parameter name and that parameter's source
        /// column in the generated commands.
        /// </summary>
        private DataServerColumnInfo[] columnInfo;
        public DataServerColumnInfo[] ColumnInfo
        {
            get { return columnInfo; }
            set { columnInfo = value; }
        }

        /// <summary>
        /// Zero-based view position: -1 means before the first row (BOF), and Count or more means
        /// past the last (EOF). Skip writes the field directly to reach -1, because the RecNo
        /// setter raises negatives to 0.
        /// </summary>
        private Int32 recNo = 0;

        public DataServer()
        {
        }

        /// <summary>
        /// AddNew places the new row at the view's last position, where RecNo is pointed; adding it
        /// to the table's Rows makes Commit see it as an added row.
        /// </summary>
        public Boolean Append()
        {
            if (_internalDataTable == null) return false;
            if (internalDataView == null) return false;
            DataRowView newRow = internalDataView.AddNew();
            RecNo = internalDataView.Count - 1;
            _internalDataTable.Rows.Add(newRow.Row);
            return true;
        }

        /// <summary>
        /// An empty set reads as both BOF and EOF; otherwise only the -1 that Skip writes makes
        /// this true.
        /// </summary>
        public Boolean BOF
        {
            get 
            { 
                if (internalDataView == null) return true;
                if (internalDataView.Count == 0) return true;
                return (RecNo < 0);
            }
        }

        /// <summary>
        /// Emits one DELETE per table that allows it, all in a single command text. Example: table
        /// ORDERS with id ID in the table and ORD_ID in the select gives "DELETE FROM ORDERS WHERE
        /// ID = :ORD_ID;", and the ORD_ID parameter binds to the deleted row's ORD_ID column.
        /// </summary>
        protected void BuildDeleteCommand()
        {
            // Leaving DeleteCommand null makes Commit try to build it again on the next call.
            if ((Object)internalDataAdapter == null) return;
            if (this.SourceTableInfo == null) return;
            if (this.ColumnInfo == null) return;

            StringBuilder sbCmd = new StringBuilder("");
            AdsParameterCollection sbParms = new AdsParameterCollection();

            StringBuilder sbWhere;
            foreach (DataServerSourceTableInfo ti in this.SourceTableInfo)
            {
                if (!ti.AllowDelete) continue;
                sbWhere = new StringBuilder();

                sbWhere.Append("DELETE FROM ");
                sbWhere.Append(ti.Name);

                // Only the column whose select name equals the table's id select name gets a
                // parameter, because only the key appears in the WHERE clause.
                foreach (DataServerColumnInfo ci in this.ColumnInfo)
                {
                    if (ci.SourceTableName == ti.Name)
                    {
                        if (ci.FieldNameInSelect == ti.IdFieldNameInSelect)
                            sbParms.Add(new AdsParameter(ci.FieldNameInSelect, ci.DataType, -1, ci.FieldNameInSelect));
                    }
                }

                sbWhere.Append(" WHERE ");
                sbWhere.Append(ti.IdFieldNameInSourceTable);
                sbWhere.Append(" = :");
                sbWhere.Append(ti.IdFieldNameInSelect);
                sbWhere.Append(";");

                sbCmd.AppendLine(sbWhere.ToString());
            }

            // When no table allows delete, DeleteCommand stays null.
            if (sbCmd.Length > 0)
            {
                this.internalDataAdapter.DeleteCommand = new AdsCommand(sbCmd.ToString());
                this.internalDataAdapter.DeleteCommand.Connection = this.externalConnection;
                foreach (AdsParameter p in sbParms) this.internalDataAdapter.DeleteCommand.Parameters.Add(p);
            }
        }

        /// <summary>
        /// Lists every column mapped to the table, paired in order with its select-name parameter.
        /// Example: ITEMS with NAME from ITEM_NAME and QTY from ITEM_QTY gives "INSERT INTO ITEMS
        /// (NAME, QTY) VALUES (:ITEM_NAME, :ITEM_QTY);".
        /// </summary>
        protected void BuildInsertCommand()
        {
            if ((Object)internalDataAdapter == null) return;
            if (this.SourceTableInfo == null) return;
            if (this.ColumnInfo == null) return;

            StringBuilder sbCmd = new StringBuilder("");
            AdsParameterCollection sbParms = new AdsParameterCollection();

            StringBuilder sbColNames, sbLocsNames;
            StringBuilder sbValues;
            Boolean First;
            foreach (DataServerSourceTableInfo ti in this.SourceTableInfo)
            {
                if (!ti.AllowInsert) continue;
                sbColNames = new StringBuilder();
                sbLocsNames = new StringBuilder();
                sbValues = new StringBuilder();

                sbValues.Append("INSERT INTO ");
                sbValues.Append(ti.Name);

                First = true;
                foreach (DataServerColumnInfo ci in this.ColumnInfo)
                {
                    if (ci.SourceTableName == ti.Name)
                    {
                        if (!First)
                        {
                            sbColNames.Append(", ");
                            sbLocsNames.Append(", ");
                        }
                        sbColNames.Append(ci.FieldNameInSourceTable);
                        sbLocsNames.Append(":");
                        sbLocsNames.Append(ci.FieldNameInSelect);
                        First = false;
                        sbParms.Add(new AdsParameter(ci.FieldNameInSelect, ci.DataType, -1, ci.FieldNameInSelect));
                    }
                }

                sbValues.Append(" (");
                sbValues.Append(sbColNames.ToString());
                sbValues.Append(") VALUES (");
                sbValues.Append(sbLocsNames.ToString());
                sbValues.Append(");");

                if (First == false) sbCmd.AppendLine(sbValues.ToString());
            }

            if (sbCmd.Length > 0)
            {
                this.internalDataAdapter.InsertCommand = new AdsCommand(sbCmd.ToString());
                this.internalDataAdapter.InsertCommand.Connection = this.externalConnection;
                foreach (AdsParameter p in sbParms) this.internalDataAdapter.InsertCommand.Parameters.Add(p);
            }
        }

        /// <summary>
        /// SET lists only UpdateField columns, but a parameter is added for every column of the
        /// table, which includes the id column the WHERE clause needs. Example: ITEMS with
        /// updatable QTY from ITEM_QTY and id ID from ITEM_ID gives "UPDATE ITEMS SET QTY =
        /// :ITEM_QTY WHERE ID = :ITEM_ID;".
        /// </summary>
        protected void BuildUpdateCommand()
        {
            if ((Object)internalDataAdapter == null) return;
            if (this.SourceTableInfo == null) return;
            if (this.ColumnInfo == null) return;

            StringBuilder sbCmd = new StringBuilder("");
            AdsParameterCollection sbParms = new AdsParameterCollection();

            StringBuilder sbUpdate;
            Boolean First;
            foreach (DataServerSourceTableInfo ti in this.SourceTableInfo)
            {
                if (!ti.AllowUpdate) continue;
                sbUpdate = new StringBuilder();

                sbUpdate.Append("UPDATE ");
                sbUpdate.Append(ti.Name);
                sbUpdate.Append(" SET ");

                First = true;
                foreach (DataServerColumnInfo ci in this.ColumnInfo)
                {
                    if (ci.SourceTableName == ti.Name)
                    {
                        if (ci.UpdateField)
                        {
                            if (!First) sbUpdate.Append(", ");
                            sbUpdate.Append(ci.FieldNameInSourceTable);
                            sbUpdate.Append(" = :");
                            sbUpdate.Append(ci.FieldNameInSelect);
                            First = false;
                        }
                        sbParms.Add(new AdsParameter(ci.FieldNameInSelect, ci.DataType, -1, ci.FieldNameInSelect));
                    }
                }

                sbUpdate.Append(" WHERE ");
                sbUpdate.Append(ti.IdFieldNameInSourceTable);
                sbUpdate.Append(" = :");
                sbUpdate.Append(ti.IdFieldNameInSelect);
                sbUpdate.Append(";");

                // A table with no UpdateField column emits nothing, since an empty SET list could
                // not run.
                if (First == false) sbCmd.AppendLine(sbUpdate.ToString());
            }

            if (sbCmd.Length > 0)
            {
                this.internalDataAdapter.UpdateCommand = new AdsCommand(sbCmd.ToString());
                this.internalDataAdapter.UpdateCommand.Connection = this.externalConnection;
                foreach (AdsParameter p in sbParms) this.internalDataAdapter.UpdateCommand.Parameters.Add(p);
            }
        }

        /// <summary>
        /// Leaves the connection and both info arrays in place, so Open can run again with a null
        /// connection argument and reuse the stored one.
        /// </summary>
        public void Close()
        {
            if (internalDataView != null)
            {
                internalDataView.Dispose();
                internalDataView = null;
            }
            if (_internalDataTable != null)
            {
                _internalDataTable.Dispose();
                _internalDataTable = null;
            }
            if ((Object)internalDataAdapter != null)
            {
                internalDataAdapter.Dispose();
                internalDataAdapter = null;
            }
        }

        /// <summary>
        /// Each command is built only while the adapter lacks it, so the build happens once per
        /// adapter, and again after Open creates a new adapter. A failed write surfaces as an
        /// exception from Update; once Update runs, the method returns true.
        /// </summary>
        public Boolean Commit()
        {
            if ((Object)internalDataAdapter == null) return false;
            if (_internalDataTable == null) return false;

            if ((Object)internalDataAdapter.DeleteCommand == null) BuildDeleteCommand();
            if ((Object)internalDataAdapter.InsertCommand == null) BuildInsertCommand();
            if ((Object)internalDataAdapter.UpdateCommand == null) BuildUpdateCommand();

            // The adapter sends each added, modified and deleted row through the matching
            // generated command.
            internalDataAdapter.Update(_internalDataTable);

            return true;
        }

        public AdsConnection Connection
        {
            get { return this.externalConnection; }
            set { this.externalConnection = value; }
        }

        /// <summary>
        /// The deleted row leaves the view's current rows, so Count drops and the same RecNo then
        /// points at the following row, or at EOF if it was the last.
        /// </summary>
        public Boolean Delete()
        {
            if (_internalDataTable == null) return false;
            if (internalDataView == null) return false;
            if (BOF || EOF) return false;
            internalDataView[RecNo].Delete();
            return true;
        }

        /// <summary>
        /// True for the Count that Skip writes and for the Count + 1 the RecNo setter can store.
        /// </summary>
        public Boolean EOF
        {
            get
            {
                if (internalDataView == null) return true;
                if (internalDataView.Count == 0) return true;
                return (RecNo >= internalDataView.Count);
            }
        }

        public int FCount
        {
            get 
            {
                if (_internalDataTable == null) return 0;
                if (_internalDataTable.Columns == null) return 0;
                return _internalDataTable.Columns.Count;
            }
        }

        /// <summary>
        /// Returns null both when the pointer is off the rows and when the position is past the
        /// last column; a database null comes back as DBNull.Value.
        /// </summary>
        public object FieldGet(int fieldNo)
        {
            object retValue = null;
            if (EOF || BOF) return null;
            if (fieldNo >= FCount) return null;
            retValue = internalDataView[RecNo][fieldNo];
            return retValue;
        }

        public object FieldGetByName(string fieldName)
        {
            object retValue = null;
            if (EOF || BOF) return null;
            // IndexOf gives -1 for an unknown name, which leaves retValue null.
            int fieldNo = _internalDataTable.Columns.IndexOf(fieldName);
            if (fieldNo >= 0) retValue = internalDataView[RecNo][fieldNo];
            return retValue;
        }

        public string FieldName(int fieldPos)
        {
            // A position past the last column yields an empty string rather than an exception.
            if (_internalDataTable == null || _internalDataTable.Columns == null) return "";
            if (fieldPos >= _internalDataTable.Columns.Count) return "";
            return _internalDataTable.Columns[fieldPos].ColumnName;
        }

        public int FieldPos(string fieldName)
        {
            if (_internalDataTable == null) return -1;
            if (_internalDataTable.Columns == null) return -1;
            // The name indexer returns null for an unknown column, which becomes -1.
            DataColumn c = _internalDataTable.Columns[fieldName];
            if (c == null) return -1;
            return c.Ordinal;
        }

        /// <summary>
        /// The value changes only the in-memory row; it reaches the database on the next Commit.
        /// </summary>
        public Boolean FieldPut(int fieldNo, Object fieldValue)
        {
            if (EOF || BOF) return false;
            if (fieldNo >= FCount) return false;
            internalDataView[RecNo][fieldNo] = fieldValue;
            return true;
        }

        public Boolean FieldPutByName(string fieldName, Object fieldValue)
        {
            if (EOF || BOF) return false;
            // An unknown name returns false and writes nothing.
            int FieldPos = _internalDataTable.Columns.IndexOf(fieldName);
            if (FieldPos < 0) return false;
            internalDataView[RecNo][FieldPos] = fieldValue;
            return true;
        }

        /// <summary>
        /// Changing the filter changes which rows the view holds but leaves RecNo as it was, so the
        /// pointer may then sit on another row or past the end.
        /// </summary>
        public string Filter
        {
            get
            {
                if (internalDataView == null) return "";
                return internalDataView.RowFilter;
            }
            set
            {
                if (internalDataView == null) return;
                internalDataView.RowFilter = value;
            }
        }

        public Boolean GoBottom()
        {
            if (internalDataView == null) return false;
            // On an empty view this asks for -1, which the setter raises to 0; EOF still holds
            // because Count is 0.
            RecNo = internalDataView.Count - 1;
            return true;
        }

        public Boolean GoTop()
        {
            if (internalDataView == null) return false;
            RecNo = 0;
            return true;
        }

        /// <summary>
        /// A null connection argument reuses the stored connection. Fill loads every row up front,
        /// and a new adapter means commands built for the previous one are gone.
        /// </summary>
        public Boolean Open(string cmd, AdsConnection connection)
        {
            if ((Object)connection != null) externalConnection = connection;
            if ((object)externalConnection == null) return false;

            Close();
            _internalDataTable = new DataTable();
            internalDataAdapter = new AdsDataAdapter(cmd, this.externalConnection);
            internalDataAdapter.Fill(_internalDataTable);
            internalDataView = new DataView(_internalDataTable);
            GoTop();
            return true;
        }

        public Int32 RecCount
        { 
            get
            {
                if (internalDataView == null) return 0;
                return internalDataView.Count;
            }
        }

        public Int32 RecNo
        {
            // Example with Count 5: setting 3 stores 3, setting 5 stores 5 (EOF), setting 7 stores
            // 6, and setting -3 stores 0.
            get 
            { 
                return recNo;
            }
            set
            {
                if (internalDataView == null)
                {
                    recNo = -1;
                }
                else if (value < 0) 
                {
                    recNo = 0;
                }
                else if (internalDataView.Count < value) 
                {
                    recNo = internalDataView.Count + 1;
                }
                else
                    recNo = value; 
            }
        }

        /// <summary>
        /// Example with Count 5 at RecNo 3: Skip(1) gives 4 and true, Skip(2) stores 5 and returns
        /// false (EOF), and Skip(-4) stores -1 and returns false (BOF).
        /// </summary>
        public Boolean Skip(int records)
        {
            if (internalDataView == null) return false;
            if (records < 0)
            {
                if (RecNo + records < 0)
                {
                    recNo = -1;
                    return false;
                }
                RecNo = RecNo + records;
            }
            else
            {
                if (RecNo + records >= internalDataView.Count)
                {
                    recNo = internalDataView.Count;
                    return false;
                }
                RecNo = RecNo + records;
            }
            return true;
        }

        /// <summary>
        /// As with Filter, re-sorting keeps the number in RecNo, so it can now name a different
        /// row.
        /// </summary>
        public string Sort
        {
            get
            {
                if (internalDataView == null) return "";
                return internalDataView.Sort;
            }
            set
            {
                if (internalDataView == null) return;
                internalDataView.Sort = value;
            }
        }

        /// <summary>
        /// Same as Commit, kept as a second name for the save operation.
        /// </summary>
        public Boolean Update()
        {
            return Commit();
        }
    }

    /// <summary>
    /// Describes one base table behind the select. Name must equal each matching ColumnInfo
    /// SourceTableName exactly, since the builders compare with ==.
    /// </summary>
    public class DataServerSourceTableInfo
    {
        private string sTableName;
        public string Name
        {
            get { return sTableName; }
            set { sTableName = value; }
        }
        
        private string sIdFieldNameInSourceTable;
        public string IdFieldNameInSourceTable
        {
            get { return sIdFieldNameInSourceTable; }
            set { sIdFieldNameInSourceTable = value; }
        }

        private string sIdFieldNameInSelect;
        public string IdFieldNameInSelect
        {
            get { return sIdFieldNameInSelect; }
            set { sIdFieldNameInSelect = value; }
        }

        private bool bAllowDelete;
        public bool AllowDelete
        {
            get { return bAllowDelete; }
            set { bAllowDelete = value; }
        }

        private bool bAllowInsert;
        public bool AllowInsert
        {
            get { return bAllowInsert; }
            set { bAllowInsert = value; }
        }
        
        private bool bAllowUpdate;
        public bool AllowUpdate
        {
            get { return bAllowUpdate; }
            set { bAllowUpdate = value; }
        }

        /// <summary>
        /// All three writes are allowed by default, so a table is written back unless a caller
        /// clears a flag.
        /// </summary>
        public DataServerSourceTableInfo()
        {
            this.AllowDelete = true;
            this.AllowInsert = true;
            this.AllowUpdate = true;
        }
    }
}
