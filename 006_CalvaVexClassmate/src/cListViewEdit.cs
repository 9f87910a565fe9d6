/*
 * Masked edit for list-view label editing. It claims Return, Escape and the up and down arrows
 * from dialog navigation, passes focus changes straight to default processing, and turns an arrow
 * key into a commit followed by the same arrow for the parent list view.
 */
using System;
using System.Runtime.InteropServices;
using Vulcan;
using WinApi = VeltaTro.Functions;
using GuiFuncs = CalvaVex_Classmate_Gui.Functions;

namespace CalvaVex.Classmate
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class cListViewEdit : cMaskedEdit
	{
		private const uint WM_KEYDOWN = 0x0100;
		private const uint VK_TAB = 0x09;
		private const uint VK_RETURN = 0x0D;
		private const uint VK_ESCAPE = 0x1B;
		private const uint VK_CONTROL = 0x11;
		private const uint VK_UP = 0x26;
		private const uint VK_DOWN = 0x28;
		private const int DLGC_WANTALLKEYS = 0x0004;

		public override int OnFocusChange(cFocusChangeEvent oEvent)
		{
			// Focus changes go to _Default rather than the base handler, so the base focus logic
			// never runs.
			return _Default(oEvent);
		}

		public override unsafe int OnGetDlgCode(cEvent oEvent)
		{
			if (oEvent.lParam != null)
			{
				Vulcan.VO._winMSG* p = (Vulcan.VO._winMSG*)oEvent.lParam;

				if (p->message == WM_KEYDOWN)
				{
					uint wp = p->wParam;

					// don't want to intercept Control-Tab
					if (wp == VK_TAB && !GuiFuncs.IsKeyPressed(VK_CONTROL))
					{
						return 0;
					}
					else
					{
						if (wp == VK_RETURN || wp == VK_ESCAPE || wp == VK_DOWN || wp == VK_UP)
						{
							return DLGC_WANTALLKEYS;
						}
					}
				}
			}

			return base.OnGetDlgCode(oEvent);
		}

		public override unsafe int OnKeyDown(cKeyEvent oEvent)
		{
			uint nKey;
			cListView oLVControl;

			nKey = oEvent.KeyCode;

			if (nKey == VK_DOWN || nKey == VK_UP)
			{
				// Maps the parent window handle back to its wrapper object; the cast throws if the
				// parent is not a cListView.
				oLVControl = (cListView)GuiFuncs.WindowObjectFromHandle((IntPtr)WinApi.GetParent((void*)hWnd));

				// Both messages are posted rather than sent, so they are queued in this order: the
				// edit handles Return first, then the list view receives the arrow.
				PostMessage(WM_KEYDOWN, (int)VK_RETURN, 0); // Enter to commit changes
				oLVControl.PostMessage(WM_KEYDOWN, (int)nKey, 0);

				return 0;
			}

			return base.OnKeyDown(oEvent);
		}
	}
}
