/*
 * Runtime helper functions for the Functions partial class: binary search over arrays, array
 * display and scanning, numeric helpers, directory and drive utilities, Win32 file-handle I/O,
 * workarea order and BLOB wrappers, and error-handling plumbing. The handle-based file functions
 * go through OpenFileHandle and the three-argument FSeek. These record each outcome with FError,
 * using __SetFError to pass on the last Win32 error. NetErr keeps a flag in Vulcan.Runtime.State
 * that lock, commit and error-defaulting code set and callers read. The VODB functions get the
 * current workarea from CurrentWorkareaOrError and lock it around each RDD call. DoError builds an
 * Error object and hands it to DefError, which either sets NetErr and returns false or throws.
 */
using System.Text;
using System.Runtime.InteropServices;
using System.IO;
using System.Reflection;
using System.Security;
using System;
using Vulcan;
using Vulcan.Internal;
using static Vulcan.Internal.CompilerServices;
using Microsoft.Win32;
using RDD = Vulcan.RDD;
namespace VulcanRTFuncs
{
    public sealed partial class Functions
    {
        /// <summary>
        /// Returns the 1-based position of seekVal in a, or 0 when it is not found, assuming a is
        /// sorted in the order the comparison implies. fAdr and l are 1-based inclusive bounds, so
        /// an empty array skips the loop and returns 0. A codeblock seekVal is evaluated with the
        /// probed element and its numeric result is used as the comparison. Otherwise lExact
        /// selects == or the inexact equality.
        /// </summary>
        internal static uint BinarySearchPosition(__Array a, __Usual seekVal, bool lExact)
        {
            uint retVal; uint fAdr = 1U; uint l = (uint)a.Count; uint middle = default;

            uint lastMiddle = default; int diff = default; uint foundAt = default ; bool isCodeblock; __Usual block;

            isCodeblock = IsCodeBlock(seekVal);
            // Worked trace for [1,3,5,7] searching 7. middle=2 gives fAdr=2. middle=3 gives
            // fAdr=3. middle=3 repeats with a width of 1, so both step to 4. a[3]=7 matches, and
            // the result is 4.
            while (fAdr <= l)
            {
                // Midpoint written as fAdr + (l - fAdr)/2, so the unsigned sum cannot exceed l.
                middle = fAdr + ((l - fAdr) / 2U);
                // The bounds move to middle itself rather than past it, so the same midpoint can
                // come up twice. With exactly two candidates left, stepping both bounds up lets
                // the upper one be probed. Any other repeat means the range cannot shrink further,
                // and the search stops with foundAt still 0.
                if (lastMiddle == middle)
                {
                    if ((l - fAdr) == 1U)
                    {
                        ++middle;
                        ++fAdr;
                    }
                    else
                    {
                        break;
                    }
                }
                lastMiddle = middle;
                // A codeblock result below zero means the target lies before the probed element,
                // above zero means after it, and zero means a match. A non-numeric result only
                // prints "error", and diff keeps its previous value.
                if (isCodeblock)
                {
                    block = Eval(seekVal, new __Usual[] { a[(int)(middle - 1U)] });
                    if (!IsNumeric(block))
                    {
                        QOut("error");
                    }
                    else
                    {
                        diff = (int)block;
                    }
                }
                else if (lExact)
                {
                    // diff is 0 on equality, -1 when seekVal sorts before the element and 1
                    // otherwise. The index middle - 1 converts the 1-based position to the array's
                    // 0-based index.
                    diff = (!(seekVal == a[(int)(middle - 1U)]) ? (seekVal < a[(int)(middle - 1U)] ? -1 : 1) : 0);
                }
                else
                {
                    // Same three-way result as the exact branch, but equality comes from
                    // __Usual.__InexactEquals rather than ==.
                    diff = (__Usual.__InexactEquals(seekVal, a[(int)(middle - 1U)]) != true ? (seekVal < a[(int)(middle - 1U)] ? -1 : 1) : 0);
                }
                // The bounds are narrowed to middle inclusively, which is why the repeat check
                // above is needed to end the loop.
                if (diff < 0)
                {
                    l = middle;
                }
                else if (diff > 0)
                {
                    fAdr = middle;
                }
                else
                {
                    // On a match, the code walks backwards from the element before the match while
                    // elements still compare equal. foundAt then ends on the lowest matching
                    // position at or above fAdr.
                    foundAt = middle;
                    middle--;
                    // The backward walk stops at fAdr, so it never looks below the current lower
                    // bound.
                    while (fAdr <= middle)
                    {
                        if (isCodeblock)
                        {
                            block = Eval(seekVal, new __Usual[] { a[(int)(middle - 1U)] });
                            if (!IsNumeric(block))
                            {
                                QOut("error");
                            }
                            else
                            {
                                diff = (int)block;
                            }
                        }
                        else if (lExact)
                        {
                            diff = (!(seekVal == a[(int)(middle - 1U)]) ? (seekVal < a[(int)(middle - 1U)] ? -1 : 1) : 0);
                        }
                        else
                        {
                            diff = (__Usual.__InexactEquals(seekVal, a[(int)(middle - 1U)]) != true ? (seekVal < a[(int)(middle - 1U)] ? -1 : 1) : 0);
                        }
                        if (!(diff == 0))
                        {
                            break;
                        }
                        foundAt = middle;
                        --middle;
                    }
                    // Setting fAdr past l ends the outer loop once the backward walk has fixed
                    // foundAt.
                    fAdr = l + 1U;
                }
            }
            retVal = foundAt;
            return retVal;
        }

        /// <summary>
        /// Unwraps the usual to its object and defers to IsInstanceOf for the class-name check.
        /// </summary>
        public static bool IsInstanceOfUsual(__Usual o, string cName)
        {
            bool retVal = IsInstanceOf(__Usual.ToObject(o), cName);
            return retVal;
        }

