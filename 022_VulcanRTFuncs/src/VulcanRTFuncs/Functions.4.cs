/*
 * Runtime helper functions for the Functions class. The memo functions (MLCount, MLcToPos, MLPos
 * and their shortcuts) read their arguments with the Clipper calling convention, fill in defaults
 * for NIL, and then step through the text one display line at a time using WrapLineLength or
 * ExtractLine. Several other methods are getter/setter pairs over shared runtime state (State,
 * DictionaryMode, VODBRDDInfo): they read the old value before writing the new one. Late-bound
 * calls (IVarGet/IVarPut, Send, _CallClipFunc) check their inputs and then hand off to
 * reflection-based helpers. Send retries through a NoMethod method when direct dispatch fails.
 */
using System;
using System.Text;
using Vulcan;
using Vulcan.Internal;

using System.Runtime.InteropServices;
using System.Reflection;



using Vulcan.Runtime;




namespace VulcanRTFuncs
{
    /// <exclude/>
    public sealed partial class Functions
    {
        /// <summary>
        /// Reads the setting by passing code 107 to VODBRDDInfo, which fills the by-ref __Usual.
        /// The cast to bool relies on that call leaving a logical value in u.
        /// </summary>
        public static bool NewIndexLock()
        {
            bool ret;
            __Usual u = default(__Usual);
            VODBRDDInfo(107, ref u);
            ret = (bool)u;
            return ret;
        }

        /// <summary>
        /// The old value is read first because the next VODBRDDInfo call sends the new flag through
        /// the same ref slot. The method returns the previous setting, like the other setter
        /// overloads in this class.
        /// </summary>
        public static bool NewIndexLock(bool lFlag)
        {
            bool ret;
            bool oldFlag = NewIndexLock();
            __Usual u = lFlag;
            VODBRDDInfo(107, ref u);
            ret = oldFlag;
            return ret; 
        }

        public static short SwapShort(short s)
        {
            // Example: 0x1234 gives 0x123400 | 0x12, and the cast to short keeps the low 16 bits,
            // 0x3412. The & 255 is needed because >> on a negative short sign-extends. For -256
            // (0xFF00), s >> 8 is -1, and masking it gives 0xFF, so the result is 255 rather than
            // -1.
            short swapped = (short)(((s << 8) | ((s >> 8) & 255)));
            return swapped;
        }

        public static string MLine3(string cMemo, uint nLineNum, ref uint nIndex)
        {
            string ret;
            // nIndex is zeroed before the call, so any value the caller passes in is discarded.
            // ExtractLine then updates it by reference. The fixed arguments match MLCount's NIL
            // defaults: width 79, tab size 4, wrapping on.
            nIndex = 0;
            ret = ExtractLine(cMemo, nLineNum, 79, 4, true, false, ref nIndex);
            return ret;
        }

        /// <summary>
        /// Arguments arrive positionally in a __Usual array. Missing trailing arguments stay
        /// default(__Usual) and are then tested against _NIL below to pick defaults.
        /// </summary>
        [ClipperCallingConvention("cMemo", "nLineLen", "nTabSize", "lWrap")]
        public static uint MLCount(params __Usual[] args)
        {
            __Usual cMemo = default(__Usual);
            __Usual nLineLen = default(__Usual);
            __Usual nTabSize = default(__Usual);
            __Usual lWrap = default(__Usual);
            if (args != null && args.Length > 0)
            {
                cMemo = (__Usual)args[0];
                if (args.Length > 1)
                {
                    nLineLen = (__Usual)args[1];
                    if (args.Length > 2)
                    {
                        nTabSize = (__Usual)args[2];
                        if (args.Length > 3)
                        {
                            lWrap = (__Usual)args[3];
                        }
                    }
                }
            }
            uint ret;
            string memo = "";
            int llen;
            int tabsize;
            bool wrap;
            int advance;
            uint n = 0;
            int offset = 0;
            // b3 marks a memo that is not a string. Such input is not an error: the counting block
            // is skipped and the result is 0.
            bool b3 = false;
            if (cMemo.IsString)
                memo = (string)cMemo;
            else
                b3 = true;
            // A NIL line length defaults to 79. A non-numeric value raises DataTypeError with its
            // 1-based argument position (2), as the other argument checks below do.
            if (nLineLen == __Usual._NIL)
                llen = 79;
            else if (nLineLen.IsNumeric)
                llen = (int)nLineLen;
            else
                throw Error.DataTypeError("MLCount", "nLineLen", 2, new __Array(nLineLen));
            if (nTabSize == __Usual._NIL)
                tabsize = 4;
            else if (nTabSize.IsNumeric)
                tabsize = (int)nTabSize;
            else
                throw Error.DataTypeError("MLCount", "nTabSize", 3, new __Array(nTabSize));
            if (lWrap == __Usual._NIL)
                wrap = true;
            else if (lWrap.IsLogic)
                wrap = (bool)lWrap;
            else
                throw Error.DataTypeError("MLCount", "lWrap", 4, new __Array(lWrap));
            // Lines are counted only for widths 1 through 254; any other width returns 0. Tab size
            // is capped at the width, so width 3 with tab size 8 uses 3.
            if (!b3 && llen > 0 && llen <= 254)
            {
                if (tabsize > llen)
                    tabsize = llen;
                // advance starts at 1 so the loop runs at least once. Each WrapLineLength call
                // returns how many characters the display line starting at offset takes up. A
                // return of 0 ends the loop without counting a line, so a memo for which the first
                // call returns 0 yields 0 lines.
                advance = 1;
                while (!(advance == 0))
                {
                    advance = WrapLineLength(memo, offset, llen, tabsize, wrap);
                    if (!(advance == 0))
                    {
                        offset += advance;
                        ++n;
                    }
                }
            }
            ret = n;
            return ret;
        }

