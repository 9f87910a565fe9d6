/*
 * Binds a report data source to an ODBC query. It opens or reuses a shared connection, lets the
 * user build a tree of SQL tables under one primary table, and turns that tree plus user-edited
 * clauses into a SELECT statement. UpdateSQLStatement regenerates the FROM and WHERE clauses
 * whenever tables are added or removed, while Menu_SetSQL stores hand-edited clauses and sets
 * change flags that make later regeneration ask before overwriting them. ExecuteSQLStatement
 * evaluates parameter code blocks, numbers the used columns after the user columns, and runs the
 * statement asynchronously. ForceFillBuffer then copies fetched rows through CopyDataBuffer2DBF.
 * Credentials stay encrypted in fields and are written by ExportCfg along with clauses, parameters
 * and the primary table.
 */
using System;
using Vulcan;
using Vulcan.Internal;
using CalvaVex.Classmate;
using Codeblocks;
using static VulcanRTFuncs.Functions;
using static VeltaTro.Functions;
using static CalvaVex_Classmate_Function.Functions;
using static CalvaVex_Classmate_Gui.Functions;
using static PririZa.Functions;
using static BrariRo.Functions;

#pragma warning disable CS1591

namespace CalvaVex.ReportPro3
{
    public partial class rpSQLQuery : rpRDDTable
    {
        /// <summary>
        /// Connection shared through rpFindSQLConnection and rpAddSQLConnection, so several queries
        /// on the same data source can hold one object; it is released with rpCloseSQLConnection
        /// rather than closed directly.
        /// </summary>
        public rpSQLConnection oConnection;

        /// <summary>
        /// Created on the first ExecuteSQLStatement and reused afterwards, being closed before each
        /// new execution; null until then, which Close and AllAddFields2List check for.
        /// </summary>
        protected rpSQLStatement oStmt;

        /// <summary>
        /// Root of the SQL table tree; the FROM and WHERE clauses are generated from it, and while
        /// it is null the menu offers to add a primary table.
        /// </summary>
        public rpSQLTable oPrimary;

        /// <summary>
        /// Fields gathered from the primary table tree, numbered by nID in AllAddFields2List; nFlds
        /// caches their count and is recomputed wherever the array is rebuilt.
        /// </summary>
        public __Array aFlds;

        protected uint nFlds;

        /// <summary>
        /// Rebuilt on every execution with one empty field per user column counted by
        /// CalcUserColumns; these columns take result positions 1..nUserCols ahead of the table
        /// fields.
        /// </summary>
        protected __Array aUserCols;

        protected uint nUserCols;

        /// <summary>
        /// Stored encrypted; it is decrypted only while a connection string is built, and
        /// re-encrypted from what the connection reports after a connect.
        /// </summary>
        public string cUserID;

        public string cPassword;

        public string cSQLUserCols;

        public bool lSQLDistinct;

        public string cSQLFrom;

        public string cSQLWhere;

        public string cSQLFilter;

        public string cSQLGroupBy;

        public string cSQLHaving;

        public string cSQLUnion;

        public string cSQLOrderBy;

        /// <summary>
        /// Identifier quote taken from the connection's IdentifierQuoteChar and placed around every
        /// table and column name in generated SQL and sort clauses.
        /// </summary>
        public string cSQLColDelim;

        public bool lNullAsDefault;

        /// <summary>
        /// Set by Menu_SetSQL when the user's FROM text differs case-insensitively from the stored
        /// one; UpdateSQLStatement then asks before replacing the user's clause.
        /// </summary>
        public bool lFromChg;

        /// <summary>
        /// Same role as lFromChg for the WHERE clause.
        /// </summary>
        public bool lWhereChg;

        /// <summary>
        /// Not read here apart from being exported with the other flags.
        /// </summary>
        public bool lOrderChg;

        /// <summary>
        /// Query parameters; each supplies a code block evaluated just before execution, and a
        /// change in any value makes RefreshDataOnTrigger rebuild the data.
        /// </summary>
        public __Array aSQLParams;

        /// <summary>
        /// Only consulted when nBufferType is 1; with type 2 the work area's own EOF applies.
        /// </summary>
        protected bool lEOF;

        protected int nRecord;

        /// <summary>
        /// Picks how EOF and RecNo answer: 1 uses lEOF and nRecord, 2 defers to the work area, and
        /// any other value makes EOF report false.
        /// </summary>
        protected uint nBufferType;

        /// <summary>
        /// No integer attribute is supported, so every request reports failure and leaves nResult
        /// unchanged.
        /// </summary>
        public override bool GetIntAttribute(uint nAttribute, ref int nResult)
        {
            return false;
        }

        #region AddFields2List
        /// <summary>
        /// Pushes this query's fields into the caller's list by evaluating AddToListBlock over
        /// aFlds; the bag carries the target list into the block. Refused when the base flag
        /// lRejectAddInfo2List is set.
        /// </summary>
        public override bool AddFields2List(__Array aList)
        {
            var l = new SqlParamBag {
                aList = aList
            };

            if (lRejectAddInfo2List)
            {
                return false;
            }

            AEval(aFlds, new AddToListBlock( l ));

            return true;
        }
        #endregion

        /// <summary>
        /// False when no connection has been assigned yet, otherwise whatever the shared connection
        /// reports.
        /// </summary>
        public override bool Connected
        {
            get
            {
                if (oConnection == null)
                {
                    return false;
                }

                return oConnection.Connected;
            }
        }

        /// <summary>
        /// Attribute 1011 answers with the class name of the table type, attribute 3000 with the
        /// cTable file name; all others report failure and leave cResult untouched.
        /// </summary>
        public override bool GetStringAttribute(uint nAttribute, ref string cResult)
        {
            if (nAttribute == 1011)
            {
                cResult = "rpSQLTable";
                return true;
            }

            if (nAttribute == 3000)
            {
                cResult = cTable;
                return true;
            }

            return false;
        }

        #region Menu_AddSQLTable
        /// <summary>
        /// Menu entry point; oWindow and aNames are read from the Clipper-style parameter array,
        /// missing ones becoming NIL.
        /// </summary>
        [ClipperCallingConvention(new string[] { "oWindow", "aNames" })]
        public virtual __Usual Menu_AddSQLTable( params __Usual[] __params )
        {
            __Usual oWindow = (__params != null && __params.Length > 0 ? __params[0] : __Usual._NIL);
            __Usual aNames = (__params != null && __params.Length > 1 ? __params[1] : __Usual._NIL);
            // A null parent with empty table and name makes the new table the primary one, with
            // the table chosen interactively by SelectSource.
            AddSQLTable( (cWindow) __Usual.ToObject( oWindow ), (rpSQLTable) null, "", "", (__Array) aNames );
            return __Usual._NIL;
        }
        #endregion

