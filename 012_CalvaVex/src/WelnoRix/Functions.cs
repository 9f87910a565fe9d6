// 
// Functions.cs
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using Vulcan;
using Vulcan.Internal;
using CalvaVex.ReportPro3;
using CalvaVex.Classmate;
using static VulcanRTFuncs.Functions;
using static PririZa.Functions;
using static CalvaVex_Classmate_Function.Functions;
using static CalvaVex_Classmate_Gui.Functions;

namespace WelnoRix
{
	/// <summary>
	/// The Functions class.
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	[System.Runtime.CompilerServices.CompilerGlobalScope]
	public sealed partial class Functions
	{
		// Fields
		protected internal static __Array aClipboard;
		/// <summary>
		/// Shared static state and helpers for building, laying out and printing reports. The
		/// static fields hold process-wide state: a clipboard of cloned objects, a list of recent
		/// files, the registered designer windows, device resolution and the factors for the
		/// current unit of measure, and callback delegates with their unmanaged return buffers. The
		/// imported WPDF_ functions give access to a native PDF library, and the methods below
		/// convert between units, escape text for RTF and HTML, serialize fonts, load label
		/// layouts, and supply Clipper-convention functions for report expressions. ReportProInit
		/// counts calls and runs the whole setup sequence only on the first one; ReportProUnInit
		/// tears it down when the count returns to zero. The conversion helpers need
		/// InitDesignerEnvironment to have set the pixels-per-inch fields and the unit of measure
		/// first.
		/// </summary>
		protected internal static PropDef[] aPropDef = new PropDef[31];
		/// <summary>
		/// Recently used report file names, newest first, never more than 12; LoadQuickFiles fills
		/// it from the QuickFiles section of RpWin.INI and SaveQuickFileName rewrites that section.
		/// </summary>
		protected internal static __Array aQuickFiles;
		/// <summary>
		/// Designer windows added by RegisterReport; SetUnitOfMeasure repaints each of them after
		/// the unit changes, and UnRegisterReport removes entries.
		/// </summary>
		protected internal static __Array aReports;
		/// <summary>
		/// rpGroup objects that GroupMembers reads by 1-based position; rpRTGlobalsInit and
		/// rpRTGlobalsUnInit both reset it to null.
		/// </summary>
		protected internal static __Array aRptGroups;
		/// <summary>
		/// Sized for exactly the 74 entries InitRtfSymbolTable writes, so adding a keyword there
		/// also needs a larger array, or SetRtfSymbol indexes past the end.
		/// </summary>
		protected internal static RTFSym[] aRTFSym = new RTFSym[74];
		protected internal static uint hLL;
		protected internal static unsafe void* hrpExport;
		/// <summary>
		/// When null, InExport, InPreview and InPrint all return true; otherwise each compares this
		/// object's Mode with its own value.
		/// </summary>
		protected internal static rpPrinter icPrinter;
		/// <summary>
		/// Returned as-is by RpEOF; lRptSectionEOF below is likewise only read here, by
		/// RpSectionEOF.
		/// </summary>
		protected internal static bool lRptEOF;
		protected internal static bool lRptSectionEOF;
		/// <summary>
		/// Packed from the FontColorRed, FontColorGreen and FontColorBlue keys of RpWin.INI in
		/// InitDesignerEnvironment.
		/// </summary>
		protected internal static uint nDefaultFontColor;
		/// <summary>
		/// Set from CalcHPixelsPerInch in InitDesignerEnvironment; DeviceX2TWIPS divides by it, so
		/// calling that before initialization, while it is still 0, raises a DivideByZeroException.
		/// </summary>
		protected internal static int nDevicePixelsPerInchX;
		protected internal static int nDevicePixelsPerInchY;
		/// <summary>
		/// Pixels per inch divided by UnitOfMeasureFactor and rounded, recomputed by
		/// SetUnitOfMeasure; at 96 pixels per inch it is 96 for inches and 96/2.54 = 37.8, rounded
		/// to 38, for centimetres.
		/// </summary>
		protected internal static int nDevicePixelsPerUnitX;
		protected internal static int nDevicePixelsPerUnitY;
		/// <summary>
		/// Counts ReportProInit calls not yet matched by ReportProUnInit; setup runs when it goes
		/// from 0 to 1 and teardown when it comes back to 0.
		/// </summary>
		protected internal static int nInitCount = 0;
		/// <summary>
		/// Read by PgCount; nRptPageNo is read the same way by PgNo.
		/// </summary>
		protected internal static int nRptPageCount;
		protected internal static int nRptPageNo;
		/// <summary>
		/// Twips per user unit, 1440 divided by the unit factor and rounded: 1440 for inches and
		/// 1440/2.54 = 566.9, rounded to 567, for centimetres.
		/// </summary>
		protected internal static __VOFloat nTwipPixelsPerUnit;
		/// <summary>
		/// 1 selects centimetres; any other value is treated as inches by every helper that reads
		/// it.
		/// </summary>
		protected internal static int nUnitOfMeasure;
		protected internal static cFont oDefaultFont;
		/// <summary>
		/// Holding the callback delegates in static fields keeps them reachable for the garbage
		/// collector from rpRTGlobalsInit until rpRTGlobalsUnInit clears them.
		/// </summary>
		protected internal static delLLoCallBackError ptrLLBCallBackError;
		protected internal static delLLBGetColumnValue ptrLLBCallBackGetValue;
		protected internal static delLLBCallBackGoBottom ptrLLBCallBackGoBottom;
		protected internal static delLLBCallBackGoTop ptrLLBCallBackGoTop;
		protected internal static delLLBCallBackSkipper ptrLLBCallBackSkipper;
		protected internal static delLLBCallBackXAxisLabel ptrLLBCallBackXAxisLabel;
		protected internal static delLLBCallBackYAxisFormat ptrLLBCallBackYAxisFmt;
		protected internal static delrpExportMFEnumerator ptrrpExportMFEnumerator;
		protected internal static unsafe void* ptrLLbDLL;
		protected internal static unsafe void* ptrLLoDLL;
		protected internal static unsafe delbDateTime2Value* ptrLLbDateTime2Value;
		protected internal static unsafe delbMove* ptrLLbMove;
		protected internal static unsafe delbStabilize* ptrLLbStabilize;
		protected internal static unsafe deloAccess* ptrLLoAccess;
		protected internal static unsafe deloAssign* ptrLLoAssign;
		protected internal static unsafe deloCopy* ptrLLoCopy;
		protected internal static unsafe deloDel* ptrLLoDel;
		protected internal static unsafe deloNew* ptrLLoNew;
		protected internal static unsafe deloWalk* ptrLLoWalk;
		/// <summary>
		/// Unmanaged string returned by the axis label and format callbacks; each call frees the
		/// previous buffer and allocates a new one, so a returned pointer stays valid only until
		/// the next such call.
		/// </summary>
		protected internal static unsafe void* LL_LabelString;
		/// <summary>
		/// One unmanaged QuadReal8 allocated in rpRTGlobalsInit; LLBGetColumnValue overwrites it
		/// and returns the same address on every call.
		/// </summary>
		protected internal static unsafe QuadReal8* LL_QuadValue;
		/// <summary>
		/// Filled with a localized string in rpRTGlobalsInit; LoadLabelList uses it as the name of
		/// the optional entry without label dimensions.
		/// </summary>
		protected internal static string STANDARD_REPORT = "";
		protected internal static string USERDEFINED_REPORT = "";
		/// <summary>
		/// Read from Environment/UseWPdf in RpWin.INI, where only the value 1 (also the default)
		/// gives true.
		/// </summary>
		protected internal static bool UseWPdf;
		/// <summary>
		/// When true, WriteLog also writes the messages that are flagged as detail.
		/// </summary>
		protected internal static bool DetailedLog;
		/// <summary>
		/// Set by EnsureStaticInit only after both of its init calls have returned, so an exception
		/// in either leaves it false and the next call tries again.
		/// </summary>
		internal static bool StaticInitDone;

		// Methods
		private Functions() 
		{
		}

		/// <summary>
		/// The WPDF_Hyperlink method.
		/// </summary>
		[DllImport("wpdfcontrol.dll", ExactSpelling=true, CharSet=CharSet.Auto, SetLastError=true), System.Security.SuppressUnmanagedCodeSecurity]
		public static extern void WPDF_Hyperlink(int nPDF, int nX, int nY, int nWidth, int nHeight, [ActualType(typeof(__Psz))] IntPtr pszText);
		/// <summary>
		/// The WPDF_ExecCommand method.
		/// </summary>
		[DllImport("wpdfcontrol.dll", ExactSpelling=true, CharSet=CharSet.Auto, SetLastError=true), System.Security.SuppressUnmanagedCodeSecurity]
		public unsafe static extern int WPDF_ExecCommand(int nPDF, int nID, int nValue, void* pBuffer, int nBufferLen);
		/// <summary>
		/// The WPDF_DrawMetafile method.
		/// </summary>
		[DllImport("wpdfcontrol.dll", ExactSpelling=true, CharSet=CharSet.Auto, SetLastError=true), System.Security.SuppressUnmanagedCodeSecurity]
		public unsafe static extern void WPDF_DrawMetafile(int nPDF, void* pMeta, int nX, int nY, int nWidht, int nHeight);
		/// <summary>
		/// The WPDF_DrawDIB method.
		/// </summary>
		[DllImport("wpdfcontrol.dll", ExactSpelling=true, CharSet=CharSet.Auto, SetLastError=true), System.Security.SuppressUnmanagedCodeSecurity]
		public unsafe static extern int WPDF_DrawDIB(int nPDF, uint dwMeta, int nX, int nY, int nWidht, int nHeight, void* pBitmapinfo, void* pBitmap);
		/// <summary>
		/// The WPDF_DC method.
		/// </summary>
		[DllImport("wpdfcontrol.dll", ExactSpelling=true, CharSet=CharSet.Auto, SetLastError=true), System.Security.SuppressUnmanagedCodeSecurity]
		public unsafe static extern void* WPDF_DC(int nPDF);
		/// <summary>
		/// The WPDF_SetPointer method.
		/// </summary>
		[DllImport("wpdfcontrol.dll", ExactSpelling=true, CharSet=CharSet.Auto, SetLastError=true), System.Security.SuppressUnmanagedCodeSecurity]
		public unsafe static extern void WPDF_SetPointer(int nPDF, void* pPointer);
		/// <summary>
		/// The WPDF_Initialize method.
		/// </summary>
		[DllImport("wpdfcontrol.dll", ExactSpelling=true, CharSet=CharSet.Auto, SetLastError=true), System.Security.SuppressUnmanagedCodeSecurity]
		public static extern int WPDF_Initialize();
		/// <summary>
		/// The WPDF_SetLicenseKey method.
		/// </summary>
		[DllImport("wpdfcontrol.dll", ExactSpelling=true, CharSet=CharSet.Auto, SetLastError=true), System.Security.SuppressUnmanagedCodeSecurity]
		public static extern void WPDF_SetLicenseKey(uint dwNumber, [ActualType(typeof(__Psz))] IntPtr pszName, [ActualType(typeof(__Psz))] IntPtr pszCode);
		/// <summary>
		/// The WPDF_BeginDoc method.
		/// </summary>
		[DllImport("wpdfcontrol.dll", ExactSpelling=true, CharSet=CharSet.Auto, SetLastError=true), System.Security.SuppressUnmanagedCodeSecurity]
		public static extern int WPDF_BeginDoc(int nPDF, [ActualType(typeof(__Psz))] IntPtr pszFile, int nStream);
		/// <summary>
		/// The WPDF_Bookmark method.
		/// </summary>
		[DllImport("wpdfcontrol.dll", ExactSpelling=true, CharSet=CharSet.Auto, SetLastError=true), System.Security.SuppressUnmanagedCodeSecurity]
		public static extern void WPDF_Bookmark(int nPDF, int nX, int nY, [ActualType(typeof(__Psz))] IntPtr pszText);
		/// <summary>
		/// The WPDF_DrawBitmapClone method.
		/// </summary>
		[DllImport("wpdfcontrol.dll", ExactSpelling=true, CharSet=CharSet.Auto, SetLastError=true), System.Security.SuppressUnmanagedCodeSecurity]
		public static extern void WPDF_DrawBitmapClone(int nPDF, uint dwMeta, int nX, int nY, int nWidht, int nHeight, int nBitmap);
		/// <summary>
		/// The WPDF_DrawBitmapFile method.
		/// </summary>
		[DllImport("wpdfcontrol.dll", ExactSpelling=true, CharSet=CharSet.Auto, SetLastError=true), System.Security.SuppressUnmanagedCodeSecurity]
		public static extern int WPDF_DrawBitmapFile(int nPDF, uint dwMeta, int nX, int nY, int nWidht, int nHeight, [ActualType(typeof(__Psz))] IntPtr pszFile);
		/// <summary>
		/// The WPDF_DrawBMP method.
		/// </summary>
		[DllImport("wpdfcontrol.dll", ExactSpelling=true, CharSet=CharSet.Auto, SetLastError=true), System.Security.SuppressUnmanagedCodeSecurity]
		public unsafe static extern int WPDF_DrawBMP(int nPDF, int nX, int nY, int nWidht, int nHeight, void* pBitmap);
		/// <summary>
		/// The WPDF_DrawJPEG method.
		/// </summary>
		[DllImport("wpdfcontrol.dll", ExactSpelling=true, CharSet=CharSet.Auto, SetLastError=true), System.Security.SuppressUnmanagedCodeSecurity]
		public unsafe static extern int WPDF_DrawJPEG(int nPDF, int nX, int nY, int nWidht, int nHeight, int nJPG_Width, int nJPG_Height, void* pBuffer, int nBufferlen);
		/// <summary>
		/// The WPDF_DrawWatermark method.
		/// </summary>
		[DllImport("wpdfcontrol.dll", ExactSpelling=true, CharSet=CharSet.Auto, SetLastError=true), System.Security.SuppressUnmanagedCodeSecurity]
		public static extern void WPDF_DrawWatermark(int nPDF, [ActualType(typeof(__Psz))] IntPtr pszName, int nRotation);
		/// <summary>
		/// The WPDF_EndDoc method.
		/// </summary>
		[DllImport("wpdfcontrol.dll", ExactSpelling=true, CharSet=CharSet.Auto, SetLastError=true), System.Security.SuppressUnmanagedCodeSecurity]
		public static extern void WPDF_EndDoc(int nPDF);
		/// <summary>
		/// The WPDF_SetTextDefaultAttr method.
		/// </summary>
		[DllImport("wpdfcontrol.dll", ExactSpelling=true, CharSet=CharSet.Auto, SetLastError=true), System.Security.SuppressUnmanagedCodeSecurity]
		public static extern void WPDF_SetTextDefaultAttr(int nPDF, [ActualType(typeof(__Psz))] IntPtr pszFont, int nSize);
		/// <summary>
		/// The WPDF_EndPage method.
		/// </summary>
		[DllImport("wpdfcontrol.dll", ExactSpelling=true, CharSet=CharSet.Auto, SetLastError=true), System.Security.SuppressUnmanagedCodeSecurity]
		public static extern void WPDF_EndPage(int nPDF);
		/// <summary>
		/// The WPDF_EndWatermark method.
		/// </summary>
		[DllImport("wpdfcontrol.dll", ExactSpelling=true, CharSet=CharSet.Auto, SetLastError=true), System.Security.SuppressUnmanagedCodeSecurity]
		public static extern void WPDF_EndWatermark(int nPDF);
		/// <summary>
		/// The WPDF_Finalize method.
		/// </summary>
		[DllImport("wpdfcontrol.dll", ExactSpelling=true, CharSet=CharSet.Auto, SetLastError=true), System.Security.SuppressUnmanagedCodeSecurity]
		public static extern void WPDF_Finalize(int nPDF);
		/// <summary>
		/// The WPDF_FinalizeAll method.
		/// </summary>
		[DllImport("wpdfcontrol.dll", ExactSpelling=true, CharSet=CharSet.Auto, SetLastError=true), System.Security.SuppressUnmanagedCodeSecurity]
		public static extern void WPDF_FinalizeAll();
		/// <summary>
		/// The WPDF_GetPointer method.
		/// </summary>
		[DllImport("wpdfcontrol.dll", ExactSpelling=true, CharSet=CharSet.Auto, SetLastError=true), System.Security.SuppressUnmanagedCodeSecurity]
		public unsafe static extern void* WPDF_GetPointer(int nPDF);
		/// <summary>
		/// The WPDF_InitializeEx method.
		/// </summary>
		[DllImport("wpdfcontrol.dll", ExactSpelling=true, CharSet=CharSet.Auto, SetLastError=true), System.Security.SuppressUnmanagedCodeSecurity]
		public unsafe static extern int WPDF_InitializeEx(WPDFInfoRecord* sWPDFInfoRecord);
		/// <summary>
		/// The WPDF_Outline method.
		/// </summary>
		[DllImport("wpdfcontrol.dll", ExactSpelling=true, CharSet=CharSet.Auto, SetLastError=true), System.Security.SuppressUnmanagedCodeSecurity]
		public static extern void WPDF_Outline(int nPDF, int nLevel, int nX, int nY, [ActualType(typeof(__Psz))] IntPtr pszName, [ActualType(typeof(__Psz))] IntPtr pszCaption);
		/// <summary>
		/// The WPDF_Rectangle method.
		/// </summary>
		[DllImport("wpdfcontrol.dll", ExactSpelling=true, CharSet=CharSet.Auto, SetLastError=true), System.Security.SuppressUnmanagedCodeSecurity]
		public static extern void WPDF_Rectangle(int nPDF, int nX, int nY, int nWidth, int nHeight);
		/// <summary>
		/// The WPDF_SetBrushAttr method.
		/// </summary>
		[DllImport("wpdfcontrol.dll", ExactSpelling=true, CharSet=CharSet.Auto, SetLastError=true), System.Security.SuppressUnmanagedCodeSecurity]
		public static extern void WPDF_SetBrushAttr(int nPDF, int nStyle, uint dwColor);
		/// <summary>
		/// The WPDF_SetIProp method.
		/// </summary>
		[DllImport("wpdfcontrol.dll", ExactSpelling=true, CharSet=CharSet.Auto, SetLastError=true), System.Security.SuppressUnmanagedCodeSecurity]
		public static extern bool WPDF_SetIProp(int nPDF, int nID, int nValue);
		/// <summary>
		/// The WPDF_SetPenAttr method.
		/// </summary>
		[DllImport("wpdfcontrol.dll", ExactSpelling=true, CharSet=CharSet.Auto, SetLastError=true), System.Security.SuppressUnmanagedCodeSecurity]
		public static extern void WPDF_SetPenAttr(int nPDF, int nStyle, int nWidth, uint dwColor);
		/// <summary>
		/// The WPDF_SetResult method.
		/// </summary>
		[DllImport("wpdfcontrol.dll", ExactSpelling=true, CharSet=CharSet.Auto, SetLastError=true), System.Security.SuppressUnmanagedCodeSecurity]
		public unsafe static extern void WPDF_SetResult(int nPDF, int nBufferType, void* pBuffer, int nBufferSize);
		/// <summary>
		/// The WPDF_SetSProp method.
		/// </summary>
		[DllImport("wpdfcontrol.dll", ExactSpelling=true, CharSet=CharSet.Auto, SetLastError=true), System.Security.SuppressUnmanagedCodeSecurity]
		public static extern bool WPDF_SetSProp(int nPDF, int nID, [ActualType(typeof(__Psz))] IntPtr pszValue);
		/// <summary>
		/// The WPDF_SetTextAttr method.
		/// </summary>
		[DllImport("wpdfcontrol.dll", ExactSpelling=true, CharSet=CharSet.Auto, SetLastError=true), System.Security.SuppressUnmanagedCodeSecurity]
		public static extern void WPDF_SetTextAttr(int nPDF, [ActualType(typeof(__Psz))] IntPtr pszFont, int nSize, int nBold, int nItalic, int nUnderline);
		/// <summary>
		/// The WPDF_SetTextAttrEx method.
		/// </summary>
		[DllImport("wpdfcontrol.dll", ExactSpelling=true, CharSet=CharSet.Auto, SetLastError=true), System.Security.SuppressUnmanagedCodeSecurity]
		public static extern void WPDF_SetTextAttrEx(int nPDF, [ActualType(typeof(__Psz))] IntPtr pszFont, int nSize, int nCharSet, int nBold, int nItalic, int nUnderline, uint dwColor);
		/// <summary>
		/// The WPDF_StartPage method.
		/// </summary>
		[DllImport("wpdfcontrol.dll", ExactSpelling=true, CharSet=CharSet.Auto, SetLastError=true), System.Security.SuppressUnmanagedCodeSecurity]
		public static extern void WPDF_StartPage(int nPDF);
		/// <summary>
		/// The WPDF_StartPageEx method.
		/// </summary>
		[DllImport("wpdfcontrol.dll", ExactSpelling=true, CharSet=CharSet.Auto, SetLastError=true), System.Security.SuppressUnmanagedCodeSecurity]
		public static extern void WPDF_StartPageEx(int nPDF, int nWidth, int nHeight, int nRotation);
		/// <summary>
		/// The WPDF_StartWatermark method.
		/// </summary>
		[DllImport("wpdfcontrol.dll", ExactSpelling=true, CharSet=CharSet.Auto, SetLastError=true), System.Security.SuppressUnmanagedCodeSecurity]
		public static extern void WPDF_StartWatermark(int nPDF, [ActualType(typeof(__Psz))] IntPtr pszName);
		/// <summary>
		/// The WPDF_StartWatermarkEx method.
		/// </summary>
		[DllImport("wpdfcontrol.dll", ExactSpelling=true, CharSet=CharSet.Auto, SetLastError=true), System.Security.SuppressUnmanagedCodeSecurity]
		public static extern void WPDF_StartWatermarkEx(int nPDF, [ActualType(typeof(__Psz))] IntPtr pszName, int nWidth, int nHeight);
		/// <summary>
		/// The WPDF_TextOut method.
		/// </summary>
		[DllImport("wpdfcontrol.dll", ExactSpelling=true, CharSet=CharSet.Auto, SetLastError=true), System.Security.SuppressUnmanagedCodeSecurity]
		public static extern void WPDF_TextOut(int nPDF, int nX, int nY, [ActualType(typeof(__Psz))] IntPtr pszText);
		/// <summary>
		/// The WPDF_TextRect method.
		/// </summary>
		[DllImport("wpdfcontrol.dll", ExactSpelling=true, CharSet=CharSet.Auto, SetLastError=true), System.Security.SuppressUnmanagedCodeSecurity]
		public static extern void WPDF_TextRect(int nPDF, int nX, int nY, int nWidth, int nHeight, [ActualType(typeof(__Psz))] IntPtr pszText, int nAlignment);

