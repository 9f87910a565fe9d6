/*
 * Displays one page of a report archive as a scalable, scrollable view. GetMetaPage reads the
 * page's enhanced metafile through rpExportRPA.ReadPage and converts its size in millimetres to
 * screen pixels. CalcPageSize then fits a frame (oPgBdr) into the client area for the current zoom
 * mode and shows or hides the scroll bars. OnEraseBackground and OnPaint draw that frame and play
 * the metafile into it, offset by the scroll position. Mouse clicks and the zoom methods step the
 * mode between whole page, page width and full size, and scroll events move nPixels2Left and
 * nPixels2Top in quarter-inch steps.
 */
#region Using Statements

using System;
using System.Runtime.InteropServices;
using Vulcan;
using CalvaVex.Classmate;
using Win32 = VeltaTro.Functions;

#endregion

namespace CalvaVex.ReportPro3
{
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class rpAViewerPage : cCustomControl
{
	/// <summary>
	/// Margin in pixels kept around a centred page; half of it (5) goes on each side.
	/// </summary>
	private const int rpAViewPage_nEDGE_SIZE = 10;
	/// <summary>
	/// Zoom modes held in nZoomMode, ordered so ZoomIn and ZoomOut can step by one: 0 fits the
	/// whole page, 1 fits the page width, 2 shows the page at its full pixel size.
	/// </summary>
	private const uint rpAViewPage_nZOOM_FIT_WHOLE = 0;
	private const uint rpAViewPage_nZOOM_FIT_WIDTH = 1;
	private const uint rpAViewPage_nZOOM_SECTION = 2;
	private const int rpAViewPage_nSB_CONTROL = 1;
	private const int RGN_DIFF = 4;
	private const int WHITE_BRUSH = 0;
	private const int BLACK_PEN = 7;
	private const uint BLACKNESS = 0x42;

	protected rpArchiveViewerControl oViewer;
	/// <summary>
	/// Frame of the visible page in client coordinates; a width below 2 means no frame has been
	/// laid out yet, which OnPaint and OnEraseBackground both check.
	/// </summary>
	protected cBoundingBox oPgBdr;
	protected int nVPixelsPerInch;
	protected int nHPixelsPerInch;
	/// <summary>
	/// Page size in screen pixels, set from the metafile by GetMetaPage; zero until a page has been
	/// read.
	/// </summary>
	protected int nPageWidth;
	protected int nPageLength;
	/// <summary>
	/// Offsets in page pixels of the part of the page scrolled off to the left and top; zero when
	/// the page is not scrolled.
	/// </summary>
	protected int nPixels2Left;
	protected int nPixels2Top;
	protected uint nZoomMode;
	protected cVerticalScrollBar oVScrollBar;
	protected cHorizontalScrollBar oHScrollBar;
	protected cPointer oNormalPointer;
	protected cPointer oZoomPointer;
	/// <summary>
	/// Unmanaged buffer allocated in the constructor, filled by rpExportRPA.ReadPage and freed in
	/// Destroy.
	/// </summary>
	protected unsafe RPAPageExportData* sPED;
	public int nPageNo;

	protected unsafe void* hMetaFile;

	/// <summary>rpAViewerPage(oViewer): one page view of the archive viewer, with its scroll bars (shown when
	/// the page is zoomed) and its pointers (the zoom pointer over the page).</summary>
	[Vulcan.Internal.ClipperCallingConvention(new string[] { "oViewer" })]
	public unsafe rpAViewerPage(params __Usual[] args) : base(new __Usual[] { args != null && args.Length > 0 ? args[0] : __Usual._NIL, (__Usual)100 })
	{
		// Only an rpArchiveViewerControl is kept; any other first argument leaves oViewer null,
		// and GetMetaPage then reads nothing.
		oViewer = args != null && args.Length > 0 ? __Usual.ToObject(args[0]) as rpArchiveViewerControl : null;
		oPgBdr = new cBoundingBox(new __Usual[0]);
		nPageNo = 1;
		// The scroll bars are made after the base window, so OnSize must not lay out the page
		// before they exist.
		oVScrollBar = new cVerticalScrollBar(__Usual.op_Implicit((object)this), 101, new cPoint(0, 0), new cDimension(16, 100));
		oHScrollBar = new cHorizontalScrollBar(__Usual.op_Implicit((object)this), 102, new cPoint(0, 0), new cDimension(100, 16));
		oNormalPointer = new cPointer((IntPtr)32512);      // IDC_ARROW
		oZoomPointer = new cPointer((IntPtr)32515);        // IDC_CROSS
		void* hDC = Win32.GetDC(null);
		// Clamped to at least 4 so the quarter-inch scroll step (pixels per inch / 4) is at least
		// 1 and never divides by zero; at 96 dpi the step is 24 pixels.
		nHPixelsPerInch = Math.Max(4, Win32.GetDeviceCaps(hDC, 88));      // LOGPIXELSX
		nVPixelsPerInch = Math.Max(4, Win32.GetDeviceCaps(hDC, 90));      // LOGPIXELSY
		Win32.ReleaseDC(null, hDC);
		// Zeroed so the export data starts empty before the first ReadPage.
		sPED = (RPAPageExportData*)Marshal.AllocHGlobal(sizeof(RPAPageExportData));
		*sPED = default(RPAPageExportData);
	}

	/// <summary>Shows page nPage of the archive: its metafile is read from the archive and the page's size on
	/// the screen taken from the metafile's size in millimetres.</summary>
	public virtual unsafe void GetMetaPage(int nPage)
	{
		nPageNo = nPage;
		// The previous page's metafile is deleted before a new one is read, so switching pages
		// does not leave handles behind.
		if (hMetaFile != null)
		{
			Win32.DeleteEnhMetaFile(hMetaFile);
			hMetaFile = null;
		}
		// With no viewer or file name the page stays blank and nPageWidth and nPageLength keep
		// their old values.
		if (oViewer == null || string.IsNullOrEmpty(oViewer.cFileName))
		{
			return;
		}
		hMetaFile = rpExportRPA.ReadPage(oViewer.cFileName, nPage, sPED);
		sPED->hMetaFile = hMetaFile;
		if (hMetaFile != null)
		{
			byte* pHeader = stackalloc byte[108];
			Win32.GetEnhMetaFileBits(hMetaFile, 108, pHeader);
			// Ints 20 and 21 are byte offsets 80 and 84 of the 108-byte header.
			int nMMWidth = ((int*)pHeader)[20], nMMLength = ((int*)pHeader)[21];     // szlMillimeters
			// Millimetres to pixels at 25.4 mm per inch: a 210 mm width at 96 dpi gives 210 * 96 /
			// 25.4 = 793.7, truncated to 793.
			nPageWidth = (int)(nMMWidth * nHPixelsPerInch / 25.4);
			nPageLength = (int)(nMMLength * nVPixelsPerInch / 25.4);
		}
	}

	/// <summary>The page's metafile played into the page's frame.</summary>
	public override unsafe int OnPaint(cEvent oEvent)
	{
		int nResult = base.OnPaint(oEvent);
		// Nothing is played until a page is loaded and CalcPageSize has laid out a frame.
		if (hMetaFile != null && oPgBdr.Width > 1)
		{
			void* hDC = Win32.GetDC((void*)Handle());
			Vulcan.VO._winRECT sRect;
			// Shifting the origin by the scroll offsets moves the hidden part above and to the
			// left of the frame.
			sRect.left = oPgBdr.Left - nPixels2Left;
			sRect.top = oPgBdr.Top - nPixels2Top;
			// In the zoomed modes the target is never smaller than the page's pixel size, so the
			// metafile is drawn at full scale; in fit-whole mode it is squeezed into the frame.
			sRect.right = sRect.left + Math.Max(oPgBdr.Width, nZoomMode == rpAViewPage_nZOOM_FIT_WHOLE ? 0 : nPageWidth);
			sRect.bottom = sRect.top + Math.Max(oPgBdr.Height, nZoomMode == rpAViewPage_nZOOM_FIT_WHOLE ? 0 : nPageLength);
			Win32.PlayEnhMetaFile(hDC, hMetaFile, &sRect);
			Win32.ReleaseDC((void*)Handle(), hDC);
		}
		return nResult;
	}

	public override unsafe bool Destroy()
	{
		// Both resources are set to null after release, so a second call frees nothing twice.
		if (hMetaFile != null)
		{
			Win32.DeleteEnhMetaFile(hMetaFile);
			hMetaFile = null;
		}
		if (sPED != null)
		{
			Marshal.FreeHGlobal((IntPtr)sPED);
			sPED = null;
		}
		return base.Destroy();
	}

	/// <summary>
	/// Lays out oPgBdr for the client area and the current zoom mode and sets up the scroll bars;
	/// called from OnSize, ZoomIn and ZoomOut.
	/// </summary>
	public virtual void CalcPageSize()
	{
		cBoundingBox oArea;
		int nWidth, nLength;
		int nWidth2, nLength2;
		int nViewWidth, nViewLength;
		int nVisibleLength;
		cRange oRange;
		cDimension oSize;
		double nPixelRatio;

		oArea = CanvasArea;
		nWidth = oArea.Width;
		nLength = oArea.Height;
		nWidth2 = nWidth - rpAViewPage_nEDGE_SIZE;
		nLength2 = nLength - rpAViewPage_nEDGE_SIZE;
		// A page that fits inside the margins is centred at full size and the mode falls back to
		// fit-whole, so zooming has no effect on small pages.
		if (nPageWidth <= nWidth2 && nPageLength <= nLength2)
		{
			oPgBdr.Left = (nWidth2 - nPageWidth) / 2 + rpAViewPage_nEDGE_SIZE / 2;
			oPgBdr.Top = (nLength2 - nPageLength) / 2 + rpAViewPage_nEDGE_SIZE / 2;
			oPgBdr.Right = oPgBdr.Left + nPageWidth;
			oPgBdr.Bottom = oPgBdr.Top + nPageLength;
			nPixels2Left = 0;
			nPixels2Top = 0;
			nZoomMode = rpAViewPage_nZOOM_FIT_WHOLE;
			oHScrollBar.Hide();
			oVScrollBar.Hide();
		}
		else
		{
			if (nZoomMode == rpAViewPage_nZOOM_FIT_WHOLE)
			{
				// Shrinks the page to the width first, then to the height if it is still too tall,
				// keeping its aspect: a 793 x 1122 page in an 800 x 600 area gives 790 wide and
				// 1117 long, too long, so 590 long and 793 * 590 / 1122 = 416 wide, placed at left
				// 192, top 5.
				nViewWidth = Math.Min(nPageWidth, nWidth2);
				nViewLength = (int)(nPageLength * (nViewWidth / (double)nPageWidth));
				if (nViewLength > nLength2)
				{
					nViewLength = nLength2;
					nViewWidth = (int)(nPageWidth * (nViewLength / (double)nPageLength));
				}
				oPgBdr.Left = (nWidth2 - nViewWidth) / 2 + rpAViewPage_nEDGE_SIZE / 2;
				oPgBdr.Top = (nLength2 - nViewLength) / 2 + rpAViewPage_nEDGE_SIZE / 2;
				oPgBdr.Right = oPgBdr.Left + nViewWidth;
				oPgBdr.Bottom = oPgBdr.Top + nViewLength;
				nPixels2Left = 0;
				nPixels2Top = 0;
				oHScrollBar.Hide();
				oVScrollBar.Hide();
			}
			else
			{
				// Fit-width mode, or full-size mode when the page is no wider than the area, uses
				// only a vertical scroll bar.
				if (nZoomMode == rpAViewPage_nZOOM_FIT_WIDTH || nPageWidth <= nWidth2)
				{
					oHScrollBar.Hide();
					nViewWidth = nWidth;
					nPixelRatio = (double)nViewWidth / (double)nPageWidth;
					nViewLength = (int)(nPageLength * nPixelRatio);
					// Page too long for the area: the scroll bar's width is taken from the view,
					// and the range counts the hidden length in quarter-inch steps.
					if (nViewLength > nLength)
					{
						oSize = oVScrollBar.Size;
						nViewWidth = nWidth - oSize.Width;
						nViewLength = nLength;
						nPixelRatio = nPageWidth / (double)nViewWidth;
						nVisibleLength = (int)Math.Round(nViewLength * nPixelRatio, MidpointRounding.AwayFromZero);
						oVScrollBar.Origin = new cPoint(new __Usual[] { nWidth - oSize.Width, 0 });
						oVScrollBar.Size = new cDimension(new __Usual[] { oSize.Width, nLength });
						// At 96 dpi with a 16-pixel bar: 784 wide, visible length round(600 * 793
						// / 784) = 607, range 1 to (1122 - 607) / 24 = 21, never below 1.
						oVScrollBar.Range = new cRange(new __Usual[] { 1, Math.Max(1, (nPageLength - nVisibleLength) / (nVPixelsPerInch / 4)) });
						// Scroll positions are one-based: offset 0 is position 1, and each quarter
						// inch of offset adds one.
						oVScrollBar.Position = nPixels2Top / (nVPixelsPerInch / 4) + 1;
						oRange = oVScrollBar.Range;
						// At either end of the range the offset snaps to 0 or to the last visible
						// stretch, so the page's top or bottom lines up exactly despite the
						// integer steps.
						if (oVScrollBar.Position == 1)
						{
							nPixels2Top = 0;
						}
						else
						{
							if (oVScrollBar.Position == oRange.Max)
							{
								nPixels2Top = nPageLength - nVisibleLength;
							}
						}
						oVScrollBar.Show(rpAViewPage_nSB_CONTROL);
					}
					else
					{
						oVScrollBar.Hide();
					}
					oPgBdr.Left = 0;
					// A page shorter than the area is centred vertically; a longer one starts at
					// the top.
					oPgBdr.Top = Math.Max(0, (nLength - nViewLength) / 2);
					oPgBdr.Right = oPgBdr.Left + nViewWidth;
					oPgBdr.Bottom = oPgBdr.Top + nViewLength;
					nPixels2Left = 0;
				}
				else
				{
					// Full-size mode on a page wider than the area: both scroll bars are shown,
					// and the frame fills the space left between them.
					oSize = oVScrollBar.Size;
					nViewWidth = nWidth - oSize.Width - 1;
					oSize = oHScrollBar.Size;
					nViewLength = nLength - oSize.Height;
					oPgBdr.Left = 0;
					oPgBdr.Top = 0;
					oPgBdr.Right = oPgBdr.Left + nViewWidth;
					oPgBdr.Bottom = oPgBdr.Top + nViewLength;
					oSize = oVScrollBar.Size;
					oVScrollBar.Origin = new cPoint(new __Usual[] { nWidth - oSize.Width, 0 });
					// Each bar is shortened by a bar thickness so the two do not overlap in the
					// corner.
					oVScrollBar.Size = new cDimension(new __Usual[] { oSize.Width, nLength - oSize.Width });
					oSize = oHScrollBar.Size;
					oHScrollBar.Origin = new cPoint(new __Usual[] { 0, nLength - oSize.Height });
					oHScrollBar.Size = new cDimension(new __Usual[] { nWidth - oSize.Height, oSize.Height });
					// Ranges count the overflow beyond the margin-reduced area in quarter-inch
					// steps.
					oHScrollBar.Range = new cRange(new __Usual[] { 1, (nPageWidth - nWidth2) / (nHPixelsPerInch / 4) });
					oVScrollBar.Range = new cRange(new __Usual[] { 1, (nPageLength - nLength2) / (nVPixelsPerInch / 4) });
					oHScrollBar.Position = nPixels2Left / (nHPixelsPerInch / 4) + 1;
					oVScrollBar.Position = nPixels2Top / (nVPixelsPerInch / 4) + 1;
					oRange = oHScrollBar.Range;
					// As in the vertical-only case, end positions snap the offsets to the page
					// edges.
					if (oHScrollBar.Position == 1)
					{
						nPixels2Left = 0;
					}
					else
					{
						if (oHScrollBar.Position == oRange.Max)
						{
							nPixels2Left = nPageWidth - nViewWidth;
						}
					}
					oRange = oVScrollBar.Range;
					if (oVScrollBar.Position == 1)
					{
						nPixels2Top = 0;
					}
					else
					{
						if (oVScrollBar.Position == oRange.Max)
						{
							nPixels2Top = nPageLength - nViewLength;
						}
					}
					oHScrollBar.Show(rpAViewPage_nSB_CONTROL);
					oVScrollBar.Show(rpAViewPage_nSB_CONTROL);
				}
			}
		}
	}

	/// <summary>
	/// Zooms around the clicked point: the left button zooms in one step, the right button out one
	/// step, and only clicks inside the page frame count. Where the mode change allows, the same
	/// page row stays under the pointer.
	/// </summary>
	public virtual void MouseZoom(cMouseEvent oEvent)
	{
		cPoint oPt;
		double nRatio;
		int nNewX;
		int nNewY;
		int nOldY;

		oPt = oEvent.Position;
		if (oPgBdr.PointInside(oPt))
		{
			if (oEvent.IsLeftButton)
			{
				if (nZoomMode == rpAViewPage_nZOOM_FIT_WHOLE)
				{
					// Ratio of page pixels to frame pixels, never below 1; the clicked y is turned
					// into a page row before the zoom changes the frame.
					nRatio = Math.Max(1, (double)nPageWidth / (double)oPgBdr.Width);
					nOldY = oPt.Y - oPgBdr.Top;
					nNewY = (int)Math.Round(nOldY * nRatio, MidpointRounding.AwayFromZero);
					ZoomIn(false);
					nRatio = Math.Max(1, (double)nPageWidth / (double)oPgBdr.Width);
					nOldY = oPt.Y - oPgBdr.Top;
					// The new offset puts that same row back under the pointer and is then clamped
					// so the view neither runs past the page's end nor goes above its top.
					nPixels2Top = nNewY - (int)Math.Round(nOldY * nRatio, MidpointRounding.AwayFromZero);
					nPixels2Top = Math.Min(nPixels2Top, nPageLength - (int)(oPgBdr.Height * nRatio));
					nPixels2Top = Math.Max(0, nPixels2Top);
					oVScrollBar.Position = nPixels2Top / (nVPixelsPerInch / 4) + 1;
					Repaint();
					UpdateWindow();
				}
				else
				{
					// From fit-width, x and y become page pixels (adding the current vertical
					// offset), and the offsets are chosen so that point stays under the pointer at
					// full size; left clicks at full size do nothing.
					if (nZoomMode == rpAViewPage_nZOOM_FIT_WIDTH)
					{
						nRatio = Math.Max(1, (double)nPageWidth / (double)oPgBdr.Width);
						nNewX = (int)Math.Round((oPt.X - oPgBdr.Left) * nRatio, MidpointRounding.AwayFromZero);
						nNewY = (int)Math.Round((oPt.Y - oPgBdr.Top) * nRatio, MidpointRounding.AwayFromZero) + nPixels2Top;
						ZoomIn(false);
						nPixels2Left = Math.Max(0, nNewX - oPt.X);
						nPixels2Top = Math.Max(0, nNewY - oPt.Y);
						oHScrollBar.Position = nPixels2Left / (nHPixelsPerInch / 4) + 1;
						oVScrollBar.Position = nPixels2Top / (nVPixelsPerInch / 4) + 1;
						Repaint();
						UpdateWindow();
					}
				}
			}
			else
			{
				if (oEvent.IsRightButton)
				{
					// A right click at full size goes back to fit-width and keeps the row under
					// the pointer; from fit-width it goes to fit-whole and repaints.
					if (nZoomMode == rpAViewPage_nZOOM_SECTION)
					{
						nNewY = oPt.Y - oPgBdr.Top;
						nOldY = nNewY + nPixels2Top;
						ZoomOut(false);
						nRatio = Math.Max(1, (double)nPageWidth / (double)oPgBdr.Width);
						nPixels2Top = nOldY - (int)Math.Round(nNewY * nRatio, MidpointRounding.AwayFromZero);
						nPixels2Top = Math.Min(nPixels2Top, nPageLength -
										(int)Math.Round(oPgBdr.Height * nRatio, MidpointRounding.AwayFromZero));
						nPixels2Top = Math.Max(0, nPixels2Top);
						oVScrollBar.Position = nPixels2Top / (nVPixelsPerInch / 4) + 1;
						Repaint();
						UpdateWindow();
					}
					else
					{
						if (nZoomMode == rpAViewPage_nZOOM_FIT_WIDTH)
						{
							ZoomOut(true);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Steps nZoomMode up by one and lays out the page again; returns false at full size, where
	/// nothing changes. MouseZoom passes false because it sets the offset and repaints itself.
	/// </summary>
	public virtual bool ZoomIn(bool lRepaint)
	{
		bool lReturn;
		if (nZoomMode < rpAViewPage_nZOOM_SECTION)
		{
			nZoomMode++;
			CalcPageSize();
			if (lRepaint)
			{
				Repaint();
				UpdateWindow();
			}
			lReturn = true;
		}
		else
		{
			lReturn = false;
		}

		return lReturn;
	}

	/// <summary>
	/// Fills the background only outside the page frame, so the area the metafile covers is not
	/// blanked first, then draws a one-pixel black border; in fit-whole mode a 2-pixel shadow is
	/// added along the bottom and right. Returning 1 tells Windows the background has been erased.
	/// </summary>
	public override unsafe int OnEraseBackground(cEvent oEvent)
	{
		void* hDC;
		void* hOuterRgn;
		void* hOuterRgn2;
		void* hInnerRgn;
		cBoundingBox oArea;

		hDC = (void*)oEvent.wParam;
		oArea = CanvasArea;
		hOuterRgn = Win32.CreateRectRgn(oArea.Left, oArea.Top, oArea.Right, oArea.Bottom);
		// No frame yet: the whole client area is filled.
		if (oPgBdr.Width < 2 || oPgBdr.Height < 2)
		{
			Win32.FillRgn(hDC, hOuterRgn, oBkGndBrush.Handle());
			Win32.DeleteObject(hOuterRgn);
		}
		else
		{
			hInnerRgn = Win32.CreateRectRgn(oPgBdr.Left, oPgBdr.Top, oPgBdr.Right, oPgBdr.Bottom);
			hOuterRgn2 = Win32.CreateRectRgn(0, 0, 0, 0);
			// RGN_DIFF leaves the outer area minus the page rectangle.
			Win32.CombineRgn(hOuterRgn2, hOuterRgn, hInnerRgn, RGN_DIFF);
			Win32.FillRgn(hDC, hOuterRgn2, oBkGndBrush.Handle());
			Win32.DeleteObject(hOuterRgn);
			Win32.DeleteObject(hInnerRgn);
			Win32.DeleteObject(hOuterRgn2);
			Win32.SelectObject(hDC, Win32.GetStockObject(WHITE_BRUSH));
			Win32.SelectObject(hDC, Win32.GetStockObject(BLACK_PEN));
			Win32.Rectangle(hDC, oPgBdr.Left - 1, oPgBdr.Top - 1, oPgBdr.Right + 1, oPgBdr.Bottom + 1);
			if (nZoomMode == rpAViewPage_nZOOM_FIT_WHOLE)
			{
				Win32.PatBlt(hDC, oPgBdr.Left + 2, oPgBdr.Bottom + 1, oPgBdr.Right - oPgBdr.Left + 1, 2, BLACKNESS);
				Win32.PatBlt(hDC, oPgBdr.Right + 1, oPgBdr.Top + 1, 2, oPgBdr.Bottom - oPgBdr.Top + 1, BLACKNESS);
			}
		}

		return 1;
	}

	/// <summary>
	/// Double clicks zoom the same way as single clicks, before the base handler runs.
	/// </summary>
	public override int OnMouseButtonDoubleClick(cMouseEvent oEvent)
	{
		MouseZoom(oEvent);

		return base.OnMouseButtonDoubleClick(oEvent);
	}

	public override int OnMouseButtonDown(cMouseEvent oEvent)
	{
		MouseZoom(oEvent);

		return base.OnMouseButtonDown(oEvent);
	}

	public override int OnMouseMove(cMouseEvent oEvent)
	{
		// Cross pointer over the page, where clicks zoom; arrow elsewhere.
		if (oPgBdr.PointInside(oEvent.Position))
		{
			Pointer = oZoomPointer;
		}
		else
		{
			Pointer = oNormalPointer;
		}

		return base.OnMouseMove(oEvent);
	}

	/// <summary>
	/// Moves a scroll offset by the change in scroll position times a quarter inch, clamps it to
	/// the page, and repaints the frame only when the offset changed. Always returns 0.
	/// </summary>
	public override int OnScrollBarChange(cScrollBarChangeEvent oEvent)
	{
		int nDelta;
		int nPixels2TopOld;
		double nPixelRatio;
		cRange oRange;

		if (oEvent.IsVerticalScroll)
		{
			// Delta in scroll units: a move from position 3 to 4 shifts the offset by 24 pixels at
			// 96 dpi.
			nDelta = oEvent.ToPosition - oVScrollBar.Position;
			nPixels2TopOld = nPixels2Top;
			if (nZoomMode == rpAViewPage_nZOOM_FIT_WIDTH)
			{
				// In fit-width mode the frame is scaled, so its height is converted to page pixels
				// for the clamp; at full size the ratio is 1.
				nPixelRatio = (double)nPageWidth / (double)oPgBdr.Width;
			}
			else
			{
				nPixelRatio = 1.0;
			}
			nPixels2Top = Math.Max(0, nPixels2Top + (int)Math.Round((double)(nVPixelsPerInch / 4) * nDelta, MidpointRounding.AwayFromZero));
			nPixels2Top = Math.Min(nPageLength - (int)Math.Round(oPgBdr.Height * nPixelRatio, MidpointRounding.AwayFromZero), nPixels2Top);
			base.OnScrollBarChange(oEvent);
			oRange = oVScrollBar.Range;
			// After the base handler, end positions snap the offset to the top or to the last
			// visible stretch.
			if (oVScrollBar.Position == 1)
			{
				nPixels2Top = 0;
			}
			else
			{
				if (oVScrollBar.Position == oRange.Max)
				{
					nPixels2Top = nPageLength - (int)Math.Round(oPgBdr.Height * nPixelRatio, MidpointRounding.AwayFromZero);
				}
			}

			if (nPixels2Top != nPixels2TopOld)
			{
				RepaintBoundingBox(oPgBdr);
			}
		}
		else
		{
			nDelta = oEvent.ToPosition - oHScrollBar.Position;
			// Here nPixels2TopOld holds the previous horizontal offset.
			nPixels2TopOld = nPixels2Left;
			nPixels2Left = Math.Max(0, nPixels2Left + nHPixelsPerInch / 4 * nDelta);
			nPixels2Left = Math.Min(nPageWidth - oPgBdr.Width, nPixels2Left);
			base.OnScrollBarChange(oEvent);
			oRange = oHScrollBar.Range;
			if (oHScrollBar.Position == 1)
			{
				nPixels2Left = 0;
			}
			else
			{
				if (oHScrollBar.Position == oRange.Max)
				{
					nPixels2Left = nPageWidth - oPgBdr.Width;
				}
			}

			if (nPixels2Left != nPixels2TopOld)
			{
				RepaintBoundingBox(oPgBdr);
			}
		}

		return 0;
	}

	public override int OnSize(cSizeEvent oEvent)
	{
		if (oVScrollBar != null)    // not while the page's window is being made (its scroll bars come after it)
		{
			CalcPageSize();
		}

		return base.OnSize(oEvent);
	}

	/// <summary>
	/// Steps nZoomMode down by one and lays out the page again; returns false in fit-whole mode,
	/// where nothing changes.
	/// </summary>
	public virtual bool ZoomOut(bool lRepaint)
	{
		bool lReturn;
		if (nZoomMode != rpAViewPage_nZOOM_FIT_WHOLE)
		{
			nZoomMode--;
			CalcPageSize();
			if (lRepaint)
			{
				Repaint();
				UpdateWindow();
			}
			lReturn = true;
		}
		else
		{
			lReturn = false;
		}

		return lReturn;
	}
}
}