        #region AddSQLTable
        /// <summary>
        /// Creates a table node and lets the user pick its source; on success it is hooked into the
        /// tree, the configuration dialog is updated, and FROM/WHERE are regenerated. Returns null,
        /// leaving the tree unchanged, when selection fails.
        /// </summary>
        public virtual rpSQLTable AddSQLTable(cWindow oWindow, rpSQLTable oParent, string cTable, string cName, __Array aNames)
        {
            rpSQLTable oTable = new rpSQLTable(this, oParent);

            if (oTable.SelectSource(oWindow, cDriver, cTable, cName, aNames))
            {
                if (oParent == null)
                {
                    // With no parent the new table replaces oPrimary; the menu offers this only
                    // while oPrimary is null.
                    oPrimary = oTable;
                    oDataSource.RebuildTableList();
                }
                else
                {
                    AAdd(oParent.aChildTables, oTable);
                    oDataSource.RebuildTableList();
                    // Runs after the table list is rebuilt, so relation choice sees the new child
                    // in the list.
                    oTable.AutoSelectRelation();
                }

                // Only the section configuration dialog shows the table tree; primary tables are
                // added under this query, children under their parent.
                if (IsInstanceOf(oWindow, "RPBASESECTIONCFGDLG"))
                {
                    rpBaseSectionCFGDlg oCfgDlg = (rpBaseSectionCFGDlg) oWindow;

                    if (oParent == null)
                    {
                        oCfgDlg.AddChild( this, oTable, -1, true );
                    }
                    else
                    {
                        oCfgDlg.AddChild( oParent, oTable, -1, false );
                    }
                }

                // Regenerates clauses from the changed tree, possibly asking the user if the
                // clauses were edited by hand.
                UpdateSQLStatement();

                return oTable;
            }

            return null;
        }
        #endregion

        /// <summary>
        /// No integer attribute can be set; every call reports failure.
        /// </summary>
        public override bool SetIntAttribute(uint nAttribute, int nValue)
        {
            return false;
        }

        #region SkipPrior
        /// <summary>
        /// Steps back by jumping to nLastRec rather than moving one record, then does the same for
        /// every child table.
        /// </summary>
        public override bool SkipPrior()
        {
            GoTo( nLastRec );

            for (uint nTable = 1;nTable <= nChildTables;++nTable)
            {
                rpRDDTable oTable = (rpRDDTable) __Usual.ToObject( aChildTables.__GetElement( (int)nTable - 1 ) );
                oTable.SkipPrior();
            }

            return true;
        }
        #endregion

        #region TagUsedFields
        /// <summary>
        /// Lets each SQL parameter mark the fields its expressions use before the base class tags
        /// its own, so fields referenced only by parameters still count as used.
        /// </summary>
        public override void TagUsedFields(__Array aFlds, uint nFlds)
        {
            uint nParams = ALen( aSQLParams );

            for (uint nParam = 1;nParam <= nParams;++nParam)
            {
                rpSQLParameter oParam = (rpSQLParameter) __Usual.ToObject( aSQLParams.__GetElement( (int)nParam - 1 ) );
                oParam.TagUsedFields( aFlds, nFlds );
            }

            base.TagUsedFields( aFlds, nFlds );
        }
        #endregion

        /// <summary>
        /// Adds the primary table tree, then each child table, to aList; refused when
        /// lRejectAddInfo2List is set.
        /// </summary>
        public override bool AllAddTables2List(__Array aList)
        {
            if (lRejectAddInfo2List)
            {
                return false;
            }

            if (oPrimary != null)
            {
                oPrimary.AllAddTables2List( aList );
            }

            uint nChildren = ALen( aChildTables );
            for (uint nTable = 1;nTable <= nChildren;++nTable)
            {
                rpRDDTable oTable = (rpRDDTable) __Usual.ToObject( aChildTables.__GetElement( (int)nTable - 1 ) );
                oTable.AllAddTables2List( aList );
            }

            return true;
        }

        /// <summary>
        /// Answer depends on nBufferType; see that field.
        /// </summary>
        public override bool EOF
        {
            get
            {
                if (nBufferType == 1)
                {
                    return lEOF;
                }
                else if (nBufferType == 2)
                {
                    return base.EOF;
                }

                return false;
            }
        }

        /// <summary>
        /// Only attribute 3000, the cTable file name, can be set.
        /// </summary>
        public override bool SetStringAttribute(uint nAttribute, string cValue)
        {
            if (nAttribute == 3000)
            {
                cTable = cValue;
                return true;
            }

            return false;
        }

        #region AllAddFields2List
        /// <summary>
        /// Rebuilds aFlds from the primary table tree and then reports fields to aList. Old
        /// statement bindings are dropped first so the driver no longer writes into the field
        /// buffers that are freed next.
        /// </summary>
        public override bool AllAddFields2List(__Array aList)
        {
            if (lRejectAddInfo2List)
            {
                return false;
            }

            // free old fields

            if (oStmt != null)
            {
                // SQL_UNBIND releases the column bindings made on the statement; freeing buffers
                // while still bound would leave the driver pointing at released memory.
                oStmt.FreeStmt( SQL_UNBIND );
            }

            nFlds = ALen( aFlds );
            for (uint nFld = 1;nFld <= nFlds;++nFld)
            {
                rpSQLField oField = (rpSQLField) __Usual.ToObject( aFlds.__GetElement( (int)nFld - 1 ) );
                oField.FreeBuffers();
            }
            // Empties the array after freeing each buffer, so a later failure cannot free the same
            // fields twice.
            ASize( aFlds, 0 );
            nFlds = 0;

			// Add

			if (oPrimary != null)
            {
                oPrimary.AllAddFields2List( aFlds );
                nFlds = ALen( aFlds );

                for (uint nFld = 1;nFld <= nFlds;++nFld)
                {
                    rpSQLField oField = (rpSQLField) __Usual.ToObject( aFlds.__GetElement( (int)nFld - 1 ) );
                    // Field IDs are 1-based positions in aFlds, e.g. the third field gathered gets
                    // nID 3.
                    oField.nID = nFld;
                }
            }

            // Called after the rebuild so the list receives the fresh fields rather than the freed
            // ones.
            AddFields2List( aList );

            uint nChildren = ALen( aChildTables );
            for (uint nTable = 1;nTable <= nChildren;++nTable)
            {
                rpRDDTable oTable = (rpRDDTable) __Usual.ToObject( aChildTables.__GetElement( (int)nTable - 1 ) );
                oTable.AllAddFields2List( aList );
            }

            return true;
        }
        #endregion

