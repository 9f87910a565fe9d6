using System;
using Vulcan.VO;

namespace CalvaVex_Classmate_Gui
{
	public sealed unsafe partial class Functions
	{
		/// <summary>The red, green and blue parts of a colour (COLORREF 0x00BBGGRR).</summary>
		public static uint RGBRed(uint nColor)
		{
			return nColor & 0xFFu;
		}

		public static uint RGBGreen(uint nColor)
		{
			return (nColor >> 8) & 0xFFu;
		}

		public static uint RGBBlue(uint nColor)
		{
			return (nColor >> 16) & 0xFFu;
		}

		/// <summary>Moves a window to the middle of another (or of the screen when hParent is null).</summary>
		public static bool CenterWindow(void* hWnd, void* hParent)
		{
			_winRECT r, p;
			if (!VeltaTro.Functions.GetWindowRect(hWnd, &r))
			{
				return false;
			}
			if (hParent == null || !VeltaTro.Functions.GetWindowRect(hParent, &p))
			{
				p.left = 0; p.top = 0;
				p.right = VeltaTro.Functions.GetSystemMetrics(0);
				p.bottom = VeltaTro.Functions.GetSystemMetrics(1);
			}
			int cx = r.right - r.left, cy = r.bottom - r.top;
			return VeltaTro.Functions.SetWindowPos(hWnd, null, p.left + (p.right - p.left - cx) / 2, p.top + (p.bottom - p.top - cy) / 2, 0, 0, 0x0001u | 0x0004u | 0x0010u);
		}
	}
}