        /// <param name="a">Parameter a of type .__Usual.</param>
        /// <param name="x">Parameter x of type .__Usual default ( null ).</param>
        /// <param name="nStart">Parameter nStart of type .__Usual default ( 1 ).</param>
        /// <param name="nCount">Parameter nCount of type .__Usual.</param>
        [ClipperCallingConvention(new string[] { "a", "x", "nStart", "nCount" })]
        public static uint AScanExact(params __Usual[] args)
        {
            // Clipper-style arguments are positional. Any argument that is missing or beyond
            // args.Length becomes a default (NIL) usual.
            __Usual a = (args != null && args.Length > 0 ? args[0] : default (__Usual));
            __Usual x = (args != null && args.Length > 1 ? args[1] : default (__Usual));
            __Usual nStart = (args != null && args.Length > 2 ? args[2] : default (__Usual));
            __Usual nCount = (args != null && args.Length > 3 ? args[3] : default (__Usual));
            uint retVal = 0U; uint uiLen = 0U;

            // A non-array or an empty array leaves uiLen at 0, and 0 is returned without scanning.
            if (IsArray(a))
            {
                uiLen = (uint)ALen((__Array)a);
            }
            if (uiLen == 0U)
            {
                return retVal;
            }

            // Without a numeric count, the whole array is scanned.
            if (!IsNumeric(nCount))
            {
                nCount = uiLen;
            }

            // A negative count turns into a backward scan only when nStart is omitted. The start
            // becomes the last element, the count is made positive, and uiLen is set to 1 before
            // being passed on. For example, with 5 elements and nCount -2, ScanElements receives
            // start 5, count 2 and 1.
            if (!IsNumeric(nStart))
            {
                if (nCount < 0)
                {
                    nStart = uiLen;
                    uiLen = 1U;
                    nCount *= -1;

                }
                else
                {
                    nStart = 1;
                }
            }
            // The true argument asks ScanElements for exact comparison, which is what sets this
            // apart from a plain scan.
            retVal = ScanElements((__Array)a, x, (uint)nStart, (uint)nCount, true, uiLen);
            return retVal;
        }

         /// <param name="a">Parameter a of type .__Array.</param>
         /// <param name="nSize">Parameter nSize of type uint.</param>
        public static __Array ASize(__Array a, uint nSize)
        {
            // Resizes the array in place and returns that same instance, so the caller's reference
            // sees the new size.
            a.Resize((int)nSize);
            __Array retVal = a;
            return retVal;
        }

         /// <param name="a">Parameter a of type .__Array.</param>
        public static __Usual ATail(__Array a)
        {
            // An empty array returns the default usual (NIL) instead of throwing.
            __Usual retVal; int cnt = a.Count; __Usual item = default;
            if (cnt > 0)
            {
                item = a[cnt - 1];
            }
            retVal = item;
            return retVal;
        }

         /// <param name="nValue">Parameter nValue of type .__Usual.</param>
        public static __Usual Floor(__Usual nValue)
        {
            __Usual retVal;
            // Integers are already whole and are returned unchanged.
            if (nValue.IsInteger)
            {
                retVal = nValue;
            }
            else if (nValue.IsFloat)
            {
                // Floats are floored toward negative infinity and returned as an int when the
                // result fits, or as a double otherwise. For example, 3.7 gives 3, -2.5 gives -3,
                // and 1e10 stays a double. Because the value is already floored, Convert.ToInt32
                // does no further rounding.
                double dValue = (double)nValue;
                dValue = Math.Floor(dValue);
                if (dValue <= int.MaxValue && dValue >= int.MinValue)
                {
                    retVal = Convert.ToInt32(dValue);
                }
                else
                {
                    retVal = dValue;
                }
            }
            else
            {
                // Any non-numeric usual raises an argument error naming parameter 1.
                throw Error.ArgumentError("VULCANRTFUNCS.FUNCTIONS:FLOOR", nameof(nValue), (uint)1U, SR.GetString("ArgNotNumeric"), new __Array(new __Usual[] { nValue })); 
            }
            return retVal;
        }

        /// <param name="aTest">Parameter aTest of type .__Usual.</param>
        /// <param name="cName">Parameter cName of type .__Usual default ( "a" ).</param>
        [ClipperCallingConvention(new string[] { "aTest", "cName" })]
        public static uint ShowArray(params __Usual[] args)
        {
            // cName defaults to "a" when NIL, so top-level lines look like "a[1] = ...".
            __Usual aTest = (args != null && args.Length > 0 ? args[0] : default (__Usual));
            __Usual cName = (args != null && args.Length > 1 ? args[1] : default (__Usual));
            uint retVal; uint n; uint uiLen; __Usual item; uint type;
            string s0 = "a"; string name = "";

            if (cName == __Usual._NIL)
            {
                cName = "a";
            }
            // aTest is cast to an array, so the caller must pass one. The return value is the
            // number of top-level elements printed.
            uiLen = (uint)ALen((__Array)aTest);
            n = 1U;
            while (n <= uiLen)
            {
                // Builds the indexed name first, such as "a[2]". For elements of UsualType 5, this
                // name is kept and used as the prefix when recursing, so nested lines read
                // "a[2][1] = ...".
                s0 = (string)(cName + ("[" + NTrim(n) + "]"));
                item = ((__Array)aTest)[(int)(n - 1U)];
                type = (uint)UsualType(item);
                if (type == 5)
                {
                    name = s0;
                }
                // Each element is printed as "name = value (type)" using AsString and ValType.
                s0 += " = ";
                s0 += AsString(item);
                s0 += " (";
                s0 += ValType(item);
                s0 += ")";
                
                QOut(s0);
                
                // Recursion prints the nested elements under the indexed name. The nested call's
                // return value is ignored.
                if (type == 5)
                {
                    ShowArray(item, name);
                }
                ++n;
            }
            retVal = uiLen;
            return retVal;
        }

        public static string CurDrive()
        {
            string retVal; char chr;
            string result = "";
            // Takes the current directory and keeps only the text before the volume separator. For
            // example, "C:\work" yields "C". If no separator is present, the whole directory path
            // is returned.
            result = System.IO.Directory.GetCurrentDirectory();
            chr = Path.VolumeSeparatorChar;
            int pos = result.IndexOf(chr);
            if (pos >= 0)
            {
                result = result.Substring(0,pos);
            }
            retVal = result;
            return retVal;
        }

        /// <param name="ptrFunc">Parameter ptrFunc of type unsafe void*.</param>
        [Obsolete("'_RegisterExit()' is not supported.  Use an event handler added to the AppDomain.CurrentDomain:ProcessExit event instead", true)]
        public unsafe static bool _RegisterExit(void* ptrFunc)
        {
            bool retVal;
            retVal = false;
            return retVal;
        }

        /// <param name="c">Parameter c of type string.</param>
        public static int DirChange(string c)
        {
            // Returns 0 on success and -1 when SetCurrentDirectory throws for any reason.
            int retVal; int fResult = 0;
            try
            {
                EnterBeginSequence();
                // The inner finally guarantees ExitBeginSequence runs even when
                // SetCurrentDirectory throws. The outer catch then turns that exception into -1.
                try
                {
                    System.IO.Directory.SetCurrentDirectory(c);
                }
                finally
                {
                    ExitBeginSequence();
                }
            }
            catch
            {
                fResult = -1;
            }
            retVal = fResult;
            return retVal;
        }

