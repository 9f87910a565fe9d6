/*
 * Implements the workarea-level database functions. Most public methods take the current workarea
 * from CurrentWorkareaOrError, fill a small info structure from their arguments, call the matching
 * RDDBase method, and return its result, or false when no area is open. Pack, Zap, Recall, record
 * locking, unlocking, seeking and order-list rebuilding lock the RDD object with Monitor around
 * the call, so only one thread runs such an operation on an area at a time. Selection functions
 * read and write Vulcan.Runtime.State.CurrentWorkarea. The VODBUseArea overloads resolve an RDD
 * list to a driver name and the name to a Type, then create the RDD, register it in the current
 * area and open the file. _DBCreate builds a table from a structure table, and two helpers build
 * DBCMD error objects.
 */
using System;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Vulcan;
using Vulcan.RDD;

namespace VulcanRTFuncs
{
	public sealed partial class Functions
	{
		public static bool VODBOrdListRebuild()
		{
			RDDBase rdd;
			bool retValue = false;


			// A null result means no area is selected; the method then skips the RDD call and
			// returns false.
			rdd = CurrentWorkareaOrError("VULCANRTFUNCS.FUNCTIONS:VODBORDLISTREBUILD");
			if (rdd != null)
			{
				// make sure only one thread access at a time
				Monitor.Enter(rdd);
				try
				{
					// The monitor is the RDD instance itself, so any code locking the same area
					// object waits here.
					retValue = rdd.OrderListRebuild();
				}
				finally
				{
					// make sure other threads can use the object
					 Monitor.Exit(rdd);
				}


			}
			return retValue;
		}


		public static bool VODBPack()
		{
			RDDBase rdd;
			bool retValue = false;


			rdd = CurrentWorkareaOrError("VULCANRTFUNCS.FUNCTIONS:VODBPACK");
			if (rdd != null)
			{
				// make sure only one thread access at a time
				Monitor.Enter(rdd);
				try
				{
					retValue = rdd.Pack();
				}
				finally
				{
					// make sure other threads can use the object
					 Monitor.Exit(rdd);
				}


			}
			return retValue;
		}


		public static bool VODBRDDInfo(int nOrdinal, ref __Usual ptrRet)
		{
			object value;
			bool retValue;


			// The usual is unwrapped to a plain object so SetRddInfo can replace it through the
			// ref parameter; a null result is turned back into NIL rather than being wrapped.
			value = __Usual.ToObject(ptrRet);
			retValue = Vulcan.Runtime.State.SetRddInfo(nOrdinal, ref value);
			if (value != null)
				ptrRet = new __Usual(value);
			else
				ptrRet = __Usual._NIL;
			return retValue;
		}


		/// <summary>
		/// Scans areas 1 through MaxWorkareas and collects each open area's driver name once;
		/// IndexOf gives a case-sensitive, first-seen-order de-duplication, so two areas on the
		/// same driver give one entry. With no open areas the array is empty.
		/// </summary>
		public static String[] VODBRDDList()
		{
			ArrayList list;
			RDDBase wa;
			uint a;
			String name;


			list = new ArrayList();
			for (a = 1; (a <= RDDBase.MaxWorkareas); a++)			
			{
				wa = RDDBase.GetArea(a);
				if (wa != null)				
				{
					name = "";
					wa.SysName(ref name);
					if (list.IndexOf(name) == -1)
						list.Add(name);
				}
			}
			return (String[]) list.ToArray(typeof(String));
		}


		/// <summary>
		/// Marked obsolete with error set to true, so any call is rejected at compile time; the
		/// body only returns false.
		/// </summary>
		[Obsolete("VODBRDDList( strucRDDList, kRDDType ) is not supported, use VODBRDDList() with no arguments to obtain an array of strings listing the RDDs currently in use", true)]
		public static bool VODBRDDList(_RDDLIST rddList, uint nRDDType)
		{
			bool retValue = false;


			return retValue;
		}


		public static String VODBRDDName()
		{
			RDDBase rdd;
			String sName;
			String retValue;


			sName = "";
			// Reads CurrentWorkarea directly instead of CurrentWorkareaOrError, so an empty
			// selection gives "" and no error.
			rdd = RDDBase.CurrentWorkarea;
			if (rdd != null)
				rdd.SysName(ref sName);
			else
				sName = "";
			retValue = sName;
			return retValue;
		}


		public static String VODBRDDSetDefault(String cNewSetting)
		{
			__Usual prevDefault = default(__Usual);
			__Usual newDefault;
			String retValue;


			// The value returned through the first call at ordinal 102 is kept as the previous
			// setting; a second call writes the new string only when it is neither null nor empty,
			// so such input returns the current value unchanged.
			VODBRDDInfo(102, ref prevDefault);
			if ((System.String.IsNullOrEmpty(cNewSetting) ? 0 : 1) != 0)				
			{
				newDefault = (__Usual) cNewSetting;
				VODBRDDInfo(102, ref newDefault);
			}
			retValue = ((String)prevDefault);
			return retValue;
		}