        #region SelectSource
        /// <summary>
        /// Opens a connection to the chosen ODBC source, reusing a shared one when cDriver names a
        /// known source, then asks for the primary table. Returns false when the user's connect
        /// fails or no table is chosen.
        /// </summary>
        public unsafe override bool SelectSource(cWindow oWindow, string cDriver, string cTable, string cName, __Array aNames)
        {
            if (cDriver == "" || (oConnection = (rpSQLConnection) rpFindSQLConnection( cDriver )) == null)
            {
                oConnection = new rpSQLConnection();
                // Connection options are set before DriverConnect, since ODBC applies the access
                // mode at connect time.
                oConnection.SetConnectOption( SQL_ACCESS_MODE, (void*) 1 );

                string cConnStr = "";
                if (cDriver != "")
                {
                    // Only non-empty parts are added, each ending in "; "; AllTrim then strips the
                    // trailing space, e.g. cDriver "Sales" with no login gives "DSN=Sales;".
                    cConnStr += "DSN=" + AllTrim( cDriver ) + "; ";
                }
                if (cUserID != "")
                {
                    cConnStr += "UID=" + Decrypt( cUserID, "ENCRYPTION_KEY_PLACEHOLDER" ) + "; ";
                }
                if (cPassword != "")
                {
                    cConnStr += "PWD=" + Decrypt( cPassword, "ENCRYPTION_KEY_PLACEHOLDER" ) + "; ";
                }
                cConnStr = AllTrim( cConnStr );

                // SQL_DRIVER_COMPLETE_REQUIRED lets the ODBC driver manager prompt for whatever
                // the string lacks. A result of 2 is shown as an error; a result of 1 closes
                // quietly; both discard the new connection.
                int nRet = oConnection.DriverConnect( oWindow, cConnStr, SQL_DRIVER_COMPLETE_REQUIRED );
                if (nRet == 2)
                {
                    ShowErrorDlg( oConnection.Error, false );
                    oConnection.Close();
                    oConnection = null;
                    return false;
                }
                else if (nRet == 1)
                {
                    oConnection.Close();
                    oConnection = null;
                    return false;
                }

                // Credentials are taken back from the connection, so values the user typed into
                // the driver dialog are kept for later reconnects.
                cUserID = Encrypt( oConnection.UserID, "ENCRYPTION_KEY_PLACEHOLDER" );
                cPassword = Encrypt( oConnection.Password, "ENCRYPTION_KEY_PLACEHOLDER" );

                // Another query may already hold a connection to the same data source; in that
                // case the new one is closed and the shared one adopted.
                rpSQLConnection oConn = (rpSQLConnection) rpFindSQLConnection( oConnection.DataSource );
                if (oConn == null)
                {
                    rpAddSQLConnection( oConnection );
                }
                else
                {
                    oConnection.Close();
                    oConnection = oConn;
                }
            }

            // The data source name reported by the connection becomes the driver name, so later
            // lookups by cDriver find this shared connection.
            this.cDriver = oConnection.DataSource;
            cOrgName = this.cDriver;

            cSQLColDelim = oConnection.IdentifierQuoteChar;

            // The entity name is registered before the table is chosen and removed again if no
            // table results, keeping aNames free of a query without tables.
            cAbsName = AddEntityName( aNames, this.cDriver );

            rpSQLTable oTable2 = AddSQLTable( oWindow, (rpSQLTable) null, cTable, cName, aNames );

            if (oTable2 == null)
            {
                DeleteEntityName( aNames, cAbsName );
                return false;
            }

            return true;
        }
        #endregion

        /// <summary>
        /// One element, the primary table, or an empty array when none is set.
        /// </summary>
        public override __Array Attributes
        {
            get
            {
                if (oPrimary == null)
                {
                    return new __Array();
                }

                return new __Array( oPrimary );
            }
        }

        #region Menu_ChangeDataSource
        /// <summary>
        /// Always prompts for a new ODBC source, starting from an empty DSN with the stored
        /// credentials, and swaps it in only when the connect succeeds; the old connection is
        /// released in both success paths.
        /// </summary>
        [ClipperCallingConvention(new string[] { "oWindow", "aNames" })]
        public unsafe virtual __Usual Menu_ChangeDataSource( params __Usual[] __params )
        {
            __Usual oWindow = (__params != null && __params.Length > 0 ? __params[0] : __Usual._NIL);
            __Usual aNames = (__params != null && __params.Length > 1 ? __params[1] : __Usual._NIL);
            rpSQLConnection oNewConnection;

            oNewConnection = new rpSQLConnection();
            oNewConnection.SetConnectOption( SQL_ACCESS_MODE, (void*) 1 );

            // The DSN is left empty on purpose so the driver manager's prompt lets the user pick
            // any source.
            string cConnStr = "DSN=; ";
            if (cUserID != "")
            {
                cConnStr += "UID=" + Decrypt( cUserID, "ENCRYPTION_KEY_PLACEHOLDER" ) + "; ";
            }
            if (cPassword != "")
            {
                cConnStr += "PWD=" + Decrypt( cPassword, "ENCRYPTION_KEY_PLACEHOLDER" ) + "; ";
            }
            cConnStr = AllTrim( cConnStr );

            int nRet = oNewConnection.DriverConnect( (cWindow) __Usual.ToObject( oWindow ), cConnStr, SQL_DRIVER_COMPLETE_REQUIRED );
            if (nRet == 2)
            {
                ShowErrorDlg( oNewConnection.Error, false );
                oNewConnection.Close();
                return __Usual._NIL;
            }
            else if (nRet == 1)
            {
                oNewConnection.Close();
                return __Usual._NIL;
            }

			// Reuse follows the same rule as SelectSource: an existing shared connection to the
			// chosen source wins and the fresh one is closed.
			rpSQLConnection oConn = (rpSQLConnection) rpFindSQLConnection( oNewConnection.DataSource );
            if (oConn == null)
            {
                rpAddSQLConnection( oNewConnection );
                rpCloseSQLConnection( oConnection );
                oConnection = oNewConnection;
            }
            else
            {
                oNewConnection.Close();
                rpCloseSQLConnection( oConnection );
                oConnection = oConn;
            }


            cUserID = Encrypt( oConnection.UserID, "ENCRYPTION_KEY_PLACEHOLDER" );
            cPassword = Encrypt( oConnection.Password, "ENCRYPTION_KEY_PLACEHOLDER" );

            cDriver = oConnection.DataSource;
            cOrgName = cDriver;
            cSQLColDelim = oConnection.IdentifierQuoteChar;

            // The entity name is derived from the driver, so it is removed and registered again
            // under the new source name.
            DeleteEntityName( (__Array) aNames, cAbsName );
            cAbsName = AddEntityName( (__Array) aNames, cDriver );

            oDataSource.RebuildTableList();

            if (IsInstanceOf( __Usual.ToObject( oWindow ), "RPBASESECTIONCFGDLG" ))
            {
                rpBaseSectionCFGDlg oCfgDlg = (rpBaseSectionCFGDlg) __Usual.ToObject( oWindow );
                oCfgDlg.Refresh();
            }

            return __Usual._NIL;
        }
        #endregion

