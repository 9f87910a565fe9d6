using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;

namespace CalvaVex.Classmate
{
	/// <summary>
	/// cDialog(oOwner, xResourceID, lModal): a dialog window made at once (hidden, CreateDialogParam; there
	/// are no dialog templates here, a designed dialog makes its controls in its constructor); Show runs the
	/// modal loop of a modal dialog until EndDialog or its close, leaving the result in Result.
	/// </summary>
	public unsafe partial class cDialog
	{
		protected bool lModalEnded;

		public cDialog(params __Usual[] args) : base(args)
		{
			this.nModal = args != null && args.Length > 2 && VulcanRTFuncs.Functions.IsLogic(args[2]) && (bool)args[2] ? 1 : 0;
			IntPtr lpDialogFunc = Marshal.GetFunctionPointerForDelegate(CalvaVex_Classmate_Gui.Functions.delDialog);
			VeltaTro.Functions.CreateDialogParam(this.oResourceID == null ? null : this.oResourceID.HInstance,
				this.oResourceID == null ? IntPtr.Zero : this.oResourceID.Address, (void*)this.ParenthWnd, (void*)lpDialogFunc, (int)(IntPtr)this.sSelf);
		}

		/// <summary>Called by a designed dialog at the end of its constructor, with the extra argument.</summary>
		public virtual cWindow PostInit(cWindow oParent, __Usual uExtra)
		{
			return this;
		}

		/// <summary>A modal dialog runs its modal loop here (its owners disabled) until it ends.</summary>
		public override bool Show(int nShowState)
		{
			if (!this.IsModal)
			{
				return base.Show(nShowState);
			}
			_winMSG sMsg;
			this.lModalExec = true;
			this.lModalEnded = false;
			this._EnableParents(false);
			base.Show(nShowState);
			CalvaVex_Classmate_Gui.Functions.__oPendingError = null;
			try
			{
				while (!this.lModalEnded && this.hWnd != IntPtr.Zero)
				{
					if (!VeltaTro.Functions.GetMessage(&sMsg, null, 0, 0))
					{
						VeltaTro.Functions.PostQuitMessage((int)sMsg.wParam);   // the outer loop ends too
						break;
					}
					if (!VeltaTro.Functions.IsDialogMessage((void*)this.hWnd, &sMsg))
					{
						VeltaTro.Functions.TranslateMessage(&sMsg);
						VeltaTro.Functions.DispatchMessage(&sMsg);
					}
					CalvaVex_Classmate_Gui.Functions.__ThrowPendingError();
				}
			}
			finally
			{
				this.lModalExec = false;
				this._EnableParents(true);
				if (this.hWnd != IntPtr.Zero)
				{
					VeltaTro.Functions.DestroyWindow((void*)this.hWnd);
				}
			}
			return true;
		}

		/// <summary>Ends the modal loop (modal) or destroys the window (modeless).</summary>
		public override bool EndWindow()
		{
			if (this.lModalExec)
			{
				this.lModalEnded = true;
				VeltaTro.Functions.PostMessage((void*)this.hWnd, 0u, 0u, 0);      // wakes the loop
				return true;
			}
			if (this.hWnd != IntPtr.Zero)
			{
				VeltaTro.Functions.DestroyWindow((void*)this.hWnd);
			}
			return true;
		}

		/// <summary>Closing the dialog (WM_CLOSE whose handlers let it close) ends it with result 0.</summary>
		public override int _Default(cEvent oEvent)
		{
			if (oEvent.uMsg == 0x0010u)           // WM_CLOSE
			{
				this.EndDialog(0);
				return 1;
			}
			return base._Default(oEvent);
		}

		/// <summary>Enables or disables the owner windows while the modal loop runs.</summary>
		public virtual void _EnableParents(bool lEnable)
		{
			for (cWindow oOwner = this.oParent; oOwner != null; oOwner = oOwner.Owner)
			{
				if (oOwner.Handle(0) != null && !(oOwner is cControl))
				{
					VeltaTro.Functions.EnableWindow(oOwner.Handle(0), lEnable);
				}
			}
		}
	}
}
