// rpExportHTML: the export filter that writes the report's pages as an HTML file. The dialogs offer it and
// rpPrinter's export hands it the pages: each page becomes an SVG picture of the page (in the page's own
// units), holding its texts, lines, rectangles, ellipses and polygons as the page's records draw them.
using System.Runtime.InteropServices;
using System.Net;
using Vulcan;
using Vulcan.VO;

namespace CalvaVex.ReportPro3
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public unsafe class rpExportHTML : rpExportBase
	{
		/// <summary>
		/// LineTo records give only an end point, so the start point is kept here: MoveTo sets it
		/// and LineTo advances it.
		/// </summary>
		protected int nCurrentX;
		protected int nCurrentY;
		/// <summary>
		/// This drawing state is reset for each page in ExportMF and filled by SetTextColor,
		/// SetPen, SetBrush and SetFont as the page's records select objects.
		/// </summary>
		protected uint nTextColor;
		protected _winLOGPEN sPen;
		protected _winLOGBRUSH sBrush;
		protected _winLOGFONT sFont;

		public rpExportHTML() : base()
		{
		}

		/// <summary>
		/// The save dialog offers one entry: "HTML", matching both *.HTM and *.HTML.
		/// </summary>
		public override __Array FileExtensionFilter
		{
			get
			{
				return new __Array(new __Usual[] { new __Array(new __Usual[] { "HTML", "*.HTM;*.HTML" }) });
			}
		}

		public override bool ExportMF(RPPageExportData* sPED, void* hMetaFile, int nPageNo)
		{
			// The file and the HTML header are created only with the first page; later pages find
			// hFile already set and just append their own div.
			if (hFile == null && !string.IsNullOrEmpty(cFilename))
			{
				hFile = VulcanRTFuncs.Functions.FCreate(cFilename, 0);
				WriteStream("<!DOCTYPE html>\r\n<html><head><meta charset=\"windows-1252\"><title>" + WebUtility.HtmlEncode(System.IO.Path.GetFileNameWithoutExtension(cFilename)) + "</title></head>\r\n<body style=\"background:#808080\">\r\n");
			}
			// the page's size on the screen: its width in inches (the printer's) at 96 pixels an inch
			int nDpi = System.Math.Max(1, VeltaTro.Functions.GetDeviceCaps(sPED->hPrinterDC, 88));
			// This divides by a dpi clamped to at least 1. For example, a 600 dpi printer that is
			// 5100 pixels wide gives 8.5 inches, which becomes 816 screen pixels; a width of 0
			// falls back to 794.
			double nInches = VeltaTro.Functions.GetDeviceCaps(sPED->hPrinterDC, 110) / (double)nDpi;
			// Both paper sizes are clamped to at least 1, so the height division and the viewBox
			// never see zero.
			int nWidth = System.Math.Max(1, sPED->nPaperWidth), nLength = System.Math.Max(1, sPED->nPaperLength);
			int nPixels = nInches > 0 ? (int)(nInches * 96) : 794;
			// The state is cleared so one page's pen, brush, font or colour never carries into the
			// next page; the brush starts hollow, so shapes drawn before any brush is selected
			// stay unfilled.
			sPen = default(_winLOGPEN);
			sBrush = default(_winLOGBRUSH);
			sBrush.lbStyle = 1;     // hollow
			sFont = default(_winLOGFONT);
			nTextColor = 0;
			// The viewBox uses the page's own units, so record coordinates go in unscaled. The
			// height keeps the paper's proportions: a width of 816 with a paper size of 2159 by
			// 2794 gives 816 * 2794 / 2159 = 1056.
			WriteStream("<div class=\"page\" id=\"page" + nPageNo.ToString() + "\" style=\"margin:8px auto;width:" + nPixels.ToString() + "px;background:#fff\">\r\n"
				+ "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"" + nPixels.ToString() + "\" height=\"" + ((int)((double)nPixels * nLength / nWidth)).ToString()
				+ "\" viewBox=\"0 0 " + nWidth.ToString() + " " + nLength.ToString() + "\">\r\n");
			// The closing tags are written even when playback fails, so the page's elements stay
			// closed.
			bool lOk = base.ExportMF(sPED, hMetaFile, nPageNo);
			WriteStream("</svg></div>\r\n");
			return lOk;
		}

		/// <summary>
		/// The footer is written only if a file was opened, which mirrors the header in ExportMF.
		/// </summary>
		public override bool EndDoc()
		{
			if (hFile != null)
			{
				WriteStream("</body></html>\r\n");
			}
			return base.EndDoc();
		}

		/// <summary>
		/// COLORREF keeps red in the low byte, so the bytes are reversed: 0x00336699 becomes
		/// #996633.
		/// </summary>
		static string _Color(uint nRGB)
		{
			return "#" + (nRGB & 0xFF).ToString("x2") + ((nRGB >> 8) & 0xFF).ToString("x2") + ((nRGB >> 16) & 0xFF).ToString("x2");
		}

		// the outline (the pen; PS_NULL none) and fill (the brush; BS_HOLLOW none) of a shape
		protected virtual string _Style()
		{
			// Pen style 5 gives no outline and brush style 1 gives no fill; the stroke width is at
			// least 1.
			string cStroke = sPen.lopnStyle == 5 ? "none" : _Color(sPen.lopnColor);
			string cFill = sBrush.lbStyle == 1 ? "none" : _Color(sBrush.lbColor);
			return " stroke=\"" + cStroke + "\" stroke-width=\"" + System.Math.Max(1, sPen.lopnWidth.x).ToString() + "\" fill=\"" + cFill + "\"";
		}

		public override bool ExtTextOut(int nLeft, int nTop, int nRight, int nBottom, string cString)
		{
			// A negative lfHeight still yields its size. For a font of height 0, the record's
			// bounds give the size instead: top 100 and bottom 140 give 40.
			int nHeight = System.Math.Abs(sFont.lfHeight);
			if (nHeight == 0)
			{
				nHeight = System.Math.Max(1, nBottom - nTop);
			}
			string cFace;
			// The face name is read as ANSI up to its NUL; an empty name becomes sans-serif.
			fixed (byte* pFace = sFont.lfFaceName)
			{
				cFace = Marshal.PtrToStringAnsi((System.IntPtr)pFace);
			}
			// The text-before-edge baseline puts the top of the text at the reference point.
			// Weights above 400 are written as bold, and xml:space keeps runs of spaces.
			return WriteStream("<text x=\"" + nLeft.ToString() + "\" y=\"" + nTop.ToString() + "\" dominant-baseline=\"text-before-edge\" font-family=\""
				+ WebUtility.HtmlEncode(string.IsNullOrEmpty(cFace) ? "sans-serif" : cFace) + "\" font-size=\"" + nHeight.ToString() + "\""
				+ (sFont.lfWeight > 400 ? " font-weight=\"bold\"" : "") + (sFont.lfItalic != 0 ? " font-style=\"italic\"" : "")
				+ " fill=\"" + _Color(nTextColor) + "\" xml:space=\"preserve\">" + WebUtility.HtmlEncode(cString) + "</text>\r\n");
		}

		public override bool MoveTo(int nX, int nY)
		{
			nCurrentX = nX;
			nCurrentY = nY;
			return true;
		}

		public override bool LineTo(int nX, int nY)
		{
			// With a null pen no element is written and the result is true, but the current point
			// still moves.
			bool lOk = sPen.lopnStyle == 5 || WriteStream("<line x1=\"" + nCurrentX.ToString() + "\" y1=\"" + nCurrentY.ToString() + "\" x2=\"" + nX.ToString() + "\" y2=\"" + nY.ToString()
				+ "\" stroke=\"" + _Color(sPen.lopnColor) + "\" stroke-width=\"" + System.Math.Max(1, sPen.lopnWidth.x).ToString() + "\"/>\r\n");
			nCurrentX = nX;
			nCurrentY = nY;
			return lOk;
		}

		/// <summary>
		/// A rectangle is written as a rounded one with corner radius 0.
		/// </summary>
		public override bool Rectangle(int nLeft, int nTop, int nRight, int nBottom)
		{
			return RoundRect(nLeft, nTop, nRight, nBottom, 0, 0);
		}

		/// <summary>
		/// The radii are half the corner ellipse's size: an ellipse 20 by 10 gives rx 10 and ry 5.
		/// </summary>
		public override bool RoundRect(int nLeft, int nTop, int nRight, int nBottom, int nEllipseWidth, int nEllipseHeight)
		{
			return WriteStream("<rect x=\"" + nLeft.ToString() + "\" y=\"" + nTop.ToString() + "\" width=\"" + (nRight - nLeft).ToString() + "\" height=\"" + (nBottom - nTop).ToString()
				+ "\" rx=\"" + (nEllipseWidth / 2).ToString() + "\" ry=\"" + (nEllipseHeight / 2).ToString() + "\"" + _Style() + "/>\r\n");
		}

		/// <summary>
		/// Integer halves are used: left 0 and right 101 give cx 50 and rx 50.
		/// </summary>
		public override bool Ellipse(int nLeft, int nTop, int nRight, int nBottom)
		{
			return WriteStream("<ellipse cx=\"" + ((nLeft + nRight) / 2).ToString() + "\" cy=\"" + ((nTop + nBottom) / 2).ToString() + "\" rx=\"" + ((nRight - nLeft) / 2).ToString()
				+ "\" ry=\"" + ((nBottom - nTop) / 2).ToString() + "\"" + _Style() + "/>\r\n");
		}

		/// <summary>
		/// Points are written as "x,y" pairs separated by spaces, and the trailing space is
		/// trimmed.
		/// </summary>
		public override bool Polygon(uint nCount, int* pPoints)
		{
			string cPoints = "";
			for (int i = 0; i < (int)nCount; i++)
			{
				cPoints += pPoints[2 * i].ToString() + "," + pPoints[2 * i + 1].ToString() + " ";
			}
			return WriteStream("<polygon points=\"" + cPoints.Trim() + "\"" + _Style() + "/>\r\n");
		}

		/// <summary>
		/// This is the same output as Polygon, read from the 16-bit coordinates of EMR_POLYGON16.
		/// </summary>
		public override bool Polygon16(uint nCount, short* pPoints)
		{
			string cPoints = "";
			for (int i = 0; i < (int)nCount; i++)
			{
				cPoints += pPoints[2 * i].ToString() + "," + pPoints[2 * i + 1].ToString() + " ";
			}
			return WriteStream("<polygon points=\"" + cPoints.Trim() + "\"" + _Style() + "/>\r\n");
		}

		public override bool SetTextColor(uint nRGB)
		{
			nTextColor = nRGB;
			return true;
		}

		/// <summary>
		/// This copies the selected pen's logical description into sPen, which _Style and LineTo
		/// then use.
		/// </summary>
		public override bool SetPen(void* hPen)
		{
			fixed (_winLOGPEN* p = &sPen)
			{
				VeltaTro.Functions.GetObject(hPen, sizeof(_winLOGPEN), p);
			}
			return true;
		}

		public override bool SetBrush(void* hBrush)
		{
			fixed (_winLOGBRUSH* p = &sBrush)
			{
				VeltaTro.Functions.GetObject(hBrush, sizeof(_winLOGBRUSH), p);
			}
			return true;
		}

		public override bool SetFont(void* hFont)
		{
			fixed (_winLOGFONT* p = &sFont)
			{
				VeltaTro.Functions.GetObject(hFont, sizeof(_winLOGFONT), p);
			}
			return true;
		}
	}
}
