using System.Runtime.InteropServices;
using Vulcan;

namespace CalvaVex.ReportPro3
{
	/// <summary>An entry of the graph wizard's column tree (rpHierarchicalListBox of GraphColumnsTab):
	/// the graph (nID 999999), a column (nID 0) or one of a column's settings (nID 1-4: a data value,
	/// 5: the title), with the column it stands for and its position in the graph.</summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class rpGWColCfgItem
	{
		public string cTitle;
		public int nBmpRow;
		public bool lExpanded;
		public bool lEnabled;
		public uint nID;
		public rpGraphColumn oCol;
		public uint nPos;
		public __Array aKids;
		public __Array aAttribs;

		[Vulcan.Internal.ClipperCallingConvention(new string[] { "cTitle", "nBmpRow", "lExpanded", "lEnabled", "nID", "oCol", "nPos" })]
		public rpGWColCfgItem(params __Usual[] args)
		{
			__Usual[] a = new __Usual[7];
			for (int i = 0; i < a.Length; i++)
			{
				a[i] = args != null && i < args.Length ? args[i] : __Usual._NIL;
			}
			cTitle = VulcanRTFuncs.Functions.IsString(a[0]) ? (string)a[0] : "";
			nBmpRow = VulcanRTFuncs.Functions.IsNumeric(a[1]) ? (int)a[1] : 0;
			lExpanded = VulcanRTFuncs.Functions.IsLogic(a[2]) && (bool)a[2];
			lEnabled = VulcanRTFuncs.Functions.IsLogic(a[3]) && (bool)a[3];
			nID = VulcanRTFuncs.Functions.IsNumeric(a[4]) ? (uint)a[4] : 0u;
			oCol = VulcanRTFuncs.Functions.IsObject(a[5]) ? __Usual.ToObject(a[5]) as rpGraphColumn : null;
			nPos = VulcanRTFuncs.Functions.IsNumeric(a[6]) ? (uint)a[6] : 0u;
			aKids = new __Array(new __Usual[0]);
			aAttribs = new __Array(new __Usual[0]);
		}
	}
}
