#pragma warning disable 1591
#pragma warning disable RedundantUsingDirective
using System;
using System.IO;
using System.Threading;
using Vulcan;
using Vulcan.RDD;
using Vulcan.Runtime;

namespace VulcanRTFuncs
{
	public sealed partial class Functions
	{
		/// <summary>Return the alias of a work area.</summary>
		/// <param name="nArea">The work area number; 0 for the current work area.</param>
		public static string VODBAlias(uint nArea)
		{
			string cAlias = "";

			if (nArea == 0u)
			{
				nArea = State.CurrentWorkarea;
			}
			else if (nArea > RDDBase.MaxWorkareas)
			{
				SetErrorInfoWithArgs("VULCANRTFUNCS.FUNCTIONS:VODBALIAS", 1031u, "nArea", 1u, new __Array(new __Usual[] { (__Usual)nArea }));
			}
			else if (RDDBase.GetArea(nArea) == null)
			{
				SetDbCmdError("VULCANRTFUNCS.FUNCTIONS:VODBALIAS");
			}
			else
			{
				cAlias = RDDBase.GetAlias(nArea);
			}
			return cAlias;
		}

		/// <summary>Return the alias of a work area as a symbol.</summary>
		/// <param name="nArea">The work area number; 0 for the current work area.</param>
		public static __Symbol VODBAliasSym(uint nArea)
		{
			string cAlias = "";

			if (nArea == 0u)
			{
				nArea = State.CurrentWorkarea;
			}
			if (nArea > RDDBase.MaxWorkareas)
			{
				SetErrorInfoWithArgs("VULCANRTFUNCS.FUNCTIONS:VODBALIASSYM", 1031u, "nArea", 1u, new __Array(new __Usual[] { (__Usual)nArea }));
			}
			else if (RDDBase.GetArea(nArea) == null)
			{
				SetDbCmdError("VULCANRTFUNCS.FUNCTIONS:VODBALIASSYM");
			}
			else
			{
				cAlias = RDDBase.GetAlias(nArea);
			}
			return (__Symbol)cAlias;
		}

		/// <summary>Add a blank record to the end of the current database file and lock it.</summary>
		/// <seealso cref='VODBAppend' >VODBAppend Function</seealso>
		public static bool VODBAppend(bool lReleaseLocks)
		{
			// [VODBAPPEND](#dbfunctions_append) in current workarea
			RDDBase pArea;
			bool lRetVal = false;

			pArea = CurrentWorkareaOrError("VULCANRTFUNCS.FUNCTIONS:VODBAPPEND");
			if (pArea != null)
			{
				Monitor.Enter(pArea);
				try
				{
					lRetVal = pArea.Append(lReleaseLocks);
				}
				finally
				{
					Monitor.Exit(pArea);
				}
			}

			return lRetVal;
		}

		/// <summary>Retrieve information about a BLOB field.</summary>
		/// <param name="nOrdinal">The position of the memo field in the record.</param>
		/// <param name="nPos">Position of the BLOB in the file.</param>
		/// <param name="ptrRet">Return value.</param>
		/// <seealso cref='VODBBlobInfo' >VODBBlobInfo Function</seealso>
		public static bool VODBBlobInfo(uint nOrdinal, uint nPos, ref __Usual ptrRet)
		{
			// [VODBBLOBINFO](#dbfunctions_blobinfo) of the field specified by nPos
			RDDBase pArea;
			bool lRetVal = false;
			object oRet = null;
			pArea = CurrentWorkareaOrError("VULCANRTFUNCS.FUNCTIONS:VODBBLOBINFO");

			if (pArea != null)
			{
				if (nPos < 1u)
				{
					SetErrorInfoWithArgs("VULCANRTFUNCS.FUNCTIONS:VODBBLOBINFO", 1017u, "nPos", 2u, new __Array(new __Usual[] { (__Usual)nPos }));
				}
				else
				{
					lRetVal = pArea.BlobInfo(nOrdinal, nPos, ref oRet);
					ptrRet = __Usual.op_Implicit(oRet);
				}
			}
			return lRetVal;
		}

		/// <summary>Determine whether the record pointer is positioned at the beginning of the file.</summary>
		/// <seealso cref='VODBBof' >VODBBof Function</seealso>
		public static bool VODBBof()
		{
			// [VODBBOF](#dbfunctions_bof) in the current workarea
			RDDBase pArea;
			bool lRetVal = false;

			pArea = CurrentWorkareaOrError("VULCANRTFUNCS.FUNCTIONS:VODBBOF");

			if (pArea != null)
			{
				pArea.Bof(ref lRetVal);
			}
			return lRetVal;
		}