        #region BuildOptimizedSort
        /// <summary>
        /// Turns report sort orders into an SQL ORDER BY list. Returns "" when there are no orders,
        /// when the user wrote an ORDER BY, or when any order has no matching field, so the caller
        /// gets all or nothing.
        /// </summary>
        public override string BuildOptimizedSort(__Array aOrder, bool lUnique)
        {
            uint nOrders = ALen( aOrder );
            if (nOrders == 0 || !Empty( cSQLOrderBy ))
            {
                return "";
            }

            var cSort = "";
            for (uint nOrder = 1;nOrder <= nOrders;++nOrder)
            {
                rpSortOrder oOrder = (rpSortOrder) __Usual.ToObject( aOrder.__GetElement( (int)nOrder - 1 ) );
                // FindSortField looks the order up among this query's fields; a null result aborts
                // the whole sort.
                rpSQLField oField = (rpSQLField) FindSortField( oOrder, aFlds );
                if (oField == null)
                {
                    return "";
                }
                rpSQLTable oTable = oField.oSQLTable;

                cSort += cSQLColDelim;
                if (Empty( oTable.cAlias ))
                {
                    // Without an alias a qualified table name is quoted piece by piece: with
                    // delimiter " the name dbo.Orders becomes "dbo"."Orders".
                    cSort += StrTran( oTable.cTable, ".", cSQLColDelim + "." + cSQLColDelim );
                }
                else
                {
                    cSort += oTable.cAlias;
                }
                cSort += cSQLColDelim + "." + cSQLColDelim + oField.cName + cSQLColDelim;
                // Each entry ends in ", ". Example: a descending sort on Id of dbo.Orders gives
                // "dbo"."Orders"."Id" DESC.
                cSort += (oOrder.lDescending ? " DESC" : "") + ", ";
            }
            // Drops the final ", ", e.g. "A, B, " becomes "A, B".
            if (cSort.Length > 1)
            {
                cSort = Left( cSort, (uint) (cSort.Length - 2) );
            }

            return AllTrim( cSort );
        }
        #endregion

        #region Close
        /// <summary>
        /// Tears the query down: statement, shared connection reference, entity name, primary tree
        /// and base state, then field buffers and the cTable file on disk with the .DBT memo file
        /// of the same base name.
        /// </summary>
        public override bool Close(__Array aNames, bool lCloseChildren)
        {
            // Unregisters first so the object is not found through its ID while it is being
            // dismantled.
            UnRegisterObject( nID );

            if (oStmt != null)
            {
                oStmt.Close();
            }

            if (oConnection != null)
            {
                rpCloseSQLConnection( oConnection );
            }

            DeleteEntityName( aNames, cAbsName );

            if (oPrimary != null)
            {
                oPrimary.Close( aNames, lCloseChildren );
            }

            base.Close( aNames, lCloseChildren );

            // References are cleared only after the base class has closed, so base code run during
            // Close still sees them.
            oStmt = null;
            oConnection = null;
            oPrimary = null;

            nFlds = ALen( aFlds );
            for (uint nFld = 1;nFld <= nFlds;++nFld)
            {
                rpSQLField oField = (rpSQLField) __Usual.ToObject( aFlds.__GetElement( (int)nFld - 1 ) );
                oField.FreeBuffers();
            }
            ASize( aFlds, 0 );
            nFlds = 0;
            nUserCols = ALen( aUserCols );
            for (uint nUserCol = 1;nUserCol <= nUserCols;++nUserCol)
            {
                rpSQLField oField = (rpSQLField) __Usual.ToObject( aUserCols.__GetElement( (int)nUserCol - 1 ) );
                oField.FreeBuffers();
            }
            ASize( aUserCols, 0 );
            nUserCols = 0;

            // cTable names a file on disk; it is deleted only when non-empty.
            if (!Empty( cTable ))
            {
                cmDeleteFile( cTable );
                cmDeleteFile( cmParseAllWoExt( cTable ) + ".DBT" );
            }

            return true;
        }
        #endregion

        #region Menu_SetRelationship
        /// <summary>
        /// Opens the relationship dialog for this table and its parent; the relation and join type
        /// are stored only when the dialog result is 1.
        /// </summary>
        [ClipperCallingConvention(new string[] { "oWindow", "aNames" })]
        public override void Menu_SetRelationship( params __Usual[] __params )
        {
            __Usual oWindow = (__params != null && __params.Length > 0 ? __params[0] : __Usual._NIL);
            __Usual aNames = (__params != null && __params.Length > 1 ? __params[1] : __Usual._NIL);
            rpRDDRelationshipDlg oDlg = new rpRDDRelationshipDlg(
                    oWindow,
                    oDataSource.oSection,
                    oParent,
                    this,
                    false
                );

            if (((cBaseDialog) oDlg).Result == 1)
            {
                cRelationExp = oDlg.ChildRelationExpression;
                cParentExp = oDlg.ParentRelationExpression;
                cJoinType = oDlg.RelationType;
            }
        }
        #endregion

