using System;
using System.Text;
using Vulcan.Runtime;

namespace Vulcan.RDD {
	// RDD Scope 
	public class DBSCOPEINFO {
		public ICodeblock		itmCobFor;				// ForCondition (must support Evaluate)
		public String			lpstrFor;				// For expression (used in SetInfo( DBI_SETSCOPE ))
		public ICodeblock		itmCobWhile;			// WhileCondition (must support Evaluate)
		public String			lpstrWhile;				// While expression (used in SetInfo( DBI_SETSCOPE ))
		public int				lNext;					// Next number of records
		public object			itmRecID;				// RecordID for bottom, top and record numbers are RecnoType
		public bool				fRest;					// TRUE if ALL otherwise FALSE
		public bool				fIgnoreFilter;			// TRUE if ignore the active filter FALSE if not
		public bool				fIncludeDeleted;		// TRUE if include deleted records
		public bool				fLast;					// TRUE if last record to be evaluated should be processed
		public bool				fIgnoreDuplicates;

		public void Clear() {
			this.itmCobFor			= null;
			this.lpstrFor			= null;
			this.itmCobWhile		= null;
			this.lpstrWhile			= null;
			this.lNext				= 0;
			this.itmRecID			= null;
			this.fRest				= false;
			this.fIgnoreFilter		= false;
			this.fIncludeDeleted	= false;
			this.fLast				= false;
			this.fIgnoreDuplicates  = false;
		}
	}

	/* ============================================================================
	 * RDD Eval Info
	 * ============================================================================ */
	public class DBEVALINFO {
		public ICodeblock		itmBlock;				// Block to evaluate
		public DBSCOPEINFO		dbsci;					// Scope information

		public DBEVALINFO() {
			this.dbsci = new DBSCOPEINFO();
		}
	}

	/* ============================================================================
	 * RDD Field Info
	 * ============================================================================ */
	public struct DBFFIELD {
		public enum FieldType : int {
			Unknown = 0,			// 00H	?  Unknown field
			Character = 'C',		// 43H	C	Character
			Memo = 'M',				// 4DH	M	Memo
			Date = 'D',				// 44H	D	Date
			Logic = 'L',			// 4CH	L	Logical
			Number = 'N',			// 4EH	N	Numeric
			VOObject = 'O',			// 4FH	O	Vulcan.NET Object  C# object
			FoxCurrency = 'Y',      // 59H	Y	Currency (Vulcan.NET Property)
			FoxDouble = 'B',        // 42H	B	Double (Vulcan.NET Property 8 byte ieee )
			FoxFloat = 'F',         // 46H	F	Float (Vulcan.NET Property 20 ascii)
			FoxInteger = 'I',       // 49H	I	Integer (Vulcan.NET Property 4 byte integer)
			FoxDateTime = 'T',      // 54H	T	DateTime (Vulcan.NET Property)
			FoxPicture = 'P'        // 50H	P	Picture
		};

#pragma warning disable 1591
		public string    fieldName;
		public FieldType fieldType;
		public uint 	 fieldLength;
		public uint 	 fieldDecimals;
		public string    fieldAlias;		// optional field aliased in MACROS CODEBLOCKS XPATHS NOT USED BY VULCAN.NET RDDS
		#pragma warning restore 1591
		public DBFFIELD(string name, FieldType type, uint length, uint decimals) {
			fieldName     = name;
			fieldType     = type;
			fieldLength   = length;
			fieldDecimals = decimals;
			fieldAlias    = name;
		}

		public DBFFIELD(string name, string type, uint length, uint decimals) {
			fieldName     = name;
			fieldType     = (FieldType)char.ToUpper(type[0]);
			fieldLength   = length;
			fieldDecimals = decimals;
			fieldAlias    = name;
		}
		
		public  override  string ToString() {
			StringBuilder results = new StringBuilder("Field name: ");
			results.Append(this.fieldName);
			results.Append(", alias: ");
			results.Append(this.fieldAlias);
			results.Append(", type: ");
			results.Append(this.fieldType);
			results.Append(", length: ");
			results.Append(this.fieldLength);
			results.Append(", decimals: ");
			results.Append(this.fieldDecimals);
			return results.ToString();
		}

		/// <summary>
		/// Compares two DBFFIELD structures to see if they have the same underlying type based upon
		///   the field type, field length and field decimals.
		/// </summary>
		/// <param name="rhs">The right-hand side DBFFIELD to compare to.</param>
		/// <returns>True if the two DBFFIELD structs are of the same underlying base type.</returns>
		public  bool  SameTypeAs(DBFFIELD rhs) {
			return ((this.fieldType == rhs.fieldType) &&
					(this.fieldLength == rhs.fieldLength) &&
					(this.fieldDecimals == rhs.fieldDecimals));
		}
	};
}
