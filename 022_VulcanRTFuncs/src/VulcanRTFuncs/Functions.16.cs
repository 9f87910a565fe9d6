/*
 * Runtime helper functions on the dynamic __Usual value and on strings: type tests and empty
 * values, 1-based substring search, character code conversion, text transforms, resource and file
 * loading, debugger output and a byte-level cipher. Many entry points, such as names ending in 2
 * or starting with MB, just forward to one base routine, so a change in behaviour belongs in that
 * base function. For values from 128 up, Asc, Chr and MemoTran choose their code page from the
 * shared Vulcan.Runtime.State.Ansi flag and DOS code page, while AscA and ChrA always use the
 * system ANSI code page. DOSError and GetDOSError share the static gDOSErrorCode. Ansi2Oem, Crypt
 * and MemoRead pass data through unmanaged buffers that are released with MemFree once the result
 * is copied out.
 */
using System;
using System.Text;
using Vulcan;
using Vulcan.Runtime;
using System.Diagnostics;
using System.Windows.Forms;
using System.Globalization;
using Collections=System.Collections;
using System.IO;
using Vulcan.Internal;

namespace VulcanRTFuncs
{
	public sealed partial class Functions
	{

		/// <summary>
		/// Adds one to the activation level so that this overload's own stack frame is skipped
		/// before the int overload counts frames, giving the same numbering as a direct call to the
		/// int version.
		/// </summary>
		public static string ProcFile(__Usual activation)
		{
             string transVar = ProcFile((int) activation + 1);
             return transVar;
         }

		public static string ProcFile(int activation)
		{
			
             string transVar;
			// Passing true captures file information; without it GetFileName would give null for
			// every frame and the result would always be empty.
			StackTrace oTrace = new StackTrace(true);
			
			string cFile = "";
			// Frame 0 is this method, so activation+1 selects the caller at the requested depth:
			// ProcFile(0) called from a method in Orders.cs yields "Orders". A depth beyond the
			// stack leaves the empty string.
			if (activation + 1 < oTrace.FrameCount)
			{
				cFile = oTrace.GetFrame(activation + 1).GetFileName();
				// GetFileName gives null when the frame has no symbol information, and that case
				// yields an empty string rather than null.
				if (cFile == null)
				{
					cFile = "";
				}
				else
				{
					cFile = System.IO.Path.GetFileNameWithoutExtension(cFile);
				}
			}
             transVar = cFile;
             return transVar;
         }
		
		public static int RGB(System.Byte red, System.Byte green, System.Byte blue)
		{
			
             // Packs the bytes with red lowest and blue highest: red 0x12, green 0x34 and blue
             // 0x56 give 0x563412. The top byte is always zero.
             int transVar = (blue << 16) | (green << 8) | (red);
             return (int) transVar;
         }

		public static bool __CanEval(__Usual oBlock)
		{
             bool transVar;
			const string EVAL = "EVAL";
			// Code blocks can always be evaluated. Any other object qualifies only when it exposes
			// a method named EVAL, and every other kind of value yields false.
			if (IsCodeBlock(oBlock))
			{
				return true;
			}
			if (IsObject(oBlock))
			{
				if (IsMethod(__Usual.ToObject(oBlock), EVAL))
				{
					return true;
				}
			}
			
             transVar = false;
             return transVar;
         }
		
		/// <summary>Returns whether breaking into the VO-Debugger is possible.</summary>
		/// <returns>true if breaking is possible, else false.</returns>
		public static bool CanBreak()
		{
             bool transVar = Vulcan.Runtime.State.CanBreak;
             return transVar;
         }

		
		public static uint DOSError(uint nNewDosCode)
		{
			
             // The old code is read before the new one is stored, so the caller gets the previous
             // value and the overloads without arguments then report the new one.
             uint transVar = 0;
			transVar = gDOSErrorCode;
			gDOSErrorCode = nNewDosCode;
			
             return transVar;
         }
		
		public static uint DOSError()
		{
			
             uint transVar = gDOSErrorCode;
             return transVar;
         }
		
		public static uint GetDOSError()
		{
			
             uint transVar = gDOSErrorCode;
             return (uint) transVar;
         }

		public static bool UnregisterAxit(object o)
		{
			
             bool transVar = false;
			// Removes the object from finalization so its finalizer no longer runs. The result is
			// true in every case.
			System.GC.SuppressFinalize(o);
			transVar = true;
			
             return transVar;
         }
		
		public static __Usual EmptyUsual(uint type)
		{
			__Usual u;
            // Codes 0 to 19 are handled, except 4, and both 0 and 19 give NIL. Code 4 and every
            // code above 19 throw an argument error that carries the rejected code.
            switch (type)
            {
                case 5:
                    u = (__Usual)(__Array)null;
                    break;
                case 1:
                case 11:
                case 12:
                case 13:
                case 14:
                    // Codes 1 and 11 to 14 all share a zero integer, and codes 3, 15 and 16 share
                    // a zero float below.
                    u = 0;
                    break;
                case 3:
                case 15:
                case 16:
                    u = new Vulcan.__VOFloat(0.0, 0, 0);
                    break;
                case 7:
                    u = "";
                    break;
                case 2:
                    u = new __VODate(0);
                    break;
                case 8:
                    u = false;
                    break;
                case 6:
                    u = __Usual.op_Implicit(null);
                    break;
                case 17:
                    u = __Usual.Psz2Usual(new __Psz((string)null));
                    break;
                case 18:
                    u = new IntPtr(0);
                    break;
                case 10:
                    u = new __Symbol((string)null);
                    break;
				case 19:
					u = __Usual._NIL;
					break;
                case 0:
                    u = __Usual._NIL;
                    break;
                case 9:
                    u = new __Usual((object)null);
                    break;
                default:
                    throw Error.ArgumentError("VULCANRTFUNCS.FUNCTIONS:EMPTYUSUAL", "type", 1, SR.GetString("InvalidArgValue"), new __Array(new __Usual[] { type }));
            }

            return u;
		}