        #region Connect2Source
        /// <summary>
        /// Reconnects a loaded query without prompting, reusing or registering a shared connection,
        /// then collects names and connects every child table. Returns false if this connection or
        /// any child's fails, yet every child is still attempted.
        /// </summary>
        public unsafe override bool Connect2Source(cWindow oWindow, string cDataPath, string cRptPath, __Array aNames)
        {
            var cUser = "";
            var cPw = "";
            var cDSN = "";
            cUser = Decrypt( cUserID, "ENCRYPTION_KEY_PLACEHOLDER" );
            cPw = Decrypt( cPassword, "ENCRYPTION_KEY_PLACEHOLDER" );

            if ((oConnection = (rpSQLConnection) rpFindSQLConnection( cDriver )) == null)
            {
                oConnection = new rpSQLConnection();
                oConnection.SetConnectOption( SQL_ACCESS_MODE, (void*) 1 );
                // The new connection is registered even before it connects, so other queries on
                // the same driver reuse it.
                rpAddSQLConnection( oConnection );
            }

            bool lResult = oConnection.Connected;
            if (!lResult)
            {
                // A driver name ending in ".DSN", in any case, is treated as a file data source;
                // anything else is a named DSN.
                if (Upper( Right( AllTrim( cDriver ), 4 ) ) == ".DSN")
                {
                    cDSN = "FILEDSN=";
                }
                else
                {
                    cDSN = "DSN=";
                }
                cDSN += cDriver + "; UID=" + cUser + "; PWD=" + cPw;

                // SQL_DRIVER_NOPROMPT forbids any dialog; only a result of 0 counts as connected,
                // and a result of 2 also shows the error.
                var nRet = oConnection.DriverConnect( null, cDSN, SQL_DRIVER_NOPROMPT );
                if (nRet == 0)
                {
                    lResult = true;
                }
                else if (nRet == 2)
                {
                    ShowErrorDlg( oConnection.Error, true );
                }
            }

            // Names are collected even when the connect failed.
            AAdd( aNames, Upper( cAbsName ) );

            if (oPrimary != null)
            {
                oPrimary.AllAddName2List( aNames );
            }

            uint nChildren = ALen( aChildTables );
            for (uint nTable = 1;nTable <= nChildren;++nTable)
            {
                rpRDDTable oTableInfo = (rpRDDTable) __Usual.ToObject( aChildTables.__GetElement( (int)nTable - 1 ) );

                if (!oTableInfo.Connect2Source( oWindow, cDataPath, cRptPath, aNames ))
                {
                    lResult = false;
                }
            }

            return lResult;
        }
        #endregion

        /// <summary>
        /// Lists the buffer table columns as arrays of name, type, length and decimals. Each user
        /// column, then each used table field, gets an "a" column for the value and a 4-character
        /// "b" column. Unused fields get no columns, but used ones keep their aFlds index in the
        /// name.
        /// </summary>
        public virtual __Array DBFBufferStruct
        {
            get
            {
                var aStruct = new __Array();

                // user columns
                for (uint nCol = 1;nCol <= nUserCols;++nCol)
                {
                    rpSQLField oField = (rpSQLField) __Usual.ToObject( aUserCols.__GetElement( (int)nCol - 1 ) );

                    var cName = "_u" + AllTrim( Str( nCol, 5, 0 ) );
                    var nLength = (uint) oField.nLength;
                    if (nLength > 256)
                    {
                        // Values longer than 256 go to a memo column of length 10; shorter ones
                        // get a character column one longer than the field, e.g. length 40 gives
                        // "_u1a" as C 41.
                        AAdd( aStruct, new __Array( cName+ "a", "M", 10, 0 ) );
                    }
                    else
                    {
                        AAdd( aStruct, new __Array( cName+ "a", "C", nLength + 1, 0 ) );
                    }
                    AAdd( aStruct, new __Array( cName+ "b", "C", 4, 0 ) );
                }

                for (uint nFld = 1;nFld <= nFlds;++nFld)
                {
                    rpSQLField oField = (rpSQLField) __Usual.ToObject( aFlds.__GetElement( (int)nFld - 1 ) );

                    if (oField.lUsed)
                    {
                        var cName = "_" + AllTrim( Str( nFld, 5, 0 ) );
                        var nLength = (uint) oField.nLength;
                        if (nLength > 256)
                        {
                            AAdd( aStruct, new __Array( cName+ "a", "M", 10, 0 ) );
                        }
                        else
                        {
                            AAdd( aStruct, new __Array( cName+ "a", "C", nLength + 1, 0 ) );
                        }
                        AAdd( aStruct, new __Array( cName+ "b", "C", 4, 0 ) );
                    }
                }

                return aStruct;
            }
        }

        #region DeleteSQLTable
        /// <summary>
        /// Removes one table after the user confirms, updating the dialog tree and the parent list,
        /// then closes the table with its children and regenerates the SQL clauses.
        /// </summary>
        public virtual void DeleteSQLTable(cWindow oWindow, rpSQLTable oTable, __Array aNames)
        {
            rpSQLTable oParent;
            __Array aTables = new __Array();

            if (!YesNo( oWindow, rpLangString( 4631 ), rpLangString( 4632 ) + oTable.cAbsName + rpLangString( 4633 ) ))
            {
                return;
            }

            oParent = (rpSQLTable) oTable.oParent;
            if (oParent == null)
            {
                if (IsInstanceOf( oWindow, "RPBASESECTIONCFGDLG" ))
                {
                    rpBaseSectionCFGDlg oCfgDlg = (rpBaseSectionCFGDlg) oWindow;
                    oCfgDlg.DeleteChild( this, 0, true );
                }
            }
            else
            {
                aTables = oParent.aChildTables;
                var nPos = AScan( aTables, oTable );
                if (nPos != 0)
                {
                    // ADel shifts the later elements left and leaves a NIL at the end, which ASize
                    // then trims.
                    ADel( aTables, nPos );
                    ASize( aTables, ALen( aTables ) - 1 );

                    if (IsInstanceOf( oWindow, "RPBASESECTIONCFGDLG" ))
                    {
                        rpBaseSectionCFGDlg oCfgDlg = (rpBaseSectionCFGDlg) oWindow;
                        // The dialog counts children from 0 while AScan positions start at 1.
                        oCfgDlg.DeleteChild( oParent, (int)(nPos - 1), false );
                    }
                }
            }

            // Closed even when it was not found in its parent's list.
            oTable.Close( aNames, true );

            if (oParent == null)
            {
                oPrimary = null;
            }

            oDataSource.RebuildTableList();

            UpdateSQLStatement();
        }
        #endregion