		/// <summary>
		/// Maps a point size to a code from "1" to "7" by upper thresholds: sizes below 9,
		/// including 0 and negatives, give "1"; 10 gives "2", 12 gives "3", 14 gives "4", 18 gives
		/// "5", 24 gives "6", and 25 or more gives "7".
		/// </summary>
		internal static string PointSizeToCode(int nPoint)
		{
			if (nPoint < 9) 
			{
				return "1";
			}
			if (nPoint < 11) 
			{
				return "2";
			}
			if (nPoint < 13) 
			{
				return "3";
			}
			if (nPoint < 15) 
			{
				return "4";
			}
			if (nPoint < 19) 
			{
				return "5";
			}
			if (nPoint < 25) 
			{
				return "6";
			}
			return "7";
		}

		/// <summary>
		/// The TenthsMM2User method.
		/// </summary>
		/// <param name="liValue">The liValue parameter.</param>
		/// <returns>A __VOFloat value.</returns>
		public static __VOFloat TenthsMM2User(int liValue)
		{
			// A centimetre is 100 tenths of a millimetre and an inch is 254, so 254 becomes 2.54
			// in centimetre mode and 1.0 otherwise.
			if (nUnitOfMeasure == 1) 
			{
				return ((__VOFloat)liValue / new __VOFloat(100.0, 0, 1));
			}
			return ((__VOFloat)liValue / new __VOFloat(254.0, 0, 1));
		}

		/// <summary>
		/// The BandsPrintInit method.
		/// </summary>
		/// <param name="aBands">The aBands parameter.</param>
		/// <param name="oPrinter">The oPrinter parameter.</param>
		public static void BandsPrintInit(__Array aBands, cPrinter oPrinter)
		{
			// Walks the 1-based VO array and turns each index into a 0-based element access; an
			// element that is not an rpBand makes the cast throw an InvalidCastException.
			uint liLen=ALen(aBands);
			for (uint liIndex=1u; liIndex <= liLen; liIndex++)
			{
				rpBand oBand=(rpBand)__Usual.ToObject(aBands.__GetElement((int)liIndex-1));
				oBand.PrintInit(oPrinter);
			}
		}

		internal static bool IsLeftOf(rpRectangle oObj1, rpRectangle oObj2)
		{
			// Strict comparison, so two objects with the same absolute left edge are not left of
			// each other in either order.
			return (oObj1.AbsLeft < oObj2.AbsLeft);
		}

		/// <summary>
		/// Stops at the first object that refuses the action and returns false.
		/// </summary>
		internal static bool CanPerformAllEditActions(__Array aObjects, uint nAction, rpSection oSection)
		{
			uint liLen=ALen(aObjects);
			for (uint liIndex=1u; liIndex <= liLen; liIndex++)
			{
				rpRectangle oObj=(rpRectangle)__Usual.ToObject(aObjects.__GetElement((int)liIndex-1));
				if (!oObj.CanPerformEditAction((int)nAction))
				{
					return false;
				}
			}
			// An empty selection gives false, so callers never enable an edit action when nothing
			// is selected.
			return (liLen != 0u);
		}

		/// <summary>
		/// Codes 1 to 7 and 9 to 14 map to localized names; 8, a missing argument and any other
		/// value fall through to the fixed error text.
		/// </summary>
		[ClipperCallingConvention(new string[] { "nType" })]
		public static string TypeDescription(params __Usual[] o)
		{
			__Usual nType = __Usual._NIL;
			int nParamCount = (o != null) ? o.Length : 0;
			if (nParamCount > 0) nType = o[0];
			if (nType == 5)
			{
				return rpLangString(4805);
			}
			if (nType == 1)
			{
				return rpLangString(4800);
			}
			if (nType == 2)
			{
				return rpLangString(4802);
			}
			if (nType == 6)
			{
				return rpLangString(4806);
			}
			if (nType == 3)
			{
				return rpLangString(4803);
			}
			if (nType == 4)
			{
				return rpLangString(4804);
			}
			if (nType == 7)
			{
				return rpLangString(4801);
			}
			if (nType == 9)
			{
				return rpLangString(4544);
			}
			if (nType == 10)
			{
				return rpLangString(4552);
			}
			if (nType == 11)
			{
				return rpLangString(4548);
			}
			if (nType == 12)
			{
				return rpLangString(4558);
			}
			if (nType == 13)
			{
				return rpLangString(4557);
			}
			if (nType == 14)
			{
				return rpLangString(5066);
			}
			return ("Internal Error!  Please report to AlnoVio");
		}

		/// <summary>
		/// The Num2CMonth method.
		/// </summary>
		/// <param name="o">The o parameter.</param>
		/// <returns>A __Usual value.</returns>
		[ClipperCallingConvention(new string[] { "nVal" })]
		public static __Usual Num2CMonth(params __Usual[] o)
		{
			__Usual nVal = __Usual._NIL;
			int nParamCount = (o != null) ? o.Length : 0;
			if (nParamCount > 0) nVal = o[0];
			// The argument is cast to uint before NToCMonth turns it into a month name.
			return (__Usual)NToCMonth((uint)nVal);
		}

		/// <summary>
		/// Escapes a string for embedding in RTF text by walking its single-byte form. Bytes above
		/// 127 become \' followed by two hex digits, and backslash and both braces get a backslash
		/// prefix, so "a{b}" comes out as "a\{b\}"; an empty input returns "" at once.
		/// </summary>
		internal static unsafe string EscapeRtf(string cString)
		{
			List<IntPtr> aPszList = new List<IntPtr>();
			try
			{
				uint liLen=(uint)cString.Length;
				if (liLen == 0)
				{
					return "";
				}
				string lcResult="";
				string lcChar="";
				byte ucChar=0;
				// String2Psz registers the buffer in aPszList, and the finally block hands that
				// list to String2PszRelease, so the buffer is released even when the loop throws.
				byte* pString=(byte*)new __Psz(Vulcan.Internal.CompilerServices.String2Psz(cString, aPszList));
				for (uint liIndex=1u; liIndex <= liLen; liIndex++)
				{
					ucChar=pString[(int)(liIndex-1u)];
					lcChar=Chr((uint)ucChar);
					if (ucChar > 127)
					{
						// Right keeps only the last two characters of AsHexString, giving exactly
						// two hex digits for any byte from 128 to 255.
						lcResult=lcResult+"\\'"+Right(AsHexString((__Usual)ucChar), 2u);
					}
					else if (lcChar == "\\")
					{
						lcResult=lcResult+"\\\\";
					}
					else if (lcChar == "{")
					{
						lcResult=lcResult+"\\{";
					}
					else if (lcChar == "}")
					{
						lcResult=lcResult+"\\}";
					}
					else
					{
						lcResult=lcResult+lcChar;
					}
				}
				return lcResult;
			}
			finally
			{
				Vulcan.Internal.CompilerServices.String2PszRelease(aPszList);
			}
		}

		/// <summary>
		/// The TenthsMM2Twips method.
		/// </summary>
		/// <param name="liValue">The liValue parameter.</param>
		/// <returns>A System.Int32 value.</returns>
		public static int TenthsMM2Twips(int liValue)
		{
			// 1440 twips per inch divided by 254 tenths of a millimetre per inch, with integer
			// truncation: 254 gives 1440 and 10 gives 14400/254 = 56.69, truncated to 56. Inputs
			// above about 1.49 million push the product past the int range.
			return ((liValue * 1440) / 254);
		}

		/// <summary>
		/// Converts UTF-16 text to a single-byte string in two calls: the first, with no buffer and
		/// length 0, asks WideCharToMultiByte for the byte count, and the second fills a buffer of
		/// that size. Code page 0 is the Windows ANSI code page. A count below 1, from empty input
		/// or a failed conversion, returns "".
		/// </summary>
		internal static unsafe string WideToAnsi(void* pString, uint lnLen)
		{
			int lnBytes=VeltaTro.Functions.WideCharToMultiByte(0u, 0u, (ushort*)pString, (int)lnLen, new __Psz((string)null), 0, new __Psz((string)null), null);
			if (lnBytes<1)
			{
				return "";
			}
			void* cBuffer=MemAlloc((uint)lnBytes);
			VeltaTro.Functions.WideCharToMultiByte(0u, 0u, (ushort*)pString, (int)lnLen, (__Psz)cBuffer, lnBytes, new __Psz((string)null), null);
			// The bytes are copied into a managed string before MemFree, so the temporary buffer
			// never outlives the call.
			string lcString=Mem2String(cBuffer, (uint)lnBytes);
			MemFree(cBuffer);
			return lcString;
		}

		/// <summary>
		/// Consumes the next token from cString through the ref parameter, so repeated calls walk a
		/// delimited string left to right, and returns Val of that token as a float.
		/// </summary>
		internal static __Usual TokenNumber(ref string cString)
		{
			string lcToken="";
			lcToken=TokenNext(ref cString);
			return (__Usual)(__VOFloat)Val(lcToken);
		}

		/// <summary>
		/// 0, 1 and 2 give "left", "center" and "right"; any other value also gives "left".
		/// </summary>
		internal static string AlignmentName(int nAlignment)
		{
			if (nAlignment==0)
			{
				return "left";
			}
			if (nAlignment==1)
			{
				return "center";
			}
			if (nAlignment==2)
			{
				return "right";
			}
			return ("left");
		}

		/// <summary>
		/// Escapes text for HTML byte by byte: a line feed becomes &lt;br&gt;, the characters &gt;
		/// &lt; &amp; and double quote become entities, and bytes above 127 become decimal
		/// character references such as &amp;#233;. A backslash followed by &gt;, &lt; or a double
		/// quote emits that character raw and skips it, so "a\&lt;b" yields "a&lt;b" while "a&lt;b"
		/// yields "a&amp;lt;b".
		/// </summary>
		internal static unsafe string EscapeHtml(string cString)
		{
			List<IntPtr> aPszList = new List<IntPtr>();
			try
			{
				uint liLen=(uint)cString.Length;
				string lcResult="";
				byte ucChar=0;
				byte* pString=(byte*)new __Psz(Vulcan.Internal.CompilerServices.String2Psz(cString, aPszList));
				for (uint liIndex=1u; liIndex <= liLen; liIndex++)
				{
					ucChar=pString[(int)(liIndex-1u)];
					if (ucChar == 10)
					{
						lcResult=lcResult+"<br>";
					}
					else if (ucChar == 62)
					{
						lcResult=lcResult+"&gt;";
					}
					else if (ucChar == 60)
					{
						lcResult=lcResult+"&lt;";
					}
					else if (ucChar == 38)
					{
						lcResult=lcResult+"&amp;";
					}
					else if (ucChar == 34)
					{
						lcResult=lcResult+"&quot;";
					}
					else if (ucChar == 92)
					{
						// Looks one byte ahead of the backslash; when it is not one of the three
						// handled characters, only the backslash is emitted and that byte is
						// processed on the next pass.
						ucChar=pString[(int)liIndex];
						if (ucChar == 62)
						{
							lcResult=lcResult+">";
							liIndex++;
						}
						else if (ucChar == 60)
						{
							lcResult=lcResult+"<";
							liIndex++;
						}
						else if (ucChar == 34)
						{
							lcResult=lcResult+"\"";
							liIndex++;
						}
						else
						{
							lcResult=lcResult+"\\";
						}
					}
					else if (ucChar > 127)
					{
						// Str pads the number on the left, and LTrim removes the padding so the
						// reference reads like &#233;.
						lcResult=lcResult+"&#"+LTrim(Str((__Usual)ucChar))+";";
					}
					else
					{
						lcResult=lcResult+Chr((uint)ucChar);
					}
				}
				return lcResult;
			}
			finally
			{
				Vulcan.Internal.CompilerServices.String2PszRelease(aPszList);
			}
		}

		/// <summary>
		/// The User2DeviceY method.
		/// </summary>
		/// <param name="liValue">The liValue parameter.</param>
		/// <returns>A System.Int32 value.</returns>
		public static int User2DeviceY(__VOFloat liValue)
		{
			// User units times pixels per unit, rounded to whole pixels: 1.5 inches at 96 pixels
			// per inch gives 144.
			return (int)Round((__Usual)(liValue * (__VOFloat)nDevicePixelsPerUnitY), 0);
		}

		/// <summary>
		/// Returns the length with trailing spaces dropped, without changing the buffer: "ab  "
		/// with size 4 gives 2, and an all-space or zero-length buffer gives 0.
		/// </summary>
		internal static unsafe uint TrimTrailingSpaces(byte* pBuffer, uint lnBufferSize)
		{
			while (true)
			{
				if (lnBufferSize == 0u)
				{
					break;
				}
				if (((char)pBuffer[(int)(lnBufferSize-1u)] != ' '))
				{
					return lnBufferSize;
				}
				lnBufferSize=lnBufferSize-1u;
			}
			return 0u;
		}

		/// <summary>
		/// The DeviceY2User method.
		/// </summary>
		/// <param name="liValue">The liValue parameter.</param>
		/// <returns>A __VOFloat value.</returns>
		public static __VOFloat DeviceY2User(int liValue)
		{
			// Inverse of User2DeviceY without rounding: 144 pixels at 96 per inch gives 1.5.
			return ((__VOFloat)liValue / (__VOFloat)nDevicePixelsPerUnitY);
		}

		/// <summary>
		/// Calls Destroy on every rpGraphColumn in order; Fetch, InitExpressions and Zap below use
		/// the same 1-based loop, each with one call per column.
		/// </summary>
		internal static void DestroyGraphColumns(__Array aCols)
		{
			uint liLen=ALen(aCols);
			for (uint liIndex=1u; liIndex <= liLen; liIndex++)
			{
				rpGraphColumn oCol=(rpGraphColumn)__Usual.ToObject(aCols.__GetElement((int)liIndex-1));
				oCol.Destroy();
			}
		}

		internal static void FetchGraphColumns(__Array aCols)
		{
			uint liLen=ALen(aCols);
			for (uint liIndex=1u; liIndex <= liLen; liIndex++)
			{
				rpGraphColumn oCol=(rpGraphColumn)__Usual.ToObject(aCols.__GetElement((int)liIndex-1));
				oCol.Fetch();
			}
		}

		/// <summary>
		/// Returns a fresh 13-element array on every call, so callers can overwrite slots.
		/// LoadLabelList fills slots 0 to 12 from the fields TOPMARGIN, LEFTMARGIN, BOTMARGIN,
		/// RGTMARGIN, WIDTH, HEIGHT, HGAP, VGAP, COLS, PAPERWIDTH, PAPERLENG, PAPERSIZE and
		/// LANDSCAPE in that order, which shows what each default belongs to.
		/// </summary>
		internal static __Usual DefaultLabelConfig()
		{
			return (__Usual)new __Array(new __Usual[] { (__Usual)1, (__Usual)1, (__Usual)1, (__Usual)1, (__Usual)new __VOFloat(6.5, 0, 1), (__Usual)1, (__Usual)0, (__Usual)0, (__Usual)1, (__Usual)0, (__Usual)0, (__Usual)1, (__Usual)false });
		}

		/// <summary>
		/// Passes the same section, field list and variable list to every column's InitExpressions.
		/// </summary>
		internal static void InitGraphColumns(__Array aCols, rpBaseSection oSection, __Array aFlds, uint nFlds, __Array aVars, uint nVars)
		{
			uint liLen=ALen(aCols);
			for (uint liIndex=1u; liIndex <= liLen; liIndex++)
			{
				rpGraphColumn oCol=(rpGraphColumn)__Usual.ToObject(aCols.__GetElement((int)liIndex-1));
				oCol.InitExpressions(oSection, aFlds, nFlds, aVars, nVars);
			}
		}

		internal static void ZapGraphColumns(__Array aCols)
		{
			uint liLen=ALen(aCols);
			for (uint liIndex=1u; liIndex <= liLen; liIndex++)
			{
				rpGraphColumn oCol=(rpGraphColumn)__Usual.ToObject(aCols.__GetElement((int)liIndex-1));
				oCol.Zap();
			}
		}