		public static bool VODBRecall()
		{
			RDDBase rdd;
			bool retValue = false;


			rdd = CurrentWorkareaOrError("VULCANRTFUNCS.FUNCTIONS:VODBRECALL");
			if (rdd != null)
			{
				// make sure only one thread access at a time
				Monitor.Enter(rdd);
				try
				{
					retValue = rdd.Recall();
				}
				finally
				{
					// make sure other threads can use the object
					 Monitor.Exit(rdd);
				}


			}
			return retValue;
		}


		public static __Usual VODBRecno()
		{
			RDDBase rdd;
			object value = null;
			__Usual retValue;


			// No open area gives 0 rather than an error; otherwise Recno fills value by ref and
			// its type is passed on unchanged in the usual.
			rdd = RDDBase.CurrentWorkarea;
			if (rdd == null)
				value = 0;
			else
				rdd.Recno(ref value);
			retValue = new __Usual(value);
			return retValue;
		}


		public static byte[] VODBRecordGet()
		{
			RDDBase rdd;
			byte[] recordBytes = null;
			byte[] retValue;


			rdd = CurrentWorkareaOrError("VULCANRTFUNCS.FUNCTIONS:VODBRECORDGET");
			if (rdd != null)			
			{
				// recordBytes stays null when no area is open or GetRec does not assign it, so
				// callers must expect a null array.
				rdd.GetRec(ref recordBytes);
			}
			retValue = recordBytes;
			return retValue;
		}


		public static bool VODBRecordInfo(uint nOrdinal, __Usual uRecID, ref __Usual uValue)
		{
			RDDBase rdd;
			object objVal = null;
			object value = null;
			bool retValue = false;


			rdd = CurrentWorkareaOrError("VULCANRTFUNCS.FUNCTIONS:VODBRECORDINFO");
			if (rdd != null)
			{
				// A NIL record id means the current record: it is replaced by the value Recno
				// reports.
				if (IsNil(uRecID))				
				{
					rdd.Recno(ref objVal);
					uRecID = new __Usual(objVal);
				}
				// A NIL uValue is passed as null; the ordinal goes through int to the DBRecordInfo
				// enum.
				if (!IsNil(uValue))
					value = __Usual.ToObject(uValue);
				retValue = rdd.RecInfo(__Usual.ToObject(uRecID), (DBRecordInfo)(int)nOrdinal, ref value);
				// uValue is always overwritten with what RecInfo left in value, whatever RecInfo
				// returned.
				uValue = new __Usual(value);
			}
			return retValue;
		}


		public static bool VODBRecordPut(byte[] record)
		{
			RDDBase rdd;
			bool retValue = false;


			rdd = CurrentWorkareaOrError("VULCANRTFUNCS.FUNCTIONS:VODBRECORDPUT");
			if (rdd != null)			
			{
				retValue = rdd.PutRec(record);
			}
			return retValue;
		}


		public static bool VODBRelation(uint nRelation, ref String sRelation)
		{
			RDDBase rdd;
			bool retValue = false;


			rdd = CurrentWorkareaOrError("VULCANRTFUNCS.FUNCTIONS:VODBRELATION");
			// The relation number is 1-based for callers and 0-based for RelText; 0 is left as 0,
			// so 0 and 1 both address the first relation. Example: 3 becomes index 2.
			if (nRelation != 0)			
				nRelation--;
			if (rdd != null)
			{
				retValue = rdd.RelText(nRelation, ref sRelation);
			}
			return retValue;
		}


		public static bool VODBRLock(__Usual uRecId)
		{
			RDDBase rdd;
			DBLOCKINFO info;
			bool retValue = false;


			rdd = CurrentWorkareaOrError("VULCANRTFUNCS.FUNCTIONS:VODBRLOCK");
			info = new DBLOCKINFO();
			if (rdd != null)
			{
				info.fResult = false;
				info.recID = __Usual.ToObject(uRecId);
				// A NIL record id requests DBLM_EXCLUSIVE; any id requests DBLM_MULTIPLE with that
				// id. The outcome comes back in info.fResult, which Lock fills by ref.
				if (IsNil(uRecId))
					info.uiMethod = DBLOCKINFO.LockMethod.DBLM_EXCLUSIVE;
				else
					info.uiMethod = DBLOCKINFO.LockMethod.DBLM_MULTIPLE;
				
				// make sure only one thread access at a time
				Monitor.Enter(rdd);
				try
				{
					rdd.Lock(ref info);
					retValue = info.fResult;
				}
				finally
				{
					// make sure other threads can use the object
					 Monitor.Exit(rdd);
				}


			}
			return retValue;
		}


