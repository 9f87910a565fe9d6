/*
 * MDI child laid out from a resource that can scroll its own controls. nMaxX and nMaxY hold the
 * extent of the layout, and nScrolledX and nScrolledY hold how far the controls are shifted. With
 * AutoScrollBars set, OnScrollBarChange turns event types into pixel deltas: a quarter inch for
 * types 0 and 1, a whole inch for types 2 and 3, and an absolute quarter-inch position for type 5.
 * _ScrollWindow clamps the new offset, moves the controls by the difference and rebuilds both
 * bars' range and position in quarter-inch steps. OnSize calls it with zero deltas to re-clamp
 * after resizing.
 */
using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using static VulcanRTFuncs.Functions;
using static CalvaVex_Classmate_Gui.Functions;
namespace CalvaVex.Classmate
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]	
	public partial class cDesignedMDIChild : cMDIChild
	{
		protected cResourceID oResourceID;

		protected int nMaxX;

		protected int nMaxY;

		protected int nScrolledX;

		protected int nScrolledY;

		public bool AutoScrollBars;

		public bool ScrollOnControlFocus;

		/// <summary>cDesignedMDIChild(oOwner, xResourceID): a designed MDI child; its subclass makes its controls.</summary>
		public cDesignedMDIChild(params __Usual[] args) : base(args)
		{
			if (args != null && args.Length > 1 && !IsNil(args[1]))
			{
				// A cResourceID argument is used directly; any other non-NIL value is wrapped in a
				// new one.
				this.oResourceID = (IsObject(args[1]) ? __Usual.ToObject(args[1]) as cResourceID : null) ?? new cResourceID(args[1]);
			}
		}

		public override int OnScrollBarChange(cScrollBarChangeEvent oEvent)
		{
			if (this.AutoScrollBars && oEvent.IsWindowScroll)
			{
				if (oEvent.IsVerticalScroll)
				{
					if (oEvent.Type == 0)
					{
						this._ScrollWindow(0,-(CalcVPixelsPerInch() / 4));
					}
					else
					{
						if (oEvent.Type == 2)
						{
							this._ScrollWindow(0,-CalcVPixelsPerInch());
						}
						else
						{
							if (oEvent.Type == 1)
							{
								this._ScrollWindow(0,CalcVPixelsPerInch() / 4);
							}
							else
							{
								if (oEvent.Type == 3)
								{
									this._ScrollWindow(0,CalcVPixelsPerInch());
								}
								else
								{
									if (oEvent.Type == 5)
									{
										int nY;
										// ToPosition counts quarter-inch steps, and subtracting
										// the current offset turns it into a delta. At 96 pixels
										// per inch, position 10 is 240 pixels, so with nScrolledY
										// at 48 the window scrolls by 192.
										nY = oEvent.ToPosition*(CalcVPixelsPerInch()/4)-this.nScrolledY;
										this._ScrollWindow(0, nY);
									}
								}
							}
						}
					}
				}
				else
				{
					if (oEvent.Type == 0)
					{
						this._ScrollWindow(-(CalcHPixelsPerInch() / 4), 0);
					}
					else
					{
						if (oEvent.Type == 2)
						{
							this._ScrollWindow(-CalcHPixelsPerInch(), 0);
						}
						else
						{
							if (oEvent.Type == 1)
							{
								this._ScrollWindow(CalcHPixelsPerInch() / 4, 0);
							}
							else
							{
								if (oEvent.Type == 3)
								{
									this._ScrollWindow(CalcHPixelsPerInch(), 0);
								}
								else
								{
									if (oEvent.Type == 5)
									{
										int nX;
										nX = oEvent.ToPosition*(CalcHPixelsPerInch()/4)-this.nScrolledX;
										this._ScrollWindow(nX, 0);
									}
								}
							}
						}
					}
				}
			}
			// Returns 0 whether or not the event was acted on.
			return 0;
		}

		public virtual void _ScrollWindow(int nX, int nY)
		{
			// Does nothing unless auto scrolling is on and both window scroll bars exist.
			if (!this.AutoScrollBars)
			{
				return;
			}
			if ((this.oWinHorScrollBar == null) || (this.oWinVerScrollBar == null))
			{
				return;
			}

			cBoundingBox aBox = this.CanvasArea;
			int nVScroll = VeltaTro.Functions.GetSystemMetrics(2);
			int nHScroll = VeltaTro.Functions.GetSystemMetrics(3);
			cRange aRange = this.oWinHorScrollBar.Range;
			// A bar whose range is non-empty is taken to be showing, so its thickness is added
			// back. The next two checks subtract it again where the layout exceeds the box and
			// that bar is needed.
			if (!(aRange.Min == aRange.Max))
			{
				aBox.Height = aBox.Height + nHScroll;
			}
			aRange = this.oWinVerScrollBar.Range;
			if (!(aRange.Min == aRange.Max))
			{
				aBox.Width = aBox.Width + nVScroll;
			}
			if (aBox.Width < this.nMaxX)
			{
				aBox.Height = aBox.Height - nHScroll;
			}
			if (aBox.Height < this.nMaxY)
			{
				aBox.Width = aBox.Width - nVScroll;
			}
			// One step is a quarter inch in pixels. Half a step is the margin within which the
			// offset snaps to an end.
			__VOFloat fHStep = (__VOFloat)(CalcHPixelsPerInch() / 4);
			__VOFloat fVStep = (__VOFloat)(CalcVPixelsPerInch() / 4);
			int nPos = this.nScrolledX + nX;
			// If the layout fits, the offset resets to 0. Otherwise it is clamped so the view
			// never runs past the layout's end, and it snaps to either end within half a step.
			// Example: with nMaxX 1000, width 400 and step 24, a target of 590 gives 990 > 988 and
			// becomes 600; a target of 10 is under 12 and becomes 0.
			if (this.nMaxX < aBox.Width)
			{
				nPos = 0;
			}
			else
			{
				if (nPos + aBox.Width > this.nMaxX - (int)(fHStep / new __VOFloat(2.0, 0, 0)))
				{
					nPos = this.nMaxX - aBox.Width;
				}
				if (nPos < (int)(fHStep / new __VOFloat(2.0, 0, 0)))
				{
					nPos = 0;
				}
			}
			int nPosY = this.nScrolledY + nY;
			if (this.nMaxY < aBox.Height)
			{
				nPosY = 0;
			}
			else
			{
				if (nPosY + aBox.Height > this.nMaxY - (int)(fVStep / new __VOFloat(2.0, 0, 0)))
				{
					nPosY = this.nMaxY - aBox.Height;
				}
				if (nPosY < (int)(fVStep / new __VOFloat(2.0, 0, 0)))
				{
					nPosY = 0;
				}
			}
			if ((nPos != this.nScrolledX) || (nPosY != this.nScrolledY))
			{
				// Controls move by the old offset minus the new one, so scrolling right by 24
				// shifts them 24 pixels left. Nothing moves if neither offset changed.
				this.OffsetControls(this.nScrolledX - nPos, this.nScrolledY - nPosY);
			}
			this.nScrolledX = nPos;
			this.nScrolledY = nPosY;
			// The bar position is the offset in steps, rounded. A non-zero offset never shows as
			// 0, and an offset short of the end never shows as the maximum. Example: an offset of
			// 10 with step 24 rounds to 0 and is shown as 1.
			int nPlace = (int)Round(this.nScrolledX / fHStep, 0);
			// The range maximum is the hidden overflow in steps, or 0 when the layout fits.
			aRange = new cRange(0, Round((__VOFloat)Max(0, this.nMaxX - aBox.Width) / fHStep, 0));
			if ((nPlace == 0) && (this.nScrolledX > 0))
			{
				nPlace = 1;
			}
			else
			{
				if ((nPlace == aRange.Max) && (this.nScrolledX + aBox.Width < this.nMaxX))
				{
					nPlace = aRange.Max - 1;
				}
			}
			this.oWinHorScrollBar.Range = aRange;
			this.oWinHorScrollBar.Position = nPlace;
			// The same position and range rules, applied to the vertical bar.
			nPlace = (int)Round(this.nScrolledY / fVStep, 0);
			aRange = new cRange(0, Round((__VOFloat)Max(0, this.nMaxY - aBox.Height) / fVStep, 0));
			if ((nPlace == 0) && (this.nScrolledY > 0))
			{
				nPlace = 1;
			}
			else
			{
				if ((nPlace == aRange.Max) && (this.nScrolledY + aBox.Height < this.nMaxY))
				{
					nPlace = aRange.Max - 1;
				}
			}
			this.oWinVerScrollBar.Range = aRange;
			this.oWinVerScrollBar.Position = nPlace;
		}

		public override int OnSize(cSizeEvent oEvent)
		{
			int result = base.OnSize(oEvent);
			// Re-clamps when wParam is 2 with auto scrolling, or whenever wParam is 0.
			// _ScrollWindow still returns at once if AutoScrollBars is off.
			if ((this.AutoScrollBars && oEvent.wParam == 2u) || (oEvent.wParam == 0u))
			{
				this._ScrollWindow(0, 0);
			}
			return result;
		}
	}
}
