/*
 * Builds SQL SELECT text from a tree of rpSQLTable objects and their rpSQLField lists, fills list
 * and combo boxes with field names, reads SQL column values out of workarea fields, and keeps a
 * reference-counted registry of open connections. Fields flagged through SetSQLFieldUsedFlag are
 * joined by BuildSelectedFieldList into the column list of CreateSQLSelectStatement. The FROM,
 * WHERE and JOIN builders walk the child tables depth-first and append to a string passed by ref,
 * so a false result can leave partial text behind. The SQLBIT, SQLC, SQLD and SQLTS readers each
 * read field nFld+1 as an indicator before reading field nFld. OpenConnections is static shared
 * state, so each successful add or find must be matched by one close.
 */
using CalvaVex.Classmate;
using CalvaVex.ReportPro3;
using Vulcan;
using Vulcan.Internal;
using static VulcanRTFuncs.Functions;

namespace BrariRo
{
    public sealed partial class Functions
    {
        /// <summary>
        /// Holds one two-element array per connection, {rpSQLConnection, reference count};
        /// rpAddSQLConnection starts the count at 1, rpFindSQLConnection raises it and
        /// rpCloseSQLConnection lowers it.
        /// </summary>
        internal static __Array OpenConnections = __Array.__ArrayNew(0);
        internal static bool lMacro4IndexKey = false;

        private Functions()
        {
        }

        /// <summary>
        /// Adds one combo item per field, showing cAbsName without its table prefix, with the item
        /// value set to the field's 1-based position in aFlds.
        /// </summary>
        internal static void FillComboWithFields(cComboBox oCB, string cTableName, __Array aFlds)
        {
            uint nTable;
            uint nLen;
            string cField;
            rpSQLField oFld;
            // The prefix cut is the table name length plus one separator character, so table
            // "ORDERS" gives 7 and cAbsName "ORDERS.QTY" (10 chars) keeps Right(..., 3) = "QTY";
            // each cAbsName must be longer than this.
            nTable = (uint)(cTableName.Length + 1);
            nLen = ALen(aFlds);
            for (uint i = 1; i <= nLen; i++)
            {
                oFld = (rpSQLField)__Usual.ToObject(aFlds.__GetElement((int)i - 1));
                cField = oFld.cAbsName;
                oCB.AddItem(Right(cField, (uint)cField.Length - nTable), i);
            }
        }

        /// <summary>
        /// Adds a list item for every field whose cName equals a column from cExp. Items follow the
        /// order of cExp, and each item's value is the 1-based index into aFlds that
        /// BuildFieldAndColumnLists later reads back.
        /// </summary>
        internal static void FillListWithMatchingFields(cListBox oLB, string cExp, __Array aFlds, string cTableName)
        {
            __Array aTemp;
            uint nColumns;
            uint nListItems;
            uint nTableOffset;
            string cColumn;
            rpSQLField oFld;
            aTemp = SQLTableRelation2SQLArray(cExp);
            nColumns = ALen(aTemp);
            nListItems = ALen(aFlds);
            nTableOffset = (uint)(cTableName.Length + 1);

            for (uint i = 1; i <= nColumns; i++)
            {
                cColumn = (string)aTemp.__GetElement((int)i - 1);
                for (uint nCol = 1; nCol <= nListItems; nCol++)
                {
                    oFld = (rpSQLField)__Usual.ToObject(aFlds.__GetElement((int)nCol - 1));
                    // The match is case-sensitive and the inner loop does not stop at the first
                    // hit, so duplicate names in aFlds each add an item.
                    if (oFld.cName == cColumn)
                    {
                        oLB.AddItem(Right(oFld.cAbsName, (uint)oFld.cAbsName.Length - nTableOffset), nCol);
                    }
                }
            }
        }

