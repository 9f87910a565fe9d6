using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using RT = VulcanRTFuncs.Functions;
using W = VeltaTro.Functions;

namespace CalvaVex.Classmate
{
	/// <summary>The toolbar's buttons: each carries its caption, tool tip and command (_winTBBTNEXTRA, in
	/// low memory, its address in the button's 32-bit dwData). A click sends the button's symCommand to
	/// InvokeOn, else to the toolbar's EventHandler, else to the owner window; a button without a command
	/// stands for the menu command of the same ID.</summary>
	public partial class cToolbar
	{
		public const int TBSTYLE_BUTTON = 0x00;
		public const int TBSTYLE_SEP = 0x01;
		public const int TBSTYLE_CHECK = 0x02;
		public const int TBSTYLE_GROUP = 0x04;
		public const int TBSTYLE_CHECKGROUP = 0x06;
		public const int TBSTATE_CHECKED = 0x01;
		public const int TBSTATE_PRESSED = 0x02;
		public const int TBSTATE_ENABLED = 0x04;
		public const int TBSTATE_HIDDEN = 0x08;

		private const uint TB_BUTTONSTRUCTSIZE = 0x041E;
		private const uint TB_ADDBUTTONSA = 0x0414;
		private const uint TB_GETBUTTON = 0x0417;

		/// <summary>(oOwner, nID, oPoint, oDimension, cText, kStyle): a toolbar at the top of its owner.</summary>
		[ClipperCallingConvention(new string[] { "oOwner", "nID", "oPoint", "oDimension", "cText", "kStyle" })]
		public unsafe cToolbar(params __Usual[] args) : base(args)
		{
			if (hWnd != IntPtr.Zero)
			{
				SendMessage(TB_BUTTONSTRUCTSIZE, sizeof(_winTBBUTTON), 0);
			}
		}

		protected override string _ClassName
		{
			get { return "ToolbarWindow32"; }
		}

		protected override uint _DefaultStyle
		{
			get { return 0x50000000u | 0x0100u | 0x0800u; }    // WS_CHILD | WS_VISIBLE | TBSTYLE_TOOLTIPS | TBSTYLE_FLAT
		}

		/// <summary>Adds a button (or separator) with the item's values; the item may be changed and added again.</summary>
		public virtual unsafe bool AddItem(cToolBarItem oItem)
		{
			_winTBBUTTON sButton;
			_InitTBButtonStructure(&sButton, oItem);
			if (SendMessage(TB_ADDBUTTONSA, 1, (int)&sButton) != 0)
			{
				return true;
			}
			_FreeButtonExtra((void*)(IntPtr)sButton.dwData);
			return false;
		}

		/// <summary>The extra data of the button at nIndex (lByIndex) or with the command nIndex.</summary>
		public virtual unsafe void* _GetButtonExtra(uint nIndex, bool lByIndex)
		{
			_winTBBUTTON sButton;
			int nButton = lByIndex ? (int)nIndex : SendMessage(1049u /*TB_COMMANDTOINDEX*/, (int)nIndex, 0);
			if (nButton < 0 || SendMessage(TB_GETBUTTON, nButton, (int)&sButton) == 0)
			{
				return null;
			}
			return (void*)(IntPtr)sButton.dwData;
		}

		public virtual unsafe void _FreeButtonExtra(void* pExtra)
		{
			_winTBBTNEXTRA* psExtra = (_winTBBTNEXTRA*)pExtra;
			if (psExtra == null)
			{
				return;
			}
			(*psExtra).pszCaption.Free();
			(*psExtra).pszToolTip.Free();
			if ((*psExtra).InvokeOn != null)
			{
				GCHandle.FromIntPtr((IntPtr)(*psExtra).InvokeOn).Free();
			}
			W.__WCLowFree(psExtra, (UIntPtr)(uint)sizeof(_winTBBTNEXTRA));
		}

		/// <summary>A button was clicked (WM_COMMAND from the toolbar to its owner).</summary>
		public override unsafe int _ProcessCommandMsg(cEvent oEvent)
		{
			_winTBBTNEXTRA* psExtra = (_winTBBTNEXTRA*)_GetButtonExtra(RT.LoWord(oEvent.wParam), false);
			if (psExtra != null && !(*psExtra).symCommand.IsEmpty)
			{
				object oTarget = (*psExtra).InvokeOn != null ? GCHandle.FromIntPtr((IntPtr)(*psExtra).InvokeOn).Target : null;
				oTarget = oTarget ?? EventHandler ?? oParent;
				if (oTarget != null && RT.IsMethod(oTarget, (*psExtra).symCommand.ToString()))
				{
					RT.Send(new __Usual(oTarget), (*psExtra).symCommand, new __Usual((object)oEvent));
					return 0;
				}
			}
			if (oParent == null)
			{
				return 0;
			}
			cEvent oMenuEvent = new cEvent(oEvent);          // the menu command of the button's ID
			oMenuEvent.lParam = 0;
			return oParent.OnCommand(oMenuEvent);
		}
	}
}
