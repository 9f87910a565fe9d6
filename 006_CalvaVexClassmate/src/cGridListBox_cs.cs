/*
 * List box shown as a picker. Showing it gives it focus and keeps the top-level window's frame
 * drawn active. Return, or a click that leaves a current item, calls EndEdit(false); Escape and
 * focus loss call EndEdit(true). Other keys search the list by their character, and moving the
 * mouse makes the item under it current.
 */
using System.Runtime.InteropServices;
using Vulcan;
using RtFuncs = VulcanRTFuncs.Functions;
using WinApi = VeltaTro.Functions;
using GuiFuncs = CalvaVex_Classmate_Gui.Functions;

namespace CalvaVex.Classmate
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public partial class cGridListBox : cListBox
	{
		private const uint WM_KEYDOWN = 0x0100;
		private const uint WM_NCACTIVATE = 0x0086;
		private const uint VK_TAB = 0x09;
		private const uint VK_RETURN = 0x0D;
		private const uint VK_ESCAPE = 0x1B;
		private const uint VK_CONTROL = 0x11;
		private const int DLGC_WANTALLKEYS = 0x0004;

		protected cControl oGrid;
		protected bool lEnding;

		public override int OnFocusChange(cFocusChangeEvent oEvent)
		{
			if (!oEvent.GotFocus)
			{
				EndEdit(true);
			}
			return base.OnFocusChange(oEvent);
		}

		/// <summary>
		/// Claims only Return and Escape from the dialog, so the arrow keys keep the list box's own
		/// handling; plain Tab returns 0 as in the grid editor.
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
						if (wp == VK_RETURN || wp == VK_ESCAPE)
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
				EndEdit(false);
				return 0;
			}
			else if (nKey == VK_ESCAPE)
			{
				EndEdit(true);
				return 0;
			}
			else
			{
				// Passes the key's character to SearchForString with 0, and the key still goes on
				// to the base handler afterwards.
				SearchForString(RtFuncs.Chr(oEvent.ASCIIChar), 0);
			}

			return base.OnKeyDown(oEvent);
		}

		public override int OnMouseButtonDown(cMouseEvent oEvent)
		{
			int nRetVal;

			// The base handler runs first so that the click has already changed CurrentItemNo
			// before it is tested. A value of -1 means no item, and the picker then stays open.
			nRetVal = base.OnMouseButtonDown(oEvent);

			if (CurrentItemNo > -1)
			{
				EndEdit(false);
			}
			return nRetVal;
		}

		public override unsafe bool Show(int nShowState)
		{
			void* hWndParent;

			// The top-level window is found before showing. After focus moves here, WM_NCACTIVATE
			// with wParam 1 asks that window to draw its frame as active.
			hWndParent = GuiFuncs.cmGetTopMostWindow(ParenthWnd);
			base.Show(nShowState);
			SetFocus();

			WinApi.SendMessage(hWndParent, WM_NCACTIVATE, 1u, 0);
			return true;
		}

		public override int OnMouseMove(cMouseEvent oEvent)
		{
			// If the mouse moves to another item then let that item be activated.

			int nItem;

			nItem = GetItemFromPoint(oEvent.Position);
			// Only a real item different from the current one is set, so hovering over empty space
			// or the same item changes nothing.
			if (nItem > -1 && nItem != CurrentItemNo)
			{
				CurrentItemNo = nItem;
			}
			return base.OnMouseMove(oEvent);
		}
	}
}