		/// <summary>Remove the current filter expression from the specified work area.</summary>
		/// <seealso cref='VODBClearFilter' >VODBClearFilter</seealso>
		public static bool VODBClearFilter()
		{
			// [VODBCLEARFILTER](#dbfunctions_clearfilter) in the current workarea
			RDDBase pArea;
			bool lRetVal = false;

			pArea = CurrentWorkareaOrError("VULCANRTFUNCS.FUNCTIONS:VODBCLEARFILTER");
			if (pArea != null)
			{
				lRetVal = pArea.ClearFilter();
			}
			return lRetVal;
		}

		/// <summary>Remove any LOCATE scope in the specified work area.</summary>
		/// <seealso cref='VODBClearLocate' >VODBClearLocate Function</seealso>
		public static bool VODBClearLocate()
		{
			// [VODBCLEARLOCATE](#dbfunctions_clearlocate) in the current workarea
			RDDBase pArea;
			bool lRetVal = false;

			pArea = CurrentWorkareaOrError("VULCANRTFUNCS.FUNCTIONS:VODBCLEARLOCATE");
			if (pArea != null)
			{
				lRetVal = pArea.ClearScope(IntPtr.Zero);
			}
			return lRetVal;
		}

		/// <summary>Remove the scope set in a work area.</summary>
		/// <seealso cref='VODBClearScope' >VODBClearScope Function</seealso>
		public static bool VODBClearScope()
		{
			// [VODBCLEARSCOPE](#dbfunctions_clearscope) in the current workarea
			RDDBase pArea;
			bool lRetVal = false;

			pArea = CurrentWorkareaOrError("VULCANRTFUNCS.FUNCTIONS:VODBCLEARSCOPE");
			if (pArea != null)
			{
				lRetVal = pArea.ClearScope(IntPtr.Zero);
			}
			return lRetVal;
		}

		/// <summary>Close all open files.</summary>
		/// <seealso cref='VODBCloseAll' >VODBCloseAll Function</seealso>
		public static bool VODBCloseAll()
		{
			// [VODBCLOSEALL](#dbfunctions_closeall) in the current workarea
			bool lRetVal;

			lRetVal = RDDBase.CloseAll();
			State.CurrentWorkarea = 1u;
			return lRetVal;
		}

		/// <summary>Close a standard database file in the specified work area.</summary>
		/// <seealso cref='VODBCloseArea' >VODBCloseArea Function</seealso>
		public static bool VODBCloseArea()
		{
			// [VODBCLOSEAREA](#dbfunctions_closearea) in the current workarea
			uint dwArea;
			bool lRetVal = false;

			dwArea = CurrentWorkareaNumberOrError("VULCANRTFUNCS.FUNCTIONS:VODBCLOSEAREA");
			if (dwArea != 0u)
			{
				lRetVal = RDDBase.CloseArea(dwArea);
			}

			return lRetVal;
		}

		/// <summary>Flush index and database buffers.</summary>
		/// <seealso cref='VODBCommit' >VODBCommit</seealso>
		public static bool VODBCommit()
		{
			// [VODBCOMMIT](#dbfunctions_commit) in the current workarea
			RDDBase pArea;
			bool lRetVal = false;

			pArea = CurrentWorkareaOrError("VULCANRTFUNCS.FUNCTIONS:VODBCOMMIT");
			if (pArea != null)
			{
				lRetVal = pArea.Flush();
			}
			return lRetVal;
		}

		/// <summary>Flush buffers in all work areas.</summary>
		/// <seealso cref='VODBCommitAll' >VODBCommitAll Function</seealso>
		public static bool VODBCommitAll()
		{
			// [VODBCOMMITALL](#dbfunctions_commitall)
			uint dwArea;
			bool lRetVal = true;

			for (dwArea = 1u; dwArea <= RDDBase.MaxWorkareas; dwArea++)
			{
				RDDBase pArea = RDDBase.GetArea(dwArea);
				if (pArea != null)
				{
					if (!pArea.Flush())
					{
						lRetVal = false;
					}
				}
			}

			return lRetVal;
		}

		/// <summary>Continue a locate operation.</summary>
		/// <seealso cref='VODBContinue' >VODBContinue Function</seealso>
		public static bool VODBContinue()
		{
			// [VODBCONTINUE](#dbfunctions_continue) in the current workarea
			RDDBase pArea;
			bool lRetVal = false;

			pArea = CurrentWorkareaOrError("VULCANRTFUNCS.FUNCTIONS:VODBCONTINUE");
			if (pArea != null)
			{
				Monitor.Enter(pArea);
				try
				{
					lRetVal = pArea.Continue();
				}
				finally
				{
					Monitor.Exit(pArea);
				}
			}
			return lRetVal;
		}

