using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;

namespace CalvaVex.Classmate
{
	/// <summary>
	/// The application: Start is the program (a subclass overrides it); Exec runs the message loop until
	/// WM_QUIT (the shell window's end posts it), ExecWhileEvents handles the messages waiting and returns.
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public unsafe partial class cApp
	{
		protected bool lTerminateExecWhileEvents;

		public cApp()
		{
			CalvaVex_Classmate_Gui.Functions.oApplication = this;
		}

		public virtual __Usual Start()
		{
			return __Usual._NIL;
		}

		/// <summary>Runs the message loop until WM_QUIT; returns its exit code.</summary>
		public virtual int Exec()
		{
			_winMSG sMsg;
			CalvaVex_Classmate_Gui.Functions.__oPendingError = null;
			while (VeltaTro.Functions.GetMessage(&sMsg, null, 0, 0))
			{
				_Process(&sMsg);
			}
			return (int)sMsg.wParam;
		}

		/// <summary>Handles the messages that wait in the queue, then returns (false after WM_QUIT, which
		/// stays in the queue for the outer loop).</summary>
		public virtual bool ExecWhileEvents()
		{
			_winMSG sMsg;
			lTerminateExecWhileEvents = false;
			while (!lTerminateExecWhileEvents && VeltaTro.Functions.PeekMessage(&sMsg, null, 0, 0, 0))
			{
				if (sMsg.message == 0x0012u)          // WM_QUIT: left for Exec
				{
					return false;
				}
				VeltaTro.Functions.PeekMessage(&sMsg, null, 0, 0, 1);
				_Process(&sMsg);
			}
			return true;
		}

		/// <summary>Stops an ExecWhileEvents loop that runs at the moment.</summary>
		public virtual void TerminateExecWhileEvents()
		{
			lTerminateExecWhileEvents = true;
		}

		/// <summary>One message: the top-level window's object may take it (accelerators, dialog keys),
		/// else it is translated and dispatched.</summary>
		protected virtual void _Process(_winMSG* sMsg)
		{
			cWindow oTop = null;
			void* h = sMsg->hwnd;
			while (h != null)
			{
				cWindow o = CalvaVex_Classmate_Gui.Functions.WindowObjectFromHandle((IntPtr)h);
				if (o != null && !(o is cControl))
				{
					oTop = o;
				}
				if ((VeltaTro.Functions.GetWindowLong(h, -16) & 0x40000000) == 0)   // not WS_CHILD: top level
				{
					break;
				}
				h = VeltaTro.Functions.GetParent(h);
			}
			if (oTop == null || !oTop._PreProcessMessage(sMsg))
			{
				VeltaTro.Functions.TranslateMessage(sMsg);
				VeltaTro.Functions.DispatchMessage(sMsg);
			}
			CalvaVex_Classmate_Gui.Functions.__ThrowPendingError();
		}
	}
}
