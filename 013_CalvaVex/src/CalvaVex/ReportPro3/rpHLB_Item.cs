using System;
using Vulcan;

namespace CalvaVex.ReportPro3
{
	/// <summary>An item of a hierarchical list box (rpHierarchicalListBox): its depth in the tree, the
	/// levels whose connecting lines are drawn beside it (one bit per level), and whether it is the last
	/// item of its parent.</summary>
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class rpHLB_Item
	{
		public uint nLevel;
		public uint nDrawLevels;
		public bool lLastItem;
	}
}