        [ClipperCallingConvention("xOrder", "cOrdBag")]
        public static int OrdKeyCount(params __Usual[] args)
        {
            __Usual xOrder = default(__Usual);
            __Usual cOrdBag = default(__Usual);
            if (args != null && args.Length > 0)
            {
                xOrder = (__Usual)args[0];
                if (args.Length > 1)
                {
                    cOrdBag = (__Usual)args[1];
                }
            }
            int ret;
            // The order bag is passed before the order specifier, which is the reverse of this
            // method's own parameter order. Code 26 selects the value DBOrderInfo returns, and
            // that value is cast to int.
            ret = (int)DBOrderInfo(26, cOrdBag, xOrder, __Usual._NIL);
            return ret;
        }

        /// <summary>
        /// Counts lines by splitting only on character code 13, plus one. "a\rb\rc" gives 3 and an
        /// empty string gives 1. Width and wrapping are not considered, and a null string throws
        /// when Length is read.
        /// </summary>
        public static uint MLCount1(string cMemo)
        {
            uint ret;
            int i;
            int n1;
            n1 = cMemo.Length - 1;
            ret = 1;
            for (i = 0; i <= n1; ++i)
            {
                if (cMemo[(int)i] == (char) 13)
                    ++ret;
            }
            return ret;
        }

        /// <summary>
        /// Converts a line number and a 0-based column into a 1-based character offset in the memo,
        /// wrapping lines the same way MLCount does.
        /// </summary>
        [ClipperCallingConvention("cMemo", "nLineLen", "nLineNum", "nColumn", "nTabSize", "lWrap")]
        public static uint MLcToPos(params __Usual[] args)
        {
            __Usual cMemo = default(__Usual);
            __Usual nLineLen = default(__Usual);
            __Usual nLineNum = default(__Usual);
            __Usual nColumn = default(__Usual);
            __Usual nTabSize = default(__Usual);
            __Usual lWrap = default(__Usual);
            if (args != null && args.Length > 0)
            {
                cMemo = (__Usual)args[0];
                if (args.Length > 1)
                {
                    nLineLen = (__Usual)args[1];
                    if (args.Length > 2)
                    {
                        nLineNum = (__Usual)args[2];
                        if (args.Length > 3)
                        {
                            nColumn = (__Usual)args[3];
                            if (args.Length > 4)
                            {
                                nTabSize = (__Usual)args[4];
                                if (args.Length > 5)
                                {
                                    lWrap = (__Usual)args[5];
                                }
                            }
                        }
                    }
                }
            }
            uint ret;
            string memo = "";
            uint lineNum;
            int llen;
            int columNr = 0;
            int tabsize;
            int offset = 0;
            int advance;
            int c = 0;
            int c2;
            int column = 0;
            bool wrap;
            bool b3 = false;
            if (cMemo.IsString)
                memo = (string)cMemo;
            else
                b3 = true;
            if (nLineLen == __Usual._NIL)
                llen = 79;
            else if (nLineLen.IsNumeric)
                llen = (int)nLineLen;
            else
                throw Error.DataTypeError("MLcToPos", "nLineLen", 2, new __Array(nLineLen));
            if (nLineNum == __Usual._NIL)
                lineNum = 1;
            else if (nLineNum.IsNumeric)
                lineNum = (uint)nLineNum;
            else
                throw Error.DataTypeError("MLcToPos", "nLineNum", 3, new __Array(nLineNum));
            // A NIL column sets b3, which skips the whole walk, so the result is then 1 (offset 0
            // plus 1) whatever the line number.
            if (nColumn == __Usual._NIL)
                b3 = true;
            else if (nColumn.IsNumeric)
                columNr = (int)nColumn;
            else
                throw Error.DataTypeError("MLcToPos", "nColumn", 4, new __Array(nColumn));
            if (nTabSize == __Usual._NIL)
                tabsize = 4;
            else if (nTabSize.IsNumeric)
                tabsize = (int)nTabSize;
            else
                throw Error.DataTypeError("MLcToPos", "nTabSize", 5, new __Array(nTabSize));
            if (lWrap == __Usual._NIL)
                wrap = true;
            else if (lWrap.IsLogic)
                wrap = (bool)lWrap;
            else
                throw Error.DataTypeError("MLcToPos", "lWrap", 6, new __Array(lWrap));
            // This guard needs a width above 4, stricter than MLCount's width above 0. A tab size
            // at or above the width is cut to width minus 1, so width 10 with tab size 12 uses 9.
            if (!b3 && lineNum > 0 && llen > 4 && llen <= 254)
            {
                if (tabsize >= llen)
                    tabsize = llen - 1;
                advance = 1;
                --lineNum;
                while (!(lineNum == 0 || advance == 0))
                {
                    advance = WrapLineLength(memo, offset, llen, tabsize, wrap);
                    offset += advance;
                    --lineNum;
                }
                // If the skipped lines end on a break that IsLineBreak reports as 36106, the
                // offset moves past its two characters so the column walk starts on the next
                // line's text.
                if (IsLineBreak(memo, offset, ref c) && c == 36106)
                    offset += 2;
                // Ordinary characters advance offset and column by one each. Reaching the end of
                // the text (stood in for by 26) or a line break ends the walk by setting column to
                // the target, so a column past the end of a line clamps to that line's end.
                while (column < columNr)
                {
                    if (offset < memo.Length)
                        c2 = (int)memo[offset];
                    else
                        c2 = 26;
                    if ((IsLineBreak(memo, offset, ref c) && (c == 36106 || c == 3338)) || c2 == 26)
                        column = columNr;
                    else if (c2 == 9)
                    {
                        // A tab (code 9) moves the column to the next tab stop. The offset moves
                        // past the tab only if that stop does not overshoot the target column, so
                        // a target inside the tab's span leaves the offset on the tab itself.
                        column = NextTabStop(column, tabsize);
                        if (column <= columNr)
                            ++offset;
                    }
                    else
                    {
                        ++offset;
                        ++column;
                    }
                }
            }
            ret = (uint)(offset + 1);
            return ret;
        }
        
