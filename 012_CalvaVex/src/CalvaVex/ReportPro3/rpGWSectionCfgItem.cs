using System.Runtime.InteropServices;
using Vulcan;

namespace CalvaVex.ReportPro3
{
	/// <summary>An entry of the graph wizard's data source tree (rpHierarchicalListBox of
	/// rpGWDatasourceDlg): a data source item (oChild) under its parent item, with the entries of its
	/// attributes and of its children.</summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class rpGWSectionCfgItem
	{
		public string cTitle;
		public int nBmpRow;
		public bool lExpanded;
		public bool lEnabled;
		public rpBaseDataSourceItem oParent;
		public rpBaseDataSourceItem oChild;
		public __Array aKids;
		public __Array aAttribs;

		public rpGWSectionCfgItem(string cTitle, int nBmpRow, bool lExpanded, bool lEnabled, rpBaseDataSourceItem oParent, rpBaseDataSourceItem oChild)
		{
			this.cTitle = cTitle;
			this.nBmpRow = nBmpRow;
			this.lExpanded = lExpanded;
			this.lEnabled = lEnabled;
			this.oParent = oParent;
			this.oChild = oChild;
			aKids = new __Array(new __Usual[0]);
			aAttribs = new __Array(new __Usual[0]);
		}
	}
}
