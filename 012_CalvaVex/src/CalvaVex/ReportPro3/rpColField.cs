/*
 * Prints a cross-tab column header field once for each column of its rpDataSourceCT, shifting each
 * copy right by the field's printed width. Destroy drops the data source reference before the base
 * cleanup.
 */
using Vulcan;

namespace CalvaVex.ReportPro3
{

	public class rpColField : rpFixedField
	{
		protected rpDataSourceCT oDataSource;

		/// <summary>(oOwner, oOrigin, oSize, oDataSource): a field of the cross-tab data source.</summary>
		[Vulcan.Internal.ClipperCallingConvention(new string[] { "oOwner", "oOrigin", "oSize", "oDataSource" })]
		public rpColField(params Vulcan.__Usual[] args) : base(args)
		{
			if (args != null && args.Length > 3 && VulcanRTFuncs.Functions.IsObject(args[3]))
			{
				// Because of the as-cast, oDataSource stays null when the fourth argument is not
				// an rpDataSourceCT.
				oDataSource = Vulcan.__Usual.ToObject(args[3]) as rpDataSourceCT;
			}
		}

		internal rpColField(rpBand oOwner, CalvaVex.Classmate.cPoint oOrigin, CalvaVex.Classmate.cDimension oSize, rpDataSource oDS)
			: this(new Vulcan.__Usual[] { Vulcan.__Usual.op_Implicit((object)oOwner), Vulcan.__Usual.op_Implicit((object)oOrigin), Vulcan.__Usual.op_Implicit((object)oSize), Vulcan.__Usual.op_Implicit((object)oDS) })
		{
		}

		public override bool Destroy()
		{
			oDataSource = null;
			return base.Destroy();
		}

		public override int Print(rpPrinter oDC, int nXOffset, int nYOffset, int nMaxPos, bool lRePrint, string cReserved)
		{
			// Column width comes from the print borders. With borders 10 and 60 and three columns,
			// the titles print at nXOffset, nXOffset + 50 and nXOffset + 100. The result returned
			// is that of the last column printed.
			int nColWidth = nPrintBdrRight - nPrintBdrLeft;
			int nResult;
			oDataSource.FirstColumn();
			nResult = base.Print(oDC, nXOffset, nYOffset, nMaxPos, lRePrint, oDataSource.ColumnTitle);
			while (oDataSource.NextColumn())
			{
				nXOffset += nColWidth;
				nResult = base.Print(oDC, nXOffset, nYOffset, nMaxPos, lRePrint, oDataSource.ColumnTitle);
			}
			return nResult;
		}

		public override int ObjType
		{
			get
			{
				return 9;
			}
		}
	}
}