		public static bool IsArray(__Usual u)
		{
            return u.IsArray;
		}

		public static bool IsDate(__Usual u)
		{
            return u.IsDate;
		}
		
		public static bool IsFloat(__Usual u)
		{
            return u.IsFloat;
		}
		
		public static bool IsLogic(__Usual u)
		{
            return u.IsLogic;
		}
		
		public static bool IsNil(__Usual u)
		{
            return u.IsNil;
		}
		
		public static bool IsNumeric(__Usual u)
		{
            return u.IsNumeric;
		}
		
		public static bool IsObject(__Usual u)
		{
            return u.IsObject;
		}
		
		public static bool IsPtr(__Usual u)
		{
            return u.IsPtr;
		}

		public static bool IsString(__Usual u)
		{
            return u.IsString;
		}
		
		public static bool IsSymbol(__Usual u)
		{
            return u.IsSymbol;
		}
		
		[ClipperCallingConvention(new string[]{"cString"})]
		public static string Type(params __Usual[] a)
		{
            // "UE" is the result that remains when no argument is passed or its text is empty.
            string r = "UE";

            __Usual c = default(__Usual);
			if (a != null && a.Length > 0)
			{
				c = a[0];
			}
            if (String.IsNullOrEmpty((string)c))
            {
                // per definition, type should return UE on NULL argument
                r = "UE";
            }
            else
            {
                try
                {
                    // The argument text is compiled and evaluated as an expression, and the type
                    // letter of the result is returned.
                    __Usual u = Evaluate((string)c);
                    r = ValType(u);
                }
                catch (MacroCompilerException mcex)
                {
                    // A compiler error with a number above 2799 gives "U", and any other compiler
                    // error gives "UE". A runtime error gives "U" only for general code 14 or sub
                    // code 1009.
                    r = (mcex.ErrorNumber > 2799) ? "U" : "UE";
                }
                catch (Error er)
                {
                    r = (er.GenCode == 14 || er.SubCode == 1009) ? "U" : "UE";
                }
            }

            return r;
        }

		public static uint UsualType(__Usual u)
		{
			return (uint) u.UsualType;
		}

		public static __Usual UsualVal(__Usual u)
		{
			return u;
		}

		public static string ValType(__Usual u)
		{
			return u.ValType;
		}

		public static bool SetImplicitString2SymbolUppercase(bool lUppercase)
		{
            bool transVar = false;
			transVar = HasPendingError;
			HasPendingError = lUppercase;
			
             return transVar;
         }

		/// <summary>
		/// A null reference prints as eight hex zeros. Pointers print as zero-padded hex sized to
		/// the process pointer width: 8 digits on 32-bit and 16 on 64-bit. Booleans print as ".T."
		/// or ".F.", and anything else uses ToString.
		/// </summary>
		internal static string _ToVOString(object o)
		{
             string transVar;
			string result = "";
			if (o == null)
			{
				result = "0x00000000";
			}
			else
			{
                Type t = o.GetType();
                if (t.IsPointer || t == typeof(IntPtr))
				{
					if (IntPtr.Size == 4)
						result = String.Format("0x{0:x8}", ((IntPtr)o).ToInt32());
					else
						result = String.Format("0x{0:x16}", ((IntPtr)o).ToInt64());
				}
				else
				{
					if (t == typeof(bool))
					{
						result = (((bool) o) == false) ? ".F." : ".T.";
					}
					else result = o.ToString();
				}
			}
			
             transVar = result;
             return transVar;
         }
		
		public static string AllTrim(string c)
		{
        // TrimChars is the shared set of characters to remove. LTrim, MBAllTrim, MBLTrim and
        // MBTrim use the same set, so all trimming stays consistent.
        return c.Trim(TrimChars);
		}

		[System.Security.SuppressUnmanagedCodeSecurity]
		public static unsafe string Ansi2Oem(string s)
		{
            string transVar;
			// The string is copied into unmanaged memory and converted in place by CharToOemBuffA,
			// with the same buffer as source and destination. It is then read back, and the buffer
			// is freed.
			uint cc = (uint)s.Length;
			__Psz psz = StringAlloc(s);
			CharToOemBuffA(psz, psz, cc);
			s = Psz2String(psz);
			MemFree(psz);
			transVar = s;
			return transVar;
		}
		
		public static uint AtC(string cSearch, string cTarget)
		{
			
             uint transVar = 0;
			if (!(String.IsNullOrEmpty(cSearch)))
			{
                // IndexOf returns -1 when nothing matches, so adding one gives 0 for "not found"
                // and a 1-based position otherwise: AtC("LO", "hello") gives 4. An empty or null
                // search string also gives 0.
                transVar = (uint) (cTarget.IndexOf(cSearch, StringComparison.OrdinalIgnoreCase) + 1);
			}
			
             return transVar;
         }

		[System.Security.SuppressUnmanagedCodeSecurity]
		public static unsafe __Psz Ansi2OemBuff(__Psz pszDest, __Psz pszSource, uint dwCount)
		{
			// Converts dwCount bytes from the source into the destination and returns the
			// destination so the call can be chained.
			CharToOemBuffA(pszDest, pszSource, dwCount);
			return pszDest;
		}

