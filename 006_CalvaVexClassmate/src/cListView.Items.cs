/*
 * Wraps a Win32 SysListView32 control in report mode, driving it with the ANSI LVM_* messages and
 * LV_ITEM/LV_COLUMN structures built on the stack. Caption and item texts are copied into
 * allocated strings that are freed as soon as SendMessage returns. Items are written in two steps:
 * the item itself with the column 0 text, then one LVM_SETITEMTEXT per further column once the
 * item's index is known. nColumnCount, raised only by InsertColumn, decides how many texts
 * GetItemAttributes reads back. Notifications are filtered here and sent to the parent, and those
 * it does not take go on to the base class.
 */
using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using RtFuncs = VulcanRTFuncs.Functions;

namespace CalvaVex.Classmate
{
	/// <summary>The list view's columns and items: an item's texts (one per column), its states and images,
	/// and its value (kept in aValues, the item's lParam its 1-based index there). Its notifications reach
	/// the owner's OnListViewItemSelect, OnListViewKeyDown, OnListViewItemChange and (clicks) OnControlClick.</summary>
	public partial class cListView
	{
		private const uint LVM_GETITEMA = 0x1005;
		private const uint LVM_SETITEMA = 0x1006;
		private const uint LVM_INSERTITEMA = 0x1007;
		private const uint LVM_DELETEITEM = 0x1008;
		private const uint LVM_GETCOLUMNA = 0x1019;
		private const uint LVM_SETCOLUMNA = 0x101A;
		private const uint LVM_INSERTCOLUMNA = 0x101B;
		private const uint LVM_GETITEMTEXTA = 0x102D;
		private const uint LVM_SETITEMTEXTA = 0x102E;
		private const uint LVIF_TEXT = 0x0001;
		private const uint LVIF_IMAGE = 0x0002;
		private const uint LVIF_PARAM = 0x0004;
		private const uint LVIF_STATE = 0x0008;
		private const uint LVIS_DROPHILITED = 0x0008;
		private const uint LVCF_FMT = 0x0001;
		private const uint LVCF_WIDTH = 0x0002;
		private const uint LVCF_TEXT = 0x0004;
		private const uint LVCF_SUBITEM = 0x0008;
		/// <summary>
		/// Notification codes are negative numbers; the unchecked cast turns them into the uint
		/// form that NotifyCode is compared against.
		/// </summary>
		private const uint LVN_ITEMCHANGED = unchecked((uint)-101);
		private const uint LVN_BEGINLABELEDITA = unchecked((uint)-105);
		private const uint LVN_ENDLABELEDITA = unchecked((uint)-106);
		private const uint LVN_KEYDOWN = unchecked((uint)-155);
		/// <summary>
		/// Size in bytes of the stack buffers used to read captions and item texts; the control is
		/// given this limit through cchTextMax, so longer texts come back cut to fit.
		/// </summary>
		private const int TEXT_MAX = 1024;

		/// <summary>(oOwner, nID, oPoint, oDimension, kStyle)</summary>
		[ClipperCallingConvention(new string[] { "oOwner", "nID", "oPoint", "oDimension", "kStyle" })]
		public cListView(params __Usual[] args) : base(_TextArgs(args))
		{
			// Every item's lParam points into this array, so it has to exist before the first item
			// is inserted.
			aValues = new __Array();
		}

		/// <summary>A list view is given no text: its fifth argument is the style (cControl's sixth).</summary>
		private static __Usual[] _TextArgs(__Usual[] args)
		{
			// Null, fewer than five arguments, or a string already in fifth place pass through
			// unchanged.
			if (args == null || args.Length < 5 || RtFuncs.IsString(args[4]))
			{
				return args;
			}
			// (owner, id, point, dim, style) becomes (owner, id, point, dim, "", style), so the
			// style lands in the sixth slot of the base constructor.
			__Usual[] aArgs = new __Usual[args.Length + 1];
			Array.Copy(args, aArgs, 4);
			aArgs[4] = "";
			Array.Copy(args, 4, aArgs, 5, args.Length - 4);
			return aArgs;
		}