		public static uint VODBRSelect(uint nPos)
		{
			RDDBase rdd;
			uint uiArea = 0;
			uint retValue;


			rdd = CurrentWorkareaOrError("VULCANRTFUNCS.FUNCTIONS:VODBRSELECT");
			// Same 1-based to 0-based conversion as VODBRelation; uiArea stays 0 when no area is
			// open or RelArea does not set it.
			if (nPos != 0)			
				nPos--;
			if (rdd != null)			
			{
				rdd.RelArea(nPos, ref uiArea);
			}
			retValue = uiArea;
			return retValue;
		}


		public static bool VODBSeek(__Usual xValue, bool lSoft)
		{
			// Seeks with lLast set to false.
			return VODBSeek(xValue, lSoft, false);
		}


		public static bool VODBSeek(__Usual xValue, bool lSoft, bool lLast)
		{
			RDDBase rdd;
			DBSCOPEINFO dbsi;
			DBSEEKINFO dbsei;
			IntPtr seekPtr = IntPtr.Zero;
			bool retValue = false;


			rdd = CurrentWorkareaOrError("VULCANRTFUNCS.FUNCTIONS:VODBSEEK");
			dbsi = new DBSCOPEINFO();
			dbsi.fLast = lLast;
			if (rdd != null)			
			{
				// NIL keys and string keys longer than 256 characters are rejected with error 1001
				// before the area is locked. Example: a 300-character string returns false and the
				// seek is never run.
				if (IsNil(xValue) ||
					(IsString(xValue) && ((String)xValue).Length > 256))				
				{
					SetErrorInfoWithArgs("VULCANRTFUNCS.FUNCTIONS:VODBSEEK", 1001, "xValue", 1, new __Array(new __Usual[] { xValue }));
					return false;
				}
				
				// fLast is set in both the scope and the seek info, so the seek and the temporary
				// scope agree on the direction.
				dbsei = new DBSEEKINFO();
				dbsei.lpval = __Usual.ToObject(xValue);
				dbsei.fSoft = lSoft;
				dbsei.fLast = lLast;
				
				// make sure only one thread access at a time
				Monitor.Enter(rdd);
				try
				{
					// Scope set, seek and scope clear all run under the same lock, so no other
					// thread using the monitor sees the temporary scope.
					rdd.SetScope(dbsi, ref seekPtr);
					retValue = rdd.Seek(dbsei);
					rdd.ClearScope(IntPtr.Zero);
				}
				finally
				{
					// make sure other threads can use the object
					 Monitor.Exit(rdd);
				}


			}
			return retValue;
		}


		public static bool VODBSelect(uint nNew, ref uint nOld)
		{
			bool retValue = true;
			


			// nOld always receives the area that was current before the call, even when the
			// selection then fails.
			nOld = Vulcan.Runtime.State.CurrentWorkarea;
			if (nNew != nOld)			
			{
				// 0 means the first empty area; a number above MaxWorkareas, whether passed in or
				// returned by FindEmptyArea, raises error 1018 and leaves the selection unchanged.
				if (nNew == 0)				
					nNew = RDDBase.FindEmptyArea(true);
				if (nNew > RDDBase.MaxWorkareas)				
				{
					SetErrorInfoWithArgs("VULCANRTFUNCS.FUNCTIONS:VODBSELECT", 1018, "nNew", 1, new __Array(new __Usual[] { (__Usual)nNew }));
					retValue = false;
				}
				else
				{
					Vulcan.Runtime.State.CurrentWorkarea = (uint)nNew;
				}
			}
			return retValue;
		}


		public static bool VODBSetFilter(Codeblock uCobFilter, String cFilter)
		{
			RDDBase rdd;
			DBFILTERINFO fInfo;
			bool retValue = false;


			rdd = CurrentWorkareaOrError("VULCANRTFUNCS.FUNCTIONS:VODBSETFILTER");
			if (rdd != null)
			{
				fInfo = new DBFILTERINFO();
				
				// The filter text and the codeblock are both stored; the block is checked with
				// CanRunCodeBlock against the area before SetFilter is called.
				fInfo.abFilterText = cFilter;
				fInfo.itmCobExpr = AsCodeBlock((__Usual)uCobFilter);
				
				// The return value is the check's result; SetFilter's own result is not used. A
				// failed check sets error 1012 and applies no filter.
				retValue = CanRunCodeBlock(rdd, uCobFilter);
				if (!retValue)
				{
					SetBaseError("VULCANRTFUNCS.FUNCTIONS:VODBSETFILTER", 1012);
				}
				else
				{
					rdd.SetFilter(fInfo);
				}
			}
			return retValue;
		}


		public static bool VODBSetFound(bool lFound)
		{
			RDDBase rdd;
			bool retValue = false;


			rdd = CurrentWorkareaOrError("VULCANRTFUNCS.FUNCTIONS:VODBSETFOUND");
			if (rdd != null)			
			{
				retValue = rdd.SetFound(lFound);
			}
			return retValue;
		}


