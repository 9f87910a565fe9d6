using System.Runtime.InteropServices;
using Vulcan;

namespace CalvaVex.ReportPro3
{
	/// <summary>An entry of the graph wizard's column tree (rpHierarchicalListBox of GraphColumnsTab):
	/// the graph (nID 999999), a column (nID 0) or one of a column's settings (nID 1-4: a data value,
	/// 5: the title), with the column it stands for and its position in the graph; its entries below it
	/// as in rpSectionCfgItem.</summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class rpGWColCfgItem : rpHLB_Item
	{
		public string cTitle;
		public int nBMPRow;
		public bool lAttribsOpen;
		public bool lKidsOpen;
		public uint nID;
		public rpGraphColumn oCol;
		public uint nPos;
		public __Array aKids;
		public __Array aAttribs;

		[Vulcan.Internal.ClipperCallingConvention(new string[] { "cTitle", "nBMPRow", "lAttribsOpen", "lKidsOpen", "nID", "oCol", "nPos" })]
		public rpGWColCfgItem(params __Usual[] args)
		{
			__Usual[] a = new __Usual[7];
			for (int i = 0; i < a.Length; i++)
			{
				a[i] = args != null && i < args.Length ? args[i] : __Usual._NIL;
			}
			cTitle = VulcanRTFuncs.Functions.IsString(a[0]) ? (string)a[0] : "";
			nBMPRow = VulcanRTFuncs.Functions.IsNumeric(a[1]) ? (int)a[1] : 0;
			lAttribsOpen = VulcanRTFuncs.Functions.IsLogic(a[2]) && (bool)a[2];
			lKidsOpen = VulcanRTFuncs.Functions.IsLogic(a[3]) && (bool)a[3];
			nID = VulcanRTFuncs.Functions.IsNumeric(a[4]) ? (uint)a[4] : 0u;
			oCol = VulcanRTFuncs.Functions.IsObject(a[5]) ? __Usual.ToObject(a[5]) as rpGraphColumn : null;
			nPos = VulcanRTFuncs.Functions.IsNumeric(a[6]) ? (uint)a[6] : 0u;
			aKids = new __Array(new __Usual[0]);
			aAttribs = new __Array(new __Usual[0]);
		}
	}
}
