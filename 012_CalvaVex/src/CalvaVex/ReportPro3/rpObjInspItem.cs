using System.Runtime.InteropServices;
using Vulcan;

namespace CalvaVex.ReportPro3
{
	/// <summary>An entry of the object inspector's tree (rpObjInspectDlg): a band (its objects in aKids), a
	/// drawn object (its attributes in aAttribs) or an attribute line ("Left = 100", groups of them again as
	/// entries with their lines in aAttribs); Obj is the band or object it stands for.</summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class rpObjInspItem : rpHLB_Item
	{
		public string cTitle;
		public int nBmpRow;
		public bool lExpanded;
		public bool lEnabled;
		public object Obj;
		public __Array aAttribs;
		public __Array aKids;

		public rpObjInspItem(__Usual uTitle, int nBmpRow, bool lExpanded, bool lEnabled, object oObj)
		{
			cTitle = VulcanRTFuncs.Functions.IsString(uTitle) ? (string)uTitle : VulcanRTFuncs.Functions.AsString(uTitle);
			this.nBmpRow = nBmpRow;
			this.lExpanded = lExpanded;
			this.lEnabled = lEnabled;
			Obj = oObj;
			aAttribs = new __Array(new __Usual[0]);
			aKids = new __Array(new __Usual[0]);
		}

		public rpObjInspItem(__Usual uTitle, int nBmpRow, bool lExpanded, bool lEnabled, __Usual uObj)
			: this(uTitle, nBmpRow, lExpanded, lEnabled, VulcanRTFuncs.Functions.IsObject(uObj) ? __Usual.ToObject(uObj) : null)
		{
		}

		public static implicit operator __Usual(rpObjInspItem o) { return __Usual.op_Implicit((object)o); }
	}
}