        [ClipperCallingConvention("cMemo", "nLineLen", "nLineNum", "nTabSize", "lWrap")]
        public static uint MLPos(params __Usual[] args)
        {
            __Usual cMemo = default(__Usual);
            __Usual nLineLen = default(__Usual);
            __Usual nLineNum = default(__Usual);
            __Usual nTabSize = default(__Usual);
            __Usual lWrap = default(__Usual);
            if (args != null && args.Length > 0)
            {
                cMemo = (__Usual)args[0];
                if (args.Length > 1)
                {
                    nLineLen = (__Usual)args[1];
                    if (args.Length > 2)
                    {
                        nLineNum = (__Usual)args[2];
                        if (args.Length > 3)
                        {
                            nTabSize = (__Usual)args[3];
                            if (args.Length > 4)
                            {
                                lWrap = (__Usual)args[4];
                            }
                        }
                    }
                }
            }
            uint ret;
            string memo = "";
            int llen;
            uint lineNum;
            int tabsize;
            bool wrap;
            uint position = 0;
            bool b3 = false;
            if (cMemo.IsString)
                memo = (string)cMemo;
            else
                b3 = true;
            if (nLineLen == __Usual._NIL)
                llen = 79;
            else if (nLineLen.IsNumeric)
                llen = (int)nLineLen;
            else
                throw Error.DataTypeError("MLPos", "nLineLen", 2, new __Array(nLineLen));
            if (nLineNum == __Usual._NIL)
                lineNum = 1;
            else if (nLineNum.IsNumeric)
                lineNum = (uint)nLineNum;
            else
                throw Error.DataTypeError("MLPos", "nLineNum", 3, new __Array(nLineNum));
            if (nTabSize == __Usual._NIL)
                tabsize = 4;
            else if (nTabSize.IsNumeric)
                tabsize = (int)nTabSize;
            else
                throw Error.DataTypeError("MLPos", "nTabSize", 4, new __Array(nTabSize));
            if (lWrap == __Usual._NIL)
                wrap = true;
            else if (lWrap.IsLogic)
                wrap = (bool)lWrap;
            else
                throw Error.DataTypeError("MLPos", "lWrap", 5, new __Array(lWrap));
            if (!b3 && lineNum > 0 && llen > 0 && llen <= 254)
            {
                ExtractLine(memo, lineNum, llen, tabsize, wrap, true, ref position);
            }
            ret = position;
            return ret;
        }
    
        public static uint MLPos2(string cMemo, uint nLineNum)
        {
            uint ret;
            uint position = 0;
            // Uses the fixed defaults (width 79, tab size 4, wrapping on) without the argument
            // checks MLPos performs.
            ExtractLine(cMemo, (uint)nLineNum, 79, 4, true, true, ref position);
            ret = position;
            return ret;
        }

        public static __Psz Cast2Psz(string s)
        {
            __Psz ret = new __Psz((string)null);
            return ret;
        }

        public static bool EmptyPSZ(__Psz p)
        {
            bool ret;
            ret = p.IsEmpty;
            return ret;
        }

        /// <summary>
        /// Returns whatever count FWriteLine reports. The overload below passes dwCount on to
        /// FWriteLine as well.
        /// </summary>
        public unsafe static uint FPuts(void* pHandle, string c)
        {
            uint nChars;
            nChars = FWriteLine(pHandle, c);
            return nChars;
        }

        public unsafe static uint FPuts(void* pHandle, string c, uint dwCount)
        {
            uint numOfChars;
            numOfChars = FWriteLine(pHandle, c, dwCount);
            return numOfChars;
        }

