// rpExportBase: the pages of an export. cPrinter's _ExportDoc hands each recorded page (an enhanced
// metafile) to ExportMF, which plays its records through WelnoRix.Functions.rpExportMFEnumerator into
// ExportRecord; the filters (RTF, ASCII, ...) write what the drawing calls of the records give them.
// ExportRecord's translation of the records into those calls is issue 23's part; here it passes each record.
using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using CalvaVex.Classmate;

namespace CalvaVex.ReportPro3
{
	public unsafe partial class rpExportBase
	{
		public static implicit operator __Usual(rpExportBase o) { return __Usual.op_Implicit((object)o); }

		/// <summary>Plays the page's metafile record by record into ExportRecord.</summary>
		public virtual bool ExportMF(RPPageExportData* sPED, void* hMetaFile, int nPageNo)
		{
			if (hMetaFile == null || WelnoRix.Functions.ptrrpExportMFEnumerator == null)
			{
				return false;
			}
			if (sSelf == null)
			{
				gch = GCHandle.Alloc(this);
				sSelf = (SelfPtr*)Marshal.AllocHGlobal(sizeof(SelfPtr));
				sSelf->pSelf = GCHandle.ToIntPtr(gch);
			}
			void* pProc = (void*)Marshal.GetFunctionPointerForDelegate(WelnoRix.Functions.ptrrpExportMFEnumerator);
			return VeltaTro.Functions.EnumEnhMetaFile(null, hMetaFile, pProc, sSelf, null);
		}

		/// <summary>One record of a page's metafile; true goes on to the next one.</summary>
		public virtual bool ExportRecord(void* hDC, _WINHANDLETABLE* sHTable, _winEMRUNION* sMFR, int nCount)
		{
			return true;
		}

		/// <summary>Releases the filter's handle on itself (the enumerator's way back to it).</summary>
		public virtual bool Destroy()
		{
			if (sSelf != null)
			{
				Marshal.FreeHGlobal((IntPtr)sSelf);
				sSelf = null;
			}
			if (gch.IsAllocated)
			{
				gch.Free();
			}
			return true;
		}
	}
}
