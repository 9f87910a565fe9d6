/*
 * Wraps one column of an rpGraph as a handle in the designer engine's object store. The
 * constructor creates or adopts that handle and registers callbacks and a GCHandle pointer on it.
 * Most properties then read or write one setting of the handle through oAccess and oAssign with a
 * selector constant. Up to four value slots each pair an expression text (cGetValue1-4) with a
 * block (bGetValue1-4): ColInfo, SetNextGetValue, SetGetValue and the import methods fill the
 * texts, InitExpressions compiles them into blocks, and Fetch evaluates the blocks into one row of
 * aData per call. SetQuadValue hands back the row of the graph's current record as four doubles,
 * Zap empties aData, and Destroy releases the engine column and the GCHandle, which otherwise
 * keeps this object reachable.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using CalvaVex.Classmate;
using Vulcan;
using DesignerFunctions = WelnoRix.Functions;
using RddFunctions = PririZa.Functions;
using RTFunctions = VulcanRTFuncs.Functions;

namespace CalvaVex.ReportPro3
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class rpGraphColumn
    {
        /// <summary>
        /// Selectors passed as the second argument of oNew, oAccess and oAssign; each picks the
        /// column setting, callback slot or object kind the call works on. The error callback and
        /// user field values are the same ones rpGraphLegend uses.
        /// </summary>
        private const uint oping_create_column = 33685504u;
        private const uint oping_llbGetValue = 33685524u;
        private const uint oping_prgErrorCallback = 66305u;
        private const uint oping_userFieldPtr = 66561u;
        private const uint oping_font_title = 33685924u;
        private const uint oping_auto_shadow = 33685726u;
        private const uint oping_color = 33685704u;
        private const uint oping_color_fill = 33685714u;
        private const uint oping_color_fill2 = 33685715u;
        private const uint oping_color_fill3 = 33685716u;
        private const uint oping_color_fill4 = 33685717u;
        private const uint oping_color_fill_shadow = 33685724u;
        private const uint oping_width_x = 33685804u;
        private const uint oping_offset_x = 33685814u;
        private const uint oping_width_z = 33685824u;
        private const uint oping_offset_z = 33685834u;
        private const uint oping_title = 33685904u;
        private const uint oping_pos_in_graph = 33686010u;
        private const uint oping_pen_width = 33686014u;
        private const uint oping_depth = 33686105u;
        private const uint oping_symbol = 33686226u;

        /// <summary>
        /// Symbol codes stored under oping_symbol; each SymbolXxx method writes one, and the
        /// matching IsSymbolXxx compares the stored code for an exact match.
        /// </summary>
        private const uint graphSymbol_SquareFilled = 1u;
        private const uint graphSymbol_Square = 2u;
        private const uint graphSymbol_CircleFilled = 3u;
        private const uint graphSymbol_Circle = 4u;
        private const uint graphSymbol_TriangleBottomFilled = 5u;
        private const uint graphSymbol_TriangleBottom = 6u;
        private const uint graphSymbol_TriangleTopFilled = 7u;
        private const uint graphSymbol_TriangleTop = 8u;
        private const uint graphSymbol_DiamondFilled = 9u;
        private const uint graphSymbol_Diamond = 10u;
        private const uint graphSymbol_Cross1 = 11u;
        private const uint graphSymbol_Cross2 = 12u;
        private const uint graphSymbol_Star = 13u;

        /// <summary>
        /// Message number passed to rpLangString for the text shown when InitExpressions cannot
        /// compile an expression.
        /// </summary>
        private const uint LANG_RP_ERR_INVALID_EXPRESSION = 4149u;

        /// <exclude/>
        protected GCHandle SelfHandle;
        /// <exclude/>
        public rpGraph oGraph;
        /// <exclude/>
        public uint hColumn;
        /// <exclude/>
        public __Array aData;
        /// <exclude/>
        public __Usual bGetValue1;
        /// <exclude/>
        public string cGetValue1;
        /// <exclude/>
        public __Usual bGetValue2;
        /// <exclude/>
        public string cGetValue2;
        /// <exclude/>
        public __Usual bGetValue3;
        /// <exclude/>
        public string cGetValue3;
        /// <exclude/>
        public __Usual bGetValue4;
        /// <exclude/>
        public string cGetValue4;
        /// <exclude/>
        public rpGraphFont oTitleFont;

        /// <summary>
        /// Arguments come positionally as oGraph, aColInfo and hBlobColumn, and any that are not
        /// supplied stay a default __Usual. oGraph must be an rpGraph that exposes an hGraph
        /// instance variable, which IVarGet reads when a new column is created.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oGraph", "aColInfo", "hBlobColumn" })]
        public rpGraphColumn(params __Usual[] args)
        {
            __Usual oGraphArg = default(__Usual);
            __Usual aColInfo = default(__Usual);
            __Usual hBlobColumn = default(__Usual);
            if (args != null && args.Length > 0)
            {
                oGraphArg = args[0];
                if (args.Length > 1)
                {
                    aColInfo = args[1];
                    if (args.Length > 2)
                    {
                        hBlobColumn = args[2];
                    }
                }
            }

            // aData starts empty, so SetQuadValue yields zeros until Fetch adds rows.
            this.aData = __Array.__ArrayNew(0);
            this.cGetValue1 = "";
            this.cGetValue2 = "";
            this.cGetValue3 = "";
            this.cGetValue4 = "";

            // A GCHandle of the default kind pins nothing, but it keeps this object reachable and
            // gives a stable IntPtr that is stored on the column below; it lives until Destroy
            // frees it.
            this.SelfHandle = GCHandle.Alloc(this);
            this.oGraph = (rpGraph)__Usual.ToObject(oGraphArg);
            // A zero hBlobColumn creates a fresh column under the graph's hGraph. Any other value
            // is taken as an existing column handle and adopted as it is.
            if (hBlobColumn == (__Usual)0)
            {
                this.hColumn = DesignerFunctions.oNew(oping_create_column, (uint)RTFunctions.IVarGet(__Usual.ToObject(oGraphArg), "hGraph"), 1, 0u, 0u);
            }
            else
            {
                this.hColumn = (uint)hBlobColumn;
            }

            // Registers the value and error callbacks from DesignerFunctions on the column, then
            // stores the GCHandle's IntPtr under oping_userFieldPtr. Code that receives that value
            // can turn it back into this object with GCHandle.FromIntPtr.
            DesignerFunctions.oAssign(this.hColumn, oping_llbGetValue, (uint)(int)Marshal.GetFunctionPointerForDelegate((Delegate)DesignerFunctions.ptrLLBCallBackGetValue), 0u);
            DesignerFunctions.oAssign(this.hColumn, oping_prgErrorCallback, (uint)(int)Marshal.GetFunctionPointerForDelegate((Delegate)DesignerFunctions.ptrLLBCallBackError), 0u);
            DesignerFunctions.oAssign(this.hColumn, oping_userFieldPtr, (uint)(int)GCHandle.ToIntPtr(this.SelfHandle), 0u);

            // The title font wraps the same column handle together with the font selector, so it
            // can only be built after hColumn is set.
            this.oTitleFont = new rpGraphFont((__Usual)this.hColumn, (__Usual)oping_font_title);
            // ColInfo goes last because its setter writes Title and Depth through hColumn. An
            // empty aColInfo leaves an empty title and Depth 0.
            this.ColInfo = (__Array)aColInfo;
        }

        /// <summary>
        /// Deletes the engine column only when hColumn is non-zero, then frees the GCHandle and
        /// returns true. A second call reaches Free on a handle that is already freed, and
        /// GCHandle.Free throws InvalidOperationException in that case.
        /// </summary>
        public virtual bool Destroy()
        {
            if (!RTFunctions.Empty((__Usual)this.hColumn))
            {
                DesignerFunctions.oDel(this.hColumn);
            }
            this.SelfHandle.Free();
            return true;
        }

        /// <summary>
        /// Stored as 1 or 0; any non-zero value read back counts as true.
        /// </summary>
        public virtual bool AutoShadow
        {
            get
            {
                return DesignerFunctions.oAccess(this.hColumn, oping_auto_shadow, 0u) != 0u;
            }
            set
            {
                DesignerFunctions.oAssign(this.hColumn, oping_auto_shadow, value ? 0x01u : 0x00u, 0u);
            }
        }

        /// <summary>
        /// Colours cross the engine as RGB integers: Color2Rgb converts on write, Rgb2Color
        /// converts on read, and the value passes through uint. All the colour properties below
        /// work the same way.
        /// </summary>
        public virtual cColor Color
        {
            get
            {
                return DesignerFunctions.Rgb2Color((int)DesignerFunctions.oAccess(this.hColumn, oping_color, 0u));
            }
            set
            {
                DesignerFunctions.oAssign(this.hColumn, oping_color, (uint)DesignerFunctions.Color2Rgb(value), 0u);
            }
        }

        /// <summary>
        /// Returns the expression text of slot nGet. Any nGet other than 1, 2 or 3, such as 0 or 5,
        /// falls through to slot 4.
        /// </summary>
        public virtual string GetValueExp(int nGet)
        {
            if (nGet == 1)
            {
                return this.cGetValue1;
            }
            else if (nGet == 2)
            {
                return this.cGetValue2;
            }
            else if (nGet == 3)
            {
                return this.cGetValue3;
            }
            else
            {
                return this.cGetValue4;
            }
        }

        /// <summary>
        /// Each SymbolXxx writes its code under oping_symbol and replaces whatever symbol was set
        /// before.
        /// </summary>
        public virtual void SymbolSquare()
        {
            DesignerFunctions.oAssign(this.hColumn, oping_symbol, graphSymbol_Square, 0u);
        }

        /// <summary>
        /// True only when the stored code equals this symbol exactly.
        /// </summary>
        public virtual bool IsSymbolSquare()
        {
            return DesignerFunctions.oAccess(this.hColumn, oping_symbol, 0u) == graphSymbol_Square;
        }

        /// <summary>
        /// Write-only. Expects the layout {title, text1, block1, text2, block2, ...}. Every slot is
        /// cleared first, a slot is filled only when both its text and its block are present, and
        /// Depth becomes the number of filled slots. With 5 elements the title and slots 1 and 2
        /// are set and Depth is 2; with 4 elements the lone text at element 3 is dropped and Depth
        /// is 1.
        /// </summary>
        public virtual __Array ColInfo
        {
            set
            {
                this.Title = "";
                this.cGetValue1 = "";
                this.bGetValue1 = __Usual._NIL;
                this.cGetValue2 = "";
                this.bGetValue2 = __Usual._NIL;
                this.cGetValue3 = "";
                this.bGetValue3 = __Usual._NIL;
                this.cGetValue4 = "";
                this.bGetValue4 = __Usual._NIL;

                int i = 0;
                // Each slot needs its text and its block, so slot n needs more than 2n elements,
                // which gives the thresholds 2, 4, 6 and 8.
                uint nClms = RTFunctions.ALen(value);
                if (nClms != 0u)
                {
                    this.Title = (string)value.__GetElement(0);
                }
                if (nClms > 2u)
                {
                    this.cGetValue1 = (string)value.__GetElement(1);
                    this.bGetValue1 = value.__GetElement(2);
                    i = 1;
                }
                if (nClms > 4u)
                {
                    this.cGetValue2 = (string)value.__GetElement(3);
                    this.bGetValue2 = value.__GetElement(4);
                    i = 2;
                }
                if (nClms > 6u)
                {
                    this.cGetValue3 = (string)value.__GetElement(5);
                    this.bGetValue3 = value.__GetElement(6);
                    i = 3;
                }
                if (nClms > 8u)
                {
                    this.cGetValue4 = (string)value.__GetElement(7);
                    this.bGetValue4 = value.__GetElement(8);
                    i = 4;
                }
                this.Depth = i;
            }
        }

        public virtual cColor ColorFill
        {
            get
            {
                return DesignerFunctions.Rgb2Color((int)DesignerFunctions.oAccess(this.hColumn, oping_color_fill, 0u));
            }
            set
            {
                DesignerFunctions.oAssign(this.hColumn, oping_color_fill, (uint)DesignerFunctions.Color2Rgb(value), 0u);
            }
        }

        /// <summary>
        /// Reads and writes the same selector as ColorFill, so the two properties are
        /// interchangeable.
        /// </summary>
        public virtual cColor ColorFill1
        {
            get
            {
                return DesignerFunctions.Rgb2Color((int)DesignerFunctions.oAccess(this.hColumn, oping_color_fill, 0u));
            }
            set
            {
                DesignerFunctions.oAssign(this.hColumn, oping_color_fill, (uint)DesignerFunctions.Color2Rgb(value), 0u);
            }
        }

        public virtual bool IsSymbolStar()
        {
            return DesignerFunctions.oAccess(this.hColumn, oping_symbol, 0u) == graphSymbol_Star;
        }

        public virtual cColor ColorFill2
        {
            get
            {
                return DesignerFunctions.Rgb2Color((int)DesignerFunctions.oAccess(this.hColumn, oping_color_fill2, 0u));
            }
            set
            {
                DesignerFunctions.oAssign(this.hColumn, oping_color_fill2, (uint)DesignerFunctions.Color2Rgb(value), 0u);
            }
        }

        /// <summary>
        /// Integers are passed as uint and cast back on read. A negative offset such as -5 goes out
        /// as 4294967291 and comes back as -5 if the engine keeps the bits. OffsetZ, WidthX,
        /// WidthZ, Depth and PenWidth pass their values the same way.
        /// </summary>
        public virtual int OffsetX
        {
            get
            {
                return (int)DesignerFunctions.oAccess(this.hColumn, oping_offset_x, 0u);
            }
            set
            {
                DesignerFunctions.oAssign(this.hColumn, oping_offset_x, (uint)value, 0u);
            }
        }

        public virtual void SymbolCircle()
        {
            DesignerFunctions.oAssign(this.hColumn, oping_symbol, graphSymbol_Circle, 0u);
        }

        public virtual cColor ColorFill3
        {
            get
            {
                return DesignerFunctions.Rgb2Color((int)DesignerFunctions.oAccess(this.hColumn, oping_color_fill3, 0u));
            }
            set
            {
                DesignerFunctions.oAssign(this.hColumn, oping_color_fill3, (uint)DesignerFunctions.Color2Rgb(value), 0u);
            }
        }

        public virtual void SymbolDiamond()
        {
            DesignerFunctions.oAssign(this.hColumn, oping_symbol, graphSymbol_Diamond, 0u);
        }

        public virtual void SymbolTriangleBottomFilled()
        {
            DesignerFunctions.oAssign(this.hColumn, oping_symbol, graphSymbol_TriangleBottomFilled, 0u);
        }

        public virtual cColor ColorFill4
        {
            get
            {
                return DesignerFunctions.Rgb2Color((int)DesignerFunctions.oAccess(this.hColumn, oping_color_fill4, 0u));
            }
            set
            {
                DesignerFunctions.oAssign(this.hColumn, oping_color_fill4, (uint)DesignerFunctions.Color2Rgb(value), 0u);
            }
        }

        public virtual int OffsetZ
        {
            get
            {
                return (int)DesignerFunctions.oAccess(this.hColumn, oping_offset_z, 0u);
            }
            set
            {
                DesignerFunctions.oAssign(this.hColumn, oping_offset_z, (uint)value, 0u);
            }
        }

        public virtual bool IsSymbolDiamond()
        {
            return DesignerFunctions.oAccess(this.hColumn, oping_symbol, 0u) == graphSymbol_Diamond;
        }

        public virtual void SymbolCircleFilled()
        {
            DesignerFunctions.oAssign(this.hColumn, oping_symbol, graphSymbol_CircleFilled, 0u);
        }

        public virtual cColor ColorFillShadow
        {
            get
            {
                return DesignerFunctions.Rgb2Color((int)DesignerFunctions.oAccess(this.hColumn, oping_color_fill_shadow, 0u));
            }
            set
            {
                DesignerFunctions.oAssign(this.hColumn, oping_color_fill_shadow, (uint)DesignerFunctions.Color2Rgb(value), 0u);
            }
        }

        public virtual int WidthX
        {
            get
            {
                return (int)DesignerFunctions.oAccess(this.hColumn, oping_width_x, 0u);
            }
            set
            {
                DesignerFunctions.oAssign(this.hColumn, oping_width_x, (uint)value, 0u);
            }
        }

        /// <summary>
        /// Number of value slots in use. ColInfo, InitExpressions and SetNextGetValue each
        /// recompute it from the slots they fill.
        /// </summary>
        public virtual int Depth
        {
            get
            {
                return (int)DesignerFunctions.oAccess(this.hColumn, oping_depth, 0u);
            }
            set
            {
                DesignerFunctions.oAssign(this.hColumn, oping_depth, (uint)value, 0u);
            }
        }

        public virtual bool ExportCfg(rpFileIO oFileIO)
        {
            string cBfr;

            oFileIO.Write("01");
            cBfr = this.Title + "\u0001";
            cBfr += this.cGetValue1 + "\u0001";
            cBfr += this.cGetValue2 + "\u0001";
            cBfr += this.cGetValue3 + "\u0001";
            cBfr += this.cGetValue4 + "\u0001";
            oFileIO.Write(RTFunctions.Str((__Usual)(uint)cBfr.Length, (__Usual)10, (__Usual)0));
            oFileIO.Write(cBfr);
            return true;
        }

        /// <summary>
        /// Appends one row to aData per call by evaluating, in slot order, each slot whose block is
        /// not NIL. Skipped slots leave no gaps: with blocks in slots 1 and 3 only, the row holds
        /// two values and slot 3's result sits at position 2, which is where SetQuadValue reads
        /// value 2.
        /// </summary>
        public virtual void Fetch()
        {
            __Array aRow = __Array.__ArrayNew(0);
            if (this.bGetValue1 != __Usual._NIL)
            {
                RTFunctions.AAdd(aRow, RddFunctions.ExecuteCodeBlock(this.bGetValue1));
            }
            if (this.bGetValue2 != __Usual._NIL)
            {
                RTFunctions.AAdd(aRow, RddFunctions.ExecuteCodeBlock(this.bGetValue2));
            }
            if (this.bGetValue3 != __Usual._NIL)
            {
                RTFunctions.AAdd(aRow, RddFunctions.ExecuteCodeBlock(this.bGetValue3));
            }
            if (this.bGetValue4 != __Usual._NIL)
            {
                RTFunctions.AAdd(aRow, RddFunctions.ExecuteCodeBlock(this.bGetValue4));
            }
            RTFunctions.AAdd(this.aData, (__Usual)aRow);
        }

        /// <summary>
        /// Write-only. Takes a 1-based position and stores it 0-based, so 3 is sent as 2.
        /// </summary>
        public virtual int PosInGraph
        {
            set
            {
                DesignerFunctions.oAssign(this.hColumn, oping_pos_in_graph, (uint)(value - 1), 0u);
            }
        }

        /// <summary>
        /// Clears every block, then compiles each non-empty text with oSection.ExpBlk against the
        /// given fields and variables. A text that yields NIL gets a fallback block from Codeblocks
        /// in its slot and an error dialog naming the text, and processing goes on with the next
        /// slot. Depth ends as the highest slot that has text, not the count of such slots: text
        /// only in slot 3 gives Depth 3. Returns true even after errors.
        /// </summary>
        public virtual bool InitExpressions(rpBaseSection oSection, __Array aFlds, uint nFlds, __Array aVars, uint nVars)
        {
            Vulcan.Error oErr;

            this.bGetValue1 = __Usual._NIL;
            this.bGetValue2 = __Usual._NIL;
            this.bGetValue3 = __Usual._NIL;
            this.bGetValue4 = __Usual._NIL;
            int nCnt = 0;
            if (!RTFunctions.Empty((__Usual)this.cGetValue1))
            {
                // The assignment inside the test keeps the compiled block while checking it for
                // NIL.
                if ((this.bGetValue1 = oSection.ExpBlk(aFlds, nFlds, aVars, nVars, this.cGetValue1)) == __Usual._NIL)
                {
                    this.bGetValue1 = (__Usual)(Codeblock)new Codeblocks.ZeroBlockOne();
                    oErr = new Vulcan.Error();
                    oErr.Description = RddFunctions.rpLangString(LANG_RP_ERR_INVALID_EXPRESSION) + this.cGetValue1;
                    RddFunctions.ShowErrorDlg(oErr, true);
                }
                nCnt = 1;
            }
            if (!RTFunctions.Empty((__Usual)this.cGetValue2))
            {
                if ((this.bGetValue2 = oSection.ExpBlk(aFlds, nFlds, aVars, nVars, this.cGetValue2)) == __Usual._NIL)
                {
                    this.bGetValue2 = (__Usual)(Codeblock)new Codeblocks.ZeroBlockTwo();
                    oErr = new Vulcan.Error();
                    oErr.Description = RddFunctions.rpLangString(LANG_RP_ERR_INVALID_EXPRESSION) + this.cGetValue2;
                    RddFunctions.ShowErrorDlg(oErr, true);
                }
                nCnt = 2;
            }
            if (!RTFunctions.Empty((__Usual)this.cGetValue3))
            {
                if ((this.bGetValue3 = oSection.ExpBlk(aFlds, nFlds, aVars, nVars, this.cGetValue3)) == __Usual._NIL)
                {
                    this.bGetValue3 = (__Usual)(Codeblock)new Codeblocks.ZeroBlockThree();
                    oErr = new Vulcan.Error();
                    oErr.Description = RddFunctions.rpLangString(LANG_RP_ERR_INVALID_EXPRESSION) + this.cGetValue3;
                    RddFunctions.ShowErrorDlg(oErr, true);
                }
                nCnt = 3;
            }
            if (!RTFunctions.Empty((__Usual)this.cGetValue4))
            {
                if ((this.bGetValue4 = oSection.ExpBlk(aFlds, nFlds, aVars, nVars, this.cGetValue4)) == __Usual._NIL)
                {
                    this.bGetValue4 = (__Usual)(Codeblock)new Codeblocks.ZeroBlockFour();
                    oErr = new Vulcan.Error();
                    oErr.Description = RddFunctions.rpLangString(LANG_RP_ERR_INVALID_EXPRESSION) + this.cGetValue4;
                    RddFunctions.ShowErrorDlg(oErr, true);
                }
                nCnt = 4;
            }
            this.Depth = nCnt;
            return true;
        }

        public virtual int WidthZ
        {
            get
            {
                return (int)DesignerFunctions.oAccess(this.hColumn, oping_width_z, 0u);
            }
            set
            {
                DesignerFunctions.oAssign(this.hColumn, oping_width_z, (uint)value, 0u);
            }
        }

        public virtual bool IsSymbolCircle()
        {
            return DesignerFunctions.oAccess(this.hColumn, oping_symbol, 0u) == graphSymbol_Circle;
        }

        public virtual bool IsSymbolCircleFilled()
        {
            return DesignerFunctions.oAccess(this.hColumn, oping_symbol, 0u) == graphSymbol_CircleFilled;
        }

        /// <summary>
        /// Passes all four texts, empty ones included, to RddFunctions.TagUsedFields with the same
        /// field array.
        /// </summary>
        public virtual void TagUsedFields(__Array aFlds, uint nFlds)
        {
            RddFunctions.TagUsedFields(aFlds, nFlds, this.cGetValue1);
            RddFunctions.TagUsedFields(aFlds, nFlds, this.cGetValue2);
            RddFunctions.TagUsedFields(aFlds, nFlds, this.cGetValue3);
            RddFunctions.TagUsedFields(aFlds, nFlds, this.cGetValue4);
        }

        public virtual bool IsSymbolCross1()
        {
            return DesignerFunctions.oAccess(this.hColumn, oping_symbol, 0u) == graphSymbol_Cross1;
        }

        public virtual bool IsSymbolCross2()
        {
            return DesignerFunctions.oAccess(this.hColumn, oping_symbol, 0u) == graphSymbol_Cross2;
        }

        public virtual int PenWidth
        {
            set
            {
                DesignerFunctions.oAssign(this.hColumn, oping_pen_width, (uint)value, 0u);
            }
        }

        public virtual bool IsSymbolDiamondFilled()
        {
            return DesignerFunctions.oAccess(this.hColumn, oping_symbol, 0u) == graphSymbol_DiamondFilled;
        }

        /// <summary>
        /// aInfo must hold at least {text, block}; otherwise the method returns false and changes
        /// nothing. The pair goes into the first slot whose text is empty, and Depth becomes that
        /// slot's number. A slot that holds a block but has an empty text counts as free and is
        /// overwritten. When all four texts are set, Depth is forced to 4 and false is returned
        /// without storing anything.
        /// </summary>
        public virtual bool SetNextGetValue(__Array aInfo)
        {
            if (RTFunctions.ALen(aInfo) < 2u)
            {
                return false;
            }
            if (RTFunctions.Empty((__Usual)this.cGetValue1))
            {
                this.cGetValue1 = (string)aInfo.__GetElement(0);
                this.bGetValue1 = aInfo.__GetElement(1);
                this.Depth = 1;
            }
            else if (RTFunctions.Empty((__Usual)this.cGetValue2))
            {
                this.cGetValue2 = (string)aInfo.__GetElement(0);
                this.bGetValue2 = aInfo.__GetElement(1);
                this.Depth = 2;
            }
            else if (RTFunctions.Empty((__Usual)this.cGetValue3))
            {
                this.cGetValue3 = (string)aInfo.__GetElement(0);
                this.bGetValue3 = aInfo.__GetElement(1);
                this.Depth = 3;
            }
            else if (RTFunctions.Empty((__Usual)this.cGetValue4))
            {
                this.cGetValue4 = (string)aInfo.__GetElement(0);
                this.bGetValue4 = aInfo.__GetElement(1);
                this.Depth = 4;
            }
            else
            {
                this.Depth = 4;
                return false;
            }
            return true;
        }

        public virtual bool IsSymbolSquareFilled()
        {
            return DesignerFunctions.oAccess(this.hColumn, oping_symbol, 0u) == graphSymbol_SquareFilled;
        }

        public virtual bool IsSymbolTriangleBottom()
        {
            return DesignerFunctions.oAccess(this.hColumn, oping_symbol, 0u) == graphSymbol_TriangleBottom;
        }

        public virtual bool IsSymbolTriangleTop()
        {
            return DesignerFunctions.oAccess(this.hColumn, oping_symbol, 0u) == graphSymbol_TriangleTop;
        }

        public virtual bool IsSymbolTriangleTopFilled()
        {
            return DesignerFunctions.oAccess(this.hColumn, oping_symbol, 0u) == graphSymbol_TriangleTopFilled;
        }

        /// <summary>
        /// Overwrites slot nGet (1 to 4) with {text, block} from aInfo. Unlike SetNextGetValue, it
        /// leaves Depth unchanged. A short aInfo or an nGet outside 1 to 4 returns false without
        /// changes.
        /// </summary>
        public virtual bool SetGetValue(__Array aInfo, int nGet)
        {
            if (RTFunctions.ALen(aInfo) < 2u)
            {
                return false;
            }
            if (nGet == 1)
            {
                this.cGetValue1 = (string)aInfo.__GetElement(0);
                this.bGetValue1 = aInfo.__GetElement(1);
            }
            else if (nGet == 2)
            {
                this.cGetValue2 = (string)aInfo.__GetElement(0);
                this.bGetValue2 = aInfo.__GetElement(1);
            }
            else if (nGet == 3)
            {
                this.cGetValue3 = (string)aInfo.__GetElement(0);
                this.bGetValue3 = aInfo.__GetElement(1);
            }
            else if (nGet == 4)
            {
                this.cGetValue4 = (string)aInfo.__GetElement(0);
                this.bGetValue4 = aInfo.__GetElement(1);
            }
            else
            {
                return false;
            }
            return true;
        }

        public virtual void SymbolCross1()
        {
            DesignerFunctions.oAssign(this.hColumn, oping_symbol, graphSymbol_Cross1, 0u);
        }

        public virtual void SymbolDiamondFilled()
        {
            DesignerFunctions.oAssign(this.hColumn, oping_symbol, graphSymbol_DiamondFilled, 0u);
        }

        public virtual void SymbolCross2()
        {
            DesignerFunctions.oAssign(this.hColumn, oping_symbol, graphSymbol_Cross2, 0u);
        }

        public virtual void SymbolSquareFilled()
        {
            DesignerFunctions.oAssign(this.hColumn, oping_symbol, graphSymbol_SquareFilled, 0u);
        }

        public virtual void SymbolStar()
        {
            DesignerFunctions.oAssign(this.hColumn, oping_symbol, graphSymbol_Star, 0u);
        }

        public virtual void SymbolTriangleBottom()
        {
            DesignerFunctions.oAssign(this.hColumn, oping_symbol, graphSymbol_TriangleBottom, 0u);
        }

        public virtual void SymbolTriangleTop()
        {
            DesignerFunctions.oAssign(this.hColumn, oping_symbol, graphSymbol_TriangleTop, 0u);
        }

        public virtual void SymbolTriangleTopFilled()
        {
            DesignerFunctions.oAssign(this.hColumn, oping_symbol, graphSymbol_TriangleTopFilled, 0u);
        }

        public virtual unsafe string Title
        {
            get
            {
                // The engine hands back a pointer to a zero-terminated title, which Psz2String
                // converts.
                __Psz pTitle = (__Psz)DesignerFunctions.oAccess(this.hColumn, oping_title, 0u);
                return RTFunctions.Psz2String(pTitle);
            }
            set
            {
                // Allocates a native copy of value, assigns its pointer, and frees the copy as
                // soon as oAssign returns.
                __Psz pTitle = RTFunctions.StringAlloc(value);
                DesignerFunctions.oAssign(this.hColumn, oping_title, (uint)pTitle, 0u);
                RTFunctions.MemFree((void*)pTitle);
            }
        }

        /// <summary>The chart engine's value callback: the column's values (up to four) of the graph's
        /// current record, as Fetch gathered them; a record not fetched or a value not numeric gives 0.</summary>
        public virtual unsafe void SetQuadValue(QuadReal8* pValue)
        {
            // Slots start at 0.0, so values missing from a short row stay 0.
            double[] aValues = new double[4];
            int nRec = this.oGraph.nRecord;
            // nRecord is 1-based: with 3 fetched rows, record 2 reads row index 1, while record 0
            // or 4 leaves all four values at 0.
            if (nRec >= 1 && nRec <= RTFunctions.ALen(this.aData))
            {
                __Array aRow = (__Array)this.aData.__GetElement(nRec - 1);
                for (int i = 0; i < 4 && i < RTFunctions.ALen(aRow); i++)
                {
                    __Usual uValue = aRow.__GetElement(i);
                    aValues[i] = RTFunctions.IsNumeric(uValue) ? (double)uValue : 0.0;
                }
            }
            pValue->r8Value1 = aValues[0];
            pValue->r8Value2 = aValues[1];
            pValue->r8Value3 = aValues[2];
            pValue->r8Value4 = aValues[3];
        }

        /// <summary>
        /// Drops every fetched row but keeps the texts, blocks and engine settings, so the next
        /// Fetch starts again at row 1.
        /// </summary>
        public virtual void Zap()
        {
            RTFunctions.ASize(this.aData, 0u);
        }

        /// <summary>
        /// Reads only the five attributes that ExportCfg2Xml writes. A missing attribute makes
        /// Attribute return null, and Value then throws NullReferenceException. Blocks and Depth
        /// stay as they were; InitExpressions is what compiles the texts.
        /// </summary>
        public virtual bool ImportCfgFromXml(XElement oXml, rpBaseSection oSection, __VOFloat nXScale, __VOFloat nYScale, string cDfltPath, string cRptPath, int nLoadState = 0)
        {
            this.Title = oXml.Attribute("Title").Value;
            this.cGetValue1 = oXml.Attribute("Value1").Value;
            this.cGetValue2 = oXml.Attribute("Value2").Value;
            this.cGetValue3 = oXml.Attribute("Value3").Value;
            this.cGetValue4 = oXml.Attribute("Value4").Value;
            return true;
        }

        /// <summary>
        /// Builds the GraphColumn element that ImportCfgFromXml reads; like ExportCfg, it saves
        /// only the texts.
        /// </summary>
        public virtual XElement ExportCfg2Xml()
        {
            XElement oXml = new XElement("GraphColumn");
            oXml.Add(new XAttribute("Title", this.Title));
            oXml.Add(new XAttribute("Value1", this.cGetValue1));
            oXml.Add(new XAttribute("Value2", this.cGetValue2));
            oXml.Add(new XAttribute("Value3", this.cGetValue3));
            oXml.Add(new XAttribute("Value4", this.cGetValue4));
            return oXml;
        }

        /// <summary>Reads back what ExportCfg writes.</summary>
        public virtual bool ImportCfg(rpFileIO oFileIO)
        {
            // Any marker other than "01" returns false after two characters have been consumed,
            // with nothing changed.
            if (oFileIO.Read(2) != "01")
            {
                return false;
            }
            string[] aBfr = oFileIO.Read((int)RTFunctions.Val(oFileIO.Read(10))).Split('\u0001');
            this.Title = aBfr[0];
            this.cGetValue1 = aBfr.Length > 1 ? aBfr[1] : "";
            this.cGetValue2 = aBfr.Length > 2 ? aBfr[2] : "";
            this.cGetValue3 = aBfr.Length > 3 ? aBfr[3] : "";
            this.cGetValue4 = aBfr.Length > 4 ? aBfr[4] : "";
            return true;
        }
    }
}
