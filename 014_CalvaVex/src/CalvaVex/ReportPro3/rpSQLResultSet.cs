using System;
using System.Linq;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;

namespace CalvaVex.ReportPro3 {
	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
		public partial class rpSQLResultSet : CalvaVex.Classmate.IDataServer {
		
		// *** Class variables ***
		
		/// <summary> Reference to statement object </summary>
		protected rpSQLStatement oStatement;
		
		/// <summary> Array of result columns </summary>
		protected __Array aCols;
		
		/// <summary> Column count </summary>
		protected uint nCols;
		
		/// <summary> Logician for Bof() </summary>
		protected bool LBOF;
		
		/// <summary> Logician for Eof() </summary>
		protected bool LEOF;
		
		/// <summary> One line look ahead resolution </summary>
		protected int nLastRow;
		
		/// <summary> Use default if field is NULL? </summary>
		public bool NullAsDefault;
		/// <summary>
		/// The constructor method for the rpSQLResultSet class.
		/// </summary>
		/// <param name="v"> Variable argument list </param>
		[ClipperCallingConventionAttribute(new string[] { "oConnection", "cSQL" })]
		public rpSQLResultSet(params __Usual[] v) {
			__Usual oConnection = __Usual._NIL;
			__Usual cSQL = __Usual._NIL;
			if ((v != null) && (v.Length >0))
			{
			    oConnection = v[0];
			    if (v.Length > 1)
			        cSQL = v[1];
			}
			aCols = __Array.__ArrayNew(0);
			
			oStatement = new rpSQLStatement(oConnection, cSQL);
		}
		
		#region Properties
		/// <summary> Logician for Bof() </summary>
		public override bool Bof {
			get {
				return LBOF;
			}
		}
		#endregion
		#region Methods
		/// <summary> Destroy all column objects </summary>
		public virtual void _DestroyCols() {
			uint i = 0;
			
			for(i = 1; i <= nCols; i++) {
				rpSQLResultCol oCol = (rpSQLResultCol) __Usual.ToObject(aCols.__GetElement((int) i - 1));
				oCol.Destroy();
			}
		}
		
		/// <summary> Fetch data on all columns </summary>
		public virtual bool _FetchData() {
			uint i = 0;
			
			for(i = 1; i <= nCols; i++) {
				rpSQLResultCol oCol = (rpSQLResultCol) __Usual.ToObject(aCols.__GetElement((int) i - 1));
				oCol.FetchData(oStatement);
			}
			return true;
		}
		
		/// <summary> Writes a value to a field (not supported) </summary>
		/// <param name="nField"> Parameter description for nField goes here</param>
		/// <param name="xValue"> Parameter description for xValue goes here</param>
		public override bool FieldPut(uint nField, __Usual xValue) {
			return false;
		}
		
		/// <summary> Create and initialize the GhostRecord. </summary>
		public virtual bool _GotoGhostRecord() {
			uint i = 0;
			for(i = 1; i <= nCols; i++) {
				rpSQLResultCol oCol = (rpSQLResultCol) __Usual.ToObject(aCols.__GetElement((int) i - 1));
				oCol.Null();
			}
			LEOF = true;
			return true;
		}
		
		/// <summary>Delete current record. </summary>
		public override bool Delete() {
			return false;
		}
		
		/// <summary>Add a record to the database. </summary>
		/// <param name="lReleaseLocks"> Parameter description for lReleaseLocks goes here</param>
		public override bool Append(bool lReleaseLocks) {
			return false;
		}
		
		/// <summary> Close the statement and release all memory</summary>
		public override bool Close() {
			if (oStatement != null) {
				oStatement.Close();
			}
			_DestroyCols();
			VulcanRTFuncs.Functions.ASize(aCols, 0);
			nCols = 0;
			LBOF = true;
			LEOF = true;
			nLastRow = -1;
			return true;
		}
		#endregion
		/// <summary> Logician for Eof() </summary>
		public override bool Eof {
			get {
				return LEOF;
			}
		}
		#region Methods
		/// <summary> Clipper error object </summary>
		public virtual Error Error {
			get {
				return oStatement.Error;
			}
		}
		#endregion
		#region Properties
		/// <summary> Column count </summary>
		public override uint FCount {
			get {
				return nCols;
			}
		}
		#endregion
		#region Methods
		/// <summary> Retrieves data from the current record </summary>
		/// <param name="nCol"> Parameter description for nCol goes here</param>
		public override __Usual FieldGet(uint nCol) {
			if (nCol == 0 || nCol > nCols) {
				BrariRo.Functions.ThrowError("SQL",
						   0,
						   0,
						   0,
						   "Method FieldGet",
						   "Invalid Column");
				return __Usual._NIL;
			}
			rpSQLResultCol oCol = (rpSQLResultCol) __Usual.ToObject(aCols.__GetElement((int) nCol - 1));
			return(oCol.GetValue(NullAsDefault));
		}
		
