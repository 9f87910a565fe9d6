namespace CalvaVex.ReportPro3
{
    public class rpTotalField : rpFixedField
    {
        protected rpDataSourceCT oDataSource;

        public override bool Destroy()
        {
            oDataSource = null;
            return base.Destroy();
        }

        public override int Print(rpPrinter oDC, int nXOffset, int nYOffset, int nMaxPos, bool lRePrint, string cReserved)
        {
            oDataSource.FirstColumn();
            int nColumnWidth = nPrintBdrRight - nPrintBdrLeft;
            int nRet = base.Print(oDC, nXOffset, nYOffset, nMaxPos, lRePrint, oDataSource.ColumnSummary);
            while (oDataSource.NextColumn())
            {
                nXOffset += nColumnWidth;
                nRet = base.Print(oDC, nXOffset, nYOffset, nMaxPos, lRePrint, oDataSource.ColumnSummary);
            }
            return nRet;
        }

        public override int ObjType
        {
            get { return 12; }
        }

        public override bool Ok2Print()
        {
            return base.Ok2Print() && oDataSource.lCalcColSummary;
        }
    }
}
