/*
 * Scrolls a designed SDI window's controls under a pair of window scroll bars that step in quarter
 * inches. OnScrollBarChange turns each scroll-bar event into a pixel delta, and OnSize asks for a
 * zero delta. Both go through _ScrollWindow, which clamps the requested offset against the content
 * extent in nMaxX and nMaxY, moves the controls by the change, and rebuilds each bar's range and
 * thumb position. The running offset is kept in nScrolledX and nScrolledY, and _ScrollWindow is
 * the only shown code that changes it, so a scroll must pass through it to keep the bars and the
 * controls in step.
 */
using System;
using System.Runtime.InteropServices;
using CalvaVex.Classmate;
using Vulcan;
using VulcanRTFuncs;
namespace CalvaVex.Classmate
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class cDesignedSDI : cSDI
    {
        protected cResourceID oResourceID;
        /// <summary>
        /// Content extent in pixels on each axis; _ScrollWindow compares it with the canvas size to
        /// decide whether a bar is needed and where the offset must stop.
        /// </summary>
        protected int nMaxX;
        protected int nMaxY;
        /// <summary>
        /// Current scroll offset in pixels, 0 at the top-left; _ScrollWindow passes the negated
        /// change of this value to OffsetControls each time it moves.
        /// </summary>
        protected int nScrolledX;
        protected int nScrolledY;
        /// <summary>
        /// When false, scroll-bar events are ignored and _ScrollWindow returns without doing
        /// anything.
        /// </summary>
        public bool AutoScrollBars;
        public bool ScrollOnControlFocus;

        /// <summary>cDesignedSDI(oOwner, xResourceID): a designed SDI window; its subclass makes its controls.</summary>
        public cDesignedSDI(params Vulcan.__Usual[] args) : base(args)
        {
            // The resource ID is taken only from a non-NIL second argument; otherwise oResourceID
            // stays null.
            if (args != null && args.Length > 1 && !VulcanRTFuncs.Functions.IsNil(args[1]))
            {
                // An argument that already is a cResourceID object is kept as it is; any other
                // value, including an object of another class, is passed to a new cResourceID.
                this.oResourceID = (VulcanRTFuncs.Functions.IsObject(args[1]) ? Vulcan.__Usual.ToObject(args[1]) as cResourceID : null) ?? new cResourceID(args[1]);
            }
        }
        /// <summary>
        /// Only window scroll bars are handled, and only when AutoScrollBars is set. A line step is
        /// a quarter inch of the display's pixels per inch and a page step a whole inch, and the
        /// result is always 0.
        /// </summary>
        public override int OnScrollBarChange(cScrollBarChangeEvent oEvent)
        {
            int nY;
            int nX;
            if ((this.AutoScrollBars && (bool)oEvent.IsWindowScroll))
            {
                if (oEvent.IsVerticalScroll)
                {
                    if (oEvent.Type == __ScrollBarControlEvent.EVENT_TYPE_SCROLL_LINE_UP)
                    {
                        this._ScrollWindow(0, -(CalvaVex_Classmate_Gui.Functions.CalcVPixelsPerInch() / 4));
                    }
                    else if (oEvent.Type == __ScrollBarControlEvent.EVENT_TYPE_SCROLL_PAGE_UP)
                    {
                        this._ScrollWindow(0, -CalvaVex_Classmate_Gui.Functions.CalcVPixelsPerInch());
                    }
                    else if (oEvent.Type == __ScrollBarControlEvent.EVENT_TYPE_SCROLL_LINE_DOWN)
                    {
                        this._ScrollWindow(0, CalvaVex_Classmate_Gui.Functions.CalcVPixelsPerInch() / 4);
                    }
                    else if (oEvent.Type == __ScrollBarControlEvent.EVENT_TYPE_SCROLL_PAGE_DOWN)
                    {
                        this._ScrollWindow(0, CalvaVex_Classmate_Gui.Functions.CalcVPixelsPerInch());
                    }
                    else if (oEvent.Type == __ScrollBarControlEvent.EVENT_TYPE_SCROLL_THUMB_POSITION)
                    {
                        // The thumb position is in quarter-inch units, so it is turned into pixels
                        // and the current offset is subtracted to get a delta: at 96 pixels per
                        // inch a unit is 24, and ToPosition 5 with nScrolledY 48 gives 120 - 48 =
                        // 72.
                        nY = oEvent.ToPosition * (CalvaVex_Classmate_Gui.Functions.CalcVPixelsPerInch() / 4) - this.nScrolledY;
                        this._ScrollWindow(0, (int)nY);
                    }
                }
                else if (oEvent.Type == __ScrollBarControlEvent.EVENT_TYPE_SCROLL_LINE_UP)
                {
                    this._ScrollWindow(-(CalvaVex_Classmate_Gui.Functions.CalcHPixelsPerInch() / 4), 0);
                }
                else if (oEvent.Type == __ScrollBarControlEvent.EVENT_TYPE_SCROLL_PAGE_UP)
                {
                    this._ScrollWindow(-CalvaVex_Classmate_Gui.Functions.CalcHPixelsPerInch(), 0);
                }
                else if (oEvent.Type == __ScrollBarControlEvent.EVENT_TYPE_SCROLL_LINE_DOWN)
                {
                    this._ScrollWindow(CalvaVex_Classmate_Gui.Functions.CalcHPixelsPerInch() / 4, 0);
                }
                else if (oEvent.Type == __ScrollBarControlEvent.EVENT_TYPE_SCROLL_PAGE_DOWN)
                {
                    this._ScrollWindow(CalvaVex_Classmate_Gui.Functions.CalcHPixelsPerInch(), 0);
                }
                else if (oEvent.Type == __ScrollBarControlEvent.EVENT_TYPE_SCROLL_THUMB_POSITION)
                {
                    // Same conversion as for the vertical thumb, using the horizontal pixels per
                    // inch and nScrolledX.
                    nX = oEvent.ToPosition * (CalvaVex_Classmate_Gui.Functions.CalcHPixelsPerInch() / 4) - this.nScrolledX;
                    this._ScrollWindow((int)nX, 0);
                }
            }
            return 0;
        }
        /// <summary>
        /// Applies a pixel delta to the scroll offset. It works out the canvas size the window
        /// would have with the bars the content needs, clamps the new offset to the content, and
        /// moves the controls if the offset changed. It then sets each bar's range and thumb in
        /// quarter-inch units. It does nothing without AutoScrollBars or when either window scroll
        /// bar object is missing.
        /// </summary>
        public virtual void _ScrollWindow(int nX, int nY)
        {
            cBoundingBox sCanvasArea;
            int nVerBarSize;
            int nHorBarSize;
            int x;
            int y;
            cRange oRange;
            Vulcan.__VOFloat nPixelsPerHor;
            Vulcan.__VOFloat nPixelsPerVer;
            if ((!this.AutoScrollBars))
            {
                return;
            }
            if ((this.oWinHorScrollBar == null) || (this.oWinVerScrollBar == null))
            {
                return;
            }
            // A bar with a non-empty range is taken as shown, so its thickness is added back to
            // get the canvas size without any bars; SM_CYHSCROLL is the height of a horizontal bar
            // and SM_CXVSCROLL the width of a vertical one.
            sCanvasArea = this.CanvasArea;
            nHorBarSize = VeltaTro.Functions.GetSystemMetrics(__Win32Constants.SM_CXVSCROLL);
            nVerBarSize = VeltaTro.Functions.GetSystemMetrics(__Win32Constants.SM_CYHSCROLL);
            oRange = this.oWinHorScrollBar.Range;
            if (oRange.Min != oRange.Max)
            {
                sCanvasArea.Height += nVerBarSize;
            }
            oRange = this.oWinVerScrollBar.Range;
            if (oRange.Min != oRange.Max)
            {
                sCanvasArea.Width += nHorBarSize;
            }
            // The thickness of each bar the content needs is then taken off again. Content wider
            // than the canvas takes a horizontal bar off the height, and a height still short of
            // nMaxY takes a vertical bar off the width, so the second test already sees the result
            // of the first.
            if (sCanvasArea.Width < this.nMaxX)
            {
                sCanvasArea.Height -= nVerBarSize;
            }
            if (sCanvasArea.Height < this.nMaxY)
            {
                sCanvasArea.Width -= nHorBarSize;
            }
            // One scroll unit is a quarter inch in pixels; half a unit is the snap distance for
            // the clamps below.
            nPixelsPerHor = (Vulcan.__VOFloat)(CalvaVex_Classmate_Gui.Functions.CalcHPixelsPerInch() / 4);
            nPixelsPerVer = (Vulcan.__VOFloat)(CalvaVex_Classmate_Gui.Functions.CalcVPixelsPerInch() / 4);
            // New horizontal offset before clamping; content narrower than the canvas always
            // resets it to 0.
            x = this.nScrolledX + nX;
            if (this.nMaxX < sCanvasArea.Width)
            {
                x = 0;
            }
            else
            {
                // Within half a unit of either end the offset snaps to that end: with a 24-pixel
                // unit, nMaxX 1000 and a 600-pixel canvas, x 395 passes 988 and becomes 400,
                // anything beyond also becomes 400, and x 10 is under 12 and becomes 0.
                if (x + sCanvasArea.Width > this.nMaxX - (int)(nPixelsPerHor / 2))
                {
                    x = this.nMaxX - sCanvasArea.Width;
                }
                if (x < (int)(nPixelsPerHor / 2))
                {
                    x = 0;
                }
            }
            y = this.nScrolledY + nY;
            if (this.nMaxY < sCanvasArea.Height)
            {
                y = 0;
            }
            else
            {
                if (y + sCanvasArea.Height > this.nMaxY - (int)(nPixelsPerVer / 2))
                {
                    y = this.nMaxY - sCanvasArea.Height;
                }
                if (y < (int)(nPixelsPerVer / 2))
                {
                    y = 0;
                }
            }
            // Controls are offset by the opposite of the change in offset, so scrolling down 72
            // pixels offsets them by -72; an unchanged offset leaves them alone.
            if (x != this.nScrolledX || y != this.nScrolledY)
            {
                this.OffsetControls(this.nScrolledX - x, this.nScrolledY - y);
            }
            this.nScrolledX = (int)x;
            this.nScrolledY = (int)y;
            // Thumb position and range maximum are the pixel offset and the scrollable excess
            // divided by the unit and rounded; with the numbers above the range is 0 to 17, and an
            // offset of 400 sits at 17.
            x = (int)VulcanRTFuncs.Functions.Round((Vulcan.__Usual)((Vulcan.__VOFloat)this.nScrolledX / nPixelsPerHor), 0);
            oRange = new cRange(0, (Vulcan.__Usual)(VulcanRTFuncs.Functions.Round((Vulcan.__VOFloat)(VulcanRTFuncs.Functions.Max((Vulcan.__Usual)0, (Vulcan.__Usual)(this.nMaxX - sCanvasArea.Width))) / nPixelsPerHor, 0)));
            // A rounded position lands on an end only when the content is really there: a nonzero
            // offset that rounds to 0 is shown as 1, and an offset short of the far end that
            // rounds to the maximum is shown one below it.
            if (x == 0 && this.nScrolledX > 0)
            {
                x = 1;
            }
            else if (x == oRange.Max && this.nScrolledX + sCanvasArea.Width < this.nMaxX)
            {
                x = oRange.Max - 1;
            }
            this.oWinHorScrollBar.Range = oRange;
            this.oWinHorScrollBar.Position = x;
            // Vertical bar: same rounding and end rule, using nScrolledY, nMaxY and the canvas
            // height.
            y = (int)VulcanRTFuncs.Functions.Round((Vulcan.__Usual)((Vulcan.__VOFloat)this.nScrolledY / nPixelsPerVer), 0);
            oRange = new cRange(0, (Vulcan.__Usual)(VulcanRTFuncs.Functions.Round((Vulcan.__VOFloat)(VulcanRTFuncs.Functions.Max((Vulcan.__Usual)0, (Vulcan.__Usual)(this.nMaxY - sCanvasArea.Height))) / nPixelsPerVer, 0)));
            if (y == 0 && this.nScrolledY > 0)
            {
                y = 1;
            }
            else if (y == oRange.Max && this.nScrolledY + sCanvasArea.Height < this.nMaxY)
            {
                y = oRange.Max - 1;
            }
            this.oWinVerScrollBar.Range = oRange;
            this.oWinVerScrollBar.Position = y;
            return;
        }
        public override int OnSize(cSizeEvent oEvent)
        {
            int nRet;
            nRet = base.OnSize(oEvent);
            if ((this.AutoScrollBars && oEvent.wParam == __Win32Constants.SIZE_MAXIMIZED || oEvent.wParam == __Win32Constants.SIZE_RESTORED))
            {
                // A zero delta after the base handler re-clamps the offset to the new canvas size
                // and rebuilds both bar ranges.
                this._ScrollWindow(0, 0);
            }
            return nRet;
        }
    }
}
