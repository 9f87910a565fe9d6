/*
 * Lets the user drag a vertical bar sideways to move the border between two panes, and its fields
 * also serve cHorizontalSplitBar. A left press stores the hot-spot offset, bar width and drag
 * range, captures the mouse and starts a drag image at oDragOrigin. Moves slide the clamped image,
 * and the release clamps once more, shifts the bar's box and lets the parent accept or refuse it.
 */
using System;
using Vulcan;
using Win32 = VeltaTro.Functions;
using GuiFunctions = CalvaVex_Classmate_Gui.Functions;

namespace CalvaVex.Classmate
{
	public class cVerticalSplitBar : cCustomControl
	{
		/// <summary>
		/// Offset of the hot spot from the bar's left edge, about half its width.
		/// </summary>
		protected int nPos;
		protected int nWidth;
		protected cRange oDragRange;
		protected cPoint oDragOrigin;
		protected cImageList oDragImage;

		/// <summary>
		/// Optional limits for the bar's edges; when null, each press falls back to the parent
		/// canvas's left and right.
		/// </summary>
		public cRange DragRange;

		/// <summary>oOwner, nID, oPoint, oDimension: a bar the user drags to move the border between two panes.</summary>
		public cVerticalSplitBar(params __Usual[] args) : base(args)
		{
		}

		public override int OnMouseButtonDown(cMouseEvent oEvent)
		{
			cPoint oPoint;
			if (oEvent.IsLeftButton)
			{
				if ((oDragRange = DragRange) == null)
				{
					cBoundingBox oParentBox = oParent.CanvasArea;
					oDragRange = new cRange(new __Usual[] { oParentBox.Left, oParentBox.Right });
				}

				MouseTrap = true;
				cBoundingBox oBox = WindowArea;
				oPoint = oEvent.Position;
				oPoint.X = (int)Math.Round(oBox.Width / 2.0, MidpointRounding.AwayFromZero) - 1;
				nPos = oPoint.X;
				nWidth = oBox.Width;
				oDragImage = GuiFunctions.CreateDragImage(oBox);
				oDragImage.DragHotSpot = oPoint;
				oDragOrigin = new cPoint(new __Usual[] { oPoint.X + oBox.Left, oPoint.Y + oBox.Top });
				Win32.ShowCursor(false);
				oDragImage.BeginDrag(0);
				oDragImage.DragEnter(oParent, oDragOrigin);
				Win32.ShowCursor(true);
			}

			return _Default(oEvent);
		}

		public override int OnMouseButtonUp(cMouseEvent oEvent)
		{
			if (oEvent.IsLeftButton && (oDragImage != null))
			{
				cPoint oPoint = oEvent.Position;
				int iDelta = oPoint.X - nPos;
				oPoint.X = oDragOrigin.X + iDelta;
				// Clamp so the bar's left edge (X - nPos) stays at or above Min and its right edge
				// (X + nWidth - nPos - 1) at or below Max; with range 0..200, width 5 and nPos 2,
				// X ends within 2..198.
				if ((oPoint.X - nPos) < oDragRange.Min)
				{
					oPoint.X = oDragRange.Min + nPos;
				}
				else if ((oPoint.X + nWidth - nPos - 1) > oDragRange.Max)
				{
					oPoint.X = oDragRange.Max - (nWidth - nPos - 1);
				}

				// iDelta now holds the clamped travel of the hot spot, applied to both edges so
				// the bar keeps its width.
				iDelta = oPoint.X - oDragOrigin.X;
				cBoundingBox oBox = WindowArea;
				oBox.Left += iDelta;
				oBox.Right += iDelta;

				Win32.ShowCursor(false);
				oDragImage.DragLeave();
				oDragImage.EndDrag();
				oDragImage.Destroy();
				oDragImage = null;

				// The parent is asked first with true; only a non-zero answer moves the bar, and a
				// second call with false follows the move.
				if (oParent.OnSplitBarChange(new cSplitBarChangeEvent(new __Usual[] { this, oBox, true })) != 0)
				{
					WindowArea = oBox;
					oParent.OnSplitBarChange(new cSplitBarChangeEvent(new __Usual[] { this, oBox, false }));
				}
				Win32.ShowCursor(true);
				MouseTrap = false;
			}
			return _Default(oEvent);
		}

		public override int OnMouseMove(cMouseEvent oEvent)
		{
			if (oEvent.IsLeftButton && (oDragImage != null))
			{
				cPoint oPoint = oEvent.Position;
				int iDelta = oPoint.X - nPos;
				oPoint.Y = oDragOrigin.Y; // Lock the mouse border
				oPoint.X = oDragOrigin.X + iDelta;
				if ((oPoint.X - nPos) < oDragRange.Min)
				{
					oPoint.X = oDragRange.Min + nPos;
				}
				else if ((oPoint.X + nWidth - nPos - 1) > oDragRange.Max)
				{
					oPoint.X = oDragRange.Max - (nWidth - nPos - 1);
				}

				Win32.ShowCursor(false);
				oDragImage.DragMove(oPoint);

				Win32.ShowCursor(true);
			}
			return _Default(oEvent);
		}
	}
}
