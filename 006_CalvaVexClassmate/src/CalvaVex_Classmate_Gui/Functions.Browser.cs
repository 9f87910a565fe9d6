using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using CalvaVex.Classmate;
using static VeltaTro.Functions;

namespace CalvaVex_Classmate_Gui
{
	public sealed unsafe partial class Functions
	{
		/// <summary>Width in pixels of a text written in a font on a window's device context.</summary>
		public static int CalcTextWidth(void* hWnd, string cText, cFont oFont)
		{
			return _CalcTextExtent(hWnd, cText, oFont).cx;
		}

		/// <summary>Height in pixels of a text written in a font on a window's device context.</summary>
		public static int CalcTextHeight(void* hWnd, string cText, cFont oFont)
		{
			return _CalcTextExtent(hWnd, cText, oFont).cy;
		}

		/// <summary>The top-level window that holds a window (the window itself when it has no parent).</summary>
		public static void* cmGetTopMostWindow(IntPtr hWnd)
		{
			void* h = (void*)hWnd;
			void* hParent;
			while (h != null && (hParent = GetParent(h)) != null)
			{
				h = hParent;
			}
			return h;
		}

		private static _winSIZE _CalcTextExtent(void* hWnd, string cText, cFont oFont)
		{
			_winSIZE sSize = default;
			void* hDC = GetDC(hWnd);
			void* hOldFont = null;
			if (oFont != null)
			{
				hOldFont = SelectObject(hDC, (void*)(IntPtr)oFont.Handle());
			}
			IntPtr pszText = Marshal.StringToHGlobalAnsi(cText);
			GetTextExtentPoint32(hDC, pszText, cText.Length, &sSize);
			Marshal.FreeHGlobal(pszText);
			if (oFont != null)
			{
				SelectObject(hDC, hOldFont);
			}
			ReleaseDC(hWnd, hDC);
			return sSize;
		}
	}
}