        /// <summary>
        /// Appends one directory row of the form {name, 0, LastWriteTime date, time string,
        /// attributes} to aReturn, but only if the directory exists and passes the attribute
        /// filter. Any exception is swallowed, so nothing is added on failure.
        /// </summary>
        internal static void AddDirectoryEntry(__Array aReturn, string cDirectory, uint dwAttributes, string cName)
        {
            // cName, when not null, replaces the directory's own name in the row.
            DirectoryInfo oDir = null; __VODate odate; string s0; string cAttr = ""; bool lAdd;
            try
            {
                oDir = new DirectoryInfo((string)cDirectory);
                if (oDir.Exists)
                {
                    cAttr = "";
                    lAdd = true;
                    // Read-only adds "R" but never filters the entry out.
                    if ((oDir.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                    {
                        cAttr += "R";
                    }
                    // A hidden directory is kept only when bit 2 of dwAttributes is set. lAdd,
                    // once false, stays false for the later checks.
                    if ((oDir.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden)
                    {
                        cAttr += "H";
                        if (lAdd)
                        {
                            lAdd = ((dwAttributes & 2) == 2);
                        }
                    }
                    // A system directory is kept only when bit 4 of dwAttributes is set. For
                    // example, a hidden system directory needs dwAttributes 6 to be listed, and
                    // then gets "HSD".
                    if ((oDir.Attributes & FileAttributes.System) == FileAttributes.System)
                    {
                        cAttr += "S";
                        if (lAdd)
                        {
                            lAdd = ((dwAttributes & 4) == 4);
                        }
                    }
                    // "D" is always appended last for included entries. The size column is fixed
                    // at 0 for directories.
                    if (lAdd)
                    {
                        cAttr += "D";
                        odate = (__VODate)oDir.LastWriteTime;
                        s0 = ConTime((uint)oDir.LastWriteTime.Hour, (uint)oDir.LastWriteTime.Minute, (uint)oDir.LastWriteTime.Second);
                        AAdd(aReturn, new __Array(new __Usual[] {(cName == null ? oDir.Name : cName) , 0, odate , s0 , cAttr}));    
                    }
                }
            }
            catch
            {
                ;
            }
        }

        /// <param name="c">Parameter c of type string.</param>
        public static int DirMake(string c)
        {
            // Returns 0 if CreateDirectory succeeds and -1 on any exception, with the same
            // begin-sequence bracketing as DirChange.
            int retVal; int fResult = 0;
            try
            {
                EnterBeginSequence();
                try
                {
                    System.IO.Directory.CreateDirectory(c);
                }
                finally
                {
                    ExitBeginSequence();
                }
            }
            catch
            {
                fResult = -1;
            }
            retVal = fResult;
            return retVal;
        }

        /// <param name="c">Parameter c of type string.</param>
        public static bool DiskChange(string c)
        {
            bool retVal;
            // Normalizes a drive spec to a root path before changing to it. "C:" becomes "C:\",
            // "C" becomes "C:\", and "D:\" is left as is. The first character access requires a
            // non-empty string.
            if (c[c.Length - 1] == Path.VolumeSeparatorChar)
            {
                c += Path.DirectorySeparatorChar.ToString();
            }
            if (c[c.Length - 1] != Path.DirectorySeparatorChar)
            {
                c += (Path.VolumeSeparatorChar.ToString()) + Path.DirectorySeparatorChar.ToString();
            }
            // Returns true only when DirChange reports 0.
            retVal = DirChange(c) == 0;
            return retVal;
        }

        public static long DiskFree()
        {
            long retVal;
            // Free space on the drive named by CurDrive, such as "C".
            retVal = DiskFree(CurDrive());
            return retVal;
        }

        /// <param name="nDrive">Parameter nDrive of type uint.</param>
        public static long DiskFree(uint nDrive)
        {
            long retVal;
            // nDrive is 1-based: 1 maps to "a" and 3 maps to "c".
            retVal = DiskFree((((char)('a' + nDrive - 1U))).ToString());
            return retVal;
        }

        /// <param name="cDrive">Parameter cDrive of type string.</param>
        public static long DiskFree(string cDrive)
        {
            long retVal;
            // TotalFreeSpace counts all free bytes on the volume, not only those available to the
            // current user.
            retVal = new DriveInfo(cDrive).TotalFreeSpace;
            return retVal;
        }

        /// <param name="c">Parameter c of type string.</param>
        public static bool IsAlNum(string c)
        {
            // Tests only the first character. A null or empty string gives false.
            bool retVal; bool isLetterOrDigit = default ;
            if (!string.IsNullOrEmpty(c))
            {
                isLetterOrDigit = char.IsLetterOrDigit(c, 0);
            }
            retVal = isLetterOrDigit;
            return retVal;
        }
        /// <param name="c">Parameter c of type .__Psz.</param>
        public static bool IsAlNum(__Psz c)
        {
            bool retVal; bool isLetterOrDigit = default ;
            // A psz equal to a null psz gives false. Otherwise the first byte is widened to a char
            // and tested.
            if (c != new __Psz((string)null))
            {
                isLetterOrDigit = char.IsLetterOrDigit((char)c[0U]);
            }
            retVal = isLetterOrDigit;
            return retVal;
        }

        public static string DiskName()
        {
            string retVal;
            // Returns the same drive text as CurDrive.
            retVal = CurDrive();
            return retVal;
        }

        /// <param name="cOrdBag">Parameter cOrdBag of type string.</param>
        /// <param name="uOrder">Parameter uOrder of type .__Usual.</param>
        public static bool VODBOrdListAdd(string cOrdBag, __Usual uOrder)
        {
            bool retVal; bool result = false;
            // Gets the current workarea, or raises an error tagged with this function's name. A
            // null result skips the call and returns false.
            RDD.RDDBase oRDD = CurrentWorkareaOrError("VULCANRTFUNCS.FUNCTIONS:VODBORDLISTADD") ;
            if (oRDD != null)
            {
                // Clears the shared NetErr flag before the attempt.
                NetErr(false);
                // An empty or null bag name records error 1008 for argument 1 and returns false
                // without touching the RDD.
                if (string.IsNullOrEmpty(cOrdBag))
                {
                    SetErrorInfoWithArgs("VULCANRTFUNCS.FUNCTIONS:VODBORDLISTADD", 1008U, "cOrdBag", 1U, new __Array(new __Usual[] {cOrdBag}));
                }
                else
                {
                    RDD.DBORDERINFO oDbOrderInfo = new RDD.DBORDERINFO();
                    oDbOrderInfo.sBagName = cOrdBag;
                    // A NIL order means every tag in the bag is added. Otherwise the unwrapped
                    // order value selects the tag.
                    if (IsNil(uOrder))
                    {
                        oDbOrderInfo.fAllTags = true;
                    }
                    else
                    {
                        oDbOrderInfo.itmOrder = __Usual.ToObject(uOrder);
                    }
                    // Locking the RDD instance serializes this call with the other VODB functions
                    // that lock the same workarea.
                    lock (oRDD)
                    {
                        result = oRDD.OrderListAdd(oDbOrderInfo, oDbOrderInfo.sBagName);
                    }
                }
            }
            retVal = result;
            return retVal;
        }

        /// <param name="dwAttributes">Parameter dwAttributes of type uint.</param>
        public static string FAttr2String(uint dwAttributes)
        {
            string retVal;
            string cAttr = "";
            // Letters are emitted in the fixed order D, V, A, H, R, S, regardless of bit order.
            // For example, 0x21 (32 | 1) gives "AR".
            if ((dwAttributes & 16) == 0x10)
            {
                cAttr += "D";
            }
            if ((dwAttributes & 8) == 0x8)
            {
                cAttr += "V";
            }
            if ((dwAttributes & 32) == 0x20)
            {
                cAttr += "A";
            }
            if ((dwAttributes & 2) == 0x2)
            {
                cAttr += "H";
            }
            if ((dwAttributes & 1) == 0x1)
            {
                cAttr += "R";
            }
            if ((dwAttributes & 4) == 0x4)
            {
                cAttr += "S";
            }
            retVal = cAttr;
            return retVal;
        }

        /// <param name="pHandle">Parameter pHandle of type unsafe void*.</param>
        [SuppressUnmanagedCodeSecurity()]
        public unsafe static bool FCommit(void* pHandle)
        {
            bool retVal; bool lResult;
            // Flushes the OS buffers for the raw handle through the Win32 FlushFileBuffers call. A
            // failure sets NetErr to true, and a success clears it.
            lResult = FlushFileBuffers((IntPtr)pHandle);
            NetErr(!lResult);
            retVal = lResult;
            return retVal;
        }

        /// <param name="cSource">Parameter cSource of type string.</param>
        /// <param name="cTarget">Parameter cTarget of type string.</param>
        public static bool FCopy(string cSource, string cTarget)
        {
            bool retVal;
            // The two-argument form always overwrites an existing target.
            retVal = FCopy(cSource, cTarget, true);
            return retVal;
        }

        /// <param name="cSource">Parameter cSource of type string.</param>
        /// <param name="cTarget">Parameter cTarget of type string.</param>
        /// <param name="lOverWrite">Parameter lOverWrite of type bool.</param>
        public static bool FCopy(string cSource, string cTarget, bool lOverWrite)
        {
            bool retVal; bool lResult = false;

            try
            {
                // Any exception from File.Copy, such as a missing source or an existing target
                // with lOverWrite false, produces false.
                System.IO.File.Copy(cSource, cTarget, lOverWrite);
                lResult = true;
            }
            catch
            {
                ;
            }
            retVal = lResult;
            return retVal;
        }

        /// <summary>
        /// Tries to delete cSubKey under the fixed application key, first in LocalMachine and then
        /// in CurrentUser. Each attempt's exceptions are swallowed, and each opened key is closed
        /// in its finally block.
        /// </summary>
        public static bool DeleteRTRegKey(string cSubKey)
        {
            bool retVal;
            RegistryKey key = null;
            
            try
            {
                key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\ComputerAssociates\CA-Visual Objects Applications",true);
                if (key != (RegistryKey)(null))
                {
                    key.DeleteSubKey(cSubKey);
                }
            }
            catch
            {
                ;
            }
            finally
            {
                if (key != (RegistryKey)(null))
                {
                    key.Close();
                }
            }
            
            // key is reused here, so after this block it refers to the CurrentUser key, or still
            // to the first one if OpenSubKey throws.
            try
            {
                key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\ComputerAssociates\CA-Visual Objects Applications",true);
                if (key != (RegistryKey)(null))
                {
                    key.DeleteSubKey(cSubKey);
                }
            }
            catch
            {
                ;
            }
            finally
            {
                if (key != (RegistryKey)(null))
                {
                    key.Close();
                }
            }
            
            // The result only shows whether key is non-null after the second attempt. It does not
            // show whether either DeleteSubKey succeeded.
            retVal = key != (RegistryKey)(null);
            return retVal;
        }

        public unsafe static void* FCreate(string cFile)
        {
            void* retVal;
            // Attribute 0 is passed through to the attribute-taking overload.
            retVal = FCreate(cFile, 0U);
            return retVal;
        }

        /// <param name="cFile">Parameter cFile of type string.</param>
        /// <param name="dwAttributes">Parameter dwAttributes of type uint.</param>
        public unsafe static void* FCreate(string cFile, uint dwAttributes)
        {
            // Passes mode value 0x1000 with the caller's attributes. FOpen, by contrast, passes
            // its argument as the mode with attributes 0.
            void* retVal; VulcanFileMode oFM = new VulcanFileMode(0x1000U, dwAttributes);
            retVal = OpenFileHandle(cFile, oFM);
            return retVal;
        }

        /// <param name="cFile">Parameter cFile of type string.</param>
        /// <param name="dwAttributes">Parameter dwAttributes of type int.</param>
        public unsafe static void* FCreate(string cFile, int dwAttributes)
        {
            // The int overload reinterprets the value as uint before building the mode.
            void* retVal; VulcanFileMode oFM = new VulcanFileMode(0x1000U, (uint)dwAttributes);
            retVal = OpenFileHandle(cFile, oFM);
            return retVal;
        }

        /// <param name="cFile">Parameter cFile of type string.</param>
        /// <param name="uAttributes">Parameter uAttributes of type .__Usual.</param>
        public unsafe static void* FCreate(string cFile, __Usual uAttributes)
        {
            // GetFAttr accepts either a letter string such as "RH" or a number, and NIL becomes 0.
            void* retVal; VulcanFileMode oFM = new VulcanFileMode(0x1000U, GetFAttr(uAttributes));
            retVal = OpenFileHandle(cFile, oFM);
            return retVal;
        }
        /// <param name="cFile">Parameter cFile of type string.</param>
        /// <param name="dwAttributes">Parameter dwAttributes of type uint.</param>
        public unsafe static void* FCreate2(string cFile, uint dwAttributes)
        {
            void* retVal;
            // Forwards unchanged to FCreate.
            retVal = FCreate(cFile, dwAttributes);
            return retVal;
        }

        /// <param name="cFile">Parameter cFile of type string.</param>
        /// <param name="dwAttributes">Parameter dwAttributes of type uint.</param>
        public unsafe static void* FOpen2(string cFile, uint dwAttributes)
        {
            void* retVal;
            // Forwards unchanged to FOpen, where dwAttributes acts as the open mode.
            retVal = FOpen(cFile, dwAttributes);
            return retVal;
        }

        /// <param name="wLow">Parameter wLow of type ushort.</param>
        /// <param name="wHigh">Parameter wHigh of type ushort.</param>
        public static int MakeLong(ushort wLow, ushort wHigh)
        {
            int retVal;
            // The high word goes to bits 16 to 31 and the low word to bits 0 to 15. For example,
            // wLow 0x1234 and wHigh 0x0001 give 0x00011234. A wHigh of 0x8000 or more makes the
            // int negative.
            retVal = wHigh << 16 | wLow;
            return retVal;
        }

        internal static void __SetFError()
        {
            // Reads the error of the most recent platform call, so it is only meaningful right
            // after the failing call.
            FError((uint) Marshal.GetLastWin32Error());
        }

        internal unsafe static __Psz ToScratchPsz(string s)
        {
            __Psz retVal; int len; byte* p0; int i;
            len = s.Length;
            // Sizes the runtime's scratch buffer to len + 1 to leave room for the terminating zero
            // byte. The returned psz points into that shared buffer.
            Vulcan.Runtime.State.ScratchDataSize = (int)(len + 1);
            p0 = Vulcan.Runtime.State.ScratchData;
            i = 0;
            while (i <= len - 1)
            {
                // Keeps only the low byte of each char. For example, 'A' (0x41) stays 0x41, and
                // U+0141 becomes 0x41.
                p0[i] = (byte)(s[i] & 0xFF);
                ++i;
            }
            p0[len] = (byte)(0);
            retVal = new __Psz((IntPtr) p0);
            return retVal;
        }

        public static uint RecCount()
        {
            uint retVal;
            // Same value as VODBLastRec for the current workarea.
            retVal = VODBLastRec();
            return retVal;
        }

        /// <param name="pHandle">Parameter pHandle of type unsafe void*.</param>
        public unsafe static bool FEof(void* pHandle)
        {
            bool retVal; bool lRes; int x; int y;
            // Saves the current position, then seeks to the end (origin 2). At EOF the two offsets
            // are equal.
            x = FTell(pHandle);
            y = FSeek(pHandle, 0, 2U);
            lRes = x == y;
            // When not at the end, the saved position is restored so the check has no visible
            // effect. For example, a 100-byte file at position 40 returns false and is left at 40.
            if (!lRes)
            {
                FSeek(pHandle, x, 0U);
            }
            retVal = lRes;
            return retVal;
        }

        /// <param name="cFile">Parameter cFile of type string.</param>
        public static bool FErase(string cFile)
        {
            bool retVal;
            try
            {
                // Any exception gives false. File.Delete does not throw when the file is missing,
                // so a missing file gives true.
                System.IO.File.Delete(cFile);
                retVal = true;
            }
            catch
            {
                retVal = false;
            }
            return retVal;
        }

        /// <param name="nFieldPos">Parameter nFieldPos of type uint.</param>
        /// <param name="cFile">Parameter cFile of type string.</param>
        public static bool VODBFileGet(uint nFieldPos, string cFile)
        {
            bool retVal; bool result = false;
            RDD.RDDBase oRDD = CurrentWorkareaOrError("VULCANRTFUNCS.FUNCTIONS:VODBFILEGET") ;
            if (oRDD != null)
            {
                // Field positions are 1-based for callers and 0-based for the RDD.
                result = oRDD.GetValueFile(nFieldPos - 1U, cFile);
            }
            retVal = result;
            return retVal;
        }

        /// <param name="cOrdBag">Parameter cOrdBag of type string.</param>
        /// <param name="uOrder">Parameter uOrder of type .__Usual.</param>
        /// <param name="previousOrder">Parameter previousOrder of type ref string.</param>
        public static bool VODBOrdSetFocus(string cOrdBag, __Usual uOrder, ref string previousOrder)
        {
            bool retVal; bool result = false;
            RDD.RDDBase oRDD = CurrentWorkareaOrError("VULCANRTFUNCS.FUNCTIONS:VODBORDSETFOCUS") ;
            // Without a workarea, previousOrder is set to "" and the result is false.
            if (oRDD == null)
            {
                previousOrder = "";
            }
            else
            {
                RDD.DBORDERINFO oDbOrderInfo = new RDD.DBORDERINFO();
                oDbOrderInfo.itmOrder = __Usual.ToObject(uOrder);
                // An empty bag name leaves sBagName unset, so the RDD picks the bag.
                if (!string.IsNullOrEmpty(cOrdBag))
                {
                    oDbOrderInfo.sBagName = cOrdBag;
                }
                lock(oRDD)
                {
                    result = oRDD.OrderListFocus(oDbOrderInfo);
                }
                // The RDD returns the order that was active before the change in itmResult, and it
                // is handed back through the ref parameter.
                previousOrder = (string) oDbOrderInfo.itmResult;
            }
            retVal = result;
            return retVal;
        }

        /// <param name="i">Parameter i of type int.</param>
        public static int SwapLong(int i)
        {
            int retVal;
            // Swaps the 16-bit halves. The mask drops the sign bits that the arithmetic right
            // shift brings in for negative values. For example, 0x12345678 becomes 0x56781234.
            retVal = i << 16 | (i >> 16) & 0xFFFF;
            return retVal;
        }

        /// <param name="uVar">Parameter uVar of type ref .__Usual.</param>
        /// <param name="uValue">Parameter uValue of type .__Usual.</param>
        public static void Default(ref __Usual uVar, __Usual uValue)
        {

            // Only a NIL variable receives uValue. Any other value, including empty strings and
            // zero, is kept.
            if (((__Usual)(uVar)).IsNil)
            {
                uVar = uValue;
            }
        }

        /// <param name="pHandle">Parameter pHandle of type unsafe void*.</param>
        /// <param name="lOffset">Parameter lOffset of type int.</param>
        /// <param name="dwLength">Parameter dwLength of type uint.</param>
        [SuppressUnmanagedCodeSecurity()]
        public unsafe static bool FFLock(void* pHandle, int lOffset, uint dwLength)
        {
            // Locks dwLength bytes from lOffset with both high dwords set to 0. Success clears
            // NetErr and FError, and failure sets NetErr and stores the Win32 error.
            bool retVal; bool lRes = LockFile((IntPtr)pHandle, (uint)lOffset, 0U, dwLength, 0U);
            if (!lRes)
            {
                NetErr(true);
                __SetFError();
            }
            else
            {
                NetErr(false);
                FError(0U);
            }		
            retVal = lRes;
            return retVal;
        }
    
        /// <param name="pHandle">Parameter pHandle of type unsafe void*.</param>
        public unsafe static void FFlush(void* pHandle)
        {

            // FFlush is a flush through FCommit, so it also updates NetErr.
            FCommit (pHandle);
        }

        /// <param name="pHandle">Parameter pHandle of type unsafe void*.</param>
        /// <param name="c">Parameter c of type string.</param>
        public unsafe static uint FWrite(void* pHandle, string c)
        {
            uint retVal;
            // Writes the whole string by passing its length as the count.
            retVal = FWrite(pHandle, c, (uint) c.Length);
            return retVal;
        }
        /// <param name="pHandle">Parameter pHandle of type unsafe void*.</param>
        /// <param name="c">Parameter c of type string.</param>
        /// <param name="dwCount">Parameter dwCount of type uint.</param>
        public unsafe static uint FWrite(void* pHandle, string c, uint dwCount)
        {
            uint retVal;
            // The final false selects the non-text mode of WriteFileString. The FWriteText
            // variants pass a computed flag instead.
            retVal = WriteFileString(pHandle, c, dwCount, false);
            return retVal;
        }

        /// <param name="pHandle">Parameter pHandle of type unsafe void*.</param>
        /// <param name="dwCount">Parameter dwCount of type uint.</param>
        public unsafe static string FGets2(void* pHandle, uint dwCount)
        {
            string retVal;
            // Forwards unchanged to FGets.
            retVal = FGets(pHandle, dwCount);
            return retVal;
        }

        public unsafe static void* FOpen(string cFile)
        {
            void* retVal;
            // Mode 0 is used when no mode is given.
            retVal = FOpen(cFile, 0U);
            return retVal;
        }

        public unsafe static void* FOpen(string cFile, uint dwAttributes)
        {
            // dwAttributes is used as the open mode here and the file attributes are 0, which is
            // the reverse of FCreate's argument placement.
            void* retVal; VulcanFileMode oFM = new VulcanFileMode(dwAttributes, 0U);
            retVal = OpenFileHandle(cFile, oFM);
            return retVal;
        }

        public static string FPathName()
        {
            string retVal;
            // Returns the path stored in the runtime state, as set by other runtime code.
            retVal = Vulcan.Runtime.State.FPathName;
            return retVal;
        }

        /// <param name="pHandle">Parameter pHandle of type unsafe void*.</param>
        public unsafe static string FReadLine(void* pHandle)
        {
            string retVal;
            // Passes 0 as the second argument to the two-argument FReadLine.
            retVal = FReadLine(pHandle, 0U);
            return retVal;
        }

        /// <param name="pHandle">Parameter pHandle of type unsafe void*.</param>
        public unsafe static uint FRewind(void* pHandle)
        {
            uint retVal;
            // Seeks to offset 0 from the start and returns the new position.
            retVal = (uint)FSeek(pHandle, 0, 0U);
            return retVal;
        }

        /// <param name="pHandle">Parameter pHandle of type unsafe void*.</param>
        /// <param name="lOffset">Parameter lOffset of type int.</param>
        public unsafe static uint FSeek(void* pHandle, int lOffset)
        {
            uint retVal;
            // The two-argument form always seeks from the start of the file.
            retVal = (uint)FSeek(pHandle, lOffset, 0U);
            return retVal;
        }

        /// <param name="pHandle">Parameter pHandle of type unsafe void*.</param>
        /// <param name="lOffset">Parameter lOffset of type int.</param>
        /// <param name="dwOrigin">Parameter dwOrigin of type uint.</param>
        [SuppressUnmanagedCodeSecurity()]
        public unsafe static int FSeek(void* pHandle, int lOffset, uint dwOrigin)
        {
            // Origin follows SetFilePointer: 0 is the start, 1 the current position and 2 the end.
            // The high-part pointer is null, so only 32-bit positions are used, and 0xFFFFFFFF
            // signals failure.
            int retVal; uint uiResult = SetFilePointer((IntPtr)pHandle, lOffset, (IntPtr) 0, dwOrigin);
            if (uiResult == 0xFFFFFFFF)
            {
                __SetFError();
            }
            else
            {
                FError(0U);
            }
            // On failure the method returns -1 after FError has recorded the Win32 error.
            retVal = (int)uiResult;
            return retVal;
        }

        public unsafe static int FSeek3(void* pHandle, int lOffset, uint dwOrigin)
        {
            int retVal;
            // Forwards unchanged to the three-argument FSeek.
            retVal = FSeek(pHandle, lOffset, dwOrigin);
            return retVal;
        }
        /// <param name="pHandle">Parameter pHandle of type unsafe void*.</param>
        public unsafe static int FTell(void* pHandle)
        {
            int retVal;
            // A zero-offset seek from the current position reports the position without moving it.
            retVal = FSeek(pHandle, 0, 1U);
            return retVal;
        }

        /// <param name="n">Parameter n of type short.</param>
        public static short AbsShort(short n)
        {
            short retVal;
            // Math.Abs throws an OverflowException for short.MinValue, because its positive value
            // does not fit.
            retVal = (short) Math.Abs(n);
            return retVal;
        }

        /// <param name="pHandle">Parameter pHandle of type unsafe void*.</param>
        /// <param name="c">Parameter c of type string.</param>
        public unsafe static uint FWriteText(void* pHandle, string c)
        {
            uint retVal;
            // The text flag passed to WriteFileString is true exactly when SetAnsi() returns
            // false.
            retVal = WriteFileString(pHandle, c, (uint) c.Length, (SetAnsi() ?false : true));
            return retVal;
        }
        /// <param name="pHandle">Parameter pHandle of type unsafe void*.</param>
        /// <param name="c">Parameter c of type string.</param>
        /// <param name="dwCount">Parameter dwCount of type uint.</param>
        public unsafe static uint FWriteText(void* pHandle, string c, uint dwCount)
        {
            uint retVal;
            retVal = WriteFileString(pHandle, c, dwCount, (SetAnsi() ?false : true));
            return retVal;
        }

        /// <param name="uxFileAttr">Parameter uxFileAttr of type .__Usual.</param>
        public static uint GetFAttr(__Usual uxFileAttr)
        {
            // Converts an attribute spec to a bit mask. Strings are matched letter by letter,
            // ignoring case, and unknown letters are ignored. For example, "rh" becomes "RH" and
            // gives 1 | 2 = 3.
            uint retVal; uint retval = 0U; string attrs = "" ;
            if (uxFileAttr.IsString)
            {
                attrs = ((string)(uxFileAttr)).ToUpperInvariant();
                if ((InStr("A",attrs)))
                {
                    retval |= 32U;
                }
                if ((InStr("C",attrs)))
                {
                    retval |= 0x0800U;
                }
                if ((InStr("D",attrs)))
                {
                    retval |= 16U;
                }
                if ((InStr("H",attrs)))
                {
                    retval |= 2U;
                }
                if ((InStr("R",attrs)))
                {
                    retval |= 1U;
                }
                if ((InStr("S",attrs)))
                {
                    retval |= 4U;
                }
                if ((InStr("V",attrs)))
                {
                    retval |= 8U;
                }
            }
            else if (uxFileAttr.IsNumeric)
            {
                // Numeric values are taken as an existing mask without checks.
                retval = (uint)uxFileAttr;
            }
            else if (__Usual.__InexactNotEquals(uxFileAttr, __Usual._NIL))
            {
                throw Error.ArgumentError("GetFAttr", nameof(uxFileAttr), (uint)1U, new __Array(new __Usual[] { uxFileAttr }));
            }

            retVal = retval;
            return retVal;
        }

        /// <param name="cClassName">Parameter cClassName of type string.</param>
        public static __Array ClassTreeClass(string cClassName)
        {
            __Array retVal;
            // An unknown class name raises error 27. Otherwise the class's type chain is returned
            // as an array.
            Type oType = __FindClass(cClassName);
            if (oType == null)
            {
                throw Error.VOError(27U, "ClassTreeClass", nameof(cClassName), 1U, new __Array(new __Usual[] { cClassName }));
            }
            retVal = TypeChain(oType);
            return retVal;
        }

        /// <param name="cFileSpec">Parameter cFileSpec of type string.</param>
        public static string GetFMask(string cFileSpec)
        {
            // If the spec ends in the volume or directory separator, "*.*" is appended to list
            // everything there. For example, "C:" becomes "C:*.*" and "C:\data\" becomes
            // "C:\data\*.*".
            if (InStr(Right(cFileSpec, 1U), (Path.VolumeSeparatorChar.ToString() + Path.DirectorySeparatorChar.ToString())))
            {
                cFileSpec += "*.*";
            }
            string retVal = cFileSpec;
            return retVal;
        }

        /// <param name="n">Parameter n of type float.</param>
        public static float AbsReal4(float n)
        {
            float retVal;
            retVal = System.Math.Abs(n);
            return retVal;
        }

        /// <param name="nFieldPos">Parameter nFieldPos of type .__Usual.</param>
        /// <param name="cFileName">Parameter cFileName of type .__Usual.</param>
        [ClipperCallingConvention(new string[] { "nFieldPos", "cFileName" })]
        public static __Usual BLOBImport(params __Usual[] args)
        {
            __Usual nFieldPos = (args != null && args.Length > 0 ? args[0] : default (__Usual));
            __Usual cFileName = (args != null && args.Length > 1 ? args[1] : default (__Usual));
            __Usual retVal;
            // Both arguments are cast directly, so nFieldPos must be numeric and cFileName a
            // string.
            bool lResult = VODBFilePut((uint)nFieldPos, (string)cFileName);
            // On failure, DoError either throws or sets NetErr, and the false result is still
            // returned when it does not throw.
            if (!lResult)
            {
                DoError("BLOBIMPORT");
            }
            retVal = lResult;
            return retVal;
        }

        /// <param name="ldwValue">Parameter ldwValue of type ulong.</param>
        public static uint LoDWord(ulong ldwValue)
        {
            uint retVal;
            // Keeps the low 32 bits. For example, 0x100000002 gives 2.
            retVal = (uint)(ldwValue & 0xFFFFFFFF);
            return retVal;
        }

        /// <param name="nFieldPos">Parameter nFieldPos of type uint.</param>
        /// <param name="cFile">Parameter cFile of type string.</param>
        public static bool VODBFilePut(uint nFieldPos, string cFile)
        {
            bool retVal; bool result = false;
            RDD.RDDBase oRDD = CurrentWorkareaOrError("VULCANRTFUNCS.FUNCTIONS:VODBFILEPUT");
            if (oRDD != null)
            {
                // Converts the 1-based field position to the RDD's 0-based index.
                result = oRDD.PutValueFile(nFieldPos - 1U, cFile);
            }
            retVal = result;
            return retVal;
        }

        public static bool NetErr()
        {
            bool retVal;
            retVal = Vulcan.Runtime.State.NetErr;
            return retVal;
        }

        /// <param name="l">Parameter l of type bool.</param>
        public static bool NetErr(bool l)
        {
            // Sets the shared flag and returns the value it held before, so callers can restore
            // it.
            bool retVal; bool oldVal = Vulcan.Runtime.State.NetErr;
            Vulcan.Runtime.State.NetErr = l;
            retVal = oldVal;
            return retVal;
        }

        public static int RecSize()
        {
            int retVal;
            // Queries DBInfo with code 7 for the current workarea and casts the result to int.
            retVal = (int)DBInfo(new __Usual[] { 7 });
            return retVal;
        }

        public static string WorkDir()
        {
            string retVal;
            string result = "";
            // Uses the directory of the calling assembly's manifest module, not the current
            // directory, and makes sure it ends with a separator.
            result = Path.GetDirectoryName(Assembly.GetCallingAssembly().ManifestModule.FullyQualifiedName);
            if (result[result.Length - 1] != Path.DirectorySeparatorChar)
            {
                result += Path.DirectorySeparatorChar.ToString();
            }
            retVal = result;
            return retVal;
        }

        [SuppressUnmanagedCodeSecurity()]
        internal unsafe static void* OpenFileHandle(string cFile, VulcanFileMode oFileMode)
        {
            // Opens or creates the file through Win32 CreateFile, using the access, share,
            // creation and attribute values held by the VulcanFileMode.
            void* retVal; IntPtr fHandle = CreateFile(cFile, oFileMode.dwAccess, oFileMode.dwShare, (void*)0, oFileMode.dwCreate, oFileMode.dwAttributes, (IntPtr) 0);
            // -1 is the Win32 invalid handle value. The handle is returned either way, so callers
            // must test it and can read FError for the cause.
            if (fHandle == ((IntPtr)(-1)))
            {
                __SetFError();
            }
            else
            {
                FError(0U);
            }
            retVal = (void*)fHandle;
            return retVal;
        }

        internal static __Usual FormatDebugValue(object o)
        {
            __Usual retVal;
            string s0 = "";
            // Formats a value for debug display: null shows as NULL, strings in double quotes,
            // chars in single quotes and symbols with a leading #. Other values use ToString.
            if (o == null)
            {
                s0 = "NULL";
            }
            else if (o.GetType() == typeof (string))
            {
                s0 = "\"" + (((string) o).ToString()) + "\"";
            }
            else if (o.GetType() == typeof (char))
            {
                s0 = "'" + (((char) o).ToString()) + "'";
            }
            else if (o.GetType() == typeof (__Symbol))
            {
                s0 = "#" + (((__Symbol) o).ToString());
            }
            else
            {
                s0 = o.ToString();
            }
            retVal = s0;
            return retVal;
        }

        /// <param name="ptrError">Parameter ptrError of type .Runtime.ErrorInfo.</param>
        public static __Usual ErrorExec(Vulcan.Runtime.ErrorInfo ptrError)
        {
            // Always throws an Error wrapping the given error info and never returns normally.
            throw new Error(ptrError);
        }

        /// <param name="ptrErrInfo">Parameter ptrErrInfo of type unsafe void*.</param>
        [Obsolete("ErrorExec() is not supported", true)]
        public unsafe static __Usual ErrorExec(void* ptrErrInfo)
        {
            __Usual retVal;
            retVal = __Usual._NIL;
            return retVal;
        }

        /// <param name="nSymFunc">Parameter nSymFunc of type string.</param>
        public static __Usual DoError(string nSymFunc)
        {
            __Usual retVal;
            // A NIL tries value leaves the Error's retry count untouched.
            retVal = DoError(nSymFunc, __Usual._NIL);
            return retVal;
        }

        /// <param name="nSymFunc">Parameter nSymFunc of type string.</param>
        /// <param name="nTries">Parameter nTries of type .__Usual.</param>
        public static __Usual DoError(string nSymFunc, __Usual nTries)
        {
            __Usual retVal;
            // Builds the Error from the current database error info, stamps the upper-cased
            // function name and optional retry count, then lets DefError decide whether to throw.
            Error oError = ErrorBuild(_VODBErrInfoPtr());
            oError.FuncSym = (__Symbol) nSymFunc.ToUpperInvariant();
            if (!IsNil(nTries))
            {
                oError.Tries = (uint)nTries;
            }
            retVal = DefError(oError);
            return retVal;
        }

        internal static __Usual DefError(Error oError)
        {
            __Usual retVal;
            // Errors that allow defaulting are absorbed for GenCode 21 with OsCode 32 or 33, and
            // for GenCode 40. These set NetErr and return false. All other errors are thrown.
            if (oError.CanDefault && (((oError.GenCode == 21U) && (oError.OsCode == 32U || oError.OsCode == 33U)) || oError.GenCode == 40U))
            {
                NetErr(true);
                retVal = false;
            }
            else
            {
                // Throw is expected not to return. The NIL assignment is only reached if it does.
                oError.Throw();
                retVal = __Usual._NIL;
            }
            return retVal;
        }

        internal static Codeblock __ErrorBlockNoWarning()
        {
            // The fallback error block is created lazily on first use and then kept in the shared
            // ErrorCodeblock field.
            if (Functions.ErrorCodeblock == null)
            {
                Functions.ErrorCodeblock = new Codeblocks.FallbackErrorBlock();
            }
            Codeblock retVal = Functions.ErrorCodeblock;
            return retVal;
        }

        /// <param name="cbNew">Parameter cbNew of type .Codeblock.</param>
        internal static Codeblock __ErrorBlockNoWarning(Codeblock cbNew)
        {
            // Reads the current block through ErrorBlock() before replacing it, so the caller gets
            // the previous block back and can restore it.
            Codeblock retVal; Codeblock cbOld = ErrorBlock();
            Functions.ErrorCodeblock = cbNew;
            retVal = cbOld;
            return retVal;
        }

        public static Error ErrorNew()
        {
            Error retVal;
            retVal = new Error();
            return retVal;
        }

        /// <param name="e">Parameter e of type System.Exception.</param>
        public static System.Windows.Forms.DialogResult ErrorDialog(global::System.Exception e)
        {
            System.Windows.Forms.DialogResult retVal;
            Vulcan.ErrorDialog oDlg = new Vulcan.ErrorDialog(e);
            // Shows the dialog modally and returns the button the user chose.
            retVal = oDlg.ShowDialog();
            return retVal;
        }

        /// <param name="txt">Parameter txt of type string.</param>
        public static System.Windows.Forms.DialogResult ErrorDialog(string txt)
        {
            System.Windows.Forms.DialogResult retVal;
            Vulcan.ErrorDialog oDlg = new Vulcan.ErrorDialog(txt);
            // Same as the exception overload but displays plain text.
            retVal = oDlg.ShowDialog();
            return retVal;
        }

        public static bool VODBClearRelation()
        {
            bool retVal; bool result = false;
            RDD.RDDBase oRDD = CurrentWorkareaOrError("VULCANRTFUNCS.FUNCTIONS:VODBCLEARRELATION");
            if (oRDD != null)
            {
                // Clears the current workarea's relations. Without a workarea, false is returned.
                result = oRDD.ClearRel();
            }
            retVal = result;
            return retVal;
        }

        public static __Usual Abs(__Usual u)
        {
            __Usual retVal;
            // Keeps the numeric type of the argument: INT64 stays long, INT stays int, and FLOAT
            // goes through AbsFloat. Math.Abs throws an OverflowException for the minimum int or
            // long.
            Vulcan.UsualType usualtype = u.UsualType;
            if (usualtype == Vulcan.UsualType.INT64)
            {
                retVal = Math.Abs((long)(long)u);
            }
            else if (usualtype == Vulcan.UsualType.INT)
            {
                retVal = Math.Abs((int)(int)u);
            }
            else if (usualtype == Vulcan.UsualType.FLOAT) 
            {
                retVal = AbsFloat((__VOFloat)u);
            }
            else
            {
                // Every other usual type, including NIL, raises an argument error.
                throw Error.ArgumentError("VULCANRTFUNCS.FUNCTIONS:ABS", nameof(u), (uint)1U, SR.GetString("ArgNotNumeric"), new __Array(new __Usual[] { u }));
            }
            return retVal;
        }

        /// <param name="n">Parameter n of type double.</param>
        public static double AbsReal8(double n)
        {
            double retVal;
            retVal = System.Math.Abs(n);
            return retVal;
        }

        /// <param name="n">Parameter n of type double.</param>
        public static double Cos(double n)
        {
            double retVal;
            // The argument is in radians.
            retVal = System.Math.Cos(n);
            return retVal;
        }

        /// <param name="cOrdBag">Parameter cOrdBag of type string.</param>
        /// <param name="uOrder">Parameter uOrder of type .__Usual.</param>
        public static bool VODBOrdListClear(string cOrdBag, __Usual uOrder)
        {
            bool retVal;
            RDD.RDDBase oRDD = CurrentWorkareaOrError("VULCANRTFUNCS.FUNCTIONS:VODBORDLISTCLEAR") ;
            // Unlike the other VODB wrappers, a missing workarea returns true here.
            if (oRDD == null)
            {
                retVal = true;
            }
            else
            {
                RDD.DBORDERINFO oDbOrderInfo = new RDD.DBORDERINFO();
                oDbOrderInfo.sBagName = cOrdBag;
                // A NIL order clears every tag of the bag. Otherwise the unwrapped order selects
                // the one to remove.
                if (IsNil(uOrder))
                {
                    oDbOrderInfo.fAllTags = true;
                }
                else
                {
                    oDbOrderInfo.itmOrder = __Usual.ToObject(uOrder);
                }
                lock (oRDD)
                {
                    retVal = oRDD.OrderListDelete(oDbOrderInfo);
                }
            }
            return retVal;
        }

        /// <param name="n">Parameter n of type double.</param>
        public static double Exp(double n)
        {
            double retVal;
            // Returns e raised to n. Large n gives positive infinity rather than throwing.
            retVal = System.Math.Exp(n);
            return retVal;
        }
    }
}