		/// <summary>
		/// The CalcObjectPaintArea method.
		/// </summary>
		/// <param name="oObj">The oObj parameter.</param>
		/// <param name="oDC">The oDC parameter.</param>
		/// <param name="nYOffset">The nYOffset parameter.</param>
		/// <param name="nLeft">The nLeft parameter.</param>
		/// <param name="nTop">The nTop parameter.</param>
		/// <param name="nRight">The nRight parameter.</param>
		/// <param name="nBottom">The nBottom parameter.</param>
		public static void CalcObjectPaintArea(rpRectangle oObj, cHDC oDC, int nYOffset, ref int nLeft, ref int nTop, ref int nRight, ref int nBottom)
		{
			// Moves each edge inward by half its border thickness, so painting starts inside the
			// border's centre line, with integer halving (a thickness of 15 gives 7). Left and top
			// also move by one device pixel in logical units, and only the vertical values add
			// nYOffset. For example, AbsLeft 100, LeftThickness 20 and nLogPixelPerDevPixelX 15
			// give nLeft 100 + 10 + 15 = 125.
			nLeft=((oObj.AbsLeft+((oObj.LeftThickness/2)))+oDC.nLogPixelPerDevPixelX);
			nTop=((((oObj.AbsTop+((oObj.TopThickness/2)))+nYOffset)+oDC.nLogPixelPerDevPixelY));
			nRight=oObj.AbsRight-((oObj.RightThickness/2));
			nBottom=(((oObj.AbsBottom-((oObj.BottomThickness/2)))+nYOffset));
		}

		/// <summary>
		/// The GroupsPrintInit method.
		/// </summary>
		/// <param name="aGroups">The aGroups parameter.</param>
		public static void GroupsPrintInit(__Array aGroups)
		{
			// Calls PrintInit on each rpGroup in array order.
			uint liLen=ALen(aGroups);
			for (uint liIndex=1u; liIndex <= liLen; liIndex++)
			{
				rpGroup oGroup=(rpGroup)__Usual.ToObject(aGroups.__GetElement((int)liIndex-1));
				oGroup.PrintInit();
			}
		}

		/// <summary>
		/// The LoadQuickFiles method.
		/// </summary>
		public static void LoadQuickFiles()
		{
			// Empties the list before reading, so calling it again replaces entries rather than
			// appending them; aQuickFiles must already exist, which rpRTGlobalsInit ensures during
			// ReportProInit.
			ASize(aQuickFiles, 0u);
			cIniFile oIni=new cIniFile(WorkDir()+"RpWin.INI");
			__Array aQfiles=oIni.GetSection("QuickFiles");
			uint liLen=ALen(aQfiles);
			for (uint liIndex=1u; liIndex <= liLen; liIndex++)
			{
				// Each row of the INI section is a pair and slot 1 holds the value; empty values
				// are skipped.
				if (!Empty(aQfiles.__GetElement(new int[] { (int)liIndex-1, 1})))
				{
					AAdd(aQuickFiles, aQfiles.__GetElement(new int[] { (int)liIndex-1, 1}));
				}
			}
			// Trims the list to the same 12 entries that SaveQuickFileName keeps.
			if (ALen(aQuickFiles) > 12u)
			{
				ASize(aQuickFiles, 12u);
			}
		}

		/// <summary>
		/// Converts to device units and back with integer truncation at both steps, snapping to the
		/// device grid: 100 twips at 96 pixels per inch gives 9600/1440 = 6 pixels, then 6*1440/96
		/// = 90 twips. A zero nDevice raises a DivideByZeroException.
		/// </summary>
		internal static int RoundTripTwips(int nTwips, int nDevice)
		{
			nTwips=((nTwips*nDevice))/1440;
			nTwips=((nTwips*1440))/nDevice;
			return nTwips;
		}

		private static unsafe bool IsFileError(void* hFile)
		{
			// Casts the handle to 32 bits and treats the all-ones value as failure;
			// CreateReportFile and FileIsWritable both use this test.
			return (uint)hFile == 0xFFFFFFFFu;
		}

		/// <summary>
		/// Probes writability by creating the file; on success the handle is closed and the name is
		/// passed to cmDeleteFile before the method returns true.
		/// </summary>
		internal static unsafe bool FileIsWritable(string cFileName)
		{
			void* hFile=FCreate2(cFileName, 0u);
			if (IsFileError(hFile))
			{
				return false;
			}
			FClose(hFile);
			cmDeleteFile(cFileName);
			return true;
		}

		/// <summary>
		/// The ApplicationExecWhileBusy method.
		/// </summary>
		public static void ApplicationExecWhileBusy()
		{
			// Hands control to the application object's ExecWhileEvents so pending events are
			// processed during long work.
			cApp pApp=GetAppObject();
			pApp.ExecWhileEvents();
		}

		/// <summary>
		/// The DataSourceBMPRow method.
		/// </summary>
		/// <param name="oObject">The oObject parameter.</param>
		/// <returns>A System.Int32 value.</returns>
		public static int DataSourceBMPRow(rpBaseDataSourceItem oObject)
		{
			// Tests class names in a fixed order and returns the first match, so an object that is
			// an instance of several listed classes gets the earliest one's number; an unlisted
			// type gets 1, the same as RPSQLTABLE.
			if (IsInstanceOf((object)oObject, "RPSQLTABLE"))
			{
				return 1;
			}
			if (IsInstanceOf((object)oObject, "RPSQLQUERY"))
			{
				return 2;
			}
			if (IsInstanceOf((object)oObject, "RPRDDTABLE"))
			{
				return 3;
			}
			if (IsInstanceOf((object)oObject, "RPDATASOURCE"))
			{
				return 4;
			}
			if (IsInstanceOf((object)oObject, "RPSECTION"))
			{
				return 5;
			}
			return 1;
		}