		public static bool VODBSetLocate(Codeblock uCob)
		{
			RDDBase rdd;
			DBSCOPEINFO dbsl;
			IntPtr scopePtr = IntPtr.Zero;
			bool retValue = false;


			rdd = CurrentWorkareaOrError("VULCANRTFUNCS.FUNCTIONS:VODBSETLOCATE");
			if (rdd != null)			
			{
				dbsl = new DBSCOPEINFO();
				// The current scope is read first so that only the FOR block is replaced and the
				// other scope settings are written back as they were.
				rdd.GetScope(dbsl);
				
				dbsl.itmCobFor = uCob;
				
				retValue = rdd.SetScope(dbsl, ref scopePtr);
			}
			return retValue;
		}


		public static bool VODBSetRelation(String cAlias, __Usual uCobKey, String cKey)
		{
			RDDBase childArea;
			RDDBase parentArea;
			DBRELINFO relInfo;
			bool retValue = false;


			parentArea = CurrentWorkareaOrError("VULCANRTFUNCS.FUNCTIONS:VODBSETRELATION");
			if (parentArea != null)
			{
				childArea = null;
				// An empty alias and an alias GetAreaByAlias cannot resolve both end in error 1004
				// with a false result.
				if (!System.String.IsNullOrEmpty(cAlias))				
				{
					childArea = GetAreaByAlias(cAlias);
				}
				if (System.Object.ReferenceEquals(childArea, null))				
				{
					SetErrorInfoWithArgs("VULCANRTFUNCS.FUNCTIONS:VODBSETRELATION", 1004, "cAlias", 1, new __Array(new __Usual[] { (__Usual)cAlias }));
					return false;
				}
				
				relInfo = new DBRELINFO();
				relInfo.itmCobExpr = AsCodeBlock(uCobKey);
				relInfo.lpaParent = parentArea;
				relInfo.lpaChild = childArea;
				// The key text is stored trimmed and only when non-empty; the codeblock is stored
				// whether or not key text is given.
				if ((System.String.IsNullOrEmpty(cKey) ? 0 : 1) != 0)				
					relInfo.abKey = cKey.Trim();
				retValue = parentArea.SetRel(relInfo);
			}
			return retValue;
		}


		public static uint VODBSetSelect(int siNewArea)
		{
			uint nNew;


			// -1 and 0 both ask FindEmptyArea for a free area, passing false and true
			// respectively.
			if (siNewArea == -1)			
				siNewArea = (int)RDDBase.FindEmptyArea(false);
			else if (siNewArea == 0)			
				siNewArea = (int)RDDBase.FindEmptyArea(true);
			// A resolved 0 or a number above MaxWorkareas raises error 1018 and keeps the current
			// area; the resolved number is still returned.
			if ((siNewArea == 0) ||
				(siNewArea > (int)RDDBase.MaxWorkareas))			
			{
				SetErrorInfo("VULCANRTFUNCS.FUNCTIONS:VODBSETSELECT", 1018, "siNewArea", 1);
			} 
			else
			{
				Vulcan.Runtime.State.CurrentWorkarea = (uint)siNewArea;
			}
			nNew = (uint)siNewArea;
			return nNew;
		}


		public static bool VODBSetScope(DBSCOPEINFO dbsci)
		{
			RDDBase rdd;
			IntPtr ptrScopeInfo = IntPtr.Zero;
			bool retValue = false;


			rdd = CurrentWorkareaOrError("VULCANRTFUNCS.FUNCTIONS:VODBSETSCOPE");
			if (rdd != null)			
			{
				retValue = rdd.SetScope(dbsci, ref ptrScopeInfo);
			}
			return retValue;
		}


		public static uint VODBSymSelect(__Symbol symAlias)
		{
			uint area;
			uint retValue;


			// The empty symbol (value 0) returns the current area without changing it.
			if (symAlias == 0u)			
				area = Vulcan.Runtime.State.CurrentWorkarea;
			else
			{
				// ResolveAliasWorkarea returns 0 when the alias is unknown; the selection is then
				// left as it was and 0 is returned.
				area = ResolveAliasWorkarea((String)symAlias);
				if (area != 0)				
					VODBSetSelect((int)area);
			}
			retValue = area;
			return retValue;
		}