		protected override string _ClassName
		{
			get { return "SysListView32"; }
		}

		protected override uint _DefaultStyle
		{
			get { return 0x50800000u | 0x0001u | 0x0008u; }   // WS_CHILD | WS_VISIBLE | WS_BORDER | LVS_REPORT | LVS_SHOWSELALWAYS
		}

		public override int _ProcessNotifyMsg(cControlNotifyEvent oEvent)
		{
			uint nCode = oEvent.NotifyCode;
			// Without a parent, every notification goes to the base class.
			if (oParent != null)
			{
				// LVN_ITEMCHANGED also fires for changes other than selection; those fall through
				// to the base class.
				if (nCode == LVN_ITEMCHANGED && _SelectionChanged(oEvent))
				{
					return oParent.OnListViewItemSelect(new cListViewItemSelectEvent(oEvent));
				}
				if (nCode == LVN_KEYDOWN)
				{
					return oParent.OnListViewKeyDown(new cListViewKeyEvent(oEvent));
				}
				if (nCode == LVN_BEGINLABELEDITA || nCode == LVN_ENDLABELEDITA)
				{
					return oParent.OnListViewItemChange(new cListViewItemChangeEvent(oEvent));
				}
			}
			return base._ProcessNotifyMsg(oEvent);
		}

		private static unsafe bool _SelectionChanged(cControlNotifyEvent oEvent)
		{
			_winNM_LISTVIEW* psNM = (_winNM_LISTVIEW*)oEvent.lParam;
			// XOR keeps only the state bits that flipped, so a deselection counts as well as a
			// selection; a null lParam gives false.
			return psNM != null && ((*psNM).uChanged & LVIF_STATE) != 0 && (((*psNM).uNewState ^ (*psNM).uOldState) & LVIS_SELECTED) != 0;
		}

		// ---- columns ----

		/// <summary>Inserts the column at its ColumnIndex; returns its index (-1 on failure).</summary>
		public virtual unsafe int InsertColumn(cListViewColumn oListViewColumn)
		{
			_winLV_COLUMN sCol = default(_winLV_COLUMN);
			// A null caption is sent as an empty string.
			__Psz pszCaption = RtFuncs.StringAlloc(oListViewColumn.Caption ?? "");
			sCol.mask = LVCF_FMT | LVCF_WIDTH | LVCF_TEXT | LVCF_SUBITEM;
			sCol.fmt = (int)oListViewColumn.Alignment;
			sCol.cx = oListViewColumn.Width;
			sCol.pszText = (byte*)(void*)pszCaption;
			sCol.iSubItem = oListViewColumn.ColumnIndex;
			// wParam is the position; the control returns the new column's index or -1.
			int nRet = SendMessage(LVM_INSERTCOLUMNA, oListViewColumn.ColumnIndex, (int)&sCol);
			pszCaption.Free();
			if (nRet >= 0)
			{
				// Only successful inserts are counted, and GetItemAttributes reads this many texts
				// per item.
				nColumnCount++;
			}
			return nRet;
		}

		public virtual unsafe cListViewColumn GetColumn(uint nColumn)
		{
			_winLV_COLUMN sCol = default(_winLV_COLUMN);
			byte* pBuffer = stackalloc byte[TEXT_MAX];
			sCol.mask = LVCF_FMT | LVCF_WIDTH | LVCF_TEXT;
			sCol.pszText = pBuffer;
			sCol.cchTextMax = TEXT_MAX;
			if (SendMessage(LVM_GETCOLUMNA, (int)nColumn, (int)&sCol) == 0)
			{
				return null;
			}
			cListViewColumn oCol = new cListViewColumn();
			oCol.Caption = new string((sbyte*)pBuffer);
			// Only the low two bits of fmt, the text alignment, are kept; other format flags are
			// dropped.
			oCol.Alignment = (uint)sCol.fmt & 3u;
			oCol.Width = sCol.cx;
			oCol.ColumnIndex = (int)nColumn;
			return oCol;
		}

