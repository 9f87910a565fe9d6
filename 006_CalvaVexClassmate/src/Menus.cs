/*
 * Wraps a native menu handle (hMenu) so callers can enable, check and query items, and keeps the
 * parent window's toolbar in step when AutoUpdateToolbar is set and the item is addressed by ID.
 * cMenuItem is a plain holder for an item's type, state, ID, text, bitmaps, command and child
 * menu, with a GCHandle field beside each object reference. The three OLE in-place classes hold
 * the cWindow passed as their first constructor argument and hand most interface calls straight to
 * its matching OnIOle... method. The few calls they don't forward return fixed codes.
 */
using System;
using System.Runtime.InteropServices;
using VulcanRTFuncs;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using VeltaTro;
namespace CalvaVex.Classmate{
	public partial class cMenu : cBaseMenu
	{
		/// <summary>
		/// Untyped reference to the owning window; Parent casts it to cWindow, and ToolBar returns
		/// null while it is null.
		/// </summary>
		protected object            oParent;
		protected GCHandle          gch;
		protected Boolean           lDestroy;
		/// <summary>
		/// Destroy runs before gch is released, so anything Destroy does with this object happens
		/// while the handle is still held.
		/// </summary>
		~cMenu(){

			Destroy();
			gch.Free();
		}
		public object EventHandler;
		public unsafe void * hMenu;
		public unsafe void * hFileMenu;
		public unsafe void * hViewMenu;
		public unsafe void * hWindowMenu;
		/// <summary>
		/// When true, a successful EnableItem or CheckItem by ID repeats the change on the parent's
		/// toolbar.
		/// </summary>
		public Boolean AutoUpdateToolbar;
		/// <summary>
		/// Returns true when EnableMenuItem returns anything other than -1. For example, lEnable
		/// false with lByPosition true gives dwFlags 1 | 1024 = 1025.
		/// </summary>
		public virtual unsafe Boolean EnableItem(UInt32 nMenuID, Boolean lEnable, [Vulcan.Internal.DefaultParameterValue(false, 0)]Boolean lByPosition)
		{
			UInt32 dwFlags;
			int iEnableFlag;
			if (lEnable)
			{
				iEnableFlag = 0;
			}
			else
			{
				iEnableFlag = 1;
			}
			
			dwFlags = (UInt32)iEnableFlag;
			// Every method in this class adds the same 1024 bit whenever lByPosition is true.
			dwFlags |= (UInt32)(lByPosition ? (UInt32)1024 : 0);
			
			cToolbar oToolbar = null;
			
			if (((VeltaTro.Functions.EnableMenuItem(hMenu, nMenuID, dwFlags) == -1) ? false : true))
			{
				// The toolbar is skipped for positional calls, and ToolBar is read only when it
				// will be used, which avoids the dynamic IVarGet lookup otherwise.
				var _temp = !(lByPosition) && AutoUpdateToolbar;
				if (_temp)
				{
					oToolbar = ToolBar;
				}
				if ((_temp && ((oToolbar != null))))
				{
					oToolbar.EnableItem(nMenuID, lEnable);
				}
				
				return true;
			}
			else
			{
				return false;
			}
		}
		/// <summary>
		/// Inserts at an index equal to the current count, which places the item after the last
		/// one. With 5 items, it inserts at 5.
		/// </summary>
		public virtual Boolean AddItem(cMenuItem oItem)
		{
			return InsertItem(oItem, (UInt32)this.ItemCount, true);
		}
		/// <summary>
		/// Bit 8 is set only when lCheck is true, and it is the same bit IsChecked tests. Success
		/// means CheckMenuItem returned less than UInt32.MaxValue.
		/// </summary>
		public virtual unsafe Boolean CheckItem(UInt32 nMenuID, Boolean lCheck, [Vulcan.Internal.DefaultParameterValue(false, 0)]Boolean lByPosition)
		{
			UInt32 dwFlags = (UInt32)(lCheck ? (UInt32)8 : 0);
			dwFlags |= (UInt32)(lByPosition ? (UInt32)1024 : 0);
			
			cToolbar oToolbar = null;
			
			if ((VeltaTro.Functions.CheckMenuItem(hMenu, nMenuID, dwFlags) < UInt32.MaxValue))
			{
				var _temp = !(lByPosition) && AutoUpdateToolbar;
				if (_temp)
				{
					oToolbar = ToolBar;
				}
				if ((_temp && ((oToolbar != null))))
				{
					oToolbar.CheckItem(nMenuID, lCheck);
				}
				
				return true;
			}
			else
			{
				return false;
			}
		}
		/// <summary>
		/// Reports true only if bit 8 is set in the returned state, the bit CheckItem writes. Other
		/// state bits are ignored.
		/// </summary>
		public virtual unsafe Boolean IsChecked(UInt32 nMenuID, [Vulcan.Internal.DefaultParameterValue(false, 0)]Boolean lByPosition)
		{
			UInt32 dwState = VeltaTro.Functions.GetMenuState(hMenu, nMenuID, (UInt32)(lByPosition ? (UInt32)1024 : 0));
			return ((dwState & (UInt32)8) == 8);
		}
		/// <summary>
		/// This property can only be set. It turns a submenu position into that submenu's handle
		/// through _GetSubMenuHandle and stores the handle in hFileMenu. ViewMenuPos and
		/// WindowMenuPos do the same for their own fields.
		/// </summary>
		public virtual unsafe Int32 FileMenuPos
		{
			
			set
			{
				this.hFileMenu = (void *)_GetSubMenuHandle((UInt32)value);
			}
		}
		public virtual unsafe void * Handle()
		{
			return this.hMenu;
		}
		public virtual unsafe Int32 ViewMenuPos
		{
			
			set
			{
				this.hViewMenu = (void *)_GetSubMenuHandle((UInt32)value);
			}
		}
		/// <summary>
		/// Tests bit 1 of the state, the value EnableItem passes when lEnable is false. With
		/// lEnable true it passes 0, which clears the bit.
		/// </summary>
		public virtual unsafe Boolean IsDisabled(UInt32 nMenuID, [Vulcan.Internal.DefaultParameterValue(false, 0)]Boolean lByPosition)
		{
			UInt32 dwState = VeltaTro.Functions.GetMenuState(hMenu, nMenuID, (UInt32)(lByPosition ? (UInt32)1024 : 0));
			return ((dwState & (UInt32)1) == 1);
		}
		public virtual cWindow Parent
		{
			
			get
			{
				return (cWindow)(object)this.oParent;
			}
		}
		public virtual unsafe Int32 ItemCount
		{
			
			get
			{
				// Reads the count from hMenu on each access instead of caching it, so it follows
				// items added or removed elsewhere.
				return (Int32)(VeltaTro.Functions.GetMenuItemCount(this.hMenu));
			}
		}
		/// <summary>
		/// Passes the first, last and chosen item straight through, together with the 1024 bit when
		/// lByPosition is set, and returns CheckMenuRadioItem's result unchanged.
		/// </summary>
		public virtual unsafe bool SetRadioButtonItems(UInt32 nFirstItem, UInt32 nLastItem, UInt32 nSetItem, Boolean lByPosition)
		{
			return VeltaTro.Functions.CheckMenuRadioItem(this.hMenu, nFirstItem, nLastItem, nSetItem, (UInt32)(lByPosition ? (UInt32)1024 : 0));
		}
		public virtual cToolbar ToolBar
		{
			
			get
			{
				if ((this.oParent == null))
				{
					return null;
				}
				else
				{
					// Looks up the parent's instance variable named "Toolbar" at run time and
					// casts whatever it holds to cToolbar.
					return (cToolbar)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(this.oParent, "Toolbar"));
				}
			}
		}
		public virtual unsafe Int32 WindowMenuPos
		{
			
			set
			{
				this.hWindowMenu = (void *)_GetSubMenuHandle((UInt32)value);
			}
		}
	}
	/// <summary>
	/// Fields only, with no behaviour. Caption and Description start as empty strings, and every
	/// other reference starts null.
	/// </summary>
	public class cMenuItem
	{
		public UInt32                  Type;
		public UInt32                  State;
		public UInt32                  MenuID;
		public String                  Caption = "";
		public String                  Description = "";
		public cBitmap                         Bitmap;
		public GCHandle                        BitmapGCh;
		public cBitmap                         CheckedBmp;
		public GCHandle                        CheckedBmpGCh;
		public cBitmap                         UncheckedBmp;
		public GCHandle                        UncheckedBmpGCh;
		public Object                  InvokeOn;
		public GCHandle                        InvokeOnGCh;
		public __Symbol                symCommand;
		public cMenu                   ChildMenu;
		public GCHandle                        ChildMenuGCh;
	}
	[ClassInterface(ClassInterfaceType.None)]
	public class cIOleInPlaceActiveObject : xIOleInPlaceActiveObject
	{
		protected cWindow oWindow;
		[ClipperCallingConvention(new string[] { "oWnd" })]
		public cIOleInPlaceActiveObject(params __Usual[] b)
		{
			__Usual _temp3;
			// Uses the first argument if one was given, and NIL otherwise.
			if (((((((b) != null))) && ((b.Length > 0))))) { _temp3 = b[0]; } else { _temp3 = __Usual._NIL; }
			// oWindow is assigned only for a non-NIL argument; with no argument it stays null.
			if (!VulcanRTFuncs.Functions.IsNil(_temp3))
			{
				this.oWindow = (cWindow)__Usual.ToObject(_temp3);
			}
		}
		public virtual unsafe int GetWindow(void ** pHWnd)
		{
			return this.oWindow.OnIOleWindow_GetWindow(pHWnd);
		}
		/// <summary>
		/// Only drops the window reference; no other cleanup happens here.
		/// </summary>
		~cIOleInPlaceActiveObject()
		{
			if ((this.oWindow != null))
			{
				this.oWindow = null;
			}
		}
		public virtual Int32 ContextSensitiveHelp(Boolean lEnterMode)
		{
			return this.oWindow.OnIOleWindow_ContextSensitiveHelp(lEnterMode);
		}
		/// <summary>
		/// EnableModeless, ResizeBorder, OnDocWindowActivate and OnFrameWindowActivate return 0
		/// without contacting the window, and TranslateAccelerator always returns 1.
		/// </summary>
		public virtual Int32 EnableModeless(Boolean lEnable)
		{
			return 0;
		}
		public virtual unsafe Int32 ResizeBorder(void * sBorder, void * oUIWindow, Boolean lFrameWindow)
		{
			return 0;
		}
		public virtual unsafe Int32 TranslateAccelerator(void * sMsg)
		{
			return 1;
		}
		public virtual Int32 OnDocWindowActivate(Boolean lActivate)
		{
			return 0;
		}
		public virtual Int32 OnFrameWindowActivate(Boolean lActivate)
		{
			return 0;
		}
	}
	[ClassInterface(ClassInterfaceType.None)]
	public class cIOleInPlaceFrame : xIOleInPlaceFrame
	{
		protected cWindow oWindow;
		[ClipperCallingConvention(new string[] { "oWnd" })]
		public cIOleInPlaceFrame(params __Usual[] b)
		{
			__Usual _temp3;
			if (((((((b) != null))) && ((b.Length > 0))))) { _temp3 = b[0]; } else { _temp3 = __Usual._NIL; }
			// Unlike cIOleInPlaceActiveObject, this assigns whatever the first argument converts
			// to, with no NIL check.
			this.oWindow = (cWindow)__Usual.ToObject(_temp3);
		}
		public virtual unsafe int GetWindow(void ** pHWnd)
		{
			return this.oWindow.OnIOleWindow_GetWindow(pHWnd);
		}
		~cIOleInPlaceFrame()
		{
			this.oWindow = null;
		}
		public virtual unsafe int GetBorder(void * sRectBorder)
		{
			// Casts the untyped pointer to _winRECT before forwarding. RequestBorderSpace and
			// SetBorderSpace do the same for the border widths.
			return this.oWindow.OnIOleInPlaceUIWindow_GetBorder((_winRECT *)sRectBorder);
		}
		public virtual int ContextSensitiveHelp(Boolean lEnterMode)
		{
			return this.oWindow.OnIOleWindow_ContextSensitiveHelp(lEnterMode);
		}
		public virtual unsafe int InsertMenus(void * hmenuShared, void * sMenuWidths)
		{
			// Forwards the shared menu handle unchanged and hands over the width block as a
			// _winOLEMENUGROUPWIDTHS pointer.
			return this.oWindow.OnIOleInPlaceFrame_InsertMenus(hmenuShared, (_winOLEMENUGROUPWIDTHS *)sMenuWidths);
		}
		public virtual unsafe int RequestBorderSpace(void * sBorderWidths)
		{
			return this.oWindow.OnIOleInPlaceUIWindow_RequestBorderSpace((_winRECT *)sBorderWidths);
		}
		public virtual unsafe int SetBorderSpace(void * sBorderWidths)
		{
			return this.oWindow.OnIOleInPlaceUIWindow_SetBorderSpace((_winRECT *)sBorderWidths);
		}
		public virtual unsafe int SetActiveObject(void * oActiveObject, void * pszObjName)
		{
			return this.oWindow.OnIOleInPlaceUIWindow_SetActiveObject(oActiveObject, pszObjName);
		}
		public virtual unsafe int SetMenu(void * hMenuShared, void * hOleMenu, void * hwndActiveObject)
		{
			return this.oWindow.OnIOleInPlaceFrame_SetMenu(hMenuShared, hOleMenu, hwndActiveObject);
		}
		public virtual unsafe int RemoveMenus(void * hMenuShared)
		{
			return this.oWindow.OnIOleInPlaceFrame_RemoveMenus(hMenuShared);
		}
		public virtual unsafe int SetStatusText(void * pszStatusText)
		{
			return this.oWindow.OnIOleInPlaceFrame_SetStatusText(pszStatusText);
		}
		public virtual Int32 EnableModeless(Boolean lEnable)
		{
			return this.oWindow.OnIOleInPlaceFrame_EnableModeless(lEnable);
		}
		public virtual unsafe int TranslateAccelerator(void * sMsg, UInt16 wID)
		{
			// Casts the message pointer to _winMSG and passes the 16-bit ID through unchanged.
			return this.oWindow.OnIOleInPlaceFrame_TranslateAccelerator((_winMSG *)sMsg, wID);
		}
	}
	/// <summary>
	/// Exposes the border and active-object subset of cIOleInPlaceFrame, without any menu, status
	/// text, modeless or accelerator calls.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	public class cIOleInPlaceUIWindow : xIOleInPlaceUIWindow
	{
		protected cWindow oWindow;
		[ClipperCallingConvention(new string[] { "oWnd" })]
		public cIOleInPlaceUIWindow(params __Usual[] b)
		{
			__Usual _temp3;
			if (((((((b) != null))) && ((b.Length > 0))))) { _temp3 = b[0]; } else { _temp3 = __Usual._NIL; }
			// Takes the first argument the same way cIOleInPlaceFrame does, without a NIL check.
			this.oWindow = (cWindow)__Usual.ToObject(_temp3);
		}
		public virtual unsafe int GetWindow(void ** pHWnd)
		{
			return this.oWindow.OnIOleWindow_GetWindow(pHWnd);
		}
		~cIOleInPlaceUIWindow()
		{
			this.oWindow = null;
		}
		public virtual unsafe int GetBorder(void * sRectBorder)
		{
			return this.oWindow.OnIOleInPlaceUIWindow_GetBorder((_winRECT *)sRectBorder);
		}
		public virtual int ContextSensitiveHelp(Boolean lEnterMode)
		{
			return this.oWindow.OnIOleWindow_ContextSensitiveHelp(lEnterMode);
		}
		public virtual unsafe int RequestBorderSpace(void * sBorderWidths)
		{
			return this.oWindow.OnIOleInPlaceUIWindow_RequestBorderSpace((_winRECT *)sBorderWidths);
		}
		public virtual unsafe int SetBorderSpace(void * sBorderWidths)
		{
			return this.oWindow.OnIOleInPlaceUIWindow_SetBorderSpace((_winRECT *)sBorderWidths);
		}
		public virtual unsafe int SetActiveObject(void * oActiveObject, void * pszObjName)
		{
			return this.oWindow.OnIOleInPlaceUIWindow_SetActiveObject(oActiveObject, pszObjName);
		}
	}
}