		public static bool VODBTrans(uint nDest, _FIELDNAMES fldNames, __Usual uCobFor, __Usual uCobWhile, __Usual nNext, __Usual uRecID, bool lRest)
		{
			RDDBase rddSource;
			DBTRANSINFO dbTransInfo;
			object objVal = null;
			bool retValue = false;


			rddSource = CurrentWorkareaOrError("VULCANRTFUNCS.FUNCTIONS:VODBTRANS");
			if (rddSource != null)
			{
				// The transfer info is sized for the field-name count; the destination is looked
				// up by area number.
				dbTransInfo = new DBTRANSINFO(fldNames.uiFieldCount);
				dbTransInfo.uiItemCount = fldNames.uiFieldCount;
				dbTransInfo.lpaSource = rddSource;
				dbTransInfo.lpaDest = RDDBase.GetArea(nDest);
				
				// Flag 1 is set only when BuildTransferMap succeeds, and flag 2 only when, in
				// addition, both source and destination report DBI_CANPUTREC as true.
				if (BuildTransferMap(dbTransInfo, fldNames, rddSource, dbTransInfo.lpaDest))
				{
					dbTransInfo.uiFlags = dbTransInfo.uiFlags | 1;
					
					if (rddSource.Info(Vulcan.RDD.DBInfo.DBI_CANPUTREC, ref objVal) && (bool)objVal)					
					{
						// objVal is reused: it now holds the destination's answer, which replaces
						// the source's.
						if (RDDBase.GetArea(nDest).Info(Vulcan.RDD.DBInfo.DBI_CANPUTREC, ref objVal) && (bool)objVal)						
						{
							dbTransInfo.uiFlags = dbTransInfo.uiFlags | 2;
						}
					}
				}
				
				// Each scope item is copied only when the argument has the expected type, so NIL
				// or mistyped arguments leave the DBSCOPEINFO defaults in place.
				if (IsCodeBlock(uCobFor))				
					dbTransInfo.dbsci.itmCobFor = (Codeblock)uCobFor;
				if (IsCodeBlock(uCobWhile))				
					dbTransInfo.dbsci.itmCobWhile = (Codeblock)uCobWhile;
				if (IsNumeric(nNext))				
					dbTransInfo.dbsci.lNext = (int)nNext;
				if (!IsNil(uRecID))
					dbTransInfo.dbsci.itmRecID = __Usual.ToObject(uRecID);
				if (IsLogic((__Usual)lRest))				
					dbTransInfo.dbsci.fRest = lRest;
				retValue = rddSource.Trans(dbTransInfo);
			}
			return retValue;
		}


		public static bool VODBTransRec(uint nDest, _FIELDNAMES fldNames)
		{
			RDDBase sourceRDD;
			DBTRANSINFO dbTransInfo;
			object objVal = null;
			bool retValue = false;


			sourceRDD = CurrentWorkareaOrError("VULCANRTFUNCS.FUNCTIONS:VODBTRANSREC");
			if (sourceRDD != null)			
			{
				dbTransInfo = new DBTRANSINFO(fldNames.uiFieldCount);
				dbTransInfo.lpaDest = RDDBase.GetArea(nDest);
				dbTransInfo.uiItemCount = fldNames.uiFieldCount;
				// Same flag rules as VODBTrans; no scope is applied, and TransRec receives only
				// the map and flags.
				if (BuildTransferMap(dbTransInfo, fldNames, sourceRDD, dbTransInfo.lpaDest))
				{
					dbTransInfo.uiFlags = dbTransInfo.uiFlags | 1;
					if (sourceRDD.Info(Vulcan.RDD.DBInfo.DBI_CANPUTREC, ref objVal) && (bool)objVal)					
					{
						if (RDDBase.GetArea(nDest).Info(Vulcan.RDD.DBInfo.DBI_CANPUTREC, ref objVal) && (bool)objVal)						
							dbTransInfo.uiFlags = dbTransInfo.uiFlags | 2;
					}
				}
				retValue = sourceRDD.TransRec(dbTransInfo);
			}
			return retValue;
		}


		public static bool VODBUnlock(__Usual uRecID)
		{
			RDDBase rdd;
			bool retValue = false;


			rdd = CurrentWorkareaOrError("VULCANRTFUNCS.FUNCTIONS:VODBUNLOCK");
			if (rdd != null)
			{
				// make sure only one thread access at a time
				Monitor.Enter(rdd);
				try
				{
					// The usual is unwrapped, so NIL reaches Unlock as null.
					retValue = rdd.Unlock(__Usual.ToObject(uRecID));
				}
				finally
				{
					// make sure other threads can use the object
					 Monitor.Exit(rdd);
				}


			}
			return retValue;
		}


		public static bool VODBUnlockAll()
		{
			RDDBase rdd;
			uint wa;
			bool retValue = false;


			// Each open area is unlocked with id 0 under its own monitor; the result is that of
			// the last open area, or false when none is open.
			for (wa = 1; (wa <= RDDBase.MaxWorkareas); wa++)		
			{
				rdd = RDDBase.GetArea(wa);
				if (rdd != null)				
				{
					// make sure only one thread access at a time
					Monitor.Enter(rdd);
					try
					{
						retValue = rdd.Unlock(0);
					}
					finally
					{
						// make sure other threads can use the object
						 Monitor.Exit(rdd);
					}


				}
			}
			return retValue;
		}


