/*
 * Shows one page that a cPrinter recorded as an enhanced metafile, at one of three zoom levels:
 * the whole page fitted (0), the page width fitted with vertical scrolling (1), or full screen
 * size with both scroll bars (2). GetMetaPage loads a page and converts its size from device
 * pixels to screen pixels. CalcPageSize then lays out oPgBdr, the client rectangle that shows the
 * page, and sets up the scroll bars. OnEraseBackground paints the area around oPgBdr and frames
 * it, and OnPaint plays the metafile shifted by nPixels2Left and nPixels2Top. Mouse clicks and
 * scroll bar changes change the zoom mode or these offsets, and calls to CalcPageSize rebuild the
 * layout before repainting.
 */
using System;
using System.Runtime.InteropServices;
using Vulcan;
using CalvaVex.Classmate;

namespace CalvaVex.Classmate
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class cPreviewPage : cCustomControl
	{
		
		// Win32 constants
		private const int RGN_DIFF = 4;
		private const int WHITE_BRUSH = 0;
		private const int BLACK_PEN = 7;
		private const uint BLACKNESS = 0x42;
		
		// Fields
		protected cPrinter oPrinter;
		/// <summary>
		/// Client-coordinate rectangle where the page, or while scrolling its visible part, is
		/// drawn; only CalcPageSize sets it, and painting, erasing and hit tests all read it.
		/// </summary>
		protected cBoundingBox oPgBdr;
		protected int nVPixelsPerInch;
		protected int nHPixelsPerInch;
		/// <summary>
		/// Page size at full size in screen pixels, set by GetMetaPage; zero when no page is
		/// loaded.
		/// </summary>
		protected int nPageWidth;
		protected int nPageLength;
		/// <summary>
		/// Scroll offsets in full-size page pixels; OnPaint multiplies them by the drawn scale in
		/// mode 1, uses them unchanged in mode 2, and ignores nPixels2Top in mode 0.
		/// </summary>
		protected int nPixels2Left;
		protected int nPixels2Top;
		/// <summary>
		/// 0 fits the whole page, 1 fits its width and scrolls vertically, 2 shows it at full size;
		/// ZoomIn and ZoomOut step it by one.
		/// </summary>
		protected uint nZoomMode;
		/// <summary>
		/// Set by CalcPageSize when the page fits at full size inside a 5-pixel border; while it is
		/// true, mouse zooming, ZoomIn and ZoomOut do nothing.
		/// </summary>
		protected bool lNoZoom;
		protected cVerticalScrollBar oVScrollBar;
		protected cHorizontalScrollBar oHScrollBar;
		protected cPointer oNormalPointer;
		protected cPointer oZoomPointer;
		/// <summary>
		/// Page record owned by the printer; null when no page is loaded.
		/// </summary>
		protected unsafe PrintMetaPage* sMetaPage;
		
		// the runtime's numbers (__Usual) converted as Convert converts the system's
		private static class Convert
		{
			public static int ToInt32(int n) { return n; }
			public static int ToInt32(double n) { return System.Convert.ToInt32(n); }
			public static int ToInt32(__Usual u) { return (int)u; }
			public static double ToDouble(double n) { return n; }
			public static double ToDouble(__Usual u) { return (double)u; }
			public static bool ToBoolean(bool l) { return l; }
			public static bool ToBoolean(__Usual u) { return (bool)u; }
		}
		
		private const int LOGPIXELSX = 88;
		private const int LOGPIXELSY = 90;
		
		/// <summary>cPreviewPage(oOwner, oPrinter): a view of one page that the printer recorded.</summary>
		public cPreviewPage(params __Usual[] args) : base(new __Usual[] { args.Length > 0 ? args[0] : __Usual._NIL, (__Usual)1001 })
		{
			// The printer is the second argument; without one no page can be loaded and the zoom
			// mode starts at 0.
			this.oPrinter = args.Length > 1 ? __Usual.ToObject(args[1]) as cPrinter : null;
			this.oPgBdr = new cBoundingBox();
			this.oVScrollBar = new cVerticalScrollBar(new __Usual[] { new __Usual((object)this), (__Usual)1, __Usual._NIL, (__Usual)new cDimension(new __Usual[] { (__Usual)16, (__Usual)100 }), __Usual._NIL, (__Usual)0x40000001u });
			this.oHScrollBar = new cHorizontalScrollBar(new __Usual[] { new __Usual((object)this), (__Usual)2, __Usual._NIL, (__Usual)new cDimension(new __Usual[] { (__Usual)100, (__Usual)16 }), __Usual._NIL, (__Usual)0x40000000u });
			this.oNormalPointer = new cPointer(new __Usual[] { (__Usual)(IntPtr)32512 });   // IDC_ARROW
			this.oZoomPointer = new cPointer(new __Usual[] { (__Usual)(IntPtr)32515 });     // IDC_CROSS
			unsafe
			{
				// The screen resolution is read once; every conversion from device pixels to
				// screen pixels and every quarter-inch scroll step uses it.
				void* hScreen = VeltaTro.Functions.GetDC(null);
				this.nHPixelsPerInch = VeltaTro.Functions.GetDeviceCaps(hScreen, LOGPIXELSX);
				this.nVPixelsPerInch = VeltaTro.Functions.GetDeviceCaps(hScreen, LOGPIXELSY);
				VeltaTro.Functions.ReleaseDC(null, hScreen);
			}
			// The printer's preferred starting zoom mode is clamped to the range 0 to 2.
			this.nZoomMode = this.oPrinter == null ? 0u : (uint)Math.Max(0, Math.Min(2, this.oPrinter.PreviewZoomMode));
		}
		
		/// <summary>Shows the page by number that the printer recorded; false (and nothing shown) past the last page.</summary>
		public virtual unsafe bool GetMetaPage(int nPageNo)
		{
			// A missing printer is handled like a page number past the last page: sMetaPage stays
			// null and the size becomes zero, so OnPaint draws nothing.
			this.sMetaPage = this.oPrinter == null ? null : this.oPrinter._GetMetaPage(nPageNo);
			if (this.sMetaPage == null)
			{
				this.nPageWidth = 0;
				this.nPageLength = 0;
				return false;
			}
			// the page at full size on the screen
			this.nPageWidth = this.sMetaPage->nWidth * this.nHPixelsPerInch / Math.Max(1, this.sMetaPage->nDevPixelsPerInchX);
			this.nPageLength = this.sMetaPage->nLength * this.nVPixelsPerInch / Math.Max(1, this.sMetaPage->nDevPixelsPerInchY);
			// A new page starts scrolled to its top-left corner. oPgBdr is not recomputed here, so
			// CalcPageSize must run before the new size shows in the layout.
			this.nPixels2Left = 0;
			this.nPixels2Top = 0;
			return true;
		}
		
		/// <summary>
		/// True while a page record is loaded; PageNo depends on this.
		/// </summary>
		public virtual unsafe bool HasPage
		{
			get
			{
				return this.sMetaPage != null;
			}
		}
		
		/// <summary>Lets go of the page (the printer frees it).</summary>
		public virtual unsafe void ReleaseMetaPage()
		{
			// Only the pointer is dropped; nPageWidth and nPageLength keep their last values, but
			// OnPaint checks the pointer and draws nothing.
			this.sMetaPage = null;
		}
		
		/// <summary>The page's metafile, played into the page's rectangle at the zoom and scroll position.</summary>
		public override unsafe int OnPaint(cEvent oEvent)
		{
			cHDC oHDC = new cHDC(new __Usual[0]);
			oHDC.BeginPaint(this);
			// Nothing is drawn without a page or while oPgBdr has no width; the nPageWidth check
			// also keeps the scale below from dividing by zero.
			if (this.sMetaPage != null && this.nPageWidth > 0 && this.oPgBdr.Width > 0)
			{
				// nScale maps full-size page pixels to drawn pixels: 1.0 in mode 2, otherwise the
				// drawn width over the page width. For example, an 816-pixel page fitted into 455
				// pixels gives about 0.56.
				double nScale = this.nZoomMode == 2 ? 1.0 : (double)this.oPgBdr.Width / this.nPageWidth;
				// Subtracting the scaled scroll offsets moves the page origin above or to the left
				// of oPgBdr, so the part scrolled past lies outside the box.
				int nLeft = this.oPgBdr.Left - (int)(this.nPixels2Left * (this.nZoomMode == 2 ? 1.0 : nScale));
				int nTop = this.oPgBdr.Top - (int)(this.nPixels2Top * (this.nZoomMode == 1 ? nScale : this.nZoomMode == 2 ? 1.0 : 0.0));
				// nDots converts device pixels directly to drawn pixels; for example, nScale 0.5
				// with a 96 dpi screen and a 600 dpi device gives 0.08, so a 300-device-pixel
				// margin becomes 24 pixels.
				double nDots = nScale * this.nHPixelsPerInch / Math.Max(1, this.sMetaPage->nDevPixelsPerInchX);
				Vulcan.VO._winRECT sRect;
				// The metafile is played into the printable area only: aMargins holds the left,
				// top, right and bottom margins in device pixels, and the right and bottom margins
				// are subtracted from the full width and length.
				sRect.left = nLeft + (int)(this.sMetaPage->aMargins[0] * nDots);
				sRect.top = nTop + (int)(this.sMetaPage->aMargins[1] * nDots);
				sRect.right = nLeft + (int)((this.sMetaPage->nWidth - this.sMetaPage->aMargins[2]) * nDots);
				sRect.bottom = nTop + (int)((this.sMetaPage->nLength - this.sMetaPage->aMargins[3]) * nDots);
				VeltaTro.Functions.PlayEnhMetaFile(oHDC.hDC, this.sMetaPage->hMetaFile, &sRect);
			}
			oHDC.EndPaint(this);
			return 0;
		}
		
		// Methods
		public virtual void CalcPageSize()
		{
			int nClientWidth = 0;
			int nClientHeight = 0;
			double nScrollFactor = 0;
			int nPixAdj = 0;
			int nPixHeight = 0;
			int nVisiblePixels = 0;
			cDimension oSize = default(cDimension);
			cBoundingBox oBoundingBox = default(cBoundingBox);
			cRange oRange = default(cRange);
			
			
			// All sizes below are canvas client pixels; the 10 subtracted from the width and
			// height leaves a 5-pixel border on each side.
			oBoundingBox = this.CanvasArea;
			
			nClientWidth = Convert.ToInt32(oBoundingBox.Width);
			nClientHeight = Convert.ToInt32(oBoundingBox.Height);
			
			// In the full-size case the page is centred; for example, a 600x400 page in an 800x600
			// canvas gets Left (790-600)/2+5 = 100 and Top (590-400)/2+5 = 100. Zoom is then
			// locked and the mode is reset to 0.
			if (((this.nPageWidth <= (nClientWidth - 10)) && (this.nPageLength <= (nClientHeight - 10))))
			{
				// The page fits well inside the client region. Do not scroll.
				this.oPgBdr.Left = Convert.ToInt32(((Convert.ToInt32(nClientWidth - 10) - this.nPageWidth) / 2) + 5);
				this.oPgBdr.Top = Convert.ToInt32(((Convert.ToInt32(nClientHeight - 10) - this.nPageLength) / 2) + 5);
				this.oPgBdr.Right = Convert.ToInt32(this.oPgBdr.Left + this.nPageWidth);
				this.oPgBdr.Bottom = Convert.ToInt32(this.oPgBdr.Top + this.nPageLength);
				this.nPixels2Left = 0;
				this.nPixels2Top = 0;
				this.lNoZoom = true;
				this.nZoomMode = 0;
				this.oHScrollBar.Hide();
				this.oVScrollBar.Hide();
			}
			else
			{
				// The page does not fit well inside the client region. Do zoom.
				if (this.nZoomMode == 0)
				{
					// Fit the Page to the width of the client region.
					nPixAdj = Convert.ToInt32(VulcanRTFuncs.Functions.Min(this.nPageWidth, nClientWidth - 10));
					// The height follows the width ratio. For example, an 816x1056 page in an
					// 800x600 canvas gets width 790 and height 1056*790/816 = 1022, which is too
					// tall, so the next step scales by height instead: 590 high and 816*590/1056 =
					// 455 wide.
					nPixHeight = (int)(this.nPageLength * ((double)nPixAdj / this.nPageWidth));
					
					if (nPixHeight > (nClientHeight - 10))
					{
						// Page still does not fit well inside the client region
						// Zoom the page according to its height.
						nPixHeight = nClientHeight - 10;
						nPixAdj = (int)(this.nPageWidth * ((double)nPixHeight / this.nPageLength));
					}
					
					// Center the View
					this.oPgBdr.Left = Convert.ToInt32(((Convert.ToInt32(nClientWidth - 10) - nPixAdj) / 2) + 5);
					this.oPgBdr.Top = Convert.ToInt32(((Convert.ToInt32(nClientHeight - 10) - nPixHeight) / 2) + 5);
					this.oPgBdr.Right = Convert.ToInt32(this.oPgBdr.Left + nPixAdj);
					this.oPgBdr.Bottom = Convert.ToInt32(this.oPgBdr.Top + nPixHeight);
					this.nPixels2Left = 0;
					this.nPixels2Top = 0;
					// Clearing lNoZoom lets mouse clicks and ZoomIn move on to mode 1.
					this.lNoZoom = false;
					this.oHScrollBar.Hide();
					this.oVScrollBar.Hide();
				}
				else
				{
					// Mode 2 also takes this branch when the page is no wider than the canvas less
					// its border, so such a page is laid out fitted to width while nZoomMode stays
					// 2.
					if ((this.nZoomMode == 1) || (this.nPageWidth <= (nClientWidth - 10)))
					{
						// Fit the Page to the width of the client region.
						this.oHScrollBar.Hide();
						nPixAdj = Convert.ToInt32(nClientWidth);
						// Here nScrollFactor is drawn pixels per page pixel; further down it is
						// reassigned as the inverse.
						nScrollFactor = (double)nPixAdj / this.nPageWidth;
						
						nPixHeight = (int)(this.nPageLength * nScrollFactor);
						
						if (nPixHeight > nClientHeight)
						{
							// Page still does not fit well inside the client region
							// Catch just the height with the scroll bar.
							// Create a pixel adjustment for the scrollbar.
							oSize = this.oVScrollBar.Size;
							
							nPixAdj = Convert.ToInt32(nClientWidth - Convert.ToInt32(oSize.Width));
							nPixHeight = nClientHeight;
							
							// Normalize the pixels using the ScrollBar
							nScrollFactor = (double)this.nPageWidth / nPixAdj;
							nVisiblePixels = Convert.ToInt32(VulcanRTFuncs.Functions.Round(nPixHeight * nScrollFactor, 0));
							
							this.oVScrollBar.Origin = new cPoint(nClientWidth - Convert.ToInt32(oSize.Width), Convert.ToInt32(0));
							this.oVScrollBar.Size = new cDimension(Convert.ToInt32(oSize.Width), Convert.ToInt32(nClientHeight));
							// The bar moves in quarter-inch steps of nVPixelsPerInch/4 page
							// pixels. At 96 dpi a step is 24 pixels, so the range maximum is
							// (1056-624)/24 = 18, and Position is the offset in steps plus one.
							this.oVScrollBar.Range = new cRange(Convert.ToInt32(1), VulcanRTFuncs.Functions.Max(1, Convert.ToInt32(Convert.ToInt32(this.nPageLength - nVisiblePixels) / (this.nVPixelsPerInch / 4))));
							this.oVScrollBar.Position = Convert.ToInt32(this.nPixels2Top / (this.nVPixelsPerInch / 4)) + 1;
							
							oRange = this.oVScrollBar.Range;
							
							// At the first position the offset snaps to the top, and at the last
							// position to the bottom. The step count is rounded down, so counting
							// steps alone may not reach the end.
							if (this.oVScrollBar.Position == 1)
							{
								this.nPixels2Top = Convert.ToInt32(0);
							}
							else
							{
								if (this.oVScrollBar.Position == oRange.Max)
								{
									this.nPixels2Top = Convert.ToInt32(this.nPageLength - nVisiblePixels);
								}
							}
							
							this.oVScrollBar.Show(1);
						}
						else
						{
							this.oVScrollBar.Hide();
						}
						
						this.oPgBdr.Left = Convert.ToInt32(0);
						// oPgBdr spans the whole canvas width and is centred vertically when the
						// scaled page is shorter than the canvas. nPixels2Left is reset because
						// mode 1 has no horizontal scrolling.
						this.oPgBdr.Top = Convert.ToInt32(VulcanRTFuncs.Functions.Max(0, Convert.ToInt32(nClientHeight - nPixHeight) / 2));
						this.oPgBdr.Right = Convert.ToInt32(this.oPgBdr.Left + nPixAdj);
						this.oPgBdr.Bottom = Convert.ToInt32(this.oPgBdr.Top + nPixHeight);
						this.nPixels2Left = Convert.ToInt32(0);
					}
					else
					{
						// Create a pixel adjustment for the scollbar.
						oSize = this.oVScrollBar.Size;
						
						// In mode 2 with a page wider than the canvas, the page shows at full
						// size. oPgBdr starts at the top-left corner and is the canvas less the
						// vertical bar's width (and one pixel) and the horizontal bar's height.
						nPixAdj = Convert.ToInt32(nClientWidth - Convert.ToInt32(oSize.Width) - 1);
						
						oSize = this.oHScrollBar.Size;
						
						nPixHeight = Convert.ToInt32(nClientHeight - Convert.ToInt32(oSize.Height));
						
						// Center the View: create two scroll bars at the bottom right of the page.
						this.oPgBdr.Left = Convert.ToInt32(0);
						this.oPgBdr.Top = Convert.ToInt32(0);
						this.oPgBdr.Right = Convert.ToInt32(this.oPgBdr.Left + nPixAdj);
						this.oPgBdr.Bottom = Convert.ToInt32(this.oPgBdr.Top + nPixHeight);
						
						oSize = this.oVScrollBar.Size;
						
						this.oVScrollBar.Origin = new cPoint(nClientWidth - Convert.ToInt32(oSize.Width), Convert.ToInt32(0));
						// Each bar is shortened by its own thickness, which leaves the
						// bottom-right corner free.
						this.oVScrollBar.Size = new cDimension(Convert.ToInt32(oSize.Width), Convert.ToInt32(nClientHeight - oSize.Width));
						
						oSize = this.oHScrollBar.Size;
						
						this.oHScrollBar.Origin = new cPoint(Convert.ToInt32(0), nClientHeight - Convert.ToInt32(oSize.Height));
						this.oHScrollBar.Size = new cDimension(Convert.ToInt32(nClientWidth - Convert.ToInt32(oSize.Height)), Convert.ToInt32(oSize.Height));
						
						// Each range counts quarter-inch steps over the part of the page beyond
						// the canvas less its 10-pixel border, with at least one step.
						this.oHScrollBar.Range = new cRange(Convert.ToInt32(1), VulcanRTFuncs.Functions.Max(1, Convert.ToInt32(Convert.ToInt32(this.nPageWidth - (nClientWidth - 10)) / (this.nHPixelsPerInch / 4))));
						this.oVScrollBar.Range = new cRange(Convert.ToInt32(1), VulcanRTFuncs.Functions.Max(1, Convert.ToInt32(Convert.ToInt32(this.nPageLength - (nClientHeight - 10)) / (this.nVPixelsPerInch / 4))));
						
						this.oHScrollBar.Position = Convert.ToInt32(this.nPixels2Left / (this.nHPixelsPerInch / 4)) + 1;
						this.oVScrollBar.Position = Convert.ToInt32(this.nPixels2Top / (this.nVPixelsPerInch / 4)) + 1;
						
						oRange = this.oHScrollBar.Range;
						
						// As in mode 1, the first and last positions snap the offset to the start
						// and to the end of the page.
						if (this.oHScrollBar.Position == 1)
						{
							this.nPixels2Left = Convert.ToInt32(0);
						}
						else
						{
							if (this.oHScrollBar.Position == oRange.Max)
							{
								this.nPixels2Left = Convert.ToInt32(this.nPageWidth - nPixAdj);
							}
						}
						
						oRange = this.oVScrollBar.Range;
						
						if (this.oVScrollBar.Position == 1)
						{
							this.nPixels2Top = Convert.ToInt32(0);
						}
						else
						{
							if (this.oVScrollBar.Position == oRange.Max)
							{
								this.nPixels2Top = Convert.ToInt32(this.nPageLength - nPixHeight);
							}
						}
						
						this.oHScrollBar.Show(1);
						this.oVScrollBar.Show(1);
					}
				}
			}
			
			
			return ;
		}
		
		/// <summary>
		/// Zooms around the clicked point. A left click inside the page steps in (0 to 1, 1 to 2)
		/// and a right click steps out (2 to 1, 1 to 0). When the page stays scrollable, the
		/// clicked page row is kept under the cursor, and when stepping into mode 2 the column is
		/// kept too.
		/// </summary>
		public virtual void MouseZoom(cMouseEvent oEvent)
		{
			int nPos = 0;
			double nF1 = 0;
			int nXpos = 0;
			int nYpos = 0;
			int nHiddenPixels = 0;
			int nOldPixels2Top = 0;
			cPoint oPosition = default(cPoint);
			
			
			if ((this.lNoZoom) == false)
			{
				oPosition = oEvent.Position;
				
				if (this.oPgBdr.PointInside(oPosition))
				{
					if (Convert.ToBoolean(oEvent.IsLeftButton))
					{
						if (this.nZoomMode == 0)
						{
							// nF1 converts drawn pixels to page pixels and is at least 1; for
							// example, 816 page pixels drawn 455 wide gives about 1.79, so a click
							// 200 pixels below the page top lands on page row 359.
							nF1 = Convert.ToDouble(VulcanRTFuncs.Functions.Max(1, (double)this.nPageWidth / this.oPgBdr.Width));
							
							nPos = Convert.ToInt32(oPosition.Y - this.oPgBdr.Top);
							
							nHiddenPixels = Convert.ToInt32(VulcanRTFuncs.Functions.Round(nPos * nF1, 0));
							
							this.ZoomIn(false);
							
							// ZoomIn has changed oPgBdr, so the factor and the cursor's distance
							// from the new top are taken again. The offset is the clicked row
							// minus that distance in page pixels, for example 359 -
							// round(205*1.04) = 146, then kept between 0 and the last scrollable
							// row.
							nF1 = Convert.ToDouble(VulcanRTFuncs.Functions.Max(1, (double)this.nPageWidth / this.oPgBdr.Width));
							
							nPos = Convert.ToInt32(oPosition.Y - this.oPgBdr.Top);
							
							this.nPixels2Top = Convert.ToInt32(nHiddenPixels - Convert.ToInt32(VulcanRTFuncs.Functions.Round(nPos * nF1, 0)));
							this.nPixels2Top = Convert.ToInt32(VulcanRTFuncs.Functions.Min(this.nPixels2Top, this.nPageLength - (int)(this.oPgBdr.Height * nF1)));
							this.nPixels2Top = Convert.ToInt32(VulcanRTFuncs.Functions.Max(0, this.nPixels2Top));
							// The scroll bar thumb follows the new offset, counted in quarter-inch
							// steps.
							this.oVScrollBar.Position = Convert.ToInt32(this.nPixels2Top / (this.nVPixelsPerInch / 4)) + 1;
							
							this.Repaint();
							this.UpdateWindow();
						}
						else
						{
							if (this.nZoomMode == 1)
							{
								nF1 = Convert.ToDouble(VulcanRTFuncs.Functions.Max(1, (double)this.nPageWidth / this.oPgBdr.Width));
								
								// These are the page coordinates of the click, the vertical one
								// including the current scroll offset. After zooming to full size,
								// subtracting the cursor position gives offsets that put that page
								// point back under the cursor, limited below at zero.
								nXpos = Convert.ToInt32(VulcanRTFuncs.Functions.Round(Convert.ToInt32(oPosition.X - this.oPgBdr.Left) * nF1, 0));
								nYpos = Convert.ToInt32(VulcanRTFuncs.Functions.Round(Convert.ToInt32(oPosition.Y - this.oPgBdr.Top) * nF1, 0)) + this.nPixels2Top;
								
								this.ZoomIn(false);
								
								this.nPixels2Left = Convert.ToInt32(VulcanRTFuncs.Functions.Max(0, Convert.ToInt32(nXpos - oPosition.X)));
								this.nPixels2Top = Convert.ToInt32(VulcanRTFuncs.Functions.Max(0, Convert.ToInt32(nYpos - oPosition.Y)));
								
								this.oHScrollBar.Position = Convert.ToInt32(this.nPixels2Left / (this.nHPixelsPerInch / 4)) + 1;
								this.oVScrollBar.Position = Convert.ToInt32(this.nPixels2Top / (this.nVPixelsPerInch / 4)) + 1;
								
								this.Repaint();
								this.UpdateWindow();
							}
						}
					}
					else
					{
						if (Convert.ToBoolean(oEvent.IsRightButton))
						{
							if (this.nZoomMode == 2)
							{
								
								// At full size a client pixel equals a page pixel, so
								// nOldPixels2Top is the clicked page row; after ZoomOut it is
								// mapped back through the new scale, as in the left-click case.
								nPos = Convert.ToInt32(oPosition.Y - this.oPgBdr.Top);
								nOldPixels2Top = Convert.ToInt32(nPos + this.nPixels2Top);
								
								this.ZoomOut(false);
								
								nF1 = Convert.ToDouble(VulcanRTFuncs.Functions.Max(1, (double)this.nPageWidth / this.oPgBdr.Width));
								
								this.nPixels2Top = Convert.ToInt32(nOldPixels2Top - Convert.ToInt32(VulcanRTFuncs.Functions.Round(nPos * nF1, 0)));
								this.nPixels2Top = Convert.ToInt32(VulcanRTFuncs.Functions.Min(this.nPixels2Top, this.nPageLength - Convert.ToInt32(VulcanRTFuncs.Functions.Round(this.oPgBdr.Height * nF1, 0))));
								this.nPixels2Top = Convert.ToInt32(VulcanRTFuncs.Functions.Max(0, this.nPixels2Top));
								this.oVScrollBar.Position = Convert.ToInt32(this.nPixels2Top / (this.nVPixelsPerInch / 4)) + 1;
								
								this.Repaint();
								this.UpdateWindow();
							}
							else
							{
								if (this.nZoomMode == 1)
								{
									// Stepping from 1 to 0 shows the whole page, so no offset
									// needs keeping, and ZoomOut repaints by itself.
									this.ZoomOut(true);
								}
							}
						}
					}
				}
			}
			
			
			return ;
		}
		
		/// <summary>
		/// Returns true only when the mode went up; CalcPageSize then rebuilds the layout. Passing
		/// false for lRepaint lets MouseZoom adjust the offsets before it repaints.
		/// </summary>
		public virtual bool ZoomIn(bool lRepaint)
		{
			if ((this.lNoZoom) == false && this.nZoomMode < 2)
			{
				this.nZoomMode++;
				
				this.CalcPageSize();
				
				if (Convert.ToBoolean(lRepaint))
				{
					this.Repaint();
					this.UpdateWindow();
				}
				
				return true;
				
			}
			
			
			
			return false;
		}
		
		/// <summary>
		/// True after the last layout found that the page fits at full size.
		/// </summary>
		public virtual bool NoZoom
		{
			get
			{
				return Convert.ToBoolean(this.lNoZoom);
			}
		}
		
		public override unsafe int OnEraseBackground(cEvent oEvent)
		{
			void* pDC = null;
			void* pBkGndRgn = null;
			void* pPgBdrRgn = null;
			void* pEraseRgn = null;
			cBoundingBox oBoundingBox = default(cBoundingBox);
			
			// For this event wParam carries the device context to erase.
			pDC = (void*)oEvent.wParam;
			
			oBoundingBox = this.CanvasArea;
			
			pBkGndRgn = VeltaTro.Functions.CreateRectRgn(oBoundingBox.Left, oBoundingBox.Top, oBoundingBox.Right, oBoundingBox.Bottom);
			
			// A page box under 2 pixels leaves nothing to frame, so the whole canvas gets the
			// background brush. Each CreateRectRgn makes a new GDI region, which is deleted after
			// use.
			if (this.oPgBdr.Width < 2 || this.oPgBdr.Height < 2)
			{
				VeltaTro.Functions.FillRgn(pDC, pBkGndRgn, this.oBkGndBrush.Handle());
				
				VeltaTro.Functions.DeleteObject(pBkGndRgn);
				
				return 1;
			}
			
			pPgBdrRgn = VeltaTro.Functions.CreateRectRgn(this.oPgBdr.Left, this.oPgBdr.Top, this.oPgBdr.Right, this.oPgBdr.Bottom);
			
			pEraseRgn = VeltaTro.Functions.CreateRectRgn(0, 0, 0, 0);
			// The erased region is the canvas minus the page box, so the page area is not painted
			// in the background colour before the frame fills it.
			VeltaTro.Functions.CombineRgn(pEraseRgn, pBkGndRgn, pPgBdrRgn, RGN_DIFF);
			VeltaTro.Functions.FillRgn(pDC, pEraseRgn, this.oBkGndBrush.Handle());
			
			VeltaTro.Functions.DeleteObject(pBkGndRgn);
			VeltaTro.Functions.DeleteObject(pPgBdrRgn);
			VeltaTro.Functions.DeleteObject(pEraseRgn);
			
			// With the white stock brush and the black stock pen, Rectangle fills the page white
			// and draws a one-pixel frame just outside oPgBdr; this is the blank paper the
			// metafile is played onto.
			VeltaTro.Functions.SelectObject(pDC, VeltaTro.Functions.GetStockObject(WHITE_BRUSH));
			VeltaTro.Functions.SelectObject(pDC, VeltaTro.Functions.GetStockObject(BLACK_PEN));
			
			VeltaTro.Functions.Rectangle(pDC, this.oPgBdr.Left - 1, this.oPgBdr.Top - 1, this.oPgBdr.Right + 1, this.oPgBdr.Bottom + 1);
			
			// In the whole-page view only, two 2-pixel black bars below and to the right of the
			// frame draw a drop shadow.
			if (this.nZoomMode == 0)
			{
				VeltaTro.Functions.PatBlt(pDC, this.oPgBdr.Left + 2, this.oPgBdr.Bottom + 1, this.oPgBdr.Right - this.oPgBdr.Left + 1, 2, BLACKNESS);
				VeltaTro.Functions.PatBlt(pDC, this.oPgBdr.Right + 1, this.oPgBdr.Top + 1, 2, this.oPgBdr.Bottom - this.oPgBdr.Top + 1, BLACKNESS);
			}
			
			
			// Returning 1 reports the background as erased.
			return 1;
		}
		
		public override int OnMouseButtonDoubleClick(cMouseEvent oEvent)
		{
			// Button down and double click both run MouseZoom before the base handler, and each
			// call makes at most one zoom step.
			this.MouseZoom(oEvent);
			
			return Convert.ToInt32(base.OnMouseButtonDoubleClick(oEvent));
		}
		
		public override int OnMouseButtonDown(cMouseEvent oEvent)
		{
			this.MouseZoom(oEvent);
			
			return Convert.ToInt32(base.OnMouseButtonDown(oEvent));
		}
		
		public override int OnMouseMove(cMouseEvent oEvent)
		{
			// The cross pointer marks where a click can zoom.
			if (this.oPgBdr.PointInside(oEvent.Position))
			{
				this.Pointer = this.oZoomPointer;
			}
			else
			{
				this.Pointer = this.oNormalPointer;
			}
			
			return Convert.ToInt32(base.OnMouseMove(oEvent));
		}
		
		public override int OnScrollBarChange(cScrollBarChangeEvent oEvent)
		{
			int nPos2Div = 0;
			int nOldPixels2Left = 0;
			int nOldPixels2Top = 0;
			double nF1 = 0;
			cRange oRange = default(cRange);
			
			
			if (Convert.ToBoolean(oEvent.IsVerticalScroll))
			{
				// The step count is taken against the bar's position before the base handler moves
				// it. Each step is a quarter inch; for example, 2 steps at 96 dpi add 48 page
				// pixels.
				nPos2Div = Convert.ToInt32(oEvent.ToPosition - this.oVScrollBar.Position);
				nOldPixels2Top = Convert.ToInt32(this.nPixels2Top);
				
				if (this.nZoomMode == 1)
				{
					// In mode 1 the visible height in page pixels is the box height times page
					// pixels per drawn pixel; at full size it is the box height itself. The offset
					// is kept between 0 and the page length minus that height.
					nF1 = (double)this.nPageWidth / this.oPgBdr.Width;
				}
				else
				{
					nF1 = 1;
				}
				
				this.nPixels2Top = Convert.ToInt32(VulcanRTFuncs.Functions.Max(0, this.nPixels2Top + Convert.ToInt32(this.nVPixelsPerInch / 4 * nPos2Div)));
				this.nPixels2Top = Convert.ToInt32(VulcanRTFuncs.Functions.Min(this.nPageLength - Convert.ToInt32(VulcanRTFuncs.Functions.Round(this.oPgBdr.Height * nF1, 0)), this.nPixels2Top));
				
				// After the base handler moves the thumb, the end positions snap the offset to
				// exactly the top or the bottom.
				base.OnScrollBarChange(oEvent);
				
				oRange = this.oVScrollBar.Range;
				
				if (this.oVScrollBar.Position == 1)
				{
					this.nPixels2Top = Convert.ToInt32(0);
				}
				else
				{
					if (this.oVScrollBar.Position == oRange.Max)
					{
						this.nPixels2Top = Convert.ToInt32(this.nPageLength - Convert.ToInt32(VulcanRTFuncs.Functions.Round(this.oPgBdr.Height * nF1, 0)));
					}
				}
				
				// Only the page box is repainted, and only when the offset actually changed.
				if ((this.nPixels2Top != nOldPixels2Top))
				{
					this.RepaintBoundingBox(this.oPgBdr);
				}
			}
			else
			{
				// The horizontal bar is shown only by the full-size layout, so offsets are page
				// pixels directly and the limit is the page width minus the box width.
				nPos2Div = Convert.ToInt32(oEvent.ToPosition - this.oHScrollBar.Position);
				nOldPixels2Left = Convert.ToInt32(this.nPixels2Left);
				
				this.nPixels2Left = Convert.ToInt32(VulcanRTFuncs.Functions.Max(0, this.nPixels2Left + Convert.ToInt32(this.nHPixelsPerInch / 4 * nPos2Div)));
				this.nPixels2Left = Convert.ToInt32(VulcanRTFuncs.Functions.Min(this.nPageWidth - this.oPgBdr.Width, this.nPixels2Left));
				
				base.OnScrollBarChange(oEvent);
				
				oRange = this.oHScrollBar.Range;
				
				if (this.oHScrollBar.Position == 1)
				{
					this.nPixels2Left = Convert.ToInt32(0);
				}
				else
				{
					if (this.oHScrollBar.Position == oRange.Max)
					{
						this.nPixels2Left = Convert.ToInt32(this.nPageWidth - this.oPgBdr.Width);
					}
				}
				
				if ((this.nPixels2Left != nOldPixels2Left))
				{
					this.RepaintBoundingBox(this.oPgBdr);
				}
			}
			
			return Convert.ToInt32(0);
		}
		
		public override int OnSize(cSizeEvent oEvent)
		{
			if (this.oHScrollBar != null)   // not while the window is created, before the constructor has made the page's parts
			{
				// Every resize rebuilds the layout, which may switch the zoom lock and show or
				// hide the scroll bars.
				this.CalcPageSize();
			}
			
			return Convert.ToInt32(base.OnSize(oEvent));
		}
		
		public virtual unsafe int PageNo
		{
			get
			{
				// Reads the number stored in the loaded page record, so a page must be loaded
				// (HasPage true).
				return this.sMetaPage->nPageNo;
			}
		}
		
		public virtual uint ZoomMode
		{
			get
			{
				return this.nZoomMode;
			}
		}
		
		/// <summary>
		/// Mirrors ZoomIn: steps down one mode unless the mode is already 0 or zoom is locked, and
		/// returns whether it stepped.
		/// </summary>
		public virtual bool ZoomOut(bool lRepaint)
		{
			if ((this.lNoZoom) == false && this.nZoomMode != 0)
			{
				this.nZoomMode--;
				
				this.CalcPageSize();
				
				if (Convert.ToBoolean(lRepaint))
				{
					this.Repaint();
					this.UpdateWindow();
				}
				
				return true;
				
			}
			
			
			
			return false;
		}
	}
}
