/*
 * Wraps a Windows list view. Most members forward to list-view calls on hWnd, while the object
 * keeps a column counter, per-item values in aValues, and the image lists and editor it was given.
 * aValues is used with 1-based numbers: _AddItemValue returns the new length, and _GetItemValue
 * and _SetItemValue subtract 1 before indexing. AddItem and AddColumn append at the current item
 * count and at nColumnCount.
 */
using System;
using System.Runtime.InteropServices;
using Vulcan;
using RtFuncs = VulcanRTFuncs.Functions;
using WinApi = VeltaTro.Functions;
using GuiFuncs = CalvaVex_Classmate_Gui.Functions;

namespace CalvaVex.Classmate
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public partial class cListView : cTextControl
	{
		// Underlying window class: SysListView32

		private const uint LVSIL_NORMAL = 0;
		private const uint LVSIL_SMALL = 1;
		private const uint LVSIL_STATE = 2;
		private const uint LVS_TYPEMASK = 0x0003;
		private const uint LVIS_FOCUSED = 0x0001;
		private const uint LVIS_SELECTED = 0x0002;
		private const uint CLR_NONE = 0xFFFFFFFF;
		private const uint LVM_SORTITEMS = 0x1030;
		private const uint LVM_SETEXTENDEDLISTVIEWSTYLE = 0x1036;
		private const uint LVM_GETEXTENDEDLISTVIEWSTYLE = 0x1037;

		/// <summary>
		/// Counted by this object rather than read from the control; column deletions decrement it
		/// only when the control reports success.
		/// </summary>
		protected uint nColumnCount;
		public __Array aValues;
		protected cImageList oLargeImageList;
		protected cImageList oSmallImageList;
		protected cImageList oStateImageList;
		protected cMaskedEdit oEdit;
		/// <summary>
		/// SortItems hands the control a function pointer to this delegate, so it must stay
		/// referenced, as this field does, while the control may call it.
		/// </summary>
		protected ListView_Compare_Delegate dProc;

		public virtual uint _AddItemValue(__Usual xValue)
		{
			// Returns the 1-based number of the value just added; e.g. adding a third value
			// returns 3.
			RtFuncs.AAdd(aValues, xValue);

			return RtFuncs.ALen(aValues);
		}

		public virtual unsafe bool DeleteAllItems()
		{
			// Values are cleared only when the control reports success, so a failure leaves
			// aValues matching the items still present.
			if (WinApi.ListView_DeleteAllItems((void*)hWnd))
			{
				_DeleteAllValues();

				return true;
			}
			else
			{
				return false;
			}
		}

		public virtual unsafe int ItemCount
		{
			get
			{
				return WinApi.ListView_GetItemCount((void*)hWnd);
			}
		}

		public virtual void _DeleteAllValues()
		{
			RtFuncs.ASize(aValues, 0u);
		}

		public virtual unsafe bool SetItemPosition(uint nItem, cPoint oPoint)
		{
			WinApi.ListView_SetItemPosition32((void*)hWnd, (int)nItem, oPoint.X, oPoint.Y);

			return true;
		}

		public virtual int AddItem(cListViewItem oListViewItem)
		{
			oListViewItem.ItemIndex = ItemCount;

			return InsertItem(oListViewItem);
		}

		public virtual unsafe void* EditItemLabel(int nItem)
		{
			// The list view needs focus before a label edit can start. The result is the edit
			// window's handle, or null when no edit starts.
			SetFocus();

			return WinApi.ListView_EditLabel((void*)hWnd, nItem);
		}

		public virtual __Usual _GetItemValue(uint nItemNumber)
		{
			// nItemNumber is 1-based, so 1 reads element 0.
			return aValues.__GetElement((int)nItemNumber - 1);
		}

		public virtual unsafe cImageList SmallImageList
		{
			get
			{
				return oSmallImageList;
			}
			set
			{
				// The field is assigned inside the condition before the control is told; null
				// detaches the small image list.
				if ((oSmallImageList = value) == null)
				{
					WinApi.ListView_SetImageList((void*)hWnd, null, LVSIL_SMALL);
				}
				else
				{
					WinApi.ListView_SetImageList((void*)hWnd, value.Handle(), LVSIL_SMALL);
				}
			}
		}

		public virtual unsafe bool Arrange(uint nAlignment)
		{
			return WinApi.ListView_Arrange((void*)hWnd, nAlignment);
		}

		public virtual void _SetItemValue(uint nItemNumber, __Usual xValue)
		{
			aValues.__SetElement(xValue, (int)nItemNumber - 1);
		}

		public virtual unsafe int SelectedCount
		{
			get
			{
				return (int)WinApi.ListView_GetSelectedCount((void*)hWnd);
			}
		}

		public virtual int AddColumn(cListViewColumn oListViewColumn)
		{
			oListViewColumn.ColumnIndex = (int)nColumnCount;

			return InsertColumn(oListViewColumn);
		}

		public virtual unsafe bool DeleteAllColumns()
		{
			// Column 0 is deleted each time because the rest shift left. On failure it returns
			// false, and nColumnCount still equals the columns not yet removed.
			while (nColumnCount != 0)
			{
				if (!WinApi.ListView_DeleteColumn((void*)hWnd, 0))
				{
					return false;
				}

				nColumnCount--;
			}

			return true;
		}

		public override unsafe cColor BackgroundColor
		{
			get
			{
				cColor oColor;

				// A new cColor is built and its ColorRef overwritten, so each read returns a fresh
				// object.
				oColor = new cColor(new __Usual[] { 0, 0, 0 });

				oColor.ColorRef = WinApi.ListView_GetBkColor((void*)hWnd);

				return oColor;
			}
			set
			{
				uint nTemp;

				// null maps to CLR_NONE, meaning no background color.
				if (value == null)
				{
					nTemp = CLR_NONE;
				}
				else
				{
					nTemp = value.ColorRef;
				}

				WinApi.ListView_SetBkColor((void*)hWnd, nTemp);

				Repaint();
			}
		}

		public virtual unsafe cListViewItem BottomItem
		{
			get
			{
				int n;

				n = WinApi.ListView_GetTopIndex((void*)hWnd);
				if (n < 0)
				{
					return null;
				}
				// Bottom index is the top index plus items per page minus one; e.g. top 10 with 15
				// per page gives 24.
				n += ItemsPerPage - 1;

				return GetItem((uint)n);
			}
		}

		/// <summary>
		/// Returns 0, meaning the two values compare equal, unless a subclass overrides it.
		/// </summary>
		public virtual int OnSortItems(__Usual xValue1, __Usual xValue2)
		{
			// Hook method that allows for adding code without deriving from cListView

			return 0;
		}

		public virtual unsafe int BottomItemIndex
		{
			get
			{
				int n;

				n = WinApi.ListView_GetTopIndex((void*)hWnd);
				if (n < 0)
				{
					return -1;
				}
				return n + WinApi.ListView_GetCountPerPage((void*)hWnd) - 1;
			}
		}

		public virtual unsafe int CalcTextWidth(string cText)
		{
			int nRetVal;

			void* pText;

			// Empty text returns 0 without asking the control. Other text is copied to unmanaged
			// memory, measured, and the copy is freed.
			if (cText == "")
			{
				return 0;
			}
			pText = (void*)RtFuncs.StringAlloc(cText);
			nRetVal = WinApi.ListView_GetStringWidth((void*)hWnd, (__Psz)pText);
			RtFuncs.MemFree(pText);

			return nRetVal;
		}

		public virtual unsafe cImageList StateImageList
		{
			get
			{
				return oStateImageList;
			}
			set
			{
				if ((oStateImageList = value) == null)
				{
					WinApi.ListView_SetImageList((void*)hWnd, null, LVSIL_STATE);
				}
				else
				{
					WinApi.ListView_SetImageList((void*)hWnd, value.Handle(), LVSIL_STATE);
				}
			}
		}

		public virtual uint ColumnCount
		{
			get
			{
				return nColumnCount;
			}
		}

		public virtual uint CurrentView
		{
			get
			{
				// The view type lives in the two low style bits that LVS_TYPEMASK selects; ViewAs
				// writes the same bits.
				return WindowStyle & LVS_TYPEMASK;
			}
		}

		public override unsafe cColor TextColor
		{
			get
			{
				cColor oColor;

				oColor = new cColor(new __Usual[] { 0, 0, 0 });

				oColor.ColorRef = WinApi.ListView_GetTextColor((void*)hWnd);

				return oColor;
			}
			set
			{
				WinApi.ListView_SetTextColor((void*)hWnd, value.ColorRef);

				Repaint();
			}
		}

		public virtual unsafe bool DeleteColumn(uint nColumn)
		{
			if (WinApi.ListView_DeleteColumn((void*)hWnd, (int)nColumn))
			{
				nColumnCount = nColumnCount - 1;

				return true;
			}
			else
			{
				return false;
			}
		}

		public override bool Destroy()
		{
			// The editor is destroyed, while the image lists are only dereferenced and not
			// destroyed.
			if (oEdit != null)
			{
				oEdit.Destroy();
			}

			oEdit = null;

			oLargeImageList = null;
			oSmallImageList = null;
			oStateImageList = null;

			_DeleteAllValues();

			return base.Destroy();
		}

		public virtual cMaskedEdit Edit
		{
			get
			{
				return oEdit;
			}
		}

		public virtual uint ExtendedListViewStyle
		{
			get
			{
				return (uint)SendMessage(LVM_GETEXTENDEDLISTVIEWSTYLE, 0, 0);
			}
			set
			{
				SendMessage(LVM_SETEXTENDEDLISTVIEWSTYLE, 0, (int)value);
			}
		}

		public virtual unsafe bool EnsureVisible(uint nItem, bool lPartiallyVisible)
		{
			return GuiFuncs.ListView_EnsureVisible((void*)hWnd, nItem, lPartiallyVisible);
		}

		public virtual unsafe int GetColumnWidth(uint nColumn)
		{
			return WinApi.ListView_GetColumnWidth((void*)hWnd, (int)nColumn);
		}

		public virtual unsafe cImageList LargeImageList
		{
			get
			{
				return oLargeImageList;
			}
			set
			{
				if ((oLargeImageList = value) == null)
				{
					WinApi.ListView_SetImageList((void*)hWnd, null, LVSIL_NORMAL);
				}
				else
				{
					WinApi.ListView_SetImageList((void*)hWnd, value.Handle(), LVSIL_NORMAL);
				}
			}
		}

		public virtual unsafe cColor TextBackgroundColor
		{
			get
			{
				cColor oColor;

				oColor = new cColor(new __Usual[] { 0, 0, 0 });

				oColor.ColorRef = WinApi.ListView_GetTextBkColor((void*)hWnd);

				return oColor;
			}
			set
			{
				WinApi.ListView_SetTextBkColor((void*)hWnd, value.ColorRef);

				Repaint();
			}
		}

		public virtual unsafe bool SortItems()
		{
			// wParam passes hWnd, which the control gives each comparison call as its third
			// argument, and lParam passes the callback pointer built from dProc.
			return SendMessage(LVM_SORTITEMS, (int)(IntPtr)hWnd, (int)Marshal.GetFunctionPointerForDelegate(dProc)) != 0;
		}

		public virtual unsafe cListViewItem GetNextItem(int nStart, uint nFlags)
		{
			int nRetVal;

			// Flags are narrowed to ushort; a negative result means no matching item and yields
			// null.
			nRetVal = WinApi.ListView_GetNextItem((void*)hWnd, nStart, (ushort)nFlags);
			if (nRetVal < 0)
			{
				return null;
			}

			return GetItem((uint)nRetVal);
		}

		public virtual unsafe int ItemsPerPage
		{
			get
			{
				return WinApi.ListView_GetCountPerPage((void*)hWnd);
			}
		}

		public virtual unsafe string SearchString
		{
			get
			{
				void* pBuffer;
				string cString = "";

				// A 256-space string sizes the unmanaged buffer. The search text is read up to its
				// terminator, trimmed, and the buffer is freed before returning.
				pBuffer = (void*)RtFuncs.StringAlloc(RtFuncs.Space(256u));

				WinApi.ListView_GetISearchString((void*)hWnd, (__Psz)pBuffer);
				cString = RtFuncs.AllTrim(RtFuncs.Psz2String((__Psz)pBuffer));
				RtFuncs.MemFree(pBuffer);

				return cString;
			}
		}

		public virtual unsafe bool RedrawRange(cRange oRange)
		{
			return WinApi.ListView_RedrawItems((void*)hWnd, oRange.Min, oRange.Max);
		}

		public virtual unsafe bool Scroll(cDimension oDimension)
		{
			return WinApi.ListView_Scroll((void*)hWnd, oDimension.Width, oDimension.Height);
		}

		public virtual unsafe void SelectItem(cListViewItem oListViewItem)
		{
			// Sets both the focused and selected bits on this item only, leaving other items'
			// states unchanged.
			uint nStateMask = LVIS_FOCUSED | LVIS_SELECTED;

			WinApi.ListView_SetItemState((void*)hWnd, (uint)oListViewItem.ItemIndex, nStateMask, nStateMask);
		}

		public virtual uint ViewAs(uint nView)
		{
			uint nMask, nStyle;

			// Clears the two view bits and ORs in nView; e.g. style 0x0141 with nView 3 becomes
			// 0x0143.
			nMask = LVS_TYPEMASK;
			nMask = ~nMask;
			nStyle = WindowStyle & nMask;

			WindowStyle = nStyle | nView;

			return nView;
		}

		public virtual unsafe cListViewItem TopItem
		{
			get
			{
				int n;

				n = WinApi.ListView_GetTopIndex((void*)hWnd);
				if (n < 0)
				{
					return null;
				}

				return GetItem((uint)n);
			}
		}

		public virtual unsafe int TopItemIndex
		{
			get
			{
				return WinApi.ListView_GetTopIndex((void*)hWnd);
			}
		}

		public virtual unsafe bool Update(uint nItem)
		{
			return WinApi.ListView_Update((void*)hWnd, nItem);
		}
	}
}
