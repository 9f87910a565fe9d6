/*
 * Reads and writes named values of an open registry key, marshalling each name to ANSI memory that
 * the finally block frees. A read asks for the size first, then fills a buffer and converts it by
 * the stored type. Any failing call leaves its error code in nError, and the read then yields NIL.
 * A write stores strings as REG_SZ and anything else cast to int as REG_DWORD.
 */
using System;
using System.Runtime.InteropServices;
using Vulcan;
using static VulcanRTFuncs.Functions;

namespace CalvaVex.Classmate
{
	// The part of cRegistry that reads and writes the values of an open key (advapi32 RegQueryValueEx/
	// RegSetValueEx): strings as REG_SZ, numbers as REG_DWORD; a missing value reads as NIL.
	public unsafe partial class cRegistry
	{
		private const uint REG_SZ = 1;
		private const uint REG_EXPAND_SZ = 2;
		private const uint REG_DWORD = 4;

		public virtual __Usual GetValueAndType(void* hKey, string cValueName, ref uint nValueType)
		{
			IntPtr pszName = Marshal.StringToHGlobalAnsi(cValueName);
			try
			{
				uint nType = 0, nSize = 0;
				// A null data pointer makes this call report only the type and the needed byte
				// count in nSize.
				nError = VeltaTro.Functions.RegQueryValueEx(hKey, pszName, null, &nType, null, &nSize);
				if (nError != ErrorSuccess)
				{
					return __Usual._NIL;
				}
				// The spare zeroed byte ends a string stored without terminator; nSize 5 gives a
				// 6-byte buffer.
				byte[] aData = new byte[nSize + 1];
				fixed (byte* pData = aData)
				{
					nError = VeltaTro.Functions.RegQueryValueEx(hKey, pszName, null, &nType, pData, &nSize);
					if (nError != ErrorSuccess)
					{
						return __Usual._NIL;
					}
					nValueType = nType;
					if (nType == REG_DWORD)
					{
						return *(int*)pData;
					}
					if (nType == REG_SZ || nType == REG_EXPAND_SZ)
					{
						return Marshal.PtrToStringAnsi((IntPtr)pData);
					}
					return Mem2String(pData, nSize);
				}
			}
			finally
			{
				Marshal.FreeHGlobal(pszName);
			}
		}

		public virtual bool SetValue(void* hKey, string cValueName, __Usual xValue)
		{
			IntPtr pszName = Marshal.StringToHGlobalAnsi(cValueName);
			try
			{
				if (IsString(xValue))
				{
					// The appended zero makes the passed length include the terminator that REG_SZ
					// data carries.
					byte[] aValue = System.Text.Encoding.Default.GetBytes((string)xValue + "\0");
					fixed (byte* pValue = aValue)
					{
						nError = VeltaTro.Functions.RegSetValueEx(hKey, pszName, 0, REG_SZ, pValue, (uint)aValue.Length);
					}
				}
				else
				{
					int nValue = (int)xValue;
					nError = VeltaTro.Functions.RegSetValueEx(hKey, pszName, 0, REG_DWORD, (byte*)&nValue, 4);
				}
				return nError == ErrorSuccess;
			}
			finally
			{
				Marshal.FreeHGlobal(pszName);
			}
		}
	}
}
