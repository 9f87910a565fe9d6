// rpExportPDF: the export filter that writes the report's pages as a PDF file through the PDF engine
// (wpdfcontrol.dll, the WPDF_* calls of WelnoRix.Functions): a document begun with the first page, each page
// of the paper's size (in points) with the page's metafile drawn onto it and a bookmark naming the page, the
// document ended by EndDoc.
using System;
using System.Runtime.InteropServices;
using Vulcan;
using WelnoRix;

namespace CalvaVex.ReportPro3
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public unsafe class rpExportPDF : rpExportBase
	{
		protected int nPDF;

		public rpExportPDF() : base()
		{
		}

		public override __Array FileExtensionFilter
		{
			get
			{
				return new __Array(new __Usual[] { new __Array(new __Usual[] { "PDF", "*.PDF" }) });
			}
		}

		public override bool ExportMF(RPPageExportData* sPED, void* hMetaFile, int nPageNo)
		{
			if (nPDF == 0)
			{
				nPDF = Functions.WPDF_Initialize();
				IntPtr pszFile = Marshal.StringToHGlobalAnsi(cFilename);
				bool lOk = nPDF != 0 && Functions.WPDF_BeginDoc(nPDF, pszFile, 0) != 0;
				Marshal.FreeHGlobal(pszFile);
				if (!lOk)
				{
					return false;
				}
			}
			// the paper in points: its size in inches (the printer's) at 72 points an inch
			int nDpiX = Math.Max(1, VeltaTro.Functions.GetDeviceCaps(sPED->hPrinterDC, 88)), nDpiY = Math.Max(1, VeltaTro.Functions.GetDeviceCaps(sPED->hPrinterDC, 90));
			int nWidth = VeltaTro.Functions.GetDeviceCaps(sPED->hPrinterDC, 110) * 72 / nDpiX;
			int nHeight = VeltaTro.Functions.GetDeviceCaps(sPED->hPrinterDC, 111) * 72 / nDpiY;
			Functions.WPDF_StartPageEx(nPDF, nWidth, nHeight, 0);
			Functions.WPDF_DrawMetafile(nPDF, hMetaFile, 0, 0, nWidth, nHeight);
			IntPtr pszName = Marshal.StringToHGlobalAnsi(PririZa.Functions.rpLangString(4102u) + " " + nPageNo.ToString());
			Functions.WPDF_Bookmark(nPDF, 0, 0, pszName);
			Marshal.FreeHGlobal(pszName);
			Functions.WPDF_EndPage(nPDF);
			return true;
		}

		public override bool EndDoc()
		{
			if (nPDF != 0)
			{
				Functions.WPDF_EndDoc(nPDF);
				Functions.WPDF_Finalize(nPDF);
				nPDF = 0;
			}
			return base.EndDoc();
		}
	}
}
