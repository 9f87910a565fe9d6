using System;
using Vulcan;
using static VulcanRTFuncs.Functions;

namespace CalvaVex.ReportPro3
{
	public partial class rpDataSource
	{
		/// <summary>Reads back what ExportCfg wrote after its class name: filter, unique flag, sort
		/// order and the primary table.</summary>
		public virtual bool ImportCfg(rpFileIO oFileIO)
		{
			PririZa.Functions.SetReportProState(4118u);
			oFileIO.Read(2);
			// The ten-character field is the record's length: "        12" reads the next 12
			// characters.
			string[] aData = oFileIO.Read((int)Val(oFileIO.Read(10))).Split('\u0001');
			this.cFilterExp = aData[0];
			this.lUniqueSort = aData.Length > 1 && aData[1] == "Y";

			// Emptied first, so keys already held are not kept beside those read.
			ASize(this.aSortOrder, 0);
			uint nSorts = (uint)Val(oFileIO.Read(5));
			for (uint nSort = 1; nSort <= nSorts; nSort++)
			{
				string[] aSort = oFileIO.Read((int)Val(oFileIO.Read(10))).Split('\u0001');
				AAdd(this.aSortOrder, new rpSortOrder(aSort[0], aSort.Length > 1 && aSort[1] == "Y"));
			}

			// A zero flag means no primary table was saved, and oPrimary is left as it is.
			if (Val(oFileIO.Read(5)) != 0)
			{
				string cClassName = oFileIO.Read((int)Val(oFileIO.Read(5)));
				PririZa.Functions.LoadDataSourceClassDLL(cClassName);
				try
				{
					this.oPrimary = (rpRDDTable)CreateInstance(String2Symbol("CalvaVex.ReportPro3." + cClassName), this, "", "", __Usual._NIL);
				}
				catch
				{
					Error oError = new Error();
					oError.Description = PririZa.Functions.rpLangString(4035u) + cClassName;
					throw oError;
				}
				// The table reads on from the current position, just after its class name.
				this.oPrimary.ImportCfg(oFileIO);
			}
			return true;
		}
	}
}
