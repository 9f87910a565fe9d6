using Vulcan;

namespace CalvaVex.ReportPro3
{
	/// <summary>An entry of the section configuration tree (the hierarchical list of rpSectionCfgDlg and the
	/// wizard's data source tab): one report object (section, data source, table, ...) with its title and
	/// bitmap row, the object that holds it (oParent) and, below it, its attributes (aAttribs) and its
	/// children (aKids), each again an rpSectionCfgItem.</summary>
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class rpSectionCfgItem : rpHLB_Item
	{
		public string cTitle;
		public int nBMPRow;
		public bool lAttribsOpen;
		public bool lKidsOpen;
		public rpBaseDataSourceItem oParent;
		public rpBaseDataSourceItem oChild;
		public __Array aAttribs;
		public __Array aKids;

		public rpSectionCfgItem(string cTitle, int nBMPRow, bool lAttribsOpen, bool lKidsOpen, object oParent, rpBaseDataSourceItem oChild)
		{
			this.cTitle = cTitle;
			this.nBMPRow = nBMPRow;
			this.lAttribsOpen = lAttribsOpen;
			this.lKidsOpen = lKidsOpen;
			this.oParent = oParent as rpBaseDataSourceItem;
			this.oChild = oChild;
			aAttribs = __Array.__ArrayNew(0);
			aKids = __Array.__ArrayNew(0);
		}

		public static implicit operator __Usual(rpSectionCfgItem o) { return __Usual.op_Implicit((object)o); }
		public static explicit operator rpSectionCfgItem(__Usual u) { return (rpSectionCfgItem)__Usual.ToObject(u); }
	}
}