        #region ExecuteSQLStatement
        /// <summary>
        /// Builds the SELECT from stored clauses and fields, fills parameter values, resets user
        /// columns, assigns result positions, then executes asynchronously. Failure is thrown as
        /// the statement's error, so any return is true.
        /// </summary>
        public unsafe virtual bool ExecuteSQLStatement(string cSort, bool lUnique)
        {
            bool lResult;
            var cStmt = "";
            __Array aParams = new __Array();

            // A user ORDER BY overrides the sort passed in, and DISTINCT then follows the user
            // setting; without one, DISTINCT can only switch uniqueness on, never off.
            if (!Empty( cSQLOrderBy ))
            {
                cSort = cSQLOrderBy;
                lUnique = lSQLDistinct;
            }
            else if (lSQLDistinct)
            {
                lUnique = lSQLDistinct;
            }

            // aParams is filled by the builder and passed to Prepare below.
            cStmt = CreateSQLSelectStatement(
					false,
					false,
					lUnique,
					cSQLUserCols,
					aFlds,
					cSQLFrom,
					cSQLWhere,
					cSQLFilter,
					cSQLGroupBy,
					cSQLHaving,
					cSQLUnion,
					cSort,
					cSQLColDelim,
					aSQLParams,
					aParams
				);

            // Parameter blocks are evaluated after the state is set to 0, each result becoming the
            // parameter's value before the statement is prepared.
            SetReportProState( 0 );
            uint nParams = ALen( aSQLParams );
            for (uint nParam = 1;nParam <= nParams;++nParam)
            {
                rpSQLParameter oParam = (rpSQLParameter) __Usual.ToObject( aSQLParams.__GetElement( (int)nParam - 1 ) );
                oParam.SetValue( ExecuteCodeBlock( oParam.bBlk ), 0 );
            }

            if (oStmt == null)
            {
                oStmt = new rpSQLStatement( oConnection );
            }
            else
            {
                // An existing statement is closed rather than recreated, keeping the same object
                // tied to oConnection.
                oStmt.Close();
            }

            nUserCols = ALen( aUserCols );
            for (uint nUserCol = 1;nUserCol <= nUserCols;++nUserCol)
            {
                rpSQLField oField = (rpSQLField) __Usual.ToObject( aUserCols.__GetElement( (int)nUserCol - 1 ) );
                oField.FreeBuffers();
            }
            ASize( aUserCols, 0 );

            nUserCols = CalcUserColumns( cSQLUserCols );

            for (uint nCol = 1;nCol <= nUserCols;++nCol)
            {
                AAdd( aUserCols, new rpSQLField( __Usual._NIL, "", "" ) );
            }

            var nNewCols = nUserCols;

            // User columns take the first result positions and used fields follow in aFlds order;
            // unused fields get 0. Example: 2 user columns and fields used, unused, used give
            // positions 3, 0, 4.
            for (uint nFld = 1;nFld <= nFlds;++nFld)
            {
                rpSQLField oField = (rpSQLField) __Usual.ToObject( aFlds.__GetElement( (int)nFld - 1 ) );
                if (oField.lUsed)
                {
                    oField.nPosition = ++nNewCols;
                }
                else
                {
                    oField.nPosition = 0;
                }
            }

            // Options are set with async off so Prepare runs synchronously; async is then tried
            // and switched off again if the driver refuses it.
            oStmt.SetStatementOption( SQL_CONCURRENCY, SQL_CONCUR_READ_ONLY );
            oStmt.SetStatementOption( SQL_CURSOR_TYPE, SQL_CURSOR_DYNAMIC );
            oStmt.SetStatementOption( SQL_ASYNC_ENABLE, SQL_ASYNC_ENABLE_OFF );
            oStmt.Prepare( cStmt, aParams );

            if (!oStmt.SetStatementOption( SQL_ASYNC_ENABLE, SQL_ASYNC_ENABLE_ON ))
            {
                oStmt.SetStatementOption( SQL_ASYNC_ENABLE, SQL_ASYNC_ENABLE_OFF );
            }

            var fSecs = Seconds();
            short nRet;
            // AsyncExecute is polled until it stops returning SQL_STILL_EXECUTING. Past 5 seconds,
            // or on a negative difference as when the seconds-since-midnight count restarts, a
            // wait dialog takes over and its result becomes the return code.
            while (true)
            {
                nRet = oStmt.AsyncExecute();
                if (nRet != SQL_STILL_EXECUTING)
                {
                    break;
                }

                if ((double) (Seconds() - fSecs) > 5 || (double) (Seconds() - fSecs) < 0)
                {
                    var oDlg = new rpSQLExecWaitDlg( WindowObjectFromHandle( (IntPtr) GetActiveWindow() ) );
                    oDlg.InitParams( oStmt );
                    nRet = (short) ((cBaseDialog) oDlg).Result;
                    break;
                }
            }

            // Async mode is turned off again before any later fetch or statement call.
            oStmt.SetStatementOption( SQL_ASYNC_ENABLE, SQL_ASYNC_ENABLE_OFF );

            if (!SQLSuccess( nRet ))
            {
                throw oStmt.Error;
            }

            lResult = true;

            return lResult;
        }
        #endregion

        #region ExportCfg
        /// <summary>
        /// Writes the query in a fixed order: length-prefixed class name, version "03", user and
        /// password with 5-digit lengths, the clause block, the parameter count with each
        /// parameter, a 0/1 flag with the primary table, then base data. A reader must follow the
        /// same order.
        /// </summary>
        public override bool ExportCfg(rpFileIO oFileIO)
        {
            var cObject = "";
            cObject = "rpSQLQuery";
            oFileIO.Write( Str( (uint) cObject.Length, 5, 0 ) );
            oFileIO.Write( cObject );

            oFileIO.Write( "03" );

            cObject = Str( (uint) cUserID.Length, 5, 0 );
            oFileIO.Write( cObject );
            oFileIO.Write_Odbc( cUserID );

            cObject = Str( (uint) cPassword.Length, 5, 0 );
            oFileIO.Write( cObject );
            oFileIO.Write_Odbc( cPassword );

            cObject = cSQLUserCols + "\u0001";
            cObject += (lSQLDistinct ? "Y" : "N") + "\u0001";
            cObject += cSQLFrom + "\u0001";
            cObject += cSQLWhere + "\u0001";
            cObject += cSQLFilter + "\u0001";
            cObject += cSQLGroupBy + "\u0001";
            cObject += cSQLHaving + "\u0001";
            cObject += cSQLUnion + "\u0001";
            cObject += cSQLOrderBy + "\u0001";
            cObject += cSQLColDelim + "\u0001";
            cObject += (lNullAsDefault ? "Y" : "N") + "\u0001";
            cObject += (lFromChg ? "Y" : "N") + "\u0001";
            cObject += (lWhereChg ? "Y" : "N") + "\u0001";
            cObject += (lOrderChg ? "Y" : "N") + "\u0001";
            oFileIO.Write( Str( (uint) cObject.Length, 10, 0 ) );
            oFileIO.Write( cObject );

            uint nKeys = ALen( aSQLParams );
            oFileIO.Write( Str( nKeys, 10, 0 ) );
            for (uint nKey = 1;nKey <= nKeys;++nKey)
            {
                rpSQLParameter oKey = (rpSQLParameter) __Usual.ToObject( aSQLParams.__GetElement( (int)nKey - 1 ) );
                oKey.ExportCfg( oFileIO );
            }

            if (oPrimary == null)
            {
                oFileIO.Write( Str( 0, 5, 0 ) );
            }
            else
            {
                oFileIO.Write( Str( 1, 5, 0 ) );
                oPrimary.ExportCfg( oFileIO );
            }

            base.ExportCfg( oFileIO );
            return true;
        }
        #endregion

