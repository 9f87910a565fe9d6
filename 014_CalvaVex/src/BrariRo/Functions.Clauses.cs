using System;
using System.Text;
using CalvaVex.ReportPro3;
using Vulcan;
using static VulcanRTFuncs.Functions;
using Win32 = VeltaTro.Functions;

namespace BrariRo
{
    // The clauses of the SQL statement made from the query's tables (inner joins as a table list with the
    // join conditions in WHERE, other joins as JOIN ... ON in FROM), the relation strings ("col1,col2;Label 1,
    // Label 2", operators "=,<") as arrays, the filter with its parameters as markers, ODBC diagnostics.
    public sealed partial class Functions
    {
        /// <summary>The FROM clause of the primary table and its children.</summary>
        public static string CreateFromClause(rpSQLTable oPrimary, string cDelimiter)
        {
            string cFrom = "";
            if (oPrimary == null)
            {
                return "";
            }
            if (BuildFromClause(oPrimary, cDelimiter, ref cFrom))
            {
                return AllTrim(cFrom.Length > 1 ? Left(cFrom, (uint)(cFrom.Length - 2)) : cFrom);
            }
            cFrom = "";
            BuildJoinClause(oPrimary, cDelimiter, ref cFrom, true);
            return AllTrim(cFrom);
        }

        /// <summary>The join conditions of inner-joined tables for the WHERE clause ("" when the tables are
        /// joined in the FROM clause).</summary>
        public static string CreateTableWhereClause(rpSQLTable oPrimary, string cDelimiter)
        {
            string cWhere = "";
            if (oPrimary == null || !BuildWhereClause(oPrimary, cDelimiter, ref cWhere))
            {
                return "";
            }
            if (cWhere.EndsWith(" and "))
            {
                cWhere = Left(cWhere, (uint)(cWhere.Length - 5));
            }
            return cWhere;
        }

        /// <summary>The column names (or operators) of a relation string, before its ';'.</summary>
        public static __Array SQLTableRelation2SQLArray(string cRel)
        {
            __Array aReturn = __Array.__ArrayNew(0);
            foreach (string cItem in SQLTableRelation2SQLString(cRel ?? "").Split(','))
            {
                if (cItem.Trim().Length > 0)
                {
                    AAdd(aReturn, cItem.Trim());
                }
            }
            return aReturn;
        }

        /// <summary>The filter with each parameter named in it (outside quotes) replaced by the marker '?';
        /// the parameters are added to aParamsOut in the order of their markers.</summary>
        public static string CreateSQLFilter(string cFilter, __Array aParamsIn, __Array aParamsOut)
        {
            StringBuilder oOut = new StringBuilder();
            int i = 0;
            while (i < cFilter.Length)
            {
                char c = cFilter[i];
                if (c == '\'' || c == '"')
                {
                    int nEnd = cFilter.IndexOf(c, i + 1);
                    nEnd = nEnd < 0 ? cFilter.Length - 1 : nEnd;
                    oOut.Append(cFilter, i, nEnd - i + 1);
                    i = nEnd + 1;
                }
                else if (char.IsLetter(c) || c == '_')
                {
                    int nStart = i;
                    while (i < cFilter.Length && (char.IsLetterOrDigit(cFilter[i]) || cFilter[i] == '_' || cFilter[i] == '.'))
                    {
                        i++;
                    }
                    string cToken = cFilter.Substring(nStart, i - nStart);
                    object oParam = aParamsIn == null ? null : FindSQLParameter(cToken, aParamsIn);
                    if (oParam == null)
                    {
                        oOut.Append(cToken);
                    }
                    else
                    {
                        oOut.Append('?');
                        AAdd(aParamsOut, (rpSQLParameter)oParam);
                    }
                }
                else
                {
                    oOut.Append(c);
                    i++;
                }
            }
            return oOut.ToString();
        }

        /// <summary>The last ODBC diagnostic of the statement, else the connection, else the environment.</summary>
        public static unsafe Error GetSQLError(void* hEnv, void* hDbc, void* hStmt)
        {
            short nType = hStmt != null ? Win32.SQL_HANDLE_STMT : hDbc != null ? Win32.SQL_HANDLE_DBC : Win32.SQL_HANDLE_ENV;
            void* h = hStmt != null ? hStmt : hDbc != null ? hDbc : hEnv;
            Error oError = new Error();
            oError.SubSystem = "SQL";
            byte* pState = stackalloc byte[8];
            byte* pMsg = stackalloc byte[1024];
            int nNative = 0;
            short nLen = 0;
            if (h != null && Win32.SQLGetDiagRec(nType, h, 1, pState, &nNative, pMsg, 1024, &nLen) == 0)
            {
                oError.SubCodeText = Mem2String(pState, 5);
                oError.OsCode = (uint)nNative;
                oError.Description = Mem2String(pMsg, (uint)Math.Max(0, Math.Min((int)nLen, 1023)));
            }
            return oError;
        }
    }
}
