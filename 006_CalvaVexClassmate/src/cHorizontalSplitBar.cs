/*
 * Lets the user drag a horizontal bar up and down to move the border between two panes. It reuses
 * the drag fields of cVerticalSplitBar, with X and Y swapped. A left press captures the mouse,
 * fixes the hot spot at the bar's vertical middle and starts a drag image. Each move slides that
 * image within the drag range, and the release clamps again, removes the image and asks the parent
 * whether the bar may move. Moves and the release do nothing until a press has set oDragImage.
 */
using System;
using Vulcan;
using Win32 = VeltaTro.Functions;
using GuiFunctions = CalvaVex_Classmate_Gui.Functions;

namespace CalvaVex.Classmate
{
	public class cHorizontalSplitBar : cVerticalSplitBar
	{
		public override int OnMouseButtonDown(cMouseEvent oEvent)
		{
			cPoint oPoint;
			if (oEvent.IsLeftButton)
			{
				if ((oDragRange = DragRange) == null)
				{
					cBoundingBox oParentBox = oParent.CanvasArea;
					// With no DragRange set, the bar may travel between the top and bottom of the
					// parent's canvas; this is worked out again on each press.
					oDragRange = new cRange(new __Usual[] { oParentBox.Top, oParentBox.Bottom });
				}

				MouseTrap = true;
				cBoundingBox oBox = WindowArea;
				oPoint = oEvent.Position;
				// Example: a 5-pixel-high bar gives Round(2.5) - 1 = 2, and a 4-pixel one gives 1;
				// nPos keeps this offset from the bar's top for the clamping below.
				oPoint.Y = (int)Math.Round(oBox.Height / 2.0, MidpointRounding.AwayFromZero) - 1;
				nPos = oPoint.Y;
				nWidth = oBox.Height;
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
				int iDelta = oPoint.Y - nPos;
				oPoint.Y = oDragOrigin.Y + iDelta;
				if ((oPoint.Y - nPos) < oDragRange.Min)
				{
					oPoint.Y = oDragRange.Min + nPos;
				}
				else if ((oPoint.Y + nWidth - nPos - 1) > oDragRange.Max)
				{
					oPoint.Y = oDragRange.Max - (nWidth - nPos - 1);
				}

				iDelta = oPoint.Y - oDragOrigin.Y;
				cBoundingBox oBox = WindowArea;
				oBox.Top += iDelta;
				oBox.Bottom += iDelta;

				Win32.ShowCursor(false);
				oDragImage.DragLeave();
				oDragImage.EndDrag();
				oDragImage.Destroy();
				oDragImage = null;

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
				int iDelta = oPoint.Y - nPos;
				oPoint.X = oDragOrigin.X;  // Lock the mouse down position left/right
				oPoint.Y = oDragOrigin.Y + iDelta;
				if ((oPoint.Y - nPos) < oDragRange.Min)
				{
					oPoint.Y = oDragRange.Min + nPos;
				}
				else if ((oPoint.Y + nWidth - nPos - 1) > oDragRange.Max)
				{
					oPoint.Y = oDragRange.Max - (nWidth - nPos - 1);
				}

				Win32.ShowCursor(false);
				oDragImage.DragMove(oPoint);
				Win32.ShowCursor(true);
			}
			return _Default(oEvent);
		}
	}
}