        #region FindTable
        /// <summary>
        /// Searches the base tables first, then the primary table tree; null when neither has the
        /// name.
        /// </summary>
        public override rpRDDTable FindTable(string cName)
        {
            rpRDDTable oTable = base.FindTable( cName );
            if (oTable != null)
            {
                return oTable;
            }

            if (oPrimary != null)
            {
                return oPrimary.FindTable( cName );
            }

            return null;
        }
        #endregion

        #region ForceFillBuffer
        /// <summary>
        /// Fetches rows until the driver stops reporting success, copying each row into the DBF
        /// buffer. SQL_NO_DATA ends quietly; any other failure shows the statement error. Returns
        /// true in every case.
        /// </summary>
        public unsafe virtual bool ForceFillBuffer()
        {
            while (true)
            {
                var nRC = SQLFetch( oStmt.HStatement );
                if (nRC != SQL_SUCCESS && nRC != SQL_SUCCESS_WITH_INFO)
                {
                    if (nRC != SQL_NO_DATA)
                    {
                        SQLErrorShow();
                    }
                    break;
                }

                CopyDataBuffer2DBF();
            }

            return true;
        }
        #endregion

        /// <summary>
        /// Shows the statement's current error, so it needs oStmt to exist.
        /// </summary>
        public virtual bool SQLErrorShow()
        {
            ShowErrorDlg( oStmt.Error, true );
            return true;
        }

        #region InitExpressions
        /// <summary>
        /// Prepares the code blocks for this table and passes the call on to every parameter and
        /// child table. A child table gets a seek block from the parent expression and a check
        /// comparing both sides, e.g. parent A and relation B give "(B) = (A)".
        /// </summary>
        public override bool InitExpressions(rpBaseSection oSection, __Array aFlds, uint nFlds, __Array aVars, uint nVars)
        {
            Error oErr;
            var cNestExp = "";
            var cRelExp = "";

            bWhileBlk = new TrueBlock();

            if (oParent != null)
            {
                cNestExp = "("+ cParentExp + ")";
                cRelExp = "(" + cRelationExp + ") = (" + cParentExp + ")";

                bSeek = oSection.ExpBlk( aFlds, nFlds, aVars, nVars, cNestExp );

                // The relation check is compiled only if the seek block compiled; if either fails,
                // fallback blocks are set and an error naming both tables is shown, but the method
                // still returns true.
                if (bSeek == __Usual._NIL || (bRelEval = oSection.ExpBlk( aFlds, nFlds, aVars, nVars, cRelExp )) == __Usual._NIL)
                {
                    bSeek = new NilBlock();

                    bRelEval = new TrueFlagBlock();

                    oErr = new Error();
                    oErr.Description = rpLangString( 4031 ) + oParent.cAbsName + " " + rpLangString( 4001 ) + " " + cAbsName;
                    ShowErrorDlg( oErr, true );
                }
            }

            uint nParams = ALen( aSQLParams );
            for (uint nParam = 1;nParam <= nParams;++nParam)
            {
                rpSQLParameter oParam = (rpSQLParameter) __Usual.ToObject( aSQLParams.__GetElement( (int)nParam - 1 ) );
                oParam.InitExpressions( oSection, aFlds, nFlds, aVars, nVars );
            }

            for (uint nTable = 1;nTable <= nChildTables;++nTable)
            {
                rpRDDTable oTable = (rpRDDTable) __Usual.ToObject( aChildTables.__GetElement( (int)nTable - 1 ) );
                oTable.InitExpressions( oSection, aFlds, nFlds, aVars, nVars );
            }

            return true;
        }
        #endregion

        #region Menu_SetLogin
        /// <summary>
        /// Stores the login dialog's user and password only when the dialog confirms; other fields
        /// are left unchanged.
        /// </summary>
        [ClipperCallingConvention(new string[] { "oWindow", "aNames" })]
        public virtual void Menu_SetLogin( params __Usual[] __params )
        {
            __Usual oWindow = (__params != null && __params.Length > 0 ? __params[0] : __Usual._NIL);
            __Usual aNames = (__params != null && __params.Length > 1 ? __params[1] : __Usual._NIL);
            var oDlg = new rpSQLLoginDlg( oWindow );

            if (oDlg.InitParams( this, false ))
            {
                cUserID = oDlg.UserID;
                cPassword = oDlg.Password;
            }
        }
        #endregion

        #region Menu_SetSQL
        /// <summary>
        /// Clears and re-tags the used-field flags so the SQL dialog sees the current usage, then
        /// stores its clauses. FROM and WHERE change flags are set when the text differs ignoring
        /// case, and are never cleared here.
        /// </summary>
        [ClipperCallingConvention(new string[] { "oWindow", "aNames" })]
        public virtual void Menu_SetSQL( params __Usual[] __params )
        {
            __Usual oWindow = (__params != null && __params.Length > 0 ? __params[0] : __Usual._NIL);
            __Usual aNames = (__params != null && __params.Length > 1 ? __params[1] : __Usual._NIL);
            rpSQLSelectDlg oDlg;

            SetSQLFieldUsedFlag( aFlds, false );
            oDataSource.oSection.TagUsedFields( aFlds, ALen( aFlds ) );

            oDlg = new rpSQLSelectDlg( oWindow );
            if (oDlg.InitParams( this ))
            {
                lNullAsDefault = oDlg.NullAsDefault;
                lSQLDistinct = oDlg.Distinct;
                cSQLUserCols = oDlg.UserCols;
                if (Upper( cSQLFrom ) != Upper( oDlg.From ))
                {
                    lFromChg = true;
                }
                cSQLFrom = oDlg.From;
                if (Upper( cSQLWhere ) != Upper( oDlg.Where ))
                {
                    lWhereChg = true;
                }
                cSQLWhere = oDlg.Where;
                cSQLFilter = oDlg.Filter;
                cSQLGroupBy = oDlg.GroupBy;
                cSQLHaving = oDlg.Having;
                cSQLOrderBy = oDlg.OrderBy;
                cSQLUnion = oDlg.SQLUnion;
                cSQLColDelim = oDlg.Delimiter;
                aSQLParams = oDlg.SQLParams;
            }
        }
        #endregion