        public static string Psz2String(__Psz p)
        {
            string s;
            s = (string)p;
            return s;
        }

        public static __Usual Psz2Usual(__Psz p)
        {
            __Usual val;
            val = p;
            return val;
        }

        /// <summary>
        /// Builds a new __Psz from the raw pointer value of p, taken through a void* and IntPtr
        /// conversion.
        /// </summary>
        public unsafe static __Psz PszAlloc(__Psz p)
        {
            __Psz ret;
            ret = new __Psz((IntPtr)(void*)p);
            return ret;
        }

        /// <summary>
        /// A null string gives a null pointer. Otherwise the text is encoded with Encoding.Default,
        /// one byte more than the encoded length is allocated with MemAlloc, and the encoded bytes
        /// are copied in. For example, "abc" gives 3 bytes in a 4-byte block. Under a multibyte
        /// default encoding the byte count can exceed the character count. The caller owns the
        /// returned block.
        /// </summary>
        [CLSCompliant(false)]
        public unsafe static void* String2Mem(string s)
        {
            void* ptr;
            void* ret = null;
            if (s != null)
            {
                System.Text.Encoding e = System.Text.Encoding.Default;
                byte[] bytes = e.GetBytes(s);
                int count = bytes.Length;
                ret = MemAlloc((uint)(count + 1));
                Marshal.Copy(bytes, 0, (IntPtr)ret, count);
            }
            ptr = ret;
            return ptr;
        }

        public static uint PszLen(__Psz p)
        {
            uint n;
            n = p.Length;
            return n;
        }

        public static __Usual Tone(uint dwFreq, uint dwDur)
        {
            // Duration is in 1/18-second units: dwDur 18 gives 18000 / 18 = 1000 ms. The product
            // is computed in uint before the cast to int. The method always returns NIL.
            Console.Beep((int)dwFreq, (int)(dwDur * 1000) / 18);
            __Usual result;
            result = __Usual._NIL;
            return result;
        }

        /// <summary>
        /// Uses the simple runtime type name without its namespace, upper-cased with the invariant
        /// culture, so a System.String gives "STRING". null gives an empty string.
        /// </summary>
        public static string ClassName(Object o)
        {
            string cName;
            if (o == null)
                cName = "";
            else
                cName = o.GetType().Name.ToUpperInvariant();
            return cName;
        }

        public static __Psz String2Psz(string s)
        {
            __Psz ptr;
            ptr = new __Psz((string)null);
            return ptr;
        }
        
        public static string DosErrString(uint strid)
        {
            string ret;
            string cString = "";
            // The resource key is built from the number, so strid 2 looks up "RT_MSG_DOSERR_2". A
            // missing or empty entry falls back to the unknown-error message.
            cString = SR.GetString("RT_MSG_DOSERR_" + strid.ToString());
            if (String.IsNullOrEmpty(cString))
            {
                cString = SR.GetString("RT_MSG_ERR_UNKNOWN");
            }
            ret = cString;
            return ret;
        }

        /// <summary>
        /// Both arguments are checked before the late-bound call, and an empty name is rejected
        /// like null. The false flag is what separates this method from IVarPutSelf, which passes
        /// true.
        /// </summary>
        public static __Usual IVarPut(object oObject, string sInstanceVar, __Usual uValue)
        {
            if (oObject == null) {
                throw Vulcan.Error.NullArgumentError("VULCANRTFUNCS.FUNCTIONS:IVARPUT", "oObject", 1);
            }
            if (string.IsNullOrEmpty(sInstanceVar)) {
                throw Vulcan.Error.NullArgumentError("VULCANRTFUNCS.FUNCTIONS:IVARPUT", "sInstanceVar", 2);
            }
            __Usual result = Functions.LateBoundIVarPut(oObject, sInstanceVar, uValue, false);
            return result;
        }

        public static __Psz StringAlloc(string s)
        {
            __Psz ret;
            ret = new __Psz(s);
            return ret;
        }

        [CLSCompliant(false)]
        public static string __Mem2StringNoEncoding(__Psz p, uint len)
        {
            string ret;
            // The zero check is needed because len - 1 is unsigned: with len 0 it would wrap to
            // uint.MaxValue and the loop would run far past the data.
            if (len != 0)
            {
                System.Text.StringBuilder s = new System.Text.StringBuilder((int)len);
                uint i;
                for (i = 0; i <= len - 1; ++i)
                {
                    // Each indexed element becomes one char directly, with no encoding step.
                    // Element values 0 to 255 map to the same code points.
                    s.Append((char)p[i]);
                }
                ret = s.ToString();
            }
            else
                ret = "";
            return ret;
        }

        public static bool DBGoTop()
        {
            bool result;
            // When the move fails, the return value is whatever DoError produces, cast to bool,
            // instead of false.
            result = VODBGoTop();
            if (!result)
                result = (bool)DoError("DBGOTOP");
            return result;
        }
        