		/// <summary>Create a new database file with the given structure.</summary>
		/// <seealso cref='VODBCreate' >VODBCreate Function</seealso>
		public static bool VODBCreate(string cName, __Array aStru, _RDDLIST rddList, bool lNew, string cAlias, string cDelim, bool lKeep, bool lJustOpen)
		{
			// [VODBCREATE](#dbfunctions_create) in current workarea
			RegisteredRDD rdd = null;
			bool lRetVal = false;
			uint x;

			for (x = 1u; x <= (uint)rddList.atomRddName.Length; x++)
			{
				rdd = RegisteredRDD.Find(rddList.atomRddName[(int)x - 1]);
				if (rdd != null)
				{
					rdd.Load();
				}
			}

			if (rdd != null)
			{
				lRetVal = VODBCreate(cName, aStru, rdd.RddType, lNew, cAlias, cDelim, lKeep, lJustOpen);
			}
			return lRetVal;
		}

		/// <summary>Create a new database file with the given structure.</summary>
		/// <seealso cref='VODBCreate' >VODBCreate Function</seealso>
		public static bool VODBCreate(string cName, __Array aStru, string rddName, bool lNew, string cAlias, string cDelim, bool lKeep, bool lJustOpen)
		{
			// [VODBCREATE](#dbfunctions_create) in the current workarea
			Type rddType;
			bool lRetVal = false;

			// Process parameters
			rddType = FindRddType(rddName);
			if (rddType == null)
			{
				SetErrorInfoWithArgs("VULCANRTFUNCS.FUNCTIONS:VODBCREATE", 1015u, "rddName", 3u, new __Array(new __Usual[] { (__Usual)rddName }));
			}
			else
			{
				lRetVal = VODBCreate(cName, aStru, rddType, lNew, cAlias, cDelim, lKeep, lJustOpen);
			}
			return lRetVal;
		}

		/// <summary>Create a new database file with the given structure.</summary>
		/// <seealso cref='VODBCreate' >VODBCreate Function</seealso>
		public static bool VODBCreate(string cName, __Array aStru, Type rddType, bool lNew, string cAlias, string cDelim, bool lKeep, bool lJustOpen)
		{
			// [VODBCREATE](#dbfunctions_create) in the current workarea
			bool lRetVal = false;
			uint dwPrevWorkarea = 0u;
			uint dwOldWorkarea;

			// Process parameters
			if (string.IsNullOrEmpty(cName))
			{
				SetErrorInfoWithArgs("VULCANRTFUNCS.FUNCTIONS:VODBCREATE", 1005u, "cName", 1u, new __Array(new __Usual[] { (__Usual)cName }));
			}
			else if (aStru == null)
			{
				SetErrorInfo("VULCANRTFUNCS.FUNCTIONS:VODBCREATE", 1005u, "aStru", 2u);
			}
			else
			{
				// if NEW clause specified, select first available workarea
				if (lNew && !VODBSelect(0u, ref dwPrevWorkarea))
				{
					SetDbErrorInfo("VULCANRTFUNCS.FUNCTIONS:VODBCREATE", 20u, 1032u);
				}
				else
				{
					lRetVal = true;
				}
			}
			// Save old workarea
			dwOldWorkarea = State.CurrentWorkarea;
			// if no NEW clause is specified, close the file in the current workarea
			if (!lNew)
			{
				RDDBase.CloseArea(dwOldWorkarea);
			}
			if (lRetVal && string.IsNullOrEmpty(cAlias))
			{
				// no alias given, so use the name argument to create an alias
				lRetVal = TryGetAliasFromFileName(cName, ref cAlias);
				if (!lRetVal)
				{
					SetErrorInfoWithArgs("VULCANRTFUNCS.FUNCTIONS:VODBCREATE", 1010u, "cAlias", 5u, new __Array(new __Usual[] { (__Usual)cAlias }));
				}
			}

			if (lRetVal)
			{
				lRetVal = IsAliasUnused(cAlias);
				if (!lRetVal)
				{
					SetErrorInfoWithArgs("VULCANRTFUNCS.FUNCTIONS:VODBCREATE", 1011u, "cAlias", 5u, new __Array(new __Usual[] { (__Usual)cAlias }));
				}
			}

			if (lRetVal)
			{
				// Create a new RDD
				RDDBase oDBF = CreateRddInstance(rddType);
				if (oDBF == null)
				{
					SetErrorInfoWithArgs("VULCANRTFUNCS.FUNCTIONS:VODBCREATE", 1030u, "rddType", 3u, new __Array(new __Usual[] { __Usual.op_Implicit((object)rddType) }));
					lRetVal = false;
				}
				else
				{
					// Uppercase the alias to fit in our hashtable
					cAlias = cAlias.ToUpperInvariant();
					// Create a workarea entry
					lRetVal = RDDBase.SetArea(State.CurrentWorkarea, cAlias, oDBF);
					if (!string.IsNullOrEmpty(cDelim))
					{
						object oDelim = cDelim;
						oDBF.Info(Vulcan.RDD.DBInfo.DBI_SETDELIMITER, ref oDelim);
					}

					// Open the database
					if (lRetVal)
					{
						lRetVal = oDBF.CreateFields(BuildDbfFields(aStru));
						DBOPENINFO dbOpenInfo = new DBOPENINFO();
						dbOpenInfo.sName = Path.ChangeExtension(cName, (string)null);
						dbOpenInfo.sExt = Path.GetExtension(cName);
						if (__StringEquals(Right(cName, 1u), "."))
						{
							dbOpenInfo.sExt = ".";
						}
						dbOpenInfo.fShared = false;
						dbOpenInfo.fReadOnly = false;
						dbOpenInfo.sAlias = cAlias;
						dbOpenInfo.uiArea = State.CurrentWorkarea;

						if (lJustOpen)
						{
							lRetVal = oDBF.Open(dbOpenInfo);
						}
						else
						{
							lRetVal = oDBF.Create(dbOpenInfo);
						}
					}
				}

				// Close the new workarea unless it is to be kept
				if (lRetVal && !lKeep)
				{
					lRetVal = RDDBase.CloseArea(State.CurrentWorkarea);
					if (dwPrevWorkarea != 0u)
					{
						State.CurrentWorkarea = dwPrevWorkarea;
					}
				}
			}

			return lRetVal;
		}

