using System;
using System.Globalization;
using Vulcan;
using Vulcan.Internal;
using RT = VulcanRTFuncs.Functions;
using Win32 = VeltaTro.Functions;

namespace CalvaVex.ReportPro3
{
	// A statement parameter: its value kept in a buffer of its own (text for strings, floats, dates as
	// YYYY-MM-DD and logicals as 1/0; a 4-byte long for integers) with its SQLLEN length word (8 bytes).
	public partial class rpSQLParameter
	{
		public static implicit operator __Usual(rpSQLParameter o) { return __Usual.op_Implicit((object)o); }

		public rpSQLParameter()
		{
			IO = Win32.SQL_PARAM_INPUT;
		}

		/// <summary>rpSQLParameter(cName, cExp, xValue, nType): a named parameter, or (name and expression NIL)
		/// one holding the value given.</summary>
		[ClipperCallingConvention(new string[] { "cName", "cExp", "xValue", "nType" })]
		public rpSQLParameter(params __Usual[] args) : this()
		{
			if (args != null && args.Length > 0 && RT.IsString(args[0]))
				cName = (string)args[0];
			if (args != null && args.Length > 1 && RT.IsString(args[1]))
				cExp = (string)args[1];
			SetValue(args != null && args.Length > 2 ? args[2] : __Usual._NIL, args != null && args.Length > 3 && RT.IsNumeric(args[3]) ? (int)args[3] : 0);
		}

		/// <summary>The parameter's code block (its expression compiled by InitExpressions).</summary>
		public __Usual bBlk
		{
			get { return Block; }
			set { Block = value; }
		}

		/// <summary>Puts a value in the parameter's buffer; nType forces an ODBC SQL type (0: from the value).</summary>
		public virtual unsafe void SetValue(__Usual xValue, int nType)
		{
			Destroy();
			UsualType = (int)RT.UsualType(xValue);
			CType = Win32.SQL_C_CHAR;
			Scale = 0;
			byte[] aData;
			switch (UsualType)
			{
				case 1:
					CType = Win32.SQL_C_LONG;
					ODBCType = Win32.SQL_INTEGER;
					aData = BitConverter.GetBytes((int)xValue);
					break;
				case 3:
					ODBCType = Win32.SQL_DOUBLE;
					aData = System.Text.Encoding.ASCII.GetBytes(((double)xValue).ToString("R", CultureInfo.InvariantCulture));
					break;
				case 2:
					ODBCType = Win32.SQL_DATE;
					aData = System.Text.Encoding.ASCII.GetBytes(BrariRo.Functions.DToCSQL((__VODate)xValue));
					break;
				case 8:
					ODBCType = Win32.SQL_BIT;
					aData = new byte[] { (byte)((bool)xValue ? '1' : '0') };
					break;
				case 7:
				case 10:
					ODBCType = Win32.SQL_VARCHAR;
					aData = System.Text.Encoding.Default.GetBytes(RT.AsString(xValue));
					break;
				default:
					ODBCType = Win32.SQL_VARCHAR;
					aData = null;
					break;
			}
			if (nType != 0)
			{
				ODBCType = (short)nType;
			}
			int nLen = aData == null ? 0 : aData.Length;
			Precision = Math.Max(nLen, 1);
			pData = RT.MemAlloc((uint)Precision + 1);
			pBytes = RT.MemAlloc(8);
			if (aData != null)
			{
				System.Runtime.InteropServices.Marshal.Copy(aData, 0, (IntPtr)pData, nLen);
			}
			*((byte*)pData + nLen) = 0;
			*(long*)pBytes = aData == null ? Win32.SQL_NULL_DATA : nLen;
		}

		public virtual unsafe void Destroy()
		{
			if (pData != null)
			{
				RT.MemFree(pData);
				pData = null;
			}
			if (pBytes != null)
			{
				RT.MemFree(pBytes);
				pBytes = null;
			}
		}

		/// <summary>Reads back what ExportCfg wrote: the name and the expression.</summary>
		public virtual bool ImportCfg(rpFileIO oFileIO)
		{
			oFileIO.Read(2);
			string[] aData = oFileIO.Read((int)RT.Val(oFileIO.Read(10))).Split('\u0001');
			cName = aData[0];
			cExp = aData.Length > 1 ? aData[1] : "";
			return true;
		}
	}
}
