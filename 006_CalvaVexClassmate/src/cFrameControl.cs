/*
 * Paints a frame in the non-client area of a text control. WM_NCPAINT goes to OnNCPaint, which
 * builds a box from the control size. It paints the outer border, moves inward by GapWidth, then
 * paints the inner border, each raised or sunken according to its style. The two paint methods
 * draw one one-pixel ring per unit of width, with light and shadow pens, and shrink the shared box
 * as they go, so each ring starts where the last ended.
 */
using System.Runtime.InteropServices;
using Vulcan;
using static VeltaTro.Functions;
namespace CalvaVex.Classmate
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public unsafe class cFrameControl : cTextControl
    {
        private const uint WM_NCHITTEST = 0x0084;
        private const uint WM_NCPAINT = 0x0085;
        private const int PS_SOLID = 0;
        private const int COLOR_BTNSHADOW = 16;
        private const int COLOR_BTNHIGHLIGHT = 20;
        private const int BLACK_PEN = 7;
        private const int SUNKENBORDER = 0;

        /// <summary>
        /// SUNKENBORDER (0) selects a sunken border; any other value draws a raised one.
        /// </summary>
        public int OuterBorderStyle;
        /// <summary>
        /// The width is counted in one-pixel rings; 0 or less skips the outer border.
        /// </summary>
        public int OuterBorderWidth;
        /// <summary>
        /// The number of pixels the box moves inward on each side between the two borders. It is
        /// applied even when no outer border is drawn.
        /// </summary>
        public int GapWidth;
        public int InnerBorderStyle;
        public int InnerBorderWidth;

        public override int Dispatch(cEvent oEvent)
        {
            if (oEvent.uMsg == WM_NCPAINT)
            {
                return this.OnNCPaint(oEvent);
            }
            else if (oEvent.uMsg == WM_NCHITTEST)
            {
                // Answered here with -1; base Dispatch is not called for this message.
                return -1;
            }
            return base.Dispatch(oEvent);
        }

        public override int OnEraseBackground(cEvent oEvent)
        {
            // Returns 1 without painting, reporting the background as handled.
            return 1;
        }

        /// <summary>
        /// Draws nWidth rings from the outside inward, with light top and left edges and shadow
        /// bottom and right edges. An optional black line along the bottom and right comes first
        /// and uses one unit of width. Example: nWidth 2 with black on 0,0–99,49 draws the black
        /// line (box now to 98,48), then one ring, leaving oBB at 1,1–97,47.
        /// </summary>
        public virtual void PaintRaisedBorder(void* hDC, int nWidth, cBoundingBox oBB, void* hLightPen, void* hShadowPen, void* hBKPen, bool lDrawBlackBDR)
        {
            void* hTopLeftPen;
            void* hBottomRightPen;

            hTopLeftPen = hLightPen;
            hBottomRightPen = hShadowPen;
            if (lDrawBlackBDR)
            {
                SelectObject(hDC, hBKPen);
                MoveToEx(hDC, oBB.Left + 1, oBB.Bottom, null);
                LineTo(hDC, oBB.Right, oBB.Bottom);
                LineTo(hDC, oBB.Right, oBB.Top);
                oBB.Right = oBB.Right - 1;
                oBB.Bottom = oBB.Bottom - 1;
                nWidth--;
            }
            while (nWidth > 0)
            {
                SelectObject(hDC, hTopLeftPen);
                MoveToEx(hDC, oBB.Left, oBB.Bottom, null);
                LineTo(hDC, oBB.Left, oBB.Top);
                // The end is Right + 1 because LineTo leaves out its end pixel, so the top edge
                // still reaches the corner.
                LineTo(hDC, oBB.Right + 1, oBB.Top);
                SelectObject(hDC, hBottomRightPen);
                // Starts at Left + 1 so the shadow does not overwrite the light pixel at the
                // bottom-left corner.
                MoveToEx(hDC, oBB.Left + 1, oBB.Bottom, null);
                LineTo(hDC, oBB.Right, oBB.Bottom);
                LineTo(hDC, oBB.Right, oBB.Top);
                oBB.Left = oBB.Left + 1;
                oBB.Top = oBB.Top + 1;
                oBB.Right = oBB.Right - 1;
                oBB.Bottom = oBB.Bottom - 1;
                nWidth--;
            }
        }

        public virtual int OnNCPaint(cEvent oEvent)
        {
            void* hDC;
            void* hLightPen;
            void* hShadowPen;
            void* hOldPen;
            cDimension oSize;
            cBoundingBox oBB;

            // The window DC covers the non-client area, so coordinates start at the window's
            // top-left corner.
            hDC = GetWindowDC((void*)hWnd);
            hLightPen = CreatePen(PS_SOLID, 1, GetSysColor(COLOR_BTNHIGHLIGHT));
            hShadowPen = CreatePen(PS_SOLID, 1, GetSysColor(COLOR_BTNSHADOW));
            // The stock black pen is passed as the black-line pen and selected at the end; stock
            // objects are never deleted.
            hOldPen = GetStockObject(BLACK_PEN);
            oSize = this.Size;
            oBB = new cBoundingBox(new __Usual[0]);
            // Right and Bottom are inclusive pixel coordinates, hence size minus one; Left and Top
            // stay as constructed.
            oBB.Right = oSize.Width - 1;
            oBB.Bottom = oSize.Height - 1;
            if (this.OuterBorderWidth > 0)
            {
                if (this.OuterBorderStyle == SUNKENBORDER)
                {
                    // The black line is drawn only for borders wider than one pixel, so a 1-pixel
                    // border is a single light/shadow ring.
                    this.PaintSunkenBorder(hDC, this.OuterBorderWidth, oBB, hLightPen, hShadowPen, hOldPen, this.OuterBorderWidth > 1);
                }
                else
                {
                    this.PaintRaisedBorder(hDC, this.OuterBorderWidth, oBB, hLightPen, hShadowPen, hOldPen, this.OuterBorderWidth > 1);
                }
            }
            // By this point oBB has already moved inward past any outer rings, so the gap starts
            // inside them.
            oBB.Left = oBB.Left + this.GapWidth;
            oBB.Top = oBB.Top + this.GapWidth;
            oBB.Bottom = oBB.Bottom - this.GapWidth;
            oBB.Right = oBB.Right - this.GapWidth;
            if (this.InnerBorderWidth > 0)
            {
                if (this.InnerBorderStyle == SUNKENBORDER)
                {
                    this.PaintSunkenBorder(hDC, this.InnerBorderWidth, oBB, hLightPen, hShadowPen, hOldPen, this.InnerBorderWidth > 1);
                }
                else
                {
                    this.PaintRaisedBorder(hDC, this.InnerBorderWidth, oBB, hLightPen, hShadowPen, hOldPen, this.InnerBorderWidth > 1);
                }
            }
            // The stock pen is selected before the created pens are deleted, so neither is still
            // selected in the DC when deleted.
            SelectObject(hDC, hOldPen);
            DeleteObject(hLightPen);
            DeleteObject(hShadowPen);
            ReleaseDC((void*)hWnd, hDC);
            return 0;
        }

        /// <summary>
        /// Swaps the pens of the raised version: shadow on top and left, light on bottom and right.
        /// The optional black line comes after the rings, inside them along the left and top, uses
        /// one unit of width and shrinks oBB. Example: nWidth 2 with black on 0,0–99,49 draws one
        /// ring (box 1,1–98,48), then the black line, ending at 2,2–97,47.
        /// </summary>
        public virtual void PaintSunkenBorder(void* hDC, int nWidth, cBoundingBox oBB, void* hLightPen, void* hShadowPen, void* hBKPen, bool lDrawBlackBDR)
        {
            void* hTopLeftPen;
            void* hBottomRightPen;

            hTopLeftPen = hShadowPen;
            hBottomRightPen = hLightPen;
            if (lDrawBlackBDR)
            {
                nWidth--;
            }
            while (nWidth > 0)
            {
                SelectObject(hDC, hTopLeftPen);
                MoveToEx(hDC, oBB.Left, oBB.Bottom, null);
                LineTo(hDC, oBB.Left, oBB.Top);
                LineTo(hDC, oBB.Right + 1, oBB.Top);
                SelectObject(hDC, hBottomRightPen);
                MoveToEx(hDC, oBB.Left, oBB.Bottom, null);
                LineTo(hDC, oBB.Right, oBB.Bottom);
                // Ending at Top - 1 makes the line cover row Top, so the light edge takes the
                // top-right corner pixel.
                LineTo(hDC, oBB.Right, oBB.Top - 1);
                oBB.Left = oBB.Left + 1;
                oBB.Top = oBB.Top + 1;
                oBB.Right = oBB.Right - 1;
                oBB.Bottom = oBB.Bottom - 1;
                nWidth--;
            }
            if (lDrawBlackBDR)
            {
                SelectObject(hDC, hBKPen);
                // Starts one pixel above the current bottom and reaches the top-right with the
                // same exclusive LineTo ends.
                MoveToEx(hDC, oBB.Left, oBB.Bottom - 1, null);
                LineTo(hDC, oBB.Left, oBB.Top);
                LineTo(hDC, oBB.Right, oBB.Top);
                oBB.Left = oBB.Left + 1;
                oBB.Top = oBB.Top + 1;
                oBB.Right = oBB.Right - 1;
                oBB.Bottom = oBB.Bottom - 1;
            }
        }
    }
}