		/// <summary>Mark the current record to be deleted.</summary>
		/// <seealso cref='VODBDelete' >VODBDelete Function</seealso>
		public static bool VODBDelete()
		{
			// [VODBDELETE](#dbfunctions_delete) in the current workarea
			RDDBase pArea;
			bool lRetVal = false;

			pArea = CurrentWorkareaOrError("VULCANRTFUNCS.FUNCTIONS:VODBDELETE");
			if (pArea != null)
			{
				Monitor.Enter(pArea);
				try
				{
					lRetVal = pArea.DeleteRecord();
				}
				finally
				{
					Monitor.Exit(pArea);
				}
			}

			return lRetVal;
		}

		/// <summary>Determine if the current record in a work area is marked for deletion.</summary>
		/// <seealso cref='VODBDeleted' >VODBDeleted Function</seealso>
		public static bool VODBDeleted()
		{
			// [VODBDELETED](#dbfunctions_deleted) in the current workarea
			RDDBase pArea;
			bool lRetVal = false;

			pArea = CurrentWorkareaOrError("VULCANRTFUNCS.FUNCTIONS:VODBDELETED");
			if (pArea != null)
			{
				pArea.Deleted(ref lRetVal);
			}
			return lRetVal;
		}

		/// <summary>Determine whether the record pointer is positioned past the end of the file.</summary>
		/// <seealso cref='VODBEof' >VODBEof Function</seealso>
		public static bool VODBEof()
		{
			// [VODBEOF](#dbfunctions_eof) in the current workarea
			RDDBase pArea;
			bool lRetVal = false;

			pArea = CurrentWorkareaOrError("VULCANRTFUNCS.FUNCTIONS:VODBEOF");
			if (pArea != null)
			{
				pArea.Eof(ref lRetVal);
			}
			return lRetVal;
		}

		/// <summary>Evaluate an expression block for each record in a work area.</summary>
		/// <seealso cref='VODBEval' >VODBEval Function</seealso>
		public static bool VODBEval(__Usual uBlock, __Usual uCobFor, __Usual uCobWhile, __Usual nNext, __Usual nRecNo, bool lRest)
		{
			// [VODBEVAL](#dbfunctions_eval) in current workarea
			if (!uBlock.IsCodeBlock)
			{
				throw Error.ArgumentError("VULCANRTFUNCS.FUNCTIONS:VODBEVAL", "uBlock", 1u, new __Array(new __Usual[] { uBlock }));
			}
			if (!uCobFor.IsCodeBlock && !uCobFor.IsNil)
			{
				throw Error.ArgumentError("VULCANRTFUNCS.FUNCTIONS:VODBEVAL", "uCobFor", 2u, new __Array(new __Usual[] { uCobFor }));
			}
			if (!uCobWhile.IsCodeBlock && !uCobWhile.IsNil)
			{
				throw Error.ArgumentError("VULCANRTFUNCS.FUNCTIONS:VODBEVAL", "uCobWhile", 3u, new __Array(new __Usual[] { uCobWhile }));
			}
			if (!uCobWhile.IsCodeBlock && !uCobWhile.IsNil)
			{
				throw Error.ArgumentError("VULCANRTFUNCS.FUNCTIONS:VODBEVAL", "uCobWhile", 3u, new __Array(new __Usual[] { uCobWhile }));
			}
			if (!nNext.IsNumeric && !nNext.IsNil)
			{
				throw Error.ArgumentError("VULCANRTFUNCS.FUNCTIONS:VODBEVAL", "nNext", 4u, new __Array(new __Usual[] { nNext }));
			}

			RDDBase pArea;
			bool lRetVal = false;

			pArea = CurrentWorkareaOrError("VULCANRTFUNCS.FUNCTIONS:VODBEVAL");
			if (pArea != null)
			{
				DBEVALINFO dbEvalInfo = new DBEVALINFO();
				dbEvalInfo.itmBlock = AsCodeBlock(uBlock);
				dbEvalInfo.dbsci.itmCobFor = AsCodeBlock(uCobFor);
				dbEvalInfo.dbsci.itmCobWhile = AsCodeBlock(uCobWhile);
				dbEvalInfo.dbsci.lNext = nNext.IsNil ? 0 : (int)nNext;
				dbEvalInfo.dbsci.itmRecID = __Usual.ToObject(nRecNo);
				dbEvalInfo.dbsci.fRest = lRest;
				lRetVal = pArea.DbEval(dbEvalInfo);
			}
			return lRetVal;
		}