		public static uint Asc(string cString)
		{
            if (cString == null)
            {
				throw Error.NullArgumentError("VULCANRTFUNCS.FUNCTIONS:ASC", "cString", 1);
			}
			// An empty string gives 0.
			uint result = 0;
			if (cString.Length > 0)
			{
				char c = cString[0];
				result = Convert.ToUInt32(c); // only if c <= 127
				if (result >= 128)
				{
                    // Characters from 128 up are encoded back to bytes. The ANSI code page is used
                    // when the runtime Ansi flag is set, and the configured DOS code page
                    // otherwise, so the same character can give different codes under each
                    // setting.
                    if (Vulcan.Runtime.State.Ansi)
                    {
                        Encoding e = Encoding.Default;
                        char[] charBuffer = { c };
                        byte[] bytBuffer;
                        if (e.IsSingleByte)
                        {
                            bytBuffer = new byte[1];
                            e.GetBytes(charBuffer, 0, 1, bytBuffer, 0);
                            result = bytBuffer[0];
                        }
                        else
                        {
                            bytBuffer = new byte[2];
                            // One encoded byte yields that byte's value. Two bytes are combined
                            // with the first byte as the high part, which is why they are swapped
                            // on little-endian machines before ToUInt16: bytes 0x82 and 0xA0 give
                            // 0x82A0.
                            if (e.GetBytes(charBuffer, 0, 1, bytBuffer, 0) == 1)
                            {
                                result = bytBuffer[0];
                            }
                            else
                            {
                                if (BitConverter.IsLittleEndian)
                                {
                                    byte byteBuffer = bytBuffer[0];
                                    bytBuffer[0] = bytBuffer[1];
                                    bytBuffer[1] = byteBuffer;
                                }
                                result = BitConverter.ToUInt16(bytBuffer, 0);
                            }
                        }
                    }
                    else
                    {
                        Encoding e = Encoding.GetEncoding((int)Vulcan.Runtime.State.DosCodePage);
                        char[] charBuffer = { c };
                        byte[] bytBuffer;
                        if (e.IsSingleByte)
                        {
                            bytBuffer = new byte[1];
                            e.GetBytes(charBuffer, 0, 1, bytBuffer, 0);
                            result = bytBuffer[0];
                        }
                        else
                        {
                            bytBuffer = new byte[2];
                            if (e.GetBytes(charBuffer, 0, 1, bytBuffer, 0) == 1)
                            {
                                result = bytBuffer[0];
                            }
                            else
                            {
                                if (BitConverter.IsLittleEndian)
                                {
                                    byte byteBuffer = bytBuffer[0];
                                    bytBuffer[0] = bytBuffer[1];
                                    bytBuffer[1] = byteBuffer;
                                }
                                result = BitConverter.ToUInt16(bytBuffer, 0);
                            }
                        }
                    }
				}
			}
            return result;
		}
		
		public static uint AscW(string c)
		{
            if (c == null)
            {
				throw Error.NullArgumentError("VULCANRTFUNCS.FUNCTIONS:ASCW", "dwChar", 1);
			}
			uint result = 0;
			if (c.Length > 0)
			{
				// Returns the UTF-16 code unit of the first character without any code page
				// conversion. A surrogate pair yields only its first half.
				result = c[0];
			}
            return result;
		}
		
		public static uint AscA(string cString)
		{
            if (cString == null)
            {
				throw Error.NullArgumentError("VULCANRTFUNCS.FUNCTIONS:ASCA", "cString", 1);
			}
			uint result = 0;
			if (cString.Length > 0)
			{
				char c = cString[0];
				result = Convert.ToUInt32(c); // only if c <= 127
				if (result >= 128)
				{
                    // Same conversion as Asc, but always through the system ANSI code page,
                    // regardless of the runtime Ansi flag.
                    Encoding e = Encoding.Default;
                    char[] charBuffer = { c };
                    byte[] bytBuffer;
                    if (e.IsSingleByte)
                    {
                        bytBuffer = new byte[1];
                        e.GetBytes(charBuffer, 0, 1, bytBuffer, 0);
                        result = bytBuffer[0];
                    }
                    else
                    {
                        bytBuffer = new byte[2];
                        if (e.GetBytes(charBuffer, 0, 1, bytBuffer, 0) == 1)
                        {
                            result = bytBuffer[0];
                        }
                        else
                        {
                            if (BitConverter.IsLittleEndian)
                            {
                                byte byteBuffer = bytBuffer[0];
                                bytBuffer[0] = bytBuffer[1];
                                bytBuffer[1] = byteBuffer;
                            }
                            result = BitConverter.ToUInt16(bytBuffer, 0);
                        }
                    }
				}
			}
            return result;
		}

		public static string AsString(__Usual u)
		{
            string transVar;
			string result = "";
			// Strings pass through unchanged. Numerics are formatted by NTrim and symbols by
			// Symbol2String, and all other values use their own ToString.
			if (u.IsString)
				result = (string) u;
			else if (u.IsNumeric)
				result = NTrim(u);
			else if (u.IsSymbol)
				result = Symbol2String((__Symbol) u);
			else
				result = u.ToString();
			
             transVar = result;
             return transVar;
         }