		public virtual unsafe bool SetColumnAttributes(cListViewColumn oListViewColumn)
		{
			_winLV_COLUMN sCol = default(_winLV_COLUMN);
			__Psz pszCaption = RtFuncs.StringAlloc(oListViewColumn.Caption ?? "");
			// LVCF_SUBITEM is not in the mask, so the column's subitem index is left as it was.
			sCol.mask = LVCF_FMT | LVCF_WIDTH | LVCF_TEXT;
			sCol.fmt = (int)oListViewColumn.Alignment;
			sCol.cx = oListViewColumn.Width;
			sCol.pszText = (byte*)(void*)pszCaption;
			bool lOk = SendMessage(LVM_SETCOLUMNA, oListViewColumn.ColumnIndex, (int)&sCol) != 0;
			pszCaption.Free();
			return lOk;
		}

		// ---- items ----

		/// <summary>Inserts the item at its ItemIndex with its texts, states, images and value; returns its index.</summary>
		public virtual unsafe int InsertItem(cListViewItem oListViewItem)
		{
			_winLV_ITEM sItem = default(_winLV_ITEM);
			_FillItem(&sItem, oListViewItem);
			sItem.mask |= LVIF_PARAM;
			// The value gets an entry in aValues, and that entry's index becomes the item's
			// lParam.
			sItem.lParam = (int)_AddItemValue(oListViewItem.Value);
			// Only the column 0 text goes with the insert; the other columns need the index that
			// the insert returns.
			__Psz pszText = RtFuncs.StringAlloc(_ItemText(oListViewItem, 0));
			sItem.pszText = (byte*)(void*)pszText;
			// wParam is unused here; the control takes the position from sItem.iItem, which
			// _FillItem set.
			int nItem = SendMessage(LVM_INSERTITEMA, 0, (int)&sItem);
			pszText.Free();
			if (nItem >= 0)
			{
				// The returned index can differ from the one asked for, for example when ItemIndex
				// lies past the end and the item is appended.
				oListViewItem.ItemIndex = nItem;
				_SetSubItemTexts(nItem, oListViewItem);
			}
			return nItem;
		}

		/// <summary>Writes the item's texts, states, images and value into the list view item ItemIndex.</summary>
		public virtual unsafe bool SetItemAttributes(cListViewItem oListViewItem)
		{
			_winLV_ITEM sItem = default(_winLV_ITEM);
			// Only lParam is read first, so the item's existing slot in aValues can be reused.
			sItem.mask = LVIF_PARAM;
			sItem.iItem = oListViewItem.ItemIndex;
			if (SendMessage(LVM_GETITEMA, 0, (int)&sItem) == 0)
			{
				return false;
			}
			// A valid lParam has its value replaced in place; 0 or an out-of-range lParam (for
			// example an item not inserted here) gets a new slot.
			if (sItem.lParam > 0 && sItem.lParam <= (int)RtFuncs.ALen(aValues))
			{
				_SetItemValue((uint)sItem.lParam, oListViewItem.Value);
			}
			else
			{
				sItem.lParam = (int)_AddItemValue(oListViewItem.Value);
			}
			_FillItem(&sItem, oListViewItem);
			sItem.mask |= LVIF_PARAM;
			__Psz pszText = RtFuncs.StringAlloc(_ItemText(oListViewItem, 0));
			sItem.pszText = (byte*)(void*)pszText;
			bool lOk = SendMessage(LVM_SETITEMA, 0, (int)&sItem) != 0;
			pszText.Free();
			if (lOk)
			{
				// Column texts are written only after the main item was set successfully.
				_SetSubItemTexts(oListViewItem.ItemIndex, oListViewItem);
			}
			return lOk;
		}