		/// <summary>Return the value of a field in the current record of any open work area.</summary>
		/// <seealso cref='VODBFieldGet' >VODBFieldGet Function</seealso>
		public static bool VODBFieldGet(uint dwFieldPos, ref __Usual uRetVal)
		{
			// [VODBFIELDGET](#dbfunctions_fieldget) in the current workarea
			RDDBase pArea;
			bool lRetVal = false;
			object oValue = null;

			pArea = CurrentWorkareaOrError("VULCANRTFUNCS.FUNCTIONS:VODBFIELDGET");
			if (pArea != null)
			{
				lRetVal = pArea.GetValue(dwFieldPos - 1u, ref oValue);
				if (oValue == null)
				{
					uRetVal = __Usual._NIL;
				}
				else
				{
					Type oType = oValue.GetType();
					if (oType == typeof(DBFloat))
					{
						oValue = new __VOFloat((DBFloat)oValue);
					}
					else if (oType == typeof(DateTime))
					{
						oValue = new __VODate((DateTime)oValue);
					}
					uRetVal = __Usual.op_Implicit(oValue);
				}
			}

			return lRetVal;
		}

		/// <summary>Retrieve information about a field of the current work area.</summary>
		/// <seealso cref='VODBFieldInfo' >VODBFieldInfo Function</seealso>
		public static bool VODBFieldInfo(uint kInfoType, uint wFieldPos, ref __Usual uRetVal)
		{
			// [VODBFIELDINFO](#dbfunctions_fieldinfo) of the field specified by wFieldPos in the current workarea
			RDDBase pArea;
			bool retVal = false;
			object oRet;
			pArea = CurrentWorkareaOrError("VULCANRTFUNCS.FUNCTIONS:VODBFIELDINFO");

			if (pArea != null)
			{
				oRet = __Usual.ToObject(uRetVal);
				retVal = pArea.FieldInfo(wFieldPos - 1u, (DBFieldInfo)(int)kInfoType, ref oRet);
				uRetVal = oRet == null ? __Usual._NIL : __Usual.op_Implicit(oRet);
			}

			return retVal;
		}

		/// <summary>Set the value of a field in the current record of any open work area.</summary>
		/// <seealso cref='VODBFieldPut' >VODBFieldPut Function</seealso>
		public static bool VODBFieldPut(uint nFieldPos, __Usual uValue)
		{
			// [VODBFIELDPUT](#dbfunctions_fieldput) in the current workarea
			RDDBase pArea;
			object oValue;
			bool lRetVal = false;

			pArea = CurrentWorkareaOrError("VULCANRTFUNCS.FUNCTIONS:VODBFIELDPUT");
			if (pArea != null)
			{
				oValue = __Usual.ToObject(uValue);
				Monitor.Enter(pArea);
				try
				{
					lRetVal = pArea.PutValue(nFieldPos - 1u, oValue);
				}
				finally
				{
					Monitor.Exit(pArea);
				}
				if (!lRetVal)
				{
					if (State.ErrInfo.SubCode == 1122u)
					{
						DoError("VODBFIELDPUT");
					}
				}
			}
			return lRetVal;
		}

		/// <summary>Return the filter expression, if any, of a work area.</summary>
		/// <seealso cref='VODBFilter' >VODBFilter Function</seealso>
		public static string VODBFilter()
		{
			// [VODBFILTER](#dbfunctions_filter) in the current workarea
			RDDBase pArea;
			string cRetVal = "";

			pArea = CurrentWorkareaOrError("VULCANRTFUNCS.FUNCTIONS:VODBFILTER");
			if (pArea != null)
			{
				pArea.FilterText(ref cRetVal);
			}
			return cRetVal;
		}

