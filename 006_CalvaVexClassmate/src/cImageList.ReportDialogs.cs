using Vulcan.VO;

namespace CalvaVex.Classmate
{
	public unsafe partial class cImageList
	{
		/// <summary>Hides or shows the dragged image while a drag runs (the report designer's dialogs hide it
		/// while their list boxes redraw): hidden, it leaves the window it was shown in; shown again, it
		/// enters that window at the mouse's position.</summary>
		public virtual bool DragShow(bool lShow)
		{
			if (!lShow)
			{
				return VeltaTro.Functions.ImageList_DragLeave(hDragWindow);
			}
			_winPOINT sPoint;
			_winRECT sRect;
			VeltaTro.Functions.GetCursorPos(&sPoint);
			sRect.left = sRect.top = 0;
			if (hDragWindow != null)
			{
				VeltaTro.Functions.GetWindowRect(hDragWindow, &sRect);
			}
			return VeltaTro.Functions.ImageList_DragEnter(hDragWindow, sPoint.x - sRect.left, sPoint.y - sRect.top);
		}
	}
}
