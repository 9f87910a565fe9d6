#region UsingDirectives
using XAttribute          = System.Xml.Linq.XAttribute;
#endregion UsingDirectives


namespace CalvaVex.ReportPro3
{
    #region Field Class
    //****
    //  rpRowField
    //****
    public class rpRowField : rpFixedField
    {
        protected rpDataSourceCT     oDataSource;

        // Methods
        public override bool        Destroy()
        {
            oDataSource = null;
            return base.Destroy();
        }

        public override int         Print ( rpPrinter oDC,
                                            int nXOffset,
                                            int nYOffset,
                                            int nMaxPos,
                                            bool lRePrint,
                                            string cReserved)
        {
            return base.Print(oDC, nXOffset, nYOffset, nMaxPos, lRePrint, oDataSource.RowDisplayValue);
        } 

        // Properties
        public override int         ObjType             { get { return 11; } }
    }
    #endregion Field Class

}