		public static uint At(string cSearch, string cTarget)
		{
			
             uint transVar = 0;
			// The search is ordinal and case-sensitive and the result is 1-based. An empty or null
			// search string gives 0 without touching the target.
			if (!(String.IsNullOrEmpty(cSearch)))
			{
				// replacing the string.IndexOf method with the CompareInfo.IndexOf method degrades performance significantly!
                transVar = (uint) (cTarget.IndexOf(cSearch,StringComparison.Ordinal) + 1);
			}
			
             return transVar;
         }
		
		public static uint At2(string cSearch, string cTarget)
		{
             uint transVar = At(cSearch, cTarget);
             return transVar;
         }
		
		public static uint At3(string cSearch, string cTarget, uint nOffset)
		{
			
             uint transVar = 0;
			// nOffset is a 0-based start index into the target, but the result still counts from
			// the start of the whole string. At3("l", "hello", 3) searches from index 3, finds a
			// match there and returns 4. An offset at or past the end gives 0.
			if (!(String.IsNullOrEmpty(cSearch)) && (nOffset < cTarget.Length))
			{
				// replacing the string.IndexOf method with the CompareInfo.IndexOf method degrades performance significantly!
                transVar = (uint)(cTarget.IndexOf(cSearch, (int)nOffset, StringComparison.Ordinal) + 1);
			}
			
             return transVar;
         }
		
		public static uint AtC2(string cSearch, string cTarget)
		{
             uint transVar = AtC(cSearch, cTarget);
             return transVar;
		}
		public static uint AtCLine2(string cSearch, string cTarget)
		{
             uint transVar = AtCLine(cSearch, cTarget);
             return transVar;
         }
		public static uint AtLine(string cSearch, string cTarget)
		{
			
             uint transVar = 0;
			// The text before the match is kept and its carriage returns are counted, which gives
			// the 1-based line of the match. Searching "b" in "a\r\nb" finds position 4, keeps
			// "a\r\n", and MemLines returns 2. No match stays 0.
			transVar = At(cSearch, cTarget);
			if (transVar > 0)
			{
				cTarget = Left(cTarget, transVar - 1);
				transVar = MemLines(cTarget);
			}
			
             return transVar;
         }
		public static uint AtLine2(string cSearch, string cTarget)
		{
             uint transVar = AtLine(cSearch, cTarget);
             return transVar;
		}

		public static string CharEven(string c)
		{
            string transVar = GetAlternateChars(c, true);
            return transVar;
		}

		public static string CharMix(string cOdd, string cEven)
		{
            // An empty cEven returns "" at once, because the wrap-around below would otherwise
            // index an empty string.
            if (cEven.Length == 0)
                return "";

            int nOdd, nEven = 0, nLen, nLenEven;
			StringBuilder cRet = new StringBuilder(cOdd.Length * 2);
			nLen = cOdd.Length - 1;
			nLenEven = cEven.Length - 1;
			// Each character of cOdd is followed by the next character of cEven, which restarts
			// from its first character once used up. CharMix("abc", "12") gives "a1b2c1", so the
			// result is always twice as long as cOdd.
			for (nOdd = 0; nOdd <= nLen; nOdd++)
			{
				cRet.Append(cOdd[nOdd]);
				if (nEven > nLenEven)
					nEven = 0;
				cRet.Append(cEven[nEven++]);
			}
			return cRet.ToString();
		}
		
		public static __Usual CharOdd(string c)
		{
             __Usual transVar = GetAlternateChars(c, false);
             return transVar;
		}
		
		/// <summary>
		/// Strip of the even or odd charactes of a string
		/// </summary>
		/// <param name="c">the input string</param>
		/// <param name="even">if true the strip from the odd positions, else of the even positions.</param>
		/// <returns>the stripped string.</returns>
		internal static string GetAlternateChars(string c, bool even)
		{
			string transVar;
            int nCher = c.Length;
			StringBuilder cRet = new StringBuilder(nCher / 2);
            // Starting at index 1 keeps the 1-based positions 2, 4, 6, and starting at 0 keeps
            // positions 1, 3, 5. For "abcde", CharEven gives "bd" and CharOdd gives "ace".
            int nStart = (even) ? 1 : 0;
            while(nStart < nCher)
			{
				cRet.Append(c[nStart]);
				nStart = nStart + 2;
			}
			transVar = cRet.ToString();
			return transVar;
		}
		
		public static string CharPos(string c, uint n)
		{
			
             string transVar = "";
			// n is 1-based. A value of 0 or a position past the end returns an empty string
			// instead of throwing.
			if ((n != 0) && (n <= c.Length))
			{
                transVar = c.Substring((int)n - 1, 1);
			}
			
			return transVar;
		}        

		public static string Chr(uint c)
		{
			
             string transVar = "";
			// Only the low byte of c is used, so Chr(321) equals Chr(65), "A". Bytes up to 127 map
			// directly, and higher bytes are decoded through the ANSI or DOS code page, chosen by
			// the runtime Ansi flag.
			byte b = (Byte)(c & 255);
			if (b <= 127)
			{
				transVar = Convert.ToChar(b).ToString();
			}
			else if (Vulcan.Runtime.State.Ansi)
			{
				Encoding e = Encoding.Default;

				char[] charBuffer = new char[1];
				byte[] bytBuffer = new byte[1];
				Decoder d;
				d = e.GetDecoder();
				bytBuffer[0] = b;
				d.GetChars(bytBuffer, 0, 1, charBuffer, 0);
				transVar = charBuffer[0].ToString();
			}
			else
			{
				Encoding e = Encoding.GetEncoding((int)Vulcan.Runtime.State.DosCodePage);
				char[] charBuffer = new char[1];
				byte[] bytBuffer = new byte[1];
				Decoder d;
				d = e.GetDecoder();
				bytBuffer[0] = b;
				d.GetChars(bytBuffer, 0, 1, charBuffer, 0);
				transVar = charBuffer[0].ToString();
			}
			
            return transVar;
		}
		public static string ChrW(uint c)
		{
            // Values above 65535 are rejected, so every accepted value fits in one UTF-16 code
            // unit.
            if (c > 65535)
            {
				throw Error.ArgumentError("VULCANRTFUNCS.FUNCTIONS:CHRW", "dwChar", 1, new __Array(new __Usual[] { c }));
			}
			string transVar = Convert.ToChar(c & 65535).ToString();
			return transVar;
		}
		