        public unsafe static void* GetNatDllHandle()
        {
            void* ptr;
            // Returns the module instance handle of the assembly module that defines Vulcan.Error,
            // as an untyped pointer.
            ptr = (void*)Marshal.GetHINSTANCE(typeof (Vulcan.Error).Module);
            return ptr;
        }

        /// <summary>
        /// Both overloads ignore any argument and always report true.
        /// </summary>
        public static bool _SetIntl()
        {
            return true;
        }

        public static bool _SetIntl(bool lNewSetting)
        {
            return true;
        }

        public static bool _SetDict()
        {
            bool lOldSetting;
            lOldSetting = DictionaryMode;
            return lOldSetting;
        }

        public static bool _SetDict(bool lNewValue)
        {
            bool lOldSetting;
            // The previous mode is captured before it is overwritten so the caller can restore it
            // later.
            lOldSetting = DictionaryMode;
            DictionaryMode = lNewValue;
            return lOldSetting;
        }

        public static _FIELDNAMES __allocNames(__Array aStru)
        {
            _FIELDNAMES aNames;
            // Identical to _allocFieldNames below except for the false flag passed to the
            // _FIELDNAMES constructor.
            aNames = new _FIELDNAMES(aStru, false);
            return aNames;
        }

        /// <summary>
        /// Walks every assembly loaded in the current AppDomain and adds the simple name of each
        /// public type as a symbol. A name defined in two assemblies appears twice. GetTypes throws
        /// ReflectionTypeLoadException for an assembly whose types cannot all be loaded, and that
        /// exception ends the whole listing.
        /// </summary>
        public static __Array ClassList()
        {
            __Array aClasses;
            int n1;
            int i;
            int n2;
            int j;
            __Array ret;
            ret = new __Array();
            Assembly[] assemblies = System.AppDomain.CurrentDomain.GetAssemblies();
            n1 = assemblies.Length;
            for (i = 1; i <= n1; ++i)
            {
                Assembly assemblyTest = assemblies[(int)i - 1];
                Type[] typesInAssembly = assemblyTest.GetTypes();
                n2 = typesInAssembly.Length;
                for (j = 1; j <= n2; ++j)
                {
                    Type TypeTest = typesInAssembly[(int)j - 1];
                    if (TypeTest.IsPublic)
                        AAdd(ret, (__Usual)(__Symbol)TypeTest.Name);
                }
            }
            aClasses = ret;
            return aClasses;
        }

        public static _RDDLIST __AllocRddList(__Array aRdds)
        {
            _RDDLIST list;
            list = new _RDDLIST(aRdds);
            return list;
        }

        /// <summary>
        /// Picks entries of aStruct by the names in aNames. An empty name list returns aStruct
        /// itself. Otherwise the result follows the order of aNames, and names with no matching
        /// entry are dropped.
        /// </summary>
        public static __Array __DBFLEDIT(__Array aStruct, __Array aNames, __Array aMatch)
        {
            __Array lables;
            FuncAliasRecord aliasRecord = new FuncAliasRecord();
            aliasRecord.cName = "";
            if (Empty((__Usual)aNames))
            {
                lables = aStruct;
            }
            else
            {
                bool someFieldFiltered;
                __Array filteredNames;
                Codeblock bNameFilter;
                uint nFields;
                uint i;
                uint nBaseField;
                // aMatch is read in parallel with aNames by position. When it is not empty, a
                // matched entry is kept only if its element at index 1 equals the aMatch row's
                // element at index 1.
                someFieldFiltered = Empty((__Usual)aMatch) == false;
                filteredNames = new __Array();
                nFields = Len(aNames);
                for (i = 1; i <= nFields; ++i)
                {
                    // Names are trimmed and passed through GetFieldName before matching, so the
                    // lookup below compares the normalized forms.
                    AAdd(filteredNames, (__Usual)GetFieldName(AllTrim((string)aNames[(int)i - 1])));
                }
                aNames = filteredNames;
                filteredNames = new __Array();
                // The codeblock holds a reference to aliasRecord, so setting cName before each
                // AScan changes which name that scan looks for. AScan returns a 1-based row
                // number, with 0 meaning no match.
                bNameFilter = new Codeblocks.ArrayFieldNameBlock(aliasRecord);
                for (i = 1; i <= nFields; ++i)
                {
                    aliasRecord.cName = (String)aNames[(int)i - 1];
                    nBaseField = AScan(aStruct, bNameFilter);
                    if (nBaseField != 0)
                    {
                        if (someFieldFiltered)
                        {
                            if (aMatch[(int)i - 1, 1] == aStruct[(int)nBaseField - 1, 1])
                                AAdd(filteredNames, aStruct[(int)nBaseField - 1]);
                        }
                        else
                            AAdd(filteredNames, aStruct[(int)nBaseField - 1]);
                    }
                }
                lables = filteredNames;
            }
            return lables;
        }

        public static Vulcan.__VOFloat AbsFloat(Vulcan.__VOFloat f)
        {
            // Only Value is replaced with its absolute value. All other members of f are returned
            // as they were passed in.
            f.Value = Math.Abs(f.Value);

            Vulcan.__VOFloat result;
            result = f;
            return result;
        }

        public static bool SetUnique()
        {
            bool result;
            result = State.Unique;
            return result;
        }

