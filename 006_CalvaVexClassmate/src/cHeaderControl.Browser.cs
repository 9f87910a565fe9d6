using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using RtFuncs = VulcanRTFuncs.Functions;

namespace CalvaVex.Classmate
{
	/// <summary>The part of cHeaderControl (SysHeader32) that the data browser lays its columns out with:
	/// inserting an item and reading and setting an item's width and box. Each item's Value is kept here.</summary>
	public partial class cHeaderControl
	{
		private const uint HDM_INSERTITEM = 0x1201;
		private const uint HDM_GETITEM = 0x1203;
		private const uint HDM_SETITEM = 0x1204;
		private const uint HDI_WIDTH = 0x0001;
		private const uint HDI_TEXT = 0x0002;
		private const uint HDI_FORMAT = 0x0004;
		private const uint HDI_IMAGE = 0x0020;
		private const uint HDI_ORDER = 0x0080;
		private const int HDF_STRING = 0x4000;
		private const int HDF_IMAGE = 0x0800;

		[ClipperCallingConvention(new string[] { "oOwner", "xID", "oPoint", "oDimension", "kStyle" })]
		public cHeaderControl(params __Usual[] args) : base(args)
		{
			aValues = new __Array();
		}

		protected override string _ClassName
		{
			get { return "SysHeader32"; }
		}

		/// <summary>Inserts an item before nIndex (its caption, width, alignment, image and order); its index or -1.</summary>
		public virtual unsafe int InsertItem(cHeaderControlItem oItem, uint nIndex)
		{
			_winHDITEM sItem = default;
			IntPtr pszText = Marshal.StringToHGlobalAnsi(oItem.Caption);
			int nNew;

			sItem.mask = HDI_TEXT | HDI_WIDTH | HDI_FORMAT;
			sItem.pszText = (byte*)pszText;
			sItem.cchTextMax = oItem.Caption.Length;
			sItem.cxy = oItem.Size;
			sItem.fmt = (int)oItem.Alignment | HDF_STRING;
			if (oItem.ImageIndex >= 0)
			{
				sItem.mask |= HDI_IMAGE;
				sItem.fmt |= HDF_IMAGE;
				sItem.iImage = oItem.ImageIndex;
			}
			if (oItem.Position >= 0)
			{
				sItem.mask |= HDI_ORDER;
				sItem.iOrder = oItem.Position;
			}
			nNew = SendMessage(HDM_INSERTITEM, (int)nIndex, (int)(IntPtr)(&sItem));
			Marshal.FreeHGlobal(pszText);
			if (nNew >= 0)
			{
				RtFuncs.ASize(aValues, RtFuncs.ALen(aValues) + 1);
				RtFuncs.AIns(aValues, (uint)nNew + 1);
				aValues[nNew] = oItem.Value;
			}
			return nNew;
		}

		/// <summary>The box of an item in the header's canvas, or NULL_OBJECT.</summary>
		public virtual unsafe cBoundingBox GetItemBoundingBox(int nItemIndex)
		{
			_winRECT sRect;

			if (!GetItemRect(nItemIndex, &sRect))
			{
				return null;
			}
			return new cBoundingBox(new cPoint(sRect.left, sRect.top), new cDimension(sRect.right - sRect.left, sRect.bottom - sRect.top));
		}

		/// <summary>The width of an item in pixels.</summary>
		public virtual unsafe int GetItemWidth(int nItemIndex)
		{
			_winHDITEM sItem = default;

			sItem.mask = HDI_WIDTH;
			if (SendMessage(HDM_GETITEM, nItemIndex, (int)(IntPtr)(&sItem)) == 0)
			{
				return 0;
			}
			return sItem.cxy;
		}

		/// <summary>Sets the width of an item in pixels.</summary>
		public virtual unsafe bool SetItemSize(uint nItemIndex, int nWidth)
		{
			_winHDITEM sItem = default;

			sItem.mask = HDI_WIDTH;
			sItem.cxy = nWidth;
			return SendMessage(HDM_SETITEM, (int)nItemIndex, (int)(IntPtr)(&sItem)) != 0;
		}
	}
}
