/*
 * Replace variant of cFindDialog over the same FINDREPLACE block. ReplaceText reads and writes the
 * replace buffer with the same truncation as FindText. Show repeats cFindDialog's setup but
 * creates the window with ReplaceText, so the inherited EndDialog still releases the pin.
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
	public partial class cReplaceDialog : cFindDialog
	{
		public virtual unsafe string ReplaceText
		{
			get
			{
				return Psz2String(((_winFINDREPLACE*)this.sFR)->lpstrReplaceWith);
			}
			set
			{
				// Example: with a 4-character buffer, "hello" stores "hel" and a zero. An empty
				// string writes only the terminator.
				uint nLen = (uint)Min(((_winFINDREPLACE*)this.sFR)->wReplaceWithLen, (uint)(value.Length + 1));
				MemCopyString((void*)((_winFINDREPLACE*)this.sFR)->lpstrReplaceWith, value.Substring(0, (int)nLen - 1) + "\0", nLen);
			}
		}

		public override unsafe bool Show(int nShowState)
		{
			uint uFlags = ((_winFINDREPLACE*)this.sFR)->Flags;
			((_winFINDREPLACE*)this.sFR)->Flags = uFlags | 256u;
			((_winFINDREPLACE*)this.sFR)->lCustData = (int)this.sSelf;
			((_winFINDREPLACE*)this.sFR)->lpfnHook = (void*)Marshal.GetFunctionPointerForDelegate(delCommonFindTextDlg);
			this.nError = 0u;
			// The object is pinned before the window is created so the hook can reach it. The pin
			// is freed again if ReplaceText returns no window.
			this.gch = GCHandle.Alloc(this);
			this.sSelf->pSelf = GCHandle.ToIntPtr(this.gch);
			this.hWnd = (IntPtr)VeltaTro.Functions.ReplaceText(this.sFR);
			if (this.hWnd == IntPtr.Zero)
			{
				this.nError = VeltaTro.Functions.CommDlgExtendedError();
				this.gch.Free();
				return false;
			}
			return true;
		}
	}
}