        public static bool SetUnique(bool value)
        {
            bool result;
            // The old value is read before State.Unique is overwritten and is returned so the
            // caller can restore it.
            __Usual oldValue = State.Unique;
            State.Unique = value;
            result = (bool)oldValue;
            return result;
        }

        public static __Array __RddList(__Usual xDriver)
        {
            __Array aRDDs;
            // Same as the two-argument form with no hidden drivers. false is not an array, so
            // nothing is appended.
            aRDDs = __RddList(xDriver, false);
            return aRDDs;
        }

        public static __Array __RddList(__Usual xDriver, __Usual aHidden)
        {
            __Array aRDDs = null;
            uint case0;
            bool lIsFox = false;
            // An array is used as the list directly. An empty string or any non-string, non-array
            // value is replaced by the default driver from RDDSetDefault. The case0 values 5 and 7
            // are only local selectors for the branches below.
            if (xDriver.IsArray)
                case0 = 5;
            else if (xDriver.IsString)
            {
                if (((string)xDriver).Length == 0)
                    xDriver = Functions.RDDSetDefault();
                case0 = 7;
            }
            else
            {
                xDriver = Functions.RDDSetDefault();
                case0 = 7;
            }
            uint n1;
            uint nextrdd;
            if (case0 == 5)
                aRDDs = (__Array)xDriver;
            else if (case0 == 7)
            {
                aRDDs = new __Array();
                bool b6;
                // For the named DBF-family drivers, "DBF" is placed ahead of the driver. "DBFCDX"
                // becomes {"DBF", "_DBFCDX", "DBFCDX"}, "DBFNTX" becomes {"DBF", "DBFNTX"}, and
                // any other name becomes a one-element list.
                if (__Usual.__InexactEquals(xDriver, "DBFNTX"))
                    b6 = true;
                else if (__Usual.__InexactEquals(xDriver, "_DBFCDX"))
                    b6 = true;
                else if (__Usual.__InexactEquals(xDriver, "DBFCDX"))
                {
                    lIsFox = true; 
                    b6 = true;
                    xDriver = (__Usual)"_DBFCDX";
                }
                else if (__Usual.__InexactEquals(xDriver, "DBFMDX"))
                    b6 = true;
                else
                {
                    b6 = false;
                    lIsFox = false;
                }
                if (b6)
                    AAdd(aRDDs, (__Usual)"DBF");
                AAdd(aRDDs, xDriver);
                if (lIsFox)
                    AAdd(aRDDs, (__Usual)"DBFCDX");
            }
            // When aHidden has usual type 5 it is read as an array and its elements are appended
            // in order. If xDriver was an array, those appends change the caller's array, because
            // no copy is made.
            if (UsualType(aHidden) == 5)
            {
                n1 = ALen((__Array)aHidden);
                for (nextrdd = 1; nextrdd <= n1; ++nextrdd)
                {
                    AAdd(aRDDs, ((__Array)aHidden)[(int)nextrdd - 1]);
                }
            }
            return aRDDs;
        }

        public static string __UniqueAlias(string cDbfName)
        {
            string cAlias;
            // The alias is the upper-cased file name without folder or extension, so
            // "C:\data\customer.dbf" gives "CUSTOMER".
            cAlias = Upper(System.IO.Path.GetFileNameWithoutExtension(cDbfName));
            string cBase = cAlias;
            uint n2 = 1;
            uint wa = Select((__Usual)cAlias);
            // While Select reports a nonzero work area for the candidate, a counter is appended to
            // the base name: CUSTOMER1, CUSTOMER2, and so on. A base of 9 or more characters is
            // cut to 8 first, so "ORDERHISTORY" tries "ORDERHIS1". Each try starts again from the
            // base name, so suffixes do not pile up.
            while (wa != 0)
            {
                if (Len(cBase) < 9)
                {
                    cAlias = cBase + AllTrim(Str((int)n2));
                }
                else
                {
                    cAlias = SubStr(cBase, 1, 8) + AllTrim(Str((int)n2));
                }
                ++n2;
                wa = Select((__Usual)cAlias);
            }
            return cAlias;
        }

        public static _FIELDNAMES _allocFieldNames(__Array aStru)
        {
            _FIELDNAMES aNames;
            aNames = new _FIELDNAMES(aStru, true);
            return aNames;
        }

        public static string MBRTrim(string s)
        {
            string ret;
            // Trims only the trailing characters in TrimChars. A null string throws.
            ret = s.TrimEnd(TrimChars);
            return ret;
        }

        public static string DToC(__VODate d)
        {
            string ret;
            string result = "";
            // A date equal to __VODate(0L) is not formatted and gets the configured empty-date
            // text. Any other date goes through DateTime.ToString with the internal format string
            // from State.
            if (d == new __VODate(0L))
                result = State.DateFormat_Empty;
            else
            {
                string format = State.DateFormat_Internal;
                result = d.ToDateTime().ToString(format);
            }
            ret = result;
            return ret;
        }

        public static void _freeFieldNames(_FIELDNAMES fldNames)
        {
            
        }

