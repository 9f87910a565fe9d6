/*
 * Reads and writes the control's window text, falling back on the text the object keeps while no
 * window handle exists yet.
 */
using System;
using System.Runtime.InteropServices;
using Vulcan;

namespace CalvaVex.Classmate
{
	/// <summary>cTextControl: the text of its window (kept by the control until the window exists).</summary>
	public unsafe partial class cTextControl
	{
		public virtual string _GetText()
		{
			if (hWnd == IntPtr.Zero)
			{
				// Before the window exists, cSavedText is returned when set, else cCaption.
				return cSavedText ?? cCaption;
			}
			int n = VeltaTro.Functions.GetWindowTextLength((void*)hWnd);
			byte[] aBuffer = new byte[n + 1];
			fixed (byte* p = aBuffer)
			{
				VeltaTro.Functions.GetWindowText((void*)hWnd, (IntPtr)p, n + 1);
				return new string((sbyte*)p);
			}
		}

		public virtual void _SetText(string cText)
		{
			// A null text is kept as an empty string, and cCaption changes even without a window.
			cCaption = cText ?? "";
			if (hWnd != IntPtr.Zero)
			{
				IntPtr p = Marshal.StringToHGlobalAnsi(cCaption);
				VeltaTro.Functions.SetWindowText((void*)hWnd, p);
				Marshal.FreeHGlobal(p);
			}
		}
	}
}
