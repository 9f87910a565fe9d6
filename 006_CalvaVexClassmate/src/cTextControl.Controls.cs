namespace CalvaVex.Classmate
{
	using System;
	using System.Runtime.InteropServices;
	using Vulcan;
	using RT = VulcanRTFuncs.Functions;

	/// <summary>cTextControl: its constructor (oOwner, nID, oPoint, oDimension, cText, kStyle, kExStyle; a "Static"
	/// unless a subclass names another class) and the selection of an edit-like control.</summary>
	public partial class cTextControl
	{
		private const uint EM_GETSEL = 0x00B0;
		private const uint EM_SETSEL = 0x00B1;

		public cTextControl(params __Usual[] args) : base(args)
		{
		}

		/// <summary>The selected characters (Start: first, Finish: after the last).</summary>
		public virtual cSelection Selection
		{
			get
			{
				uint nSel = (uint)SendMessage(EM_GETSEL, 0, 0);
				return new cSelection(new __Usual[] { (int)RT.LoWord(nSel), (int)RT.HiWord(nSel) });
			}
			set
			{
				SendMessage(EM_SETSEL, value.Start, value.Finish);
			}
		}

		/// <summary>The text on the clipboard: what an edit control pastes (a scratch edit control takes it).</summary>
		protected virtual unsafe string ClipboardText
		{
			get
			{
				IntPtr pClass = Marshal.StringToHGlobalAnsi("EDIT");
				IntPtr pEmpty = Marshal.StringToHGlobalAnsi("");
				void* hEdit = VeltaTro.Functions.CreateWindowEx(0, pClass, pEmpty, 0x00000080u /*ES_AUTOHSCROLL*/, 0, 0, 0, 0, null, null, null, null);
				Marshal.FreeHGlobal(pClass);
				Marshal.FreeHGlobal(pEmpty);
				if (hEdit == null)
				{
					return "";
				}
				VeltaTro.Functions.SendMessage(hEdit, 0x0302 /*WM_PASTE*/, 0, 0);
				int nLen = VeltaTro.Functions.GetWindowTextLength(hEdit);
				IntPtr pText = Marshal.AllocHGlobal(nLen + 1);
				VeltaTro.Functions.GetWindowText(hEdit, pText, nLen + 1);
				string cText = Marshal.PtrToStringAnsi(pText);
				Marshal.FreeHGlobal(pText);
				VeltaTro.Functions.DestroyWindow(hEdit);
				return cText;
			}
		}
	}
}