		public static string ChrA(uint c)
		{
			
             string transVar = "";
			// Same low-byte rule as Chr, but bytes above 127 are always decoded with the system
			// ANSI code page.
			byte b = (Byte)(c & 255);
			if (b <= 127)
			{
				transVar = Convert.ToChar(b).ToString();
			}
			else
			{
				Encoding e = Encoding.Default;
				char[] charBuffer = new char[1];
				byte[] bytBuffer = new byte[1];
				Decoder d;
				d = e.GetDecoder();
				bytBuffer[0] = b;
				d.GetChars(bytBuffer, 0, 1, charBuffer, 0);
				transVar = charBuffer[0].ToString();
			}
			
             return transVar;
         }

		public static unsafe string Crypt(string sSource, string sKey)
		{
			
             string transVar;
			// Both strings are copied into unmanaged buffers without character encoding. The
			// source is transformed in place by Crypt4 and copied back with its original length,
			// and both buffers are freed. An empty source comes back unchanged.
			if (sSource.Length > 0)
			{
				__Psz pszSource = __String2MemNoEncoding(sSource);
				__Psz pszKey = __String2MemNoEncoding(sKey);

				Crypt4((byte*)pszSource, (byte*)pszKey, (uint)sSource.Length, (uint)sKey.Length);

				sSource = __Mem2StringNoEncoding(pszSource, (uint)sSource.Length);
				MemFree(pszSource);
				MemFree(pszKey);
			}
			transVar = sSource;
			
             return transVar;
         }

		/// <summary>
		/// Each source byte is XORed with the cycling key byte and with a keystream byte, cKenc.
		/// The keystream depends only on the first key byte, the key length and the position, never
		/// on the data, so running the routine twice with the same key restores the input. A source
		/// or key shorter than two bytes is left untouched.
		/// </summary>
		public static unsafe void Crypt4(byte* cSource, byte* cKey, uint uiSourceLen, uint uiKeyLen)
		{
		
		unsafe
		{
			byte* cKeyStart;
			byte cEncr, cKenc = 0;
			UInt16 usCnt = 0, usKeyLen, usLoop, usBits, usSeed1, usSeed2;

			if((uiSourceLen < 2) || (uiKeyLen < 2))
				return;

			usSeed1 = (ushort)((uint)*cKey ^ uiKeyLen);
			usSeed2 = 0xAAAA;
			cKeyStart = cKey;
			usKeyLen = 0;

			// usKeyLen counts down the key bytes that remain. At zero the key pointer returns to
			// its start, so a 3-byte key is applied to positions 0, 1, 2, 0, 1, 2 and so on.
			while(usCnt < uiSourceLen)
			{
				if(usKeyLen == 0)
				{
					cKey = cKeyStart;
					usKeyLen = (UInt16)uiKeyLen;
				}

				cEncr = (byte)(*cSource ^ *cKey);

				usSeed1 = (ushort)(usSeed1 ^ (usSeed1 >> 8));
				usBits = (UInt16)(usSeed1 & 0x0F);
				usSeed1 = (ushort)((usSeed1 >> usBits) | (usSeed1 << (16 - usBits)));
				usSeed1 = (ushort)(usSeed1 ^ usSeed2);
				usSeed1 = (ushort)(usSeed1 + 16);

				// usBits becomes an even count from 2 to 32. The inner loop decrements it twice
				// per pass, so usSeed2 is stepped between 1 and 16 times per byte, and cKenc keeps
				// the value from the last step.
				usBits = (UInt16)(usSeed1 & 0x1E);
				usBits = (UInt16)(usBits + 1);
				usBits = (UInt16)(usBits + 1);
				while(usBits > 0)
				{
					--usBits;

					usLoop = (UInt16)(usBits & 0x0F);
					usSeed2 = (ushort)((usSeed2 >> usLoop) | (usSeed2 << (16 - usLoop)));
					usSeed2 = (ushort)(((usSeed2 << 8) | (usSeed2 >> 8)) ^ 0xFF);
					usSeed2 = (ushort)((usSeed2 << 1) | (usSeed2 >> 15));
					usSeed2 = (ushort)(usSeed2 ^ 0xAAAA);
					cKenc = (byte)(usSeed2 & 0xFF);
					cKenc = (byte)((cKenc << 1) | (cKenc >> 7));
					usSeed2 = (ushort)((usSeed2 & 0xFF00) | cKenc);
					--usBits;
				}

				*cSource = (byte)(cEncr ^ cKenc);
				++usCnt;

				++cSource;
				++cKey;
				--usKeyLen;
			}
		} // end unsafe

        }

		public static string CryptA(ref string cSource, string cKey)
		{
			cSource = Crypt(cSource, cKey);
			return cSource;
		}