		/// <summary> Retrieves the data of a specific column </summary>
		/// <param name="cName"> Parameter description for cName goes here</param>
		public virtual __Usual FieldGetByName(string cName) {
			cName = VulcanRTFuncs.Functions.Upper(VulcanRTFuncs.Functions.AllTrim(cName));
			
			
			for(uint i = 1; i <= nCols; i++) {
				rpSQLResultCol oCol = (rpSQLResultCol) __Usual.ToObject(aCols.__GetElement((int) i - 1));
				if(oCol.cName == cName) {
					return(oCol.GetValue(NullAsDefault));
				}
			}
			
			
			BrariRo.Functions.ThrowError("SQL",
						0,
						0,
						0,
						"Method FieldGetByName",
						"Invalid Column");
			return __Usual._NIL;
		}
		
		/// <summary> Retrieves the data of a specific column </summary>
		/// <param name="symCol"> Parameter description for symCol goes here</param>
		public override __Usual FieldGetSym(__Symbol symCol) {
			for(uint i = 1; i <= nCols; i++) {
				rpSQLResultCol oCol = (rpSQLResultCol) __Usual.ToObject(aCols.__GetElement((int) i - 1));
				if(oCol.symName == symCol) {
					return(oCol.GetValue(NullAsDefault));
				}
			}
			
			BrariRo.Functions.ThrowError("SQL",
						0,
						0,
						0,
						"Method FieldGetSym",
						"Invalid Column");
			return __Usual._NIL;
		}
		
		/// <summary> Determines the name of a specific field </summary>
		/// <param name="nFieldIndex"> Parameter description for nFieldIndex goes here</param>
		public override string FieldName(uint nFieldIndex) {
			if(nFieldIndex != 0 && nFieldIndex <= nCols) {
				rpSQLResultCol oColumn = (rpSQLResultCol) __Usual.ToObject(aCols.__GetElement((int) nFieldIndex - 1));
				return (oColumn.cName);
			} else {
				BrariRo.Functions.ThrowError("SQL",
						0,
						0,
						0,
						"Method FieldName",
						"Invalid Column Number");
				return "";
			}
		}
		
		/// <summary> Determines the data type of a field (Usual Type) </summary>
		/// <param name="nField"> Parameter description for nField goes here</param>
		public override int FieldTypeUsual(uint nField) {
			if(nField != 0 && nField <= nCols) {
				rpSQLResultCol oCol = (rpSQLResultCol) __Usual.ToObject(aCols.__GetElement((int) nField - 1));
				return(oCol.UsualType);
			} else {
				return -1;
			}
		}
		
		/// <summary> Determines the number of digits to the left or the right of the decimal point of a field </summary>
		/// <param name="nField"> Parameter description for nField goes here</param>
		public override int FieldWidth(uint nField) {
			if(nField != 0 && nField <= nCols) {
				rpSQLResultCol oCol = (rpSQLResultCol) __Usual.ToObject(aCols.__GetElement((int) nField - 1));
				return(oCol.Precision);
			} else {
				BrariRo.Functions.ThrowError("SQL",
						0,
						0,
						0,
						"Method FieldWidth",
						"Invalid Column Number");
				return 0;
			}
		}
		
		/// <summary> Unlocks a record or releases all locks </summary>
		/// <param name="nRecNo"> Parameter description for nRecNo goes here</param>
		public override bool Unlock(__Usual nRecNo) {
			return true;
		}
		
		/// <summary> Obtains a lock on a record </summary>
		/// <param name="nRecNo"> Parameter description for nRecNo goes here</param>
		public override bool RLock(__Usual nRecNo) {
			return true;
		}
		#endregion
	}
}
