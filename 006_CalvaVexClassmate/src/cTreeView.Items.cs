using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using RT = VulcanRTFuncs.Functions;

namespace CalvaVex.Classmate
{
	/// <summary>cTreeView: an item's attributes read from the tree view (its value kept in aValues, the
	/// item's lParam its 1-based index there).</summary>
	public partial class cTreeView
	{
		/// <summary>Fills oItem (whose hItem is set) with the item's text, images, states and value.</summary>
		public virtual unsafe bool _GetItemAttributes(cTreeViewItem oItem)
		{
			_winTV_ITEM sItem = default(_winTV_ITEM);
			byte* pBuffer = stackalloc byte[1024];
			if (oItem == null || oItem.hItem == null)
			{
				return false;
			}
			pBuffer[0] = 0;
			sItem.mask = 0x0010u | 0x0001u | 0x0002u | 0x0020u | 0x0008u | 0x0004u;   // HANDLE TEXT IMAGE SELECTEDIMAGE STATE PARAM
			sItem.hItem = oItem.hItem;
			sItem.stateMask = 0xFFFFu;
			sItem.pszText = pBuffer;
			sItem.cchTextMax = 1024;
			if (!VeltaTro.Functions.TreeView_GetItem((void*)hWnd, &sItem))
			{
				return false;
			}
			oItem.TextValue = new string((sbyte*)pBuffer);
			oItem.ImageIndex = sItem.iImage;
			oItem.SelectedImageIndex = sItem.iSelectedImage;
			oItem.Focused = (sItem.state & 0x01u) != 0;
			oItem.Selected = (sItem.state & 0x02u) != 0;
			oItem.DropTarget = (sItem.state & 0x08u) != 0;
			oItem.Bold = (sItem.state & 0x10u) != 0;
			oItem.Expanded = (sItem.state & 0x20u) != 0;
			oItem.OverlayImageIndex = (int)((sItem.state >> 8) & 0xFu);
			oItem.StateImageIndex = (int)((sItem.state >> 12) & 0xFu);
			if (aValues != null && sItem.lParam > 0 && sItem.lParam <= (int)RT.ALen(aValues))
			{
				oItem.Value = aValues.__GetElement(sItem.lParam - 1);
			}
			return true;
		}
	}
}
