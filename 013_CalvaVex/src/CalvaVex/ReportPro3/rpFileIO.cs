/*
 * Reads and writes a report file through a native file handle. FileCreate or FileOpen puts the
 * handle in hFile, retrying on failure, and FileClose releases it. A new file starts with a
 * 20-character format tag. FileOpen reads those 20 characters back into formatTag, which
 * IsValidFormat checks against four known tags and Version returns. Every Read and Write overload
 * funnels into the two pointer-based methods, which decrypt after reading or encrypt before
 * writing with one 10-byte key, the other, or both. The header itself goes through Write(string)
 * and Read(int), so Encrypt must hold the same value when a file is created and when it is
 * reopened.
 */
using System;

namespace CalvaVex.ReportPro3
{
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class rpFileIO
	{
		/// <summary>
		/// Value the file functions return for a failed create or open; the handle is compared to
		/// it after casting to a 32-bit unsigned value.
		/// </summary>
		private const ulong InvalidHandle = 0xFFFFFFFFUL;
		/// <summary>
		/// 10-byte key copied into a temporary native buffer whenever lEncrypt is set on a read or
		/// write.
		/// </summary>
		private static readonly byte[] ReportKeyPlaceholder = new byte[10];
		/// <summary>
		/// 10-byte key used when lOdbc is set; it is applied after the report key when both flags
		/// are set.
		/// </summary>
		private static readonly byte[] OdbcKeyPlaceholder = new byte[10];

		/// <summary>
		/// Native handle of the open file, or null when none is open; the read and write methods
		/// pass it to the runtime as is.
		/// </summary>
		protected unsafe void* hFile;
		protected string formatTag;
		/// <summary>
		/// Selects encryption for the Read(int) and Write(string) overloads, and so for the header
		/// tag; the NoDecrypt, NoEncrypt and Odbc variants ignore it.
		/// </summary>
		public bool Encrypt;

		/// <exclude />
		public rpFileIO()
		{
			// Stays empty until FileOpen reads a header, so after FileCreate alone IsValidFormat
			// is false and Version is empty.
			formatTag = "";
		}

		/// <exclude />
		public virtual unsafe bool FileCreate(string cFile)
		{
			hFile = VulcanRTFuncs.Functions.FCreate2(cFile, 0u);
			uint nTries = 0u;
			// nTries is compared before it is incremented, so the test passes for 0 to 4: at most
			// five retries 0.25 apart after the first attempt, six create calls in all.
			while (nTries++ < 5u && (uint)hFile == InvalidHandle)
			{
				PririZa.Functions.WaitFor(new Vulcan.__VOFloat(0.25, 0, 2));
				hFile = VulcanRTFuncs.Functions.FCreate2(cFile, 0u);
			}

			if ((uint)hFile == InvalidHandle)
			{
				// Clears the failed handle so FileClose sees no open file, then reports the file
				// name with the operating-system error text.
				hFile = null;
				PririZa.Functions.ErrorMsg(Vulcan.__Usual._NIL, PririZa.Functions.rpLangString(4055u), PririZa.Functions.rpLangString(4540u) + " " + cFile + "\r" + "[" + VulcanRTFuncs.Functions.DosErrString(VulcanRTFuncs.Functions.DOSError()) + "]");
				return false;
			}
			else
			{
				// Writes the 20-character header tag through Write(string), so it is encrypted
				// when Encrypt is set; FileOpen reads exactly 20 characters back.
				Write("RPW_V03.001_RPT_FILE");
				return true;
			}
		}

		/// <summary>Closes the file that FileCreate or FileOpen opened.</summary>
		public virtual unsafe bool FileClose()
		{
			// Returns false when nothing is open; hFile is cleared either way, so a second call
			// also returns false.
			bool lOk = hFile != null && VulcanRTFuncs.Functions.FClose(hFile);
			hFile = null;
			return lOk;
		}

		/// <exclude />
		public virtual unsafe void* FileHandle
		{
			get
			{
				return hFile;
			}
		}

		/// <exclude />
		public virtual unsafe bool FileOpen(string cFile, uint nMode)
		{
			// An empty name returns false at once, without touching hFile or showing a message.
			if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)cFile))
			{
				return false;
			}

			hFile = VulcanRTFuncs.Functions.FOpen2(cFile, nMode);
			uint nTries = 0u;
			while (nTries++ < 5u && (uint)hFile == InvalidHandle)
			{
				PririZa.Functions.WaitFor(new Vulcan.__VOFloat(0.25, 0, 2));
				hFile = VulcanRTFuncs.Functions.FOpen2(cFile, nMode);
			}

			if ((uint)hFile == InvalidHandle)
			{
				hFile = null;
				PririZa.Functions.ErrorMsg(Vulcan.__Usual._NIL, PririZa.Functions.rpLangString(4058u), PririZa.Functions.rpLangString(4054u) + cFile + "\r" + "[" + VulcanRTFuncs.Functions.DosErrString(VulcanRTFuncs.Functions.DOSError()) + "]");
				return false;
			}
			else
			{
				// The first 20 bytes become formatTag, decrypted when Encrypt is set, and later
				// reads continue right after the header.
				formatTag = Read(20);
				return true;
			}
		}

		/// <exclude />
		public virtual unsafe void Read(byte* pBuffer, int nLength, bool lEncrypt, bool lOdbc)
		{
			// Reads nLength bytes into the caller's buffer, which must hold at least that many,
			// then decrypts them in place.
			VulcanRTFuncs.Functions.FRead3(hFile, (void*)pBuffer, (uint)nLength);
			byte* pDEK;
			int nLen;
			// Each selected key is copied into a native buffer for Decrypt and freed afterwards;
			// with both flags set the report key is applied first, then the ODBC key.
			if (lEncrypt)
			{
				nLen = 10;
				pDEK = (byte*)VulcanRTFuncs.Functions.MemAlloc((uint)nLen);

				for (int i = 0; i < nLen; i++)
				{
					pDEK[i] = ReportKeyPlaceholder[i];
				}

				PririZa.Functions.Decrypt(pBuffer, nLength, pDEK, nLen);
				VulcanRTFuncs.Functions.MemFree((void*)pDEK);
			}

			if (lOdbc)
			{
				nLen = 10;
				pDEK = (byte*)VulcanRTFuncs.Functions.MemAlloc((uint)nLen);

				for (int i = 0; i < nLen; i++)
				{
					pDEK[i] = OdbcKeyPlaceholder[i];
				}

				PririZa.Functions.Decrypt(pBuffer, nLength, pDEK, nLen);
				VulcanRTFuncs.Functions.MemFree((void*)pDEK);
			}
		}

		/// <exclude />
		public virtual unsafe string Read(int nLength, bool lEncrypt, bool lOdbc)
		{
			byte* pTmp;
			string cReturn = "";

			// Allocates nLength bytes, fills them through the pointer overload, converts exactly
			// nLength bytes to a string and frees the buffer.
			pTmp = (byte*)VulcanRTFuncs.Functions.MemAlloc((uint)nLength);
			Read(pTmp, nLength, lEncrypt, lOdbc);
			cReturn = VulcanRTFuncs.Functions.Mem2String((void*)pTmp, (uint)nLength);
			VulcanRTFuncs.Functions.MemFree((void*)pTmp);

			return cReturn;
		}

		/// <exclude />
		public virtual string Read(int nLength)
		{
			return Read(nLength, Encrypt, false);
		}

		/// <exclude />
		public virtual bool IsValidFormat
		{
			get
			{
				// Accepts two version 2 tags and two version 3 tags; FileCreate writes the last of
				// these.
				Vulcan.__Array aTypes = new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)"RPW_V02.000_RPT_FILE", (Vulcan.__Usual)"RPW_V02.001_RPT_FILE", (Vulcan.__Usual)"RPW_V03.000_RPT_FILE", (Vulcan.__Usual)"RPW_V03.001_RPT_FILE" });
				// AScan returns the position of formatTag in the list, or 0 when absent, so any
				// nonzero result means a known tag.
				return VulcanRTFuncs.Functions.AScan(new Vulcan.__Usual[] { (Vulcan.__Usual)aTypes, (Vulcan.__Usual)formatTag }) != 0u;
			}
		}

		/// <exclude />
		public virtual string ReadNoDecrypt(int nLength)
		{
			return Read(nLength, false, false);
		}

		/// <exclude />
		public virtual string Read_Odbc(int nLength)
		{
			return Read(nLength, false, true);
		}

		/// <exclude />
		public virtual unsafe void Write(byte* pBuffer, int nLength, bool lEncrypt, bool lOdbc)
		{
			byte* pDEK;
			int nLen;
			// Encrypts the caller's buffer in place before writing, so its contents are changed
			// after the call; the report key goes first, then the ODBC key.
			if (lEncrypt)
			{
				nLen = 10;
				pDEK = (byte*)VulcanRTFuncs.Functions.MemAlloc((uint)nLen);

				for (int i = 0; i < nLen; i++)
				{
					pDEK[i] = ReportKeyPlaceholder[i];
				}

				PririZa.Functions.Encrypt(pBuffer, nLength, pDEK, nLen);
				VulcanRTFuncs.Functions.MemFree((void*)pDEK);
			}

			if (lOdbc)
			{
				nLen = 10;
				pDEK = (byte*)VulcanRTFuncs.Functions.MemAlloc((uint)nLen);

				for (int i = 0; i < nLen; i++)
				{
					pDEK[i] = OdbcKeyPlaceholder[i];
				}

				PririZa.Functions.Encrypt(pBuffer, nLength, pDEK, nLen);
				VulcanRTFuncs.Functions.MemFree((void*)pDEK);
			}
			// A file error after the write raises a wrapped exception rather than returning a
			// status.
			VulcanRTFuncs.Functions.FWrite3(hFile, (void*)pBuffer, (uint)nLength);
			if (!(VulcanRTFuncs.Functions.FError() == 0u))
			{
				throw new Vulcan.Internal.VulcanWrappedException(Vulcan.__Usual.ToObject(Vulcan.__Usual._NIL));
			}
		}

		/// <exclude />
		public virtual unsafe void Write(string cString, bool lEncrypt, bool lOdbc)
		{
			// Writes cString.Length bytes, one per character, from the native buffer StringAlloc
			// returns; that buffer is what encryption changes, and it is freed after the write.
			int nLen = cString.Length;
			byte* pTmp = (byte*)VulcanRTFuncs.Functions.StringAlloc(cString);

			Write(pTmp, nLen, lEncrypt, lOdbc);
			VulcanRTFuncs.Functions.MemFree((void*)pTmp);

			if (!(VulcanRTFuncs.Functions.FError() == 0u))
			{
				throw new Vulcan.Internal.VulcanWrappedException(Vulcan.__Usual.ToObject(Vulcan.__Usual._NIL));
			}
		}

		/// <exclude />
		public virtual void Write(string cString)
		{
			// Uses the Encrypt field and no ODBC key; rpRDDParameter.ExportCfg writes all its
			// parts through this overload.
			Write(cString, Encrypt, false);
			if (!(VulcanRTFuncs.Functions.FError() == 0u))
			{
				throw new Vulcan.Internal.VulcanWrappedException(Vulcan.__Usual.ToObject(Vulcan.__Usual._NIL));
			}
		}

		/// <exclude />
		public virtual void WriteNoEncrypt(string cString)
		{
			// Always writes plain text, whatever Encrypt holds.
			Write(cString, false, false);
			if (!(VulcanRTFuncs.Functions.FError() == 0u))
			{
				throw new Vulcan.Internal.VulcanWrappedException(Vulcan.__Usual.ToObject(Vulcan.__Usual._NIL));
			}
		}

		/// <exclude />
		public virtual void Write_Odbc(string cString)
		{
			// Applies only the ODBC key and ignores Encrypt; Read_Odbc reads such data back.
			Write(cString, false, true);
			if (!(VulcanRTFuncs.Functions.FError() == 0u))
			{
				throw new Vulcan.Internal.VulcanWrappedException(Vulcan.__Usual.ToObject(Vulcan.__Usual._NIL));
			}
		}

		/// <exclude />
		public virtual string Version
		{
			get
			{
				// The tag read by FileOpen, or empty when only FileCreate has run.
				return formatTag;
			}
		}
	}
}