		public static bool VODBUseArea(bool lNew, _RDDLIST rddList, String cName, String cAlias, bool lShare, bool lReadOnly)
		{
			bool retValue = false;


			// An empty name array or a zero count raises error 1005; otherwise the last listed
			// driver, at index uiRddCount - 1, is used. Example: a count of 2 uses element 1.
			if (rddList.atomRddName.Length == 0 || rddList.uiRddCount == 0)			
			{
				SetErrorInfo("VULCANRTFUNCS.FUNCTIONS:VODBUSEAREA", 1005, "rddList", 2);
			} 
			else
			{
				retValue = VODBUseArea(lNew, rddList.atomRddName[(int)rddList.uiRddCount - 1], cName, cAlias, lShare, lReadOnly);
			}
			return retValue;
		}


		public static bool VODBUseArea(bool lNew, String rddName, String cName, String cAlias, bool lShare, bool lReadOnly)
		{
			Type rddType;
			bool retValue = false;


			// An unknown driver name raises error 1015 and stops before any area is touched.
			rddType = FindRddType(rddName);
			if (System.Object.ReferenceEquals(rddType, null))			
			{
				SetErrorInfoWithArgs("VULCANRTFUNCS.FUNCTIONS:VODBUSEAREA", 1015, "rddName", 3, new __Array(new __Usual[] { (__Usual)rddName }));
			} 
			else
			{
				retValue = VODBUseArea(lNew, rddType, cName, cAlias, lShare, lReadOnly);
			}
			return retValue;
		}


		public static bool VODBUseArea(bool lNew, Type rddType, String cName, String cAlias, bool lShare, bool lReadOnly)
		{
			uint nWorkarea;
			RDDBase area;
			DBOPENINFO pInfo;
			uint currWork;
			bool retValue = false;


			// An empty file name raises error 1005 before any area is selected, closed or opened.
			if (System.String.IsNullOrEmpty(cName))			
			{
				SetErrorInfo("VULCANRTFUNCS.FUNCTIONS:VODBUSEAREA", 1005, "cName", 3);
			}
			else
			{
				retValue = true;
				
				NetErr(false);
				
				cName = cName.Trim();
				// A missing alias is taken from the file name without its extension; for
				// "data\cust.dbf" it is "cust". Path characters that Path rejects raise error 1005
				// and make the result false.
				if ((System.String.IsNullOrEmpty(cAlias) ? 1 : 0) != 0)				
				{
					try
					{
						cAlias = Path.GetFileNameWithoutExtension(cName);
					}
					catch (ArgumentException)
					{
						SetErrorInfo("VULCANRTFUNCS.FUNCTIONS:VODBUSEAREA", 1005, "cName", 3);
						retValue = false;
					}
				}
				
				// get a new workarea if specified
				if (lNew)				
				{
					// With lNew, FindEmptyArea(true) selects a free area; a result above
					// MaxWorkareas makes the call fail without error info and without closing
					// anything.
					nWorkarea = RDDBase.FindEmptyArea(true);
					if (nWorkarea > RDDBase.MaxWorkareas)					
						retValue = false;
				    else
					{
                        Vulcan.Runtime.State.CurrentWorkarea = nWorkarea;
					}
				}

				if (retValue)
				{
					// Whatever is open in the target area is closed before the new RDD is created,
					// so it stays closed even if creation, the alias check or Open fails.
					RDDBase.CloseArea(Vulcan.Runtime.State.CurrentWorkarea); 

					area = CreateRddInstance(rddType);
					if (area == null)					
					{
						SetErrorInfoWithArgs("VULCANRTFUNCS.FUNCTIONS:VODBUSEAREA", 1030, "rddType", 3, new __Array(new __Usual[] { new __Usual(rddType) }));
						retValue = false;
					} 
					else if (!IsAliasUnused(cAlias))					
					{
						SetErrorInfoWithArgs("VULCANRTFUNCS.FUNCTIONS:VODBUSEAREA", 1011, "cAlias", 4, new __Array(new __Usual[] { (__Usual)cAlias }));
						retValue = false;
					} 
					else
					{
						// The alias is stored upper-cased, so "cust" is registered as "CUST".
						cAlias = cAlias.ToUpperInvariant();
						
						pInfo = new DBOPENINFO();
						currWork = Vulcan.Runtime.State.CurrentWorkarea;
						// The name is split into path-and-base and extension; "data\cust.dbf"
						// gives sName "data\cust" and sExt ".dbf", with the dot kept.
						pInfo.sName = Path.ChangeExtension(cName, null);
						pInfo.sExt = Path.GetExtension(cName);
						pInfo.fShared = lShare;
						pInfo.fReadOnly = lReadOnly;
						pInfo.sAlias = cAlias;
						pInfo.uiArea = currWork;
						// The area is registered before Open; if either step fails, the RDD is
						// disposed and the slot cleared, leaving the area empty.
						retValue = RDDBase.SetArea(currWork, cAlias, area);
						if (retValue)						
						{
							retValue = area.Open(pInfo);
						}
						if (!retValue)						
						{
							area.Dispose();
							RDDBase.SetArea(currWork, null, null);
						}
					}
				}
			}
			return retValue;
		}


