using System.Runtime.InteropServices;
using Vulcan;

namespace CalvaVex.ReportPro3
{
	/// <summary>An entry of the graph wizard's data source tree (rpHierarchicalListBox of
	/// rpGWDatasourceDlg): an entry of the section configuration tree (rpSectionCfgItem).</summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class rpGWSectionCfgItem : rpSectionCfgItem
	{
		public rpGWSectionCfgItem(string cTitle, int nBMPRow, bool lAttribsOpen, bool lKidsOpen, rpBaseDataSourceItem oParent, rpBaseDataSourceItem oChild)
			: base(cTitle, nBMPRow, lAttribsOpen, lKidsOpen, oParent, oChild)
		{
		}
	}
}
