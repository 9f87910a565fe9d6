namespace PririZa
{
	using System;
	using System.Collections.Generic;
	using System.Reflection;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;
	using System.Security;
	using Vulcan;
	using Vulcan.Internal;
	using CalvaVex.Classmate;
	using CalvaVex.ReportPro3;
	using static VulcanRTFuncs.Functions;
	using CmFunc = CalvaVex_Classmate_Function.Functions;
	using CmGui = CalvaVex_Classmate_Gui.Functions;
	using Win32 = VeltaTro.Functions;

	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	[CompilerGlobalScope]
	public sealed unsafe partial class Functions
	{
		protected internal static byte TokenMarker;
		protected internal static uint LeftTokenSep;
		protected internal static uint RightTokenSep;
		protected internal static uint TokenStringLength;
		protected internal static List<DataSourceItem> oDataSourceList;
		protected internal static __Array DbsArray;
		protected internal static __Array DataSourceDlls;
		protected internal static __Array ExtFunctionDlls;
		protected internal static __Array aFunctions;
		protected internal static __Array aRegisteredObjs;
		protected internal static __Usual bOldErrorHandler;
		protected internal static int nErrorTrapCount;
		protected internal static int nYieldRate = 100;
		protected internal static uint nReportProState = 0;
		protected internal static Exception oExpBlkError;
		protected internal static void* rpLangDLL;
		protected internal static string rpLangDLLName = "";
		protected internal static bool lSuppressMsg = false;

		[DllImport("kernel32.dll", EntryPoint = "LCMapStringA", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
		[SuppressUnmanagedCodeSecurity]
		public static extern int LCMapString(uint Locale, uint dwMapFlags, [ActualType(typeof(__Psz))] IntPtr lpSrcStr,
			int cchSrc, [ActualType(typeof(__Psz))] IntPtr lpDestStr, int cchDest);

		private Functions()
		{
		}

		internal static void SetItemLevels(__Array aArray, rpHLB_Item oParent)
		{
			uint nLen = ALen(aArray);

			for (uint i = 1; i <= nLen; i++)
			{
				rpHLB_Item o = (rpHLB_Item)__Usual.ToObject(aArray.__GetElement((int)i - 1));

				if (oParent == null)
				{
					o.nLevel = 0;
					o.nDrawLevels = 0;
				}
				else
				{
					o.nLevel = oParent.nLevel + 1;
					o.nDrawLevels = (uint)(oParent.nDrawLevels + (oParent.lLastItem ? 0d : Pow(2d, (double)oParent.nLevel)));
				}

				o.lLastItem = (i == nLen);
			}
		}

		/// <summary>Execute a Codeblock with error trapping</summary>
		/// <param name="bBlk">The codeblock</param>
		/// <returns>The return value of the codeblock</returns>
		public static __Usual ExecuteCodeBlock(__Usual bBlk)
		{
			__Usual uRetVal = default(__Usual);

			if (IsNil(bBlk))
			{
				return __Usual._NIL;
			}

			nErrorTrapCount += 1;
			try
			{
				uRetVal = Eval(bBlk);
			}
			catch
			{
				// No error should be generated otherwise
			}
			nErrorTrapCount -= 1;

			return uRetVal;
		}

		/// <summary>Opens an RDD and determines validity of index and tag</summary>
		/// <returns>A logic value indicating whether the index and tag are valid or not.</returns>
		public static bool OpenRDDIndexValid(string cFile, uint nArea)
		{
			bool oRetVal = true;
			bool lPushed = false;

			IncErrorTrapCount();
			try
			{
				__pushWorkarea((__Usual)nArea);
				lPushed = true;
				DBSetIndex((__Usual)cFile);
				__popWorkarea();
				lPushed = false;

				__pushWorkarea((__Usual)nArea);
				lPushed = true;
				DBSetOrder((__Usual)1, (__Usual)cFile);
				__popWorkarea();
				lPushed = false;

				__pushWorkarea((__Usual)nArea);
				lPushed = true;
				VODBGoBottom();
				__popWorkarea();
				lPushed = false;

				__pushWorkarea((__Usual)nArea);
				lPushed = true;
				__Usual uKeyExpression = DBOrderInfo((__Usual)2, (__Usual)cFile, (__Usual)1);
				__popWorkarea();
				lPushed = false;

				__Usual bSQueryBlk = Evaluate((string)uKeyExpression);

				__pushWorkarea((__Usual)nArea);
				lPushed = true;
				VODBGoTop();
				__popWorkarea();
				lPushed = false;

				__pushWorkarea((__Usual)nArea);
				lPushed = true;
				VODBSeek(bSQueryBlk, false);
				__popWorkarea();
				lPushed = false;
			}
			catch
			{
				if (lPushed)
				{
					__popWorkarea();
				}

				__pushWorkarea((__Usual)nArea);
				DBClearIndex();
				__popWorkarea();

				oRetVal = false;
			}
			DecErrorTrapCount();

			if (!oRetVal)
			{
				ErrorMsg((__Usual)(cWindow)null, rpLangString(4640u), rpLangString(4678u));
			}

			return oRetVal;
		}

		/// <summary>Convert the value of a field (RDD Information) into a String</summary>
		/// <remarks>
		/// This function converts the value of a field so that the contents can be
		/// use in a Relation. The Master field of a child file and the Index key of
		/// the index on the child table must have a consistent type. A Date field will
		/// always be converted to a String like YYYYMMDD. A Number field will be converted
		/// to a String using the Length and Decimal of the field.
		/// </remarks>
		public static string xFld2String(string cFld, string cType, ushort nWid, ushort nDec)
		{
			string cRetVal = "";

			if (cType == "C")
			{
				if (nWid > 80)
				{
					cRetVal = "upper(left(" + cFld + ",80))";
				}
				else
				{
					cRetVal = "upper(" + cFld + ")";
				}
			}
			else if (cType == "N")
			{
				cRetVal = "str(" + cFld + "," + CmFunc.Int2Str((int)nWid) + "," + CmFunc.Int2Str((int)nDec) + ")";
			}
			else if (cType == "D")
			{
				cRetVal = "dtos(" + cFld + ")";
			}
			else if (cType == "L")
			{
				cRetVal = "iif(" + cFld + ",'1','2')";
			}
			else if (cType == "M")
			{
				cRetVal = "_rpMemoNtxKey(" + cFld + ")";
			}

			return cRetVal;
		}

		internal static bool MatchFieldNameToken(__Array aFlds, uint nFlds, byte* ptrWork, uint nLen, ref uint nStart, uint nStop, ref string cNew)
		{
			List<IntPtr> pStack = null;

			try
			{
				pStack = new List<IntPtr>();

				// Only continue if we have the "." after ...
				if (Chr((uint)ptrWork[(int)(nStop - 1)]) != ".")
				{
					return false;
				}

				for (uint j = 2; j <= 4; j++)
				{
					nStop = NextTokenPos(ptrWork, nStop + 1, nLen, "$!&*()-+=[]{}<>,./@ ");
					uint nTokenLen = nStop - nStart;
					uint nFldLen;

					for (uint i = 1; i <= nFlds; i++)
					{
						rpRDDField oF = (rpRDDField)__Usual.ToObject(aFlds.__GetElement((int)i - 1));

						nFldLen = (uint)oF.cAbsName.Length;

						byte* pCurTokenStart = ptrWork + nStart - 1;
						// locale 0, NORM_IGNORECASE; 2 = CSTR_EQUAL
						if (nTokenLen == nFldLen && Win32.CompareString(0u, 1u,
								new __Psz(Vulcan.Internal.CompilerServices.String2Psz(oF.cAbsName, pStack)), (int)nTokenLen, new __Psz((IntPtr)pCurTokenStart), (int)nTokenLen) == 2)
						{
							// just in case it was followed by a ) or = or ... Don't forget that the stop is _inclusive_
							cNew += oF.cName + Chr((uint)ptrWork[(int)(nStop - 1)]);

							nStart = nStop + 1;
							return true;
						}
					}

					if (Chr((uint)ptrWork[(int)(nStop - 1)]) != ".")
					{
						return false;
					}
				}

				return false;
			}
			finally
			{
				Vulcan.Internal.CompilerServices.String2PszRelease(pStack);
			}
		}

		public static bool ValidDir(string cDrive, string cPath)
		{
			__Array aDir;

			aDir = __Array.__ArrayNew(0);
			if (!Empty((__Usual)cDrive) && !Empty((__Usual)cPath))
			{
				aDir = Directory(cDrive + cPath + "*.*", "D");
				if (Len(aDir) != 0)
				{
					return true;
				}
			}
			return false;
		}

		internal static string DescribeEnforceType(int nEnforceType, __Usual xValue)
		{
			bool lNeedOR;
			string cRetVal = "";

			lNeedOR = false;
			cRetVal = rpLangString(4156u);

			if ((nEnforceType & 1) == 1)
			{
				cRetVal += rpLangString(4045u);
				lNeedOR = true;
			}
			if ((nEnforceType & 2) == 2)
			{
				if (lNeedOR)
				{
					cRetVal += rpLangString(4157u);
				}
				cRetVal += rpLangString(4151u);
				lNeedOR = true;
			}
			if ((nEnforceType & 4) == 4)
			{
				if (lNeedOR)
				{
					cRetVal += rpLangString(4157u);
				}
				cRetVal += rpLangString(4159u);
				lNeedOR = true;
			}
			if ((nEnforceType & 8) == 8)
			{
				if (lNeedOR)
				{
					cRetVal += rpLangString(4157u);
				}
				cRetVal += rpLangString(4160u);
				lNeedOR = true;
			}
			cRetVal += rpLangString(4158u);

			return cRetVal;
		}

		public static void DecErrorTrapCount()
		{
			nErrorTrapCount--;
		}

		public static __Array GenFunctions()
		{
			return aFunctions;
		}

		public static object FindSortField(rpSortOrder oSortOrder, __Array aFlds)
		{
			uint nLen = ALen(aFlds);

			for (uint i = 1; i <= nLen; i++)
			{
				rpRDDField o = (rpRDDField)__Usual.ToObject(aFlds.__GetElement((int)i - 1));

				if (CmFunc.UpperTrim(o.cAbsName) == CmFunc.UpperTrim(oSortOrder.cName))
				{
					return o;
				}
			}

			return null;
		}

		/// <summary>
		/// There is a corner case scenario where a user will be testing an report in a world where they have RDD ADT DBF as the Data Format
		/// and ADT_MEM for the default memo container. Then they complete the report and distribute it to their clients which use their
		/// year-end processing tool that just handles Fox type resources DBF-CDX-FPT.
		/// There we may run into an occasion where a data source fails with an improperly formatted index. This is to help detect that.
		/// </summary>
		/// <param name="cRdd">the data source's RDD</param>
		/// <param name="cTable">the table's path</param>
		/// <param name="cNtx">the index's path</param>
		/// <returns>TRUE if the index extension pairs with the RDD and the index belongs to the table. FALSE otherwise.</returns>
		public static bool IsProduction(string cRdd, string cTable, string cNtx)
		{
			string cExt = "";

			// Only the DBFCDX and DBFMDX drivers are checked.
			if (!InStr(cRdd, "DBFCDX,DBFMDX"))
			{
				return false;
			}

			// Using DBFMDX? Pair with MDX
			cExt = CmFunc.cmParseExt(cNtx);
			if (cRdd == "DBFMDX" && cExt != ".MDX")
			{
				return false;
			}

			// Using DBFCDX? Pair with CDX
			if (cRdd == "DBFCDX" && cExt != ".CDX")
			{
				return false;
			}

			// Data and Index should go together.
			if (CmFunc.cmParseAllWoExt(cTable) != CmFunc.cmParseAllWoExt(cNtx))
			{
				return false;
			}

			return true;
		}

		public static string DefaultReportPath()
		{
			cIniFile oIni = new cIniFile(WorkDir() + "RpWin.INI");
			string cRetVal = "";

			cRetVal = AllTrim(oIni.GetString("Environment", "RptPath", CurDir()));

			if (Right(cRetVal, 1u) != "\\")
			{
				cRetVal += "\\";
			}

			return cRetVal;
		}

		/// <summary>Return the details of an error object</summary>
		public static string ErrorDescription(Error oError)
		{
			string cRetVal = "";

			cRetVal = "";
			if ((object)oError == null)
			{
				return cRetVal;
			}

			if (oError.GenCode != 0)
			{
				cRetVal += "Description: " + ErrString(oError.GenCode) + "\r\n";
			}

			if (!Empty((__Usual)oError.Description))
			{
				cRetVal += "Description: " + oError.Description + "\r\n";
			}

			if (!Empty((__Usual)oError.SubCodeText))
			{
				cRetVal += "Subsystem Error: " + oError.SubCodeText + "\r\n";
			}

			if (!Empty((__Usual)oError.Arg))
			{
				cRetVal += "Argument: " + oError.Arg + "\r\n";
			}

			return cRetVal;
		}

		public static bool HasDescendingSort(__Array aSortOrder)
		{
			uint nLen = ALen(aSortOrder);

			for (uint i = 1; i <= nLen; i++)
			{
				rpSortOrder oS = (rpSortOrder)__Usual.ToObject(aSortOrder.__GetElement((int)i - 1));

				if (oS.lDescending)
				{
					return true;
				}
			}

			return false;
		}

		public static void VariablesUpdate(__Array aVars, __Symbol symUpdate)
		{
			uint nLen = ALen(aVars);

			if (nLen != 0)
			{
				for (uint i = 1; i <= nLen; i++)
				{
					rpVariable oVar = (rpVariable)__Usual.ToObject(aVars.__GetElement((int)i - 1));

					oVar.Update(symUpdate);
				}
			}
		}

		/// <summary>
		/// Return the value of a report pro variable.
		/// </summary>
		/// <param name="args">
		/// nVarID: the RegisteredObject of the Report Pro object which will own the variable;
		/// nEle: the index of the variable within the array.
		/// </param>
		/// <returns>
		/// The value of a report pro variable
		/// </returns>
		[ClipperCallingConvention(new string[] { "nVarID", "nEle" })]
		public static __Usual rpVarValue(params __Usual[] args)
		{
			__Usual nVarID = default(__Usual), nEle = default(__Usual);
			if (args != null && args.Length > 0)
			{
				nVarID = args[0];
				if (args.Length > 1)
				{
					nEle = args[1];
				}
			}

			rpBaseSection oSection = (rpBaseSection)GetRegisteredObject((uint)nVarID);
			rpVariable oVariable = (rpVariable)__Usual.ToObject(oSection.aVars.__GetElement((int)nEle - 1));

			return oVariable.uValue;
		}

		public static void ShowErrorDlg(Error oError, bool lHonorSuppress)
		{
			bool lSuppress;

			if (lHonorSuppress)
			{
				lSuppress = lSuppressMsg;
			}
			else
			{
				lSuppress = false;
			}

			if (!lSuppress)
			{
				cWindow oParent = CmGui.WindowObjectFromHandle((IntPtr)Win32.GetActiveWindow());

				while (oParent != null && !oParent.IsVisible())
				{
					oParent = oParent.Parent;
				}

				rpErrorDlg oE = new rpErrorDlg((__Usual)oParent);

				oE.InitParams(nReportProState, oError, lHonorSuppress);

				if (lHonorSuppress)
				{
					lSuppressMsg = oE.SuppressErrors;
				}
			}
		}

		public static bool YesNo(__Usual oParent, string cCaption, string cMessage)
		{
			cTextBox oT = new cTextBox(oParent, (__Usual)cCaption, (__Usual)cMessage, (__Usual)36u);
			int i;

			i = oT.Show();

			return (i == 6);	// IDYES
		}

		public static void VariablesReset(__Array aVars, __Symbol symReset)
		{
			uint nLen = ALen(aVars);

			if (nLen != 0)
			{
				for (uint i = 1; i <= nLen; i++)
				{
					rpVariable oVar = (rpVariable)__Usual.ToObject(aVars.__GetElement((int)i - 1));

					oVar.Reset(symReset);
				}
			}
		}

		// Close External Function Libraries
		internal static void ClearEFLDLLs()
		{
			ExtFunctionDlls = null;
		}

		public static object GetDataSource(uint nID)
		{
			return __Usual.ToObject(aRegisteredObjs.__GetElement((int)nID - 1));
		}

		public static uint YesNoCancel(__Usual oParent, string cCaption, string cMessage)
		{
			cTextBox oT = new cTextBox(oParent, (__Usual)cCaption, (__Usual)cMessage, (__Usual)35u);
			int i;

			i = oT.Show();

			return (uint)i;
		}

		// UsualType: 1 = LONG, 2 = DATE, 3 = FLOAT, 7 = STRING, 8 = LOGIC
		internal static bool CheckEnforceType(int nEnforceType, __Usual xValue)
		{
			if (nEnforceType == 0)
			{
				return true;
			}
			else if ((nEnforceType & 1) == 1 &&
					UsualType(xValue) == 8u)		// logical (filter, while, print when: 1)
			{
				return true;
			}
			else if ((nEnforceType & 2) == 2 &&
					(UsualType(xValue) == 3u || UsualType(xValue) == 1u))
			{
				return true;
			}
			else if ((nEnforceType & 4) == 4 &&
					UsualType(xValue) == 2u)
			{
				return true;
			}
			else if ((nEnforceType & 8) == 8 &&
					UsualType(xValue) == 7u)		// string
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		public static bool ExpBlk_Search4Field(__Array aFlds, uint nFlds, byte* ptrWork, uint nLen, ref uint nStart, uint nStop, ref string cNew)
		{
			List<IntPtr> pStack = null;

			try
			{
				pStack = new List<IntPtr>();

				// Only continue if we have the "." after ...
				if (Chr((uint)ptrWork[(int)(nStop - 1)]) != ".")
				{
					return false;
				}

				for (uint j = 2; j <= 4; j++)
				{
					nStop = NextTokenPos(ptrWork, nStop + 1, nLen, "$!&*()-+=[]{}<>,./@ ");
					uint nTokenLen = nStop - nStart;
					uint nFldLen;

					for (uint i = 1; i <= nFlds; i++)
					{
						rpRDDField oF = (rpRDDField)__Usual.ToObject(aFlds.__GetElement((int)i - 1));

						nFldLen = (uint)oF.cAbsName.Length;
						byte* pCurTokenStart = ptrWork + nStart - 1;
						// locale 0, NORM_IGNORECASE; 2 = CSTR_EQUAL
						if (nTokenLen == nFldLen && Win32.CompareString(0u, 1u,
								new __Psz(Vulcan.Internal.CompilerServices.String2Psz(oF.cAbsName, pStack)), (int)nTokenLen, new __Psz((IntPtr)pCurTokenStart), (int)nTokenLen) == 2)
						{
							// we already know we are on a field name. so just put its expression in place.
							// just in case it was followed by a ) or = or ... Don't forget that the stop is _inclusive_
							cNew += oF.MacroExpression + Chr((uint)ptrWork[(int)(nStop - 1)]);

							nStart = nStop + 1;
							return true;
						}
					}

					if (Chr((uint)ptrWork[(int)(nStop - 1)]) != ".")
					{
						// The token ended on a valid char
						return false;
					}
				}

				// Too many parts, this is not a valid field name
				return false;
			}
			finally
			{
				Vulcan.Internal.CompilerServices.String2PszRelease(pStack);
			}
		}

		public static bool DDFindFieldName(string cFld, __Array aFlds, bool lCaseSensitive, ref string cName)
		{
			if (lCaseSensitive)
			{
				cFld = AllTrim(cFld);
			}
			else
			{
				cFld = CmFunc.UpperTrim(cFld);
			}

			uint nLen = ALen(aFlds);
			for (uint i = 1; i <= nLen; i++)
			{
				if (aFlds.__GetElement(new int[] { (int)i - 1, 1 }) == (__Usual)cFld)
				{
					cName = (string)aFlds.__GetElement(new int[] { (int)i - 1, 0 });
					return true;
				}
			}

			return false;
		}

		/// <summary>The TokenEnd method reports whether a call to the TokenNext method will return a zero-length string.</summary>
		/// <returns>true if there are no more token positions that can be returned. (false if there are more.)</returns>
		public static bool TokenEnd()
		{
			return RightTokenSep > TokenStringLength;
		}

		/// <summary>IncErrorTrapCount</summary>
		public static void IncErrorTrapCount()
		{
			nErrorTrapCount++;
		}

		[ClipperCallingConvention(new string[] { "oError" })]
		public static __Usual rpErrorHandler(params __Usual[] args)
		{
			__Usual oError = default(__Usual);
			if (args != null && args.Length > 0)
			{
				oError = args[0];
			}

			if (nErrorTrapCount == 0)
			{
				return Eval(bOldErrorHandler, oError);
			}
			else
			{
				object oErr = __Usual.ToObject(oError);
				if (!(oErr is Exception))
				{
					oErr = new VulcanWrappedException(oErr);
				}
				throw (Exception)oErr;
			}
		}

		public static void ErrorMsg(__Usual oParent, string cCaption, string cMessage)
		{
			cErrorBox oT = new cErrorBox(oParent, (__Usual)cCaption, (__Usual)cMessage);

			oT.Show();
		}

		/// <summary>
		/// Sets EOS report pro Error Suppression.
		/// </summary>
		/// <param name="lValue">
		/// TRUE to suppress Report Pro's error message, FALSE to turn error messages back on.
		/// </param>
		/// <returns>
		/// The previous setting.
		/// </returns>
		public static bool SetReportProErrorSuppression(bool lValue)
		{
			bool lCur;

			lCur = lSuppressMsg;
			lSuppressMsg = lValue;

			return lCur;
		}

		[ClipperCallingConvention(new string[] { "a", "b", "c" })]
		public static __Usual RPIIF(params __Usual[] args)
		{
			__Usual a = default(__Usual), b = default(__Usual), c = default(__Usual);
			if (args != null && args.Length > 0)
			{
				a = args[0];
				if (args.Length > 1)
				{
					b = args[1];
					if (args.Length > 2)
					{
						c = args[2];
					}
				}
			}

			return (bool)a ? b : c;
		}

		public static string OpenRDDTableValid(cWindow oParent, string cFile, string cRDD)
		{
			string cRetVal = "";
			uint nCurWA, nWA;

			rpDBDriverDlg oDD;

			nCurWA = VODBGetSelect();
			nWA = 0;
			while (nWA == 0)
			{
				nWA = OpenRDDTable(true, cRDD, cFile, "", true, true, false);
				if (nWA == 0)
				{
					cRetVal = rpLangString(4014u) + "\r";
					cRetVal += rpLangString(4105u);

					if (!YesNo((__Usual)oParent, rpLangString(4058u), cRetVal))
					{
						break;
					}

					oDD = new rpDBDriverDlg((__Usual)oParent);

					if (!oDD.InitParams(cRDD, oDataSourceList))
					{
						break;
					}
					cRDD = oDD.Driver;
				}
			}

			if (nWA != 0)
			{
				__pushWorkarea((__Usual)nWA);
				VODBCloseArea();
				__popWorkarea();
			}
			VODBSetSelect((int)nCurWA);

			if (nWA == 0)
			{
				cRDD = "";
			}

			return cRDD;
		}

		public static uint SetReportProState(uint nID)
		{
			uint nCurState;

			nCurState = nReportProState;
			nReportProState = nID;

			return nCurState;
		}

		public static string Decrypt(string sData, string sKey)
		{
			return sData;
		}

		public static void Decrypt(byte* pDataBuffer, int nDataLen, byte* pKeyBuffer, int nKeyLen)
		{
			int nCarryOver = 0;

			byte* pTarget = (byte*)MemAlloc((uint)nDataLen);
			MemClear((void*)pTarget, (uint)nDataLen);

			for (int i = 1; i <= nDataLen; i++)
			{
				int nChar, nCalc;

				nChar = pDataBuffer[i - 1];

				nCalc = nChar - nCarryOver - i;

				nCarryOver = 0;
				for (int j = 1; j <= nKeyLen; j++)
				{
					nChar = pKeyBuffer[j - 1];
					nCalc -= nChar;

					if (nCalc < 0)
					{
						int nOverLap;
						nOverLap = (int)Abs((__Usual)nCalc) / 256 + 1;
						nCalc += nOverLap * 256;

						nCarryOver += nOverLap;
					}
				}

				pTarget[i - 1] = (byte)nCalc;
			}

			MemCopy((void*)pDataBuffer, (void*)pTarget, (uint)nDataLen);
			MemFree((void*)pTarget);
		}

		public static void* rpLangDLLHandle()
		{
			return rpLangDLL;
		}

		public static uint RegisterObject(object oObj)
		{
			if ((object)aRegisteredObjs == null)
			{
				aRegisteredObjs = new __Array(new __Usual[0]);
			}

			AAdd(aRegisteredObjs, oObj);

			return ALen(aRegisteredObjs);
		}

		public static void AddArrayItems(__Array aSource, __Array aDestination)
		{
			uint nLen = ALen(aSource);

			for (uint i = 1; i <= nLen; i++)
			{
				AAdd(aDestination, aSource.__GetElement((int)i - 1));
			}
		}

		public static void UnRegisterObject(uint nID)
		{
			if (nID != 0 && nID <= ALen(aRegisteredObjs))
			{
				aRegisteredObjs.__SetElement(__Usual._NIL, (int)nID - 1);
				while (ALen(aRegisteredObjs) != 0 && ATail(aRegisteredObjs) == __Usual._NIL)
				{
					ASize(aRegisteredObjs, ALen(aRegisteredObjs) - 1);
				}
			}
		}

		public static object GetRegisteredObject(uint nID)
		{
			return __Usual.ToObject(aRegisteredObjs.__GetElement((int)nID - 1));
		}

		public static string ExecuteTransformCodeBlock(__Usual bBlk, string cPicture)
		{
			__Usual uRetVal = default(__Usual);

			if (IsNil(bBlk))
			{
				return "";
			}

			nErrorTrapCount++;
			try
			{
				uRetVal = Eval(bBlk);
			}
			catch
			{
				// No error should be generated otherwise
			}
			nErrorTrapCount--;

			if (cPicture == "")
			{
				return AsString(uRetVal);
			}
			else
			{
				return Transform(uRetVal, cPicture);
			}
		}

		/// <summary>
		/// Return a field's value from a report pro rdd table.
		/// (typically called from a calc function to reference another file's field)
		/// </summary>
		/// <param name="args">
		/// nDS: the report pro rdd table containing the field;
		/// nFld: the field index.
		/// </param>
		/// <returns>
		/// The value of the field
		/// </returns>
		[ClipperCallingConvention(new string[] { "nDS", "nFld" })]
		public static __Usual RPDSGetField(params __Usual[] args)
		{
			__Usual nDS = default(__Usual), nFld = default(__Usual);
			if (args != null && args.Length > 0)
			{
				nDS = args[0];
				if (args.Length > 1)
				{
					nFld = args[1];
				}
			}

			rpRDDTable oDS = (rpRDDTable)__Usual.ToObject(aRegisteredObjs.__GetElement((int)nDS - 1));

			return oDS.FieldGet((int)nFld);
		}

		/// <summary>
		/// Return a field's value from a report pro rdd table.
		/// (typically called from a calc function to reference another work area's field)
		/// </summary>
		/// <param name="args">
		/// nArea: the work area containing the field;
		/// nFld: the field index.
		/// </param>
		/// <returns>
		/// The value of the field
		/// </returns>
		[ClipperCallingConvention(new string[] { "nArea", "nFld" })]
		public static __Usual rpFieldGet(params __Usual[] args)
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

			__pushWorkarea(nArea);

			__Usual u = default(__Usual);
			VODBFieldGet((uint)nFld, ref u);

			__popWorkarea();

			return u;
		}

		public static void InfoMsg(__Usual oParent, string cCaption, string cMessage)
		{
			cInfoBox oT = new cInfoBox(oParent, (__Usual)cCaption, (__Usual)cMessage);

			oT.Show();
		}

		/// <summary>Converts the value of a String into a value which can be Indexed</summary>
		/// <remarks>
		/// This function converts the value of a field into a value which can be used as an index
		/// key. Only the first 80 characters will be returned. The String value will be upperized
		/// so that the case of the characters will not affect the sort of the index.
		/// </remarks>
		[ClipperCallingConvention(new string[] { "cValue" })]
		public static __Usual _rpMemoNtxKey(params __Usual[] args)
		{
			__Usual cValue = default(__Usual);
			if (args != null && args.Length > 0)
			{
				cValue = args[0];
			}

			if (IsNil(cValue))
			{
				return (__Usual)Space(80u);
			}

			string cText = Upper((string)cValue);
			if ((uint)cText.Length < 80u)
			{
				return (__Usual)PadR(cText, 80);
			}
			else
			{
				return (__Usual)Left(cText, 80u);
			}
		}

		public static string AddEntityName(__Array aNames, string cName)
		{
			byte* pName;
			byte* p;
			uint n;
			int nSuffix;
			string cComparePrefix = "";

			cName = AllTrim(cName);

			pName = (byte*)StringAlloc(cName);
			p = pName;

			n = (uint)cName.Length;

			for (uint i = 1; i <= n; i++)
			{
				cComparePrefix = Chr((uint)p[0]);
				if (!IsAlNum(new __Psz((IntPtr)p)) && cComparePrefix != "." && cComparePrefix != "_")
				{
					p[0] = (byte)Asc("_");
				}

				p++;
			}

			cName = Upper(Psz2String(new __Psz((IntPtr)pName)));
			MemFree((void*)pName);

			cComparePrefix = cName;

			nSuffix = 0;
			while (AScan((__Usual)aNames, (__Usual)cComparePrefix) != 0)
			{
				nSuffix++;
				cComparePrefix = cName + CmFunc.Int2Str(nSuffix);
			}
			AAdd(aNames, (__Usual)cComparePrefix);

			return Proper(cComparePrefix);
		}

		public static void DeleteEntityName(__Array aNames, string cName)
		{
			uint i;

			if ((object)aNames == null)
			{
				return;
			}

			cName = CmFunc.UpperTrim(cName);

			i = AScan((__Usual)aNames, (__Usual)cName);

			if (i != 0)
			{
				ADel(aNames, i);
				ASize(aNames, ALen(aNames) - 1);
			}
		}

		public static string Encrypt(string sData, string sKey)
		{
			return sData;
		}

		public static void* Encrypt(byte* pDataBuffer, int nDataLen, byte* pKeyBuffer, int nKeyLen)
		{
			int nCarryOver = 0;

			byte* pTarget = (byte*)MemAlloc((uint)nDataLen);
			MemClear((void*)pTarget, (uint)nDataLen);

			for (int i = 1; i <= nDataLen; i++)
			{
				int nChar, nCalc;

				nChar = pDataBuffer[i - 1];

				nCalc = nChar + nCarryOver + i;

				nCarryOver = 0;
				for (int j = 1; j <= nKeyLen; j++)
				{
					nChar = pKeyBuffer[j - 1];
					nCalc += nChar;

					if (nCalc > 255)
					{
						int nOverLap;
						nOverLap = nCalc / 256;
						nCalc -= nOverLap * 256;

						nCarryOver += nOverLap;
					}
				}

				pTarget[i - 1] = (byte)nCalc;
			}

			MemCopy((void*)pDataBuffer, (void*)pTarget, (uint)nDataLen);
			MemFree((void*)pTarget);

			return (void*)pTarget;
		}

		public static string DefaultDataPath()
		{
			cIniFile oIni = new cIniFile(WorkDir() + "RpWin.INI");
			string cRetVal = "";

			cRetVal = AllTrim(oIni.GetString("Environment", "DataPath", CurDir()));

			if (Right(cRetVal, 1u) != "\\")
			{
				cRetVal += "\\";
			}

			return cRetVal;
		}

		// UsualType: 1 = LONG, 2 = DATE, 3 = FLOAT, 8 = LOGIC
		public static string GetDefaultPictureForUsual(__Usual xValue)
		{
			int nType;
			string cRetVal = "";

			nType = (int)UsualType(xValue);
			if (nType == 2)
			{
				cRetVal = GetDateFormat();
				cRetVal = StrTran((__Usual)cRetVal, (__Usual)"MM", (__Usual)"99");
				cRetVal = StrTran((__Usual)cRetVal, (__Usual)"YY", (__Usual)"99");
				cRetVal = StrTran((__Usual)cRetVal, (__Usual)"DD", (__Usual)"99");
				return cRetVal;
			}
			else if (nType == 3)
			{
				return Replicate("9", (uint)Abs((__Usual)SetDigit())) + Chr(SetDecimalSep()) + Replicate("9", (uint)Abs((__Usual)SetDecimal()));
			}
			else if (nType == 1)
			{
				return "999,999,999,999";
			}
			else if (nType == 8)
			{
				return "L";
			}
			else
			{
				return "";
			}
		}

		public static string GetUniqueAlias()
		{
			int nCounter = 1;
			string cRetVal = "";

			cRetVal = "_XY" + AllTrim(Str((__Usual)nCounter, (__Usual)5, (__Usual)0));
			while (Select((__Usual)cRetVal) != 0)
			{
				nCounter++;
				cRetVal = "_XY" + AllTrim(Str((__Usual)nCounter, (__Usual)5, (__Usual)0));
			}

			return cRetVal;
		}

		public static bool OpenRDD(string cAssembly, string cType, ref Assembly oRDD, ref System.Type oRDDType)
		{
			bool lRetVal = false;

			if (!lRetVal)
			{
				try
				{
					oRDD = Assembly.LoadFile(GetAppDirectory() + "\\" + cAssembly + ".dll");

					// If the LoadFile method did not fail we should have another dll loaded in memory
					lRetVal = true;
				}
				catch
				{
					// Do Nothing, Try Another
				}
			}

			if (lRetVal)
			{
				lRetVal = false;

				// This section should not fail, the cAssembly variable is hard coded in rdd specific versions.
				try
				{
					oRDDType = oRDD.GetType(cType, true, true);
					if (oRDDType != null)
					{
						lRetVal = true;
					}
				}
				catch (Exception oE)
				{
					ErrorMsg((__Usual)(cWindow)null, rpLangString(4058u), "OpenRDD: " + cAssembly + " - " + cType + " -> " + lRetVal.ToString() + "\r\n" + oE.ToString());
				}
			}

			return lRetVal;
		}

		// Close Data Source Libraries
		internal static void ClearDSDLLs()
		{
			DataSourceDlls = null;
		}

		/// <summary>Create an index, using a binary collation for special key expressions.</summary>
		/// <returns>TRUE if the binary collation was used.</returns>
		/// <remarks>
		/// If cExp begins with "_rpSKD(" (a date field) or "_rpSKA(" (an advantage double field),
		/// the collation is set to "BINARY" and ANSI is turned off while the order is created,
		/// then both are restored. Key expressions longer than 255 characters are truncated.
		/// </remarks>
		public static bool rpCreateBinaryIndex(int nArea, string cNTXName, string cExp, bool lUnique)
		{
			bool lIndexingDateField = Left(cExp, 7u) == "_rpSKD(" || Left(cExp, 7u) == "_rpSKA(";
			__Symbol pCurCollation = default(__Symbol);
			bool lCurAnsi = false;

			if (lIndexingDateField)
			{
				pCurCollation = (__Symbol)SetCollation("BINARY");
				lCurAnsi = SetAnsi(false);
			}

			uint nCurWorkArea = 0;
			VODBSelect((uint)nArea, ref nCurWorkArea);

			try
			{
				__Usual bSkCodeBlock = Evaluate("{||" + cExp + "}");

				// manage long expressions
				__Usual cSampleVal = Eval(bSkCodeBlock);

				if ((uint)((string)cSampleVal).Length > 255u)
				{
					cExp = "Left(" + cExp + ",256)";
					bSkCodeBlock = Evaluate("{||" + cExp + "}");
				}

				VODBOrdCreate(cNTXName, (__Usual)"TEMP", cExp, bSkCodeBlock, lUnique, (Vulcan.RDD.DBORDERCONDINFO)null);
			}
			finally
			{
				VODBSelect(nCurWorkArea, ref nCurWorkArea);

				if (lIndexingDateField)
				{
					SetCollation((string)pCurCollation);
					SetAnsi(lCurAnsi);
				}
			}

			return lIndexingDateField;
		}

		/// <summary>Wait for n seconds</summary>
		/// <param name="nDelay">Time in seconds with a positive value</param>
		public static void WaitFor(__VOFloat nDelay)
		{
			uint nWait = (uint)(nDelay * new __VOFloat(10000d, 0, 0));
			uint nCurrentTicks = GetTickCountLow();

			do
			{
			} while (nCurrentTicks + nWait >= GetTickCountLow());
		}

		// UsualType: 1 = LONG, 2 = DATE, 3 = FLOAT, 7 = STRING, 8 = LOGIC
		public static string xValue2String(__Usual xValue)
		{
			uint nType;

			nType = UsualType(xValue);
			if (nType == 2u)
			{
				return DToS((__VODate)xValue);
			}
			else if (nType == 3u)
			{
				return Str(xValue, (__Usual)20, (__Usual)10);
			}
			else if (nType == 1u)
			{
				return Str(xValue);
			}
			else if (nType == 8u)
			{
				return (bool)xValue ? "1" : "2";
			}
			else if (nType == 7u)
			{
				return Upper(Left((string)xValue, 40u));
			}
			else
			{
				return "";
			}
		}

		internal static string GetAppDirectory()
		{
			string cRetVal = "";

			cRetVal = Assembly.GetExecutingAssembly().Location;

			cRetVal = CmFunc.cmParseFilePath(cRetVal);

			return cRetVal;
		}

		public static bool ExpBlk_Search4Variable(__Array aVars, uint nVars, byte* ptrWork, uint nLen, ref uint nStart, uint nStop, ref string cNew)
		{
			List<IntPtr> pStack = null;

			try
			{
				pStack = new List<IntPtr>();

				uint nTokenLen = nStop - nStart;

				for (uint i = 1; i <= nVars; i++)
				{
					uint nVarLen;
					rpVariable oV = (rpVariable)__Usual.ToObject(aVars.__GetElement((int)i - 1));

					nVarLen = (uint)oV.cName.Length;

					byte* pCurTokenStart = ptrWork + nStart - 1;
					// locale 0, NORM_IGNORECASE; 2 = CSTR_EQUAL
					if (nTokenLen == nVarLen && Win32.CompareString(0u, 1u,
							new __Psz(Vulcan.Internal.CompilerServices.String2Psz(oV.cName, pStack)), (int)nTokenLen, new __Psz((IntPtr)pCurTokenStart), (int)nTokenLen) == 2)
					{
						// since the variables will have their expression saved in the variable object, we can now just replaces the token with that expression.
						// just in case it was followed by a ) or = or ... Don't forget that the stop is _inclusive_
						cNew += oV.MacroExpression + Chr((uint)ptrWork[(int)(nStop - 1)]);
						nStart = nStop + 1;
						return true;
					}
				}

				return false;
			}
			finally
			{
				Vulcan.Internal.CompilerServices.String2PszRelease(pStack);
			}
		}

		public static Exception ExpBlkGetLastError()
		{
			return oExpBlkError;
		}

		internal static uint FindRpTableId(__Array aTables, string cAlias)
		{
			uint nRetVal = 0;
			uint nLen = ALen(aTables);

			for (uint i = 1; i <= nLen; i++)
			{
				rpRDDTable oT = (rpRDDTable)__Usual.ToObject(aTables.__GetElement((int)i - 1));

				if (IsInstanceOf(oT, "RPSQLQUERY") && (cAlias == "" || cAlias == Upper(oT.cAbsName)))
				{
					return oT.nID;
				}

				if (ALen(oT.aChildTables) != 0)
				{
					nRetVal = FindRpTableId(oT.aChildTables, cAlias);

					if (nRetVal != 0)
					{
						return nRetVal;
					}
				}
			}

			return nRetVal;
		}

		internal static bool MatchFieldToken(__Array aFlds, uint nFlds, byte* pWork, uint nLen, ref uint nStart, uint nStop)
		{
			List<IntPtr> pStack = null;

			try
			{
				pStack = new List<IntPtr>();

				for (uint j = 2; j <= 4; j++)
				{
					nStop = NextTokenPos(pWork, nStop + 1, nLen, "$!&*()-+=[]{}<>,./@ ");
					uint nTokenLen = nStop - nStart;
					uint nFldLen;

					for (uint i = 1; i <= nFlds; i++)
					{
						rpRDDField oF = (rpRDDField)__Usual.ToObject(aFlds.__GetElement((int)i - 1));

						nFldLen = (uint)oF.cAbsName.Length;

						byte* pCurTokenStart = pWork + nStart - 1;
						// locale 0, NORM_IGNORECASE; 2 = CSTR_EQUAL
						if (nTokenLen == nFldLen && Win32.CompareString(0u, 1u,
								new __Psz(Vulcan.Internal.CompilerServices.String2Psz(oF.cAbsName, pStack)), (int)nTokenLen, new __Psz((IntPtr)pCurTokenStart), (int)nTokenLen) == 2)
						{
							oF.SetUsed();
							nStart = nStop + 1;
							return true;
						}
					}

					if (Chr((uint)pWork[(int)(nStop - 1)]) != ".")
					{
						return false;
					}
				}

				return false;
			}
			finally
			{
				Vulcan.Internal.CompilerServices.String2PszRelease(pStack);
			}
		}

		/// <summary>The LeftTokenSepPos method reports the position of the token separator that is found to the left of the current token.</summary>
		/// <returns>The position of the token separator to the left of the current token, or zero (0) at the start of the string.</returns>
		public static uint LeftTokenSepPos()
		{
			return LeftTokenSep;
		}

		/// <summary>Returns the position of the next delimiter that is not inside a quoted or bracketed string. Tabs and line breaks are replaced by spaces.</summary>
		public static uint NextTokenPos(byte* pWork, uint nPos, uint nEnd, string cDelimiters)
		{
			bool lInStr = false;
			byte cStrDelim = (byte)0;
			byte c;

			while (nPos <= nEnd)
			{
				c = pWork[(int)(nPos - 1)];
				if (c == 10 || c == 13 || c == 9)
				{
					pWork[(int)(nPos - 1)] = (byte)32;
					c = (byte)32;
				}

				if (c == 34 || c == 39)		// quoted or single quote string
				{
					if (lInStr)
					{
						if (c == cStrDelim)
						{
							lInStr = false;
							cStrDelim = 0;
						}
					}
					else
					{
						lInStr = true;
						cStrDelim = c;
					}
				}
				else if (c == 91)		// [mycol]
				{
					if (!lInStr)
					{
						lInStr = true;
						cStrDelim = c;
					}
				}
				else if (c == 93)		// [mycol]
				{
					if (lInStr && cStrDelim == 91)
					{
						lInStr = false;
						cStrDelim = 0;
					}
				}
				else if (!lInStr && At3(Chr((uint)c), cDelimiters, 0u) != 0)
				{
					break;
				}

				nPos++;
			}

			return nPos;
		}

		/// <summary>The RightTokenSepPos method reports the position of the token separator that is found to the right of the current token.</summary>
		/// <returns>The position of the token separator to the right of the current token.</returns>
		public static uint RightTokenSepPos()
		{
			return RightTokenSep;
		}

		/// <summary>Initialize the parsing of a delimited string.</summary>
		/// <param name="cString">The string to be parsed.</param>
		/// <param name="cTokenSep">A string containing the characters that can separate the tokens in the cString.</param>
		/// <param name="lIgnoreStrings">Delimiters within "" or '' or [] will be ignored</param>
		/// <returns>Always true.</returns>
		/// <remarks>Each occurrence of one of the token separator characters of cTokenSep in cString is replaced with the token marker character (1).</remarks>
		public static bool TokenInit(ref string cString, string cTokenSep, bool lIgnoreStrings)
		{
			bool lInString;
			byte* pString;
			void* pStart;
			string cThisChar = "";
			string cStrDelim = "";

			LeftTokenSep = 0;
			RightTokenSep = 0;
			TokenStringLength = (uint)cString.Length;
			TokenMarker = (byte)1;

			lInString = false;
			cStrDelim = "";

			pString = (byte*)StringAlloc(cString);
			pStart = (void*)pString;

			for (uint j = 1; j <= TokenStringLength; j++)
			{
				cThisChar = Chr((uint)pString[0]);

				if (lIgnoreStrings)
				{
					if (cThisChar == "\"" || cThisChar == "'")
					{
						if (lInString)
						{
							if (cThisChar == cStrDelim)
							{
								lInString = false;
								cStrDelim = "";
							}
						}
						else
						{
							lInString = true;
							cStrDelim = cThisChar;
						}
					}
					else if (cThisChar == "[")
					{
						if (!lInString)
						{
							lInString = true;
							cStrDelim = cThisChar;
						}
					}
					else if (cThisChar == "]")
					{
						if (lInString && cStrDelim == "[")
						{
							lInString = false;
							cStrDelim = "";
						}
					}
					else if (!lInString)
					{
						// If required, do the actual substitution
						if (At3(cThisChar, cTokenSep, 0u) != 0)
						{
							pString[0] = TokenMarker;
						}
					}
				}
				else
				{
					// If required, do the actual substitution
					if (At3(cThisChar, cTokenSep, 0u) != 0)
					{
						pString[0] = TokenMarker;
					}
				}

				// On to next character
				pString++;
			}

			cString = Mem2String(pStart, TokenStringLength);
			MemFree(pStart);

			return true;
		}

		/// <summary>The TokenNext method extracts and returns the next token from the string prepared with the TokenInit method.</summary>
		/// <param name="cString">The string to be parsed.</param>
		/// <returns>A string, the next token.</returns>
		/// <remarks>The method moves the parsing position to the next token, making that token the new current token, and updates the left and right separator positions. When there are no more tokens that can be parsed, a zero-length token is returned.</remarks>
		public static string TokenNext(ref string cString)
		{
			uint j;
			string cRetVal = "";

			j = At3(Chr((uint)TokenMarker), cString, RightTokenSep);
			if (j == 0)
			{
				j = TokenStringLength + 1;
			}

			cRetVal = SubStr3(cString, RightTokenSep + 1, j - RightTokenSep - 1);

			LeftTokenSep = RightTokenSep;
			RightTokenSep = j;

			return cRetVal;
		}

		/// <summary>
		/// Returns the rate of Yield of the Report Pro engine
		/// </summary>
		/// <returns>
		/// The rate of Yield
		/// </returns>
		public static int GetYieldRate()
		{
			return nYieldRate;
		}

		/// <summary>
		/// Sets the Report Pro Engine's Yield Rate
		/// </summary>
		/// <param name="nValue">
		/// The new rate of yield
		/// </param>
		public static void SetYieldRate(int nValue)
		{
			nYieldRate = nValue;
		}

		public static bool LoadDataSourceClassDLL(string cClassName)
		{
			string cDLL = "";

			cClassName = CmFunc.UpperTrim(cClassName);

			if (cClassName == "RPSQLQUERY")
			{
				cDLL = "CalvaVex.ReportPro3.Sql.DLL";
			}
			else if (cClassName == "RPJASQUERY" || cClassName == "RPJASMINEQUERY")
			{
				cDLL = "CalvaVex.ReportPro3.Jasmine.DLL";
			}
			else
			{
				return true;
			}

			return (LoadDataSourceDLL(cDLL) != null);
		}

		/// <summary>Loads and initializes a Data Source Assembly</summary>
		public static Assembly LoadDataSourceDLL(string cDLL)
		{
			Assembly oRetVal;
			Assembly pVOBAssembly = null;
			MethodInfo pInitMethod;

			DllContext oContext = new DllContext();
			oContext.DllName = cDLL;

			if ((object)DataSourceDlls == null)
			{
				DataSourceDlls = new __Array(new __Usual[0]);
			}

			oContext.DllName = CmFunc.UpperTrim(oContext.DllName);

			uint nIndex = AScan((__Usual)DataSourceDlls, (__Usual)new Codeblocks.DllCheckBlock(oContext));
			if (nIndex != 0)
			{
				oRetVal = (Assembly)__Usual.ToObject(DataSourceDlls.__GetElement(new int[] { (int)nIndex - 1, 1 }));
			}
			else
			{
				if (System.IO.File.Exists(GetAssemblyDirectory() + oContext.DllName))
				{
					pVOBAssembly = Assembly.LoadFile(GetAssemblyDirectory() + oContext.DllName);
					if (pVOBAssembly != null)
					{
						pInitMethod = GetMethodFromAssembly(pVOBAssembly, "rpDataSourceDLLInit");	// The lib must have this function
						if (pInitMethod != null)
						{
							pInitMethod.Invoke(null, null);
							AAdd(DataSourceDlls, (__Usual)new __Array(new __Usual[] { (__Usual)oContext.DllName, __Usual.op_Implicit((object)pVOBAssembly) }));
						}
					}
				}

				oRetVal = pVOBAssembly;
			}

			return oRetVal;
		}

		/// <summary>Initializes the Report Pro DLL</summary>
		public static bool rpDataSourceDLLInit()
		{
			string cProgramStartPath = "";
			string cLanguageDLL = "";

			oDataSourceList = null;

			DbsArray = null;
			DataSourceDlls = null;
			ExtFunctionDlls = null;
			aFunctions = null;
			aRegisteredObjs = null;
			bOldErrorHandler = __Usual._NIL;
			lSuppressMsg = false;
			nErrorTrapCount = 0;
			nReportProState = 0;
			nYieldRate = 100;
			rpLangDLL = null;
			rpLangDLLName = "";

			oExpBlkError = null;

			if (bOldErrorHandler == __Usual._NIL)
			{
				nErrorTrapCount = 0;
			}

			cProgramStartPath = GetAssemblyDirectory();

			cIniFile oIni;
			if (File(cProgramStartPath + "RpWin.INI"))
			{
				oIni = new cIniFile(cProgramStartPath + "RpWin.INI");
			}
			else if (File(WorkDir() + "RpWin.INI"))
			{
				oIni = new cIniFile(WorkDir() + "RpWin.INI");
			}
			else
			{
				oIni = new cIniFile("RpWin.ini");
			}

			cLanguageDLL = oIni.GetString("Environment", "LanguageDLL32", cProgramStartPath + "CalvaVex.ReportPro3.Language.DLL");
			SetRPLangDLL(cLanguageDLL);

			InitDataSourceList();

			InitFunctionList();

			LoadFunctionLibs(oIni, cProgramStartPath);

			return true;
		}

		/// <summary>Unloads the Report Pro DLL</summary>
		public static void rpDataSourceDLLUnInit()
		{
			ClearEFLDLLs();
			ClearDSDLLs();

			SetRPLangDLL("");

			oDataSourceList = null;
			DbsArray = new __Array(new __Usual[0]);
			DataSourceDlls = null;
			ExtFunctionDlls = null;
			aFunctions = null;
			aRegisteredObjs = null;
			bOldErrorHandler = __Usual._NIL;
			lSuppressMsg = false;
			nErrorTrapCount = 0;
			nReportProState = 0;
			nYieldRate = 0;
			rpLangDLL = null;
			rpLangDLLName = "";

			oExpBlkError = null;
		}

		/// <summary>Returns the version number of the data source library</summary>
		public static int rpDataSourceDLLVersion()
		{
			return 306;
		}

		/// <summary>Create a Data Source connection string</summary>
		/// <param name="nType">1 for Sql, 2 for Jasmine</param>
		/// <param name="cName">Alias or Data Source Name</param>
		/// <param name="hHandle1">(optional)For Sql this is Sql Handle, For Jasmine this is Jasmine Class</param>
		/// <param name="hHandle2">(optional)For Sql this is Stmt Handle, unused for Jasmine</param>
		public static bool SetConnection(uint nType, string cName, IntPtr hHandle1, IntPtr hHandle2)
		{
			Assembly pCoreAssembly = null;
			if (nType == 1u)
			{
				pCoreAssembly = LoadDataSourceDLL("CalvaVex.ReportPro3.Sql.DLL");
			}
			else if (nType == 2u)
			{
				pCoreAssembly = LoadDataSourceDLL("CalvaVex.ReportPro3.Jasmine.DLL");
			}

			MethodInfo pSetConnectProtocolDelegate;
			object oResult = null;
			if (pCoreAssembly == null)
			{
				return false;
			}
			else
			{
				pSetConnectProtocolDelegate = GetMethodFromAssembly(pCoreAssembly, "SetConnection");
				if (pSetConnectProtocolDelegate != null)
				{
					oResult = pSetConnectProtocolDelegate.Invoke(null, new object[] { nType, cName, hHandle1, hHandle2 });
				}
			}

			return oResult != null && (bool)oResult;
		}

		internal static string GetAssemblyDirectory()
		{
			string cRetVal = "";

			cRetVal = Assembly.GetExecutingAssembly().Location;

			cRetVal = CmFunc.cmParseFilePath(cRetVal);

			return cRetVal;
		}

		internal static void LoadFunctionLibs(cIniFile oIni, string cDir)
		{
			uint nLen;
			Assembly pEFLAssembly;
			MethodInfo pEFLLibCount;
			__Array aEFLs;
			string cPath = "";

			__Array aLibs = oIni.GetSection("FunctionLibs");

			nLen = ALen(aLibs);
			for (uint i = 1; i <= nLen; i++)
			{
				cPath = (string)aLibs.__GetElement(new int[] { (int)i - 1, 1 });

				aEFLs = null;
				try
				{
					if (System.IO.File.Exists(GetAssemblyDirectory() + cPath))
					{
						pEFLAssembly = Assembly.LoadFile(GetAssemblyDirectory() + cPath);
						pEFLLibCount = GetMethodFromAssembly(pEFLAssembly, "rpFunctionList");
						if (pEFLLibCount != null)
						{
							aEFLs = (__Array)pEFLLibCount.Invoke(null, null);
						}
					}

					if (ALen(aEFLs) != 0)
					{
						AddArrayItems(aEFLs, aFunctions);

						if ((object)ExtFunctionDlls == null)
						{
							ExtFunctionDlls = new __Array(new __Usual[0]);
						}

						AAdd(ExtFunctionDlls, (__Usual)cPath);
					}
				}
				catch
				{
				}
			}
		}

		/// <summary>Fills the list of base expressions implemented in Report Pro</summary>
		internal static void InitFunctionList()
		{
			aFunctions = new __Array(new __Usual[] {
				"Abs( nValue )",
				"AddMonth( dDate , nMonths )",
				"AddressBlk( cName , cAdd1 , cAdd2 , cCity , cState , cZip )",
				"Alltrim( cText )",
				"Asc( cText )",
				"At( cSearch , cTarget )",
				"AtLineNoCase( cSearch , cTarget )",
				"AtLineNum( cSearch , cTarget )",
				"AtNoCase( cSearch , cTarget )",
				"BeginningOfMonth( dDate )",
				"CDOW( dDate )",
				"Ceiling( nNumber )",
				"Chr( nASCIICode )",
				"CMonth( dDate )",
				"Cosine( nNumber )",
				"Cotangent( nNumber )",
				"CTOD( cDateText )",
				"Day( dDate )",
				"DefaultValue( xValue , xDefaultValue )",
				"DeleteTrailingWhiteSpace( cText )",
				"Descend( uValue )",
				"DOW( dDate )",
				"DTOC( dDate )",
				"DTOS( dDate )",
				"ElapsedTime( cStartTime , cEndTime )",
				"Empty( uValue )",
				"EndOfMonth( dDate )",
				"GroupMembers( nGroupNumber )",
				"HardCR( cText )",
				"HoursBetween( dStartDate , cStartTime , dEndDate , cEndTime )",
				"iif( lCondition , uIfTrueValue , uIfFalseValue )",
				"InExport()",
				"InPreview()",
				"InPrint()",
				"Integer( nValue )",
				"IsAlpha( cChar )",
				"IsBetween( nValue , nMin , nMax )",
				"IsDigit( cChar2Test )",
				"IsLower( cChar2Test )",
				"IsUpper( cChar2Test )",
				"Left( cText , nNumberofCharacters )",
				"Len( cText )",
				"Log( nValue )",
				"Lower( cText2Convert2Lower )",
				"LTrim( cText2Trim )",
				"Max( ndValue1 , ndValue2 )",
				"MakeDate( nYear , nMonth , nDay )",
				"MakeTime( nHours , nMinutes , nSeconds )",
				"MemoLine( cText , nLineLength , nLineNumber , nTabSize , lWrap )",
				"MemoTran( cText , cReplaceHardCR , cReplaceSoftCR )",
				"Min( ndValue1 , ndValue2 )",
				"MLCount( cText , nLineLength , nTabSize , lWrap )",
				"Modulus( nDividend , nDivisor )",
				"MinutesBetween( dStartDate , cStartTime , dEndDate , cEndTime )",
				"Month( dDate )",
				"Num2CDOW( nDayNumber )",
				"Num2CMonth( nMonthNumber )",
				"NumTrim( nNumber )",
				"OccursIn( cSearch , cTarget )",
				"Pad( cdnValue , nLength , cFillChar )",
				"Padc( cdnValue , nLength , cFillChar )",
				"Padl( cdnValue , nLength , cFillChar )",
				"Padr( cdnValue , nLength , cFillChar )",
				"Power( nBase , nExponent )",
				"PgCount()",
				"PgNo()",
				"Properize( cText )",
				"Rand( nSeedNumber )",
				"RAt( cSearch , cTarget )",
				"Replicate( cText , nNumberofCharacters )",
				"Right( cText , nNumberofCharacters )",
				"Round( nNumber , nDecimals )",
				"RpEOF()",
				"RpSectionEOF()",
				"RpSQLCol( nColumn )",
				"Sec2Days( nSeconds )",
				"Sine( nNumber )",
				"Space( nNumberofSpaces )",
				"SqRt( nNumber )",
				"SQLTimeStamp2Date( cTimeStamp )",
				"Str( nNumber , nLength , nDecimals )",
				"StrTran( cTarget , cSearch , cReplace , nStartingPos , nCount )",
				"Stuff( cTarget , nStartingPos , nChars2Delete , cText2Insert )",
				"SubStr( cText , nStartingPos , nNumberofCharacters )",
				"Tangent( nNumber )",
				"Time()",
				"Today()",
				"Trim( cText2Trim )",
				"Upper( cText2Convert )",
				"Val( cText )",
				"ValType( uValue )",
				"Year( dDate )",
				"ValueIsNil( xValue )",
				"XForm( xValue, cPicture )"
			});
		}

		public static MethodInfo GetMethodFromAssembly(Assembly oAssembly, string sFunction)
		{
			MethodInfo MDelegate = null;

			Module[] oarAssemblyModules = oAssembly.GetModules();
			foreach (Module oModule in oarAssemblyModules)
			{
				System.Type[] arAssemblyModType = oModule.GetTypes();
				foreach (System.Type pDLLType in arAssemblyModType)
				{
					MDelegate = pDLLType.GetMethod(sFunction, BindingFlags.Static | BindingFlags.Public | BindingFlags.IgnoreCase);
					if (MDelegate != null)
					{
						break;
					}
				}
			}

			return MDelegate;
		}
	}
}
