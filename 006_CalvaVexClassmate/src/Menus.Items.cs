using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using RT = VulcanRTFuncs.Functions;
using W = VeltaTro.Functions;

namespace CalvaVex.Classmate
{
	/// <summary>The base class of the menus (menu bars and popup menus).</summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class cBaseMenu
	{
	}

	/// <summary>A menu built in code: its items go into a Win32 menu; the command of each item (a copy of
	/// the cMenuItem it was added with) is kept by its ID, and a WM_COMMAND with that ID sends the item's
	/// symCommand (a method name such as MENU_FILEOPEN) to InvokeOn, else to the menu's EventHandler, else
	/// to the owner window, with the command event as argument.</summary>
	public partial class cMenu
	{
		private const uint MF_POPUP = 0x10;
		private const uint MF_SEPARATOR = 0x800;

		protected Dictionary<uint, cMenuItem> aItems = new Dictionary<uint, cMenuItem>();
		protected List<cMenu> aChildMenus = new List<cMenu>();

		/// <summary>Creates an empty menu; the argument is the owner window (or object) the commands go to.</summary>
		[ClipperCallingConvention(new string[] { "oOwner" })]
		public unsafe cMenu(params __Usual[] args)
		{
			if (args != null && args.Length > 0 && RT.IsObject(args[0]))
			{
				oParent = __Usual.ToObject(args[0]);
			}
			hMenu = _CreateMenu();
			lDestroy = true;
			AutoUpdateToolbar = true;
			gch = GCHandle.Alloc(this, GCHandleType.Weak);
		}

		protected virtual unsafe void* _CreateMenu()
		{
			return W.CreateMenu();
		}

		public virtual unsafe IntPtr _GetSubMenuHandle(uint nPosition)
		{
			return (IntPtr)W.GetSubMenu(hMenu, (int)nPosition);
		}

		/// <summary>Adds a copy of the item (the caller may change and add the same object again). The
		/// stand-in's menus append, which is where AddItem, the caller, inserts.</summary>
		public virtual unsafe bool InsertItem(cMenuItem oItem, uint nPosition, bool lByPosition)
		{
			cMenuItem oCopy = _CopyItem(oItem);
			uint nFlags = oCopy.Type | oCopy.State;
			void* pID = (void*)(IntPtr)oCopy.MenuID;
			if (oCopy.ChildMenu != null)
			{
				nFlags |= MF_POPUP;
				pID = oCopy.ChildMenu.hMenu;
				oCopy.ChildMenu.lDestroy = false;          // destroyed with this menu
				aChildMenus.Add(oCopy.ChildMenu);
			}
			__Psz pszCaption = RT.StringAlloc(oCopy.Caption ?? "");
			bool lOk = W.AppendMenu(hMenu, nFlags, pID, (IntPtr)pszCaption);
			RT.MemFree((void*)pszCaption);
			if (lOk && (nFlags & (MF_SEPARATOR | MF_POPUP)) == 0)
			{
				aItems[oCopy.MenuID] = oCopy;
			}
			return lOk;
		}

		/// <summary>The item with this ID (or at this position), with its current state.</summary>
		public virtual unsafe cMenuItem GetItemAttributes(uint nMenuID, bool lByPosition)
		{
			if (lByPosition)
			{
				nMenuID = W.GetMenuItemID(hMenu, (int)nMenuID);
			}
			cMenuItem oItem = _FindItem(nMenuID);
			if (oItem == null)
			{
				return null;
			}
			oItem = _CopyItem(oItem);
			oItem.State = W.GetMenuState(hMenu, nMenuID, 0) & 0xFFu;
			return oItem;
		}

		protected virtual cMenuItem _FindItem(uint nMenuID)
		{
			cMenuItem oItem;
			if (aItems.TryGetValue(nMenuID, out oItem))
			{
				return oItem;
			}
			foreach (cMenu oChild in aChildMenus)
			{
				if ((oItem = oChild._FindItem(nMenuID)) != null)
				{
					return oItem;
				}
			}
			return null;
		}

		/// <summary>A WM_COMMAND of one of this menu's items: sends the item's command; TRUE if it was sent.</summary>
		public virtual bool _ProcessCommandMsg(cEvent oEvent)
		{
			cMenuItem oItem = _FindItem(RT.LoWord(oEvent.wParam));
			if (oItem == null || oItem.symCommand.IsEmpty)
			{
				return false;
			}
			object oTarget = oItem.InvokeOn ?? EventHandler ?? oParent;
			if (oTarget == null || !RT.IsMethod(oTarget, oItem.symCommand.ToString()))
			{
				return false;
			}
			RT.Send(new __Usual(oTarget), oItem.symCommand, new __Usual((object)oEvent));
			return true;
		}