		/// <summary>The item nItem: its texts (one per column), states, images and value; NULL when there is none.</summary>
		public virtual unsafe cListViewItem GetItemAttributes(int nItem)
		{
			_winLV_ITEM sItem = default(_winLV_ITEM);
			// A stateMask of 0xFFFF returns all state bits, including the overlay and state image
			// indices held in the high byte.
			sItem.mask = LVIF_IMAGE | LVIF_PARAM | LVIF_STATE;
			sItem.stateMask = 0xFFFFu;
			sItem.iItem = nItem;
			// A negative index returns null without sending a message.
			if (nItem < 0 || SendMessage(LVM_GETITEMA, 0, (int)&sItem) == 0)
			{
				return null;
			}
			cListViewItem oItem = new cListViewItem();
			oItem.ItemIndex = nItem;
			oItem.ImageIndex = sItem.iImage;
			oItem.Selected = (sItem.state & LVIS_SELECTED) != 0;
			oItem.Focused = (sItem.state & LVIS_FOCUSED) != 0;
			oItem.DropTarget = (sItem.state & LVIS_DROPHILITED) != 0;
			// Bits 8 to 11 hold the overlay index and bits 12 to 15 the state image index; a state
			// of 0x2300 gives overlay 3 and state image 2.
			oItem.OverlayImageIndex = (int)((sItem.state >> 8) & 0xFu);
			oItem.StateImageIndex = (int)((sItem.state >> 12) & 0xFu);
			// An lParam outside aValues leaves Value unset.
			if (sItem.lParam > 0 && sItem.lParam <= (int)RtFuncs.ALen(aValues))
			{
				oItem.Value = _GetItemValue((uint)sItem.lParam);
			}
			// At least one text is read even with no columns counted; with 3 columns, three texts
			// are read in column order.
			uint nColumns = Math.Max(nColumnCount, 1u);
			for (uint nCol = 0; nCol < nColumns; nCol++)
			{
				oItem.AddText(_GetItemText(nItem, (int)nCol));
			}
			return oItem;
		}

		public virtual cListViewItem GetItem(uint nItem)
		{
			// A uint above int.MaxValue becomes negative here and so yields null.
			return GetItemAttributes((int)nItem);
		}

		public virtual unsafe __Usual GetItemValue(uint nItem)
		{
			_winLV_ITEM sItem = default(_winLV_ITEM);
			sItem.mask = LVIF_PARAM;
			sItem.iItem = (int)nItem;
			// Returns NIL when the item does not exist or its lParam falls outside aValues.
			if (SendMessage(LVM_GETITEMA, 0, (int)&sItem) == 0 || sItem.lParam <= 0 || sItem.lParam > (int)RtFuncs.ALen(aValues))
			{
				return __Usual._NIL;
			}
			return _GetItemValue((uint)sItem.lParam);
		}

		public virtual bool DeleteItem(uint nItem)
		{
			return SendMessage(LVM_DELETEITEM, (int)nItem, 0) != 0;
		}

		/// <summary>Moves to the first item after nStart whose text (first column) is cText (lExact) or begins
		/// with it, regardless of case: selects it and brings it into view. NULL when there is none.</summary>
		public virtual cListViewItem Seek(int nStart, string cText, bool lExact)
		{
			int nCount = ItemCount;
			// Only items after nStart are searched, with no wrap-around: nStart -1 starts at item
			// 0 and nStart 4 starts at item 5.
			for (int nItem = Math.Max(nStart + 1, 0); nItem < nCount; nItem++)
			{
				string cItem = _GetItemText(nItem, 0);
				// With lExact, a null cText matches nothing; otherwise it is treated as "", which
				// every text begins with, so the first item searched matches.
				if (lExact ? string.Equals(cItem, cText, StringComparison.OrdinalIgnoreCase) : cItem.StartsWith(cText ?? "", StringComparison.OrdinalIgnoreCase))
				{
					cListViewItem oItem = GetItemAttributes(nItem);
					SelectItem(oItem);
					EnsureVisible((uint)nItem, false);
					return oItem;
				}
			}
			return null;
		}