		[ClipperCallingConvention(new string[]{})]
		[System.Security.SuppressUnmanagedCodeSecurity]
		public static void DebOut(params __Usual[] a)
		{
			StringBuilder sb = new StringBuilder();
			
			// Arguments are fetched by 1-based index through __GetFParam__, formatted with
			// AsString and joined with ", " into a single debugger message. With no arguments an
			// empty string is sent.
			for (int i = 1; i <= (a == null ? 0 : a.Length); i++)
			{
				if (i > 1)
				{
					sb.Append(", ");
				}
				sb.Append(AsString(__GetFParam__((uint)i, a)));
			}
			OutputDebugStringW(sb.ToString());
		}
		
		[System.Security.SuppressUnmanagedCodeSecurity]
		public static void DebOut32(string s)
		{
			
			OutputDebugStringW(s);
		}
		
		[System.Security.SuppressUnmanagedCodeSecurity]
		public static void DebOut32(__Psz p)
		{
			
			// Pointer strings go to the ANSI variant of the debug output call, while the string
			// and usual overloads use the wide variant.
			OutputDebugStringA(p);
		}
		
		[System.Security.SuppressUnmanagedCodeSecurity]
		public static void DebOut32(__Usual u)
		{
			
			OutputDebugStringW(AsString(u));
		}
		
		[System.Security.SuppressUnmanagedCodeSecurity]
		public static void _DebOut32(string s)
		{
			
			OutputDebugStringW(s);
		}
		
		[System.Security.SuppressUnmanagedCodeSecurity]
		public static void _DebOut32(__Psz p)
		{
			
			OutputDebugStringA(p);
		}
		
		[System.Security.SuppressUnmanagedCodeSecurity]
		public static void _DebOut32(__Usual u)
		{
			
			OutputDebugStringW(AsString(u));
		}

		public static string HardCR(string c)
		{
            // Every character 141 becomes a carriage return (13); all other text is unchanged.
            string transVar = c.Replace((char)141, (char)13);
            return transVar;
		}

		public static bool InStr(string cSearch, string cTarget)
		{
			
             bool transVar = false;
			// Any ordinal, case-sensitive match gives true. An empty search string gives false
			// rather than matching everywhere.
			if (!(String.IsNullOrEmpty(cSearch)))
			{
				// replacing the string.IndexOf method with the CompareInfo.IndexOf method degrades performance significantly!
                transVar = (cTarget.IndexOf(cSearch, StringComparison.Ordinal) > -1);
			}
			
             return transVar;
         }
		
		public static bool IsAlpha(string c)
		{
			
             bool transVar = false;
			if (!(String.IsNullOrEmpty(c)))
			{
                // Only the first character is examined. An empty or null string gives false.
                transVar = Char.IsLetter(c, 0);
			}
			
             return transVar;
         }

		public static bool IsAlpha(__Psz c)
		{
			bool result = false;
			// Null is detected by comparing with a null pointer string. The first byte is then
			// cast straight to a char, so bytes above 127 are classified by their U+0080–U+00FF
			// character rather than through a code page.
			if (c != new __Psz((string)null))
			{
				result = Char.IsLetter((char)c[0]);
			}
			return result;
		}
		
		public static bool IsBDigit(string c)
		{
			
             bool transVar = false;
			if (!(String.IsNullOrEmpty(c)))
			{
                // The string counts as a binary digit only when its first character is '0' or '1'.
                transVar = (c[0] == '0' || c[0] == '1');
			}
			
             return transVar;
         }

		public static bool IsBDigit(__Psz c)
		{
			bool result = false;
			if (c != new __Psz((string)null))
			{
				result = (c[0] == '0' || c[0] == '1');
			}
			return result;
		}
		
		public static bool IsDigit(string c)
		{
			
             bool transVar = false;
			if (!(String.IsNullOrEmpty(c)))
			{
                transVar = Char.IsDigit(c, 0);
			}
			
             return transVar;
         }

		public static bool IsDigit(__Psz c)
		{
			bool result = false;
			if (c != new __Psz((string)null))
			{
				result = Char.IsDigit((char)c[0]);
			}
			return result;
		}
		
		public static uint MBAtC2(string cSearch, string cTarget)
		{
             uint transVar = AtC(cSearch, cTarget);
             return transVar;
         }

		public static bool IsLower(string c)
		{
			
             bool transVar = false;
			if (!(String.IsNullOrEmpty(c)))
			{
                transVar = Char.IsLower(c, 0);
			}
			
             return transVar;
         }

		public static bool IsLower(__Psz c)
		{
			bool result = false;
			if (c != new __Psz((string)null))
			{
				result = Char.IsLower((char)c[0]);
			}
			return result;
		}
		
		public static bool IsUpper(string c)
		{
			
             bool transVar = false;
			if (!(String.IsNullOrEmpty(c)))
			{
                transVar = Char.IsUpper(c, 0);
			}
			
             return transVar;
         }

		public static bool IsUpper(__Psz c)
		{
			bool result = false;
			if (c != new __Psz((string)null))
			{
				result = Char.IsUpper((char)c[0]);
			}
			return result;
		}
		
		public static bool IsXDigit(string c)
		{
			
             bool transVar = false;
			if (!(String.IsNullOrEmpty(c)))
			{
				char cAsc = c[0];
                // Char.IsDigit also accepts decimal digits from other scripts, while the hex
                // letters are limited to ASCII A–F and a–f.
                transVar = Char.IsDigit(cAsc) || (cAsc >= 'A' && cAsc <= 'F') || (cAsc >= 'a' && cAsc <= 'f');
			}
			
             return transVar;
         }