        /// <summary>
        /// Context menu entries as arrays of caption, target, method symbol and a false flag, with
        /// NIL as separator.
        /// </summary>
        public override __Array MenuOptions
        {
            get
            {
                var aOptions = new __Array();
                var aItems = new __Array();
                // aSubItems refers to the same array as aItems, so the Add Table entry is simply
                // the first item.
                var aSubItems = aItems;

                //Add Table
                AAdd( aSubItems, new __Array( rpLangString( 4773 ), this, new __Symbol( "MENU_ADDTABLE" ), false ) );

                // Separator
                AAdd( aItems, __Usual._NIL );

                // AddSQLTable
                if (oPrimary == null)
                {
                    AAdd( aItems, new __Array( rpLangString( 4899 ), this, new __Symbol( "MENU_ADDSQLTABLE" ), false ) );
                }

                // Set relationship
                if (oParent != null)
                {
                    AAdd( aItems, new __Array( rpLangString( 4776 ), this, new __Symbol( "MENU_SETRELATIONSHIP" ), false ) );
                }

                // Change ODBC source
                AAdd( aItems, new __Array( rpLangString( 4933 ), this, new __Symbol( "MENU_CHANGEDATASOURCE" ), false ) );

                // Set login parameter
                AAdd( aItems, new __Array( rpLangString( 4895 ), this, new __Symbol( "MENU_SETLOGIN" ), false ) );

                // Set SQL parameter
                AAdd( aItems, new __Array( rpLangString( 4896 ), this, new __Symbol( "MENU_SETSQL" ), false ) );

                // Separator
                AAdd( aItems, __Usual._NIL );

                // Delete
                AAdd( aItems, new __Array( rpLangString( 4774 ), this, new __Symbol( "MENU_DELETE" ), false ) );
                aOptions = aItems;
                return aOptions;
            }
        }

        #region RecNo
        /// <summary>
        /// With buffer type 1 the counter kept in nRecord is used; otherwise the record number
        /// comes from the work area, selected only for this call.
        /// </summary>
        public virtual int RecNo()
        {
            if (nBufferType == 1)
            {
                return nRecord;
            }

            __pushWorkarea( nArea );
            var nRecNo = VODBRecno();
            __popWorkarea();
            return (int) nRecNo;
        }
        #endregion

        #region RefreshDataOnTrigger
        /// <summary>
        /// The first parameter whose value changed triggers one PrepareData. The base refresh is
        /// the left operand and so is always evaluated; the result is true if either refreshed.
        /// </summary>
        public override bool RefreshDataOnTrigger(string cSort, bool lUnique)
        {
            var lChanged = false;
            uint nParams = ALen( aSQLParams );
            for (uint nParam = 1;nParam <= nParams;++nParam)
            {
                rpSQLParameter oParam = (rpSQLParameter) __Usual.ToObject( aSQLParams.__GetElement( (int)nParam - 1 ) );
                // if parameter value changed, we need to set another filter
                if (oParam.ValueChanged)
                {
                    PrepareData( false, cSort, lUnique );
                    lChanged = true;
                    break;
                }
            }

            return (base.RefreshDataOnTrigger( cSort, lUnique ) || lChanged);
        }
        #endregion

        /// <summary>
        /// Lines are separated by \r; relation lines appear only for tables that have a parent.
        /// </summary>
        public override string StatusInfo
        {
            get
            {
                var cStatus = "";

                cStatus = rpLangString( 4704 ) + rpLangString( 4894 ) + "\r";
                cStatus += rpLangString( 4897 ) + cDriver;
                if (oParent != null)
                {
                    cStatus += "\r" + rpLangString( 4768 ) + cParentExp;
                    cStatus += "\r" + rpLangString( 4766 ) + cRelationExp;
                }

                return cStatus;
            }
        }

        #region Seek
        /// <summary>
        /// A found record is copied from the DBF into the data buffer; otherwise the ghost record
        /// is selected, leaving the buffer in a defined state.
        /// </summary>
        public override bool Seek(__Usual xValue, bool lSoftSeek)
        {
            var lFound = base.Seek( xValue, lSoftSeek );
            if (lFound)
            {
                CopyDBF2DataBuffer();
            }
            else
            {
                GotoGhostRecord();
            }

            return lFound;
        }
        #endregion

        /// <summary>
        /// Regenerates FROM and WHERE from the primary table tree. If the user edited a clause and
        /// it differs, ignoring case, the user decides: yes takes the generated text and clears the
        /// flag, no keeps the edited text.
        /// </summary>
        public virtual bool UpdateSQLStatement()
        {
            bool lResult;
            var cNewClause = "";

            cNewClause = CreateFromClause( oPrimary, cSQLColDelim );
            if (lFromChg && Upper( cNewClause ) != Upper( cSQLFrom ))
            {
                if (YesNo( __Usual._NIL, rpLangString( 4143 ), rpLangString( 4879 ) + "  " + rpLangString( 4713 ) ))
                {
                    lFromChg = false;
                }
                else
                {
                    cNewClause = cSQLFrom;
                }
            }
            cSQLFrom = cNewClause;

            // CreateTableWhereClause gets the same primary table and delimiter as the FROM clause,
            // so both follow the current tree.
            cNewClause = CreateTableWhereClause( oPrimary, cSQLColDelim );
            if (lWhereChg && Upper( cNewClause ) != Upper( cSQLWhere ))
            {
                if (YesNo( __Usual._NIL, rpLangString( 4143 ), rpLangString( 4893 ) + "  " + rpLangString( 4713 ) ))
                {
                    lWhereChg = false;
                }
                else
                {
                    cNewClause = cSQLWhere;
                }
            }
            cSQLWhere = cNewClause;

            lResult = true;
            return lResult;
        }
    }
}
