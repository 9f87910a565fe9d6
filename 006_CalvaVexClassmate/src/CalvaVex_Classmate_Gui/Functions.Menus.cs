using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using CalvaVex.Classmate;

namespace CalvaVex_Classmate_Gui
{
	// The tree view and list view helpers that cTreeView and cListView call.
	public sealed unsafe partial class Functions
	{
		/// <summary>Selects a tree view item (TVM_SELECTITEM with the TVGN_* flag nFlags).</summary>
		public static bool ct(void* hWnd, void* hItem, uint nFlags)
		{
			return VeltaTro.Functions.TreeView_Select(hWnd, hItem, nFlags) != null;
		}

		/// <summary>The first visible item of a tree view (TVGN_FIRSTVISIBLE).</summary>
		public static void* cl(void* hWnd)
		{
			return VeltaTro.Functions.TreeView_GetNextItem(hWnd, null, 5u);
		}

		/// <summary>Scrolls a list view item into view (wholly, or partly when lPartiallyVisible).</summary>
		public static bool ListView_EnsureVisible(void* hWnd, uint nItem, bool lPartiallyVisible)
		{
			return VeltaTro.Functions.ListView_EnsureVisible(hWnd, (int)nItem, (ushort)(lPartiallyVisible ? 1 : 0));
		}
	}
}
