/*
 * Describes a query result column to the report layer. Its ODBC type code picks the empty default
 * value, whose type in turn gives FieldType, and also picks the accessor named in MacroExpression.
 * That expression reads the area or id from the owning table's query, so oSQLTable must be set
 * before it is read.
 */
using System.Runtime.InteropServices;
using Vulcan;
using CalvaVex.ReportPro3;
namespace CalvaVex.ReportPro3
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]  
	public partial class rpSQLField : rpRDDField
	{	
		/// <summary>
		/// Standard ODBC SQL data type codes compared against nODBCType; any other code is treated
		/// as character data.
		/// </summary>
		private const short SQL_NUMERIC = 2;
		private const short SQL_DECIMAL = 3;
		private const short SQL_INTEGER = 4;
		private const short SQL_SMALLINT = 5;
		private const short SQL_FLOAT = 6;
		private const short SQL_REAL = 7;
		private const short SQL_DOUBLE = 8;
		private const short SQL_DATE = 9;
		private const short SQL_BIT = -7;

		public rpSQLTable oSQLTable;
		public uint FieldId;
		public short nODBCType;
		public int nLength;
		public int nDecimals;
		public bool lUsed;
		public unsafe void* ptrValue;
		public unsafe long* ptrUsed;

		public override rpRDDFieldBrowser Browser
		{
			get
			{
				return null;
			}
		}
		public override string FieldType
		{
			get
			{
				return VulcanRTFuncs.Functions.ValType(DefaultValue);
			}
		}
		/// <summary>
		/// MemberwiseClone is shallow, so the copy shares oSQLTable and the same ptrValue and
		/// ptrUsed targets.
		/// </summary>
		public virtual object Clone()
		{
			return this.MemberwiseClone();
		}
		public override int FieldDecimals
		{
			get
			{
				return nDecimals;
			}
		}
		public virtual __Usual DefaultValue
		{
			get
			{
				// The order of checks decides the value: a date gives an empty date, the numeric
				// codes give 0, bit gives false, and anything else gives a string of nLength
				// spaces, e.g. nLength 10 gives ten blanks.
				if (nODBCType == SQL_DATE)
				{
					return (__Usual)VulcanRTFuncs.Functions.CToD("");
				}
				else
				{
					if (nODBCType == SQL_SMALLINT || nODBCType == SQL_INTEGER || nODBCType == SQL_REAL || nODBCType == SQL_FLOAT || nODBCType == SQL_DOUBLE || nODBCType == SQL_DECIMAL || nODBCType == SQL_NUMERIC)
					{
						return (__Usual)0;
					}
					else
					{
						if (nODBCType == SQL_BIT)
						{
							return (__Usual)false;
						}
						else
						{
							return (__Usual)VulcanRTFuncs.Functions.Space((uint)nLength);
						}
					}
				}
			}
		}
		public override string MacroExpression
		{
			get
			{
				rpSQLQuery oSQLQuery;
				string retValue = "";
				oSQLQuery = this.oSQLTable.oSQLQuery;
				if (BrariRo.Functions.lMacro4IndexKey)
				{
					if (nODBCType == SQL_SMALLINT)
					{
						retValue = "SQLSI";
					}
					else
					{
						if (nODBCType == SQL_INTEGER)
						{
							retValue = "SQLLI";
						}
						else
						{
							if (nODBCType == SQL_REAL)
							{
								retValue = "SQLR4";
							}
							else
							{
								if (nODBCType == SQL_FLOAT || nODBCType == SQL_DOUBLE || nODBCType == SQL_DECIMAL || nODBCType == SQL_NUMERIC)
								{
									retValue = "SQLR8";
								}
								else
								{
									if (nODBCType == SQL_BIT)
									{
										retValue = "SQLBIT";
									}
									else
									{
										if (nODBCType == SQL_DATE)
										{
											retValue = "SQLD";
										}
										else
										{
											retValue = "SQLC";
										}
									}
								}
							}
						}
					}
					// Each column takes two slots, so the index is odd: position 1 gives 1, and
					// position 3 gives (2*2)+1 = 5.
					uint nIndex = (this.nPosition - 1u) * 2u + 1u;
					return retValue + "(" + CalvaVex_Classmate_Function.Functions.Int2Str(oSQLQuery.nArea) + "," + CalvaVex_Classmate_Function.Functions.Int2Str((int)nIndex) + "," + CalvaVex_Classmate_Function.Functions.Int2Str(nLength) + ")";
				}
				else
				{
					// When lMacro4IndexKey is off, retValue stays empty, so the text is just a
					// parenthesised RPDSGetField call with the query id and the field id.
					return retValue + "(RPDSGetField(" + CalvaVex_Classmate_Function.Functions.Int2Str((int)oSQLQuery.nID) + "," + CalvaVex_Classmate_Function.Functions.Int2Str((int)FieldId) + "))";
				}
			}
		}
		public override int FieldLength
		{
			get
			{
				return nLength;
			}
		}
		public override void SetUsed()
		{
			lUsed = true;
		}
	}
}