		/// <summary>
		/// The GWSetFont method.
		/// </summary>
		/// <param name="oWindow">The oWindow parameter.</param>
		/// <param name="oGraphFont">The oGraphFont parameter.</param>
		/// <returns>A System.Boolean value.</returns>
		public static bool GWSetFont(cWindow oWindow, rpGraphFont oGraphFont)
		{
			// Opens a font dialog preset with the graph font's name, styles and colour. On
			// confirmation the chosen name, styles and colour are copied back into oGraphFont and
			// the method returns true; on cancel oGraphFont is left untouched and it returns
			// false. Only these five properties cross over, not size.
			cFont oFont=new cFont(__Usual._NIL, __Usual._NIL, (__Usual)oGraphFont.Name);
			oFont.Bold=oGraphFont.Bold;
			oFont.Italic=oGraphFont.Italic;
			oFont.Underline=oGraphFont.Underline;
			cFontDialog oDlg=new cFontDialog(__Usual.op_Implicit((object)oWindow));
			oDlg.Font=oFont;
			oDlg.Color=oGraphFont.Color;
			oDlg.Flags=805372226u;
			if (oDlg.Show(1))
			{
				oFont=oDlg.Font;
				oGraphFont.Name=oFont.FaceName;
				oGraphFont.Bold=oFont.Bold;
				oGraphFont.Italic=oFont.Italic;
				oGraphFont.Underline=oFont.Underline;
				oGraphFont.Color=oDlg.Color;
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// The ValidReportFile method.
		/// </summary>
		/// <param name="cFileName">The cFileName parameter.</param>
		/// <param name="lShowErrorMsg">The lShowErrorMsg parameter.</param>
		/// <returns>A System.Boolean value.</returns>
		public static bool ValidReportFile(string cFileName, bool lShowErrorMsg)
		{
			// A file counts as a report only if it exists and passes a format check. .RPTX files
			// must parse as XML whose root element is named Report; any other extension is checked
			// with rpFileIO.IsValidFormat. A missing file, a failed check or malformed XML gives
			// false, and with lShowErrorMsg set the localized error message is shown once.
			bool lReturn=false;
			if (File(cFileName))
			{
				// Upper makes the extension test case-insensitive, so "a.rptx" also takes the XML
				// path.
				if (Upper(Right(cFileName, 5u)) == ".RPTX")
				{
					System.Xml.XmlReaderSettings oSettings=new System.Xml.XmlReaderSettings();
					// DTDs are skipped and no XmlResolver is set, so parsing loads no external
					// resources; an XmlException is caught and leaves the result false, while
					// other exceptions, such as I/O errors, still propagate.
					oSettings.DtdProcessing=System.Xml.DtdProcessing.Ignore;
					oSettings.XmlResolver=null;
					try
					{
						using (System.Xml.XmlReader oReader=System.Xml.XmlReader.Create(cFileName, oSettings))
						{
							XDocument oDoc=XDocument.Load(oReader);
							if (oDoc.Root != null)
							{
								lReturn=oDoc.Root.Name.LocalName == "Report";
							}
						}
					}
					catch (System.Xml.XmlException)
					{
						// no XML at all: no report either
					}
				}
				else
				{
					rpFileIO oFile=new rpFileIO();
					if (oFile.FileOpen(cFileName, 0u))
					{
						lReturn=oFile.IsValidFormat;
						oFile.FileClose();
					}
				}
			}
			if (!lReturn && lShowErrorMsg)
			{
				ErrorMsg(__Usual._NIL, rpLangString(4056), rpLangString(4057));
			}
			return lReturn;
		}

		/// <summary>
		/// The FindDD method.
		/// </summary>
		/// <param name="cDataDict">The cDataDict parameter.</param>
		/// <param name="cDefaultDataPath">The cDefaultDataPath parameter.</param>
		/// <param name="cRptPath">The cRptPath parameter.</param>
		/// <returns>A System.String value.</returns>
		public static string FindDD(string cDataDict, string cDefaultDataPath, string cRptPath)
		{
			// Returns "" for an empty name; otherwise it joins the name returned by cmParseName to
			// cDefaultDataPath, then to cRptPath, and uses the first joined path that exists. If
			// neither exists, the original argument comes back unchanged. The paths are joined by
			// plain concatenation, so each needs its trailing separator; with "D:\data\" and a
			// parsed name "x.dd" the candidate is "D:\data\x.dd".
			string cFileName="";
			if (Empty((__Usual)cDataDict))
			{
				return "";
			}
			cFileName=cmParseName(cDataDict);
			if (!Empty((__Usual)cDefaultDataPath) && File(cDefaultDataPath+cFileName))
			{
				cDataDict=cDefaultDataPath+cFileName;
			}
			else
			{
				if (!Empty((__Usual)cRptPath) && File(cRptPath+cFileName))
				{
					cDataDict=cRptPath+cFileName;
				}
			}
			return cDataDict;
		}

		/// <summary>
		/// The CreateUniqueGroupName method.
		/// </summary>
		/// <param name="cName">The cName parameter.</param>
		/// <param name="aGroup">The aGroup parameter.</param>
		/// <returns>A System.String value.</returns>
		public static string CreateUniqueGroupName(string cName, __Array aGroup)
		{
			// Trims the name and tries it as is, then with suffixes 1, 2, 3 and so on until no
			// element of aGroup matches: if "Group" and "Group1" are taken, "Group2" is returned.
			// NewNameMatcher reads the candidate from the shared oState, so cNewName has to be
			// updated before each AScan; the matching rule itself is in that codeblock.
			RenameState oState=new RenameState();
			oState.cNewName="";
			uint nSuffix=1u;
			cName=AllTrim(cName);
			oState.cNewName=cName;
			while (true)
			{
				if (AScan((__Usual)aGroup, (__Usual)(Codeblock)new Codeblocks.NewNameMatcher(oState)) == 0u)
				{
					break;
				}
				// Str with width 5 and no decimals pads the suffix, and AllTrim removes the
				// padding, giving "Group12" rather than "Group   12".
				oState.cNewName=cName+AllTrim(Str((__Usual)nSuffix, (__Usual)5, (__Usual)0));
				nSuffix++;
			}
			return oState.cNewName;
		}

		/// <summary>
		/// The TranslateAlign method.
		/// </summary>
		/// <param name="nType">The nType parameter.</param>
		/// <returns>A System.String value.</returns>
		public static string TranslateAlign(uint nType)
		{
			// Handles codes 0, 1, 2 and 4; 3 and any other value return the fixed error text.
			if (nType==0u)
			{
				return rpLangString(4603);
			}
			else
			{
				if (nType==1u)
				{
					return rpLangString(4581);
				}
				else
				{
					if (nType==2u)
					{
						return rpLangString(4612);
					}
					else
					{
						if (nType==4u)
						{
							return rpLangString(4599);
						}
					}
				}
			}
			return ("Internal Error::Please report to AlnoVio");
		}

		/// <summary>
		/// Returns true when any of font, bold, italic, underline, size or text colour differs,
		/// that is the negation of "all six equal"; two identical property sets give false.
		/// </summary>
		internal static unsafe bool SameCharProps(DFTCharProp* pChrProp1, DFTCharProp* pChrProp2)
		{
			return !((*pChrProp1).nFont==(*pChrProp2).nFont
			 && (*pChrProp1).lBold==(*pChrProp2).lBold
			 && (*pChrProp1).lItalic==(*pChrProp2).lItalic
			 && (*pChrProp1).lUnderline==(*pChrProp2).lUnderline
			 && (*pChrProp1).nSize==(*pChrProp2).nSize
			 && (*pChrProp1).nTextColor==(*pChrProp2).nTextColor);
		}

		/// <summary>
		/// The TWIPS2User method.
		/// </summary>
		/// <param name="nValue">The nValue parameter.</param>
		/// <returns>A __VOFloat value.</returns>
		public static __VOFloat TWIPS2User(int nValue)
		{
			// Twips divided by twips per unit: 2880 twips give 2.0 in inch mode and 2880/567 ≈
			// 5.08 in centimetre mode.
			return ((__VOFloat)nValue / nTwipPixelsPerUnit);
		}

		/// <summary>
		/// Runs dz and then fills the RTF symbol table on the first call only; there is no locking,
		/// so the flag guards against repeats only when calls do not overlap.
		/// </summary>
		internal static void EnsureStaticInit()
		{
			if (!StaticInitDone)
			{
				dz();
				InitRtfSymbolTable();
				StaticInitDone = true;
			}
		}

		/// <summary>
		/// The Cosine method.
		/// </summary>
		/// <param name="o">The o parameter.</param>
		/// <returns>A __Usual value.</returns>
		[ClipperCallingConvention(new string[] { "nVal" })]
		public static __Usual Cosine(params __Usual[] o)
		{
			__Usual nVal = __Usual._NIL;
			int nParamCount = (o != null) ? o.Length : 0;
			if (nParamCount > 0) nVal = o[0];
			// The argument is cast to double and passed to Cos; Sine, Tangent and Cotangent below
			// follow the same pattern.
			return (__Usual)Cos((double)nVal);
		}

		/// <summary>
		/// The Inches2User method.
		/// </summary>
		/// <param name="liValue">The liValue parameter.</param>
		/// <returns>A __VOFloat value.</returns>
		public static __VOFloat Inches2User(__VOFloat liValue)
		{
			// Multiplies by the unit factor, so 2 inches give 5.08 in centimetre mode and stay 2
			// otherwise.
			return (liValue * UnitOfMeasureFactor());
		}

		/// <summary>
		/// The rpRTGlobalsInit method.
		/// </summary>
		public static unsafe void rpRTGlobalsInit()
		{
			// Resets the arrays, clears object references, loads the two localized label-list
			// names, creates one delegate per callback and allocates the two unmanaged buffers.
			// rpRTGlobalsUnInit clears and frees exactly these, so the two must run in pairs.
			aClipboard=new __Array(new __Usual[0]);
			aQuickFiles=new __Array(new __Usual[0]);
			aReports=new __Array(new __Usual[0]);
			aRptGroups=null;
			icPrinter=null;
			oDefaultFont=null;
			USERDEFINED_REPORT=rpLangString(4008);
			STANDARD_REPORT=rpLangString(4007);
			ptrLLBCallBackSkipper=new delLLBCallBackSkipper(LLBCallBackSkipper);
			ptrLLBCallBackGoTop=new delLLBCallBackGoTop(LLBCallBackGoTop);
			ptrLLBCallBackGoBottom=new delLLBCallBackGoBottom(LLBCallBackGoBottom);
			ptrLLBCallBackError=new delLLoCallBackError(LLoCallBackError);
			ptrLLBCallBackGetValue=new delLLBGetColumnValue(LLBGetColumnValue);
			ptrLLBCallBackXAxisLabel=new delLLBCallBackXAxisLabel(LLBCallBackXAxisLabel);
			ptrLLBCallBackYAxisFmt=new delLLBCallBackYAxisFormat(LLBCallBackYAxisFormat);
			ptrrpExportMFEnumerator=new delrpExportMFEnumerator(rpExportMFEnumerator);
			// Starting with an allocated string means LL_LabelString owns a buffer from init until
			// rpRTGlobalsUnInit frees it, and the first label callback has something to free.
			LL_LabelString=(void*)StringAlloc("Test");
			LL_QuadValue=(QuadReal8*)MemAlloc((uint)sizeof(QuadReal8));
		}

		/// <summary>
		/// The TWIPS2DeviceX method.
		/// </summary>
		/// <param name="nValue">The nValue parameter.</param>
		/// <returns>A System.Int32 value.</returns>
		public static int TWIPS2DeviceX(int nValue)
		{
			// 1440 twips make one inch, so 1440 twips at 96 pixels per inch give 96 pixels;
			// fractions are truncated, not rounded.
			return ((nValue * nDevicePixelsPerInchX))/1440;
		}

		/// <summary>
		/// Writes all five parts of one table entry; the keyword is stored as a symbol through
		/// AsSymbol, and nIndex must be below 74 or the array access throws.
		/// </summary>
		private static void SetRtfSymbol(int nIndex, string cKeyword, int nDefault, bool lPassDflt, uint nAction, uint nIDX)
		{
			aRTFSym[nIndex].sKeyword=AsSymbol(cKeyword);
			aRTFSym[nIndex].nDefault=nDefault;
			aRTFSym[nIndex].lPassDflt=(__WinBool)lPassDflt;
			aRTFSym[nIndex].nAction=nAction;
			aRTFSym[nIndex].nIDX=nIDX;
		}

		/// <summary>
		/// Fills aRTFSym in order through a running index, giving 74 entries that exactly fill the
		/// array. Entries differ in nAction (1 to 4) and nIDX; qc, ql, qr and qj share nIDX 11 and
		/// differ only in nDefault 1, 0, 2 and 4 with lPassDflt true. The font family keywords
		/// share nIDX 7 with defaults rising in steps of 16.
		/// </summary>
		internal static void InitRtfSymbolTable()
		{
			int i=0;
			SetRtfSymbol(i++, "b", 1, false, 3u, 1u);
			SetRtfSymbol(i++, "ul", 1, false, 3u, 23u);
			SetRtfSymbol(i++, "i", 1, false, 3u, 10u);
			SetRtfSymbol(i++, "fs", 24, false, 3u, 9u);
			SetRtfSymbol(i++, "cf", 1, false, 3u, 31u);
			SetRtfSymbol(i++, "tab", 0, false, 1u, 9u);
			SetRtfSymbol(i++, "\\0x0a", 0, false, 1u, 0u);
			SetRtfSymbol(i++, "\\0x0d", 0, false, 1u, 10u);
			SetRtfSymbol(i++, "rquote", 0, false, 1u, (uint)Asc("'"));
			SetRtfSymbol(i++, "{", 0, false, 1u, (uint)Asc("{"));
			SetRtfSymbol(i++, "}", 0, false, 1u, (uint)Asc("}"));
			SetRtfSymbol(i++, "\\", 0, false, 1u, (uint)Asc("\\"));
			SetRtfSymbol(i++, "pard", 0, false, 3u, 18u);
			SetRtfSymbol(i++, "par", 0, false, 1u, 10u);
			SetRtfSymbol(i++, "li", 0, false, 3u, 13u);
			SetRtfSymbol(i++, "ri", 0, false, 3u, 20u);
			SetRtfSymbol(i++, "fi", 0, false, 3u, 4u);
			SetRtfSymbol(i++, "qc", 1, true, 3u, 11u);
			SetRtfSymbol(i++, "ql", 0, true, 3u, 11u);
			SetRtfSymbol(i++, "qr", 2, true, 3u, 11u);
			SetRtfSymbol(i++, "qj", 4, true, 3u, 11u);
			SetRtfSymbol(i++, "tx", 0, false, 3u, 30u);
			SetRtfSymbol(i++, "f", 0, false, 3u, 5u);
			SetRtfSymbol(i++, "froman", 16, true, 3u, 7u);
			SetRtfSymbol(i++, "fswiss", 32, true, 3u, 7u);
			SetRtfSymbol(i++, "fmodern", 48, true, 3u, 7u);
			SetRtfSymbol(i++, "fscript", 64, true, 3u, 7u);
			SetRtfSymbol(i++, "fdecor", 80, true, 3u, 7u);
			SetRtfSymbol(i++, "fnil", 96, true, 3u, 7u);
			SetRtfSymbol(i++, "fcharset", 0, false, 3u, 6u);
			SetRtfSymbol(i++, "fprq", 0, false, 3u, 8u);
			SetRtfSymbol(i++, "red", 0, true, 4u, 2u);
			SetRtfSymbol(i++, "green", 0, true, 4u, 3u);
			SetRtfSymbol(i++, "blue", 0, true, 4u, 4u);
			SetRtfSymbol(i++, "deftab", 0, false, 4u, 6u);
			SetRtfSymbol(i++, "deff", 0, false, 4u, 5u);
			SetRtfSymbol(i++, "colortbl", 0, false, 2u, 5u);
			SetRtfSymbol(i++, "fonttbl", 0, false, 2u, 4u);
			SetRtfSymbol(i++, "bin", 0, false, 4u, 1u);
			SetRtfSymbol(i++, "'", 0, false, 4u, 7u);
			SetRtfSymbol(i++, "*", 0, false, 4u, 8u);
			SetRtfSymbol(i++, "author", 0, false, 2u, 3u);
			SetRtfSymbol(i++, "buptim", 0, false, 2u, 3u);
			SetRtfSymbol(i++, "comment", 0, false, 2u, 3u);
			SetRtfSymbol(i++, "creatim", 0, false, 2u, 3u);
			SetRtfSymbol(i++, "doccomm", 0, false, 2u, 3u);
			SetRtfSymbol(i++, "footer", 0, false, 2u, 3u);
			SetRtfSymbol(i++, "footerf", 0, false, 2u, 3u);
			SetRtfSymbol(i++, "footerl", 0, false, 2u, 3u);
			SetRtfSymbol(i++, "footerr", 0, false, 2u, 3u);
			SetRtfSymbol(i++, "footnote", 0, false, 2u, 3u);
			SetRtfSymbol(i++, "ftncn", 0, false, 2u, 3u);
			SetRtfSymbol(i++, "ftnsep", 0, false, 2u, 3u);
			SetRtfSymbol(i++, "ftnsepc", 0, false, 2u, 3u);
			SetRtfSymbol(i++, "header", 0, false, 2u, 3u);
			SetRtfSymbol(i++, "headerf", 0, false, 2u, 3u);
			SetRtfSymbol(i++, "headerl", 0, false, 2u, 3u);
			SetRtfSymbol(i++, "headerr", 0, false, 2u, 3u);
			SetRtfSymbol(i++, "info", 0, false, 2u, 3u);
			SetRtfSymbol(i++, "keywords", 0, false, 2u, 3u);
			SetRtfSymbol(i++, "operator", 0, false, 2u, 3u);
			SetRtfSymbol(i++, "pict", 0, false, 2u, 3u);
			SetRtfSymbol(i++, "printim", 0, false, 2u, 3u);
			SetRtfSymbol(i++, "private1", 0, false, 2u, 3u);
			SetRtfSymbol(i++, "revtim", 0, false, 2u, 3u);
			SetRtfSymbol(i++, "rxe", 0, false, 2u, 3u);
			SetRtfSymbol(i++, "stylesheet", 0, false, 2u, 3u);
			SetRtfSymbol(i++, "subject", 0, false, 2u, 3u);
			SetRtfSymbol(i++, "tc", 0, false, 2u, 3u);
			SetRtfSymbol(i++, "title", 0, false, 2u, 3u);
			SetRtfSymbol(i++, "txe", 0, false, 2u, 3u);
			SetRtfSymbol(i++, "xe", 0, false, 2u, 3u);
			SetRtfSymbol(i++, "plain", 0, false, 3u, 19u);
			SetRtfSymbol(i++, "line", 0, false, 1u, 10u);
		}

		/// <summary>
		/// The SetClipBoard method.
		/// </summary>
		/// <param name="aObjs">The aObjs parameter.</param>
		/// <param name="nAction">The nAction parameter.</param>
		/// <returns>A System.Boolean value.</returns>
		public static bool SetClipBoard(__Array aObjs, uint nAction)
		{
			// Replaces the clipboard contents. Objects already held are destroyed first because
			// the clipboard owns its clones, then each selected object that allows nAction is
			// cloned and added, skipping clones that come back null. It returns true in every
			// case; objects that refuse the action are simply left out.
			uint lnLen=0;
			rpRectangle oObj=null;
			if ((object)aClipboard == null)
			{
				aClipboard=new __Array(new __Usual[0]);
			}
			//Clear contents of the clipboard array.
			lnLen=ALen(aClipboard);
			for (uint lnIndex=1u; lnIndex <= lnLen; lnIndex++)
			{
				oObj=(rpRectangle)__Usual.ToObject(aClipboard.__GetElement((int)lnIndex-1));
				oObj.Destroy();
			}
			ASize(aClipboard, 0u);
			//Then add the contents of the selected objects to the clipboard
			lnLen=ALen(aObjs);
			for (uint lnIndex=1u; lnIndex <= lnLen; lnIndex++)
			{
				oObj=(rpRectangle)__Usual.ToObject(aObjs.__GetElement((int)lnIndex-1));
				if (oObj.CanPerformEditAction((int)nAction))
				{
					oObj=(rpRectangle)oObj.Clone();
					if ((object)oObj != null)
					{
						AAdd(aClipboard, __Usual.op_Implicit((object)oObj));
					}
				}
			}
			return true;
		}

		/// <summary>
		/// The User2TWIPS method.
		/// </summary>
		/// <param name="liValue">The liValue parameter.</param>
		/// <returns>A System.Int32 value.</returns>
		public static int User2TWIPS(__VOFloat liValue)
		{
			// User units times twips per unit, rounded: 1.5 inches give 2160 twips.
			return (int)Round((__Usual)(liValue * nTwipPixelsPerUnit), 0);
		}

		/// <summary>
		/// The CopyGraphFont method.
		/// </summary>
		/// <param name="oToFont">The oToFont parameter.</param>
		/// <param name="oFromFont">The oFromFont parameter.</param>
		public static void CopyGraphFont(rpGraphFont oToFont, rpGraphFont oFromFont)
		{
			// Copies name, bold, italic, underline and colour field by field, so the two font
			// objects stay separate.
			oToFont.Name=oFromFont.Name;
			oToFont.Bold=oFromFont.Bold;
			oToFont.Italic=oFromFont.Italic;
			oToFont.Underline=oFromFont.Underline;
			oToFont.Color=oFromFont.Color;
		}

		/// <summary>
		/// The DeviceX2User method.
		/// </summary>
		/// <param name="liValue">The liValue parameter.</param>
		/// <returns>A __VOFloat value.</returns>
		public static __VOFloat DeviceX2User(int liValue)
		{
			// Pixels divided by pixels per unit without rounding: 38 pixels in centimetre mode
			// give 1.0.
			return ((__VOFloat)liValue / (__VOFloat)nDevicePixelsPerUnitX);
		}

		/// <summary>
		/// The LoadLabelList method.
		/// </summary>
		/// <param name="aNames">The aNames parameter.</param>
		/// <param name="aConfig">The aConfig parameter.</param>
		/// <param name="lAddNoLabel">The lAddNoLabel parameter.</param>
		/// <param name="lAddNoLabelTypes">The lAddNoLabelTypes parameter.</param>
		/// <param name="lAddUserDefined">The lAddUserDefined parameter.</param>
		public static void LoadLabelList(__Array aNames, __Array aConfig, bool lAddNoLabel, bool lAddNoLabelTypes, bool lAddUserDefined)
		{
			// Appends to two parallel arrays so that position i in aNames and aConfig describe the
			// same label. The optional standard entry comes first, then one entry per record of
			// Labels300.Sys in the work directory unless lAddNoLabelTypes is set, and finally the
			// optional user-defined entry with default settings.
			uint liSaveSelect=0;
			uint liCurrArea=0;
			uint liLen=0;
			if (lAddNoLabel)
			{
				AAdd(aNames, (__Usual)STANDARD_REPORT);
				AAdd(aConfig, DefaultLabelConfig());
				liLen=ALen(aConfig);
				// The standard entry zeroes slots 4 to 8 (width, height, horizontal gap, vertical
				// gap and columns) and keeps the default margins and paper slots.
				aConfig.__SetElement((__Usual)0, new int[]{(int)liLen-1, 8});
				aConfig.__SetElement((__Usual)0, new int[]{(int)liLen-1, 4});
				aConfig.__SetElement((__Usual)0, new int[]{(int)liLen-1, 5});
				aConfig.__SetElement((__Usual)0, new int[]{(int)liLen-1, 6});
				aConfig.__SetElement((__Usual)0, new int[]{(int)liLen-1, 7});
			}
			if (!lAddNoLabelTypes)
			{
				liSaveSelect=VODBGetSelect();
				// A returned area of 0 is treated as "table not opened", and the record loop is
				// skipped.
				liCurrArea=OpenRDDTable(true, "DBFCDX", WorkDir()+"Labels300.Sys", "", true, true, true);
				if (liCurrArea != 0u)
				{
					// Each operation on the table is wrapped in a push and pop of the work area,
					// so the caller's selected area stays current between steps, and liSaveSelect
					// is restored at the end as well.
					__pushWorkarea((__Usual)liCurrArea);
					VODBGoTop();
					__popWorkarea();
					while (true)
					{
						__pushWorkarea((__Usual)liCurrArea);
						bool lEof=EOF();
						__popWorkarea();
						if (lEof)
						{
							break;
						}
						AAdd(aNames, (__Usual)AllTrim((string)GetAliasedField(liCurrArea, new __Symbol("NAME"))));
						AAdd(aConfig, DefaultLabelConfig());
						liLen=ALen(aConfig);
						aConfig.__SetElement(GetAliasedField(liCurrArea, new __Symbol("TOPMARGIN")), new int[]{(int)liLen-1, 0});
						aConfig.__SetElement(GetAliasedField(liCurrArea, new __Symbol("LEFTMARGIN")), new int[]{(int)liLen-1, 1});
						aConfig.__SetElement(GetAliasedField(liCurrArea, new __Symbol("BOTMARGIN")), new int[]{(int)liLen-1, 2});
						aConfig.__SetElement(GetAliasedField(liCurrArea, new __Symbol("RGTMARGIN")), new int[]{(int)liLen-1, 3});
						aConfig.__SetElement(GetAliasedField(liCurrArea, new __Symbol("WIDTH")), new int[]{(int)liLen-1, 4});
						aConfig.__SetElement(GetAliasedField(liCurrArea, new __Symbol("HEIGHT")), new int[]{(int)liLen-1, 5});
						aConfig.__SetElement(GetAliasedField(liCurrArea, new __Symbol("HGAP")), new int[]{(int)liLen-1, 6});
						aConfig.__SetElement(GetAliasedField(liCurrArea, new __Symbol("VGAP")), new int[]{(int)liLen-1, 7});
						aConfig.__SetElement(GetAliasedField(liCurrArea, new __Symbol("COLS")), new int[]{(int)liLen-1, 8});
						aConfig.__SetElement(GetAliasedField(liCurrArea, new __Symbol("PAPERWIDTH")), new int[]{(int)liLen-1, 9});
						aConfig.__SetElement(GetAliasedField(liCurrArea, new __Symbol("PAPERLENG")), new int[]{(int)liLen-1, 10});
						aConfig.__SetElement(GetAliasedField(liCurrArea, new __Symbol("PAPERSIZE")), new int[]{(int)liLen-1, 11});
						aConfig.__SetElement(GetAliasedField(liCurrArea, new __Symbol("LANDSCAPE")), new int[]{(int)liLen-1, 12});
						__pushWorkarea((__Usual)liCurrArea);
						VODBSkip(1);
						__popWorkarea();
					}
					__pushWorkarea((__Usual)liCurrArea);
					VODBCloseArea();
					__popWorkarea();
				}
				VODBSetSelect((int)liSaveSelect);
			}
			if (lAddUserDefined)
			{
				AAdd(aNames, (__Usual)USERDEFINED_REPORT);
				AAdd(aConfig, DefaultLabelConfig());
			}
		}

		/// <summary>
		/// Reads a field by name from area nArea. The area is pushed twice and popped once after
		/// FieldPosSym and once after VODBFieldGet, so both calls run in nArea and the caller's
		/// area is current again on return.
		/// </summary>
		internal static __Usual GetAliasedField(uint nArea, __Symbol syField)
		{
			__pushWorkarea((__Usual)nArea);
			__pushWorkarea((__Usual)nArea);
			uint nPos=FieldPosSym(syField);
			__popWorkarea();
			__Usual uReturn=__Usual._NIL;
			VODBFieldGet(nPos, ref uReturn);
			__popWorkarea();
			return uReturn;
		}

		/// <summary>
		/// Walks the section tree depth first and appends, for every descendant, a pair of the
		/// section and its 1-based position in aMainSection (0 when absent); a parent's pair always
		/// comes before its children's. ChildSectionMatchBlock reads the section from the shared
		/// oState, which is why oState.oChildSection is set before each AScan.
		/// </summary>
		internal static void CollectSectionMoves(__Array aMove, rpSection oSection, __Array aMainSection)
		{
			ChildSectionState oState=new ChildSectionState();
			__Array aChildSections=oSection.aSections;
			uint liLen=ALen(aChildSections);
			for (uint liIndex=1u; liIndex <= liLen; liIndex++)
			{
				oState.oChildSection=(rpSection)__Usual.ToObject(aChildSections.__GetElement((int)liIndex-1));
				uint nPos=AScan((__Usual)aMainSection, (__Usual)(Codeblock)new Codeblocks.ChildSectionMatchBlock(oState));
				AAdd(aMove, (__Usual)new __Array(new __Usual[] { __Usual.op_Implicit((object)oState.oChildSection), (__Usual)nPos }));
				CollectSectionMoves(aMove, oState.oChildSection, aMainSection);
			}
		}

		/// <summary>
		/// The RegisterReport method.
		/// </summary>
		/// <param name="oDesigner">The oDesigner parameter.</param>
		public static void RegisterReport(cWindow oDesigner)
		{
			// Creates the array on first use and appends without checking, so the same window can
			// be registered twice.
			if ((object)aReports == null)
			{
				aReports=new __Array(new __Usual[0]);
			}
			AAdd(aReports, __Usual.op_Implicit((object)oDesigner));
		}

		/// <summary>
		/// The DataSourceObjectTitle method.
		/// </summary>
		/// <param name="oObject">The oObject parameter.</param>
		/// <returns>A System.String value.</returns>
		public static string DataSourceObjectTitle(rpBaseDataSourceItem oObject)
		{
			// Falls back to "???" when AbstractName is empty, so a title is never blank.
			string cReturn="";
			cReturn=oObject.AbstractName;
			if (Empty((__Usual)cReturn))
			{
				cReturn="???";
			}
			return cReturn;
		}

		/// <summary>
		/// The GetClipBoard method.
		/// </summary>
		/// <returns>A __Array value.</returns>
		public static __Array GetClipBoard()
		{
			// Returns the live array rather than a copy; changing it changes what the next paste
			// sees, and SetClipBoard will destroy its elements.
			return aClipboard;
		}

		/// <summary>
		/// The DeviceX2TWIPS method.
		/// </summary>
		/// <param name="nValue">The nValue parameter.</param>
		/// <returns>A System.Int32 value.</returns>
		public static int DeviceX2TWIPS(int nValue)
		{
			// 96 pixels at 96 pixels per inch give 1440 twips; a pixels-per-inch value of 0 raises
			// a DivideByZeroException.
			return ((nValue * 1440))/nDevicePixelsPerInchX;
		}

		/// <summary>
		/// The DeviceY2TWIPS method.
		/// </summary>
		/// <param name="nValue">The nValue parameter.</param>
		/// <returns>A System.Int32 value.</returns>
		public static int DeviceY2TWIPS(int nValue)
		{
			return ((nValue * 1440))/nDevicePixelsPerInchY;
		}

		/// <summary>
		/// The Inches2TWIPS method.
		/// </summary>
		/// <param name="liValue">The liValue parameter.</param>
		/// <returns>A System.Int32 value.</returns>
		public static int Inches2TWIPS(__VOFloat liValue)
		{
			// Inches times 1440, rounded: 0.5 inch gives 720 twips.
			return (int)Round((__Usual)(liValue * new __VOFloat(1440.0, 0, 0)), 0);
		}

		/// <summary>
		/// The MapObjPixelX2DevicePixel method.
		/// </summary>
		/// <param name="nX">The nX parameter.</param>
		/// <returns>A System.Int32 value.</returns>
		public static int MapObjPixelX2DevicePixel(int nX)
		{
			// Round-trips twips through device pixels to snap them to the device grid: 100 twips
			// at 96 pixels per inch become 6 pixels and then 90 twips.
			return DeviceX2TWIPS(TWIPS2DeviceX(nX));
		}

		/// <summary>
		/// The MapObjPixelY2DevicePixel method.
		/// </summary>
		/// <param name="nY">The nY parameter.</param>
		/// <returns>A System.Int32 value.</returns>
		public static int MapObjPixelY2DevicePixel(int nY)
		{
			// Same snapping as the X version, using the vertical resolution.
			return DeviceY2TWIPS(TWIPS2DeviceY(nY));
		}

		/// <summary>
		/// The TWIPS2DeviceY method.
		/// </summary>
		/// <param name="nValue">The nValue parameter.</param>
		/// <returns>A System.Int32 value.</returns>
		public static int TWIPS2DeviceY(int nValue)
		{
			return ((nValue * nDevicePixelsPerInchY))/1440;
		}

		/// <summary>
		/// The UnitOfMeasureCaption method.
		/// </summary>
		/// <returns>A System.String value.</returns>
		public static string UnitOfMeasureCaption()
		{
			// Picks the centimetre caption for unit 1 and the other caption for any other value,
			// matching UnitOfMeasureFactor.
			if (nUnitOfMeasure == 1)
			{
				return rpLangString(4541);
			}
			return rpLangString(4682);
		}

		/// <summary>
		/// The UnitOfMeasureFactor method.
		/// </summary>
		/// <returns>A __VOFloat value.</returns>
		public static __VOFloat UnitOfMeasureFactor()
		{
			// 2.54 in centimetre mode and 1.0 otherwise; Inches2User multiplies by it and
			// SetUnitOfMeasure divides per-inch values by it.
			if (nUnitOfMeasure == 1)
			{
				return new __VOFloat(2.54, 0, 2);
			}
			return new __VOFloat(1.0, 0, 0);
		}

		/// <summary>
		/// The User2DeviceX method.
		/// </summary>
		/// <param name="liValue">The liValue parameter.</param>
		/// <returns>A System.Int32 value.</returns>
		public static int User2DeviceX(__VOFloat liValue)
		{
			return (int)Round((__Usual)(liValue * (__VOFloat)nDevicePixelsPerUnitX), 0);
		}

		/// <summary>
		/// The InitDBFEnvironment method.
		/// </summary>
		public static void InitDBFEnvironment()
		{
			// Applies database settings from the Environment section of RpWin.INI. Collation
			// accepts only CLIPPER; any other value, including a missing key, selects WINDOWS. The
			// epoch defaults to 1950, and UseWPdf and DetailedLog are read here with the same
			// rules as in ReportProInit.
			cIniFile oIni=new cIniFile(WorkDir()+"RpWin.INI");
			SetAnsi(oIni.GetLogic("Environment", "SetAnsi", true));
			SetCentury(oIni.GetLogic("Environment", "SetCentury", false));
			SetDeleted(oIni.GetLogic("Environment", "SetDeleted", true));
			string cCollation=oIni.GetStringUpper("Environment", "SetCollation", "WINDOWS");
			if (cCollation == "CLIPPER")
			{
				SetCollation("CLIPPER");
			}
			else
			{
				SetCollation("WINDOWS");
			}
			SetEpoch((uint)oIni.GetInt("Environment", "SetEpoch", 1950));
			UseWPdf=(oIni.GetInt("Environment", "UseWPdf", 1)==1);
			DetailedLog=(oIni.GetInt("Environment", "DetailedLog", 0)==1);
		}

		/// <summary>
		/// The InitDesignerEnvironment method.
		/// </summary>
		public static void InitDesignerEnvironment()
		{
			// Loads the default font, colour, yield rate, screen resolution and unit of measure.
			// The existing default font object is reused when present. Its Height is the FontSize
			// key times 20, rounded and negated, so "10" gives -200 and "10.5" gives -210;
			// DOFontAttributes divides the absolute value by 20 to show the size again.
			cIniFile oIni=null;
			string cKey="";
			if ((object)oDefaultFont == null)
			{
				oDefaultFont=new cFont(new __Usual[0]);
			}
			oIni=new cIniFile(WorkDir()+"RpWin.INI");
			oDefaultFont.FaceName=oIni.GetString("Default Font", "FontName", rpLangString(4019));
			oDefaultFont.CharSet=(byte)oIni.GetInt("Default Font", "FontCharSet", 0);
			oDefaultFont.Bold=oIni.GetLogic("Default Font", "FontBold", false);
			oDefaultFont.Italic=oIni.GetLogic("Default Font", "FontItalic", false);
			oDefaultFont.Underline=oIni.GetLogic("Default Font", "FontUnderline", false);
			oDefaultFont.Strikethru=oIni.GetLogic("Default Font", "FontStrikeOut", false);
			oDefaultFont.Height=(int)(-Round(Val(oIni.GetString("Default Font", "FontSize", "10"))*(__Usual)new __VOFloat(20.0, 0, 0), 0));
			nDefaultFontColor=(uint)VulcanRTFuncs.Functions.RGB((byte)oIni.GetInt("Default Font", "FontColorRed", 0), (byte)oIni.GetInt("Default Font", "FontColorGreen", 0), (byte)oIni.GetInt("Default Font", "FontColorBlue", 0));
			int liYield=oIni.GetInt("Engine", "Yield", 100);
			// Zero or negative yield values from the INI fall back to 100.
			liYield=((liYield <= 0) ? 100 : liYield);
			SetYieldRate(liYield);
			nDevicePixelsPerInchX=CalcHPixelsPerInch();
			nDevicePixelsPerInchY=CalcVPixelsPerInch();
			cKey=oIni.GetStringUpper("Environment", "UnitofMeasure", "");
			// -1 matches neither unit, so the next SetUnitOfMeasure always takes its "changed"
			// branch and computes the per-unit fields. Without it, the field's default of 0 would
			// equal SetUnitOfMeasure(0) and the per-unit values would stay 0.
			nUnitOfMeasure=-1;
			if (cKey == "CM")
			{
				Functions.SetUnitOfMeasure(1);
			}
			else
			{
				Functions.SetUnitOfMeasure(0);
			}
		}

		/// <summary>
		/// The SaveQuickFileName method.
		/// </summary>
		/// <param name="cFile">The cFile parameter.</param>
		public static void SaveQuickFileName(string cFile)
		{
			// Moves a name to the front of the recent-files list: an existing entry is deleted
			// first, so a file appears at most once, and the name is inserted at position 1. The
			// list is cut to 12, and the QuickFiles section is deleted and rewritten as QF1 to
			// QFn. An empty name skips the insert, but the section is still rewritten.
			FileState oState=new FileState();
			oState.cFile=cFile;
			uint liMaxCache=12u;
			if (!Empty((__Usual)oState.cFile))
			{
				// FileNameMatchCodeblock reads the name from the shared oState, which is filled
				// before AScan runs.
				uint liPos=AScan((__Usual)aQuickFiles, (__Usual)(Codeblock)new Codeblocks.FileNameMatchCodeblock(oState));
				if (liPos != 0u)
				{
					ADel(aQuickFiles, liPos);
					ASize(aQuickFiles, ALen(aQuickFiles)-1u);
				}
				// Grows the array by one and shifts all elements down a slot, so slot 0 is free
				// for the new name.
				ASize(aQuickFiles, ALen(aQuickFiles)+1u);
				AIns(aQuickFiles, 1u);
				aQuickFiles.__SetElement((__Usual)oState.cFile, 0);
			}
			if (ALen(aQuickFiles)>liMaxCache)
			{
				ASize(aQuickFiles, liMaxCache);
			}
			else
			{
				liMaxCache=ALen(aQuickFiles);
			}
			cIniFile oIni=new cIniFile(WorkDir()+"RpWin.INI");
			oIni.DeleteSection("QuickFiles");
			// Writes keys QF1, QF2 and so on, the same section LoadQuickFiles reads back.
			for (uint i=1u; i <= liMaxCache; i++)
			{
				oIni.WriteString("QuickFiles", "QF"+Int2Str((int)i), (string)aQuickFiles.__GetElement((int)i-1));
			}
		}

		/// <summary>
		/// The SetUnitOfMeasure method.
		/// </summary>
		/// <param name="nUnit">The nUnit parameter.</param>
		public static void SetUnitOfMeasure(int nUnit)
		{
			// Does nothing when the unit is unchanged. Otherwise it stores the unit, writes "CM"
			// or "INCHES" to RpWin.INI, recomputes both pixels-per-unit values and twips per unit
			// from the current pixels per inch, and repaints every registered window. In
			// centimetre mode at 96 pixels per inch this gives 38 pixels and 567 twips per unit.
			__VOFloat liOMFactor;
			if ((nUnitOfMeasure != nUnit))
			{
				nUnitOfMeasure=nUnit;
				cIniFile oIni=new cIniFile(WorkDir()+"RpWin.INI");
				oIni.WriteString("Environment", "UnitOfMeasure", ((nUnitOfMeasure == 1) ? "CM" : "INCHES"));
				liOMFactor=UnitOfMeasureFactor();
				nDevicePixelsPerUnitX=(int)Round((__Usual)((__VOFloat)nDevicePixelsPerInchX/liOMFactor), 0);
				nDevicePixelsPerUnitY=(int)Round((__Usual)((__VOFloat)nDevicePixelsPerInchY/liOMFactor), 0);
				nTwipPixelsPerUnit=(__VOFloat)Round((__Usual)(new __VOFloat(1440.0, 0, 0)/liOMFactor), 0);
				uint liLen=ALen(aReports);
				for (uint i=1u; i <= liLen; i++)
				{
					cWindow oWnd=(cWindow)__Usual.ToObject(aReports.__GetElement((int)i-1));
					oWnd.Repaint();
				}
			}
		}

		/// <summary>
		/// The UnRegisterReport method.
		/// </summary>
		/// <param name="oDesigner">The oDesigner parameter.</param>
		public static void UnRegisterReport(cWindow oDesigner)
		{
			// Removes only the first matching entry; ADel shifts the rest up and leaves a trailing
			// NIL, which ASize then cuts off.
			uint liPos=AScan((__Usual)aReports, __Usual.op_Implicit((object)oDesigner));
			if (liPos != 0u)
			{
				ADel(aReports, liPos);
				ASize(aReports, ALen(aReports)-1u);
			}
		}

		/// <summary>
		/// The LLBCallBackGoBottom method.
		/// </summary>
		/// <param name="hGraph">The hGraph parameter.</param>
		/// <returns>A System.Int16 value.</returns>
		public static short LLBCallBackGoBottom(uint hGraph)
		{
			// Turns the native handle into the managed rpGraph: oAccess returns an integer that is
			// read as a GCHandle pointer, with the same selector value used in every callback
			// here. The result is always 0.
			rpGraph oGraph=null;
			IntPtr pNet=(IntPtr)(int)oAccess(hGraph, 66561u, 0u);
			oGraph=(rpGraph)GCHandle.FromIntPtr(pNet).Target;
			oGraph.GoBottom();
			return 0;
		}

		/// <summary>
		/// The LLBCallBackGoTop method.
		/// </summary>
		/// <param name="hGraph">The hGraph parameter.</param>
		/// <returns>A System.Int16 value.</returns>
		public static short LLBCallBackGoTop(uint hGraph)
		{
			// Same lookup as LLBCallBackGoBottom, but moves the graph to its first row; also
			// returns 0.
			rpGraph oGraph=null;
			IntPtr pNet=(IntPtr)(int)oAccess(hGraph, 66561u, 0u);
			oGraph=(rpGraph)GCHandle.FromIntPtr(pNet).Target;
			oGraph.GoTop();
			return 0;
		}

		/// <summary>
		/// The LLBCallBackSkipper method.
		/// </summary>
		/// <param name="hGraph">The hGraph parameter.</param>
		/// <param name="nSkip">The nSkip parameter.</param>
		/// <returns>A System.Int16 value.</returns>
		public static short LLBCallBackSkipper(uint hGraph, short nSkip)
		{
			// Passes the requested skip count to rpGraph.Skip and returns its result narrowed to
			// short.
			rpGraph oGraph=null;
			IntPtr pNet=(IntPtr)(int)oAccess(hGraph, 66561u, 0u);
			oGraph=(rpGraph)GCHandle.FromIntPtr(pNet).Target;
			return (short)oGraph.Skip((int)nSkip);
		}

		/// <summary>
		/// The LLBCallBackXAxisLabel method.
		/// </summary>
		/// <param name="hAxisX">The hAxisX parameter.</param>
		/// <returns>A __Psz value.</returns>
		public static unsafe __Psz LLBCallBackXAxisLabel(uint hAxisX)
		{
			// Frees the previous label buffer, then allocates a copy of the axis label; the
			// returned pointer stays valid until the next label or format callback, or until
			// rpRTGlobalsUnInit.
			rpGraphAxisX oAxis=null;
			IntPtr pNet=(IntPtr)(int)oAccess(hAxisX, 66561u, 0u);
			oAxis=(rpGraphAxisX)GCHandle.FromIntPtr(pNet).Target;
			if ((IntPtr)LL_LabelString != IntPtr.Zero)
			{
				MemFree(LL_LabelString);
			}
			LL_LabelString=(void*)StringAlloc(oAxis.Label);
			return (__Psz)LL_LabelString;
		}

		/// <summary>
		/// The LLBCallBackYAxisFormat method.
		/// </summary>
		/// <param name="hYAxis">The hYAxis parameter.</param>
		/// <param name="nValue">The nValue parameter.</param>
		/// <returns>A __Psz value.</returns>
		public static unsafe __Psz LLBCallBackYAxisFormat(uint hYAxis, double nValue)
		{
			// Formats the value with the axis picture, or with "999999999" when the picture is
			// empty, then trims it and returns it through the same shared label buffer as
			// LLBCallBackXAxisLabel, so one callback's result is freed by the next.
			rpGraphAxisY oAxis=null;
			string cTransform="";
			IntPtr pNet=(IntPtr)(int)oAccess(hYAxis, 66561u, 0u);
			oAxis=(rpGraphAxisY)GCHandle.FromIntPtr(pNet).Target;
			if (oAxis.cPicture == "")
			{
				cTransform=Transform((__VOFloat)nValue, "999999999");
			}
			else
			{
				cTransform=Transform((__VOFloat)nValue, oAxis.cPicture);
			}
			if ((IntPtr)LL_LabelString != IntPtr.Zero)
			{
				MemFree(LL_LabelString);
			}
			LL_LabelString=(void*)StringAlloc(AllTrim(cTransform));
			return (__Psz)LL_LabelString;
		}

		/// <summary>
		/// The LLBGetColumnValue method.
		/// </summary>
		/// <param name="dwColumn">The dwColumn parameter.</param>
		/// <returns>A System.Void value.</returns>
		public static unsafe void* LLBGetColumnValue(uint dwColumn)
		{
			// The column writes its current value into the shared buffer, and that one address is
			// returned every time, so the caller must read it before the next call.
			rpGraphColumn oCol=null;
			IntPtr pNet=(IntPtr)(int)oAccess(dwColumn, 66561u, 0u);
			oCol=(rpGraphColumn)GCHandle.FromIntPtr(pNet).Target;
			oCol.SetQuadValue(LL_QuadValue);
			return (void*)LL_QuadValue;
		}

		/// <summary>
		/// The LLoCallBackError method.
		/// </summary>
		/// <param name="dwLLError">The dwLLError parameter.</param>
		public static void LLoCallBackError(uint dwLLError)
		{
			// Resolves the error handle first to its owner and then to the managed object. Errors
			// from a graph in design mode are dropped silently. For other graphs and for non-graph
			// owners, a different report state code is set before a Vulcan Error is built from the
			// native message text and shown in the error dialog.
			uint pNet=oAccess(dwLLError, 131073u, 0u);
			IntPtr pGraph=(IntPtr)(int)oAccess(pNet, 66561u, 0u);
			object oGraph=GCHandle.FromIntPtr(pGraph).Target;
			if (IsInstanceOf(oGraph, "RPGRAPH"))
			{
				rpGraph oActiveGraph=(rpGraph)oGraph;
				if (oActiveGraph.lInDesign)
				{
					return;
				}
				SetReportProState(4154u);
			}
			else
			{
				SetReportProState(4153u);
			}
			Vulcan.Error oError=ErrorNew();
			oError.Description=Psz2String((__Psz)oAccess(dwLLError, 131078u, 0u));
			ShowErrorDlg(oError, true);
		}

		/// <summary>
		/// The ReportProInit method.
		/// </summary>
		public static void ReportProInit()
		{
			// Reference-counted entry point: settings are read and logged on every call, but the
			// setup sequence runs only when the count reaches 1. The count is capped at 100, so
			// after 150 calls, 100 ReportProUnInit calls bring it back to 0 and trigger teardown.
			cIniFile oFile = new cIniFile(WorkDir() + "RpWin.INI");
			UseWPdf = (oFile.GetInt("Environment", "UseWPdf", 1) == 1);
			DetailedLog = (oFile.GetInt("Environment", "DetailedLog", 0) == 1);
			// Detail false means this line is logged whatever DetailedLog says.
			WriteLog(false, "UseWPdf: " + UseWPdf.ToString() + "   DetailedLog: " + DetailedLog.ToString() + "  InitCount: " + nInitCount.ToString());
			nInitCount++;
			if ((nInitCount == 1))
			{
				// Runs in this order: rpRTGlobalsInit creates the callback delegates before
				// LLRegister runs, and it creates aQuickFiles before LoadQuickFiles fills it;
				// InitDesignerEnvironment sets the resolution before SetUnitOfMeasure derives the
				// per-unit values.
				rpDataSourceDLLInit();
				rpRTGlobalsInit();
				LLRegister();
				InitDBFEnvironment();
				InitDesignerEnvironment();
				LoadQuickFiles();
			}
			else
			{
				if (nInitCount > 100)
				{
					nInitCount = 100;
				}
			}
		}

		/// <summary>
		/// The ReportProUnInit method.
		/// </summary>
		public static void ReportProUnInit()
		{
			// At zero, empties the clipboard, unregisters, closes the data-source layer and frees
			// the global buffers. An extra call that takes the count to -1 is reset to 0 without
			// running teardown again.
			nInitCount-- ;
			if ((nInitCount == 0))
			{
				Functions.SetClipBoard(null, 0u);
				Functions.LLUnregister();
				rpDataSourceDLLUnInit();
				rpRTGlobalsUnInit();
			}
			else
			{
				if (nInitCount < 0)
				{
					nInitCount = 0;
				}
			}
		}

		/// <summary>
		/// The ReportProSetConnection method.
		/// </summary>
		/// <param name="nType">The nType parameter.</param>
		/// <param name="cName">The cName parameter.</param>
		/// <param name="hHandle1">The hHandle1 parameter.</param>
		/// <param name="hHandle2">The hHandle2 parameter.</param>
		/// <returns>A System.Boolean value.</returns>
		public unsafe static bool ReportProSetConnection(uint nType, string cName, void* hHandle1, void* hHandle2)
		{
			// Passes the two raw handles on as IntPtr, unchanged, and returns whatever
			// SetConnection reports.
			return SetConnection(nType, cName, (IntPtr)hHandle1, (IntPtr)hHandle2);
		}

		/// <summary>
		/// The ReportProSetLanguageDLL method.
		/// </summary>
		/// <param name="cDLL">The cDLL parameter.</param>
		public static void ReportProSetLanguageDLL(string cDLL)
		{
			SetRPLangDLL(cDLL);
		}

		/// <summary>
		/// The Color2Rgb method.
		/// </summary>
		/// <param name="oColor">The oColor parameter.</param>
		/// <returns>A System.Int32 value.</returns>
		public static int Color2Rgb(cColor oColor)
		{
			// Packs red into the low byte, then green, then blue: R 255, G 128, B 0 give 0*65536 +
			// 128*256 + 255 = 33023.
			int liRgb=(int)((256u*oColor.Blue+oColor.Green)*256u+oColor.Red);
			return liRgb;
		}

		/// <summary>
		/// The Rgb2Color method.
		/// </summary>
		/// <param name="liRgb">The liRgb parameter.</param>
		/// <returns>A cColor value.</returns>
		public static cColor Rgb2Color(int liRgb)
		{
			// Inverse of Color2Rgb by division: 33023 gives Blue 33023/65536 = 0, Green 33023/256
			// = 128, and Red 33023 - 32768 = 255.
			cColor oColor=new cColor((__Usual)0, (__Usual)0, (__Usual)0);
			oColor.Blue=(uint)(liRgb/256/256);
			int liTemp=(int)(oColor.Blue*256u*256u);
			oColor.Green=(uint)((liRgb-liTemp)/256);
			liTemp=liTemp+(int)(oColor.Green*256u);
			oColor.Red=(uint)(liRgb-liTemp);
			return oColor;
		}

		/// <summary>
		/// The CreateReportFile method.
		/// </summary>
		/// <param name="cFile">The cFile parameter.</param>
		/// <returns>A System.Void value.</returns>
		public unsafe static void* CreateReportFile(string cFile)
		{
			// Tries to create the file and, while that fails, retries up to five more times with a
			// 0.25-second wait between tries. After the last failure it shows a message with the
			// file name and DOS error text, but still returns the failed handle, so callers must
			// test it themselves.
			void* hFile=FCreate2(cFile, 0u);
			uint nRetries=0u;
			// The post-increment checks counts 0 to 4, allowing five retries and six attempts in
			// all.
			while (nRetries++ < 5u && IsFileError(hFile))
			{
				WaitFor(new __VOFloat(0.25, 0, 2));
				hFile=FCreate2(cFile, 0u);
			}
			if (IsFileError(hFile))
			{
				ErrorMsg(__Usual._NIL, rpLangString(4055), rpLangString(4540)+" "+cFile+"\r"+"["+DosErrString(DOSError())+"]");
			}
			return hFile;
		}

		/// <summary>
		/// The CreateRpDrawObject method.
		/// </summary>
		/// <param name="nObjType">The nObjType parameter.</param>
		/// <param name="oOwner">The oOwner parameter.</param>
		/// <param name="oOrigin">The oOrigin parameter.</param>
		/// <param name="oSize">The oSize parameter.</param>
		/// <param name="oDS">The oDS parameter.</param>
		/// <returns>A System.Object value.</returns>
		public static object CreateRpDrawObject(int nObjType, rpBand oOwner, __Usual oOrigin, __Usual oSize, rpDataSource oDS)
		{
			// Builds the drawing object for a type code from 1 to 14. Only codes 9 to 14 also
			// receive the data source, and an unknown code returns null.
			object oObj=null;
			rpRectangle oObject=null;
			__Usual uOwner=__Usual.op_Implicit((object)oOwner);
			__Usual uDS=__Usual.op_Implicit((object)oDS);
			if (nObjType==5)
			{
				oObject=new rpRectangle(uOwner, oOrigin, oSize);
			}
			else if (nObjType==3)
			{
				oObject=new rpLine(uOwner, oOrigin, oSize);
			}
			else if (nObjType==1)
			{
				oObject=new rpEllipse(uOwner, oOrigin, oSize);
			}
			else if (nObjType==2)
			{
				oObject=new rpField(uOwner, oOrigin, oSize);
			}
			else if (nObjType==6)
			{
				oObject=new rpText(uOwner, oOrigin, oSize);
			}
			else if (nObjType==4)
			{
				oObject=new rpPicture(uOwner, oOrigin, oSize);
			}
			else if (nObjType==7)
			{
				oObject=new rpEmbeddedSectionObj(uOwner, oOrigin, oSize);
			}
			else if (nObjType==8)
			{
				oObject=new rpFixedField(uOwner, oOrigin, oSize);
			}
			else if (nObjType==9)
			{
				oObject=new rpColField(uOwner, oOrigin, oSize, uDS);
			}
			else if (nObjType==10)
			{
				oObject=new rpSumField(uOwner, oOrigin, oSize, uDS);
			}
			else if (nObjType==11)
			{
				oObject=new rpRowField(uOwner, oOrigin, oSize, uDS);
			}
			else if (nObjType==12)
			{
				oObject=new rpTotalField(uOwner, oOrigin, oSize, uDS);
			}
			else if (nObjType==13)
			{
				oObject=new rpTagField(uOwner, oOrigin, oSize, uDS);
			}
			else if (nObjType==14)
			{
				oObject=new rpGraph(uOwner, oOrigin, oSize, uDS);
			}
			oObj=oObject;
			return oObj;
		}

		/// <summary>
		/// The DOAddLineStyleAttributes method.
		/// </summary>
		/// <param name="aArray">The aArray parameter.</param>
		/// <param name="nStyle">The nStyle parameter.</param>
		/// <param name="nThickness">The nThickness parameter.</param>
		/// <param name="nColor">The nColor parameter.</param>
		public static void DOAddLineStyleAttributes(__Array aArray, int nStyle, int nThickness, uint nColor)
		{
			// Thickness is integer-divided by 20, so 50 gives 2, 30 gives 1 and 19 gives 0. Values
			// above 1 and exactly 1 use different localized unit words, and 0 uses a separate
			// localized text with no number.
			nThickness /= 20;
			if (nThickness > 1)
			{
				AAdd(aArray, (__Usual)(rpLangString(4697) + " = " + Int2Str(nThickness) + " " + rpLangString(4998)));
			}
			else
			{
				if (nThickness > 0)
				{
					AAdd(aArray, (__Usual)(rpLangString(4697) + " = " + Int2Str(nThickness) + " " + rpLangString(4997)));
				}
				else
				{
					AAdd(aArray, (__Usual)(rpLangString(4697) + " = " + rpLangString(5000)));
				}
			}
			// Always appends three lines in order: thickness, style text from TranslateStyle, and
			// colour from DOColorAttributes.
			AAdd(aArray, (__Usual)(rpLangString(4696) + " = " + TranslateStyle(nStyle)));
			AAdd(aArray, (__Usual)(rpLangString(4695) + " = " + DOColorAttributes(nColor)));
		}

		/// <summary>
		/// The DOColorAttributes method.
		/// </summary>
		/// <param name="nColor">The nColor parameter.</param>
		/// <returns>A System.String value.</returns>
		public static string DOColorAttributes(uint nColor)
		{
			// Lists red, green and blue as localized labels each followed by its component in
			// parentheses.
			return rpLangString(4611)+"("+Int2Str((int)RGBRed(nColor))+"), "+rpLangString(4600)+"("+Int2Str((int)RGBGreen(nColor))+"), "+rpLangString(4577)+"("+Int2Str((int)RGBBlue(nColor))+")";
		}

		/// <summary>
		/// The DOFontAttributes method.
		/// </summary>
		/// <param name="oFont">The oFont parameter.</param>
		/// <param name="nFontColor">The nFontColor parameter.</param>
		public static __Array DOFontAttributes(cFont oFont, uint nFontColor)
		{
			// Builds a seven-line description: a heading, face name, size as |Height|/20 with two
			// decimals (Height -200 gives 10.00), three yes/no lines for bold, italic and
			// underline, and the colour.
			return new __Array(new __Usual[] {(__Usual)rpLangString(4597), (__Usual)(rpLangString(4655)+" = "+oFont.FaceName), (__Usual)(rpLangString(4654)+" = "+Float2Str((__VOFloat)Abs((__Usual)oFont.Height) / new __VOFloat(20.0, 0, 0), 10u, 2u)), (__Usual)(rpLangString(4507)+" = "+((oFont.Bold==false) ? rpLangString(4643) : rpLangString(4907))), (__Usual)(rpLangString(4684)+" = "+((oFont.Italic==false) ? rpLangString(4643) : rpLangString(4907))), (__Usual)(rpLangString(4908)+" = "+((oFont.Underline==false) ? rpLangString(4643) : rpLangString(4907))), (__Usual)(rpLangString(4653)+" = "+DOColorAttributes(nFontColor))});
		}

		/// <summary>
		/// The DOPositionAttributes method.
		/// </summary>
		/// <param name="oObj">The oObj parameter.</param>
		/// <returns>A System.String value.</returns>
		public static string DOPositionAttributes(rpRectangle oObj)
		{
			// Converts the object's absolute twip coordinates to device pixels and formats them as
			// "(left, top) word (right, bottom)  (width x height)"; each value is truncated by the
			// TWIPS2Device helpers.
			string cX="";
			string cY="";
			string cWidth="";
			string cHeight="";
			string cWdth="";
			string cHgt="";
			cX=Int2Str(TWIPS2DeviceX(oObj.AbsLeft));
			cY=Int2Str(TWIPS2DeviceY(oObj.AbsTop));
			cWidth=Int2Str(TWIPS2DeviceX(oObj.AbsRight));
			cHeight=Int2Str(TWIPS2DeviceY(oObj.AbsBottom));
			cWdth=Int2Str(TWIPS2DeviceX(oObj.AbsWidth));
			cHgt=Int2Str(TWIPS2DeviceY(oObj.AbsHeight));
			return "("+cX+", "+cY+") "+rpLangString(4902)+" ("+cWidth+", "+cHeight+")  ("+cWdth+" x "+cHgt+")";
		}

		/// <summary>
		/// The FontExport method.
		/// </summary>
		/// <param name="oFont">The oFont parameter.</param>
		/// <param name="nFontColor">The nFontColor parameter.</param>
		/// <returns>A System.String value.</returns>
		public static string FontExport(cFont oFont, uint nFontColor)
		{
			// Serializes the font as fields each ended by Chr(1), starting with a "00" version
			// token. Numeric fields are padded by Str to width 10 or 5, while CharSet and the
			// pitch-plus-family value are stored as single characters. FontImport reads the fields
			// back in this exact order.
			string cFontBuffer="";
			cFontBuffer="00"+Chr(1u)+oFont.FaceName+Chr(1u);
			cFontBuffer=cFontBuffer+Str((__Usual)oFont.Height, (__Usual)10, (__Usual)0)+Chr(1u);
			cFontBuffer=cFontBuffer+Str((__Usual)oFont.Width, (__Usual)10, (__Usual)0)+Chr(1u);
			cFontBuffer=cFontBuffer+(oFont.Bold ? "Y" : "N")+Chr(1u);
			cFontBuffer=cFontBuffer+(oFont.Italic ? "Y" : "N")+Chr(1u);
			cFontBuffer=cFontBuffer+(oFont.Underline ? "Y" : "N")+Chr(1u);
			cFontBuffer=cFontBuffer+(oFont.Strikethru ? "Y" : "N")+Chr(1u);
			cFontBuffer=cFontBuffer+Str((__Usual)oFont.Escapement, (__Usual)5, (__Usual)0)+Chr(1u);
			cFontBuffer=cFontBuffer+Str((__Usual)oFont.Orientation, (__Usual)5, (__Usual)0)+Chr(1u);
			cFontBuffer=cFontBuffer+Chr((uint)oFont.CharSet)+Chr(1u);
			// Pitch and family are added into one character; FontImport assigns that same byte to
			// both Pitch and Family.
			cFontBuffer=cFontBuffer+Chr((uint)oFont.Pitch+(uint)oFont.Family)+Chr(1u);
			cFontBuffer=cFontBuffer+Str((__Usual)nFontColor, (__Usual)10, (__Usual)0)+Chr(1u);
			return cFontBuffer;
		}

		/// <summary>
		/// The FontImport method.
		/// </summary>
		/// <param name="oFont">The oFont parameter.</param>
		/// <param name="cString">The cString parameter.</param>
		/// <returns>A System.UInt32 value.</returns>
		public static uint FontImport(cFont oFont, ref string cString)
		{
			// Reads the Chr(1)-delimited tokens that FontExport writes, in the same order,
			// consuming them from cString. The version token is read but does not change the
			// parsing. Yes/no flags are true only for exactly "Y", and the colour from the last
			// token is the return value.
			int nVersion=(int)Val(TokenNext(ref cString));
			oFont.FaceName=TokenNext(ref cString);
			oFont.Height=(int)Val(TokenNext(ref cString));
			oFont.Width=(int)Val(TokenNext(ref cString));
			oFont.Bold=(TokenNext(ref cString) == "Y");
			oFont.Italic=(TokenNext(ref cString) == "Y");
			oFont.Underline=(TokenNext(ref cString) == "Y");
			oFont.Strikethru=(TokenNext(ref cString) == "Y");
			oFont.Escapement=(int)Val(TokenNext(ref cString));
			oFont.Orientation=(int)Val(TokenNext(ref cString));
			oFont.CharSet=(byte)Asc(TokenNext(ref cString));
			byte ucTemp=(byte)Asc(TokenNext(ref cString));
			oFont.Pitch=ucTemp;
			oFont.Family=ucTemp;
			return (uint)Val(TokenNext(ref cString));
		}

		/// <summary>
		/// The RestDbfEnv method.
		/// </summary>
		/// <param name="cAlias">The cAlias parameter.</param>
		/// <param name="aEnv">The aEnv parameter.</param>
		public static void RestDbfEnv(string cAlias, __Array aEnv)
		{
			// Restores what SaveDbfEnv captured for an alias: slot 0 is the record number, slot 1
			// the order and slot 2 the relation pairs. Relations are cleared, then each is rebuilt
			// by macro-compiling its stored expression into a codeblock. The order is set before
			// the record position is restored, and the caller's selected area is re-selected at
			// the end.
			int nSelect=(int)Select();
			Select((__Usual)cAlias);
			// removes all existing relations from the current work area
			DBClearRelation();
			__Array aRelations=(__Array)aEnv.__GetElement(2);
			for (uint i=1u; i <= ALen(aRelations); i++)
			{
				string cExp=(string)aRelations.__GetElement(new int[] { (int)i-1, 0});
				// The cAlias parameter is reused to hold each relation's child alias, since the
				// parent alias is no longer needed once it has been selected.
				cAlias=(string)aRelations.__GetElement(new int[] { (int)i-1, 1});
				DBSetRelation((__Usual)cAlias, Evaluate("{||" + cExp + "}"), (__Usual)cExp);
			}
			OrdSetFocus(aEnv.__GetElement(1));
			DBGoTo(aEnv.__GetElement(0));
			Select((__Usual)nSelect);
		}

		/// <summary>
		/// The ElapsedTime method.
		/// </summary>
		/// <param name="o">The o parameter.</param>
		/// <returns>A __Usual value.</returns>
		[ClipperCallingConvention(new string[] { "cFrom", "cTo" })]
		public static __Usual ElapsedTime(params __Usual[] o)
		{
			__Usual cFrom = __Usual._NIL;
			__Usual cTo = __Usual._NIL;
			int nParamCount = (o != null) ? o.Length : 0;
			if (nParamCount > 0) cFrom = o[0];
			if (nParamCount > 1) cTo = o[1];
			// Both arguments are cast to string and passed to ElapTime.
			return (__Usual)ElapTime((string)cFrom, (string)cTo);
		}

		/// <summary>
		/// The SaveDbfEnv method.
		/// </summary>
		/// <param name="cAlias">The cAlias parameter.</param>
		/// <returns>A __Array value.</returns>
		public static __Array SaveDbfEnv(string cAlias)
		{
			// Captures the alias's record number, index order and relations. Relations are read
			// from number 1 upward until DBRelation returns an empty expression, each stored as a
			// pair of expression and child alias. The previously selected area is restored before
			// returning.
			int nSelect=(int)Select();
			__Array aMyRelations=__Array.__ArrayNew(0);
			__Array aMyEnv=__Array.__ArrayNew(3);
			Select((__Usual)cAlias);
			uint i=1u;
			while (!Empty((__Usual)DBRelation((__Usual)i)))
			{
				AAdd(aMyRelations, (__Usual)new __Array(new __Usual[] { (__Usual)DBRelation((__Usual)i), (__Usual)Alias((__Usual)DBRSelect((__Usual)i)) }));
				i++;
			}
			aMyEnv.__SetElement(RecNo(), 0);
			aMyEnv.__SetElement(IndexOrd(), 1);
			aMyEnv.__SetElement((__Usual)aMyRelations, 2);
			Select((__Usual)nSelect);
			return aMyEnv;
		}

		/// <summary>
		/// The TranslateBackStyle method.
		/// </summary>
		/// <param name="nStyle">The nStyle parameter.</param>
		/// <returns>A System.String value.</returns>
		public static string TranslateBackStyle(int nStyle)
		{
			// Handles codes -2 to 5; any other value returns the fixed error text.
			if (nStyle == -2)
			{
				return rpLangString(4627);
			}
			if (nStyle == -1)
			{
				return rpLangString(4619);
			}
			if (nStyle == 3)
			{
				return rpLangString(4571);
			}
			if (nStyle == 2)
			{
				return rpLangString(4572);
			}
			if (nStyle == 5)
			{
				return rpLangString(4630);
			}
			if (nStyle == 0)
			{
				return rpLangString(4602);
			}
			if (nStyle == 1)
			{
				return rpLangString(4628);
			}
			if (nStyle == 4)
			{
				return rpLangString(4584);
			}
			return ("Internal Error::Please report to AlnoVio");
		}

		/// <summary>
		/// The AsHex method.
		/// </summary>
		/// <param name="o">The o parameter.</param>
		/// <returns>A __Usual value.</returns>
		[ClipperCallingConvention(new string[] { "uValue" })]
		public static __Usual AsHex(params __Usual[] o)
		{
			__Usual uValue = __Usual._NIL;
			int nParamCount = (o != null) ? o.Length : 0;
			if (nParamCount > 0) uValue = o[0];
			// Returns AsHexString of the single argument, wrapped as a usual.
			return (__Usual)AsHexString(uValue);
		}

		/// <summary>
		/// The TranslateStyle method.
		/// </summary>
		/// <param name="nStyle">The nStyle parameter.</param>
		/// <returns>A System.String value.</returns>
		public static string TranslateStyle(int nStyle)
		{
			// Handles codes 0 to 4; any other value returns the fixed error text.
			if (nStyle == 0)
			{
				return rpLangString(4620);
			}
			if (nStyle == 1)
			{
				return rpLangString(4588);
			}
			if (nStyle == 2)
			{
				return rpLangString(4589);
			}
			if (nStyle == 3)
			{
				return rpLangString(4586);
			}
			if (nStyle == 4)
			{
				return rpLangString(4587);
			}
			return ("Internal Error::Please report to AlnoVio");
		}

		/// <summary>
		/// The ValidReportFile_Replaced method.
		/// </summary>
		/// <param name="cFileName">The cFileName parameter.</param>
		/// <param name="lShowErrorMsg">The lShowErrorMsg parameter.</param>
		/// <returns>A System.Boolean value.</returns>
		public static bool ValidReportFile_Replaced(string cFileName, bool lShowErrorMsg)
		{
			// Same check as ValidReportFile but without the XML branch, so every file, .RPTX
			// included, is judged by rpFileIO alone.
			bool lReturn=false;
			if (File(cFileName))
			{
				rpFileIO oFile=new rpFileIO();
				if (oFile.FileOpen(cFileName, 0u))
				{
					lReturn=oFile.IsValidFormat;
					oFile.FileClose();
				}
			}
			if (!lReturn && lShowErrorMsg)
			{
				ErrorMsg(__Usual._NIL, rpLangString(4056), rpLangString(4057));
			}
			return lReturn;
		}

		/// <summary>
		/// The WriteLog method.
		/// </summary>
		/// <param name="detail">The detail parameter.</param>
		/// <param name="sText">The sText parameter.</param>
		public static void WriteLog(bool detail, string sText)
		{
			// Writes when detail is false, or when DetailedLog is on; only detail messages are
			// filtered. The relative path Rpa2Pdf.log resolves against the process's current
			// directory. Each line gets a bracketed local timestamp and CR LF, and I/O errors
			// propagate to the caller.
			if (!detail || DetailedLog == detail)
			{
				System.IO.File.AppendAllText(@"Rpa2Pdf.log", "[" + System.DateTime.Now.ToString() + "] " + sText + "\r" + "\n");
			}
		}

		/// <summary>
		/// The HoursBetween method.
		/// </summary>
		/// <param name="o">The o parameter.</param>
		/// <returns>A __Usual value.</returns>
		[ClipperCallingConvention(new string[] { "dStartDate", "cStartTime", "dStopDate", "cStopTime", "lWeekEnds" })]
		public static __Usual HoursBetween(params __Usual[] o)
		{
			// Converts MinutesBetween to hours rounded to two decimals, so 90 minutes give 1.5;
			// its -1 error value is passed through unchanged rather than divided.
			__Usual dStartDate = __Usual._NIL;
			__Usual cStartTime = __Usual._NIL;
			__Usual dStopDate = __Usual._NIL;
			__Usual cStopTime = __Usual._NIL;
			__Usual lWeekEnds = __Usual._NIL;
			int nParamCount = (o != null) ? o.Length : 0;
			if (nParamCount > 0) dStartDate = o[0];
			if (nParamCount > 1) cStartTime = o[1];
			if (nParamCount > 2) dStopDate = o[2];
			if (nParamCount > 3) cStopTime = o[3];
			if (nParamCount > 4) lWeekEnds = o[4];
			int nMinutesBetween=(int)MinutesBetween(dStartDate, cStartTime, dStopDate, cStopTime, lWeekEnds);
			if (nMinutesBetween < 0)
			{
				return (__Usual)nMinutesBetween;
			}
			return Round((__Usual)((__VOFloat)nMinutesBetween / new __VOFloat(60.0, 0, 0)), 2);
		}

		/// <summary>
		/// The ValueIsNil method.
		/// </summary>
		/// <param name="o">The o parameter.</param>
		/// <returns>A __Usual value.</returns>
		[ClipperCallingConvention(new string[] { "xValue" })]
		public static __Usual ValueIsNil(params __Usual[] o)
		{
			__Usual xValue = __Usual._NIL;
			int nParamCount = (o != null) ? o.Length : 0;
			if (nParamCount > 0) xValue = o[0];
			// Returns IsNil of the single argument.
			return (__Usual)IsNil(xValue);
		}

		/// <summary>
		/// The AddMonth method.
		/// </summary>
		/// <param name="o">The o parameter.</param>
		/// <returns>A __Usual value.</returns>
		[ClipperCallingConvention(new string[] { "dDate", "nMonths" })]
		public static __Usual AddMonth(params __Usual[] o)
		{
			// Adds whole years and the remaining months separately, folds a month outside 1 to 12
			// back into range, then steps the day back until the date is valid. Jan 31 2023 plus 1
			// month tries Feb 31, 30 and 29, then settles on Feb 28. For March 2024 minus 14
			// months, -14/12 truncates to -1 year, leaving -2 months, which gives January 2023.
			__Usual dDate = __Usual._NIL;
			__Usual nMonths = __Usual._NIL;
			int nParamCount = (o != null) ? o.Length : 0;
			if (nParamCount > 0) dDate = o[0];
			if (nParamCount > 1) nMonths = o[1];
			int nDay=(int)Day((__VODate)dDate);
			int nMonth=(int)Month((__VODate)dDate);
			int nYear=(int)Year((__VODate)dDate);
			int nYearsToAdd=(int)(nMonths / (__Usual)12);
			nMonths -= (__Usual)(nYearsToAdd * 12);
			nMonth=(int)((__Usual)nMonth+nMonths);
			nYear += nYearsToAdd;
			if (nMonth < 1)
			{
				nMonth += 12;
				nYear--;
			}
			else if (nMonth > 12)
			{
				nMonth -= 12;
				nYear++;
			}
			while (true)
			{
				// An invalid day makes MakeDate return the zero date, which is what keeps the loop
				// stepping back.
				dDate=MakeDate(nYear, nMonth, nDay);
				if (!(dDate == (__Usual)new __VODate(0L)))
				{
					break;
				}
				nDay--;
			}
			return dDate;
		}

		/// <summary>
		/// The AddressBlk method.
		/// </summary>
		/// <param name="o">The o parameter.</param>
		/// <returns>A __Usual value.</returns>
		[ClipperCallingConvention(new string[] { "cName", "cAdd1", "cAdd2", "cCity", "cSt", "cZip" })]
		public static __Usual AddressBlk(params __Usual[] o)
		{
			// Joins the non-empty parts with CR only, no LF. The city gets ", " only when state or
			// zip is present, and the state is followed by a space, so ("A", "1 Main", "", "Town",
			// "ST", "123") gives "A\r1 Main\rTown, ST 123".
			__Usual cName = __Usual._NIL;
			__Usual cAdd1 = __Usual._NIL;
			__Usual cAdd2 = __Usual._NIL;
			__Usual cCity = __Usual._NIL;
			__Usual cSt = __Usual._NIL;
			__Usual cZip = __Usual._NIL;
			int nParamCount = (o != null) ? o.Length : 0;
			if (nParamCount > 0) cName = o[0];
			if (nParamCount > 1) cAdd1 = o[1];
			if (nParamCount > 2) cAdd2 = o[2];
			if (nParamCount > 3) cCity = o[3];
			if (nParamCount > 4) cSt = o[4];
			if (nParamCount > 5) cZip = o[5];
			string cReturn="";
			if (!Empty(cName))
			{
				cReturn=cReturn+AllTrim((string)cName)+"\r";
			}
			if (!Empty(cAdd1))
			{
				cReturn=cReturn+AllTrim((string)cAdd1)+"\r";
			}
			if (!Empty(cAdd2))
			{
				cReturn=cReturn+AllTrim((string)cAdd2)+"\r";
			}
			if (!Empty(cCity))
			{
				cReturn=cReturn+AllTrim((string)cCity)+(Empty(cSt+cZip) ? "" : ", ");
			}
			if (!Empty(cSt))
			{
				cReturn=cReturn+AllTrim((string)cSt)+" ";
			}
			if (!Empty(cZip))
			{
				cReturn=cReturn+AllTrim((string)cZip);
			}
			return (__Usual)cReturn;
		}

		/// <summary>
		/// The RpSectionEOF method.
		/// </summary>
		/// <returns>A __Usual value.</returns>
		public static __Usual RpSectionEOF()
		{
			// Reads the flag set elsewhere; nothing in this class assigns lRptSectionEOF.
			return (__Usual)lRptSectionEOF;
		}

		/// <summary>
		/// The AtLineNoCase method.
		/// </summary>
		/// <param name="o">The o parameter.</param>
		/// <returns>A __Usual value.</returns>
		[ClipperCallingConvention(new string[] { "cSearch", "cTarget" })]
		public static __Usual AtLineNoCase(params __Usual[] o)
		{
			__Usual cSearch = __Usual._NIL;
			__Usual cTarget = __Usual._NIL;
			int nParamCount = (o != null) ? o.Length : 0;
			if (nParamCount > 0) cSearch = o[0];
			if (nParamCount > 1) cTarget = o[1];
			// Case-insensitive variant over AtCLine; AtLineNum and AtNoCase below wrap AtLine and
			// AtC the same way, casting both arguments to string.
			return (__Usual)AtCLine((string)cSearch, (string)cTarget);
		}

		/// <summary>
		/// The AtLineNum method.
		/// </summary>
		/// <param name="o">The o parameter.</param>
		/// <returns>A __Usual value.</returns>
		[ClipperCallingConvention(new string[] { "cSearch", "cTarget" })]
		public static __Usual AtLineNum(params __Usual[] o)
		{
			__Usual cSearch = __Usual._NIL;
			__Usual cTarget = __Usual._NIL;
			int nParamCount = (o != null) ? o.Length : 0;
			if (nParamCount > 0) cSearch = o[0];
			if (nParamCount > 1) cTarget = o[1];
			return (__Usual)AtLine((string)cSearch, (string)cTarget);
		}

		/// <summary>
		/// The AtNoCase method.
		/// </summary>
		/// <param name="o">The o parameter.</param>
		/// <returns>A __Usual value.</returns>
		[ClipperCallingConvention(new string[] { "cSearch", "cTarget" })]
		public static __Usual AtNoCase(params __Usual[] o)
		{
			__Usual cSearch = __Usual._NIL;
			__Usual cTarget = __Usual._NIL;
			int nParamCount = (o != null) ? o.Length : 0;
			if (nParamCount > 0) cSearch = o[0];
			if (nParamCount > 1) cTarget = o[1];
			return (__Usual)AtC((string)cSearch, (string)cTarget);
		}

		/// <summary>
		/// The BeginningOfMonth method.
		/// </summary>
		/// <param name="o">The o parameter.</param>
		/// <returns>A __Usual value.</returns>
		[ClipperCallingConvention(new string[] { "dDate" })]
		public static __Usual BeginningOfMonth(params __Usual[] o)
		{
			// Builds day 1 of the date's month and year through MakeDate.
			__Usual dDate = __Usual._NIL;
			int nParamCount = (o != null) ? o.Length : 0;
			if (nParamCount > 0) dDate = o[0];
			int nMonth=(int)Month((__VODate)dDate);
			int nYear=(int)Year((__VODate)dDate);
			return MakeDate(nYear, nMonth, 1);
		}

		/// <summary>
		/// The Ceiling method.
		/// </summary>
		/// <param name="o">The o parameter.</param>
		/// <returns>A __Usual value.</returns>
		[ClipperCallingConvention(new string[] { "nVal" })]
		public static __Usual Ceiling(params __Usual[] o)
		{
			__Usual nVal = __Usual._NIL;
			int nParamCount = (o != null) ? o.Length : 0;
			if (nParamCount > 0) nVal = o[0];
			// Passes the value to Ceil unchanged.
			return Ceil(nVal);
		}

		/// <summary>
		/// The Cotangent method.
		/// </summary>
		/// <param name="o">The o parameter.</param>
		/// <returns>A __Usual value.</returns>
		[ClipperCallingConvention(new string[] { "nVal" })]
		public static __Usual Cotangent(params __Usual[] o)
		{
			__Usual nVal = __Usual._NIL;
			int nParamCount = (o != null) ? o.Length : 0;
			if (nParamCount > 0) nVal = o[0];
			return (__Usual)Cot((double)nVal);
		}

		/// <summary>
		/// The DeleteTrailingWhiteSpace method.
		/// </summary>
		/// <param name="o">The o parameter.</param>
		/// <returns>A __Usual value.</returns>
		[ClipperCallingConvention(new string[] { "cText" })]
		public static __Usual DeleteTrailingWhiteSpace(params __Usual[] o)
		{
			__Usual cText = __Usual._NIL;
			int nParamCount = (o != null) ? o.Length : 0;
			if (nParamCount > 0) cText = o[0];
			// Scans back from the last character with 1-based SubStr while IsWhiteSpace holds,
			// then keeps the left part: "ab \r\n" becomes "ab", and an all-whitespace string
			// becomes "".
			uint i=(uint)((string)cText).Length;
			while (i != 0u && IsWhiteSpace(SubStr(cText, (__Usual)i, (__Usual)1)))
			{
				i=i-1;
			}
			return (__Usual)Left((string)cText, i);
		}

		/// <summary>
		/// The DefaultValue method.
		/// </summary>
		/// <param name="o">The o parameter.</param>
		/// <returns>A __Usual value.</returns>
		[ClipperCallingConvention(new string[] { "xValue", "xDefault" })]
		public static __Usual DefaultValue(params __Usual[] o)
		{
			__Usual xValue = __Usual._NIL;
			__Usual xDefault = __Usual._NIL;
			int nParamCount = (o != null) ? o.Length : 0;
			if (nParamCount > 0) xValue = o[0];
			if (nParamCount > 1) xDefault = o[1];
			// Only NIL is replaced; empty strings, 0 and false are returned as given.
			if (IsNil(xValue))
			{
				return xDefault;
			}
			return xValue;
		}

		/// <summary>
		/// The EndOfMonth method.
		/// </summary>
		/// <param name="o">The o parameter.</param>
		/// <returns>A __Usual value.</returns>
		[ClipperCallingConvention(new string[] { "dDate" })]
		public static __Usual EndOfMonth(params __Usual[] o)
		{
			__Usual dDate = __Usual._NIL;
			int nParamCount = (o != null) ? o.Length : 0;
			if (nParamCount > 0) dDate = o[0];
			// Tries day 31 and steps back until MakeDate gives a non-zero date: February 2024
			// fails at 31 and 30 and returns the 29th.
			int nMonth=(int)Month((__VODate)dDate);
			int nYear=(int)Year((__VODate)dDate);
			int nDay=31;
			while (true)
			{
				dDate=MakeDate(nYear, nMonth, nDay);
				if (!(dDate == (__Usual)new __VODate(0L)))
				{
					break;
				}
				nDay--;
			}
			return dDate;
		}

		/// <summary>
		/// The GroupMembers method.
		/// </summary>
		/// <param name="o">The o parameter.</param>
		/// <returns>A __Usual value.</returns>
		[ClipperCallingConvention(new string[] { "nGroup" })]
		public static __Usual GroupMembers(params __Usual[] o)
		{
			__Usual nGroup = __Usual._NIL;
			int nParamCount = (o != null) ? o.Length : 0;
			if (nParamCount > 0) nGroup = o[0];
			// Accepts 1-based group numbers from 1 to ALen(aRptGroups) and returns 0 for anything
			// outside that range.
			if (nGroup > (__Usual)0 && nGroup <= (__Usual)ALen(aRptGroups))
			{
				rpGroup oGroup=(rpGroup)__Usual.ToObject(aRptGroups.__GetElement((int)nGroup-1));
				return (__Usual)oGroup.nMembers;
			}
			return (__Usual)0;
		}

		/// <summary>
		/// The InExport method.
		/// </summary>
		/// <returns>A __Usual value.</returns>
		public static __Usual InExport()
		{
			// With no active printer this returns true, as InPreview and InPrint do, so all three
			// report true together.
			if ((object)icPrinter != null)
			{
				return (__Usual)(icPrinter.Mode == 1000);
			}
			return (__Usual)true;
		}

		/// <summary>
		/// The InPreview method.
		/// </summary>
		/// <returns>A __Usual value.</returns>
		public static __Usual InPreview()
		{
			if ((object)icPrinter != null)
			{
				return (__Usual)(icPrinter.Mode == 2);
			}
			return (__Usual)true;
		}

		/// <summary>
		/// The InPrint method.
		/// </summary>
		/// <returns>A __Usual value.</returns>
		public static __Usual InPrint()
		{
			if ((object)icPrinter != null)
			{
				return (__Usual)(icPrinter.Mode == 1);
			}
			return (__Usual)true;
		}

		/// <summary>
		/// The IsBetween method.
		/// </summary>
		/// <param name="o">The o parameter.</param>
		/// <returns>A __Usual value.</returns>
		[ClipperCallingConvention(new string[] { "nVal", "nMin", "nMax" })]
		public static __Usual IsBetween(params __Usual[] o)
		{
			__Usual nVal = __Usual._NIL;
			__Usual nMin = __Usual._NIL;
			__Usual nMax = __Usual._NIL;
			int nParamCount = (o != null) ? o.Length : 0;
			if (nParamCount > 0) nVal = o[0];
			if (nParamCount > 1) nMin = o[1];
			if (nParamCount > 2) nMax = o[2];
			// Delegates to Between with value, minimum and maximum.
			return (__Usual)Between(nVal, nMin, nMax);
		}

		/// <summary>
		/// Compares the whole string, so only single-character space, LF, CR or tab match; longer
		/// strings are always false.
		/// </summary>
		public static bool IsWhiteSpace(string cText)
		{
			return cText==" " || cText=="\n" || cText=="\r" || cText=="\t";
		}

		/// <summary>
		/// The MakeDate method.
		/// </summary>
		/// <param name="o">The o parameter.</param>
		/// <returns>A __Usual value.</returns>
		[ClipperCallingConvention(new string[] { "nYear", "nMonth", "nDay" })]
		public static __Usual MakeDate(params __Usual[] o)
		{
			__Usual nYear = __Usual._NIL;
			__Usual nMonth = __Usual._NIL;
			__Usual nDay = __Usual._NIL;
			int nParamCount = (o != null) ? o.Length : 0;
			if (nParamCount > 0) nYear = o[0];
			if (nParamCount > 1) nMonth = o[1];
			if (nParamCount > 2) nDay = o[2];
			// Casts each part to uint before ConDate; AddMonth and EndOfMonth rely on it returning
			// the zero date for invalid combinations.
			return (__Usual)ConDate((uint)nYear, (uint)nMonth, (uint)nDay);
		}

		/// <summary>
		/// The MakeTime method.
		/// </summary>
		/// <param name="o">The o parameter.</param>
		/// <returns>A __Usual value.</returns>
		[ClipperCallingConvention(new string[] { "nHours", "nMin", "nSec" })]
		public static __Usual MakeTime(params __Usual[] o)
		{
			__Usual nHours = __Usual._NIL;
			__Usual nMin = __Usual._NIL;
			__Usual nSec = __Usual._NIL;
			int nParamCount = (o != null) ? o.Length : 0;
			if (nParamCount > 0) nHours = o[0];
			if (nParamCount > 1) nMin = o[1];
			if (nParamCount > 2) nSec = o[2];
			// Casts hours, minutes and seconds to uint and passes them to ConTime.
			return (__Usual)ConTime((uint)nHours, (uint)nMin, (uint)nSec);
		}

		/// <summary>
		/// The MinutesBetween method.
		/// </summary>
		/// <param name="o">The o parameter.</param>
		/// <returns>A __Usual value.</returns>
		[ClipperCallingConvention(new string[] { "dStartDate", "cStartTime", "dStopDate", "cStopTime", "lWeekEnds" })]
		public static __Usual MinutesBetween(params __Usual[] o)
		{
			__Usual dStartDate = __Usual._NIL;
			__Usual cStartTime = __Usual._NIL;
			__Usual dStopDate = __Usual._NIL;
			__Usual cStopTime = __Usual._NIL;
			__Usual lWeekEnds = __Usual._NIL;
			int nParamCount = (o != null) ? o.Length : 0;
			if (nParamCount > 0) dStartDate = o[0];
			if (nParamCount > 1) cStartTime = o[1];
			if (nParamCount > 2) dStopDate = o[2];
			if (nParamCount > 3) cStopTime = o[3];
			if (nParamCount > 4) lWeekEnds = o[4];
			// Colons are stripped so "08:30" and "0830" are read alike; lWeekEnds defaults to
			// true, meaning weekend days count. Any empty date or time gives -1.
			cStartTime=(__Usual)StrTran(cStartTime, (__Usual)":", (__Usual)"");
			cStopTime=(__Usual)StrTran(cStopTime, (__Usual)":", (__Usual)"");
			lWeekEnds=!(lWeekEnds == __Usual._NIL) ? lWeekEnds : (__Usual)true;
			if (Empty(dStartDate) || Empty(cStartTime) || Empty(dStopDate) || Empty(cStopTime))
			{
				return (__Usual)(-1);
			}
			// With weekends excluded, DoW values 1 and 7 are skipped: a weekend start moves
			// forward to the next weekday at 0000, and a weekend stop moves back to the previous
			// weekday at 2359.
			if (!(bool)lWeekEnds)
			{
				// if the start date is on the weekend then move it forward
				while (DoW((__VODate)dStartDate) < 2u || DoW((__VODate)dStartDate) > 6u)
				{
					dStartDate += (__Usual)1;
					cStartTime=(__Usual)"0000";
				}
				// same for the stop date but move backwards
				while (DoW((__VODate)dStopDate) < 2u || DoW((__VODate)dStopDate) > 6u)
				{
					dStopDate -= (__Usual)1;
					cStopTime=(__Usual)"2359";
				}
			}
			// Takes the whole-day difference, clamped at 0, and converts HHMM to minutes from
			// positions 1-2 and 3-4; a start after the stop, on the same day or an earlier one,
			// returns -1.
			int nDays=(int)Max((__Usual)0, dStopDate - dStartDate);
			int nStartMinutes=(int)(Val(Left((string)cStartTime, 2u)) * (__Usual)60 + Val(SubStr(cStartTime, (__Usual)3, (__Usual)2)));
			int nStopMinutes=(int)(Val(Left((string)cStopTime, 2u)) * (__Usual)60 + Val(SubStr(cStopTime, (__Usual)3, (__Usual)2)));
			if (dStartDate > dStopDate || (dStartDate == dStopDate && nStartMinutes > nStopMinutes))
			{
				return (__Usual)(-1);
			}
			int nWeekEnds=0;
			if (!(bool)lWeekEnds)
			{
				// Counts weekend days by walking nDays days from the start. For Friday 16:00 to
				// Monday 09:00 it finds Saturday and Sunday, giving (3-2)*1440 + 540 - 960 = 1020
				// minutes.
				for (int i=1; i <= nDays; i++)
				{
					if (DoW((__VODate)dStartDate) < 2u || DoW((__VODate)dStartDate) > 6u)
					{
						nWeekEnds++;
					}
					dStartDate += (__Usual)1;
				}
			}
			// Monday 08:00 to Tuesday 17:00 with weekends counted gives 1*1440 + 1020 - 480 = 1980
			// minutes.
			return (__Usual)(((nDays-nWeekEnds)*1440)+nStopMinutes-nStartMinutes);
		}

		/// <summary>
		/// The Modulus method.
		/// </summary>
		/// <param name="o">The o parameter.</param>
		/// <returns>A __Usual value.</returns>
		[ClipperCallingConvention(new string[] { "nVal1", "nVal2" })]
		public static __Usual Modulus(params __Usual[] o)
		{
			__Usual nVal1 = __Usual._NIL;
			__Usual nVal2 = __Usual._NIL;
			int nParamCount = (o != null) ? o.Length : 0;
			if (nParamCount > 0) nVal1 = o[0];
			if (nParamCount > 1) nVal2 = o[1];
			// Uses the usual type's % operator on the two arguments.
			return nVal1 % nVal2;
		}

		/// <summary>
		/// The Num2CDOW method.
		/// </summary>
		/// <param name="o">The o parameter.</param>
		/// <returns>A __Usual value.</returns>
		[ClipperCallingConvention(new string[] { "nVal" })]
		public static __Usual Num2CDOW(params __Usual[] o)
		{
			__Usual nVal = __Usual._NIL;
			int nParamCount = (o != null) ? o.Length : 0;
			if (nParamCount > 0) nVal = o[0];
			// Casts the argument to uint and returns NToCDoW's day name.
			return (__Usual)NToCDoW((uint)nVal);
		}

		/// <summary>
		/// The Tangent method.
		/// </summary>
		/// <param name="o">The o parameter.</param>
		/// <returns>A __Usual value.</returns>
		[ClipperCallingConvention(new string[] { "nVal" })]
		public static __Usual Tangent(params __Usual[] o)
		{
			__Usual nVal = __Usual._NIL;
			int nParamCount = (o != null) ? o.Length : 0;
			if (nParamCount > 0) nVal = o[0];
			return (__Usual)Tan((double)nVal);
		}

		/// <summary>
		/// The NumTrim method.
		/// </summary>
		/// <param name="o">The o parameter.</param>
		/// <returns>A __Usual value.</returns>
		[ClipperCallingConvention(new string[] { "nNumber" })]
		public static __Usual NumTrim(params __Usual[] o)
		{
			__Usual nNumber = __Usual._NIL;
			int nParamCount = (o != null) ? o.Length : 0;
			if (nParamCount > 0) nNumber = o[0];
			// Str pads numbers on the left, and LTrim removes that padding.
			return (__Usual)LTrim(Str(nNumber));
		}

		/// <summary>
		/// The OccursIn method.
		/// </summary>
		/// <param name="o">The o parameter.</param>
		/// <returns>A __Usual value.</returns>
		[ClipperCallingConvention(new string[] { "cStr1", "cStr2" })]
		public static __Usual OccursIn(params __Usual[] o)
		{
			__Usual cStr1 = __Usual._NIL;
			__Usual cStr2 = __Usual._NIL;
			int nParamCount = (o != null) ? o.Length : 0;
			if (nParamCount > 0) cStr1 = o[0];
			if (nParamCount > 1) cStr2 = o[1];
			return (__Usual)Occurs((string)cStr1, (string)cStr2);
		}

		/// <summary>
		/// The PgCount method.
		/// </summary>
		/// <returns>A __Usual value.</returns>
		public static __Usual PgCount()
		{
			// Reads the current page count field; PgNo below returns the page number the same way.
			return (__Usual)nRptPageCount;
		}

		/// <summary>
		/// The PgNo method.
		/// </summary>
		/// <returns>A __Usual value.</returns>
		public static __Usual PgNo()
		{
			return (__Usual)nRptPageNo;
		}

		/// <summary>
		/// The Power method.
		/// </summary>
		/// <param name="o">The o parameter.</param>
		/// <returns>A __Usual value.</returns>
		[ClipperCallingConvention(new string[] { "nVal1", "nVal2" })]
		public static __Usual Power(params __Usual[] o)
		{
			__Usual nVal1 = __Usual._NIL;
			__Usual nVal2 = __Usual._NIL;
			int nParamCount = (o != null) ? o.Length : 0;
			if (nParamCount > 0) nVal1 = o[0];
			if (nParamCount > 1) nVal2 = o[1];
			// Both arguments are cast to double and passed to Pow.
			return (__Usual)Pow((double)nVal1, (double)nVal2);
		}

		/// <summary>
		/// The Properize method.
		/// </summary>
		/// <param name="o">The o parameter.</param>
		/// <returns>A __Usual value.</returns>
		[ClipperCallingConvention(new string[] { "cString" })]
		public static __Usual Properize(params __Usual[] o)
		{
			__Usual cString = __Usual._NIL;
			int nParamCount = (o != null) ? o.Length : 0;
			if (nParamCount > 0) cString = o[0];
			// Casts the argument to string and returns Proper's result.
			return (__Usual)Proper((string)cString);
		}

		/// <summary>
		/// The RpEOF method.
		/// </summary>
		/// <returns>A __Usual value.</returns>
		public static __Usual RpEOF()
		{
			// Reads the report-level EOF flag.
			return (__Usual)lRptEOF;
		}

		/// <summary>
		/// The Sec2Days method.
		/// </summary>
		/// <param name="o">The o parameter.</param>
		/// <returns>A __Usual value.</returns>
		[ClipperCallingConvention(new string[] { "nSecs" })]
		public static __Usual Sec2Days(params __Usual[] o)
		{
			__Usual nSecs = __Usual._NIL;
			int nParamCount = (o != null) ? o.Length : 0;
			if (nParamCount > 0) nSecs = o[0];
			// Casts the seconds to double and passes them to Days.
			return (__Usual)Days((double)nSecs);
		}

		/// <summary>
		/// The Sine method.
		/// </summary>
		/// <param name="o">The o parameter.</param>
		/// <returns>A __Usual value.</returns>
		[ClipperCallingConvention(new string[] { "nVal" })]
		public static __Usual Sine(params __Usual[] o)
		{
			__Usual nVal = __Usual._NIL;
			int nParamCount = (o != null) ? o.Length : 0;
			if (nParamCount > 0) nVal = o[0];
			return (__Usual)Sin((double)nVal);
		}

		/// <summary>
		/// The SQLTimeStamp2Date method.
		/// </summary>
		/// <param name="o">The o parameter.</param>
		/// <returns>A __Usual value.</returns>
		[ClipperCallingConvention(new string[] { "cTimeStamp" })]
		public static __Usual SQLTimeStamp2Date(params __Usual[] o)
		{
			__Usual cTimeStamp = __Usual._NIL;
			int nParamCount = (o != null) ? o.Length : 0;
			if (nParamCount > 0) cTimeStamp = o[0];
			// Reads fixed positions: characters 1-4 give the year, 6-7 the month and 9-10 the day,
			// so "2024-03-15 10:00:00" gives 15 March 2024. The separators and any time part are
			// ignored, and an empty value gives the zero date.
			if (Empty(cTimeStamp))
			{
				return (__Usual)new __VODate(0L);
			}
			else
			{
				return (__Usual)ConDate((uint)Val(Left((string)cTimeStamp, 4u)), (uint)Val(SubStr(cTimeStamp, (__Usual)6, (__Usual)2)), (uint)Val(SubStr(cTimeStamp, (__Usual)9, (__Usual)2)));
			}
		}

		/// <summary>
		/// The XForm method.
		/// </summary>
		/// <param name="o">The o parameter.</param>
		/// <returns>A __Usual value.</returns>
		[ClipperCallingConvention(new string[] { "nValue", "cPicture" })]
		public static __Usual XForm(params __Usual[] o)
		{
			__Usual nValue = __Usual._NIL;
			__Usual cPicture = __Usual._NIL;
			int nParamCount = (o != null) ? o.Length : 0;
			if (nParamCount > 0) nValue = o[0];
			if (nParamCount > 1) cPicture = o[1];
			// A NIL value gives the text "NIL"; a picture that is not a string gives "" before
			// Transform is ever called.
			if (IsNil(nValue))
			{
				return (__Usual)"NIL";
			}
			if (!IsString(cPicture))
			{
				return (__Usual)"";
			}
			return (__Usual)Transform(nValue, (string)cPicture);
		}

		/// <summary>
		/// The LoadFieldsInListBox method.
		/// </summary>
		/// <param name="aFlds">The aFlds parameter.</param>
		/// <param name="oLB">The oLB parameter.</param>
		/// <param name="cTable">The cTable parameter.</param>
		public static void LoadFieldsInListBox(__Array aFlds, cListBox oLB, string cTable)
		{
			// With no table name, every field is listed under its cAbsName. Otherwise only fields
			// whose cAbsName starts with the table name plus "." are kept, so "ORDERS" matches
			// "ORDERS.ID" but not "ORDERSX.ID"; this comparison is case-sensitive. The first item
			// is selected when any were added.
			oLB.Clear();
			uint nFlds=ALen(aFlds);
			uint nLen;
			if (cTable=="")
			{
				for (uint i=1u; i <= nFlds; i++)
				{
					rpRDDField oReturnTable=(rpRDDField)__Usual.ToObject(aFlds.__GetElement((int)i-1));
					oLB.AddItem(oReturnTable.cAbsName, __Usual.op_Implicit((object)oReturnTable));
				}
			}
			else
			{
				cTable += ".";
				nLen=(uint)cTable.Length;
				for (uint i=1u; i <= nFlds; i++)
				{
					if (Left((string)IVarGet(__Usual.ToObject(aFlds.__GetElement((int)i-1)), "cAbsName"), nLen) == cTable)
					{
						oLB.AddItem((string)IVarGet(__Usual.ToObject(aFlds.__GetElement((int)i-1)), "cAbsName"), aFlds.__GetElement((int)i-1));
					}
				}
			}
			oLB.ClearSelection();
			if ((oLB.ItemCount > 0))
			{
				oLB.SelectedItems=new __Array(new __Usual[] { (__Usual)0 });
			}
		}

		/// <summary>
		/// The LoadTablesInComboBox method.
		/// </summary>
		/// <param name="aTables">The aTables parameter.</param>
		/// <param name="oCB">The oCB parameter.</param>
		/// <param name="cTable">The cTable parameter.</param>
		public static void LoadTablesInComboBox(__Array aTables, cComboBox oCB, string cTable)
		{
			// The first item is a localized entry whose value is "", and it is chosen when cTable
			// is empty; otherwise the item is selected by its text through CurrentItem.
			oCB.Clear();
			oCB.AddItem(rpLangString(4042), (__Usual)"");
			uint nTbls=ALen(aTables);
			for (uint i=1u; i <= nTbls; i++)
			{
				oCB.AddItem((string)aTables.__GetElement((int)i-1), aTables.__GetElement((int)i-1));
			}
			if (cTable == "")
			{
				oCB.CurrentItemNo=0;
			}
			else
			{
				oCB.CurrentItem=cTable;
			}
		}

		/// <summary>
		/// The rpRTGlobalsUnInit method.
		/// </summary>
		public static unsafe void rpRTGlobalsUnInit()
		{
			// Counterpart of rpRTGlobalsInit: drops the arrays, objects and delegates and frees
			// both unmanaged buffers, after which the graph callbacks must not be called until
			// init runs again.
			aClipboard=null;
			aQuickFiles=null;
			aReports=null;
			aRptGroups=null;
			icPrinter=null;
			oDefaultFont=null;
			ptrLLBCallBackSkipper=null;
			ptrLLBCallBackGoTop=null;
			ptrLLBCallBackGoBottom=null;
			ptrLLBCallBackError=null;
			ptrLLBCallBackGetValue=null;
			ptrLLBCallBackXAxisLabel=null;
			ptrLLBCallBackYAxisFmt=null;
			ptrrpExportMFEnumerator=null;
			MemFree(LL_LabelString);
			MemFree((void*)LL_QuadValue);
		}

		/// <summary>
		/// The FontImportFromXml method.
		/// </summary>
		/// <param name="oFont">The oFont parameter.</param>
		/// <param name="oXml">The oXml parameter.</param>
		/// <returns>A System.UInt32 value.</returns>
		public static uint FontImportFromXml(cFont oFont, XElement oXml)
		{
			// Returns 0 and leaves the font unchanged when the element is null. Bold, Italic,
			// StrikeThru and underline are optional and are true only for the exact text "true";
			// underline is read from "UnderLine" or else "Underline". Every other attribute is
			// required, and a missing one throws a NullReferenceException when .Value is read. The
			// Color attribute becomes the return value.
			if (oXml == null)
			{
				return 0;
			}
			oFont.FaceName = oXml.Attribute("FaceName").Value;
			oFont.Height = (int)Val(oXml.Attribute("Height").Value);
			oFont.Width = (int)Val(oXml.Attribute("Width").Value);
			oFont.Bold = ((oXml.Attribute("Bold") != null ? oXml.Attribute("Bold").Value : "false") == "true");
			oFont.Italic = ((oXml.Attribute("Italic") != null ? oXml.Attribute("Italic").Value : "false") == "true");
			XAttribute oUnderline = oXml.Attribute("UnderLine") ?? oXml.Attribute("Underline");
			oFont.Underline = ((oUnderline != null ? oUnderline.Value : "false") == "true");
			oFont.Strikethru = ((oXml.Attribute("StrikeThru") != null ? oXml.Attribute("StrikeThru").Value : "false") == "true");
			oFont.Escapement = (int)Val(oXml.Attribute("Escapement").Value);
			oFont.Orientation = (int)Val(oXml.Attribute("Orientation").Value);
			oFont.CharSet = (byte)Val(oXml.Attribute("CharSet").Value);
			oFont.Pitch = (byte)Val(oXml.Attribute("Pitch").Value);
			oFont.Family = (byte)Val(oXml.Attribute("Family").Value);
			return (uint)Val(oXml.Attribute("Color").Value);
		}

		/// <summary>
		/// The FontExport2Xml method.
		/// </summary>
		/// <param name="oFont">The oFont parameter.</param>
		/// <param name="nFontColor">The nFontColor parameter.</param>
		/// <returns>A System.Xml.Linq.XElement value.</returns>
		public static XElement FontExport2Xml(cFont oFont, uint nFontColor)
		{
			// Writes the boolean attributes only when they are true, which matches the false
			// defaults in FontImportFromXml, and spells underline as "UnderLine", the name the
			// reader checks first.
			XElement oXml = new XElement("Font");
			oXml.Add(new XAttribute("FaceName", oFont.FaceName));
			oXml.Add(new XAttribute("Height", oFont.Height.ToString()));
			oXml.Add(new XAttribute("Width", oFont.Width.ToString()));
			if (oFont.Bold)
			{
				oXml.Add(new XAttribute("Bold", "true"));
			}
			if (oFont.Italic)
			{
				oXml.Add(new XAttribute("Italic", "true"));
			}
			if (oFont.Underline)
			{
				oXml.Add(new XAttribute("UnderLine", "true"));
			}
			if (oFont.Strikethru)
			{
				oXml.Add(new XAttribute("StrikeThru", "true"));
			}
			oXml.Add(new XAttribute("Escapement", oFont.Escapement.ToString()));
			oXml.Add(new XAttribute("Orientation", oFont.Orientation.ToString()));
			oXml.Add(new XAttribute("CharSet", oFont.CharSet.ToString()));
			oXml.Add(new XAttribute("Pitch", oFont.Pitch));
			oXml.Add(new XAttribute("Family", oFont.Family));
			oXml.Add(new XAttribute("Color", nFontColor.ToString()));
			return oXml;
		}

		/// <summary>
		/// Plays one enhanced-metafile record. Type 81 is read through its sEMRStretchDIBits view
		/// and drawn with StretchDIBits, with the bitmap and header addresses computed as the
		/// record's address plus their stored offsets. Every other record goes to
		/// PlayEnhMetaFileRecord. It always returns 1, the nonzero value that lets metafile
		/// enumeration continue.
		/// </summary>
		internal unsafe static int PlayEnhMetaRecord(void* hDC, Vulcan.VO._WINHANDLETABLE* sHTable, _winEMRUNION* sMFR, int nCount, SelfPtr* sExportSelf)
		{
			if ((*sMFR).sEMR.iType == 81u)
			{
				VeltaTro.Functions.StretchDIBits(hDC, (*sMFR).sEMRStretchDIBits.xDest, (*sMFR).sEMRStretchDIBits.yDest, (*sMFR).sEMRStretchDIBits.cxDest, (*sMFR).sEMRStretchDIBits.cyDest, (*sMFR).sEMRStretchDIBits.xSrc, (*sMFR).sEMRStretchDIBits.ySrc, (*sMFR).sEMRStretchDIBits.cxSrc, (*sMFR).sEMRStretchDIBits.cySrc, (int)(IntPtr)sMFR+(int)(*sMFR).sEMRStretchDIBits.offBitsSrc, (int)(IntPtr)sMFR+(int)(*sMFR).sEMRStretchDIBits.offBmiSrc, (*sMFR).sEMRStretchDIBits.iUsageSrc, (*sMFR).sEMRStretchDIBits.dwRop);
			}
			else
			{
				VeltaTro.Functions.PlayEnhMetaFileRecord(hDC, sHTable, (Vulcan.VO._WINENHMETARECORD*)sMFR, (uint)nCount);
			}
			return 1;
		}
	}
}