        /// <summary>
        /// Assembles the statement clause by clause, each clause followed by a space. lPretty puts
        /// CRLF before each clause after the column list. lSample drops DISTINCT, the field list,
        /// the filter, GROUP BY, UNION and ORDER BY, and keeps FROM and cWhere.
        /// </summary>
        public static string CreateSQLSelectStatement(bool lSample, bool lPretty, bool lDistinct, string cUserCol,
            __Array aFlds, string cFrom, string cWhere, string cFilter, string cGroupby, string cHaving,
            string cUnion, string cOrderBy, string cColDelim,
            __Array aParamsIn, __Array aParamsOut)
        {
            string cReturn;
            string cUserList;

            cReturn = "SELECT ";
            if (!lSample && lDistinct)
            {
                cReturn += "DISTINCT ";
            }

            // The field list is built even in sample mode because a non-empty cUserCol still
            // appends it. With no user column the statement selects "*" when sampling or when no
            // field is flagged lUsed.
            cUserList = BuildSelectedFieldList(aFlds, cColDelim);
            if (Empty(cUserCol))
            {
                if (!lSample && !Empty(cUserList))
                {
                    cReturn += cUserList + " ";
                }
                else
                {
                    cReturn += "* ";
                }
            }
            else
            {
                // For example, cUserCol " COUNT(*) " with list "\"T\".\"A\"" gives "COUNT(*),
                // \"T\".\"A\" ".
                cReturn += AllTrim(cUserCol) + (Empty(cUserList) ? "" : ", " + cUserList) + " ";
            }
            cReturn += (lPretty ? "\r\n" : "") + "FROM " + cFrom + " ";
            // cWhere and the converted filter are each wrapped in parentheses. The filter is
            // joined with AND when cWhere exists and becomes the WHERE clause itself when cWhere
            // is empty.
            if (!Empty(cWhere))
            {
                cReturn += (lPretty ? "\r\n" : "") + "WHERE (" + cWhere + ") ";
                if (!lSample && !Empty(cFilter))
                {
                    cReturn += (lPretty ? "\r\n" : "") + "AND (" + CreateSQLFilter(cFilter, aParamsIn, aParamsOut) + ") ";
                }
            }
            else
            {
                if (!lSample && !Empty(cFilter))
                {
                    cReturn += (lPretty ? "\r\n" : "") + "WHERE (" + CreateSQLFilter(cFilter, aParamsIn, aParamsOut) + ") ";
                }
            }
            // HAVING is emitted only inside the GROUP BY branch, so cHaving without cGroupby is
            // dropped.
            if (!lSample && !Empty(cGroupby))
            {
                cReturn += (lPretty ? "\r\n" : "") + "GROUP BY " + AllTrim(cGroupby) + " ";
                if (!Empty(cHaving))
                {
                    cReturn += (lPretty ? "\r\n" : "") + "HAVING " + AllTrim(cHaving) + " ";
                }
            }
            if (!lSample && !Empty(cUnion))
            {
                cReturn += (lPretty ? "\r\n" : "") + "UNION " + AllTrim(cUnion) + " ";
            }
            // ORDER BY is the only clause added without a trailing space.
            if (!lSample && !Empty(cOrderBy))
            {
                cReturn += (lPretty ? "\r\n" : "") + "ORDER BY " + cOrderBy;
            }
            return cReturn;
        }

