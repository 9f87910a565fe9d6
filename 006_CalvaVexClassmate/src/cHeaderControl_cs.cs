/*
 * Wraps a Windows header control, reading and changing items through header messages sent with
 * SendMessage. Fields keep the font and image list objects handed to the control, and Destroy
 * drops them and empties aValues. Header notifications fall into two groups, routed to the
 * parent's item-change or item-click handler, and every other code goes to the base. AddItem
 * appends by inserting at the current item count.
 */
using System;
using System.Runtime.InteropServices;
using Vulcan;
using RtFuncs = VulcanRTFuncs.Functions;

namespace CalvaVex.Classmate
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public partial class cHeaderControl : cControl
	{
		// Underlying window class: SysHeader32

		private const uint WM_SETFONT = 0x0030;
		private const uint HDM_GETITEMCOUNT = 0x1200;
		private const uint HDM_DELETEITEM = 0x1202;
		private const uint HDM_GETITEMRECT = 0x1207;
		private const uint HDM_SETIMAGELIST = 0x1208;
		private const uint HDM_ORDERTOINDEX = 0x120F;
		private const uint HDM_SETHOTDIVIDER = 0x1213;
		/// <summary>
		/// The notification codes are negative in the Windows headers; unchecked casts keep their
		/// bit patterns so they compare equal to the uint NotifyCode.
		/// </summary>
		private const uint HDN_ITEMCHANGING = unchecked((uint)-300);
		private const uint HDN_ITEMCHANGED = unchecked((uint)-301);
		private const uint HDN_ITEMCLICK = unchecked((uint)-302);
		private const uint HDN_ITEMDBLCLICK = unchecked((uint)-303);
		private const uint HDN_DIVIDERDBLCLICK = unchecked((uint)-305);
		private const uint HDN_BEGINDRAG = unchecked((uint)-310);
		private const uint HDN_ENDDRAG = unchecked((uint)-311);

		protected cFont oFont;
		protected cImageList oImageList;
		protected __Array aValues;

		public virtual unsafe cFont Font
		{
			get
			{
				return oFont;
			}
			set
			{
				oFont = value;
				// wParam carries the font handle and lParam 1 asks for a redraw. Handle() is
				// called on value, so it must not be null.
				SendMessage(WM_SETFONT, (int)(IntPtr)value.Handle(), 1);
			}
		}

		public virtual unsafe cImageList ImageList
		{
			get
			{
				return oImageList;
			}
			set
			{
				if (value == null)
				{
					SendMessage(HDM_SETIMAGELIST, 0, 0);
				}
				else
				{
					SendMessage(HDM_SETIMAGELIST, 0, (int)(IntPtr)value.Handle());
				}

				oImageList = value;
			}
		}

		public override int _ProcessNotifyMsg(cControlNotifyEvent oEvent)
		{
			int iRet;
			uint nCode = oEvent.NotifyCode;

			if (nCode == HDN_ITEMCHANGED || nCode == HDN_ITEMCHANGING || nCode == HDN_BEGINDRAG || nCode == HDN_ENDDRAG)
			{
				iRet = oParent.OnHeaderControlItemChange(new cHeaderControlItemChangeEvent(new __Usual[] { oEvent }));
			}
			else if (nCode == HDN_ITEMCLICK || nCode == HDN_ITEMDBLCLICK || nCode == HDN_DIVIDERDBLCLICK)
			{
				iRet = oParent.OnHeaderControlItemClick(new cHeaderControlItemClickEvent(new __Usual[] { oEvent }));
			}
			else
			{
				iRet = base._ProcessNotifyMsg(oEvent);
			}

			return iRet;
		}

		public virtual int AddItem(cHeaderControlItem oItem)
		{
			int nIndex;

			nIndex = ItemCount;

			return InsertItem(oItem, (uint)nIndex);
		}

		public virtual bool DeleteAllItems()
		{
			// Index 0 is deleted repeatedly because each deletion shifts the rest down; the count
			// is read once up front. The first failed deletion returns false and leaves the
			// remaining items in place.
			int nLast = ItemCount - 1;

			for (int nCnt = 0; nCnt <= nLast; nCnt++)
			{
				if (!DeleteItem(0))
				{
					return false;
				}
			}

			return true;
		}

		public virtual int ItemCount
		{
			get
			{
				return SendMessage(HDM_GETITEMCOUNT, 0, 0);
			}
		}

		public virtual bool DeleteItem(int nItemIndex)
		{
			return SendMessage(HDM_DELETEITEM, nItemIndex, 0) != 0;
		}

		public override bool Destroy()
		{
			oFont = null;

			oImageList = null;

			RtFuncs.ASize(aValues, 0u);
			return base.Destroy();
		}

		public virtual int GetIndexFromOrder(int nOrder)
		{
			return SendMessage(HDM_ORDERTOINDEX, nOrder, 0);
		}

		public virtual unsafe bool GetItemRect(int nItemIndex, Vulcan.VO._winRECT* sRect)
		{
			return SendMessage(HDM_GETITEMRECT, nItemIndex, (int)(IntPtr)sRect) != 0;
		}

		public virtual int SetHotDividerFromIndex(int nIndex)
		{
			return SendMessage(HDM_SETHOTDIVIDER, 0, nIndex);
		}

		public virtual int SetHotDividerFromPoint(cPoint oPoint)
		{
			uint nLParam;

			// Packs Y into the high 16 bits and X into the low 16, with wParam 1 marking lParam as
			// a point; e.g. X=10, Y=2 gives 0x0002000A.
			nLParam = (uint)oPoint.Y;
			nLParam <<= 16;
			nLParam += (uint)oPoint.X;

			return SendMessage(HDM_SETHOTDIVIDER, 1, (int)nLParam);
		}
	}
}