		public static bool IsXDigit(__Psz c)
		{
			bool result = false;
			if (c != new __Psz((string)null))
			{
				char cAsc = (char)c[0];
				result = Char.IsDigit(cAsc) || (cAsc >= 'A' && cAsc <= 'F') || (cAsc >= 'a' && cAsc <= 'f');
			}
			return result;
		}
		
		[ClipperCallingConvention(new string[]{"cDefault", "nStringID", "xModule"})]
		[CFUnavailable]
		public static string LoadResString(params __Usual[] a)
		{
			// Positional arguments are unpacked in the order cDefault, nStringID, xModule, and any
			// missing one stays NIL.
			__Usual cDefault = default(__Usual), nStringID = default(__Usual), xModule = default(__Usual);
			if (a != null && a.Length > 0)
			{
				cDefault = a[0];
				if (a.Length > 1)
				{
					nStringID = a[1];
					if (a.Length > 2)
					{
						xModule = a[2];
					}
				}
			}

            string result;
			string loadedString = "";
			// A default that is not a string becomes "", and this default is returned whenever no
			// resource is loaded.
			if (IsString(cDefault))
			{
				loadedString = (string) cDefault;
			}
			// With fewer than two arguments, or a resource ID that is zero or not numeric, no
			// lookup happens and the default is returned.
			if ((a == null ? 0 : a.Length) < 2)
			{
				result = loadedString;
			}
			else
			{
				uint resourceID = 0;
				if (IsNumeric(nStringID))
				{
					resourceID = (uint) nStringID;
				}
				if (resourceID == 0)
				{
					result = loadedString;
				}
				else
				{
					IntPtr moduleHandle;
					// A pointer argument is used as the module handle directly, and a string is
					// looked up by module name. Any other third argument gives a zero handle,
					// which skips the lookup. With no third argument, GetModuleHandleW(null)
					// supplies the process executable's handle.
					if ((a == null ? 0 : a.Length) > 2)
					{
						if (IsPtr(xModule))
						{
							moduleHandle = (IntPtr) xModule;
						}
						else if (IsString(xModule))
						{
							moduleHandle = GetModuleHandleW((string) xModule);
						}
						else
						{
							moduleHandle = IntPtr.Zero;
						}
					}
					else
					{
						moduleHandle = GetModuleHandleW(null);
					}
					if (moduleHandle.ToInt64() > 0)
					{
						System.Text.StringBuilder sb = new System.Text.StringBuilder(1024);
						// LoadStringW returns the number of characters copied, so only a positive
						// count replaces the default text.
						if (LoadStringW(moduleHandle, resourceID, sb, sb.Capacity + 1) > 0)
						{
							loadedString = sb.ToString();
						}
					}
					result = loadedString;
				}
			}
			
            return result;
		}

		public static string Lower(string s)
		{			
			// ToLower without a culture argument uses the current culture, so some letters can
			// lower differently on machines with different settings.
			string result = s.ToLower();
			return result;
		}

		public static string LowerA(ref string c)
		{			
			// The lowered string is stored back into the caller's variable and also returned.
			c = c.ToLower();
			return c;
		}

		
		public static string LTrim(string s)
		{
            string transVar = s.TrimStart(TrimChars);
            return transVar;
		}
		
		public static string MBAllTrim(string cString)
		{
            string transVar = cString.Trim(TrimChars);
            return transVar;
		}
		
		/// <summary>
		/// The MB-prefixed functions forward to the same routines as the plain ones, so they count
		/// positions and lengths in UTF-16 characters exactly as those do.
		/// </summary>
		public static uint MBAt(string cSearch, string cTarget)
		{
            uint transVar = At(cSearch, cTarget);
            return transVar;
		}
		
		public static uint MBAt3(string cSearch, string cTarget, uint nOffset)
		{
            uint transVar = At3(cSearch, cTarget, nOffset);
            return transVar;
		}
		
		public static uint MBAtLine(string cSearch, string cTarget)
		{
			uint transVar = AtLine(cSearch, cTarget);
            return transVar;
		} 

		public static uint MBAtLine2(string cSearch, string cTarget)
		{
            uint transVar = AtLine(cSearch, cTarget);
            return transVar;
		}
		
		public static string MBLeft(string c, uint nLength)
		{
            string transVar = Left(c, nLength);
            return transVar;
		}

		public static uint MBLen(string s)
		{
            return (uint)s.Length;
		}
		
		public static string MBLTrim(string s)
		{
            string transVar = s.TrimStart(TrimChars);
            return transVar;
		}

		public static uint MBPszLen(__Psz pszC)
		{
			
             uint transVar = 0, nLen = 0;
             byte bCharacter;
             uint i = 0;

            // Counts characters rather than bytes: a byte in 129–159 or 224–252 is taken as the
            // first of a two-byte character, and both bytes are skipped. Bytes 0x41, 0x82, 0xA0
            // count as 2, and a null pointer string gives 0.
            if (pszC != new __Psz((string)null))
			{
				nLen = PszLen(pszC);
				while(i < nLen)
				{
					bCharacter = pszC[i];
					if ((bCharacter >= 129 && bCharacter <= 159) || (bCharacter >= 224 && bCharacter <= 252))
					{
						i += 2;
					}
					else
					{
						i++;
					}
					transVar += 1;
				}
			}
			
			return transVar;
         }
		
		public static uint MBRat(string cSearch, string cTarget)
		{
            uint transVar = RAt(cSearch, cTarget);
            return transVar;
		}
		
		public static uint MBRat2(string cSearch, string cTarget)
		{
            uint transVar = RAt(cSearch, cTarget);
            return transVar;
		}