        /// <summary>
        /// Joins every lUsed field as alias.name, or table.name when the table has no alias, into a
        /// delimiter-quoted, comma-separated list. Returns "" when no field is used.
        /// </summary>
        internal static string BuildSelectedFieldList(__Array aFlds, string cDelimiter)
        {
            string cList;
            string cBack;
            string cTemp;
            rpSQLTable oTable;
            rpSQLField oField;
            uint nLength;
            cList = "";
            // Every dot becomes delimiter-dot-delimiter, so with delimiter " table "dbo.Orders"
            // and field "Qty" give "dbo.Orders.Qty" and then "\"dbo\".\"Orders\".\"Qty\"". A dot
            // inside a field name is split the same way.
            cBack = cDelimiter + "." + cDelimiter;
            nLength = ALen(aFlds);
            for (uint i = 1; i <= nLength; i++)
            {
                oField = (rpSQLField)__Usual.ToObject(aFlds.__GetElement((int)i - 1));
                if (oField.lUsed)
                {
                    oTable = oField.oSQLTable;
                    if (Empty(oTable.cAlias))
                    {
                        cTemp = oTable.cTable + "." + oField.cName;
                    }
                    else
                    {
                        cTemp = oTable.cAlias + "." + oField.cName;
                    }
                    cList += cDelimiter + StrTran(cTemp, ".", cBack) + cDelimiter + ", ";
                }
            }
            // Removes the final ", " separator. A list that is still empty is left as "".
            if (cList.Length > 1)
            {
                cList = Left(cList, (uint)(cList.Length - 2));
            }
            return AllTrim(cList);
        }

        /// <summary>
        /// Reads back the list box item values as 1-based indexes into aFlds and returns
        /// "names;labels". Names are joined by "," and labels (cAbsName minus the table prefix) by
        /// ", ". For example, two fields QTY and PRICE give "QTY,PRICE;QTY, PRICE".
        /// </summary>
        internal static string BuildFieldAndColumnLists(cListBox oLB, string cTableName, __Array aFlds)
        {
            int nTableOffset, nColumns, nItem, nListItems;
            string cFlds, cLabels;
            rpSQLField oField;
            nTableOffset = cTableName.Length + 1;
            nListItems = (int)ALen(aFlds);
            cFlds = "";
            cLabels = "";
            nColumns = oLB.ItemCount - 1;
            for (int i = 0; i <= nColumns; i++)
            {
                nItem = (int)oLB.GetItemValue((uint)i);
                // Item values of zero or beyond the end of aFlds are skipped silently.
                if (nItem > 0 && nItem <= nListItems)
                {
                    oField = (rpSQLField)__Usual.ToObject(aFlds.__GetElement(nItem - 1));
                    cFlds += oField.cName + ",";
                    cLabels += Right(oField.cAbsName, (uint)(oField.cAbsName.Length - nTableOffset)) + ", ";
                }
            }
            // The name list drops its one-character trailing "," and the label list drops its
            // two-character ", ".
            nColumns = cFlds.Length;
            if (nColumns > 1)
            {
                cFlds = Left(cFlds, (uint)(nColumns - 1));
            }
            nColumns = cLabels.Length;
            if (nColumns > 1)
            {
                cLabels = Left(cLabels, (uint)(nColumns - 2));
            }

            return cFlds + ";" + cLabels;
        }

        /// <summary>
        /// Return codes 0 and 1 both count as success; every other value, including negatives, does
        /// not.
        /// </summary>
        public static bool SQLSuccess(short nCode)
        {
            return nCode == 0 || nCode == 1;
        }

        public static bool rpDataSourceDLLInit()
        {
            return true;
        }

        /// <summary>
        /// Counts top-level columns in a select list as one plus the commas found at parenthesis
        /// depth zero. For example, "a, SUM(b,c), d" gives 3. An empty string gives 0.
        /// </summary>
        public static uint CalcUserColumns(string cCols)
        {
            uint nLen;
            string cChar;
            uint nRV;
            uint nParanOpen;

            nParanOpen = 0;
            nRV = 0;
            nLen = (uint)cCols.Length;
            if (nLen != 0)
            {
                nRV = 1;
                for (uint i = 1; i <= nLen; i++)
                {
                    cChar = SubStr(cCols, i, 1);
                    if (cChar == "(")
                    {
                        nParanOpen += 1;
                    }
                    else if (cChar == ")")
                    {
                        nParanOpen -= 1;
                    }
                    else if (cChar == ",")
                    {
                        // Commas inside parentheses, such as function arguments, do not start a
                        // new column.
                        if (nParanOpen == 0)
                        {
                            nRV += 1;
                        }
                    }
                }
            }

            return nRV;
        }

        public static int rpDataSourceDLLVersion()
        {
            return 306;
        }

