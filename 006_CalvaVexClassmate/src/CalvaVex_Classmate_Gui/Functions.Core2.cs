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

		// width and length (portrait) of the papers (DMPAPER_*) in tenths of a millimetre
		private static readonly System.Collections.Generic.Dictionary<int, int[]> aPaperSizes = new System.Collections.Generic.Dictionary<int, int[]>
		{
			{ 1, new[] { 2159, 2794 } }, { 2, new[] { 2159, 2794 } }, { 3, new[] { 2794, 4318 } }, { 4, new[] { 4318, 2794 } },
			{ 5, new[] { 2159, 3556 } }, { 6, new[] { 1397, 2159 } }, { 7, new[] { 1842, 2667 } }, { 8, new[] { 2970, 4200 } },
			{ 9, new[] { 2100, 2970 } }, { 10, new[] { 2100, 2970 } }, { 11, new[] { 1480, 2100 } }, { 12, new[] { 2500, 3530 } },
			{ 13, new[] { 1760, 2500 } }, { 14, new[] { 2159, 3302 } }, { 15, new[] { 2150, 2750 } }, { 16, new[] { 2540, 3556 } },
			{ 17, new[] { 2794, 4318 } }, { 18, new[] { 2159, 2794 } }, { 20, new[] { 1048, 2413 } }, { 27, new[] { 1100, 2200 } },
			{ 28, new[] { 1620, 2290 } }
		};

		/// <summary>A side of a paper (DMPAPER_*) in tenths of a millimetre: its width (lWidth) or its length;
		/// an unknown paper is A4.</summary>
		public static int GetPaperSize(int nPaper, bool lWidth)
		{
			int[] aSize;
			if (!aPaperSizes.TryGetValue(nPaper, out aSize))
			{
				aSize = aPaperSizes[9];
			}
			return lWidth ? aSize[0] : aSize[1];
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
