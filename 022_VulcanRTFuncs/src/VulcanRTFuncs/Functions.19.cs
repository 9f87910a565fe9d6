/*
 * Most Clipper-convention functions here read their arguments by position from the params array,
 * with a missing entry left as default(__Usual). They replace missing or wrongly typed values with
 * defaults or State settings, forward to the matching VODB function, and call DoError under their
 * own name when that returns false. Dates pass through GetNumber and ConDate, which turn bad
 * digits or impossible days into the empty date, and every time string is built by _TimeString.
 * Memory blocks from MemAlloc carry a header and trailer marker that _MemFindPtr checks, and the
 * string and file helpers move each char as a single byte.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Vulcan;
using Vulcan.Internal;
using Vulcan.Runtime;
using Vulcan.RDD;

namespace VulcanRTFuncs
{
    /// <summary>
    /// Runtime functions that the other Functions files and the libraries call but that no file held:
    /// arrays, strings, numbers, dates and times, memory blocks, low-level file helpers and the
    /// DB/order wrappers that forward to the VODB functions.
    /// </summary>
    public sealed partial class Functions
    {
        /// <summary>
        /// Marker written into both the header and the trailer of every MemAlloc block; _MemFindPtr
        /// accepts a pointer only when the header holds it.
        /// </summary>
        private const uint MEM_MAGIC = 0x4D454D42;

        // the runtime's start-up call, made by the programs for each library they use
        public static void __n9f7b49565799606c48825301()
        {
            InitSettings();
        }

        public static uint SetCPU()
        {
            // Only reports State.CPU; it takes no argument, so it can't change the setting.
            return State.CPU;
        }

        // ---------------------------------------------------------------- arrays

        [ClipperCallingConvention("nElements")]
        public static __Array ArrayNew(params __Usual[] dims)
        {
            // With no dimensions the result is an empty array. Otherwise each __Usual is cast to
            // int, so ArrayNew(2, 3) passes ranks {2, 3} to __ArrayNew.
            if (dims == null || dims.Length == 0)
                return new __Array();
            int[] ranks = new int[dims.Length];
            for (int i = 0; i < dims.Length; i++)
                ranks[i] = (int)dims[i];
            return __Array.__ArrayNew(ranks);
        }

        public static __Array ArrayCreate(uint dwElements)
        {
            return __Array.__ArrayNew((int)dwElements);
        }

        public static __Usual AAdd(__Array a, __Usual x)
        {
            a.Add(x);
            // Returns the added value, not the array.
            return x;
        }

        public static uint AScan(__Array a, __Usual x)
        {
            // Both overloads wrap their arguments for the Clipper-convention AScan, so nStart and
            // nCount take their defaults there.
            return AScan(new __Usual[] { a, x });
        }

        public static uint AScan(__Array a, object x)
        {
            return AScan(new __Usual[] { a, __Usual.op_Implicit(x) });
        }

        public static __Usual AAdd(__Array a, object x)
        {
            return AAdd(a, __Usual.op_Implicit(x));
        }

        public static uint ALen(__Array a)
        {
            // A null array has length 0 here instead of causing an exception.
            return a == null ? 0u : (uint)a.Length;
        }

        public static __Array AClone(__Array a)
        {
            // Deep copy: nested arrays are cloned recursively, and any other element is added to
            // the new array as is. A null array stays null.
            if (a == null)
                return null;
            __Array aNew = new __Array(a.Length);
            for (int i = 0; i < a.Length; i++)
            {
                __Usual u = a.__GetElement(i);
                aNew.Add(u.IsArray ? (__Usual)AClone((__Array)u) : u);
            }
            return aNew;
        }

        public static __Array ADel(__Array a, uint nPosition)
        {
            int n = a.Length;
            // Positions outside 1..n change nothing. Otherwise one element is removed and NIL
            // appended, so the length stays n.
            if (nPosition >= 1 && nPosition <= n)
            {
                a.RemoveAt((int)nPosition);
                a.Add(__Usual._NIL);
            }
            return a;
        }

        public static __Array AIns(__Array a, uint nPosition)
        {
            int n = a.Length;
            // Positions outside 1..n change nothing. Otherwise a NIL is inserted and the element
            // at n + 1 removed, keeping the count at n.
            if (nPosition >= 1 && nPosition <= n)
            {
                a.Insert((int)nPosition, __Usual._NIL);
                a.RemoveAt(n + 1);
            }
            return a;
        }

        public static __Usual ArrayGet(__Array a, uint dwElement)
        {
            // dwElement is 1-based; the - 1 turns it into the 0-based index that __GetElement
            // takes.
            return a.__GetElement((int)dwElement - 1);
        }

        public static __Usual ArrayPut(__Array a, uint dwElement, __Usual u)
        {
            return a.__SetElement(u, (int)dwElement - 1);
        }

        [ClipperCallingConvention("a", "x", "nStart", "nCount")]
        public static uint AScan(params __Usual[] args)
        {
            __Usual a = (args != null && args.Length > 0 ? args[0] : default(__Usual));
            __Usual x = (args != null && args.Length > 1 ? args[1] : default(__Usual));
            __Usual nStart = (args != null && args.Length > 2 ? args[2] : default(__Usual));
            __Usual nCount = (args != null && args.Length > 3 ? args[3] : default(__Usual));
            // A first argument that isn't an array, or an empty array, returns 0 (not found)
            // before the other arguments are looked at.
            uint uiLen = IsArray(a) ? ALen((__Array)a) : 0u;
            if (uiLen == 0u)
                return 0u;
            // Without nCount the whole length is scanned.
            if (!IsNumeric(nCount))
                nCount = uiLen;
            if (!IsNumeric(nStart))
            {
                // A negative nCount with no nStart scans backwards from the last element. Example:
                // for length 5 and nCount -2, nStart becomes 5, the far end 1 and the count 2, so
                // elements 5 and 4 are compared.
                if (nCount < 0)
                {
                    nStart = uiLen;
                    uiLen = 1u;
                    nCount *= -1;
                }
                else
                {
                    nStart = 1;
                }
            }
            // The non-exact (=) comparison is used; uiLen is the end the scan runs towards.
            return ScanElements((__Array)a, x, (uint)nStart, (uint)nCount, false, uiLen);
        }

        // Scans nCount elements from nStart towards uiLast (backwards when nStart lies beyond it).
        // A codeblock is evaluated with each element; any other value is compared, exactly
        // (==) or with the = rules for strings.
        internal static uint ScanElements(__Array a, __Usual x, uint nStart, uint nCount, bool lExact, uint uiLast)
        {
            // Direction depends only on nStart versus uiLast. The loop ends at whichever limit
            // comes first: nCount, the array bounds or uiLast.
            int step = nStart > uiLast ? -1 : 1;
            bool isBlock = x.IsCodeBlock;
            // i is a long so that stepping below 1 ends the loop instead of wrapping around as a
            // uint would.
            for (long i = nStart; nCount > 0 && i >= 1 && i <= a.Length && (step > 0 ? i <= uiLast : i >= uiLast); i += step, nCount--)
            {
                __Usual el = a.__GetElement((int)i - 1);
                bool found;
                // A codeblock is called with the element and its 1-based position, and its result
                // is cast to bool. Otherwise values of different types never match, except that
                // any two numeric types are compared, so an integer 3 can match a float 3.
                if (isBlock)
                    found = (bool)Eval(x, el, (int)i);
                else if (el.UsualType != x.UsualType && !(el.IsNumeric && x.IsNumeric))
                    found = false;
                else if (lExact)
                    found = el == x;
                else
                    found = __Usual.__InexactEquals(el, x);
                if (found)
                    return (uint)i;
            }
            return 0u;
        }

        // ---------------------------------------------------------------- strings and numbers

        public static string Left(string c, uint dwLen)
        {
            if (c == null)
                return null;
            // A length at or beyond the string's length returns c itself; 0 gives an empty string.
            return dwLen >= c.Length ? c : c.Substring(0, (int)dwLen);
        }

        public static string L2Bin(int n)
        {
            // BitConverter uses the machine's byte order, low byte first on little-endian
            // machines, so 258 becomes the chars 2, 1, 0, 0. Each byte becomes one char in 0..255.
            byte[] b = BitConverter.GetBytes(n);
            char[] c = new char[4];
            for (int i = 0; i < 4; i++)
                c[i] = (char)b[i];
            return new string(c);
        }

        public static __Usual Round(__Usual nNumber, int iDec)
        {
            // Non-numeric input raises an argument error for argument 1 instead of returning a
            // value.
            if (!nNumber.IsNumeric)
                throw Error.ArgumentError("VULCANRTFUNCS.FUNCTIONS:ROUND", nameof(nNumber), 1U, SR.GetString("ArgNotNumeric"), new __Array(new __Usual[] { nNumber }));
            if (iDec >= 0)
            {
                // With iDec >= 0, integers come back unchanged; floats are rounded to iDec
                // decimals and keep iDec as their decimals.
                if (nNumber.IsInteger)
                    return nNumber;
                return new __VOFloat(RoundToDecimals((__VOFloat)nNumber, (uint)iDec), iDec);
            }
            // A negative iDec rounds to tens, hundreds and so on. Example: 1234 with -2 gives
            // factor 100; 12.34 rounds to 12, times 100 is 1200. An integer input comes back as a
            // long, a float input as a float with 0 decimals.
            double factor = Math.Pow(10, -iDec);
            double r = RoundToDecimals(new __VOFloat((double)nNumber / factor, 0), 0u) * factor;
            if (nNumber.IsInteger)
                return (__Usual)(long)r;
            return new __VOFloat(r, 0);
        }

        // Str() of a FLOAT without length or decimals: the float's own digits and decimals, or the
        // SetDigit()/SetDecimal() settings when these are fixed.
        public static string Str1(__VOFloat f)
        {
            // Fixed settings win over the float's own format, and a negative decimals count or
            // non-positive digits also fall back to the settings. Example: digits 10 and decimals
            // 2 give length 10 + 2 + 1 = 13, the 1 being the decimal point; with 0 decimals the
            // length is just the digits.
            int nDecimals = (State.Fixed || f.Decimals < 0) ? (int)State.Decimals : f.Decimals;
            int nDigits = (State.DigitFixed || f.Digits <= 0) ? State.Digits : f.Digits;
            uint nLength = (uint)(nDigits + (nDecimals > 0 ? nDecimals + 1 : 0));
            return Str3(f, nLength, (uint)nDecimals);
        }

        // numbers and pointers as eight hex digits, strings as two hex digits a character
        public static string AsHexString(__Usual u)
        {
            // Numbers go through long, then uint, so -1 shows as FFFFFFFF.
            if (u.IsNumeric)
                return ((uint)(long)u).ToString("X8");
            // X8 sets only a minimum width, so a pointer above 32 bits gives more than eight
            // digits.
            if (u.IsPtr)
                return ((long)(IntPtr)u).ToString("X8");
            if (u.IsString)
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                // Only the low byte of each char is written, so "AB" becomes 4142.
                foreach (char c in (string)u)
                    sb.Append(((int)c & 0xFF).ToString("X2"));
                return sb.ToString();
            }
            // Any other type falls back to AsString.
            return AsString(u);
        }

        public static bool IsLong(__Usual u)
        {
            return u.IsLong;
        }

        // a date written in the ANSI form yyyy.mm.dd
        public static __VODate CToDAnsi(string cDate)
        {
            return CToD(cDate, "YYYY.MM.DD");
        }

        // The number of nLen digits at nPos in c, or -1 when they are not all digits.
        internal static int GetNumber(string c, int nPos, int nLen)
        {
            // Null, a negative start or a field running past the end gives -1.
            if (c == null || nPos < 0 || nPos + nLen > c.Length)
                return -1;
            int n = 0;
            for (int i = nPos; i < nPos + nLen; i++)
            {
                char ch = c[i];
                // Blanks are skipped while the value is still 0, so " 7" reads as 7; any other
                // non-digit gives -1.
                if (ch == ' ' && n == 0)
                    continue;
                if (ch < '0' || ch > '9')
                    return -1;
                n = n * 10 + (ch - '0');
            }
            return n;
        }

        // ---------------------------------------------------------------- dates and times

        // A two-digit year is placed in the century that SetEpoch() gives.
        public static __VODate ConDate(uint dwY, uint dwM, uint dwDay)
        {
            // Years 0..99 are placed by the epoch. When EpochCent is 0, both parts come from
            // Epoch: Epoch 1910 gives epochYear 10 and epochCent 2000, so 5 becomes 2005 and 45
            // becomes 1945.
            if (dwY < 100u)
            {
                uint epochYear = State.EpochYear, epochCent = State.EpochCent;
                if (epochCent == 0u)
                {
                    epochYear = State.Epoch % 100u;
                    epochCent = (State.Epoch / 100u + 1u) * 100u;
                }
                dwY += dwY < epochYear ? epochCent : epochCent - 100u;
            }
            // Impossible values such as month 13, day 0 or a day beyond the month's length give
            // the empty date (0).
            if (dwM < 1 || dwM > 12 || dwDay < 1 || dwY < 1 || dwY > 9999 || dwDay > DateTime.DaysInMonth((int)dwY, (int)dwM))
                return new __VODate(0L);
            return new __VODate((int)dwY, (int)dwM, (int)dwDay);
        }

        public static string DToS(__VODate d)
        {
            // The empty date gives eight blanks, the same width as the yyyyMMdd form.
            if (d == new __VODate(0L))
                return "        ";
            return d.ToDateTime().ToString("yyyyMMdd");
        }

        public static __VODate SToD(string cDate)
        {
            // The first eight chars must hold four year, two month and two day digits. Anything
            // shorter or non-numeric gives the empty date, and a year below 100 goes through
            // ConDate's epoch rule.
            if (cDate == null || cDate.Length < 8)
                return new __VODate(0L);
            int y = GetNumber(cDate, 0, 4), m = GetNumber(cDate, 4, 2), d = GetNumber(cDate, 6, 2);
            if (y < 0 || m < 0 || d < 0)
                return new __VODate(0L);
            return ConDate((uint)y, (uint)m, (uint)d);
        }

        public static string ConTime(uint dwHour, uint dwMinute, uint dwSeconds)
        {
            // Follows the SetAMPM() setting and its AM/PM extensions.
            return _TimeString((int)dwHour, (int)dwMinute, (int)dwSeconds, SetAMPM(), GetAMExt(), GetPMExt());
        }

        // 1 for Sunday to 7 for Saturday, 0 for the empty date
        public static uint DoW(__VODate d)
        {
            if (d == new __VODate(0L))
                return 0u;
            // DayOfWeek counts Sunday as 0, hence the + 1.
            return (uint)d.ToDateTime().DayOfWeek + 1u;
        }

        public static string Time()
        {
            DateTime now = DateTime.Now;
            return _TimeString(now.Hour, now.Minute, now.Second, SetAMPM(), GetAMExt(), GetPMExt());
        }

        // seconds since midnight, to the hundredth
        public static __VOFloat Seconds()
        {
            // Rounded to two places and stored with two decimals; the value starts again from 0 at
            // midnight.
            return new __VOFloat(Math.Round(DateTime.Now.TimeOfDay.TotalSeconds, 2), 2);
        }

        public static string NToCMonth(uint dwMonth)
        {
            // Names come from the current culture; numbers outside 1..12 give an empty string.
            return dwMonth >= 1 && dwMonth <= 12 ? System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName((int)dwMonth) : "";
        }

        // 1 for Sunday to 7 for Saturday
        public static string NToCDoW(uint dwDay)
        {
            // dwDay - 1 maps 1 to DayOfWeek.Sunday.
            return dwDay >= 1 && dwDay <= 7 ? System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetDayName((DayOfWeek)(dwDay - 1)) : "";
        }

        // the time from cStartTime to cEndTime (both hh:mm:ss), across midnight when the end is earlier
        public static string ElapTime(string cStartTime, string cEndTime)
        {
            // Fields are read at positions 0, 3 and 6, so any one-character separator works.
            int nStart = GetNumber(cStartTime, 0, 2) * 3600 + GetNumber(cStartTime, 3, 2) * 60 + GetNumber(cStartTime, 6, 2);
            int nEnd = GetNumber(cEndTime, 0, 2) * 3600 + GetNumber(cEndTime, 3, 2) * 60 + GetNumber(cEndTime, 6, 2);
            int nDiff = nEnd - nStart;
            // Example: from 23:00:00 to 01:30:00 gives 5400 - 82800 = -77400, plus 86400 is 9000
            // seconds, shown as 02:30:00.
            if (nDiff < 0)
                nDiff += 24 * 3600;
            // Always in 24-hour form, with no AM/PM extension.
            return _TimeString(nDiff / 3600, nDiff / 60 % 60, nDiff % 60, false, "", "");
        }

        // whole days in a number of seconds
        public static int Days(double nSeconds)
        {
            // The cast truncates towards zero: 90000 seconds give 1, -90000 give -1.
            return (int)(nSeconds / 86400);
        }

        public static double Sin(double n)
        {
            return Math.Sin(n);
        }

        internal static string _TimeString(DateTime dt)
        {
            return _TimeString(dt.Hour, dt.Minute, dt.Second, false, "", "");
        }

        // hh:mm:ss with the SetTimeSep() separator; in 12-hour form with the AM/PM extension.
        internal static string _TimeString(int h, int m, int s, bool lAmPm, string cAM, string cPM)
        {
            // A separator of 0 falls back to the colon.
            char sep = (char)GetTimeSep();
            if (sep == '\0')
                sep = ':';
            string ext = "";
            if (lAmPm)
            {
                // Hour 0 becomes 12 with the AM text and hour 13 becomes 1 with the PM text; the
                // extension follows the seconds with no blank.
                ext = h < 12 ? cAM : cPM;
                h = h % 12;
                if (h == 0)
                    h = 12;
            }
            return h.ToString("00") + sep + m.ToString("00") + sep + s.ToString("00") + ext;
        }

        // ---------------------------------------------------------------- memory blocks

        // A block is a MemBlockStart header, the caller's bytes and a MemBlockEnd trailer.
        [CLSCompliant(false)]
        public static unsafe void* MemAlloc(uint wBytes)
        {
            // Layout is header, wBytes of caller data, trailer; the whole block is zeroed before
            // the markers and size go in.
            int total = sizeof(MemBlockStart) + (int)wBytes + sizeof(MemBlockEnd);
            IntPtr p = Marshal.AllocHGlobal(total);
            byte* pb = (byte*)p;
            for (int i = 0; i < total; i++)
                pb[i] = 0;
            MemBlockStart* start = (MemBlockStart*)pb;
            start->dwMagic = MEM_MAGIC;
            start->dwSize = wBytes;
            MemBlockEnd* end = (MemBlockEnd*)(pb + sizeof(MemBlockStart) + wBytes);
            end->dwMagic = MEM_MAGIC;
            // AllocatedBytes counts only the caller's bytes, not the header and trailer.
            AllocatedBytes += wBytes;
            // The caller gets the address just past the header; _MemFindPtr steps back one header
            // to find the block again.
            return pb + sizeof(MemBlockStart);
        }

        internal static unsafe bool _MemFindPtr(void* p, ref MemBlockStart* memptr)
        {
            if (p == null)
                return false;
            // Stepping back one MemBlockStart from the caller's pointer reaches the header
            // MemAlloc wrote. A null pointer or a missing marker gives false and leaves memptr
            // unchanged.
            MemBlockStart* start = (MemBlockStart*)p - 1;
            if (start->dwMagic != MEM_MAGIC)
                return false;
            memptr = start;
            return true;
        }

        internal static unsafe bool ValidPointer(void* p, ref MemBlockStart* memptr)
        {
            return _MemFindPtr(p, ref memptr);
        }

        [CLSCompliant(false)]
        public static unsafe void* MemCopy(void* pDestination, void* pSource, uint wCount)
        {
            // Both size arguments are wCount, so exactly wCount bytes are copied; the destination
            // pointer is returned.
            System.Buffer.MemoryCopy(pSource, pDestination, wCount, wCount);
            return pDestination;
        }

        [CLSCompliant(false)]
        public static unsafe void* MemMove(void* pDestination, void* pSource, uint wCount)
        {
            // Forwards to MemCopy, so both copy through Buffer.MemoryCopy.
            return MemCopy(pDestination, pSource, wCount);
        }

        [CLSCompliant(false)]
        public static unsafe void* MemSet(void* pMemory, byte bValue, uint wCount)
        {
            byte* p = (byte*)pMemory;
            // Writes byte by byte; a wCount of 0 writes nothing.
            for (uint i = 0; i < wCount; i++)
                p[i] = bValue;
            return pMemory;
        }

        [CLSCompliant(false)]
        public static unsafe void* MemClear(void* pMemory, uint wCount)
        {
            return MemSet(pMemory, 0, wCount);
        }

        [CLSCompliant(false)]
        public static unsafe byte* MemChr(void* pMemory, byte bChar, uint wCount)
        {
            byte* p = (byte*)pMemory;
            // Returns the address of the first byte equal to bChar within wCount bytes, or null.
            for (uint i = 0; i < wCount; i++)
                if (p[i] == bChar)
                    return p + i;
            return null;
        }

        [CLSCompliant(false)]
        public static unsafe int* MemInt(void* pMemory, int iValue, uint wCount)
        {
            int* p = (int*)pMemory;
            // wCount counts ints, not bytes: a count of 3 searches 12 bytes.
            for (uint i = 0; i < wCount; i++)
                if (p[i] == iValue)
                    return p + i;
            return null;
        }

        // the first dwCount characters of c into the memory block, one byte each
        [CLSCompliant(false)]
        public static unsafe void* MemCopyString(void* pDestination, string c, uint dwCount)
        {
            byte* p = (byte*)pDestination;
            // Stops at the shorter of dwCount and the string; only each char's low byte is stored,
            // and no terminating 0 is added.
            for (int i = 0; i < dwCount && i < c.Length; i++)
                p[i] = (byte)(c[i] & 0xFF);
            return pDestination;
        }

        // one character per byte, as ToScratchPsz() writes them
        [CLSCompliant(false)]
        public static unsafe string Mem2String(void* pSource, uint dwCount)
        {
            // A null source gives an empty string; otherwise every byte, zeros included, becomes
            // one char.
            if (pSource == null)
                return "";
            byte* p = (byte*)pSource;
            char[] c = new char[dwCount];
            for (uint i = 0; i < dwCount; i++)
                c[i] = (char)p[i];
            return new string(c);
        }

        // ---------------------------------------------------------------- low-level files

        [CLSCompliant(false)]
        public static unsafe uint FRead3(void* pHandle, void* pBuffer, uint dwCount)
        {
            uint nRead = 0;
            // On failure, FError is set from the system error and 0 is returned. On success,
            // FError is reset to 0, so a caller can tell an error from a short read only through
            // FError.
            if (!ReadFile((IntPtr)pHandle, pBuffer, dwCount, &nRead, null))
            {
                __SetFError();
                return 0;
            }
            FError(0U);
            return nRead;
        }

        [CLSCompliant(false)]
        public static unsafe uint FWrite3(void* pHandle, void* pBuffer, uint dwCount)
        {
            uint nWritten = 0;
            if (!WriteFile((IntPtr)pHandle, pBuffer, dwCount, &nWritten, null))
            {
                __SetFError();
                return 0;
            }
            // FError is cleared on success, as in FRead3.
            FError(0U);
            return nWritten;
        }

        // Writes the first dwCount characters of c, one byte each, converted to OEM when asked.
        internal static unsafe uint WriteFileString(void* pHandle, string c, uint dwCount, bool lAnsi2Oem)
        {
            if (c == null)
                return 0;
            // dwCount is capped at the string length: 10 for a 4-char string writes 4 bytes.
            if (dwCount > c.Length)
                dwCount = (uint)c.Length;
            string s = c.Substring(0, (int)dwCount);
            // The OEM conversion runs before the bytes are taken; each char keeps only its low
            // byte.
            if (lAnsi2Oem)
                s = Ansi2Oem(s);
            byte[] b = new byte[dwCount];
            for (int i = 0; i < dwCount; i++)
                b[i] = (byte)(s[i] & 0xFF);
            // A count of 0 passes a null buffer together with the count 0.
            fixed (byte* p = b)
                return FWrite3(pHandle, dwCount == 0 ? null : p, dwCount);
        }

        internal static unsafe uint _FReadStr(void* pHandle, ref string refC, uint dwCount, bool lOem2Ansi)
        {
            byte[] b = new byte[dwCount];
            uint nRead;
            fixed (byte* p = b)
                nRead = FRead3(pHandle, dwCount == 0 ? null : p, dwCount);
            // The string length follows the bytes actually read, which at the end of the file may
            // be fewer than dwCount.
            char[] c = new char[nRead];
            for (int i = 0; i < nRead; i++)
                c[i] = (char)b[i];
            refC = new string(c);
            if (lOem2Ansi)
                refC = Oem2Ansi(refC);
            return nRead;
        }

        internal static unsafe uint _FReadText(void* pHandle, ref string refC, uint dwCount, bool lOem2Ansi)
        {
            // Text reads are plain string reads here, with no line-end handling.
            return _FReadStr(pHandle, ref refC, dwCount, lOem2Ansi);
        }

        public static unsafe uint FWriteLine(void* pHandle, string c)
        {
            return FWriteLine(pHandle, c, (uint)c.Length);
        }

        public static unsafe uint FWriteLine(void* pHandle, string c, uint dwCount)
        {
            uint n = FWrite(pHandle, c, dwCount);
            // Returns the bytes written for c plus the two for CR LF.
            return n + FWrite(pHandle, "\r\n", 2);
        }

        // Reads up to dwCount bytes (256 when 0) and returns the text before the first CR or LF;
        // the file pointer is left after that line end.
        public static unsafe string FReadLine(void* pHandle, uint dwCount)
        {
            // A count of 0 means a 256-byte read.
            if (dwCount == 0)
                dwCount = 256;
            // The start position is kept so the pointer can be reset to just after the line end.
            int nPos = FTell(pHandle);
            string c = "";
            uint nRead = _FReadStr(pHandle, ref c, dwCount, false);
            if (nRead == 0)
                return "";
            // Example: at position 100, the bytes a, b, CR, LF, c, d give nEnd 2; CR is followed
            // by LF, so nNext is 4, the pointer moves to 104 and "ab" is returned. With no CR or
            // LF among the bytes read, all of them are returned and the pointer stays after them.
            int nEnd = c.IndexOfAny(new char[] { '\r', '\n' });
            if (nEnd >= 0)
            {
                int nNext = nEnd + 1;
                if (c[nEnd] == '\r' && nNext < c.Length && c[nNext] == '\n')
                    nNext++;
                FSeek(pHandle, nPos + nNext, 0U);
                c = c.Substring(0, nEnd);
            }
            return c;
        }

        // ---------------------------------------------------------------- classes and bitmaps

        internal static __Array TypeChain(System.Type t)
        {
            // Names run from the given type up through its base types to Object, the most derived
            // first.
            __Array a = new __Array();
            while (t != null)
            {
                AAdd(a, (__Symbol)t.Name);
                t = t.BaseType;
            }
            return a;
        }

        // Shows the bitmap file in a modal viewer window, stretched to the window when asked.
        internal static unsafe bool DisplayBitmap(void* hWnd, string cFileName, string cTitle, bool lStretch)
        {
            // A missing file returns false without opening a window.
            if (!System.IO.File.Exists(cFileName))
                return false;
            using (System.Drawing.Image image = System.Drawing.Image.FromFile(cFileName))
            using (Form form = new Form())
            {
                form.Text = cTitle;
                // The window is sized to the image; with lStretch the picture is scaled to fill
                // the docked box as the window is resized.
                form.ClientSize = image.Size;
                PictureBox box = new PictureBox();
                box.Dock = DockStyle.Fill;
                box.Image = image;
                box.SizeMode = lStretch ? PictureBoxSizeMode.StretchImage : PictureBoxSizeMode.Normal;
                form.Controls.Add(box);
                // ShowDialog blocks until the window is closed; the using blocks then dispose the
                // form and the image.
                form.ShowDialog();
            }
            return true;
        }

        // ---------------------------------------------------------------- work areas

        public static bool Used()
        {
            // True when a work area is current.
            return RDDBase.CurrentWorkarea != null;
        }

        // The work area number of an alias (0 when it is not open) without selecting it; with no
        // argument the current work area.
        [ClipperCallingConvention("uAlias")]
        public static uint Select(params __Usual[] args)
        {
            __Usual alias = (args != null && args.Length > 0 ? args[0] : default(__Usual));
            // NIL gives the current work area, and a number is returned unchanged without a
            // lookup. A symbol or string is trimmed and resolved to its work area number.
            if (IsNil(alias))
                return VODBGetSelect();
            if (IsNumeric(alias))
                return (uint)alias;
            string cAlias = alias.IsSymbol ? Symbol2String((__Symbol)alias) : (string)alias;
            return ResolveAliasWorkarea(cAlias.Trim());
        }

        public static __Symbol Alias0Sym()
        {
            return (__Symbol)Alias0();
        }

        public static uint LastRec()
        {
            return VODBLastRec();
        }

        public static uint RecNo()
        {
            return (uint)VODBRecno();
        }

        public static string FieldName(uint dwFieldPos)
        {
            string name = "";
            RDDBase area = RDDBase.CurrentWorkarea;
            // Without a current work area the name stays empty.
            if (area != null)
                area.FieldName(dwFieldPos, ref name);
            return name;
        }

        public static uint FieldPosSym(__Symbol sField)
        {
            return FieldPos(Symbol2String(sField));
        }

        [ClipperCallingConvention("uField")]
        public static __Usual FieldGet(params __Usual[] args)
        {
            __Usual uField = (args != null && args.Length > 0 ? args[0] : default(__Usual));
            __Usual value = default(__Usual);
            // A number is taken as the field position; anything else is taken as a field name,
            // converted through AsString.
            uint nPos = IsNumeric(uField) ? (uint)uField : FieldPos(AsString(uField));
            // On failure DoError is called, and value is returned as VODBFieldGet left it.
            if (!VODBFieldGet(nPos, ref value))
                DoError("FIELDGET");
            return value;
        }

        public static bool VODBSkip(int nRecords)
        {
            RDDBase area = CurrentWorkareaOrError("VULCANRTFUNCS.FUNCTIONS:VODBSKIP");
            if (area == null)
                return false;
            // Locking the work area keeps skips from several threads on the same area from
            // interleaving.
            lock (area)
                return area.Skip(nRecords);
        }

        [ClipperCallingConvention("nRecords")]
        public static bool DBSkip(params __Usual[] args)
        {
            __Usual nRecords = (args != null && args.Length > 0 ? args[0] : default(__Usual));
            // A missing or non-numeric count skips one record.
            bool result = VODBSkip(IsNumeric(nRecords) ? (int)nRecords : 1);
            if (!result)
                DoError("DBSKIP");
            return result;
        }

        [ClipperCallingConvention("lNew", "cDriver", "cDataFile", "cAlias", "lShared", "lReadOnly", "aStru", "cDelim", "acRDDs")]
        public static bool DBUseArea(params __Usual[] args)
        {
            __Usual lNew = (args != null && args.Length > 0 ? args[0] : default(__Usual));
            __Usual cDriver = (args != null && args.Length > 1 ? args[1] : default(__Usual));
            __Usual cDataFile = (args != null && args.Length > 2 ? args[2] : default(__Usual));
            __Usual cAlias = (args != null && args.Length > 3 ? args[3] : default(__Usual));
            __Usual lShared = (args != null && args.Length > 4 ? args[4] : default(__Usual));
            __Usual lReadOnly = (args != null && args.Length > 5 ? args[5] : default(__Usual));
            __Usual acRDDs = (args != null && args.Length > 8 ? args[8] : default(__Usual));
            string cFile = (string)cDataFile;
            // Without a non-empty alias, one is derived from the file name by __UniqueAlias.
            string alias = IsString(cAlias) && ((string)cAlias).Length > 0 ? (string)cAlias : __UniqueAlias(cFile);
            // Sharing defaults to the opposite of the Exclusive setting; read-only defaults to
            // false.
            bool lShare = IsLogic(lShared) ? (bool)lShared : !State.Exclusive;
            bool lRO = IsLogic(lReadOnly) && (bool)lReadOnly;
            // The driver list is built from cDriver and acRDDs.
            bool result = VODBUseArea(IsLogic(lNew) && (bool)lNew, new _RDDLIST(__RddList(cDriver, acRDDs)), cFile, alias, lShare, lRO);
            if (!result)
                DoError("DBUSEAREA");
            return result;
        }

        // ---------------------------------------------------------------- orders and drivers

        [ClipperCallingConvention("cOrderBagName", "uOrder", "cExpr", "cbExpr", "lUnique")]
        public static bool OrdCreate(params __Usual[] args)
        {
            __Usual cBag = (args != null && args.Length > 0 ? args[0] : default(__Usual));
            __Usual uOrder = (args != null && args.Length > 1 ? args[1] : default(__Usual));
            __Usual cExpr = (args != null && args.Length > 2 ? args[2] : default(__Usual));
            __Usual cbExpr = (args != null && args.Length > 3 ? args[3] : default(__Usual));
            __Usual lUnique = (args != null && args.Length > 4 ? args[4] : default(__Usual));
            // A missing bag name or expression becomes an empty string; unique defaults to the
            // Unique setting.
            bool result = VODBOrdCreate(IsString(cBag) ? (string)cBag : "", uOrder, IsString(cExpr) ? (string)cExpr : "", cbExpr,
                IsLogic(lUnique) ? (bool)lUnique : State.Unique, null);
            if (!result)
                DoError("ORDCREATE");
            return result;
        }

        [ClipperCallingConvention("uOrder", "cOrderBagName")]
        public static bool OrdDestroy(params __Usual[] args)
        {
            __Usual uOrder = (args != null && args.Length > 0 ? args[0] : default(__Usual));
            __Usual cBag = (args != null && args.Length > 1 ? args[1] : default(__Usual));
            bool result = VODBOrdDestroy(IsString(cBag) ? (string)cBag : "", uOrder);
            if (!result)
                DoError("ORDDESTROY");
            return result;
        }

        [ClipperCallingConvention("cOrderBagName", "uOrder")]
        public static bool OrdListClear(params __Usual[] args)
        {
            __Usual cBag = (args != null && args.Length > 0 ? args[0] : default(__Usual));
            __Usual uOrder = (args != null && args.Length > 1 ? args[1] : default(__Usual));
            bool result = VODBOrdListClear(IsString(cBag) ? (string)cBag : "", uOrder);
            if (!result)
                DoError("ORDLISTCLEAR");
            return result;
        }

        public static bool OrdListRebuild()
        {
            bool result = VODBOrdListRebuild();
            if (!result)
                DoError("ORDLISTREBUILD");
            return result;
        }

        [ClipperCallingConvention("cFor", "cbForCondition", "lAll", "cbWhileCondition", "cbEval", "nInterval", "nStart", "nNext", "nRecord", "lRest", "lDescending")]
        public static bool OrdCondSet(params __Usual[] args)
        {
            // Copying into a fixed 11-entry array lets each slot be read without length checks;
            // extra arguments are dropped.
            __Usual[] a = new __Usual[11];
            if (args != null)
                Array.Copy(args, a, Math.Min(args.Length, 11));
            DBORDERCONDINFO info = new DBORDERCONDINFO();
            info.abFor = IsString(a[0]) ? (string)a[0] : "";
            info.itmCobFor = a[1].IsCodeBlock ? (ICodeblock)(Codeblock)a[1] : null;
            info.fAll = IsLogic(a[2]) && (bool)a[2];
            info.itmCobWhile = a[3].IsCodeBlock ? (ICodeblock)(Codeblock)a[3] : null;
            info.itmCobEval = a[4].IsCodeBlock ? (ICodeblock)(Codeblock)a[4] : null;
            info.lStep = IsNumeric(a[5]) ? (int)a[5] : 0;
            info.lStartRecno = IsNumeric(a[6]) ? (int)a[6] : 0;
            info.lNextCount = IsNumeric(a[7]) ? (int)a[7] : 0;
            info.lRecno = IsNumeric(a[8]) ? (int)a[8] : 0;
            info.fRest = IsLogic(a[9]) && (bool)a[9];
            info.fDescending = IsLogic(a[10]) && (bool)a[10];
            // Any FOR or WHILE condition, eval block, next count, record, rest or descending flag
            // makes the condition active. fAll, the interval and nStart alone do not.
            info.fActive = info.abFor.Length > 0 || info.itmCobFor != null || info.itmCobWhile != null || info.itmCobEval != null
                || info.lNextCount != 0 || info.lRecno != 0 || info.fRest || info.fDescending;
            // The condition is always set as additive.
            info.fAdditive = true;
            return VODBOrdCondSet(info);
        }

        public static string RDDName()
        {
            return VODBRDDName();
        }

        [ClipperCallingConvention("cNewSetting")]
        public static string RDDSetDefault(params __Usual[] args)
        {
            __Usual cNew = (args != null && args.Length > 0 ? args[0] : default(__Usual));
            return VODBRDDSetDefault(IsString(cNew) ? (string)cNew : null);
        }

        [ClipperCallingConvention("nOrdinal", "uNewSetting")]
        public static __Usual RDDInfo(params __Usual[] args)
        {
            __Usual nOrdinal = (args != null && args.Length > 0 ? args[0] : default(__Usual));
            __Usual value = (args != null && args.Length > 1 ? args[1] : default(__Usual));
            // value carries the new setting in and VODBRDDInfo's result back out.
            VODBRDDInfo((int)nOrdinal, ref value);
            return value;
        }

        // the value of an order's DBOI_ information (name, number, key expression)
        private static __Usual OrderValue(uint nOrdinal, __Usual[] args, int nOrderArg)
        {
            // The order argument sits at nOrderArg and the bag name right after it.
            __Usual uOrder = (args != null && args.Length > nOrderArg ? args[nOrderArg] : default(__Usual));
            __Usual cBag = (args != null && args.Length > nOrderArg + 1 ? args[nOrderArg + 1] : default(__Usual));
            __Usual value = default(__Usual);
            VODBOrderInfo(nOrdinal, IsString(cBag) ? (string)cBag : "", uOrder, ref value);
            return value;
        }

        [ClipperCallingConvention("uOrder", "cOrderBagName")]
        public static string OrdName(params __Usual[] args)
        {
            __Usual value = OrderValue((uint)Vulcan.RDD.DBOrderInfo.DBOI_NAME, args, 0);
            // A non-string result gives an empty name.
            return IsString(value) ? (string)value : "";
        }

        [ClipperCallingConvention("uOrder", "cOrderBagName")]
        public static uint OrdNumber(params __Usual[] args)
        {
            __Usual value = OrderValue((uint)Vulcan.RDD.DBOrderInfo.DBOI_NUMBER, args, 0);
            return IsNumeric(value) ? (uint)value : 0u;
        }

        [ClipperCallingConvention("nOrder")]
        public static string IndexKey(params __Usual[] args)
        {
            __Usual value = OrderValue((uint)Vulcan.RDD.DBOrderInfo.DBOI_EXPRESSION, args, 0);
            return IsString(value) ? (string)value : "";
        }

        public static uint IndexOrd()
        {
            // Called with no order argument, so it asks for the current order's number.
            return OrdNumber();
        }

        // Selects an order and returns the name of the order that was in focus before.
        [ClipperCallingConvention("uOrder", "cOrderBagName")]
        public static string OrdSetFocus(params __Usual[] args)
        {
            __Usual uOrder = (args != null && args.Length > 0 ? args[0] : default(__Usual));
            __Usual cBag = (args != null && args.Length > 1 ? args[1] : default(__Usual));
            string previous = "";
            // Failure calls DoError; previous is returned either way, with null turned into an
            // empty string.
            if (!VODBOrdSetFocus(IsString(cBag) ? (string)cBag : "", uOrder, ref previous))
                DoError("ORDSETFOCUS");
            return previous ?? "";
        }

        [ClipperCallingConvention("nOrder", "cOrderBagName")]
        public static bool DBSetOrder(params __Usual[] args)
        {
            __Usual uOrder = (args != null && args.Length > 0 ? args[0] : default(__Usual));
            __Usual cBag = (args != null && args.Length > 1 ? args[1] : default(__Usual));
            string previous = "";
            // Same call as OrdSetFocus, but it returns the success flag instead of the previous
            // name.
            bool result = VODBOrdSetFocus(IsString(cBag) ? (string)cBag : "", uOrder, ref previous);
            if (!result)
                DoError("DBSETORDER");
            return result;
        }

        [ClipperCallingConvention("cIndexFile", "uOrder")]
        public static bool DBSetIndex(params __Usual[] args)
        {
            __Usual cIndex = (args != null && args.Length > 0 ? args[0] : default(__Usual));
            __Usual uOrder = (args != null && args.Length > 1 ? args[1] : default(__Usual));
            bool result = VODBOrdListAdd((string)cIndex, uOrder);
            if (!result)
                DoError("DBSETINDEX");
            return result;
        }

        [ClipperCallingConvention("uArea", "cbKey", "cKey")]
        public static bool DBSetRelation(params __Usual[] args)
        {
            __Usual uArea = (args != null && args.Length > 0 ? args[0] : default(__Usual));
            __Usual cbKey = (args != null && args.Length > 1 ? args[1] : default(__Usual));
            __Usual cKey = (args != null && args.Length > 2 ? args[2] : default(__Usual));
            // A number becomes that work area's alias and a symbol becomes its name, so all three
            // forms reach VODBSetRelation as an alias string.
            string cAlias = IsNumeric(uArea) ? VODBAlias((uint)uArea) : uArea.IsSymbol ? Symbol2String((__Symbol)uArea) : (string)uArea;
            bool result = VODBSetRelation(cAlias, cbKey, IsString(cKey) ? (string)cKey : "");
            if (!result)
                DoError("DBSETRELATION");
            return result;
        }

        [ClipperCallingConvention("nRelation")]
        public static uint DBRSelect(params __Usual[] args)
        {
            __Usual nRelation = (args != null && args.Length > 0 ? args[0] : default(__Usual));
            // Without a number, the first relation is used.
            return VODBRSelect(IsNumeric(nRelation) ? (uint)nRelation : 1u);
        }

        // The driver type registered under this name, its assembly loaded on first use.
        internal static System.Type FindRddType(string rddName)
        {
            // A null, empty or unregistered name gives null.
            if (string.IsNullOrEmpty(rddName))
                return null;
            RegisteredRDD rdd = RegisteredRDD.Find(rddName);
            if (rdd == null)
                return null;
            // Load is called before RddType is read.
            rdd.Load();
            return rdd.RddType;
        }
    }
}