		public static bool VODBZap()
		{
			RDDBase rdd;
			bool retValue = false;


			rdd = CurrentWorkareaOrError("VULCANRTFUNCS.FUNCTIONS:VODBZAP");
			if (rdd != null)
			{
				// make sure only one thread access at a time
				Monitor.Enter(rdd);
				try
				{
					retValue = rdd.Zap();
				}
				finally
				{
					// make sure other threads can use the object
					 Monitor.Exit(rdd);
				}


			}
			return retValue;
		}


		internal static bool TryGetAliasFromFileName(String cFilename, ref String cAlias)
		{
			bool valid = false;


			try
			{
				// The alias is the file name without extension; an empty result or an
				// ArgumentException from Path makes it invalid, and on the exception cAlias keeps
				// its old value.
				cAlias = Path.GetFileNameWithoutExtension(cFilename);
				valid = (System.String.IsNullOrEmpty(cAlias) ? 0 : 1) != 0;
			}
			catch (ArgumentException)
			{
			}
			// The first character must be a letter, a digit or one of the listed punctuation
			// characters. Example: "_temp.dbf" gives "_temp", which is valid, while ".dbf" gives
			// "", which is not.
			if ((valid &&
					!(char.IsLetterOrDigit(cAlias, 0) ||
					("_`~!@#$%^&()-+={}[]';".IndexOf(cAlias[0]) != -1))))			
			{
				valid = false;
			}
			return valid;
		}


		internal static RDDBase CreateRddInstance(Type rddType)
		{
			RDDBase retValue = null;


			// Only subclasses of RDDBase are created, through their public parameterless
			// constructor; any other Type yields null, which VODBUseArea reports as error 1030.
			if (rddType.IsSubclassOf(typeof(RDDBase)))			
			{
				retValue = (RDDBase) rddType.InvokeMember(null, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.CreateInstance, null, null, new Object[] { });
			}
			return retValue;
		}