        public static bool IsClass(string cName)
        {
            bool ret;
            // True only when __FindClass resolves the name to a type.
            ret = __FindClass(cName) != null;
            return ret;
        }
        
        public static bool SetDigitFixed(bool l)
        {
            bool lOld;
            // Returns the setting in force before this call and stores the new one.
            lOld = State.DigitFixed;
            State.DigitFixed = l;
            return lOld;
        }

        public static bool SetDigitFixed()
        {
            bool ret;
            ret = State.DigitFixed;
            return ret;
        }

        public static __Usual _CallClipFunc(string funcname, __Array args)
        {
            __Usual result = default(__Usual);
            // The entry assembly is searched first. GetEntryAssembly can return null under some
            // hosts, in which case the search goes straight to the full assembly list.
            Assembly a = System.Reflection.Assembly.GetEntryAssembly();
            if (a == null || !Functions.InvokeClipperFunction(a, funcname, args, ref result))
            {
                int funcret;
                Assembly[] assemblies = System.AppDomain.CurrentDomain.GetAssemblies();
                // The loop skips the entry assembly already tried and stops at the first assembly
                // that has the function. If none has it, result stays default(__Usual).
                for (funcret = 1; funcret <= assemblies.Length; ++funcret)
                {
                    Assembly assemblyTest = assemblies[(int)funcret - 1];
                    if (assemblyTest != a && Functions.InvokeClipperFunction(assemblyTest, funcname, args, ref result))
                        break;
                }
            }
            return result;
        }

        internal static bool InvokeClipperFunction(Assembly a, string funcname, __Array args, ref __Usual funcret) 
        {
            bool ret = false;
            object[] vclasses = a.GetCustomAttributes(typeof(VulcanClassLibraryAttribute), false);
            // Only assemblies carrying exactly one VulcanClassLibraryAttribute take part. The
            // attribute names the type that holds the global functions.
            if (vclasses.Length != 1)
                return false;
            VulcanClassLibraryAttribute attrib;
            attrib = (VulcanClassLibraryAttribute)vclasses[0];
            string cName = attrib.globalClassName;
            Type global = a.GetType(cName);
            // The lookup ignores case and matches only public static methods whose single
            // parameter is a __Usual[], which is the Clipper calling-convention signature used by
            // MLCount and Send in this class.
            MethodInfo method = global.GetMethod(funcname, BindingFlags.IgnoreCase | BindingFlags.Static | BindingFlags.Public, null, System.Reflection.CallingConventions.Standard, new System.Type[] { typeof(__Usual[]) }, null);
            if (method != null) 
            {
                ret = true;
                // Convert the __Array into a __Usual[]
                __Usual[] oArgs = new __Usual[args.Count];
                for (int i = 1; i <= args.Count; i++) 
                {
                    oArgs[i-1] = args[i-1];
                }

                // The argument array goes inside a one-element object[] so that Invoke passes it
                // as the single __Usual[] parameter instead of spreading it. Exceptions thrown by
                // the target arrive wrapped in TargetInvocationException.
                funcret = (__Usual)method.Invoke(null, new object[] {oArgs});
            }
            return ret;
        }

        public static __Usual IVarGet(object oObject, string sInstanceVar)
        {
            if (oObject == null) {
                throw Vulcan.Error.NullArgumentError("VULCANRTFUNCS.FUNCTIONS:IVARGET", "oObject", 1);
            }
            if (string.IsNullOrEmpty(sInstanceVar)) {
                throw Vulcan.Error.NullArgumentError("VULCANRTFUNCS.FUNCTIONS:IVARGET", "sInstanceVar", 2);
            }
            // The false flag is what separates this method from IVarGetSelf below, which passes
            // true. Both check their arguments the same way first.
            __Usual tempResult = Functions.LateBoundIVarGet(oObject, sInstanceVar, false);
            return tempResult;
        }

        public static __Usual IVarGetSelf(object oObject, string sInstanceVar)
        {
            if (oObject == null) {
                throw Vulcan.Error.NullArgumentError("VULCANRTFUNCS.FUNCTIONS:IVARGETSELF", "oObject", 1);
            }
            if (string.IsNullOrEmpty(sInstanceVar)) {
                throw Vulcan.Error.NullArgumentError("VULCANRTFUNCS.FUNCTIONS:IVARGETSELF", "sInstanceVar", 2);
            }
            __Usual tempResult = Functions.LateBoundIVarGet(oObject, sInstanceVar, true);
            return tempResult;
        }

        public static uint RAt2(string cSearch, string cTarget)
        {
            uint n;
            n = RAt(cSearch, cTarget);
            return n;
        }

        public static uint MakeDWord(ushort wLow, ushort wHigh)
        {
            uint n;
            // Both halves are widened to int before shifting. wLow 0x5678 with wHigh 0x1234 gives
            // 0x12345678. A wHigh of 0x8000 makes a negative int, and the cast to uint keeps its
            // bits as 0x80000000.
            n = (uint)((wHigh << 16) | wLow);
            return n;
        }