		/// <summary>The index of the item at a point of the client area (-1: none).</summary>
		public virtual unsafe int GetItemIndexFromPoint(cPoint oPoint)
		{
			_winLV_HITTESTINFO sInfo = default(_winLV_HITTESTINFO);
			sInfo.pt.x = oPoint.X;
			sInfo.pt.y = oPoint.Y;
			return VeltaTro.Functions.ListView_HitTest((void*)hWnd, &sInfo);
		}

		/// <summary>The position of the item's upper left corner in the client area.</summary>
		public virtual unsafe cPoint GetItemPosition(uint nItem)
		{
			_winPOINT sPoint = default(_winPOINT);
			VeltaTro.Functions.ListView_GetItemPosition((void*)hWnd, (int)nItem, &sPoint);
			return new cPoint(sPoint.x, sPoint.y);
		}

		private unsafe string _GetItemText(int nItem, int nColumn)
		{
			_winLV_ITEM sItem = default(_winLV_ITEM);
			byte* pBuffer = stackalloc byte[TEXT_MAX];
			// Starting with a terminating zero makes a failed LVM_GETITEMTEXT read as "".
			pBuffer[0] = 0;
			sItem.iSubItem = nColumn;
			sItem.pszText = pBuffer;
			sItem.cchTextMax = TEXT_MAX;
			// wParam carries the item index and iSubItem the column; the return value is not
			// checked.
			SendMessage(LVM_GETITEMTEXTA, nItem, (int)&sItem);
			return new string((sbyte*)pBuffer);
		}

		private unsafe void _SetSubItemTexts(int nItem, cListViewItem oListViewItem)
		{
			uint nTexts = oListViewItem.aText == null ? 0u : RtFuncs.ALen(oListViewItem.aText);
			// Column 0 is skipped because its text is sent with the item itself; an aText of three
			// entries writes columns 1 and 2.
			for (uint nCol = 1; nCol < nTexts; nCol++)
			{
				_winLV_ITEM sItem = default(_winLV_ITEM);
				__Psz pszText = RtFuncs.StringAlloc(_ItemText(oListViewItem, nCol));
				sItem.iSubItem = (int)nCol;
				sItem.pszText = (byte*)(void*)pszText;
				SendMessage(LVM_SETITEMTEXTA, nItem, (int)&sItem);
				pszText.Free();
			}
		}

		private static string _ItemText(cListViewItem oListViewItem, uint nCol)
		{
			// A missing text list or a column past its end gives "".
			if (oListViewItem.aText == null || nCol >= RtFuncs.ALen(oListViewItem.aText))
			{
				return "";
			}
			__Usual uText = oListViewItem.aText.__GetElement((int)nCol);
			// Non-string entries are converted with AsString.
			return RtFuncs.IsString(uText) ? (string)uText : RtFuncs.AsString(uText);
		}

		/// <summary>
		/// Fills the mask with OR, so a caller's LVIF_PARAM stays set, and leaves lParam alone. The
		/// 0xFF00 in stateMask makes the overlay and state image bits always written, so a 0 clears
		/// an earlier index. Both indices are cut to four bits, so 17 is stored as 1.
		/// </summary>
		private static unsafe void _FillItem(_winLV_ITEM* psItem, cListViewItem oListViewItem)
		{
			(*psItem).mask |= LVIF_TEXT | LVIF_IMAGE | LVIF_STATE;
			(*psItem).iItem = oListViewItem.ItemIndex;
			(*psItem).iImage = oListViewItem.ImageIndex;
			(*psItem).stateMask = LVIS_SELECTED | LVIS_FOCUSED | LVIS_DROPHILITED | 0xFF00u;
			(*psItem).state = (oListViewItem.Selected ? LVIS_SELECTED : 0u) | (oListViewItem.Focused ? LVIS_FOCUSED : 0u) |
				(oListViewItem.DropTarget ? LVIS_DROPHILITED : 0u) | (((uint)oListViewItem.OverlayImageIndex & 0xFu) << 8) |
				(((uint)oListViewItem.StateImageIndex & 0xFu) << 12);
		}
	}
}
