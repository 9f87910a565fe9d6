/*
 * Masked edit that ends editing on Return, Escape, the up and down arrows, or loss of focus.
 * ExitKey records which key ended it. Up and down are then re-posted to the control in oGrid, so
 * that control handles the same key after the editor has finished.
 */
using System.Runtime.InteropServices;
using Vulcan;
using GuiFuncs = CalvaVex_Classmate_Gui.Functions;

namespace CalvaVex.Classmate
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public partial class cGridEdit : cMaskedEdit
	{
		private const uint WM_KEYDOWN = 0x0100;
		private const uint VK_TAB = 0x09;
		private const uint VK_RETURN = 0x0D;
		private const uint VK_ESCAPE = 0x1B;
		private const uint VK_CONTROL = 0x11;
		private const uint VK_UP = 0x26;
		private const uint VK_DOWN = 0x28;
		private const int DLGC_WANTALLKEYS = 0x0004;

		protected cControl oGrid;
		protected bool lEnding;
		/// <summary>
		/// Holds the virtual-key code of the last key that ended editing. A focus-loss ending does
		/// not change it, so the value from an earlier key remains.
		/// </summary>
		public int ExitKey;

		/// <summary>
		/// Gaining focus while lEnding is false is ignored. Other cases call EndEdit(false), then
		/// read lEnding again and return 0 without running the base handler unless lEnding is now
		/// set.
		/// </summary>
		public override int OnFocusChange(cFocusChangeEvent oEvent)
		{
			if (!lEnding && oEvent.GotFocus)
			{
				// Ignore: the editor gets the focus when it is shown (and after alt-tab)
			}
			else
			{
				EndEdit(false);
				if (!lEnding)
				{
					return 0;
				}
			}
			return base.OnFocusChange(oEvent);
		}

		/// <summary>
		/// Plain Tab returns 0 so dialog navigation keeps it, while Ctrl+Tab falls through to the
		/// base handler. Return, Escape, Up and Down return DLGC_WANTALLKEYS so that they reach
		/// OnKeyDown.
		/// </summary>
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

		public override int OnKeyDown(cKeyEvent oEvent)
		{
			uint nKey = oEvent.KeyCode;

			if (nKey == VK_RETURN)
			{
				ExitKey = (int)nKey;
				EndEdit(false);
				return 0;
			}
			else if (nKey == VK_ESCAPE)
			{
				ExitKey = (int)nKey;
				EndEdit(true);
				return 0;
			}
			else if (nKey == VK_DOWN || nKey == VK_UP)
			{
				ExitKey = (int)nKey;
				EndEdit(false);
				// The arrow is posted, not sent, so the grid receives it as its own key press
				// after this handler has returned.
				oGrid.PostMessage(WM_KEYDOWN, (int)nKey, 0);

				return 0;
			}

			return base.OnKeyDown(oEvent);
		}

		public override bool Show(int nShowState)
		{
			base.Show(nShowState);
			SetFocus();

			return true;
		}
	}
}
