/*
 * Wraps a list box and keeps a value beside each item's text. The item's data holds a 1-based
 * position into aValues, so the value moves with its item when items are inserted or sorted. The
 * control's notifications are turned into owner events. Selection is read and written through one
 * path for single-selection lists and another for multiple-selection lists, chosen from the window
 * style. The list box can also draw a drop-position arrow while something is dragged over it.
 */
namespace CalvaVex.Classmate
{
	using System;
	using System.Runtime.InteropServices;
	using Vulcan;
	using Vulcan.VO;
	using RT = VulcanRTFuncs.Functions;
	using Win32 = VeltaTro.Functions;

	/// <summary>Wrapper class for a Win32 list box ("ListBox"). The items' texts live in the control, their
	/// values in aValues; each item's data is the (1-based) position of its value in aValues.</summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class cListBox : cTextControl
	{
		private const uint LB_ADDSTRING = 0x0180;
		private const uint LB_INSERTSTRING = 0x0181;
		private const uint LB_DELETESTRING = 0x0182;
		private const uint LB_RESETCONTENT = 0x0184;
		private const uint LB_SETSEL = 0x0185;
		private const uint LB_SETCURSEL = 0x0186;
		private const uint LB_GETSEL = 0x0187;
		private const uint LB_GETCURSEL = 0x0188;
		private const uint LB_GETTEXT = 0x0189;
		private const uint LB_GETTEXTLEN = 0x018A;
		private const uint LB_GETCOUNT = 0x018B;
		private const uint LB_GETTOPINDEX = 0x018E;
		private const uint LB_GETSELCOUNT = 0x0190;
		private const uint LB_SETTOPINDEX = 0x0197;
		private const uint LB_GETITEMRECT = 0x0198;
		private const uint LB_GETITEMDATA = 0x0199;
		private const uint LB_SETITEMDATA = 0x019A;
		private const uint LB_SETCARETINDEX = 0x019E;
		private const uint LB_GETITEMHEIGHT = 0x01A1;
		private const uint LB_FINDSTRINGEXACT = 0x01A2;
		private const uint LB_ITEMFROMPOINT = 0x01A9;
		private const int LB_ERR = -1;

		private const uint LBN_SELCHANGE = 1;
		private const uint LBN_DBLCLK = 2;
		private const uint LBN_SETFOCUS = 4;
		private const uint LBN_KILLFOCUS = 5;

		private const uint LBS_NOTIFY = 0x0001;
		private const uint LBS_MULTIPLESEL = 0x0008;
		private const uint LBS_EXTENDEDSEL = 0x0800;
		private const uint WS_VSCROLL = 0x00200000;
		private const uint WS_BORDER = 0x00800000;
		private const uint WS_TABSTOP = 0x00010000;

		protected __Array aValues = new __Array();
		protected int nInsertArrow = -1;

		/// <summary>oOwner, nID, oPoint, oDimension, cText, kStyle, kExStyle</summary>
		public cListBox(params __Usual[] args) : base(args)
		{
		}

		protected override string _ClassName
		{
			get { return "LISTBOX"; }
		}

		protected override uint _DefaultStyle
		{
			get { return 0x50A10001u; }   // WS_CHILD | WS_VISIBLE | WS_TABSTOP | WS_VSCROLL | WS_BORDER | LBS_NOTIFY
		}

		/// <exclude />
		public override int _ProcessCommandMsg(cEvent oEvent)
		{
			// The notification code sits in the high word of wParam. The default style includes
			// LBS_NOTIFY, which makes the control send these codes.
			uint nCode = RT.HiWord(oEvent.wParam);
			int nRet;

			switch (nCode)
			{
			case LBN_SELCHANGE:
				nRet = oParent.OnListBoxSelect(new cControlEvent(new __Usual[] { oEvent }));
				break;
			case LBN_DBLCLK:
				nRet = oParent.OnControlClick(new cControlClickEvent(new __Usual[] { oEvent }));
				break;
			case LBN_SETFOCUS:
			case LBN_KILLFOCUS:
				// The second argument is true when the list gains the focus and false when it
				// loses it.
				nRet = oParent.OnControlFocusChange(new cControlFocusChangeEvent(new __Usual[] { oEvent, nCode == LBN_SETFOCUS }));
				break;
			default:
				nRet = oParent._Default(oEvent);
				break;
			}
			return nRet;
		}

		/// <summary>True for a list box where more than one item can be selected.</summary>
		protected virtual bool _IsMultiSelect
		{
			get { return (WindowStyle & (LBS_MULTIPLESEL | LBS_EXTENDEDSEL)) != 0; }
		}

		/// <summary>Stores a value for the item and ties it to the item's data.</summary>
		protected virtual void _SetValue(int nItem, __Usual uValue)
		{
			// aValues only grows here, so ALen after the append is the new value's 1-based
			// position. For example, adding "A" and then "B" gives them the data 1 and 2.
			RT.AAdd(aValues, uValue);
			SendMessage(LB_SETITEMDATA, nItem, (int)RT.ALen(aValues));
		}

		protected virtual unsafe int _SendString(uint uMsg, int wParam, string cItem)
		{
			// The text is copied into a null-terminated buffer for the message's lParam.
			// SendMessage returns only after the control has used the buffer, so it can be freed
			// right after.
			void* ptr = (void*)RT.StringAlloc(cItem + "\0");
			int nRet = SendMessage(uMsg, wParam, (int)(IntPtr)ptr);
			RT.MemFree(ptr);
			return nRet;
		}

		/// <summary>Adds an item with its value at the end (or at its sorted place); returns its index.</summary>
		public virtual int AddItem(string cItem, __Usual uRetValue)
		{
			// With LBS_SORT the index is the item's sorted place, not the end. A value is stored
			// only when the add succeeds.
			int nItem = _SendString(LB_ADDSTRING, 0, cItem);
			if (nItem != LB_ERR)
			{
				_SetValue(nItem, uRetValue);
			}
			return nItem;
		}

		/// <summary>Inserts an item with its value before item nPos (-1: at the end); returns its index.</summary>
		public virtual int InsertItem(string cItem, int nPos, __Usual uRetValue)
		{
			int nItem = _SendString(LB_INSERTSTRING, nPos, cItem);
			if (nItem != LB_ERR)
			{
				_SetValue(nItem, uRetValue);
			}
			return nItem;
		}

		public virtual bool Clear()
		{
			// Emptying aValues together with the control lets the positions start again at 1.
			RT.ASize(aValues, 0u);
			SendMessage(LB_RESETCONTENT, 0, 0);
			return true;
		}

		public virtual bool DeleteItem(uint nItem)
		{
			// The data is read before the string is deleted, because it cannot be read once the
			// item is gone.
			int nValue = SendMessage(LB_GETITEMDATA, (int)nItem, 0);
			if (nValue == LB_ERR || SendMessage(LB_DELETESTRING, (int)nItem, 0) == LB_ERR)
			{
				return false;
			}
			if (nValue > 0 && nValue <= (int)RT.ALen(aValues))
			{
				// The slot is set to NIL rather than removed, so the positions held by the
				// remaining items stay valid. For example, after "A" (data 1) is deleted, "B"
				// still finds its value at data 2.
				aValues.__SetElement(__Usual._NIL, nValue - 1);
			}
			return true;
		}

		/// <summary>Fills the list from an array of texts or of {text, value} pairs.</summary>
		public virtual bool FillUsing(__Array aContents)
		{
			__Usual uItem;
			__Usual uValue;
			uint n = RT.ALen(aContents);

			Clear();
			// For example, {{"Red", 1}, "Blue"} gives "Red" the value 1 and "Blue" NIL. A pair
			// with one element gets NIL, and an entry whose text is not a string is skipped.
			for (int i = 0; i < n; i++)
			{
				uItem = aContents.__GetElement(i);
				uValue = __Usual._NIL;
				if (RT.IsArray(uItem))
				{
					__Array aItem = (__Array)uItem;
					if (RT.ALen(aItem) > 1u)
					{
						uValue = aItem.__GetElement(1);
					}
					uItem = aItem.__GetElement(0);
				}
				if (RT.IsString(uItem))
				{
					AddItem((string)uItem, uValue);
				}
			}
			return true;
		}

		public virtual int ItemCount
		{
			get { return SendMessage(LB_GETCOUNT, 0, 0); }
		}

		public virtual unsafe string GetItemText(int nItem)
		{
			// The length leaves out the terminator, hence the extra byte in the buffer. An invalid
			// index gives LB_ERR and an empty string.
			int nLen = SendMessage(LB_GETTEXTLEN, nItem, 0);
			if (nLen == LB_ERR)
			{
				return "";
			}
			byte* pBuf = (byte*)RT.MemAlloc((uint)nLen + 1);
			SendMessage(LB_GETTEXT, nItem, (int)(IntPtr)pBuf);
			string cText = RT.Psz2String((__Psz)(IntPtr)pBuf);
			RT.MemFree(pBuf);
			return cText;
		}

		public virtual __Usual GetItemValue(uint nItem)
		{
			int nValue = SendMessage(LB_GETITEMDATA, (int)nItem, 0);
			// Data 0 (an item given no value) and LB_ERR (-1, an invalid index) both fall outside
			// 1..ALen and give NIL.
			if (nValue <= 0 || nValue > (int)RT.ALen(aValues))
			{
				return __Usual._NIL;
			}
			return aValues.__GetElement(nValue - 1);
		}

		/// <summary>The selected item (in a multiple-selection list box: the item with the focus); -1: none.</summary>
		public virtual int CurrentItemNo
		{
			get { return SendMessage(LB_GETCURSEL, 0, 0); }
			set
			{
				if (_IsMultiSelect)
				{
					// In a multiple-selection list, LB_SETSEL with wParam 0 and lParam -1 clears
					// every selection, and LB_SETCURSEL is meant only for single-selection lists.
					// The caret index then gives the chosen item the focus that LB_GETCURSEL
					// reports.
					SendMessage(LB_SETSEL, 0, -1);
					if (value >= 0)
					{
						SendMessage(LB_SETSEL, 1, value);
						SendMessage(LB_SETCARETINDEX, value, 0);
					}
				}
				else
				{
					SendMessage(LB_SETCURSEL, value, 0);
				}
			}
		}

		public virtual string CurrentItem
		{
			get
			{
				int nItem = CurrentItemNo;
				return nItem < 0 ? "" : GetItemText(nItem);
			}
			set
			{
				// -1 searches the whole list from its start. When no item's text matches, the
				// selection is left unchanged.
				int nItem = FindStringExact(value, -1);
				if (nItem >= 0)
				{
					CurrentItemNo = nItem;
				}
			}
		}

		// the value of the selected item kept when the window is destroyed (a dialog's values are read after its
		// modal loop destroyed it)
		protected __Usual uKeptValue;

		public override int OnDestroy(cEvent oEvent)
		{
			// Before this runs, uKeptValue has its default.
			uKeptValue = CurrentItemValue;
			return base.OnDestroy(oEvent);
		}

		public virtual unsafe __Usual CurrentItemValue
		{
			get
			{
				// Once the window is gone, the value saved in OnDestroy is returned instead of
				// asking the control.
				if (!VeltaTro.Functions.IsWindow((void*)hWnd))
				{
					return uKeptValue;
				}
				int nItem = CurrentItemNo;
				return nItem < 0 ? __Usual._NIL : GetItemValue((uint)nItem);
			}
			set
			{
				int nCount = ItemCount;
				for (int i = 0; i < nCount; i++)
				{
					__Usual uValue = GetItemValue((uint)i);
					// The types must match as well as the values, so a value of another type never
					// matches. The first match wins, and no match clears the selection.
					if (RT.UsualType(uValue) == RT.UsualType(value) && uValue == value)
					{
						CurrentItemNo = i;
						return;
					}
				}
				CurrentItemNo = -1;
			}
		}

		public virtual bool ClearSelection()
		{
			if (_IsMultiSelect)
			{
				SendMessage(LB_SETSEL, 0, -1);
			}
			else
			{
				SendMessage(LB_SETCURSEL, -1, 0);
			}
			return true;
		}

		public virtual int SelectedItemCount
		{
			get
			{
				if (_IsMultiSelect)
				{
					return SendMessage(LB_GETSELCOUNT, 0, 0);
				}
				// A single-selection list has at most one selected item.
				return CurrentItemNo < 0 ? 0 : 1;
			}
		}

		/// <summary>The indexes (0-based) of the selected items, in list order.</summary>
		public virtual __Array SelectedItems
		{
			get
			{
				__Array aItems = new __Array();
				if (_IsMultiSelect)
				{
					int nCount = ItemCount;
					for (int i = 0; i < nCount; i++)
					{
						// LB_GETSEL returns a positive number for a selected item.
						if (SendMessage(LB_GETSEL, i, 0) > 0)
						{
							RT.AAdd(aItems, i);
						}
					}
				}
				else if (CurrentItemNo >= 0)
				{
					RT.AAdd(aItems, CurrentItemNo);
				}
				return aItems;
			}
			set
			{
				uint n = RT.ALen(value);
				if (!_IsMultiSelect)
				{
					CurrentItemNo = n > 0 ? (int)value.__GetElement(0) : -1;
					return;
				}
				// Items already selected stay selected. The caret moves to the first index in the
				// array.
				for (int i = 0; i < n; i++)
				{
					SendMessage(LB_SETSEL, 1, (int)value.__GetElement(i));
				}
				if (n > 0)
				{
					SendMessage(LB_SETCARETINDEX, (int)value.__GetElement(0), 0);
				}
			}
		}

		/// <summary>The values of the selected items, in list order.</summary>
		public virtual __Array SelectedItemsValue
		{
			get
			{
				__Array aItems = SelectedItems;
				__Array aRet = new __Array();
				uint n = RT.ALen(aItems);
				for (int i = 0; i < n; i++)
				{
					// Each selected index is mapped through GetItemValue, so an item without a
					// value gives NIL.
					RT.AAdd(aRet, GetItemValue((uint)aItems.__GetElement(i)));
				}
				return aRet;
			}
		}

		public virtual int FindStringExact(string cFind, int nStartAt)
		{
			return _SendString(LB_FINDSTRINGEXACT, nStartAt, cFind);
		}

		public virtual int TopItemNo
		{
			get { return SendMessage(LB_GETTOPINDEX, 0, 0); }
			// A negative index becomes 0.
			set { SendMessage(LB_SETTOPINDEX, Math.Max(0, value), 0); }
		}

		public virtual int GetItemHeight()
		{
			return SendMessage(LB_GETITEMHEIGHT, 0, 0);
		}

		/// <summary>The item at (or nearest to) a point in client coordinates.</summary>
		public virtual int GetItemFromPoint(cPoint oPoint)
		{
			// Both coordinates are packed into lParam as 16-bit words. Only the low word of the
			// result, the item index, is kept. The high word, which flags a point outside the
			// client area, is dropped, so such a point still gives the nearest item.
			uint nRet = (uint)SendMessage(LB_ITEMFROMPOINT, 0, Win32.MAKELPARAM((ushort)oPoint.X, (ushort)oPoint.Y));
			return (int)RT.LoWord(nRet);
		}

		/// <summary>Draws the drop-position arrow above item nItem (-1: removes it).</summary>
		public virtual unsafe void DrawInsertArrow(int nItem)
		{
			if (nItem == nInsertArrow)
			{
				return;
			}
			if (nInsertArrow >= 0)
			{
				// The whole control is invalidated and repainted at once to erase the previous
				// arrow before a new one is drawn.
				Win32.InvalidateRect((void*)hWnd, null, true);
				Win32.UpdateWindow((void*)hWnd);
			}
			nInsertArrow = nItem;
			if (nItem < 0)
			{
				return;
			}
			// This assumes every item has the same height. For example, item 5 with top item 2 and
			// height 16 gives y = 48.
			int nTop = (nItem - TopItemNo) * GetItemHeight();
			void* hDC = Win32.GetDC((void*)hWnd);
			// Draws four vertical lines at x 0 to 3, each shorter than the last: 7 pixels (from
			// nTop-3 to nTop+3, since LineTo leaves out its end point) down to 1 pixel at nTop.
			// Together they form a right-pointing triangle on the item's top edge.
			for (int i = 0; i < 4; i++)
			{
				Win32.MoveToEx(hDC, i, nTop - 3 + i, null);
				Win32.LineTo(hDC, i, nTop + 4 - i);
			}
			Win32.ReleaseDC((void*)hWnd, hDC);
		}
	}
}
