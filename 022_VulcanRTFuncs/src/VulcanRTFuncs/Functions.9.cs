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
        internal static uint BinarySearchPosition(__Array a, __Usual seekVal, bool lExact)
        {
            uint rvknop; uint fAdr = 1U; uint l = (uint)a.Count; uint middle = default;

            uint lastMiddle = default; int diff = default; uint foundAt = default ; bool isCodeblock; __Usual block;

            isCodeblock = IsCodeBlock(seekVal);
            while (fAdr <= l)
            {
                middle = fAdr + ((l - fAdr) / 2U);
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
                    foundAt = middle;
                    middle--;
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
                    fAdr = l + 1U;
                }
            }
            rvknop = foundAt;
            return rvknop;
        }

        public static bool IsInstanceOfUsual(__Usual o, string cName)
        {
            bool rvknop0 = IsInstanceOf(__Usual.ToObject(o), cName);
            return rvknop0;
        }

        /// <param name="a">Parameter a of type .__Usual.</param>
        /// <param name="x">Parameter x of type .__Usual default ( null ).</param>
        /// <param name="nStart">Parameter nStart of type .__Usual default ( 1 ).</param>
        /// <param name="nCount">Parameter nCount of type .__Usual.</param>
        [ClipperCallingConvention(new string[] { "a", "x", "nStart", "nCount" })]
        public static uint AScanExact(params __Usual[] args)
        {
            __Usual a = (args != null && args.Length > 0 ? args[0] : default (__Usual));
            __Usual x = (args != null && args.Length > 1 ? args[1] : default (__Usual));
            __Usual nStart = (args != null && args.Length > 2 ? args[2] : default (__Usual));
            __Usual nCount = (args != null && args.Length > 3 ? args[3] : default (__Usual));
            uint rvknop = 0U; uint uiLen = 0U;

            if (IsArray(a))
            {
                uiLen = (uint)ALen((__Array)a);
            }
            if (uiLen == 0U)
            {
                return rvknop;
            }

            if (!IsNumeric(nCount))
            {
                nCount = uiLen;
            }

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
            rvknop = ScanElements((__Array)a, x, (uint)nStart, (uint)nCount, true, uiLen);
            return rvknop;
        }

         /// <param name="a">Parameter a of type .__Array.</param>
         /// <param name="nSize">Parameter nSize of type uint.</param>
        public static __Array ASize(__Array a, uint nSize)
        {
            a.Resize((int)nSize);
            __Array rvknop = a;
            return rvknop;
        }

         /// <param name="a">Parameter a of type .__Array.</param>
        public static __Usual ATail(__Array a)
        {
            __Usual rvknop; int cnt = a.Count; __Usual item = default;
            if (cnt > 0)
            {
                item = a[cnt - 1];
            }
            rvknop = item;
            return rvknop;
        }

         /// <param name="nValue">Parameter nValue of type .__Usual.</param>
        public static __Usual Floor(__Usual nValue)
        {
            __Usual rvknop0;
            if (nValue.IsInteger)
            {
                rvknop0 = nValue;
            }
            else if (nValue.IsFloat)
            {
                double dValue = (double)nValue;
                dValue = Math.Floor(dValue);
                if (dValue <= int.MaxValue && dValue >= int.MinValue)
                {
                    rvknop0 = Convert.ToInt32(dValue);
                }
                else
                {
                    rvknop0 = dValue;
                }
            }
            else
            {
                throw Error.ArgumentError("VULCANRTFUNCS.FUNCTIONS:FLOOR", nameof(nValue), (uint)1U, SR.GetString("ArgNotNumeric"), new __Array(new __Usual[] { nValue })); 
            }
            return rvknop0;
        }

        /// <param name="aTest">Parameter aTest of type .__Usual.</param>
        /// <param name="cName">Parameter cName of type .__Usual default ( "a" ).</param>
        [ClipperCallingConvention(new string[] { "aTest", "cName" })]
        public static uint ShowArray(params __Usual[] args)
        {
            __Usual aTest = (args != null && args.Length > 0 ? args[0] : default (__Usual));
            __Usual cName = (args != null && args.Length > 1 ? args[1] : default (__Usual));
            uint rvknop1; uint n; uint uiLen; __Usual item; uint type;
            string s0 = "a"; string name = "";

            if (cName == __Usual._NIL)
            {
                cName = "a";
            }
            uiLen = (uint)ALen((__Array)aTest);
            n = 1U;
            while (n <= uiLen)
            {
                s0 = (string)(cName + ("[" + NTrim(n) + "]"));
                item = ((__Array)aTest)[(int)(n - 1U)];
                type = (uint)UsualType(item);
                if (type == 5)
                {
                    name = s0;
                }
                s0 += " = ";
                s0 += AsString(item);
                s0 += " (";
                s0 += ValType(item);
                s0 += ")";
                
                QOut(s0);
                
                if (type == 5)
                {
                    ShowArray(item, name);
                }
                ++n;
            }
            rvknop1 = uiLen;
            return rvknop1;
        }

        public static string CurDrive()
        {
            string rvknop; char chr;
            string result = "";
            result = System.IO.Directory.GetCurrentDirectory();
            chr = Path.VolumeSeparatorChar;
            int pos = result.IndexOf(chr);
            if (pos >= 0)
            {
                result = result.Substring(0,pos);
            }
            rvknop = result;
            return rvknop;
        }

        /// <param name="ptrFunc">Parameter ptrFunc of type unsafe void*.</param>
        [Obsolete("'_RegisterExit()' is not supported.  Use an event handler added to the AppDomain.CurrentDomain:ProcessExit event instead", true)]
        public unsafe static bool _RegisterExit(void* ptrFunc)
        {
            bool rvknop;
            rvknop = false;
            return rvknop;
        }

        /// <param name="c">Parameter c of type string.</param>
        public static int DirChange(string c)
        {
            int rvknop; int fResult = 0;
            try
            {
                EnterBeginSequence();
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
            rvknop = fResult;
            return rvknop;
        }

        internal static void AddDirectoryEntry(__Array aReturn, string cDirectory, uint dwAttributes, string cName)
        {
            DirectoryInfo oDir = null; __VODate odate; string s0; string cAttr = ""; bool lAdd;
            try
            {
                oDir = new DirectoryInfo((string)cDirectory);
                if (oDir.Exists)
                {
                    cAttr = "";
                    lAdd = true;
                    if ((oDir.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                    {
                        cAttr += "R";
                    }
                    if ((oDir.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden)
                    {
                        cAttr += "H";
                        if (lAdd)
                        {
                            lAdd = ((dwAttributes & 2) == 2);
                        }
                    }
                    if ((oDir.Attributes & FileAttributes.System) == FileAttributes.System)
                    {
                        cAttr += "S";
                        if (lAdd)
                        {
                            lAdd = ((dwAttributes & 4) == 4);
                        }
                    }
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
            int rvknop; int fResult = 0;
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
            rvknop = fResult;
            return rvknop;
        }

        /// <param name="c">Parameter c of type string.</param>
        public static bool DiskChange(string c)
        {
            bool rvknop;
            if (c[c.Length - 1] == Path.VolumeSeparatorChar)
            {
                c += Path.DirectorySeparatorChar.ToString();
            }
            if (c[c.Length - 1] != Path.DirectorySeparatorChar)
            {
                c += (Path.VolumeSeparatorChar.ToString()) + Path.DirectorySeparatorChar.ToString();
            }
            rvknop = DirChange(c) == 0;
            return rvknop;
        }

        public static long DiskFree()
        {
            long rvknop;
            rvknop = DiskFree(CurDrive());
            return rvknop;
        }

        /// <param name="nDrive">Parameter nDrive of type uint.</param>
        public static long DiskFree(uint nDrive)
        {
            long rvknop;
            rvknop = DiskFree((((char)('a' + nDrive - 1U))).ToString());
            return rvknop;
        }

        /// <param name="cDrive">Parameter cDrive of type string.</param>
        public static long DiskFree(string cDrive)
        {
            long rvknop;
            rvknop = new DriveInfo(cDrive).TotalFreeSpace;
            return rvknop;
        }

        /// <param name="c">Parameter c of type string.</param>
        public static bool IsAlNum(string c)
        {
            bool rvknop0; bool isLetterOrDigit = default ;
            if (!string.IsNullOrEmpty(c))
            {
                isLetterOrDigit = char.IsLetterOrDigit(c, 0);
            }
            rvknop0 = isLetterOrDigit;
            return rvknop0;
        }
        /// <param name="c">Parameter c of type .__Psz.</param>
        public static bool IsAlNum(__Psz c)
        {
            bool rvknop; bool isLetterOrDigit = default ;
            if (c != new __Psz((string)null))
            {
                isLetterOrDigit = char.IsLetterOrDigit((char)c[0U]);
            }
            rvknop = isLetterOrDigit;
            return rvknop;
        }

        public static string DiskName()
        {
            string rvknop;
            rvknop = CurDrive();
            return rvknop;
        }

        /// <param name="cOrdBag">Parameter cOrdBag of type string.</param>
        /// <param name="uOrder">Parameter uOrder of type .__Usual.</param>
        public static bool VODBOrdListAdd(string cOrdBag, __Usual uOrder)
        {
            bool rvknop; bool result = false;
            RDD.RDDBase oRDD = CurrentWorkareaOrError("VULCANRTFUNCS.FUNCTIONS:VODBORDLISTADD") ;
            if (oRDD != null)
            {
                NetErr(false);
                if (string.IsNullOrEmpty(cOrdBag))
                {
                    SetErrorInfoWithArgs("VULCANRTFUNCS.FUNCTIONS:VODBORDLISTADD", 1008U, "cOrdBag", 1U, new __Array(new __Usual[] {cOrdBag}));
                }
                else
                {
                    RDD.DBORDERINFO oDbOrderInfo = new RDD.DBORDERINFO();
                    oDbOrderInfo.sBagName = cOrdBag;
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
                        result = oRDD.OrderListAdd(oDbOrderInfo, oDbOrderInfo.sBagName);
                    }
                }
            }
            rvknop = result;
            return rvknop;
        }

        /// <param name="dwAttributes">Parameter dwAttributes of type uint.</param>
        public static string FAttr2String(uint dwAttributes)
        {
            string rvknop;
            string cAttr = "";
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
            rvknop = cAttr;
            return rvknop;
        }

        /// <param name="pHandle">Parameter pHandle of type unsafe void*.</param>
        [SuppressUnmanagedCodeSecurity()]
        public unsafe static bool FCommit(void* pHandle)
        {
            bool rvknop; bool lResult;
            lResult = FlushFileBuffers((IntPtr)pHandle);
            NetErr(!lResult);
            rvknop = lResult;
            return rvknop;
        }

        /// <param name="cSource">Parameter cSource of type string.</param>
        /// <param name="cTarget">Parameter cTarget of type string.</param>
        public static bool FCopy(string cSource, string cTarget)
        {
            bool rvknop;
            rvknop = FCopy(cSource, cTarget, true);
            return rvknop;
        }

        /// <param name="cSource">Parameter cSource of type string.</param>
        /// <param name="cTarget">Parameter cTarget of type string.</param>
        /// <param name="lOverWrite">Parameter lOverWrite of type bool.</param>
        public static bool FCopy(string cSource, string cTarget, bool lOverWrite)
        {
            bool rvknop; bool lResult = false;

            try
            {
                System.IO.File.Copy(cSource, cTarget, lOverWrite);
                lResult = true;
            }
            catch
            {
                ;
            }
            rvknop = lResult;
            return rvknop;
        }

        public static bool DeleteRTRegKey(string cSubKey)
        {
            bool rvknop;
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
            
            rvknop = key != (RegistryKey)(null);
            return rvknop;
        }

        public unsafe static void* FCreate(string cFile)
        {
            void* rvknop;
            rvknop = FCreate(cFile, 0U);
            return rvknop;
        }

        /// <param name="cFile">Parameter cFile of type string.</param>
        /// <param name="dwAttributes">Parameter dwAttributes of type uint.</param>
        public unsafe static void* FCreate(string cFile, uint dwAttributes)
        {
            void* rvknop; VulcanFileMode oFM = new VulcanFileMode(0x1000U, dwAttributes);
            rvknop = OpenFileHandle(cFile, oFM);
            return rvknop;
        }

        /// <param name="cFile">Parameter cFile of type string.</param>
        /// <param name="dwAttributes">Parameter dwAttributes of type int.</param>
        public unsafe static void* FCreate(string cFile, int dwAttributes)
        {
            void* rvknop; VulcanFileMode oFM = new VulcanFileMode(0x1000U, (uint)dwAttributes);
            rvknop = OpenFileHandle(cFile, oFM);
            return rvknop;
        }

        /// <param name="cFile">Parameter cFile of type string.</param>
        /// <param name="uAttributes">Parameter uAttributes of type .__Usual.</param>
        public unsafe static void* FCreate(string cFile, __Usual uAttributes)
        {
            void* rvknop; VulcanFileMode oFM = new VulcanFileMode(0x1000U, GetFAttr(uAttributes));
            rvknop = OpenFileHandle(cFile, oFM);
            return rvknop;
        }
        /// <param name="cFile">Parameter cFile of type string.</param>
        /// <param name="dwAttributes">Parameter dwAttributes of type uint.</param>
        public unsafe static void* FCreate2(string cFile, uint dwAttributes)
        {
            void* rvknop;
            rvknop = FCreate(cFile, dwAttributes);
            return rvknop;
        }

        /// <param name="cFile">Parameter cFile of type string.</param>
        /// <param name="dwAttributes">Parameter dwAttributes of type uint.</param>
        public unsafe static void* FOpen2(string cFile, uint dwAttributes)
        {
            void* rvknop;
            rvknop = FOpen(cFile, dwAttributes);
            return rvknop;
        }

        /// <param name="wLow">Parameter wLow of type ushort.</param>
        /// <param name="wHigh">Parameter wHigh of type ushort.</param>
        public static int MakeLong(ushort wLow, ushort wHigh)
        {
            int rvknop;
            rvknop = wHigh << 16 | wLow;
            return rvknop;
        }

        internal static void __SetFError()
        {
            FError((uint) Marshal.GetLastWin32Error());
        }

        internal unsafe static __Psz ToScratchPsz(string s)
        {
            __Psz rvknop; int len; byte* p0; int i;
            len = s.Length;
            Vulcan.Runtime.State.ScratchDataSize = (int)(len + 1);
            p0 = Vulcan.Runtime.State.ScratchData;
            i = 0;
            while (i <= len - 1)
            {
                p0[i] = (byte)(s[i] & 0xFF);
                ++i;
            }
            p0[len] = (byte)(0);
            rvknop = new __Psz((IntPtr) p0);
            return rvknop;
        }

        public static uint RecCount()
        {
            uint rvknop;
            rvknop = VODBLastRec();
            return rvknop;
        }

        /// <param name="pHandle">Parameter pHandle of type unsafe void*.</param>
        public unsafe static bool FEof(void* pHandle)
        {
            bool rvknop0; bool lRes; int x; int y;
            x = FTell(pHandle);
            y = FSeek(pHandle, 0, 2U);
            lRes = x == y;
            if (!lRes)
            {
                FSeek(pHandle, x, 0U);
            }
            rvknop0 = lRes;
            return rvknop0;
        }

        /// <param name="cFile">Parameter cFile of type string.</param>
        public static bool FErase(string cFile)
        {
            bool rvknop;
            try
            {
                System.IO.File.Delete(cFile);
                rvknop = true;
            }
            catch
            {
                rvknop = false;
            }
            return rvknop;
        }

        /// <param name="nFieldPos">Parameter nFieldPos of type uint.</param>
        /// <param name="cFile">Parameter cFile of type string.</param>
        public static bool VODBFileGet(uint nFieldPos, string cFile)
        {
            bool rvknop; bool result = false;
            RDD.RDDBase oRDD = CurrentWorkareaOrError("VULCANRTFUNCS.FUNCTIONS:VODBFILEGET") ;
            if (oRDD != null)
            {
                result = oRDD.GetValueFile(nFieldPos - 1U, cFile);
            }
            rvknop = result;
            return rvknop;
        }

        /// <param name="cOrdBag">Parameter cOrdBag of type string.</param>
        /// <param name="uOrder">Parameter uOrder of type .__Usual.</param>
        /// <param name="previousOrder">Parameter previousOrder of type ref string.</param>
        public static bool VODBOrdSetFocus(string cOrdBag, __Usual uOrder, ref string previousOrder)
        {
            bool rvknop; bool result = false;
            RDD.RDDBase oRDD = CurrentWorkareaOrError("VULCANRTFUNCS.FUNCTIONS:VODBORDSETFOCUS") ;
            if (oRDD == null)
            {
                previousOrder = "";
            }
            else
            {
                RDD.DBORDERINFO oDbOrderInfo = new RDD.DBORDERINFO();
                oDbOrderInfo.itmOrder = __Usual.ToObject(uOrder);
                if (!string.IsNullOrEmpty(cOrdBag))
                {
                    oDbOrderInfo.sBagName = cOrdBag;
                }
                lock(oRDD)
                {
                    result = oRDD.OrderListFocus(oDbOrderInfo);
                }
                previousOrder = (string) oDbOrderInfo.itmResult;
            }
            rvknop = result;
            return rvknop;
        }

        /// <param name="i">Parameter i of type int.</param>
        public static int SwapLong(int i)
        {
            int rvknop;
            rvknop = i << 16 | (i >> 16) & 0xFFFF;
            return rvknop;
        }

        /// <param name="uVar">Parameter uVar of type ref .__Usual.</param>
        /// <param name="uValue">Parameter uValue of type .__Usual.</param>
        public static void Default(ref __Usual uVar, __Usual uValue)
        {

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
            bool rvknop; bool lRes = LockFile((IntPtr)pHandle, (uint)lOffset, 0U, dwLength, 0U);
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
            rvknop = lRes;
            return rvknop;
        }
    
        /// <param name="pHandle">Parameter pHandle of type unsafe void*.</param>
        public unsafe static void FFlush(void* pHandle)
        {

            FCommit (pHandle);
        }

        /// <param name="pHandle">Parameter pHandle of type unsafe void*.</param>
        /// <param name="c">Parameter c of type string.</param>
        public unsafe static uint FWrite(void* pHandle, string c)
        {
            uint rvknop;
            rvknop = FWrite(pHandle, c, (uint) c.Length);
            return rvknop;
        }
        /// <param name="pHandle">Parameter pHandle of type unsafe void*.</param>
        /// <param name="c">Parameter c of type string.</param>
        /// <param name="dwCount">Parameter dwCount of type uint.</param>
        public unsafe static uint FWrite(void* pHandle, string c, uint dwCount)
        {
            uint rvknop;
            rvknop = WriteFileString(pHandle, c, dwCount, false);
            return rvknop;
        }

        /// <param name="pHandle">Parameter pHandle of type unsafe void*.</param>
        /// <param name="dwCount">Parameter dwCount of type uint.</param>
        public unsafe static string FGets2(void* pHandle, uint dwCount)
        {
            string rvknop;
            rvknop = FGets(pHandle, dwCount);
            return rvknop;
        }

        public unsafe static void* FOpen(string cFile)
        {
            void* rvknop;
            rvknop = FOpen(cFile, 0U);
            return rvknop;
        }

        public unsafe static void* FOpen(string cFile, uint dwAttributes)
        {
            void* rvknop; VulcanFileMode oFM = new VulcanFileMode(dwAttributes, 0U);
            rvknop = OpenFileHandle(cFile, oFM);
            return rvknop;
        }

        public static string FPathName()
        {
            string rvknop;
            rvknop = Vulcan.Runtime.State.FPathName;
            return rvknop;
        }

        /// <param name="pHandle">Parameter pHandle of type unsafe void*.</param>
        public unsafe static string FReadLine(void* pHandle)
        {
            string rvknop;
            rvknop = FReadLine(pHandle, 0U);
            return rvknop;
        }

        /// <param name="pHandle">Parameter pHandle of type unsafe void*.</param>
        public unsafe static uint FRewind(void* pHandle)
        {
            uint rvknop;
            rvknop = (uint)FSeek(pHandle, 0, 0U);
            return rvknop;
        }

        /// <param name="pHandle">Parameter pHandle of type unsafe void*.</param>
        /// <param name="lOffset">Parameter lOffset of type int.</param>
        public unsafe static uint FSeek(void* pHandle, int lOffset)
        {
            uint rvknop;
            rvknop = (uint)FSeek(pHandle, lOffset, 0U);
            return rvknop;
        }

        /// <param name="pHandle">Parameter pHandle of type unsafe void*.</param>
        /// <param name="lOffset">Parameter lOffset of type int.</param>
        /// <param name="dwOrigin">Parameter dwOrigin of type uint.</param>
        [SuppressUnmanagedCodeSecurity()]
        public unsafe static int FSeek(void* pHandle, int lOffset, uint dwOrigin)
        {
            int rvknop; uint uiResult = SetFilePointer((IntPtr)pHandle, lOffset, (IntPtr) 0, dwOrigin);
            if (uiResult == 0xFFFFFFFF)
            {
                __SetFError();
            }
            else
            {
                FError(0U);
            }
            rvknop = (int)uiResult;
            return rvknop;
        }

        public unsafe static int FSeek3(void* pHandle, int lOffset, uint dwOrigin)
        {
            int rvknop;
            rvknop = FSeek(pHandle, lOffset, dwOrigin);
            return rvknop;
        }
        /// <param name="pHandle">Parameter pHandle of type unsafe void*.</param>
        public unsafe static int FTell(void* pHandle)
        {
            int rvknop;
            rvknop = FSeek(pHandle, 0, 1U);
            return rvknop;
        }

        /// <param name="n">Parameter n of type short.</param>
        public static short AbsShort(short n)
        {
            short rvknop;
            rvknop = (short) Math.Abs(n);
            return rvknop;
        }

        /// <param name="pHandle">Parameter pHandle of type unsafe void*.</param>
        /// <param name="c">Parameter c of type string.</param>
        public unsafe static uint FWriteText(void* pHandle, string c)
        {
            uint rvknop;
            rvknop = WriteFileString(pHandle, c, (uint) c.Length, (SetAnsi() ?false : true));
            return rvknop;
        }
        /// <param name="pHandle">Parameter pHandle of type unsafe void*.</param>
        /// <param name="c">Parameter c of type string.</param>
        /// <param name="dwCount">Parameter dwCount of type uint.</param>
        public unsafe static uint FWriteText(void* pHandle, string c, uint dwCount)
        {
            uint rvknop;
            rvknop = WriteFileString(pHandle, c, dwCount, (SetAnsi() ?false : true));
            return rvknop;
        }

        /// <param name="uxFileAttr">Parameter uxFileAttr of type .__Usual.</param>
        public static uint GetFAttr(__Usual uxFileAttr)
        {
            uint rvknop; uint retval = 0U; string attrs = "" ;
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
                retval = (uint)uxFileAttr;
            }
            else if (__Usual.__InexactNotEquals(uxFileAttr, __Usual._NIL))
            {
                throw Error.ArgumentError("GetFAttr", nameof(uxFileAttr), (uint)1U, new __Array(new __Usual[] { uxFileAttr }));
            }

            rvknop = retval;
            return rvknop;
        }

        /// <param name="cClassName">Parameter cClassName of type string.</param>
        public static __Array ClassTreeClass(string cClassName)
        {
            __Array rvknop;
            Type oType = __FindClass(cClassName);
            if (oType == null)
            {
                throw Error.VOError(27U, "ClassTreeClass", nameof(cClassName), 1U, new __Array(new __Usual[] { cClassName }));
            }
            rvknop = TypeChain(oType);
            return rvknop;
        }

        /// <param name="cFileSpec">Parameter cFileSpec of type string.</param>
        public static string GetFMask(string cFileSpec)
        {
            if (InStr(Right(cFileSpec, 1U), (Path.VolumeSeparatorChar.ToString() + Path.DirectorySeparatorChar.ToString())))
            {
                cFileSpec += "*.*";
            }
            string rvknop = cFileSpec;
            return rvknop;
        }

        /// <param name="n">Parameter n of type float.</param>
        public static float AbsReal4(float n)
        {
            float rvknop;
            rvknop = System.Math.Abs(n);
            return rvknop;
        }

        /// <param name="nFieldPos">Parameter nFieldPos of type .__Usual.</param>
        /// <param name="cFileName">Parameter cFileName of type .__Usual.</param>
        [ClipperCallingConvention(new string[] { "nFieldPos", "cFileName" })]
        public static __Usual BLOBImport(params __Usual[] args)
        {
            __Usual nFieldPos = (args != null && args.Length > 0 ? args[0] : default (__Usual));
            __Usual cFileName = (args != null && args.Length > 1 ? args[1] : default (__Usual));
            __Usual rvknop;
            bool lResult = VODBFilePut((uint)nFieldPos, (string)cFileName);
            if (!lResult)
            {
                DoError("BLOBIMPORT");
            }
            rvknop = lResult;
            return rvknop;
        }

        /// <param name="ldwValue">Parameter ldwValue of type ulong.</param>
        public static uint LoDWord(ulong ldwValue)
        {
            uint rvknop;
            rvknop = (uint)(ldwValue & 0xFFFFFFFF);
            return rvknop;
        }

        /// <param name="nFieldPos">Parameter nFieldPos of type uint.</param>
        /// <param name="cFile">Parameter cFile of type string.</param>
        public static bool VODBFilePut(uint nFieldPos, string cFile)
        {
            bool rvknop; bool result = false;
            RDD.RDDBase oRDD = CurrentWorkareaOrError("VULCANRTFUNCS.FUNCTIONS:VODBFILEPUT");
            if (oRDD != null)
            {
                result = oRDD.PutValueFile(nFieldPos - 1U, cFile);
            }
            rvknop = result;
            return rvknop;
        }

        public static bool NetErr()
        {
            bool rvknop;
            rvknop = Vulcan.Runtime.State.NetErr;
            return rvknop;
        }

        /// <param name="l">Parameter l of type bool.</param>
        public static bool NetErr(bool l)
        {
            bool rvknop; bool oldVal = Vulcan.Runtime.State.NetErr;
            Vulcan.Runtime.State.NetErr = l;
            rvknop = oldVal;
            return rvknop;
        }

        public static int RecSize()
        {
            int rvknop;
            rvknop = (int)DBInfo(new __Usual[] { 7 });
            return rvknop;
        }

        public static string WorkDir()
        {
            string rvknop;
            string result = "";
            result = Path.GetDirectoryName(Assembly.GetCallingAssembly().ManifestModule.FullyQualifiedName);
            if (result[result.Length - 1] != Path.DirectorySeparatorChar)
            {
                result += Path.DirectorySeparatorChar.ToString();
            }
            rvknop = result;
            return rvknop;
        }

        [SuppressUnmanagedCodeSecurity()]
        internal unsafe static void* OpenFileHandle(string cFile, VulcanFileMode oFileMode)
        {
            void* rvknop; IntPtr fHandle = CreateFile(cFile, oFileMode.dwAccess, oFileMode.dwShare, (void*)0, oFileMode.dwCreate, oFileMode.dwAttributes, (IntPtr) 0);
            if (fHandle == ((IntPtr)(-1)))
            {
                __SetFError();
            }
            else
            {
                FError(0U);
            }
            rvknop = (void*)fHandle;
            return rvknop;
        }

        internal static __Usual FormatDebugValue(object o)
        {
            __Usual rvknop;
            string s0 = "";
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
            rvknop = s0;
            return rvknop;
        }

        /// <param name="ptrError">Parameter ptrError of type .Runtime.ErrorInfo.</param>
        public static __Usual ErrorExec(Vulcan.Runtime.ErrorInfo ptrError)
        {
            throw new Error(ptrError);
        }

        /// <param name="ptrErrInfo">Parameter ptrErrInfo of type unsafe void*.</param>
        [Obsolete("ErrorExec() is not supported", true)]
        public unsafe static __Usual ErrorExec(void* ptrErrInfo)
        {
            __Usual rvknop;
            rvknop = __Usual._NIL;
            return rvknop;
        }

        /// <param name="nSymFunc">Parameter nSymFunc of type string.</param>
        public static __Usual DoError(string nSymFunc)
        {
            __Usual rvknop;
            rvknop = DoError(nSymFunc, __Usual._NIL);
            return rvknop;
        }

        /// <param name="nSymFunc">Parameter nSymFunc of type string.</param>
        /// <param name="nTries">Parameter nTries of type .__Usual.</param>
        public static __Usual DoError(string nSymFunc, __Usual nTries)
        {
            __Usual rvknop;
            Error oError = ErrorBuild(_VODBErrInfoPtr());
            oError.FuncSym = (__Symbol) nSymFunc.ToUpperInvariant();
            if (!IsNil(nTries))
            {
                oError.Tries = (uint)nTries;
            }
            rvknop = DefError(oError);
            return rvknop;
        }

        internal static __Usual DefError(Error oError)
        {
            __Usual rvknop;
            if (oError.CanDefault && (((oError.GenCode == 21U) && (oError.OsCode == 32U || oError.OsCode == 33U)) || oError.GenCode == 40U))
            {
                NetErr(true);
                rvknop = false;
            }
            else
            {
                oError.Throw();
                rvknop = __Usual._NIL;
            }
            return rvknop;
        }

        internal static Codeblock __ErrorBlockNoWarning()
        {
            if (Functions.ErrorCodeblock == null)
            {
                Functions.ErrorCodeblock = new Codeblocks.FallbackErrorBlock();
            }
            Codeblock rvknop = Functions.ErrorCodeblock;
            return rvknop;
        }

        /// <param name="cbNew">Parameter cbNew of type .Codeblock.</param>
        internal static Codeblock __ErrorBlockNoWarning(Codeblock cbNew)
        {
            Codeblock rvknop; Codeblock cbOld = ErrorBlock();
            Functions.ErrorCodeblock = cbNew;
            rvknop = cbOld;
            return rvknop;
        }

        public static Error ErrorNew()
        {
            Error rvknop;
            rvknop = new Error();
            return rvknop;
        }

        /// <param name="e">Parameter e of type System.Exception.</param>
        public static System.Windows.Forms.DialogResult ErrorDialog(global::System.Exception e)
        {
            System.Windows.Forms.DialogResult rvknop;
            Vulcan.ErrorDialog oDlg = new Vulcan.ErrorDialog(e);
            rvknop = oDlg.ShowDialog();
            return rvknop;
        }

        /// <param name="txt">Parameter txt of type string.</param>
        public static System.Windows.Forms.DialogResult ErrorDialog(string txt)
        {
            System.Windows.Forms.DialogResult rvknop;
            Vulcan.ErrorDialog oDlg = new Vulcan.ErrorDialog(txt);
            rvknop = oDlg.ShowDialog();
            return rvknop;
        }

        public static bool VODBClearRelation()
        {
            bool rvknop; bool result = false;
            RDD.RDDBase oRDD = CurrentWorkareaOrError("VULCANRTFUNCS.FUNCTIONS:VODBCLEARRELATION");
            if (oRDD != null)
            {
                result = oRDD.ClearRel();
            }
            rvknop = result;
            return rvknop;
        }

        public static __Usual Abs(__Usual u)
        {
            __Usual rvknop0;
            Vulcan.UsualType usualtype = u.UsualType;
            if (usualtype == Vulcan.UsualType.INT64)
            {
                rvknop0 = Math.Abs((long)(long)u);
            }
            else if (usualtype == Vulcan.UsualType.INT)
            {
                rvknop0 = Math.Abs((int)(int)u);
            }
            else if (usualtype == Vulcan.UsualType.FLOAT) 
            {
                rvknop0 = AbsFloat((__VOFloat)u);
            }
            else
            {
                throw Error.ArgumentError("VULCANRTFUNCS.FUNCTIONS:ABS", nameof(u), (uint)1U, SR.GetString("ArgNotNumeric"), new __Array(new __Usual[] { u }));
            }
            return rvknop0;
        }

        /// <param name="n">Parameter n of type double.</param>
        public static double AbsReal8(double n)
        {
            double rvknop;
            rvknop = System.Math.Abs(n);
            return rvknop;
        }

        /// <param name="n">Parameter n of type double.</param>
        public static double Cos(double n)
        {
            double rvknop;
            rvknop = System.Math.Cos(n);
            return rvknop;
        }

        /// <param name="cOrdBag">Parameter cOrdBag of type string.</param>
        /// <param name="uOrder">Parameter uOrder of type .__Usual.</param>
        public static bool VODBOrdListClear(string cOrdBag, __Usual uOrder)
        {
            bool rvknop;
            RDD.RDDBase oRDD = CurrentWorkareaOrError("VULCANRTFUNCS.FUNCTIONS:VODBORDLISTCLEAR") ;
            if (oRDD == null)
            {
                rvknop = true;
            }
            else
            {
                RDD.DBORDERINFO oDbOrderInfo = new RDD.DBORDERINFO();
                oDbOrderInfo.sBagName = cOrdBag;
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
                    rvknop = oRDD.OrderListDelete(oDbOrderInfo);
                }
            }
            return rvknop;
        }

        /// <param name="n">Parameter n of type double.</param>
        public static double Exp(double n)
        {
            double rvknop;
            rvknop = System.Math.Exp(n);
            return rvknop;
        }
    }
}