		[Vulcan.Internal.ClipperCallingConvention(new String[] { "cFile1", "cFile2", "cDriver", "lNew", "cAlias" })]
		public static bool _DBCreate(params __Usual[] __args)
		{
			__Usual cFile1 = default(__Usual);
			__Usual cFile2 = default(__Usual);
			__Usual cDriver = default(__Usual);
			__Usual lNew = default(__Usual);
			__Usual cAlias = default(__Usual);
			// Clipper-style positional arguments: up to five are read in order, and any not passed
			// stay default (NIL).
			if (__args != null && __args.Length > 0)
			{
				cFile1 = __args[ 0 ];
				if (__args.Length > 1)
				{
					cFile2 = __args[ 1 ];
					if (__args.Length > 2)
					{
						cDriver = __args[ 2 ];
						if (__args.Length > 3)
						{
							lNew = __args[ 3 ];
							if (__args.Length > 4)
							{
								cAlias = __args[ 4 ];
							}
						}
					}
				}
			}
			bool _DBCreate_RetVal;
			__Array aFieldDef;
			__Array fieldRow;
			uint recCount;
			uint step;
			__Usual errorinfo;
			__Usual errornew;
			int oldSelect = (int)Vulcan.Runtime.State.CurrentWorkarea;


			// lNew defaults to false; in that case an area already in use is closed, because the
			// structure table is then opened in the current area.
			Default(ref lNew, false);
			if (Used() && !(bool)lNew)			
				DBCloseArea();

			// A BreakBlock is installed as the error block so that errors inside the sequence
			// surface as exceptions for the catch below. The value returned when installing it is
			// kept in errornew, evaluated with the error in the catch, and reinstalled afterwards.
			errornew = (__Usual)__ErrorBlockNoWarning((Codeblock)new Codeblocks.BreakBlock());
			try			
			{
				Vulcan.Internal.CompilerServices.EnterBeginSequence();
				try
				{
					// Without a structure file, cFile1 is created with the fixed four-column
					// layout FIELD_NAME, FIELD_TYPE, FIELD_LEN and FIELD_DEC, that is, a table
					// that can describe a structure.
					if (Empty(cFile2))				
						DBCreate(cFile1, 
							(__Usual)new __Array(new __Usual[] {
								(__Usual)new __Array(new __Usual[] { "FIELD_NAME", "C", 10, 0 }),
								(__Usual)new __Array(new __Usual[] { "FIELD_TYPE", "C", 1, 0 }),
								(__Usual)new __Array(new __Usual[] { "FIELD_LEN", "N", 3, 0 }),
								(__Usual)new __Array(new __Usual[] { "FIELD_DEC", "N", 3, 0 }) }),
							cDriver, false, cAlias);
					else
					{
						// cFile2 is read row by row into field definitions of the form {name,
						// type, length, decimals}, with name and type trimmed.
						DBUseArea(lNew, cDriver, cFile2);
						aFieldDef = new __Array(new __Usual[0]);


						// The record count is taken before reading and later bounds the loop over
						// aFieldDef, so it assumes one definition per record.
						recCount = LastRec();
						VODBGoTop();
						while (!(EOF()))					
						{
							fieldRow = new __Array(new __Usual[0]);
							AAdd(fieldRow, (__Usual)AllTrim((String) __FieldGet("field_name")));
							AAdd(fieldRow, (__Usual)AllTrim((String) __FieldGet("field_type")));
							AAdd(fieldRow, __FieldGet("field_len"));
							AAdd(fieldRow, __FieldGet("field_dec"));
							AAdd(aFieldDef, (__Usual)fieldRow);
							DBSkip(1, false);
						}
						VODBCloseArea();
						// With lNew the structure file was opened in a new area, so the area
						// selected on entry is restored.
						if ((bool)lNew)					
							VODBSetSelect(oldSelect);
						for (step = 1; step <= recCount; step++)					
						{
							// For character fields with nonzero decimals, the decimals are folded
							// into the length as length + decimals * 256. Example: C, length 10,
							// decimals 1 becomes length 266. Element indexes are 0-based: 1 is the
							// type, 2 the length, 3 the decimals.
							if ((aFieldDef.__GetElement(new int[] { (int)step - 1, 1 }) == (__Usual)"C") &&
								(aFieldDef.__GetElement(new int[] { (int)step - 1, 3 }) != (__Usual)0))						
							{
								aFieldDef.__SetElement(aFieldDef.__GetElement(new int[] { (int)step - 1, 2 }) + aFieldDef.__GetElement(new int[] { (int)step - 1, 3 }) * (__Usual)256, new int[] { (int)step - 1, 2 });
							}
						}
						DBCreate(cFile1, (__Usual)aFieldDef, cDriver, lNew, cAlias);
					}
				}
				finally
				{
					Vulcan.Internal.CompilerServices.ExitBeginSequence();
				}
			}
			catch (Exception e__)
			{
				// The thrown object is unwrapped through runtime and Vulcan wrappers, and plain
				// .NET exceptions are wrapped as Error, so the handler always receives an Error
				// value.
				Object caught = e__ is System.Runtime.CompilerServices.RuntimeWrappedException ?
						((System.Runtime.CompilerServices.RuntimeWrappedException)e__).WrappedException :
						e__;

				if (caught is Vulcan.Internal.VulcanWrappedException)
					caught = ((Vulcan.Internal.VulcanWrappedException)caught).value;
				else if (!(caught is Error) && caught is Exception)
					caught = Error._WrapRawException((Exception)caught);


				errorinfo = new __Usual(caught);
				// Any area left open is closed, and the error is tagged with _DBCREATE before the
				// saved block handles it.
				if (Used())				
					VODBCloseArea();
				((Error)__Usual.ToObject(errorinfo)).FuncSym = new __Symbol("_DBCREATE");
				Eval(errornew, errorinfo);
			}
			__ErrorBlockNoWarning((Codeblock)errornew);
			// Success is judged by whether an area is in use at the end, not by DBCreate's return
			// value.
			_DBCreate_RetVal = Used();
			return _DBCreate_RetVal;
		}


		internal static __Usual BuildDbCommandError()
		{
			__Usual retValue;
			Error err;


			// Builds a DBCMD error from the current error info with fixed gen code 35, sub code
			// 1050 and severity 2, and defaulting disabled.
			err = ErrorBuild(_VODBErrInfoPtr());
			err.GenCode = 35;
			err.SubCode = 1050;
			err.SubSystem = "DBCMD";
			err.Severity = 2;
			err.CanDefault = false;
			retValue = new __Usual(err);
			return retValue;
		}


		internal static __Usual BuildArgumentError(uint dwArgType, uint dwArgNum)
		{
			__Usual retValue;
			Error err;


			// Builds a DBCMD argument error with gen code 1 and severity 2, allowing no default,
			// retry or substitution, and records the caller's argument type and position.
			err = ErrorBuild(_VODBErrInfoPtr());
			err.SubSystem = "DBCMD";
			err.GenCode = 1;
			err.Severity = 2;
			err.CanDefault = false;
			err.CanRetry = false;
			err.CanSubstitute = false;
			err.ArgType = dwArgType;
			err.ArgNum = dwArgNum;
			retValue = new __Usual(err);
			return retValue;
		}
	}
}