		/// <summary>Determine if a record location operation was successful.</summary>
		/// <seealso cref='VODBFound' >VODBFound</seealso>
		public static bool VODBFound()
		{
			// [VODBFOUND](#dbfunctions_found) in the current workarea
			RDDBase pArea;
			bool retVal = false;

			pArea = CurrentWorkareaOrError("VULCANRTFUNCS.FUNCTIONS:VODBFOUND");
			if (pArea != null)
			{
				pArea.Found(ref retVal);
			}
			return retVal;
		}

		/// <summary>Retrieve the database work area's scope information.</summary>
		/// <seealso cref='VODBGetScope' >VODBGetScope Function</seealso>
		public static bool VODBGetScope(DBSCOPEINFO dbsci)
		{
			// [VODBGETSCOPE](#dbfunctions_getscope) from the current workarea
			RDDBase pArea;
			bool lRetVal = false;

			pArea = CurrentWorkareaOrError("VULCANRTFUNCS.FUNCTIONS:VODBGETSCOPE");
			if (pArea != null)
			{
				lRetVal = pArea.GetScope(dbsci);
			}
			return lRetVal;
		}

		/// <summary>Determine the currently selected work area number.</summary>
		/// <seealso cref='VODBGetSelect' >VODBGetSelect Function</seealso>
		public static uint VODBGetSelect()
		{
			// [VODBGETSELECT](#dbfunctions_getselect)
			if (State.CurrentWorkarea == 0u)
			{
				State.CurrentWorkarea = 1u;
			}
			return State.CurrentWorkarea;
		}

		/// <summary>Return the number of bytes in a string expression.</summary>
		/// <param name="c">The string whose length is sought.</param>
		/// <returns>A numeric value that indicates the number of bytes in the specified string expression.</returns>
		public static uint MBSLen(string c)
		{
			return (uint)c.Length;
		}

		/// <summary>Position the record pointer at the last record in a database file.</summary>
		/// <seealso cref='VODBGoBottom' >VODBGoBottom Function</seealso>
		public static bool VODBGoBottom()
		{
			// [VODBGOBOTTOM](#dbfunctions_gobottom) in the current workarea
			RDDBase pArea;
			bool lRetVal = false;

			pArea = CurrentWorkareaOrError("VULCANRTFUNCS.FUNCTIONS:VODBGOBOTTOM");
			if (pArea != null)
			{
				Monitor.Enter(pArea);
				try
				{
					lRetVal = pArea.GoBottom();
				}
				finally
				{
					Monitor.Exit(pArea);
				}
			}
			return lRetVal;
		}

		/// <summary>Position the record pointer at a specific record.</summary>
		/// <param name="uRecID">The position of the record.</param>
		/// <seealso cref='VODBGoTo' >VODBGoTo Function</seealso>
		public static bool VODBGoTo(__Usual uRecID)
		{
			// [VODBGOTO](#dbfunctions_goto) in the current workarea
			RDDBase pArea;
			bool lRetVal = false;

			pArea = CurrentWorkareaOrError("VULCANRTFUNCS.FUNCTIONS:VODBGOTO");
			if (pArea != null)
			{
				if (IsNil(uRecID))
				{
					SetErrorInfoWithArgs("VULCANRTFUNCS.FUNCTIONS:VODBGOTO", 1003u, "uRecID", 1u, new __Array(new __Usual[] { __Usual._NIL }));
				}
				else
				{
					Monitor.Enter(pArea);
					try
					{
						if (IsNumeric(uRecID))
						{
							lRetVal = pArea.GoTo((uint)uRecID);
						}
						else
						{
							object oRecID = __Usual.ToObject(uRecID);
							lRetVal = pArea.GoToId(oRecID);
						}
					}
					finally
					{
						Monitor.Exit(pArea);
					}
				}
			}

			return lRetVal;
		}

		/// <summary>Position the record pointer at the first record in a database file.</summary>
		/// <seealso cref='VODBGoTop' >VODBGoTop Function</seealso>
		public static bool VODBGoTop()
		{
			// [VODBGOTOP](#dbfunctions_gotop) in the current workarea
			RDDBase pArea;
			bool lRetVal = false;

			pArea = CurrentWorkareaOrError("VULCANRTFUNCS.FUNCTIONS:VODBGOTOP");
			if (pArea != null)
			{
				Monitor.Enter(pArea);
				try
				{
					lRetVal = pArea.GoTop();
				}
				finally
				{
					Monitor.Exit(pArea);
				}
			}

			return lRetVal;
		}

		internal static object[] ToObjectArray(__Array aValues)
		{
			object[] FuncArgs;
			int x;

			FuncArgs = new object[aValues.Length];

			for (x = 1; x <= aValues.Length; x++)
			{
				FuncArgs[x - 1] = __Usual.ToObject(aValues.__GetElement(x - 1));
			}

			return FuncArgs;
		}