		public static uint MBRAt3(string cSearch, string cTarget, ushort nOffset)
		{
            uint transVar = RAt3(cSearch, cTarget, nOffset);
            return transVar;
		}
		
		public static string MBRight(string c, uint n)
		{
            string transVar = Right(c, n);
            return transVar;
		}
		
		public static string MBStuff(string cTarget, uint nStart, uint nDelete, string cInsert)
		{
            string transVar = Stuff(cTarget, nStart, nDelete, cInsert);
            return transVar;
		}
		
		[ClipperCallingConvention(new string[]{"c", "nStart", "nLength"})]
		public static string MBSubStr(params __Usual[] a)
		{
			__Usual c = default(__Usual), nStart = default(__Usual), nLength = default(__Usual);
			if (a != null && a.Length > 0)
			{
				c = a[0];
				if (a.Length > 1)
				{
					nStart = a[1];
					if (a.Length > 2)
					{
						nLength = a[2];
					}
				}
			}

            string transVar;
			// The three unpacked values go to SubStr unchanged, so missing arguments arrive as NIL
			// and SubStr decides how to treat them.
			transVar = SubStr(c, nStart, nLength);
			return transVar;
		}
		
		public static string MBSubStr2(string c, uint nStart)
		{
            return SubStr2(c, nStart);
		}

		public static string MBSubStr3(string c, uint nStart, uint nLength)
		{
            string transVar = SubStr3(c, nStart, nLength);
            return transVar;
		}
		
		public static string MBTrim(string s)
		{
            string transVar = s.TrimEnd(TrimChars);
            return transVar;
		}
		
		public static uint MemLines(string c)
		{
			
             uint transVar = 0;
			// The count is one line plus one for each carriage return (13). Line feeds are not
			// counted, and a trailing carriage return still adds a line, so "a\rb\r" gives 3.
			// Empty or null text gives 0.
			if (!(String.IsNullOrEmpty(c)))
			{
				transVar = 1;
				int nLen = c.Length;
				for (int nCnt = 0; nCnt < nLen; nCnt++)
				{
					if (c[nCnt] == (char)13)
						transVar += 1;
				}
			}
			
             return transVar;
         }
		
		public static unsafe string MemoRead(string cFile)
		{
            string transVar;
			
			IntPtr hnd = (IntPtr)0;
            String result = "";
			uint length;
			void* memFile = null;
			try
			{
				
				// A handle of -1 means the open failed, and the result stays "". Otherwise the
				// size is found by seeking to the end and reading the position, and the cursor is
				// rewound so the read starts at byte 0.
				hnd = (IntPtr)FOpen(cFile, 0x0040);
				if (hnd.ToInt32() != -1)
				{
					
					FSeek((void*)hnd, 0, 2);							// cursor to the end
					length = (uint)FTell((void*)hnd);

					FSeek((void*)hnd, 0, 0);							// cursor to the begin
					memFile = MemAlloc(length);
					FRead3((void*)hnd, memFile, length);

					// Mem2String copies the buffer into a managed string, so the unmanaged block
					// can be freed in finally, which also runs when a read throws.
					result = Mem2String(memFile, length);			// copy file in string
				}
			}
			finally
			{
				if (hnd != (IntPtr)0)
					FClose((void*)hnd);
				if ((IntPtr)memFile != IntPtr.Zero)
					MemFree(memFile);
			}
			transVar = result;
            return transVar;
		}

		[ClipperCallingConvention(new string[]{"cTarget", "cReplaceHardCR", "cReplaceSoftCR"})]
		public static string MemoTran(params __Usual[] a)
		{
			__Usual cTarget = default(__Usual), cReplaceHardCR = default(__Usual), cReplaceSoftCR = default(__Usual);
			if (a != null && a.Length > 0)
			{
				cTarget = a[0];
				if (a.Length > 1)
				{
					cReplaceHardCR = a[1];
					if (a.Length > 2)
					{
						cReplaceSoftCR = a[2];
					}
				}
			}
			// Missing replacements default to ";" for CR LF pairs and a single space for the other
			// pair. The checks that follow see the defaulted values, so only arguments that are
			// present but not strings are rejected.
			if (cReplaceHardCR == __Usual._NIL)
			{
				cReplaceHardCR = ";";
			}
			if (cReplaceSoftCR == __Usual._NIL)
			{
				cReplaceSoftCR = " ";
			}
            if (cTarget == __Usual._NIL || !cTarget.IsString)
			{
				throw Error.ArgumentError("MemoTran", "cTarget", 1, new __Array(new __Usual[] { cTarget }));
			}
			if (!cReplaceHardCR.IsString)
			{
				throw Error.ArgumentError("MemoTran", "cReplaceHardCR", 1, new __Array(new __Usual[] { cReplaceHardCR }));
			}
			if (!cReplaceSoftCR.IsString)
			{
				throw Error.ArgumentError("MemoTran", "cReplaceSoftCR", 1, new __Array(new __Usual[] { cReplaceSoftCR }));
			}

            string result;
			string cTemp;
            // CR LF pairs are replaced first, then each Chr(0x8D) followed by a line feed. Chr
            // decodes 0x8D through the ANSI or DOS code page, so the character matched follows the
            // runtime Ansi flag. With the defaults, "a\r\nb" gives "a;b".
            cTemp = ((string)cTarget).Replace("\r\n", (string)cReplaceHardCR);
			result = cTemp.Replace(Chr(0x8D) + "\n", (string)cReplaceSoftCR);
            return result;
		}

	}
}
