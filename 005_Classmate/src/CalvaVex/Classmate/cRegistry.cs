/*
 * Forwards key-handle operations to VeltaTro.Functions and keeps each returned code in nError for
 * the Error property. Each operation reports true only when that code is zero.
 */
using Vulcan;

namespace CalvaVex.Classmate
{
	public unsafe partial class cRegistry
	{
		private const int ErrorSuccess = 0;

		protected int nError;

		public cRegistry()
		{
		}

		public virtual bool CloseKey(void* hKey)
		{
			nError = VeltaTro.Functions.RegCloseKey(hKey);
			return nError == ErrorSuccess;
		}

		public virtual bool FlushKey(void* hKey)
		{
			nError = VeltaTro.Functions.RegFlushKey(hKey);
			return nError == ErrorSuccess;
		}

		public virtual int Error
		{
			get { return nError; }
		}

		public virtual __Usual GetValue(void* hKey, string cValueName)
		{
			uint nValueType = 0;
			// GetValue and GetValueType both go through GetValueAndType; one keeps the value and
			// the other keeps the type written into nValueType.
			return GetValueAndType(hKey, cValueName, ref nValueType);
		}

		public virtual uint GetValueType(void* hKey, string cValueName)
		{
			uint nValueType = 0;
			GetValueAndType(hKey, cValueName, ref nValueType);
			return nValueType;
		}
	}
}
