// rpExportBase: the pages of an export. cPrinter's _ExportDoc hands each recorded page (an enhanced
// metafile) to ExportMF, which plays its records through WelnoRix.Functions.rpExportMFEnumerator into
// ExportRecord; the filters (RTF, ASCII, ...) write what the drawing calls of the records give them.
// ExportRecord turns each record into the drawing call it stands for.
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
			if (hFile == null && !string.IsNullOrEmpty(cFilename))
			{
				hFile = VulcanRTFuncs.Functions.FCreate(cFilename, 0);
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
			int* p = (int*)sMFR;
			switch (sMFR->sEMR.iType)
			{
				case 84:    // EMR_EXTTEXTOUTW
					_winEMREXTTEXTOUT* t = &sMFR->sEMRExtTextOut;
					string cText = new string((char*)((byte*)sMFR + t->emrtext.offString), 0, (int)t->emrtext.nChars);
					return ExtTextOut(t->emrtext.ptlReference.x, t->emrtext.ptlReference.y, t->rclBounds.right, t->rclBounds.bottom, cText);
				case 27:    // EMR_MOVETOEX
					return MoveTo(p[2], p[3]);
				case 54:    // EMR_LINETO
					return LineTo(p[2], p[3]);
				case 43:    // EMR_RECTANGLE
					return Rectangle(p[2], p[3], p[4], p[5]);
				case 42:    // EMR_ELLIPSE
					return Ellipse(p[2], p[3], p[4], p[5]);
				case 44:    // EMR_ROUNDRECT
					return RoundRect(p[2], p[3], p[4], p[5], p[6], p[7]);
				case 3:     // EMR_POLYGON
					return Polygon((uint)p[6], p + 7);
				case 86:    // EMR_POLYGON16
					return Polygon16((uint)p[6], (short*)(p + 7));
				case 24:    // EMR_SETTEXTCOLOR
					return SetTextColor((uint)p[2]);
				case 22:    // EMR_SETTEXTALIGN: TA_CENTER 6, TA_RIGHT 2
					return SetAlignment((p[2] & 6) == 6 ? 1 : (p[2] & 6) == 2 ? 2 : 0);
				case 38:    // EMR_CREATEPEN, EMR_CREATEBRUSHINDIRECT, EMR_EXTCREATEFONTINDIRECTW, EMR_DELETEOBJECT: the handle table
				case 39:
				case 82:
				case 40:
					VeltaTro.Functions.PlayEnhMetaFileRecord(hDC, sHTable, (_WINENHMETARECORD*)sMFR, (uint)nCount);
					return true;
				case 37:    // EMR_SELECTOBJECT
					uint ih = (uint)p[2];
					void* hObject = (ih & 0x80000000u) != 0 ? VeltaTro.Functions.GetStockObject((int)(ih & 0x7FFFFFFFu))
						: ih < (uint)nCount ? (&sHTable->objectHandle)[ih] : null;
					switch (VeltaTro.Functions.GetObjectType(hObject))
					{
						case 1: return SetPen(hObject);
						case 2: return SetBrush(hObject);
						case 6: return SetFont(hObject);
					}
					return true;
				case 81:    // EMR_STRETCHDIBITS
					_winEMRSTRETCHDIBITS* d = &sMFR->sEMRStretchDIBits;
					return StretchDIB(d->xDest, d->yDest, d->cxDest, d->cyDest, (_WINBITMAPINFO*)((byte*)sMFR + d->offBmiSrc), d->cbBmiSrc,
						(byte*)sMFR + d->offBitsSrc, d->cbBitsSrc, d);
			}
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
