/*
 * Prints a fixed field whose text comes from a cross-tab data source's row display value instead
 * of the caller's string. Both constructors feed the public one, which keeps the fourth argument
 * as the data source.
 */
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
        protected rpDataSourceCT oDataSource;

		/// <summary>(oOwner, oOrigin, oSize, oDataSource): a field of the cross-tab data source.</summary>
		[Vulcan.Internal.ClipperCallingConvention(new string[] { "oOwner", "oOrigin", "oSize", "oDataSource" })]
		public rpRowField(params Vulcan.__Usual[] args) : base(args)
		{
			if (args != null && args.Length > 3 && VulcanRTFuncs.Functions.IsObject(args[3]))
			{
				// The as cast leaves the field null when the object is not an rpDataSourceCT.
				oDataSource = Vulcan.__Usual.ToObject(args[3]) as rpDataSourceCT;
			}
		}

		/// <summary>
		/// Boxes each typed argument into the argument array so the same index-3 check and cast
		/// apply.
		/// </summary>
		internal rpRowField(rpBand oOwner, CalvaVex.Classmate.cPoint oOrigin, CalvaVex.Classmate.cDimension oSize, rpDataSource oDS)
			: this(new Vulcan.__Usual[] { Vulcan.__Usual.op_Implicit((object)oOwner), Vulcan.__Usual.op_Implicit((object)oOrigin), Vulcan.__Usual.op_Implicit((object)oSize), Vulcan.__Usual.op_Implicit((object)oDS) })
		{
		}

        // Methods
        public override bool        Destroy()
        {
            // Drops the data source reference before the base class tears down.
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
            // The cReserved argument is ignored and the data source's RowDisplayValue goes in its
            // place, so a data source must be set by now.
            return base.Print(oDC, nXOffset, nYOffset, nMaxPos, lRePrint, oDataSource.RowDisplayValue);
        } 

        // Properties
        public override int         ObjType             { get { return 11; } }
    }
    #endregion Field Class

}