		public virtual unsafe bool Destroy()
		{
			if (hMenu != null)
			{
				if (lDestroy)
				{
					W.DestroyMenu(hMenu);
				}
				hMenu = null;
				hFileMenu = null;
				hViewMenu = null;
				hWindowMenu = null;
				foreach (cMenu oChild in aChildMenus)
				{
					oChild.hMenu = null;                    // went with this menu's handle
				}
				aItems.Clear();
				aChildMenus.Clear();
			}
			return true;
		}

		private static cMenuItem _CopyItem(cMenuItem oItem)
		{
			cMenuItem oCopy = new cMenuItem();
			oCopy.Type = oItem.Type;
			oCopy.State = oItem.State;
			oCopy.MenuID = oItem.MenuID;
			oCopy.Caption = oItem.Caption;
			oCopy.Description = oItem.Description;
			oCopy.Bitmap = oItem.Bitmap;
			oCopy.CheckedBmp = oItem.CheckedBmp;
			oCopy.UncheckedBmp = oItem.UncheckedBmp;
			oCopy.InvokeOn = oItem.InvokeOn;
			oCopy.symCommand = oItem.symCommand;
			oCopy.ChildMenu = oItem.ChildMenu;
			return oCopy;
		}
	}

	/// <summary>A context menu: ShowAsPopup tracks it at a point of its owner window; the command chosen
	/// reaches the owner's OnCommand while the menu is the owner's ActiveContextMenu.</summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public partial class cPopupMenu : cMenu
	{
		private const uint TPM_RIGHTBUTTON = 0x0002;

		[ClipperCallingConvention(new string[] { "oOwner" })]
		public cPopupMenu(params __Usual[] args) : base(args)
		{
		}

		protected override unsafe void* _CreateMenu()
		{
			return W.CreatePopupMenu();
		}

		/// <summary>Shows the menu at oPoint (client coordinates of oOwner), or at the mouse when oPoint is NULL.</summary>
		public virtual unsafe bool ShowAsPopup(cWindow oOwner, cPoint oPoint)
		{
			Vulcan.VO._winPOINT sPoint;
			void* hOwner = oOwner.Handle(0);
			if (oPoint == null)
			{
				W.GetCursorPos(&sPoint);
			}
			else
			{
				sPoint.x = oPoint.X;
				sPoint.y = oPoint.Y;
				W.ClientToScreen(hOwner, &sPoint);
			}
			cMenu oOldMenu = oOwner.ActiveContextMenu;
			oOwner.ActiveContextMenu = this;
			int nRet = W.TrackPopupMenu(hMenu, TPM_RIGHTBUTTON, sPoint.x, sPoint.y, 0, hOwner, null);
			oOwner.ActiveContextMenu = oOldMenu;
			return nRet != 0;
		}
	}

	/// <summary>A table of keys, each standing for a menu command (a WM_COMMAND with the command's ID that
	/// the window's menu turns into its method call).</summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class cAccelerator
	{
		private const byte FVIRTKEY = 0x01;
		private const byte FSHIFT = 0x04;
		private const byte FCONTROL = 0x08;
		private const byte FALT = 0x10;

		protected unsafe void* hAccel;
		protected List<Vulcan.VO._winACCEL> aKeys = new List<Vulcan.VO._winACCEL>();

		public cAccelerator()
		{
		}

		/// <summary>Adds a virtual key (VK_*) with its modifiers for the command nMenuID.</summary>
		public virtual unsafe void AddAccelerator(uint nMenuID, uint nKey, bool lControl, bool lShift, bool lAlt)
		{
			Vulcan.VO._winACCEL sKey;
			sKey.fVirt = (byte)(FVIRTKEY | (lControl ? FCONTROL : 0) | (lShift ? FSHIFT : 0) | (lAlt ? FALT : 0));
			sKey.key = (ushort)nKey;
			sKey.cmd = (ushort)nMenuID;
			aKeys.Add(sKey);
			_DestroyTable();
		}

		/// <summary>The Win32 accelerator table of the keys added so far.</summary>
		public virtual unsafe void* Handle()
		{
			if (hAccel == null && aKeys.Count > 0)
			{
				Vulcan.VO._winACCEL[] aTable = aKeys.ToArray();
				fixed (Vulcan.VO._winACCEL* pTable = aTable)
				{
					hAccel = W.CreateAcceleratorTable(pTable, aTable.Length);
				}
			}
			return hAccel;
		}

		protected virtual unsafe void _DestroyTable()
		{
			if (hAccel != null)
			{
				W.DestroyAcceleratorTable(hAccel);
				hAccel = null;
			}
		}

		~cAccelerator()
		{
			_DestroyTable();
		}
	}
}