        public static __Usual IVarPutSelf(object oObject, string sInstanceVar, __Usual uValue)
        {
            if (oObject == null) {
                throw Vulcan.Error.NullArgumentError("VULCANRTFUNCS.FUNCTIONS:IVARPUTSELF", "oObject", 1);
            }
            if (string.IsNullOrEmpty(sInstanceVar)) {
                throw Vulcan.Error.NullArgumentError("VULCANRTFUNCS.FUNCTIONS:IVARPUTSELF", "sInstanceVar", 2);
            }
            __Usual result = Functions.LateBoundIVarPut(oObject, sInstanceVar, uValue, true);
            return result;
        }

        public static bool IsClassOf(string cName, string cSuperName)
        {
            bool ret;
            Type child = __FindClass(cName);
            Type parent = __FindClass(cSuperName);
            // Both names must resolve. A class counts as a class of itself, so IsClassOf("X", "X")
            // is true whenever X exists.
            ret = child != null && parent != null && 
                            (child == parent || child.IsSubclassOf(parent));
            return ret;
        }

        public static bool IsAccess(object oObject, string cName)
        {
            bool ret;
            PropertyInfo pi = null;
            if (oObject != null && !string.IsNullOrEmpty(cName))
                pi = Functions.FindProperty(oObject, cName, true);
            ret = pi != null && pi.CanRead;
            return ret;
        }

        public static bool IsAssign(object oObject, string cName)
        {
            bool ret;
            PropertyInfo pi = null;
            if (oObject != null && !string.IsNullOrEmpty(cName))
                pi = Functions.FindProperty(oObject, cName, false);
            ret = pi != null && pi.CanWrite;
            return ret;
        }

        public static uint Len(Vulcan.__Array a)
        {
            uint val = (uint)a.Count;
            return val;
        }

        public static uint Len(__Usual uValue)
        {
            uint l;
            // Only arrays and strings have a length here. Any other usual type raises
            // DataTypeError instead of returning 0.
            if (uValue.IsArray)
                l = Len((__Array)uValue);
            else if (uValue.IsString)
                l = Len((string)uValue);
            else
                throw Error.DataTypeError("VULCANRTFUNCS.FUNCTIONS:LEN", "uValue", 1, new __Array(uValue));
            return l;
        }

        public static uint Len(string s)
        {
            uint retVal = 0;
            // A null or empty string both give 0.
            if (!String.IsNullOrEmpty(s))
                retVal = (uint)s.Length;
            return retVal;
        }

        internal static bool __IsMethodHelper(Type t, string cName)
        {
            bool result;
            try
            {
                // The lookup ignores case and sees only public instance methods.
                // AmbiguousMatchException means several overloads share the name, which still
                // counts as the method existing.
                result = t.GetMethod(cName, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public) != null;
            }
            catch (AmbiguousMatchException)
            {
                result = true;
            }
            return result;
        }

        [ClipperCallingConvention("oObject", "cName")]
        public static __Usual Send(params __Usual[] args)
        {
            __Usual oObject = default(__Usual);
            __Usual cName = default(__Usual);
            __Usual def2 = default(__Usual);
            if (args != null && args.Length > 0)
            {
                oObject = (__Usual)args[0];
                if (args.Length > 1)
                {
                    cName = (__Usual)args[1];
                }
            }
            __Usual result;
            object o;
            string ucName = "";
            // Code 33 is raised for a non-object receiver or for a name that is neither a string
            // nor a symbol. This check comes first, so an empty argument array fails here before
            // the parameter count below can go negative.
            if (!IsObject(oObject))
            {
                throw Error.VOError(33, "Send", "oObject", 1, new __Array(oObject));
            }
            if (!IsString(cName) && !IsSymbol(cName))
            {
                throw Error.VOError(33, "Send", "cName", 2, new __Array(cName));
            }

            o = __Usual.ToObject(oObject);
            ucName = (string)cName;
            // Extra arguments start at the third position. Send(o, "Foo", 1, 2) gives paramCount 2
            // and reads 1-based positions 3 and 4 through __GetFParam__.
            int paramCount = (args != null ? args.Length : 0) - 2;
            __Usual[] methodArgs = new __Usual[paramCount];
            for (int iPar = 1; iPar <= paramCount; ++iPar)
            {
                methodArgs[iPar - 1] = __GetFParam__((uint)(iPar + 2), args);
            }
            // If SendHelper cannot dispatch the name, the call is retried as NoMethod with the
            // upper-cased name as the first argument. That name is also stored in State.NoMethod
            // first, so NoMethod can read it. If NoMethod cannot be dispatched either, error 13 is
            // raised.
            if (!SendHelper(o, ucName, methodArgs, ref def2))
            {
                // shift args 1 item to the right
                // place method name in the first slot of args
                __Usual[] newArgs = new __Usual[methodArgs.Length + 1];
                ucName = ucName.ToUpperInvariant();
                State.NoMethod = ucName;
                newArgs[0] = ucName;
                Array.Copy(methodArgs, 0, newArgs, 1, methodArgs.Length);
                if (!SendHelper(__Usual.ToObject(oObject), "NoMethod", newArgs, ref def2))
                {
                    throw Error.VOError(13, "Send", "cName", 2, new __Array(ucName));
                }
            }
            result = def2;
            return result;
        }
    }
}
