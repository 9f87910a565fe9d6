using System;
using CalvaVex.Classmate;
using Vulcan;
using Vulcan.VO;
using System.Runtime.InteropServices;
using VulcanRTFuncs;

namespace CalvaVex.Classmate
{
/// <summary>Wrapper class for a Win32 Toolbar</summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public partial class cToolbar : cControl
{

/// <summary>Event handler for the toolbar buttons</summary>
	public object EventHandler;
/// <summary>The toolbar image list</summary>
	protected cBitmap oBitmap;

/// <summary>The number of buttons in the toolbar.</summary>
	public virtual int ButtonCount { 
	get
	{
		return SendMessage(1048u/*TB_BUTTONCOUNT*/, 0, 0);
	}
}

/// <summary>Automatically resizes and repositions a window based on position and size constraints of the parent window.</summary>
/// <param name="oCanvasArea">A cBoundingBox object defining the canvas area of the parent window.</param>
/// <returns>
/// <para>TRUE if the method is successful; otherwise FALSE.</para>
/// </returns>
/// <seealso cref="cControl.FixedLeft" />
/// <seealso cref="cControl.FixedRight" />
/// <seealso cref="cControl.FixedTop" />
/// <seealso cref="cControl.FixedBottom" />
	public override bool _AutoAlign(cBoundingBox oCanvasArea)
{
		SendMessage(1057u/*TB_AUTOSIZE*/, 0, 0);
		Repaint();
		UpdateWindow();
		return true;
		
	}
/// <summary>Determines whether a toolbar button is hidden.</summary>
/// <param name="nMenuID">The menu ID, which is the ButtonValue value that is passed through cToolBarItem.</param>
/// <returns>
/// <para>TRUE if the specified object is hidden; otherwise FALSE.</para>
/// </returns>
/// <seealso cref="ShowItem" />
	public virtual bool IsHidden(uint nMenuID)
{
		return SendMessage(1036u/*TB_ISBUTTONHIDDEN*/, (int)nMenuID, 0) != 0;
		
	}


/// <exclude />
	public unsafe virtual void _InitTBButtonStructure(_winTBBUTTON* sButton, cToolBarItem oItem)
		{
			if ((int)oItem.ButtonStyle == 1/*TBSTYLE_SEP*/)
			{
				(*sButton).iBitmap = 0;
				(*sButton).idCommand = 0;
				(*sButton).fsState = 0;
				(*sButton).fsStyle = (byte)oItem.ButtonStyle;
				(*sButton).dwData = 0u;
				(*sButton).iString = 0;
				
			}
			else
			{
				
_winTBBTNEXTRA* psExtra = (_winTBBTNEXTRA*)VeltaTro.Functions.__WCLowAlloc((UIntPtr)(uint)sizeof(_winTBBTNEXTRA)); /*// in low memory: its address travels in the button's 32-bit dwData*/
				VulcanRTFuncs.Functions.MemClear((void*)psExtra, (uint)sizeof(_winTBBTNEXTRA));
				
				if ("" == oItem.Caption)
				{
					(*psExtra).pszCaption = new __Psz(((string)null));
					(*sButton).iString = -1;
				}
				else
				{
					(*psExtra).pszCaption = VulcanRTFuncs.Functions.StringAlloc(oItem.Caption + "\0" + "\0"); /*// KLUDGE. Necessary since Vulcan won´t allocate two trailing (cStr(0)) ptrs. */
					(*sButton).iString = SendMessage(1052u /*TB_ADDSTRINGA*/, 0, (int)(uint)(*psExtra).pszCaption);
				}
				if ("" == oItem.ToolTip)
				{
					(*psExtra).pszToolTip = new __Psz(((string)null));
				}
				else
				{
					(*psExtra).pszToolTip = VulcanRTFuncs.Functions.StringAlloc(oItem.ToolTip);
				}
				
				if (null == oItem.InvokeOn)
				{
					(*psExtra).InvokeOn = null;
				}
				else
				{
					oItem.InvokeOnGCh = GCHandle.Alloc(oItem.InvokeOn); /*// Free when tool bar item is freed, i.e. on destroy (DeleteAllItems() or DeleteItem())*/
					(*psExtra).InvokeOn = (void*)GCHandle.ToIntPtr(oItem.InvokeOnGCh);
				}
				(*psExtra).symCommand = oItem.symCommand;
				(*sButton).iBitmap = oItem.ImageIndex;
				(*sButton).idCommand = oItem.MenuID;
				(*sButton).fsState = (byte)oItem.ButtonState;
				(*sButton).fsStyle = (byte)oItem.ButtonStyle;
				(*sButton).dwData = (uint)(int)(nint)psExtra;
				
			}
			
		}

/// <summary>Changes the check state, if any, of a given button in a toolbar control.</summary>
/// <param name="nMenuID">The menu ID, which is the ButtonValue value that is passed through cToolBarItem.</param>
/// <param name="lCheck">
/// <para>Set to TRUE to check the button or FALSE to clear any existing check.</para>
/// </param>
/// <returns>
/// <para>TRUE if the method is successful; otherwise FALSE.</para>
/// </returns>
/// <seealso cref="IsChecked" />
	public virtual bool CheckItem(uint nMenuID, bool lCheck)
{
		return SendMessage(1026u/*TB_CHECKBUTTON*/, (int)nMenuID, lCheck ? 1 : 0) != 0;
		
	}
/// <summary>Displays the Customize Toolbar dialog box.</summary>
	public virtual void Customize()
{
		SendMessage(1051u/*TB_CUSTOMIZE*/, 0, 0);
    	return;
	}
/// <summary>Removes a toolbar button.</summary>
/// <param name="nIndex">The zero-based index of the button to remove.</param>
/// <returns>True if successful; otherwise False.</returns>
	public unsafe virtual bool DeleteItem(uint nIndex)
{
		_winTBBTNEXTRA* psExtra = (_winTBBTNEXTRA*)_GetButtonExtra(nIndex, true);
		if (SendMessage(1046u/*TB_DELETEBUTTON*/, (int)nIndex, 0) != 0)
		{
			_FreeButtonExtra(psExtra);
			return true;
		}
		else
		{
			return false;
		}
		
	}
/// <summary>Returns the number of rows of buttons in a toolbar with the TBSTYLE_WRAPABLE style.</summary>
/// <returns>
/// <para>The number of rows of buttons in a toolbar. If the toolbar does not have the TBSTYLE_WRAPABLE style, the return value is one.</para>
/// </returns>
/// <seealso cref="cToolBarItem" />
	public virtual int Rows { 
	get
	{
		return SendMessage(1064u/*TB_GETROWS*/, 0, 0);
	}
}

/// <summary>Determines whether a given toolbar button is checked.</summary>
/// <param name="nMenuID">The menu ID, which is the ButtonValue value that is passed through cToolBarItem.</param>
/// <returns>
/// <para>TRUE if the button is checked; otherwise FALSE.</para>
/// </returns>
/// <seealso cref="cToolBarItem" />
	public virtual bool IsChecked(uint nMenuID)
{
		return SendMessage(1034u/*TB_ISBUTTONCHECKED*/, (int)nMenuID, 0) != 0;
		
	}
/// <summary>Dims (grays) or restores a given toolbar button.</summary>
/// <param name="nMenuID">The menu ID, which is the ButtonValue value that is passed through cToolBarItem.</param>
/// <param name="lDim">
/// <para>Set to TRUE to gray the button or FALSE to restore it to its previous enabled state.</para>
/// </param>
/// <returns>
/// <para>TRUE if the method is successful; otherwise FALSE.</para>
/// </returns>
/// <seealso cref="EnableItem" />
/// <seealso cref="IsEnabled" />
	public virtual bool DimItem(uint nMenuID, bool lDim)
{
		return SendMessage(1029u/*TB_INDETERMINATE*/, (int)nMenuID, lDim ? 1 : 0) != 0;
		
	}
/// <summary>Enables (activates) or disables (inactivates) a given toolbar item.</summary>
/// <param name="nMenuID">The menu ID, which is the ButtonValue value that is passed through cToolBarItem.</param>
/// <param name="lEnable">
/// <para>Set to TRUE to enable the button or FALSE to disable it.</para>
/// </param>
/// <returns>
/// <para>TRUE if the method is successful; otherwise FALSE.</para>
/// </returns>
/// <seealso cref="DimItem" />
	public virtual bool EnableItem(uint nMenuID, bool lEnable)
{
		return SendMessage(1025u/*TB_ENABLEBUTTON*/, (int)nMenuID, lEnable ? 1 : 0) != 0;
		
	}
/// <summary>Retrieves the state of a given button in a toolbar.</summary>
/// <param name="nMenuID">The menu ID, which is the ButtonValue value that is passed through cToolBarItem.</param>
/// <returns>
/// <para>If the method is successful, it returns the state of the button. Otherwise, it returns zero. </para>
/// </returns>
/// <seealso cref="SetState" />
	public virtual int GetState(uint nMenuID)
{
		return SendMessage(1042u/*TB_GETSTATE*/, (int)nMenuID, 0);
		
	}
/// <summary>Presses or releases a given toolbar button.</summary>
/// <param name="nMenuID">The menu ID, which is the ButtonValue value that is passed through cToolBarItem.</param>
/// <param name="lPress">
/// <para>Set to TRUE to press the button, set to FALSE to release the button.</para>
/// </param>
/// <returns>
/// <para>TRUE if the method is successful; otherwise FALSE. </para>
/// </returns>
/// <seealso cref="cToolBarItem" />
	public virtual bool PressItem(uint nMenuID, bool lPress)
{
		return SendMessage(1027u/*TB_PRESSBUTTON*/, (int)nMenuID, lPress ? 1 : 0) != 0;
		
	}
/// <summary>Retrieves the index for the button associated with the specified command identifier.</summary>
/// <returns>
/// <para>If successful, returns the zero-based index value for the button. Otherwise, returns –1.</para>
/// </returns>
	public virtual int IndexFromMenuID(uint nMenuID)

    
{
		return SendMessage(1049u/*TB_COMMANDTOINDEX*/, (int)nMenuID, 0);
		
	}
/// <summary>Determines whether a toolbar button is gray.</summary>
/// <param name="nMenuID">The menu ID, which is the ButtonValue value that is passed through cToolBarItem.</param>
/// <returns>
/// <para>TRUE if the button is gray; otherwise FALSE.</para>
/// </returns>
/// <seealso cref="cToolBarItem" />
	public virtual bool IsDimmed(uint nMenuID)
{
		return SendMessage(1037u/*TB_ISBUTTONINDETERMINATE*/, (int)nMenuID, 0) != 0;
		
	}
/// <summary>Determines whether a toolbar button is enabled.</summary>
/// <param name="nMenuID">The menu ID, which is the ButtonValue value that is passed through cToolBarItem.</param>
/// <returns>
/// <para>TRUE if the button is enabled; otherwise FALSE.</para>
/// </returns>
/// <seealso cref="cToolBarItem" />
	public virtual bool IsEnabled(uint nMenuID)
{
		return SendMessage(1033u/*TB_ISBUTTONENABLED*/, (int)nMenuID, 0) != 0;
		
	}
/// <summary>Determines whether a toolbar button is pressed.</summary>
/// <param name="nMenuID">The menu ID, which is the ButtonValue value that is passed through cToolBarItem.</param>
/// <returns>
/// <para>TRUE if the button is pressed; otherwise FALSE.</para>
/// </returns>
/// <seealso cref="cToolBarItem" />
	public virtual bool IsPressed(uint nMenuID)
{
		return SendMessage(1035u/*TB_ISBUTTONPRESSED*/, (int)nMenuID, 0) != 0;
		
	}
/// <summary>Sets the state of the specified button in a toolbar.</summary>
/// <param name="nMenuID">The menu ID, which is the ButtonValue value that is passed through cToolBarItem.</param>
/// <param name="nState">
/// <para>The button state.</para>
/// <para></para>
/// <para>TBSTATE_CHECKED The button has the TBSTYLE_CHECK style and is being clicked.</para>
/// <para>TBSTATE_ELLIPSES The button´s text is cut off and an ellipsis is displayed. (<b>Windows NT 5.0/Windows 98 or later only.</b>)</para>
/// <para>TBSTATE_ENABLED The button accepts user input. A button that doesn´t have this state is grayed.</para>
/// <para>TBSTATE_HIDDEN The button is not visible and can´t receive user input.</para>
/// <para>TBSTATE_INDETERMINATE The button is grayed.</para>
/// <para>TBSTATE_MARKED The button is marked. (<b>Windows NT 5.0/Windows 98 or later only.</b>)</para>
/// <para>TBSTATE_PRESSED The button is being clicked.</para>
/// <para>TBSTATE_WRAP The button is followed by a line break.</para>
/// </param>
/// <returns>
/// <para>TRUE if the method is successful; otherwise FALSE.</para>
/// </returns>
/// <seealso cref="cToolBarItem.ButtonState" />
	public virtual bool SetState(uint nMenuID, uint nState)
{
		return SendMessage(1041u/*TB_SETSTATE*/, (int)nMenuID, (int)nState) != 0;
		
	}
/// <summary>Hides or displays a given toolbar button.</summary>
/// <param name="nMenuID">The menu ID, which is the ButtonValue value that is passed through cToolBarItem.</param>
/// <param name="lShow">
/// <para>TRUE to display the button, FALSE to hid it.</para>
/// </param>
/// <returns>
/// <para>TRUE if the method is successful; otherwise FALSE. </para>
/// </returns>
/// <seealso cref="IsHidden" />
	public virtual bool ShowItem(uint nMenuID, bool lShow)
{
		lShow = ! lShow;
		return SendMessage(1028u/*TB_HIDEBUTTON*/, (int)nMenuID, lShow ? 1 : 0) != 0;
		
	}
}


/// <summary>Toolbar item data structure</summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class cToolBarItem
{

/// <summary>Text or label to appear on the toolbar button</summary>
	public string Caption;
/// <summary>The index for the button&apos;s picture in the toolbar image list.</summary>
	public int ImageIndex;
/// <summary>The command identifier of the command to be posted when the button is chosen.</summary>
	public int MenuID;
/// <summary>Code block or other callable object (e.g. a type object or function symbol) that is invoked when the button is chosen.</summary>
	public object InvokeOn;
/// <summary>System.Runtime.InteropServices.GCHandle to the object (object:InvokeOn) to be automatically freed when the toolbar item is removed.</summary>
	public GCHandle InvokeOnGCh;
/// <summary>Function symbol to be posted when the button is chosen.</summary>
	public __Symbol symCommand;
/// <summary>The form of a button.</summary>
	public int ButtonStyle;
/// <summary>The initial state of the button.</summary>
/// <seealso cref="cToolbar.SetState" />
	public int ButtonState;
/// <summary>The pop-up (Tip) title for a toolbar button.</summary>
	public string ToolTip;

/// <summary>Create a toolbar item.</summary>
	public cToolBarItem()
{
		Caption = "";
		ToolTip = "";
    	return;
	}
}


/// <summary>Wrapper class for a Win32 Tool Tip</summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public partial class cToolTip : cControl
{


/// <exclude />
	public override unsafe int _ProcessNotifyMsg(cControlNotifyEvent oEvent)
		{
			if ((uint)0xfffffdf8/*TTN_NEEDTEXT*/ == oEvent.NotifyCode)
			{
				
_winTOOLTIPTEXT* psTT = (_winTOOLTIPTEXT*)oEvent.lParam;
cControl oNClient;
				if (((*psTT).uFlags & 1u/*TTF_IDISHWND*/) == 1u/*TTF_IDISHWND*/)
				{
					oNClient = (cControl)CalvaVex_Classmate_Gui.Functions.WindowObjectFromHandle((nint)(int)(*psTT).hdr.idFrom);
				}
				else
				{
					oNClient = (cControl)CalvaVex_Classmate_Gui.Functions.WindowObjectFromHandle((nint)VeltaTro.Functions.GetDlgItem((void*)oEvent.oWindow.Handle(), (int)(*psTT).hdr.idFrom));
				}
				if (null != oNClient)
				{
					return oNClient._ProcessNotifyMsg(oEvent);
				}
				
			}
			return base._ProcessNotifyMsg(oEvent);
			
		}
/// <summary>Sets the delay time of a ToolTip control.</summary>
/// <param name="nWhich">
/// <para>Specify TTDT_AUTOMATIC to set common delay to automatically chosen multiples of the initial delay time.</para>
/// <para></para>
/// <para>Specify TTDT_AUTOPOP to set the length of time the ToolTip window remains visible if the pointer is stationary on a tool.</para>
/// <para></para>
/// <para>Specify TTDT_INITIAL to set the length of time the pointer must remain stationary within a tool´s bounding rectangle before the ToolTip window appears.</para>
/// <para></para>
/// <para>Specify TTDT_RESHOW to set the length of time it takes for subsequent ToolTip windows to appear as the pointer moves from one tool to another.</para>
/// </param>
/// <param name="nDelay">The new delay milliseconds.</param>
/// <returns>
/// <para>This macro does not return a value.</para>
/// </returns>
	public virtual void SetDelayTime(uint nWhich, int nDelay)
{
		SendMessage(1027u/*TTM_SETDELAYTIME*/, (int)nWhich, nDelay);
    	return;
	}
/// <summary>Enables a ToolTip control to process mouse messages.</summary>
/// <param name="sMsg">
/// <para>Pointer to an MSG structure that contains native win32.</para>
/// </param>
/// <returns>
/// <para>This method does not return a value.</para>
/// </returns>
	public unsafe virtual void RelayMsg(_winMSG* sMsg)
{
		SendMessage(1031u/*TTM_RELAYEVENT*/, 0, (int)(nint)sMsg);
		
	}
}


/// <summary>Text control data structure.  Supplies attributes only pertinent to text static controls</summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public partial class cTextControl : cControl
{

/// <summary>GUI font</summary>
	protected cFont oFont;
/// <summary>GUI text color</summary>
	protected cColor oTextColor;
/// <summary>Text saved when the control is destroyed</summary>
	protected string cSavedText;

/// <summary>The Font for the Control</summary>
	public virtual unsafe cFont Font{
		get
		{
			return oFont;
		}
		set
		{
			oFont = value;
			SendMessage(0x30 /*WM_SETFONT*/, (int)(nint)value.Handle(), 1);
		}
	}



/// <summary>The text displayed on the control</summary>
	public override string Caption{
		get
		{
			return _GetText();
		}
		set
		{
			_SetText(value);
		}
	}



/// <exclude />
	public override unsafe int _ProcessColorMsg(cEvent oEvent)
		{
			
			if (null != oTextColor)
			{
				VeltaTro.Functions.SetTextColor((void*)oEvent.wParam, oTextColor.ColorRef);
			}
			return base._ProcessColorMsg(oEvent);
			
		}
/// <exclude />
	public override int _ProcessCommandMsg(cEvent oEvent)
		{
			int nReturnCode;
			uint nCode;
			
			nCode = VulcanRTFuncs.Functions.HiWord(oEvent.wParam);
			if (nCode == 0 || nCode == 1)
			{
				nReturnCode = oParent.OnControlClick(new cControlClickEvent(oEvent));
			}
			else
			{
				nReturnCode = base._ProcessCommandMsg(oEvent);
			}
			return nReturnCode;
			
		}
/// <summary>The color of the text control (self)</summary>
	public virtual cColor TextColor{
		get
		{
			return oTextColor;
		}
		set
		{
			oTextColor = value;
			if (null == oBackgroundColor)
			{
				BackgroundColor = new cColor(VeltaTro.Functions.GetSysColor(15));
			}
			Repaint();
			
		}
	}

/// <exclude />
	public override bool Destroy()
		{
			
			if ((IntPtr)hWnd != IntPtr.Zero)
			{
				cSavedText = _GetText();
			}
			oFont = null;
			return base.Destroy();
			
		}
/// <summary>The length of the Caption (Value) string</summary>
	public virtual int TextLength { 
	get
	{
		return SendMessage(14u/*WM_GETTEXTLENGTH*/, 0, 0);
	}
}

/// <summary>The text of the control</summary>
	public virtual string TextValue{
		get
		{
			return _GetText();
		}
		set
		{
			_SetText(value);
		}
	}
}


/// <summary>Wrapper class for a Win32 tree view control</summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public partial class cTreeView : cTextControl
{

/// <summary>Array of additional values associated with tree view items</summary>
	public __Array aValues;
/// <summary>The image list</summary>
	protected cImageList oImageList;
/// <summary>The image list used for state images</summary>
	protected cImageList oStateImageList;
/// <summary>Edit window</summary>
	protected cTreeViewEdit oEdit;
/// <summary>Callback function for the TreeViewSortCallback method</summary>
	protected TreeView_CompareDelegate dProc;

/// <summary>Retrieves tree view item attribute information</summary>
/// <param name="hItem">Item handle</param>
/// <returns>TreeViewItem object or NULL if an error occurred</returns>
/// <seealso cref="cTreeViewItem" />
	public virtual unsafe cTreeViewItem _GetItemFromHandle(void* hItem)
{
		cTreeViewItem oItem = new cTreeViewItem();
		
		oItem.hItem = hItem;
		if (_GetItemAttributes(oItem))
		{
			return oItem;
		}
		return null;
	}
/// <summary>Edits the text of a given tree-view item</summary>
	public virtual unsafe void* EditItemLabel(cTreeViewItem oItem)
{
		return VeltaTro.Functions.TreeView_EditLabel((void*)hWnd, oItem.hItem);
		
	}
/// <summary>Deletes 
///       all items from a tree-view control</summary>
	public virtual unsafe bool DeleteAll()
{
		if (VeltaTro.Functions.TreeView_DeleteAllItems((void*)hWnd))
		{
			VulcanRTFuncs.Functions.ASize(aValues, 0u);
			return true;
		}
		return false;
		
	}
/// <summary>Removes the highlight, if any, from the currently highlighted item</summary>
	public virtual unsafe bool DeselectItem()
{
		return CalvaVex_Classmate_Gui.Functions.ct((void*)hWnd, null, 9u/*TVGN_CARET*/);
		
	}
/// <exclude />
	public override bool Destroy()
		{
			
			if (null != oEdit)
			{
				oEdit.Destroy();
			}
			VulcanRTFuncs.Functions.ASize(aValues, 0u);
			oImageList = null;
			oStateImageList = null;
			oEdit = null;
			return base.Destroy();
			
		}
/// <summary>The edit window</summary>
	public virtual cTreeViewEdit Edit {
		get
		{
			return oEdit;
		}
	}

/// <summary>Ends the editing of a tree view item´s text.</summary>
	public virtual unsafe bool EndEditLabel(bool lCancel)
{
		return VeltaTro.Functions.TreeView_EndEditLabelNow((void*)hWnd, lCancel ? 1u : 0u/*BOOL*/);
		
	}
/// <summary>Ensures that a tree-view item is visible, expanding the parent item 
///       or scrolling the tree-view control, if necessary</summary>
	public virtual unsafe bool EnsureVisible(cTreeViewItem oItem)
{
		return VeltaTro.Functions.TreeView_EnsureVisible((void*)hWnd, oItem.hItem);
		
	}
/// <summary>Expands or collapses the list of child items associated with a specified parent item, if any</summary>
	public virtual unsafe bool Expand(cTreeViewItem oItem, uint nFlags)
{
		return VeltaTro.Functions.TreeView_Expand((void*)hWnd, oItem.hItem, nFlags);
		
	}
/// <summary>Retrieves the drag-and-drop highlight for a tree-view control.</summary>
/// <returns>TreeViewItem. Null if no drop target item</returns>
	public virtual unsafe cTreeViewItem GetDropHighlight()
{
		return _GetItemFromHandle(VeltaTro.Functions.TreeView_GetDropHilight((void*)hWnd));
		
	}
/// <summary>Retrieves the first child item of the specified parent item in a tree-view control.</summary>
/// <param name="oParent">Parent item</param>
/// <returns>cTreeViewItem</returns>
	public virtual unsafe cTreeViewItem GetFirstChildItem(cTreeViewItem oParent)
{
		void* hParent;
		if (null == oParent)
		{
			hParent = null;
		}
		else
		{
			hParent = oParent.hItem;
		}
		
		return _GetItemFromHandle(VeltaTro.Functions.TreeView_GetChild((void*)hWnd, hParent));
		
	}
/// <summary>Retrieves the first visible item in a tree-view control.</summary>
/// <returns>TreeViewItem. Null if no visible item</returns>
	public virtual unsafe cTreeViewItem GetFirstVisibleItem()
{
		return _GetItemFromHandle(CalvaVex_Classmate_Gui.Functions.cl((void*)hWnd));
		
	}
/// <summary>Retrieves the sibling item immediately preceding the specified item.</summary>
/// <param name="oItem">Item</param>
/// <returns>TreeViewItem object or Null if an error occurred</returns>
	public virtual unsafe cTreeViewItem GetPreviousSiblingItem(cTreeViewItem oItem)
{
		return _GetItemFromHandle(VeltaTro.Functions.TreeView_GetPrevSibling((void*)hWnd, oItem.hItem));
		
	}
/// <summary>  Retrieves the bottom-most visible item or Null on an empty list.</summary>
/// <returns>Last visible item</returns>
	public virtual cTreeViewItem GetLastVisibleItem()
{
		int nCount = (int) VisibleCount;
		if (nCount < 1)
		{
			return null;
		}
		cTreeViewItem oItem = GetFirstVisibleItem();
		if (null == oItem)
		{
			return null;
		}
		while (true)
		{
			nCount--;
			if (! (nCount > 0))
				break;
			
			cTreeViewItem oNextItem = GetNextVisibleItem(oItem);
			if (null == oNextItem)
			{
				return oItem;
			}
			else
			{
				oItem = oNextItem;
			}
			
		}
		return oItem;
		
	}
/// <summary>Retrieves the next sibling item.</summary>
/// <param name="oItem">Item</param>
/// <returns>TreeViewItem object or Null if an error occurred</returns>
	public virtual unsafe cTreeViewItem GetNextSiblingItem(cTreeViewItem oItem)
{
		return _GetItemFromHandle(VeltaTro.Functions.TreeView_GetNextSibling((void*)hWnd, oItem.hItem));
		
	}
/// <summary>Returns the selected item</summary>
/// <returns>cTreeViewItem</returns>
	public virtual unsafe cTreeViewItem GetSelectedItem()
{
		return _GetItemFromHandle(VeltaTro.Functions.TreeView_GetSelection((void*)hWnd));
		
	}
/// <summary>Retrieves the next visible item that follows a specified item in a tree-view 
///       control.</summary>
/// <param name="oItem">Item</param>
/// <returns>TreeViewItem object or Null if an error occurred.</returns>
	public virtual unsafe cTreeViewItem GetNextVisibleItem(cTreeViewItem oItem)
{
		return _GetItemFromHandle(VeltaTro.Functions.TreeView_GetNextVisible((void*)hWnd, oItem.hItem));
		
	}
/// <summary>Retrieves the parent item of the specified tree-view item.</summary>
/// <param name="oItem">Item</param>
/// <returns>TreeViewItem object or Null if an error occurred.</returns>
	public virtual unsafe cTreeViewItem GetParentItem(cTreeViewItem oItem)
{
		return _GetItemFromHandle(VeltaTro.Functions.TreeView_GetParent((void*)hWnd, oItem.hItem));
		
	}
/// <summary>Retrieves the visible item that precedes a specified item in a tree-view control.</summary>
/// <param name="oItem">Item</param>
/// <returns>TreeViewItem object or Null if an error occurred.</returns>
	public virtual unsafe cTreeViewItem GetPreviousVisibleItem(cTreeViewItem oItem)
{
		return _GetItemFromHandle(VeltaTro.Functions.TreeView_GetPrevVisible((void*)hWnd, oItem.hItem));
		
	}
/// <summary>Retrieves the first visible item, or Null if none is found.</summary>
/// <returns>cTreeViewItem or Null if an error occurred.</returns>
	public virtual unsafe cTreeViewItem GetRootItem()
{
		return _GetItemFromHandle(VeltaTro.Functions.TreeView_GetRoot((void*)hWnd));
		
	}
/// <summary>Assigns images to a 
///       tree-view control</summary>
	public virtual unsafe cImageList ImageList {
		get
		{
			return oImageList;
		}
		set
		{
			oImageList = value;
			VeltaTro.Functions.TreeView_SetImageList((void*)hWnd, value.Handle(), 0u/*TVSIL_NORMAL*/);
			
		}
	}

/// <summary>Retrieves the indentation width.</summary>
/// <returns>If the method succeeds, the return value is the current width, in pixels, of the 
///       indentation; otherwise 0. </returns>
/// <seealso cref="cTreeView.ImageList" />
	public virtual unsafe uint Indent {
		get
		{
			return VeltaTro.Functions.TreeView_GetIndent((void*)hWnd);
			
		}
		set
		{
			VeltaTro.Functions.TreeView_SetIndent((void*)hWnd, value);
			
		}
	}

/// <summary>Assigns a state-image list to a tree-view control.</summary>
/// <returns>cImageList</returns>
/// <seealso cref="cTreeView.ImageList" />
	public virtual unsafe cImageList StateImageList {
		get
		{
			return oStateImageList;
		}
		set
		{
			oStateImageList = value;
			VeltaTro.Functions.TreeView_SetImageList((void*)hWnd, value.Handle(), 2u/*TVSIL_STATE*/);
			
		}
	}

/// <summary>Retrieves a count of the items in a tree-view control.</summary>
	public virtual unsafe uint ItemCount { 
	get
	{
		return VeltaTro.Functions.TreeView_GetCount((void*)hWnd);
		
	}
}

/// <summary>Called in response to the OnSortItems method.</summary>
/// <param name="xValue1">First sort value</param>
/// <param name="xValue2">Second sort value</param>
/// <returns>1 if xValue1 is greater than xValue2, – 1 if less, 0 if equal</returns>
/// <seealso cref="cTreeView.OnSortItems" />
	public virtual int OnSortItems(__Usual xValue1, __Usual xValue2)
{
		return 0;
		
	}
/// <summary>Retrieves the incremental search string for a tree-view control.</summary>
/// <returns> </returns>
	public virtual unsafe string SearchString {
		get
		{
			__Psz pszSearchString;
			string cSearchString = "";
			pszSearchString = (__Psz)VulcanRTFuncs.Functions.StringAlloc(VulcanRTFuncs.Functions.Space(256u));
			VeltaTro.Functions.TreeView_GetISearchString((void*)hWnd, pszSearchString);
			cSearchString = VulcanRTFuncs.Functions.AllTrim(VulcanRTFuncs.Functions.Psz2String(pszSearchString));
			VulcanRTFuncs.Functions.MemFree((void*)pszSearchString);
			return cSearchString;
		}
	}

/// <summary>Selects an item or caret, scrolling it into view if necessary. When an item is selected, 
///       its parent items are automatically expanded to make it visible. If item is NULL, the 
///       selection and/or caret are removed.</summary>
/// <param name="oItem">Item</param>
/// <param name="nFlags">
/// <para>A value that indicates the tree item that is being selected.</para>
/// <para></para>
/// <para>Value Meaning </para>
/// <para>TVI_CARET value = 8</para>
/// <para>Sets hItem to the caret item (TVGN_CARET), which receives the selection rectangle and/or the caret. </para>
/// </param>
/// <returns>TRUE if successful; otherwise FALSE. </returns>
/// <seealso cref="cTreeView.SelectItem" />
	public virtual unsafe bool SelectItem(cTreeViewItem oItem, uint nFlags)
{
		if (null == oItem)
		{
			return CalvaVex_Classmate_Gui.Functions.ct((void*)hWnd, null, nFlags);
		}
		else
		{
			return CalvaVex_Classmate_Gui.Functions.ct((void*)hWnd, oItem.hItem, nFlags);
		}
		
	}
/// <summary>Sorts the child items of a given parent item in a tree-view control.</summary>
/// <param name="oParent">Parent item</param>
/// <returns>
/// <para>If successful, nonzero; otherwise it returns zero. </para>
/// </returns>
	public virtual unsafe bool SortChildren(cTreeViewItem oParent)
{
		void* hParent;
		if (null == oParent)
		{
			hParent = null;
		}
		else
		{
			hParent = oParent.hItem;
		}
		
		return VeltaTro.Functions.TreeView_SortChildren((void*)hWnd, hParent, 0u);
		
	}
/// <summary>Retrieves the visible count of tree-view items.</summary>
/// <returns>If the method succeeds, the return value is the count of fully visible items; otherwise 
///       the return value is 0. </returns>
	public virtual unsafe uint VisibleCount { 
	get
	{
		return VeltaTro.Functions.TreeView_GetVisibleCount((void*)hWnd);
		
	}
}
}


/// <summary>Wrapper class for a specialized edit control used for renaming tree view items</summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public partial class cTreeViewEdit : cMaskedEdit
{


/// <exclude />
	public override int OnFocusChange(cFocusChangeEvent oEvent)
		{
			return _Default(oEvent);
			
		}
/// <exclude />
	public unsafe override int OnGetDlgCode(cEvent oEvent)
		{
			if (0 != oEvent.lParam)
			{
				_winMSG* psMsg = (_winMSG*)oEvent.lParam;
				if (0x100 /*WM_KEYDOWN*/ == (*psMsg).message)
				{
					
uint nKeyCode = (*psMsg).wParam;
					// Leave TAB keystroke processing to the dialog unless Control is down
                    if (9 == nKeyCode && ! CalvaVex_Classmate_Gui.Functions.IsKeyPressed(17u))
                    {
						return 0;
                    }
					if ((uint)13 /*VK_RETURN*/ == nKeyCode || (uint)27 /*VK_ESCAPE*/ == nKeyCode || (uint)40 /*VK_DOWN*/ == nKeyCode || (uint)38 /*VK_UP*/ == nKeyCode)
					{
						
						return 4/*DLGC_WANTMESSAGE*/;  // retain key
						
					}
					
				}
				
			}
			return base.OnGetDlgCode(oEvent);
			
        }


/// <exclude />
	public unsafe override int OnKeyDown(cKeyEvent oEvent)
		{
			
uint nKeyCode = (uint) oEvent.KeyCode;
			if ((uint)40 /*VK_DOWN*/ == nKeyCode || (uint)38 /*VK_UP*/ == nKeyCode)
			{
				
				// Get handle to parent window (the tree view)
				cTreeView oTreeView = (cTreeView)CalvaVex_Classmate_Gui.Functions.WindowObjectFromHandle((nint)VeltaTro.Functions.GetParent((void*)hWnd));
				
				// Activate edited item
				PostMessage(0x100 /*WM_KEYDOWN*/, 13, 0);
				// Post key stroke to treeview child, defer default key processing
				oTreeView.PostMessage(0x100 /*WM_KEYDOWN*/, (int)nKeyCode, 0);
				// Disable default key-stroke processing (suppress Beep)
				
				return 0;
				
			}
			return base.OnKeyDown(oEvent);
			
        }
}


/// <summary>Tree view item data structure</summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class cTreeViewItem
{

/// <summary>Item handle</summary>
	public unsafe void* hItem; //NOTE: Defined unsafe
/// <summary>
/// <para>The index of the item´s icon in the 
///       tree-view control´s image list. The image must be of type cBitmap. </para>
/// <para></para>
/// <para>If this member is nNone, an icon is not drawn. When an item´s image index is nNone, leading space is 
///       not reserved for items that have an image index of nNone.</para>
/// </summary>
/// <seealso cref="cBitmap" />
	public int ImageIndex;
/// <summary>
/// <para>The index of the item´s overlay image in the tree-view 
///       control´s image list. The image must be of type cBitmap. </para>
/// <para></para>
/// <para>Overlay images are drawn only when the item is not in the selected state, and are left-justified 
///       with respect to the image. The first image in an image list starts with the index value 
///       0; therefore, to use the first overlay image, your overlay image index must be set to 
///       one.</para>
/// <para></para>
/// <para>If this member is nNone, an overlay image is not drawn.</para>
/// </summary>
	public int OverlayImageIndex;
/// <summary>
/// <para>The index of the item´s icon in the tree-view 
///       control´s image list when the item is in the selected state. The image must be of 
///       type cBitmap. </para>
/// <para></para>
/// <para>When an item´s selected image index is I_IMAGECALLBACK, the tree-view control sends a 
///       TVN_GETDISPINFO notification code to retrieve the image index at the time it 
///       is needed.</para>
/// <para></para>
/// <para>If this member does not specify a selected image, the nImageIndex value is used for both 
///       normal and selected images.</para>
/// </summary>
	public int SelectedImageIndex;
/// <summary>
/// <para>The index of the state image that is displayed when an item state transitions 
///       from unchecked to checked in a tree-view control with the TVS_CHECKBOXES style. The 
///       image must be of type cBitmap.</para>
/// <para></para>
/// <para>You can set this member on any item for which you want state images to be drawn.</para>
/// <para></para>
/// <para>When an item´s state image index is I_IMAGECALLBACK, the tree-view control sends a 
///       TVN_GETDISPINFO notification code to retrieve the index at the time it is 
///       needed.</para>
/// </summary>
/// <seealso cref="cBitmap" />
/// <seealso cref="cImageList" />
/// <seealso cref="cTreeView.ImageList" />
	public int StateImageIndex;
/// <summary>Show item in bold if TRUE</summary>
	public bool Bold;
/// <summary>Turn drop highlight on if TRUE</summary>
	public bool DropTarget;
/// <summary>Expanded state if TRUE</summary>
	public bool Expanded;
/// <summary>Focused state if TRUE</summary>
	public bool Focused;
/// <summary>Selected state if TRUE</summary>
	public bool Selected;
/// <summary>Text of the tree item</summary>
	public string TextValue;
/// <summary>Value attributed with the tree item for sorting purposes</summary>
	public __Usual Value;

/// <summary>Create a TreeViewItem</summary>
	public cTreeViewItem()
{
		TextValue = "";
		ImageIndex = -1;
		OverlayImageIndex = -1;
		SelectedImageIndex = -1;
		StateImageIndex = -1;
    	return;
	}
}


/// <summary>The class representing an animation change event</summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public partial class cAnimationChangeEvent : cControlEvent
{

/// <summary>True if this event represents the ending of an animation, or False otherwise</summary>
	public virtual bool IsEnding { 
	get
	{
		return VulcanRTFuncs.Functions.HiWord(wParam) == 2;
	}
}

/// <summary>True if this event represents the beginning of an animation, or False otherwise</summary>
	public virtual bool IsStarting { 
	get
	{
		return VulcanRTFuncs.Functions.HiWord(wParam) == 1;
	}
}
}


/// <summary>The class representing a message event generated by a cControl subclass.</summary>
/// <seealso cref="cControl" />
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public partial class cControlEvent : cEvent
{

/// <summary>The control object the receiving window got the message from</summary>
	public virtual cControl Control {
		get
		{
			
		return (cControl)CalvaVex_Classmate_Gui.Functions.WindowObjectFromHandle((IntPtr)lParam);
		
		}
	}
/// <summary>The unique ID for this control as defined in the resource script.</summary>
	public virtual int ControlID {
		get
		{
			
		cControl oCtrl = Control;
		if (oCtrl == null)
		{
			return 0;
		}
		else
		{
			return oCtrl.ControlID;
		}
		
		}
	}
}


/// <summary>The class representing a notification message event generated by a cControl subclass.</summary>
/// <seealso cref="cControl" />
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public partial class cControlNotifyEvent : cControlEvent
{

/// <summary>The control the message was sent from</summary>
	public override unsafe cControl Control {
		get
		{
		if (uMsg == 0x4e /*WM_NOTIFY*/)
		{
			_winNMHDR* psHeader = (_winNMHDR*)lParam;
			return (cControl)CalvaVex_Classmate_Gui.Functions.WindowObjectFromHandle((nint)(*psHeader).hwndFrom);
		}
		else
		{
			return (cControl)base.Control;
		}
		
		}
	}

/// <summary>The WM_NOTIFY notification code</summary>
	public virtual unsafe uint NotifyCode {
		get
		{
			if (uMsg == 0x4e /*WM_NOTIFY*/)
			{
				_winNMHDR* psHeader = (_winNMHDR*)lParam;
				return (uint)(*psHeader)._code;
			}
			else if (uMsg == 0x111 /*WM_COMMAND*/)
			{
				return VulcanRTFuncs.Functions.HiWord(wParam);
			}
			return 0;
		}
	}
}


/// <summary>The class representing a tree view/list view control click event.</summary>
/// <seealso cref="cTreeView" />
/// <seealso cref="cListView" />
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public partial class cControlClickEvent : cControlNotifyEvent
{
	protected uint nPos;

/// <summary>Indicates whether the event is a double click, FALSE otherwise</summary>
	public virtual bool IsDoubleClick {
		get
		{
			
		uint nNotifyCode = NotifyCode;
		if ((uint)0xfffffffd /*NM_DBLCLK*/ == nNotifyCode || (uint)0xfffffffa /*NM_RDBLCLK*/ == nNotifyCode || (uint)5 /*BN_DBLCLK*/ == nNotifyCode || (uint)2 /*LBN_DBLCLK*/ == nNotifyCode || (uint)2 /*CBN_DBLCLK*/ == nNotifyCode || (uint)1 /*LBN_SELCHANGE*/ == nNotifyCode)
		{
			return true;
		}
		else
		{
            return false;
		}
		
		}
	}
    
    
	
    
/// <summary>Indicates whether the event is a right mouse button click FALSE otherwise</summary>
	public virtual bool IsRightButton {
		get
		{
		uint nNotifyCode = NotifyCode;
		  return (nNotifyCode == (uint)0xfffffffb /*NM_RCLICK*/ || nNotifyCode == (uint)0xfffffffa /*NM_RDBLCLK*/);
	}
}
    

/// <summary>Indicates whether the event is a left mouse button click FALSE otherwise</summary>
	public virtual bool IsLeftButton {
		get
		{

		uint nNotifyCode = NotifyCode;
		if ((uint)0xfffffffe /*NM_CLICK*/ == nNotifyCode || (uint)0xfffffffd /*NM_DBLCLK*/ == nNotifyCode)
		{
			return true;
		}
		else if ((uint)0 /*BN_CLICKED*/ == nNotifyCode || (uint)5 /*BN_DBLCLK*/ == nNotifyCode)
		{
			return true;
		}
		else if ((uint)2 /*LBN_DBLCLK*/ == nNotifyCode || (uint)2 /*CBN_DBLCLK*/ == nNotifyCode)
		{
			return true;
		}
		else if ((uint)0 /*BN_CLICKED*/ == nNotifyCode || (uint)1 /*LBN_SELCHANGE*/ == nNotifyCode)
		{
			return true;
		}
		else
		{
            return false;
		}
	}
}



    
/// <summary>The position of the mouse when the event occurred in client coordinates</summary>
	public virtual cPoint Position {
		get
		{
	    
		cControl oControl = Control;
	    cPoint cPos = new cPoint(VulcanRTFuncs.Functions.LoWord(nPos), VulcanRTFuncs.Functions.HiWord(nPos));
	    cPos = oControl.Screen2Client(cPos);
	    return cPos;

	}
}
}


/// <summary>The class representing a tree view/list view control focus change event.</summary>
/// <seealso cref="cTreeView" />
/// <seealso cref="cListView" />
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public partial class cControlFocusChangeEvent : cControlNotifyEvent
{
	protected bool lGotFocus;

/// <summary>Input focus has only if TRUE, if FALSE, focus changed and no longer has</summary>
	public virtual bool GotFocus {
		get
		{
		return lGotFocus;
	}
}
}


/// <summary>The class representing a tree view /list view control item drag event.</summary>
/// <seealso cref="cTreeView" />
/// <seealso cref="cListView" />
/// <seealso cref="cTreeViewItem" />
/// <seealso cref="cHGListViewItem" />
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public partial class cControlItemDragEvent : cControlNotifyEvent
{

/// <summary>TRUE when Event is Left mouse button, FALSE otherwise</summary>
	public virtual bool IsLeftButton {
		get
		{
		uint nNotifyCode = NotifyCode;
		return (nNotifyCode == (uint)0xfffffe69 /*TVN_BEGINDRAG*/ || nNotifyCode == (uint)0xffffff93 /*LVN_BEGINDRAG*/);
	}
}

/// <summary>TRUE when Event is Right  mouse button, FALSE otherwise</summary>
	public virtual bool IsRightButton {
		get
		{
		uint nNotifyCode = NotifyCode;
		return (nNotifyCode == (uint)0xfffffe68 /*TVN_BEGINRDRAG*/ || nNotifyCode == (uint)0xffffff91 /*LVN_BEGINRDRAG*/);
	}
}


/// <summary>
/// <para>Mouse cursor coordinates.</para>
/// <para></para>
/// <para>The position at which the drag operation started, in client coordinates of the tree view or list view control.</para>
/// </summary>
	public virtual unsafe cPoint Position {
		get
		{
		uint nNotifyCode = NotifyCode;
		if ((nNotifyCode == (uint)0xfffffe69 /*TVN_BEGINDRAG*/ || nNotifyCode == (uint)0xfffffe68 /*TVN_BEGINRDRAG*/))
		{
			_winNM_TREEVIEW* psTreeView = (_winNM_TREEVIEW*)lParam;
			return new cPoint((*psTreeView).ptDrag.x, (*psTreeView).ptDrag.y);
		}
		else
		{
			_winNM_LISTVIEW* psListView = (_winNM_LISTVIEW*)lParam;
			return new cPoint((*psListView).ptAction.x, (*psListView).ptAction.y);
		}
	}
}
}


/// <summary>The class representing an Editable in place ListCell. Can be a HGEditDateTimePicker, CustomCell(from user thinking), ...</summary>
/// <seealso cref="cDataBrowser" />
/// <seealso cref="cHGEditDateTimePicker" />
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public partial class cDataBrowserCellEditEvent
{

/// <summary>The parent DataBrowser.</summary>
	public cDataBrowser DataBrowser;

	protected bool lEditBegin;

	protected bool lEditCancel;

/// <summary>True if the created cell has started.</summary>
	public virtual bool EditBeginning {
		get
		{
		return lEditBegin;
	}
}

/// <summary>True if the created cell has stopped.</summary>
	public virtual bool EditEnding {
		get
		{
		return ! lEditBegin;
	}
}

/// <summary>True if the creation has been canceled.</summary>
	public virtual bool EditCanceled {
		get
		{
		return lEditCancel;
	}
}
}
}
