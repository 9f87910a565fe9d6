using Vulcan;
using static VulcanRTFuncs.Functions;

namespace CalvaVex.ReportPro3
{
	// The constructor of the cross-tab data source, which rpCrossTabSection.SelectSource (012) calls: the
	// section and the data dictionary as rpDataSource takes them; no cross-tab expressions yet, and the two
	// work tables that BuildCrossTab fills and the column and row accessors read (Close deletes them).
	public partial class rpDataSourceCT
	{
		[Vulcan.Internal.ClipperCallingConvention(new string[] { "oSection", "cDataDictionary" })]
		public rpDataSourceCT(params __Usual[] d) : base(d)
		{
			cColDataExp = cColDisplayExp = cColDisplayPicture = "";
			cRowDataExp = cRowDisplayExp = cRowDisplayPicture = "";
			cFunctionDataExp = cFunctionDisplayPicture = "";
			bColDataBlk = bColDisplayBlk = bRowDataBlk = bRowDisplayBlk = bFunctionDataBlk = __Usual._NIL;
			// the columns, ordered by flag + column (BuildCrossTab seeks "0" + column); the rows (and their
			// cells), ordered by row + flag + column
			nColArea = _OpenWorkTable(out cColTableName, out cColIndexName, false);
			nRowArea = _OpenWorkTable(out cRowTableName, out cRowIndexName, true);
		}

		// A work table in a temporary file: 1 flag ("0" a value, "1" a summary or header), 2 row, 3 column,
		// 4 the text shown, 5-7 the value as number, text or date, 8 the number of values in it; opened in a
		// new work area with its order; the work area before it stays selected.
		private uint _OpenWorkTable(out string cTable, out string cIndex, bool lRows)
		{
			cTable = PririZa.Functions.TempFile("DBF");
			cIndex = "";
			__Array aStruct = new __Array(new __Usual[] {
				new __Array(new __Usual[] { "FLAG", "C", 1, 0 }),
				new __Array(new __Usual[] { "ROWDATA", "C", 64, 0 }),
				new __Array(new __Usual[] { "COLDATA", "C", 64, 0 }),
				new __Array(new __Usual[] { "TITLE", "C", 64, 0 }),
				new __Array(new __Usual[] { "NVALUE", "N", 19, 4 }),
				new __Array(new __Usual[] { "CVALUE", "C", 64, 0 }),
				new __Array(new __Usual[] { "DVALUE", "D", 8, 0 }),
				new __Array(new __Usual[] { "NCOUNT", "N", 10, 0 }) });
			uint nOld = VODBGetSelect();
			if (!DBCreate(cTable, aStruct, "DBFCDX") || !DBUseArea(true, "DBFCDX", cTable))
			{
				VODBSetSelect((int)nOld);
				return 0u;
			}
			uint nArea = VODBGetSelect();
			cIndex = PririZa.Functions.TempFile((string)DBOrderInfo(new __Usual[] { (__Usual)8 }));
			VODBOrdCreate(cIndex, (__Usual)"TEMP", lRows ? "ROWDATA+FLAG+COLDATA" : "FLAG+COLDATA", (__Usual)(Codeblock)new Codeblocks.CrossTabKeyBlock(lRows), false, (Vulcan.RDD.DBORDERCONDINFO)null);
			VODBSetSelect((int)nOld);
			return nArea;
		}
	}
}

namespace Codeblocks
{
	// the key of a cross-tab work table's order: flag + column, or row + flag + column
	internal sealed class CrossTabKeyBlock : Codeblock
	{
		private readonly bool lRows;

		internal CrossTabKeyBlock(bool lRows) : base(0)
		{
			this.lRows = lRows;
		}

		public override __Usual Eval(params __Usual[] args)
		{
			string cKey = (string)FieldGet(1u) + (string)FieldGet(3u);
			return lRows ? (string)FieldGet(2u) + cKey : cKey;
		}
	}
}
