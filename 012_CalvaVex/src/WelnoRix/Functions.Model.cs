// Functions.Model.cs: the module's start-up (module init and its init procedure), the calls into the chart
// engine through the entry points that the engine's loader sets (ptrLLo*/ptrLLb*; without an engine
// loaded each call answers 0 and does nothing), and the metafile record enumerator of the export filters.
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using CalvaVex.ReportPro3;
using CalvaVex.Classmate;

namespace WelnoRix
{
	public sealed partial class Functions
	{
		/// <summary>The library's start-up call, made by the programs for each library they use.</summary>
		public static void __n9f7b49565799606c48825301()
		{
			EnsureStaticInit();
		}

		/// <summary>The module's init procedure: the RTF reader's property table starts empty.</summary>
		internal static void dz()
		{
			aPropDef = new PropDef[31];
		}

		// ---- the chart engine ----

		public static unsafe uint oNew(uint dwLLClass, uint dwLLObject, int siSizeOfCargo, uint dwValue, uint dwExtraParam)
		{
			return ptrLLoNew == null ? 0u : (*ptrLLoNew)(dwLLClass, dwLLObject, siSizeOfCargo, dwValue, dwExtraParam);
		}

		public static unsafe uint oAccess(uint dwLLObject, uint dwProperty, uint dwExtraParam)
		{
			return ptrLLoAccess == null ? 0u : (*ptrLLoAccess)(dwLLObject, dwProperty, dwExtraParam);
		}

		public static unsafe uint oAssign(uint dwLLObject, uint dwProperty, uint dwValue, uint dwExtraParam)
		{
			return ptrLLoAssign == null ? 0u : (*ptrLLoAssign)(dwLLObject, dwProperty, dwValue, dwExtraParam);
		}

		public static unsafe uint oCopy(uint dwLLOwner, uint dwLLObject, uint dwAction, uint dwParam1, uint dwParam2, uint dwParam3)
		{
			return ptrLLoCopy == null ? 0u : (*ptrLLoCopy)(dwLLOwner, dwLLObject, dwAction, dwParam1, dwParam2, dwParam3);
		}

		public static unsafe uint oDel(uint dwLLObject)
		{
			return ptrLLoDel == null ? 0u : (*ptrLLoDel)(dwLLObject);
		}

		public static unsafe int oWalk(uint dwLLObject, uint dwMethod, uint dwUdfWalk, int siLevel, int dwClassFilter, uint dwExtraParam)
		{
			return ptrLLoWalk == null ? 0 : (*ptrLLoWalk)(dwLLObject, dwMethod, dwUdfWalk, siLevel, dwClassFilter, dwExtraParam);
		}

		public static unsafe int bMove(uint dwLLBusiness, int liDirection, int siRepeat)
		{
			return ptrLLbMove == null ? 0 : (*ptrLLbMove)(dwLLBusiness, liDirection, siRepeat);
		}

		public static unsafe int bStabilize(uint dwLLBusiness, int siStabilizeAll)
		{
			return ptrLLbStabilize == null ? 0 : (*ptrLLbStabilize)(dwLLBusiness, siStabilizeAll);
		}

		public static unsafe void bDateTime2Value(double* r8DateTime, __Psz pszDateTime)
		{
			if (ptrLLbDateTime2Value != null)
			{
				(*ptrLLbDateTime2Value)(r8DateTime, pszDateTime);
			}
		}

		/// <summary>Releases the chart engine: its root object and its entry points.</summary>
		public static unsafe void LLUnregister()
		{
			if (hLL != 0u)
			{
				oDel(hLL);
				hLL = 0u;
			}
			ptrLLoNew = null;
			ptrLLoAccess = null;
			ptrLLoAssign = null;
			ptrLLoCopy = null;
			ptrLLoDel = null;
			ptrLLoWalk = null;
			ptrLLbMove = null;
			ptrLLbStabilize = null;
			ptrLLbDateTime2Value = null;
		}

		// ---- export ----

		/// <summary>EnumEnhMetaFile's callback for an export filter: sExportSelf holds the filter; each record
		/// goes to the filter's ExportRecord. A nonzero answer goes on to the next record.</summary>
		public static unsafe int rpExportMFEnumerator(void* hDC, _WINHANDLETABLE* sHTable, _winEMRUNION* sMFR, int nCount, SelfPtr* sExportSelf)
		{
			if (sExportSelf == null || sExportSelf->pSelf == System.IntPtr.Zero)
			{
				return 0;
			}
			rpExportBase oExport = GCHandle.FromIntPtr(sExportSelf->pSelf).Target as rpExportBase;
			return oExport == null ? 0 : (oExport.ExportRecord(hDC, sHTable, sMFR, nCount) ? 1 : 0);
		}
	}
}
