using Vulcan;

namespace CalvaVex.ReportPro3
{
	// The constructor of the cross-tab data source, which rpCrossTabSection.SelectSource (012) calls: the
	// section and the data dictionary as rpDataSource takes them; no cross-tab expressions yet.
	public partial class rpDataSourceCT
	{
		[Vulcan.Internal.ClipperCallingConvention(new string[] { "oSection", "cDataDictionary" })]
		public rpDataSourceCT(params __Usual[] d) : base(d)
		{
			cColDataExp = cColDisplayExp = cColDisplayPicture = "";
			cRowDataExp = cRowDisplayExp = cRowDisplayPicture = "";
			cFunctionDataExp = cFunctionDisplayPicture = "";
			bColDataBlk = bColDisplayBlk = bRowDataBlk = bRowDisplayBlk = bFunctionDataBlk = __Usual._NIL;
		}
	}
}