        /// <summary>
        /// Appends the table and its optional alias, then ", ", and recurses depth-first into each
        /// child, giving the comma-separated FROM form. It returns false as soon as any descendant
        /// has a cJoinType other than "1"; text already appended stays in cFrom.
        /// </summary>
        internal static bool BuildFromClause(rpSQLTable oPrimary, string cDelimiter, ref string cFrom)
        {
            cFrom += cDelimiter + StrTran(oPrimary.cTable, ".", cDelimiter + "." + cDelimiter) + cDelimiter;

            if (!Empty(oPrimary.cAlias))
            {
                cFrom += " " + cDelimiter + oPrimary.cAlias + cDelimiter;
            }
            // Each table, the last one included, is followed by ", ".
            cFrom += ", ";
            uint nChildTables = ALen(oPrimary.aChildTables);
            for (uint i = 1; i <= nChildTables; i++)
            {
                rpSQLTable oTable = (rpSQLTable)__Usual.ToObject(oPrimary.aChildTables.__GetElement((int)i - 1));
                if (oTable.cJoinType != "1")
                {
                    return false;
                }
                if (!BuildFromClause(oTable, cDelimiter, ref cFrom))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// For each child with join type "1", appends one "parent.col op child.col and " condition
        /// per relation column, then recurses so the child's own children are joined against the
        /// child. Each condition, the last included, ends with " and ".
        /// </summary>
        internal static bool BuildWhereClause(rpSQLTable oPrimary, string cDelimiter, ref string cWhere)
        {
            uint j, nChildTables;
            string cTempAlias, cTempParent;
            rpSQLTable oChild;
            __Array aLeft, aRight, aOp;

            nChildTables = ALen(oPrimary.aChildTables);
            for (uint i = 1; i <= nChildTables; i++)
            {
                oChild = (rpSQLTable)__Usual.ToObject(oPrimary.aChildTables.__GetElement((int)i - 1));
                if (oChild.cJoinType != "1")
                {
                    return false;
                }
                aLeft = SQLTableRelation2SQLArray(oChild.cRelationExp);
                aRight = SQLTableRelation2SQLArray(oChild.cParentExp);
                aOp = SQLTableRelation2SQLArray(oChild.cRelOp);

                // A table is named by its alias when it has one; otherwise its quoted table name,
                // with dots split, is used.
                if (Empty(oChild.cAlias))
                {
                    cTempAlias = cDelimiter + StrTran(oChild.cTable, ".", cDelimiter + "." + cDelimiter) + cDelimiter;
                }
                else
                {
                    cTempAlias = cDelimiter + oChild.cAlias + cDelimiter;
                }
                if (Empty(oPrimary.cAlias))
                {
                    cTempParent = cDelimiter + StrTran(oPrimary.cTable, ".", cDelimiter + "." + cDelimiter) + cDelimiter;
                }
                else
                {
                    cTempParent = cDelimiter + oPrimary.cAlias + cDelimiter;
                }
                // cRelationExp (child columns), cParentExp (parent columns) and cRelOp are paired
                // by position, and any extra entries in the longer lists are ignored.
                j = (uint)Min(ALen(aLeft), Min(ALen(aRight), ALen(aOp))); //just make sure they are the same length
                for (uint k = 1; k <= j; k++)
                {
                    // For example, parent alias o, child alias d, parent column ID, operator = and
                    // child column ORDER_ID, with delimiter ", give "\"o\".\"ID\" =
                    // \"d\".\"ORDER_ID\" and ".
                    cWhere += cTempParent + "." + cDelimiter + (string)aRight.__GetElement((int)k - 1) + cDelimiter + " " + (string)aOp.__GetElement((int)k - 1) + " " + cTempAlias + "." + cDelimiter + (string)aLeft.__GetElement((int)k - 1) + cDelimiter + " and ";
                }
                if (!BuildWhereClause(oChild, cDelimiter, ref cWhere))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Writes explicit JOIN ... ON (...) text. The primary table and its alias are written only
        /// before the first join that has relation columns. Each such child then gets its join
        /// keyword, table, alias and ON conditions, and recursion continues into every child with
        /// lFirst false.
        /// </summary>
        internal static bool BuildJoinClause(rpSQLTable oPrimary, string cDelimiter, ref string cFrom, bool lFirst)
        {
            uint j, nChildTables;
            string cTempAlias = "", cTempParent = "";
            rpSQLTable oChild;
            __Array aLeft, aRight, aOp;

            nChildTables = ALen(oPrimary.aChildTables);

            for (uint i = 1; i <= nChildTables; i++)
            {
                oChild = (rpSQLTable)__Usual.ToObject(oPrimary.aChildTables.__GetElement((int)i - 1));

                aLeft = SQLTableRelation2SQLArray(oChild.cRelationExp);
                aRight = SQLTableRelation2SQLArray(oChild.cParentExp);
                aOp = SQLTableRelation2SQLArray(oChild.cRelOp);

                j = (uint)Min(ALen(aLeft), Min(ALen(aRight), ALen(aOp))); //just make sure they are the same length
                // A child with no complete relation column triple emits nothing, but its own
                // children are still visited.
                if (j != 0)
                {
                    cTempParent = cDelimiter + StrTran(oPrimary.cTable, ".", cDelimiter + "." + cDelimiter) + cDelimiter;

                    // Both the table name and the alias are written, as "table alias"; later
                    // conditions refer to the alias when there is one.
                    if (lFirst)
                    {
                        //Primary Table
                        cFrom += cTempParent + " ";
                    }

                    if (!Empty(oPrimary.cAlias))
                    {
                        cTempParent = cDelimiter + oPrimary.cAlias + cDelimiter;
                        if (lFirst)
                        {
                            cFrom += cTempParent + " ";
                        }
                    }

                    // Cleared so later siblings in this call do not write the primary table again.
                    // If an earlier child had no relation columns, lFirst is still true here.
                    lFirst = false;

                    //Join type
                    if (oChild.cJoinType == "2") // full outer join
                    {
                        cFrom += "FULL OUTER JOIN ";
                    }
                    else if (oChild.cJoinType == "4")
                    {
                        cFrom += "LEFT OUTER JOIN ";
                    }
                    else if (oChild.cJoinType == "3")
                    {
                        cFrom += "RIGHT OUTER JOIN ";
                    }
                    else
                    {
                        // Any other code, "1" included, falls back to INNER JOIN.
                        cFrom += "INNER JOIN ";
                    }

                    // do the child Table
                    cTempAlias = cDelimiter + StrTran(oChild.cTable, ".", cDelimiter + "." + cDelimiter) + cDelimiter;
                    // The child table is written first, then its alias, which replaces the table
                    // name used in the ON conditions.
                    cFrom += cTempAlias + " ";

                    if (!Empty(oChild.cAlias))
                    {
                        cTempAlias = cDelimiter + oChild.cAlias + cDelimiter;
                        cFrom += cTempAlias + " ";
                    }

                    cFrom += "ON (";

                    for (uint k = 1; k <= j; k++)
                    {
                        cFrom += cTempParent + "." + cDelimiter + (string)aRight.__GetElement((int)k - 1) + cDelimiter + " " + (string)aOp.__GetElement((int)k - 1) + " " + cTempAlias + "." + cDelimiter + (string)aLeft.__GetElement((int)k - 1) + cDelimiter + " and ";
                    }
                    // Cuts the final five-character " and " and closes the parenthesis.
                    cFrom = Left(cFrom, (uint)(cFrom.Length - 5)) + ")  ";
                }

                if (!BuildJoinClause(oChild, cDelimiter, ref cFrom, false))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the part before the first ";", or the whole string when it has none. For
        /// example, "A,B;x,y" gives "A,B".
        /// </summary>
        public static string SQLTableRelation2SQLString(string cRel)
        {
            uint nColon;
            nColon = At2(";", cRel);
            if (nColon != 0)
            {
                cRel = Left(cRel, nColon - 1);
            }
            return cRel;
        }

        /// <summary>
        /// Switches the global date format to YYYY-MM-DD only for the DToC call and restores the
        /// previous format afterwards, so other code formatting dates is affected only during this
        /// call.
        /// </summary>
        public static string DToCSQL(__VODate dDate)
        {
            string cFormat, cDate;
            cFormat = GetDateFormat();
            SetDateFormat("YYYY-MM-DD");
            cDate = DToC(dDate);
            SetDateFormat(cFormat);
            return cDate;
        }

        /// <summary>
        /// Reads field nFld+1 of work area nArea as a binary long. A value of -1 returns false;
        /// otherwise the result is true unless the first character of field nFld is "0". The
        /// nFldLen argument is not used.
        /// </summary>
        [ClipperCallingConvention(new string[] { "nArea", "nFld", "nFldLen" })]
        public static __Usual SQLBIT(params __Usual[] args)
        {
            __Usual nArea = default(__Usual), nFld = default(__Usual);
            if (args != null && args.Length > 0)
            {
                nArea = args[0];
                if (args.Length > 1)
                {
                    nFld = args[1];
                }
            }
            string cData;
            // Each read is wrapped in a push and pop of the work area, so the caller's current
            // area is restored after each read.
            __pushWorkarea(nArea);
            __Usual cNull = FieldGet((uint)(nFld + 1));
            __popWorkarea();
            if (Bin2L((string)cNull) == -1)
            {
                return false;
            }
            else
            {
                __pushWorkarea(nArea);
                __Usual uData = FieldGet((uint)nFld);
                __popWorkarea();
                cData = (string)uData;
                return SubStr3(cData, 1, 1) != "0";
            }
        }

        /// <summary>
        /// Uses the same -1 indicator test as SQLBIT. It returns an empty date in that case;
        /// otherwise it converts the first 11 characters of field nFld with CToDAnsi.
        /// </summary>
        [ClipperCallingConvention(new string[] { "nArea", "nFld", "nFldLen" })]
        public static __Usual SQLD(params __Usual[] args)
        {
            __Usual nArea = default(__Usual), nFld = default(__Usual);
            if (args != null && args.Length > 0)
            {
                nArea = args[0];
                if (args.Length > 1)
                {
                    nFld = args[1];
                }
            }
            string cData;
            __pushWorkarea(nArea);
            __Usual cNull = FieldGet((uint)(nFld + 1));
            __popWorkarea();
            if (Bin2L((string)cNull) == -1)
            {
                return new __VODate(0L);
            }
            else
            {
                __pushWorkarea(nArea);
                __Usual uData = FieldGet((uint)nFld);
                __popWorkarea();
                cData = Left((string)uData, 11);
                return CToDAnsi(cData);
            }
        }

        /// <summary>
        /// Looks up a parameter by name after trimming and upper-casing both sides, so the match
        /// ignores case and surrounding spaces. Returns the first match, or null when nothing
        /// matches.
        /// </summary>
        internal static object FindSQLParameter(string cName, __Array aParams)
        {
            uint nLength;
            rpSQLParameter oParam;

            cName = CalvaVex_Classmate_Function.Functions.UpperTrim(cName);
            nLength = ALen(aParams);
            for (uint i = 1; i <= nLength; i++)
            {
                oParam = (rpSQLParameter)__Usual.ToObject(aParams.__GetElement((int)i - 1));
                if (cName == CalvaVex_Classmate_Function.Functions.UpperTrim(oParam.cName))
                {
                    return oParam;
                }
            }
            return null;
        }

        /// <summary>
        /// Sets the lUsed flag that BuildSelectedFieldList checks to decide which fields appear in
        /// the column list.
        /// </summary>
        public static void SetSQLFieldUsedFlag(__Array aFlds, bool lUsed)
        {
            uint nLength;
            rpSQLField oField;
            nLength = ALen(aFlds);
            for (uint i = 1; i <= nLength; i++)
            {
                oField = (rpSQLField)__Usual.ToObject(aFlds.__GetElement((int)i - 1));
                oField.lUsed = lUsed;
            }
        }

        /// <summary>
        /// Field nFld+1 holds the data length as a binary long. -1 yields nFldLen spaces; otherwise
        /// the first nLength characters of field nFld are right-padded to nFldLen.
        /// </summary>
        [ClipperCallingConvention(new string[] { "nArea", "nFld", "nFldLen" })]
        public static __Usual SQLC(params __Usual[] args)
        {
            __Usual nArea = default(__Usual), nFld = default(__Usual), nFldLen = default(__Usual);
            if (args != null && args.Length > 0)
            {
                nArea = args[0];
                if (args.Length > 1)
                {
                    nFld = args[1];
                    if (args.Length > 2)
                    {
                        nFldLen = args[2];
                    }
                }
            }
            int nLength;

            __pushWorkarea(nArea);
            __Usual cNull = FieldGet((uint)(nFld + 1));
            __popWorkarea();

            nLength = Bin2L((string)cNull);
            if (nLength == -1)
            {
                return Space((uint)nFldLen);
            }
            else
            {
                __pushWorkarea(nArea);
                __Usual cData = FieldGet((uint)nFld);
                __popWorkarea();
                // For example, length 3, data "abcXYZ" and nFldLen 5 give "abc  ".
                return PadR((object)Left((string)cData, (uint)nLength), (int)nFldLen);
            }
        }

        /// <summary>
        /// Same indicator test as SQLD, but the indicator case returns the number 0 rather than an
        /// empty date, and only the first 10 characters are passed to CToDAnsi.
        /// </summary>
        [ClipperCallingConvention(new string[] { "nArea", "nFld", "nFldLen" })]
        public static __Usual SQLTS(params __Usual[] args)
        {
            __Usual nArea = default(__Usual), nFld = default(__Usual);
            if (args != null && args.Length > 0)
            {
                nArea = args[0];
                if (args.Length > 1)
                {
                    nFld = args[1];
                }
            }
            string cData;
            __pushWorkarea(nArea);
            __Usual cNull = FieldGet((uint)(nFld + 1));
            __popWorkarea();
            if (Bin2L((string)cNull) == -1)
            {
                return 0;
            }
            else
            {
                __pushWorkarea(nArea);
                __Usual uData = FieldGet((uint)nFld);
                __popWorkarea();
                cData = Left((string)uData, 10);
                return CToDAnsi(cData);
            }
        }

        /// <summary>
        /// Fills a Vulcan.Error with the given codes and texts and throws it, so this method never
        /// returns normally.
        /// </summary>
        public static void ThrowError(string cSubSystem, uint nGenCode, uint nSubCode, uint nOsCode, string cOperation, string cDescription)
        {
            Vulcan.Error oError = new Vulcan.Error();
            oError.SubSystem = cSubSystem;
            oError.GenCode = nGenCode;
            oError.SubCode = nSubCode;
            oError.OsCode = nOsCode;
            oError.Operation = cOperation;
            oError.Description = cDescription;
            throw oError;
        }

        /// <summary>
        /// Tokenizes the part after the first ";" (or the whole string when there is none) on
        /// commas. For example, "A;x,y" gives {"x","y"}.
        /// </summary>
        public static __Array SQLTableRelation2UserArray(string cRel)
        {
            __Array aReturn;
            uint nColon;

            aReturn = __Array.__ArrayNew(0);
            nColon = At2(";", cRel);
            if (nColon != 0)
            {
                cRel = Right(cRel, (uint)cRel.Length - nColon);
            }
            // TokenEnd and TokenNext take no source argument, so the tokenizer keeps its position
            // in PririZa.Functions between calls; another tokenizing loop must not run in between.
            PririZa.Functions.TokenInit(ref cRel, ",", false);
            while (!PririZa.Functions.TokenEnd())
            {
                AAdd(aReturn, PririZa.Functions.TokenNext(ref cRel));
            }
            return aReturn;
        }

        /// <summary>
        /// Returns the trimmed part after the first ";", with one trailing comma removed. For
        /// example, " A ; x,y, " becomes "A ; x,y,", then "x,y,", then "x,y". Empty input or an
        /// empty part after ";" gives "".
        /// </summary>
        public static string SQLTableRelation2UserString(string cRel)
        {
            uint nColon, nRel;
            cRel = AllTrim(cRel);
            nRel = (uint)cRel.Length;
            if (nRel == 0)
            {
                return "";
            }
            else
            {
                nColon = At2(";", cRel);
                if (nColon != 0)
                {
                    cRel = AllTrim(Right(cRel, nRel - nColon));
                    nRel = (uint)cRel.Length;
                    if (nRel == 0)
                    {
                        return "";
                    }
                }
                // Only a single trailing comma is removed. This also applies when the string
                // contains no ";".
                if (Right(cRel, 1) == ",")
                {
                    cRel = Left(cRel, nRel - 1);
                }
            }
            return cRel;
        }

        /// <summary>
        /// Registers the connection with count 1 without checking whether it is already in the
        /// list.
        /// </summary>
        public static void rpAddSQLConnection(rpSQLConnection oConnection)
        {
            AAdd(OpenConnections, (__Usual)new __Array(new __Usual[] { (__Usual)oConnection, 1 }));
        }

        /// <summary>
        /// Lowers the matching entry's count and returns the new value. When it drops below 1, the
        /// entry is removed and the connection is closed. Returns 0 both for a connection that was
        /// just closed and for one not found.
        /// </summary>
        public static int rpCloseSQLConnection(rpSQLConnection oConn)
        {
            uint nLength = ALen(OpenConnections);
            int nConnection;

            for (uint i = 1; i <= nLength; i++)
            {
                if ((__Usual)oConn == OpenConnections.__GetElement(new int[] { (int)i - 1, 0 }))
                {
                    OpenConnections.__SetElement(OpenConnections.__GetElement(new int[] { (int)i - 1, 1 }) - 1, new int[] { (int)i - 1, 1 });
                    nConnection = (int)OpenConnections.__GetElement(new int[] { (int)i - 1, 1 });
                    if (nConnection < 1)
                    {
                        // ADel shifts the later entries up and leaves a trailing element, which
                        // ASize then cuts off.
                        ADel(OpenConnections, i);
                        ASize(OpenConnections, nLength - 1);
                        oConn.Close();
                    }
                    return nConnection;
                }
            }

            return 0;
        }

        /// <summary>
        /// Finds the first registered connection whose DataSource matches after trimming and
        /// upper-casing, and counts the caller as one more user. Returns null when none matches.
        /// </summary>
        public static object rpFindSQLConnection(string cDataSource)
        {
            uint nLength;

            cDataSource = CalvaVex_Classmate_Function.Functions.UpperTrim(cDataSource);
            nLength = ALen(OpenConnections);
            for (uint i = 1; i <= nLength; i++)
            {
                rpSQLConnection oConnection = (rpSQLConnection)__Usual.ToObject(OpenConnections.__GetElement(new int[] { (int)i - 1, 0 }));
                if (CalvaVex_Classmate_Function.Functions.UpperTrim(oConnection.DataSource) == cDataSource)
                {
                    // This increment must later be balanced by rpCloseSQLConnection, or the
                    // connection is never closed.
                    OpenConnections.__SetElement(OpenConnections.__GetElement(new int[] { (int)i - 1, 1 }) + 1, new int[] { (int)i - 1, 1 });
                    return oConnection;
                }
            }
            return null;
        }

        /// <summary>
        /// Called through Module1.RunInitProcs; the body is empty.
        /// </summary>
        public static void InitializeProcs()
        {
        }
    }
}