		/// <summary>Retrieve information about the current work area.</summary>
		/// <param name="kInfoType">Constant value that indicates the type of information required.</param>
		/// <param name="retVal">Return value of the INFO/DBINFO() functions.</param>
		/// <seealso cref='VODBInfo' >VODBInfo Function</seealso>
		public static bool VODBInfo(uint kInfoType, ref __Usual retVal)
		{
			RDDBase pArea;
			bool lRetVal = false;
			object oInfoParms = null;

			pArea = RDDBase.CurrentWorkarea;
			if (pArea == null)
			{
				// Defaults are:
				if (kInfoType == 3u || kInfoType == 7u)
				{
					retVal = (__Usual)0;
					lRetVal = true;
				}
				else if (kInfoType == 4u)
				{
					retVal = (__Usual)new __VODate(0L);
					lRetVal = true;
				}
				else
				{
					SetDbCmdError("VULCANRTFUNCS.FUNCTIONS:VODBINFO");
				}
			}
			else
			{
				Monitor.Enter(pArea);
				try
				{
					if (IsArray(retVal))
					{
						oInfoParms = ToObjectArray((__Array)retVal);
					}
					else if (!IsNil(retVal))
					{
						oInfoParms = __Usual.ToObject(retVal);
					}

					if (kInfoType == 103u)
					{
						lRetVal = true;
						retVal = __Usual.op_Implicit((object)new _RDDLIST(pArea));
					}
					else
					{
						lRetVal = pArea.Info((DBInfo)(int)kInfoType, ref oInfoParms);
						retVal = __Usual.op_Implicit(oInfoParms);
					}
				}
				finally
				{
					Monitor.Exit(pArea);
				}
			}

			return lRetVal;
		}

		/// <summary>Fill the fields of the destination work area of a join from the source work areas.</summary>
		/// <seealso cref='VODBJoinAppend' >VODBJoinAppend Function</seealso>
		public static bool VODBJoinAppend(uint nSelect, _JOINLIST jList)
		{
			// [VODBJOINAPPEND](#dbfunctions_joinappend) in the current workarea
			bool lRetVal = false;
			uint dwIndex;
			uint dwCount;
			RDDBase dest, src;
			object oValue = null;
			dwCount = jList.uiCount;
			uint dwNewWorkarea = jList.uiDestSel;

			dest = RDDBase.GetArea(dwNewWorkarea);
			if (dest == null)
			{
				SetDbCmdError("VULCANRTFUNCS.FUNCTIONS:VODBJOINAPPEND");
			}
			else
			{
				// Move the fields between workareas
				for (dwIndex = 1u; dwIndex <= dwCount; dwIndex++)
				{
					src = RDDBase.GetArea(jList.jfldInfo[(int)dwIndex - 1].uiSrcSel);
					lRetVal = src.GetValue(jList.jfldInfo[(int)dwIndex - 1].uiSrcPos, ref oValue);
					if (lRetVal)
					{
						lRetVal = dest.PutValue(dwIndex - 1u, oValue);
					}
					if (!lRetVal)
					{
						break;
					}
				}
			}

			return lRetVal;
		}

		/// <summary>Return the number of records in the specified file.</summary>
		/// <seealso cref='VODBLastRec' >VODBLastRec Function</seealso>
		public static uint VODBLastRec()
		{
			// [VODBLASTREC](#dbfunctions_lastrec) in the current workarea
			RDDBase pArea;
			uint nLastRec = 0u;

			pArea = CurrentWorkareaOrError("VULCANRTFUNCS.FUNCTIONS:VODBLASTREC");
			if (pArea != null)
			{
				pArea.Reccount(ref nLastRec);
			}

			return nLastRec;
		}

		/// <summary>Search for the first record that meets a condition.</summary>
		/// <param name="uCobFor">A code block that defines the condition searched for in a LOCATE operation.</param>
		/// <param name="uCobWhile">A code block that defines a condition that can terminate a LOCATE operation.</param>
		/// <param name="nNext">The number of records to search from the current record.</param>
		/// <param name="uRecId">The record number.</param>
		/// <param name="lRest">To specify the scope of the operation. A FALSE value specifies the scope of the operation as the rest of the records in a database file.</param>
		/// <seealso cref='VODBLocate' >VODBLocate Function</seealso>
		public static bool VODBLocate(__Usual uCobFor, __Usual uCobWhile, int nNext, __Usual uRecId, bool lRest)
		{
			// [VODBLOCATE](#dbfunctions_locate) in the current workarea
			RDDBase pArea;
			DBSCOPEINFO scope;
			bool lRetVal = false;
			IntPtr oInfo = IntPtr.Zero;

			pArea = CurrentWorkareaOrError("VULCANRTFUNCS.FUNCTIONS:VODBLOCATE");
			if (pArea != null)
			{
				scope = new DBSCOPEINFO();
				scope.itmCobFor = (Codeblock)uCobFor;
				scope.itmCobWhile = (Codeblock)uCobWhile;
				scope.fRest = lRest;
				scope.lNext = nNext;
				if (!IsNil(uRecId))
				{
					scope.itmRecID = __Usual.ToObject(uRecId);
				}

				Monitor.Enter(pArea);
				try
				{
					pArea.SetScope(scope, ref oInfo);
					lRetVal = pArea.SkipScope(oInfo, 1);
				}
				finally
				{
					Monitor.Exit(pArea);
				}
			}

			return lRetVal;
		}

