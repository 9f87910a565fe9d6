using Vulcan;

namespace CalvaVex.ReportPro3
{

	public class rpColField : rpFixedField
	{
		protected rpDataSourceCT oDataSource;

		public override bool Destroy()
		{
			oDataSource = null;
			return base.Destroy();
		}

		public override int Print(rpPrinter oDC, int nXOffset, int nYOffset, int nMaxPos, bool lRePrint, string cReserved)
		{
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