		/// <summary>Establish and save a relational order condition.</summary>
		/// <seealso cref='VODBOrdCondSet' >VODBOrdCondSet Function</seealso>
		public static bool VODBOrdCondSet(DBORDERCONDINFO ptrCondInfo)
		{
			// [VODBORDCONDSET](#dbfunctions_ordcondset) in the current workarea
			RDDBase pArea;
			bool lRetVal = false;

			pArea = CurrentWorkareaOrError("VULCANRTFUNCS.FUNCTIONS:VODBORDCONDSET");
			if (pArea != null)
			{
				Monitor.Enter(pArea);
				try
				{
					lRetVal = pArea.OrderCondition(ptrCondInfo);
				}
				finally
				{
					Monitor.Exit(pArea);
				}
			}

			return lRetVal;
		}

		/// <summary>Permanently remove an order from the order bag.</summary>
		/// <seealso cref='VODBOrdDestroy' >VODBOrdDestroy Function</seealso>
		public static bool VODBOrdDestroy(string cBagName, __Usual uOrder)
		{
			// [VODBORDDESTROY](#dbfunctions_orddestroy) in the current workarea
			RDDBase pArea;
			DBORDERINFO destInfo;
			bool lRetVal = false;

			pArea = CurrentWorkareaOrError("VULCANRTFUNCS.FUNCTIONS:VODBORDDESTROY");
			if (pArea != null)
			{
				if (IsNil(uOrder))
				{
					SetErrorInfoWithArgs("VULCANRTFUNCS.FUNCTIONS:VODBORDDESTROY", 1038u, "uOrder", 2u, new __Array(new __Usual[] { uOrder }));
				}
				else
				{
					destInfo = new DBORDERINFO();
					destInfo.itmOrder = __Usual.ToObject(uOrder);
					if (!string.IsNullOrEmpty(cBagName))
					{
						destInfo.sBagName = cBagName;
					}

					Monitor.Enter(pArea);
					try
					{
						lRetVal = pArea.OrderDestroy(destInfo);
					}
					finally
					{
						Monitor.Exit(pArea);
					}
				}
			}

			return lRetVal;
		}

		/// <summary>Obtain information about an order in an order bag.</summary>
		/// <param name="nOrdinal">Constant value that indicates the type of information required for the specified order.</param>
		/// <param name="cBagName">Name of the order bag that contains the order for which information is required.</param>
		/// <param name="uOrder">Order for which information is required.</param>
		/// <param name="retval">Value of the requested information.</param>
		/// <seealso cref='VODBOrderInfo' >VODBOrderInfo Function</seealso>
		public static bool VODBOrderInfo(uint nOrdinal, string cBagName, __Usual uOrder, ref __Usual retval)
		{
			// [VODBORDERINFO](#dbfunctions_orderinfo) in the current workarea
			RDDBase pArea;
			DBORDERINFO destInfo;
			bool lRetVal = false;

			pArea = CurrentWorkareaOrError("VULCANRTFUNCS.FUNCTIONS:VODBORDERINFO");
			if (pArea != null)
			{
				destInfo = new DBORDERINFO();
				destInfo.itmResult = __Usual.ToObject(retval);
				destInfo.itmOrder = __Usual.ToObject(uOrder);

				if (!string.IsNullOrEmpty(cBagName))
				{
					destInfo.sBagName = cBagName;
				}

				Monitor.Enter(pArea);
				try
				{
					lRetVal = pArea.OrderInfo((DBOrderInfo)(int)nOrdinal, destInfo);
					retval = __Usual.op_Implicit((object)destInfo.itmResult);
				}
				finally
				{
					Monitor.Exit(pArea);
				}

				if (nOrdinal == 24u)
				{
					if (IsNumeric(retval))
					{
						switch ((int)retval)
						{
							case 9:
								retval = (__Usual)1;
								break;
							case 14:
								retval = (__Usual)3;
								break;
							case 16:
								retval = (__Usual)2;
								break;
							case 3:
								retval = (__Usual)8;
								break;
							case 18:
								retval = (__Usual)7;
								break;
							case 99998:
								retval = (__Usual)9;
								break;
							case 99999:
								retval = (__Usual)5;
								break;
						}
					}
				}
			}

			return lRetVal;
		}
	}
}
