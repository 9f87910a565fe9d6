/*
 * Puts a chart in a report band. The chart itself is an object in a native chart engine, reached
 * through the handle hGraph, and most members here read or write its properties with oAccess and
 * oAssign. The constructor creates the engine chart through InitLLGraph. InitExpressions and
 * InitExpressionsEx bind the columns and X axis to data, then Zap the collected data and Fetch the
 * first row. Paint and Print hand the box to Display, which has the engine recalculate and draw
 * into the given DC. ExportCfg and ExportCfg2Xml save a copy of the engine chart as text strips,
 * followed by the columns, the X and left Y axes and an optional own data section. ImportCfg and
 * ImportCfgFromXml read these back in the same order, and DestroyLLGraph releases the engine
 * objects.
 */
using System;
using System.Xml.Linq;
using System.Text;
using System.Runtime.InteropServices;
using Vulcan;
using CalvaVex.Classmate;
using static VulcanRTFuncs.Functions;
using static PririZa.Functions;
using static CalvaVex_Classmate_Function.Functions;
using static WelnoRix.Functions;

namespace CalvaVex.ReportPro3
{
    /// <summary>
    /// A rectangle object whose inside is drawn by the chart engine. The engine chart and its
    /// wrapper objects are created in the constructor and must be released through Destroy or
    /// DestroyLLGraph.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class rpGraph : rpRectangle
    {
        /// <summary>
        /// Allocated in InitLLGraph and passed to the engine as the chart's object data, so engine
        /// callbacks can find this instance. It is freed in DestroyLLGraph.
        /// </summary>
        protected GCHandle graphHandle;
        /// <summary>
        /// Engine handle of the chart. Zero means no engine chart exists: Display then returns
        /// false, and DestroyLLGraph skips its release block.
        /// </summary>
        public UInt32 hGraph;
        public rpGraphAxisX oAxisX;
        public rpGraphAxisYLeft oAxisYLeft;
        public rpGraphAxisYRight oAxisYRight;
        public rpGraphLegend oLegend;
        public rpGraphFont oTitleFont;
        /// <summary>
        /// The graph's rpGraphColumn objects in display order. Callers give positions 1-based, and
        /// GetLLColumn turns them into the engine's 0-based column index.
        /// </summary>
        public __Array aCols;
        /// <summary>
        /// Current row of the cursor that GoTop, GoBottom and Skip move. Zap sets it back to 1.
        /// </summary>
        public int nRecord;
        /// <summary>
        /// Number of rows collected since the last Zap: Zap sets it to 0 and each Fetch adds one.
        /// Skip never moves the cursor past it.
        /// </summary>
        public int nLastRec;
        /// <summary>
        /// The band section holding this graph. Its oRpReport supplies the data path, report file
        /// and names when the graph has its own section, and again in Destroy.
        /// </summary>
        protected rpSection oParentSection;
        /// <summary>
        /// The graph's own data section. Null means the columns and X axis use the band's fields
        /// and variables.
        /// </summary>
        public rpBaseSection oSection;
        public bool lInDesign;

        /// <summary>(oOwner, oOrigin, oSize, uDS): a graph in a band (origin and size in TWIPS); its chart
        /// lives in the chart engine, without columns until the graph wizard adds them.</summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oOwner", "oOrigin", "oSize", "uDS" })]
        public rpGraph(params __Usual[] args) : base(args)
        {
            // Starts with no columns; AddColumn, InsertColumn or RestoredColumn fill the array.
            aCols = new __Array(new __Usual[0]);
            // Taken from the owner here; ImportCfg and ImportCfgFromXml overwrite it with the
            // section they are given.
            oParentSection = Owner != null ? Owner.oSection : null;
            // A zero blob makes InitLLGraph create a new, empty engine chart rather than copy a
            // saved one.
            InitLLGraph(0);
        }

        /// <summary>Prints the graph's box, then its chart inside the box, drawn by the chart engine into
        /// the printer's DC.</summary>
        public override unsafe int Print(rpPrinter oDC, int nXOffset, int nYOffset, int nMaxPos, bool lRePrint, string cReserved)
        {
            // The base class prints the box and returns the bottom position, which is passed
            // through unchanged.
            int nBottom = base.Print(oDC, nXOffset, nYOffset, nMaxPos, lRePrint, cReserved);
            // On a reprint only the box is printed again; the chart is not redrawn.
            if (!lRePrint)
            {
                // Client coordinates are shifted by the print offsets. The true flag is passed to
                // Display as lMeta, unlike Paint.
                Display(oDC.hDC, true, nPrintClientLeft + nXOffset, nPrintClientTop + nYOffset, nPrintClientRight + nXOffset, nPrintClientBottom + nYOffset);
            }
            return nBottom;
        }

        /// <summary>Paints the graph's box in the designer, then its chart inside the box.</summary>
        public override unsafe bool Paint(cHDC oDC, int nYOffset, bool lFocused, bool lProof, bool lFakeBorder, string cReserved)
        {
            bool lRet = base.Paint(oDC, nYOffset, lFocused, lProof, lFakeBorder, cReserved);
            // Uses absolute designer coordinates, with only the vertical offset added. The chart
            // is drawn even when the base paint returned false.
            Display(oDC.hDC, false, AbsLeft, AbsTop + nYOffset, AbsRight, AbsBottom + nYOffset);
            return lRet;
        }

        /// <summary>Shows the graph wizard for this graph (modal); true when it ended with OK.</summary>
        public virtual bool GraphWizard(cWindow oOwner, rpDesigner oDesigner)
        {
            GraphWizardDialog oDlg = new GraphWizardDialog(oOwner);
            // InitParams runs the dialog for this graph and its result is returned as is.
            return oDlg.InitParams(oDesigner, this);
        }

        public virtual void TypeLine()
        {
            // Only sets the chart type property; nothing is redrawn until the next Display.
            oAssign(hGraph, 33621168u, 20u, 0);//GQ_TYPE//GT_PURELINE
            return;
        }

        public override bool InitExpressionsEx(rpBaseSection oSection, __Array aFlds, UInt32 nFlds, __Array aVars, UInt32 nVars, int nState)
        {
            // Without an own section the band's fields and variables, passed in by the caller,
            // feed the columns and X axis directly.
            if (this.oSection == null)
            {
                SetReportProState(4150u);
                InitGraphColumns(aCols, oSection, aFlds, nFlds, aVars, nVars);
                oAxisX.InitExpressions(oSection, aFlds, nFlds, aVars, nVars, 0);
            }
            else
            {
                // Needs oParentSection to be set, either from the constructor's owner or by an
                // import.
                rpReport oReport = oParentSection.oRpReport;
                // Connects the own section to its data through the report's default data path, the
                // parsed report file path and the report's names.
                this.oSection.Connect2Source(null, oReport.cDefaultDataPath, cmParseFilePath(oReport.cRptFile), oReport.aNames);
                this.oSection.PrepareData(true, oReport.oPrinter);
                // From here on, the own section's fields and variables replace the ones passed in,
                // for the columns, the X axis and the base call below.
                aFlds = this.oSection.Fields;
                nFlds = ALen(aFlds);
                aVars = this.oSection.Variables;
                nVars = ALen(aVars);
                this.oSection.InitExpressions(aFlds, nFlds, aVars, nVars);
                SetReportProState(4150u);
                InitGraphColumns(aCols, this.oSection, aFlds, nFlds, aVars, nVars);
                oAxisX.InitExpressions(this.oSection, aFlds, nFlds, aVars, nVars, 0);
            }
            // Empties the collected chart data and then fetches one row, so nRecord is 1 and
            // nLastRec is 1 before the base class runs.
            this.Zap();
            this.Fetch();
            // Receives the section parameter as passed in, not this.oSection.
            base.InitExpressionsEx(oSection, aFlds, nFlds, aVars, nVars, nState);
            return true;
        }

        /// <summary>
        /// Releases the columns, axes and legend before deleting the engine chart they belong to.
        /// Setting hGraph to 0 makes a second call skip this block.
        /// </summary>
        public virtual bool DestroyLLGraph()
        {
            if (hGraph != 0)
            {
                DestroyGraphColumns(aCols);
                oAxisX.Destroy();
                oAxisYLeft.Destroy();
                oAxisYRight.Destroy();
                oLegend.Destroy();
                oDel(hGraph);
                hGraph = 0;
                // Empties aCols as well, so the rpGraphColumn objects no longer point at released
                // engine columns.
                ASize(aCols, 0);
            }
            // Freeing the GC handle lets the instance be collected again. The IsAllocated check
            // keeps a repeated call from freeing it twice.
            if (this.graphHandle.IsAllocated)
            {
                this.graphHandle.Free();
            }
            return true;
        }

        /// <summary>
        /// Same steps as InitExpressionsEx, but for an rpSection, and it finishes through
        /// base.InitExpressions.
        /// </summary>
        public override bool InitExpressions(rpSection oSection, __Array aFlds, UInt32 nFlds, __Array aVars, UInt32 nVars, int nState)
        {
            if (this.oSection == null)
            {
                SetReportProState(4150u);
                InitGraphColumns(aCols, oSection, aFlds, nFlds, aVars, nVars);
                oAxisX.InitExpressions(oSection, aFlds, nFlds, aVars, nVars, 0);
            }
            else
            {
                rpReport oReport = oParentSection.oRpReport;
                this.oSection.Connect2Source(null, oReport.cDefaultDataPath, cmParseFilePath(oReport.cRptFile), oReport.aNames);
                this.oSection.PrepareData(true, oReport.oPrinter);
                aFlds = this.oSection.Fields;
                nFlds = ALen(aFlds);
                aVars = this.oSection.Variables;
                nVars = ALen(aVars);
                this.oSection.InitExpressions(aFlds, nFlds, aVars, nVars);
                SetReportProState(4150u);
                InitGraphColumns(aCols, this.oSection, aFlds, nFlds, aVars, nVars);
                oAxisX.InitExpressions(this.oSection, aFlds, nFlds, aVars, nVars, 0);
            }
            // As in InitExpressionsEx: clears the collected data, then fetches the first row.
            this.Zap();
            this.Fetch();
            base.InitExpressions(oSection, aFlds, nFlds, aVars, nVars, nState);
            return true;
        }

        public virtual cColor SideXYColorFill // GQ_SIDEXYCOLORFILL
        {
            // Colours pass between the engine and cColor through Rgb2Color and Color2Rgb; the
            // other colour properties do the same.
            get { return Rgb2Color((int)oAccess(hGraph, 33620868u, 0)); }
            set { oAssign(hGraph, 33620868u, (UInt32)Color2Rgb(value), 0); }
        }

        /// <summary>
        /// hBlob 0 creates a fresh engine chart; any other value copies the chart saved in that
        /// blob, as RestoreLLGraph does. The GC handle is allocated only when none is held, so
        /// calling this again after DestroyLLGraph reuses the same pattern.
        /// </summary>
        public virtual bool InitLLGraph(UInt32 hBlob)
        {
            if (!this.graphHandle.IsAllocated)
            {
                this.graphHandle = GCHandle.Alloc(this);
            }

            if (hBlob == 0)
            {
                // hLL is the engine context shared with the base class.
                hGraph = oNew(33619968u, hLL, 1, (UInt32)0, (UInt32)0);
            }
            else
            {
                hGraph = oCopy(hLL, hBlob, 11u, 0, 0, 0);
            }

            // Stores the GC handle as the chart's object data, the value engine callbacks need to
            // get back to this instance.
            oAssign(hGraph, 66561u, (UInt32)(int)GCHandle.ToIntPtr(graphHandle), (UInt32)0 /* *data */); //GQ_OBJ_DATA

            // The skipper callbacks (skip, go top, go bottom) and the error callback are engine
            // entry points built from delegates.
            oAssign(hGraph, 33620068u, (UInt32)(int)Marshal.GetFunctionPointerForDelegate(ptrLLBCallBackSkipper), 0); //GQ_SKIPPER_CALLBACK_SKIPFUNC

            oAssign(hGraph, 33620078u, (UInt32)(int)Marshal.GetFunctionPointerForDelegate(ptrLLBCallBackGoTop), 0); //GQ_SKIPPER_CALLBACK_GOTOPFUNC

            oAssign(hGraph, 33620088u, (UInt32)(int)Marshal.GetFunctionPointerForDelegate(ptrLLBCallBackGoBottom), 0); //GQ_SKIPPER_CALLBACK_GOBOTTOMFUNC

            oAssign(hGraph, 66305u, (UInt32)(int)Marshal.GetFunctionPointerForDelegate(ptrLLBCallBackError), 0); //GQ_ERRORFUNC

            // The wrappers are created after the handle exists, because each is built from this
            // graph or from hGraph. They replace any wrappers left from an earlier chart.
            this.oAxisX = new rpGraphAxisX(this);
            this.oAxisYLeft = new rpGraphAxisYLeft(this);
            this.oAxisYRight = new rpGraphAxisYRight(this);
            this.oLegend = new rpGraphLegend(this);
            this.oTitleFont = new rpGraphFont(hGraph, 33621478u); //GQ_TITLE_FONT

            // Five engine properties are set to zero on every init, whether the chart is new or
            // restored from a blob.
            oAssign(hGraph, 33620838u, 0, 0);

            oAssign(hGraph, 33620808u, 0, 0);

            oAssign(hGraph, 33620828u, 0, 0);

            oAssign(hGraph, 33620818u, 0, 0);

            oAssign(hGraph, 33621568u, 0, 0);

            return true;
        }

        public override bool PrintEnd(rpPrinter oPrinter)
        {
            // After a print run, the data is cleared, the own section's data is prepared again,
            // and one row is fetched, leaving the graph as it was after InitExpressions.
            this.Zap();
            if (oSection != null)
            {
                oSection.PrepareData(true, oPrinter);
            }
            Fetch();
            return base.PrintEnd(oPrinter);
        }

        public override bool Destroy()
        {
            // The engine chart goes first, then the own section, which is destroyed with the
            // report's names and then dropped.
            this.DestroyLLGraph();
            if (oSection != null)
            {
                rpReport oReport = oParentSection.oRpReport;
                oSection.Destroy(oReport.aNames);
                oSection = null;
            }
            return base.Destroy();
        }

        /// <summary>
        /// Appends the column at the end. The rpGraphColumn constructor is given 0 as its engine
        /// column, unlike RestoredColumn, which binds an existing one.
        /// </summary>
        public virtual rpGraphColumn AddColumn(__Array aColInfo)
        {
            rpGraphColumn oCol;

            oCol = new rpGraphColumn(this, aColInfo, 0);
            AAdd(aCols, oCol);
            return oCol;
        }

        public virtual void GoTop()
        {
            // Rows are counted from 1, so the top is always 1.
            nRecord = 1;
        }

        /// <summary>
        /// Sets the target DC, the metafile flag and the rectangle, tells the engine the column and
        /// value counts, then has it recalculate and stabilize the chart. Returns false only when
        /// no engine chart exists.
        /// </summary>
        public virtual unsafe bool Display(void* hDC, bool lMeta, int nLeft, int nTop, int nRight, int nBottom)
        {
            uint nLen;

            if (hGraph == 0)
            {
                return false;
            }
            oAssign(hGraph, 33620678u, (UInt32)hDC, (lMeta ? 1u : 0u)); //GQ_PMETARC
            oAssign(hGraph, 33620768u, (UInt32)nLeft, 0); //GQ_LEFT
            oAssign(hGraph, 33620778u, (UInt32)nTop, 0); //GQ_TOP
            oAssign(hGraph, 33620788u, (UInt32)nRight, 0); //GQ_RIGHT
            oAssign(hGraph, 33620798u, (UInt32)nBottom, 0); //GQ_BOTTOM
            nLen = ALen(aCols);
            oAssign(hGraph, 33620288u, (UInt32)nLen, 0); //GQ_COLUMNCNT
            if (nLen != 0)
            {
                // The value count comes from the first column's aData length. For example, 3
                // columns whose first holds 12 values set a column count of 3 and a value count of
                // 12.
                oAssign(hGraph, 33620298u, (UInt32)ALen((__Array)IVarGet(__Usual.ToObject(aCols[0]), "aData")), 0/*GQ_VALUECNT*/);
            }
            else
            {
                oAssign(hGraph, 33620298u, (UInt32)0, 0/*GQ_VALUECNT*/);
            }
            bMove(hGraph, 10, 1); //GRX_RECALCULATE_GRAPH
            bStabilize(hGraph, 1); //GRX_STABILIZE_STANDARD
            return true;
        }

        public virtual int AngleZToX
        {
            get { return (int)oAccess(hGraph, 33620578u, 0); } //GQ_ANGLEZTOX
            set { oAssign(hGraph, 33620578u, (UInt32)value, (UInt32)0); } //GQ_ANGLEZTOX
        }

        public virtual void GoBottom()
        {
            // After Zap with no Fetch, nLastRec is 0, so this sets the cursor to 0.
            nRecord = nLastRec;
        }

        public virtual bool IsTypeLine()
        {

            return oAccess(hGraph, 33621168u, 0) == 20u; //GQ_TYPE//GT_PURELINE
        }

        public override bool CanPerformEditAction(int nAction)
        {
            // Only edit action 3 is allowed for graphs; every other action returns false.
            if (nAction == 3)
            {
                return true;
            }
            return false;
        }

        public virtual cColor ColorBack
        {
            get { return Rgb2Color((int)oAccess(hGraph, 33621671u, 0)); }//GQ_COLORBACK
            set { oAssign(hGraph, 33621671u, (UInt32)Color2Rgb(value), 0); }//GQ_COLORBACK
        }

        public virtual bool DeleteColumn(int nPos)
        {
            rpGraphColumn oCol;

            // nPos is 1-based. The column is destroyed before it is removed from the array.
            oCol = (rpGraphColumn)__Usual.ToObject(aCols[nPos - 1]);
            oCol.Destroy();

            // ADel shifts the later columns down and leaves an empty last slot, which ASize then
            // drops. For example, deleting 2 from [c1,c2,c3] gives [c1,c3,NIL] and then [c1,c3].
            ADel(aCols, (UInt32)nPos);

            ASize(aCols, ALen(aCols) - 1);

            return true;
        }

        public override __Array MenuOptions
        {
            get
            {
                __Array aOptions;

                aOptions = base.MenuOptions;
                // Appends one entry to the base menu. Its symbol MENU_SHOWGRAPHWIZARD names the
                // action that the menu entry stands for.
                AAdd(aOptions, new __Array(rpLangString(4936u), new __Symbol("MENU_SHOWGRAPHWIZARD"), rpLangString(4937u), false));
                return aOptions;
            }

        }

        public virtual bool IsTypeBar()
        {
            return (oAccess(hGraph, 33621168u, 0) == 10u); //GQ_TYPE//GT_BAR
        }

        public virtual bool DisplayValues
        {
            get { return oAccess(hGraph, 33620589u, 0) != 0; }
            set { oAssign(hGraph, 33620589u, value ? 1u : 0u, 0); }
        }

        public override int ObjType
        {
            get { return 14/*RPR_OBJ_GRAPH*/; }
        }

        public virtual bool IsTypeStackedPercent()
        {
            return oAccess(hGraph, 33621168u, 0) == 32u;
        }

        public virtual void Fetch()
        {
            // Each Fetch lets the X axis and every column take the current values, then counts the
            // row in nLastRec.
            oAxisX.Fetch();
            FetchGraphColumns(aCols);
            nLastRec++;
        }

        public virtual bool Effect3d
        {
            get { return oAccess(hGraph, 33621178u, 0) != 0; }
            set
            {
                // Turning 3D on sets the 3D flag, an angle and a Z ratio of 38 each, and 3D
                // effects on all three sides. Turning it off sets the same properties to 0.
                if (value)
                {
                    oAssign(hGraph, 33621178u, 1u, 0);
                    oAssign(hGraph, 33620578u, 38u, 0); //GQ_ANGLEZTOX
                    oAssign(hGraph, 33621178u, 1u, 0);
                    oAssign(hGraph, 33620588u, 38u, 0); //GQ_RATIOZTOX
                    oAssign(hGraph, 33620878u, 1u, 0); //GQ_SIDEXYEFFECT3D
                    oAssign(hGraph, 33620978u, 1u, 0); //GQ_SIDEZYEFFECT3D
                    oAssign(hGraph, 33621088u, 1u, 0); //GQ_SIDEZXEFFECT3D
                }
                else
                {
                    oAssign(hGraph, 33621178u, 0, (UInt32)0);
                    oAssign(hGraph, 33620578u, 0, (UInt32)0);
                    oAssign(hGraph, 33621178u, 0, (UInt32)0);
                    oAssign(hGraph, 33620588u, 0, (UInt32)0);
                    oAssign(hGraph, 33620878u, 0, (UInt32)0);
                    oAssign(hGraph, 33620978u, 0, (UInt32)0);
                    oAssign(hGraph, 33621088u, 0, (UInt32)0);
                }
            }
        }
        public virtual bool EffectFilled
        {
            get { return oAccess(hGraph, 33621188u, (UInt32)0) != 0; }
            set { oAssign(hGraph, 33621188u, value ? 1u : (UInt32)0, (UInt32)0); }
        }

        /// <summary>
        /// The record layout is: the marker "01"; the strip count, a strip size and the blob size,
        /// each as 10 characters; each strip as its length plus its text; the column count,
        /// columns, X axis and left Y axis; then "N", or "Y" followed by the section. ImportCfg
        /// reads it in this order.
        /// </summary>
        public override unsafe bool ExportCfg(rpFileIO oFileIO)
        {
            UInt32 hLLGraph;
            UInt32 nStrips;
            UInt32 nLen;
            UInt32 nI;
            UInt32 nCols;
            int nBlobSize;
            string cStrip = "";

            base.ExportCfg(oFileIO);

            oFileIO.WriteNoEncrypt("01");
            // Takes a separate blob copy of the engine chart to read the strips from. The copy is
            // deleted after use.
            hLLGraph = oCopy(hLL, hGraph, 0x0A, 1, 0x0800, 0);
            if (hLLGraph != 0)
            {
                nStrips = oAccess(hLLGraph, (UInt32)0x040030, (UInt32)0);
                nLen = oAccess(hLLGraph, (UInt32)0x040010, (UInt32)0);
                nBlobSize = (int)oAccess(hLLGraph, (UInt32)0x040020, (UInt32)0);
                oFileIO.WriteNoEncrypt(Str(nStrips, 10, 0));
                oFileIO.WriteNoEncrypt(Str(nLen, 10, 0));
                oFileIO.WriteNoEncrypt(Str(nBlobSize, 10, 0));
                // Checked first because nStrips is unsigned: with 0 strips, nStrips - 1 would wrap
                // to the largest value.
                if (nStrips != 0)
                {
                    for (nI = 0; nI <= (nStrips - 1); nI++)
                    {
                        // nLen is reused here for each strip's own length, which is written in
                        // front of the strip text.
                        nLen = oAccess(hLLGraph, (UInt32)0x040050, nI);
                        cStrip = Mem2String((void*)oAccess(hLLGraph, 0x040060, nI), nLen);
                        oFileIO.WriteNoEncrypt(Str(nLen, 10, 0));
                        oFileIO.WriteNoEncrypt(cStrip);
                    }
                }
                oDel(hLLGraph);
            }
            else
            {
                // When no copy could be made, three zero counts are written so the reader still
                // finds the fields it expects.
                oFileIO.WriteNoEncrypt(Str(0, 10, 0));
                oFileIO.WriteNoEncrypt(Str(0, 10, 0));
                oFileIO.WriteNoEncrypt(Str(0, 10, 0));
            }
            nCols = ALen(aCols);
            // Written with Write rather than WriteNoEncrypt; ImportCfg reads it back with the
            // matching Read.
            oFileIO.Write(Str(nCols, 10, 0));
            for (nI = 1; nI <= nCols; nI++)
            {
                rpGraphColumn oGraphCol;
                oGraphCol = (rpGraphColumn)__Usual.ToObject(aCols[(int)(nI - 1)]);
                oGraphCol.ExportCfg(oFileIO);
            }

            oAxisX.ExportCfg(oFileIO);

            oAxisYLeft.ExportCfg(oFileIO);

            if (oSection == null)
            {
                oFileIO.WriteNoEncrypt("N");
            }
            else
            {
                oFileIO.WriteNoEncrypt("Y");
                oSection.ExportCfg(oFileIO, "");
            }

            return true;
        }

        public virtual UInt32 GetLLColumn(int nColNum)
        {
            UInt32 hLLCol;

            // Converts the 1-based column number to the engine's 0-based index.
            hLLCol = oAccess(hGraph, 33621268u, (UInt32)(nColNum - 1)); //GQ_GRAPHCOLPTR

            return hLLCol;
        }

        public virtual rpGraphColumn InsertColumn(__Array aColInfo, int nPos)
        {
            rpGraphColumn oCol;

            // Example: inserting at 2 into [c1,c2,c3] gives [c1,c2,c3,NIL] after ASize,
            // [c1,NIL,c2,c3] after AIns, and [c1,new,c2,c3] after the assignment.
            oCol = new rpGraphColumn(this, aColInfo, 0);
            oCol.PosInGraph = nPos;
            ASize(aCols, ALen(aCols) + 1);
            AIns(aCols, (UInt32)nPos);
            aCols[nPos - 1] = __Usual.op_Implicit((object)oCol);

            return oCol;
        }

        public virtual bool IsTypeBarHorizontal()
        {
            return (oAccess(hGraph, 33621168u, 0) == 100u); //GQ_TYPE//GT_BAR_HORIZ
        }

        public virtual bool IsTypeBarStock()
        {
            return (oAccess(hGraph, 33621168u, 0) == 12u); //GQ_TYPE//GT_BAR_STACK_H
        }

        public virtual bool IsTypeBarStockHorizontal()
        {
            return oAccess(hGraph, 33621168u, 0) == 102u;//GT_BAR_STACK_HORIZ
        }

        public virtual bool IsTypePie()
        {
            return oAccess(hGraph, 33621168u, 0) == 40u;//GT_PIE
        }

        public virtual bool IsTypeStacked()
        {
            return oAccess(hGraph, 33621168u, 0) == 30u;//GT_STACKED
        }

        public virtual bool RatioAutoYToX
        {
            get { return oAccess(hGraph, 33620569u, (UInt32)0) != 0; }
            set { oAssign(hGraph, 33620569u, (value ? (UInt32)1 : (UInt32)0), (UInt32)0); }
        }

        public virtual cColor SideZYColorFill
        {
            get { return Rgb2Color((int)oAccess(hGraph, 33620968u, 0)); }
            set { oAssign(hGraph, 33620968u, (UInt32)Color2Rgb(value), 0); }
        }

        public virtual int RatioYToX // GQ_RATIOYTOX
        {
            get { return (int)oAccess(hGraph, 33620568u, (UInt32)0); }
            set { oAssign(hGraph, 33620568u, (UInt32)value, (UInt32)0); }
        }

        public virtual int RatioZToX // GQ_RATIOZTOX
        {
            get { return (int)oAccess(hGraph, 33620588u, (UInt32)0); }
            set { oAssign(hGraph, 33620588u, (UInt32)value, (UInt32)0); }
        }

        public virtual bool SideXYTransparent // GQ_SIDEXYTRANSPARENT
        {
            get { return oAccess(hGraph, 33620898u, (UInt32)0) != 0; }
            set { oAssign(hGraph, 33620898u, (value ? (UInt32)1 : (UInt32)0), (UInt32)0); }
        }

        public virtual bool SideXYEffect3d // GQ_SIDEXYEFFECT3D
        {
            get { return oAccess(hGraph, 33620878u, (UInt32)0) != 0; }
            set { oAssign(hGraph, 33620878u, (value ? (UInt32)1 : (UInt32)0), (UInt32)0); }
        }

        public virtual bool SideXYGrid // GQ_SIDEXYGRID
        {
            get { return oAccess(hGraph, 33620888u, (UInt32)0) != 0; }
            set { oAssign(hGraph, 33620888u, (value ? (UInt32)1 : (UInt32)0), (UInt32)0); }
        }

        public virtual bool SideZYGrid // GQ_SIDEZYGRID
        {
            get { return oAccess(hGraph, 33620988u, (UInt32)0) != 0; }
            set { oAssign(hGraph, 33620988u, (value ? (UInt32)1 : (UInt32)0), (UInt32)0); }
        }

        public virtual cColor SideZXColorFill // GQ_SIDEZXCOLORFILL
        {
            get { return Rgb2Color((int)oAccess(hGraph, 33621078u, (UInt32)0)); }
            set { oAssign(hGraph, 33621078u, (UInt32)Color2Rgb(value), (UInt32)0); }
        }

        public virtual bool SideZXEffect3d // GQ_SIDEZXEFFECT3D
        {
            get { return oAccess(hGraph, 33621088u, (UInt32)0) != 0; }
            set { oAssign(hGraph, 33621088u, (value ? (UInt32)1 : (UInt32)0), (UInt32)0); }
        }

        public virtual bool SideZXGrid // GQ_SIDEZXGRID
        {
            get { return oAccess(hGraph, 33621098u, (UInt32)0) != 0; }
            set { oAssign(hGraph, 33621098u, (value ? (UInt32)1 : (UInt32)0), (UInt32)0); }
        }

        public virtual bool SideZXTransparent // GQ_SIDEZXTRANSPARENT
        {
            get { return oAccess(hGraph, 33621108u, (UInt32)0) != 0; }
            set { oAssign(hGraph, 33621108u, (value ? (UInt32)1 : (UInt32)0), (UInt32)0); }
        }

        public virtual bool SideZYEffect3d // GQ_SIDEZYEFFECT3D
        {
            get { return oAccess(hGraph, 33620978u, (UInt32)0) != 0; }
            set { oAssign(hGraph, 33620978u, (value ? (UInt32)1 : (UInt32)0), (UInt32)0); }
        }

        public virtual bool SideZYTransparent // GQ_SIDEZYTRANSPARENT
        {
            get { return oAccess(hGraph, 33620998u, (UInt32)0) != 0; }
            set { oAssign(hGraph, 33620998u, (value ? (UInt32)1 : (UInt32)0), (UInt32)0); }
        }

        public virtual int Skip(int nSkip)
        {
            int nNewRecord;

            // Clamps the move to rows 1..nLastRec and returns how far the cursor really moved.
            // With nRecord 3, nLastRec 5 and nSkip 4, the target 7 becomes 5 and 2 is returned.
            // With nRecord 3 and nSkip -5, the target -2 becomes 1 and -2 is returned.
            nNewRecord = (nRecord + nSkip);
            if (nNewRecord < 1)
            {
                nSkip = (nSkip + (1 - nNewRecord));
                nNewRecord = 1;
            }
            else if (nNewRecord > nLastRec)
            {
                nSkip = (nSkip - (nNewRecord - nLastRec));
                nNewRecord = nLastRec;
            }
            nRecord = nNewRecord;
            return nSkip;
        }

        public virtual bool SkipperRotate // GQ_SKIPPERROTATE
        {
            get { return oAccess(hGraph, 33619972u, (UInt32)0) != 0; }
            set { oAssign(hGraph, 33619972u, (value ? (UInt32)1 : (UInt32)0), (UInt32)0); }
        }

        public virtual void SwapXAxisAndColFonts()
        {
            UInt32 nCols;
            UInt32 nI;
            rpGraphFont oFont;
            rpGraphFont oFontAxis;
            __Array aFont;

            // With no columns there is no column font to swap with, so nothing changes.
            if (ALen(aCols) == 0)
            {
                return;
            }
            oFontAxis = (rpGraphFont)oAxisX.oLabelFont;
            oFont = (rpGraphFont)__Usual.ToObject(IVarGet(__Usual.ToObject(aCols[0]), "oTitleFont"));
            // Saves the X axis label font, copies the first column's title font onto the axis,
            // then gives every column, the first included, the saved axis font.
            aFont = new __Array(oFontAxis.Name, oFontAxis.Bold, oFontAxis.Italic, oFontAxis.Underline, oFontAxis.Color);
            oFontAxis.Name = oFont.Name;
            oFontAxis.Bold = oFont.Bold;
            oFontAxis.Italic = oFont.Italic;
            oFontAxis.Underline = oFont.Underline;
            oFontAxis.Color = oFont.Color;
            nCols = ALen(aCols);
            for (nI = 1; nI <= nCols; nI++)
            {
                oFont = (rpGraphFont)__Usual.ToObject(IVarGet(__Usual.ToObject(aCols[(int)nI - 1]), "oTitleFont"));
                oFont.Name = (string)aFont.__GetElement(0);
                oFont.Bold = aFont.__GetElement(1);
                oFont.Italic = aFont.__GetElement(2);
                oFont.Underline = aFont.__GetElement(3);
                oFont.Color = (cColor)__Usual.ToObject(aFont.__GetElement(4));
            }
        }

        public override void TagUsedFields(__Array aFlds, UInt32 nFlds)
        {
            UInt32 nCols;
            UInt32 nI;

            // The base class tags from the fields passed in. The columns and X axis tag from the
            // own section's field list when there is one.
            base.TagUsedFields(aFlds, nFlds);
            if (oSection != null)
            {
                aFlds = oSection.Fields;
                nFlds = ALen(aFlds);
                oSection.TagUsedFields(aFlds, nFlds);
            }
            nCols = ALen(aCols);
            for (nI = 1; nI <= nCols; nI++)
            {
                var oCol = (rpGraphColumn)__Usual.ToObject(aCols[(int)nI - 1]);
                oCol.TagUsedFields(aFlds, nFlds);
            }
            oAxisX.TagUsedFields(aFlds, nFlds);
        }

        public virtual unsafe string Title
        {
            get
            {
                __Psz cTitle;

                // The engine returns a native string pointer, which is converted to a .NET string.
                cTitle = (__Psz)oAccess(hGraph, 33621468u, (UInt32)0);
                return Psz2String(cTitle);
            }
            set
            {
                // The native copy of the title lives only for the oAssign call and is freed right
                // after it.
                void* psz = (void*)StringAlloc(value);
                oAssign(hGraph, 33621468u, (UInt32)psz, (UInt32)0);
                MemFree(psz);
            }
        }

        public virtual void TypeBar()
        {
            oAssign(hGraph, 33621168u, 10u, 0); //GQ_TYPE//GT_BAR
            return;
        }

        public virtual void TypeBarHorizontal()
        {
            oAssign(hGraph, 33621168u, 100u, 0);//GQ_TYPE//GT_BAR_HORIZ
            return;
        }

        public virtual void TypeBarStock()
        {
            oAssign(hGraph, 33621168u, 12u, 0);//GQ_TYPE//GT_BAR_STACK_H
            return;
        }

        public virtual void TypeBarStockHorizontal()
        {
            oAssign(hGraph, 33621168u, 102u, 0);//GQ_TYPE//GT_BAR_STACK_HORIZ
            return;
        }

        public virtual void TypePie()
        {
            oAssign(hGraph, 33621168u, 40u, 0);//GQ_TYPE//GT_PIE
            return;
        }

        public virtual void TypeResetAll()
        {
            // Sets the type property to 400; like the other Type methods, it takes effect on the
            // next Display.
            oAssign(hGraph, 33621168u, 400u, 0);//GQ_TYPE//GT_RESET_ALL
            return;
        }

        public virtual void TypeStacked()
        {
            oAssign(hGraph, 33621168u, 30u, 0);//GQ_TYPE//GT_STACKED
            return;
        }

        public virtual void TypeStackedPercent()
        {
            oAssign(hGraph, 33621168u, 32u, 0);//GQ_TYPE//GT_STACKED_PERCENT
            return;
        }

        public virtual void Zap()
        {
            // Has the engine recalculate, clears one engine property, empties the column and X
            // axis data, and resets the row cursor and count.
            bMove(hGraph, 10, 1);//GRX_RECALCULATE_GRAPH
            oAssign(hGraph, 33620168u, 0, 0);
            ZapGraphColumns(aCols);
            oAxisX.Zap();
            nRecord = 1;
            nLastRec = 0;
        }

        public override unsafe XElement ExportCfg2Xml()
        {
            XElement ReportProUi, eStrips, eCols;
            UInt32 hLLGraph;
            UInt32 nStrips;
            UInt32 nLen;
            UInt32 nI;
            UInt32 nCols;
            int nBlobSize;
            string cStrip = "";

            // Same content as ExportCfg, but as XML. Strips are stored as Base64 of their UTF-16
            // bytes, and the strip count is not stored, because the reader counts the Strip-B64
            // elements.
            ReportProUi = base.ExportCfg2Xml("rpGraph");
            ReportProUi.Name = "Graph";

            eStrips = new XElement("Strips");
            hLLGraph = oCopy(hLL, hGraph, 0x0A, 1, 0x0800, 0);
            if (hLLGraph != 0)
            {
                nStrips = oAccess(hLLGraph, (UInt32)0x040030, (UInt32)0);
                nLen = oAccess(hLLGraph, (UInt32)0x040010, (UInt32)0);
                nBlobSize = (int)oAccess(hLLGraph, (UInt32)0x040020, (UInt32)0);

                // StripSize is the value read before the loop; the loop reuses nLen for each
                // strip's length.
                eStrips.Add(new XAttribute("StripSize", nLen.ToString()));
                eStrips.Add(new XAttribute("BlobSize", nBlobSize.ToString()));

                if (nStrips != 0)
                {
                    for (nI = 0; nI <= (nStrips - 1); nI++)
                    {
                        nLen = oAccess(hLLGraph, (UInt32)0x040050, nI);
                        cStrip = Mem2String((void*)oAccess(hLLGraph, 0x040060, nI), nLen);

                        eStrips.Add(new XElement("Strip-B64", System.Convert.ToBase64String(System.Text.Encoding.Unicode.GetBytes(cStrip))));

                    }
                }
                oDel(hLLGraph);
            }
            ReportProUi.Add(eStrips);

            eCols = new XElement("Columns");
            nCols = ALen(aCols);

            for (nI = 1; nI <= nCols; nI++)
            {
                var oGraphCol = (rpGraphColumn)__Usual.ToObject(aCols[(int)(nI - 1)]);
                eCols.Add(oGraphCol.ExportCfg2Xml());
            }

            ReportProUi.Add(eCols);
            ReportProUi.Add(oAxisX.ExportCfg2Xml());
            ReportProUi.Add(oAxisYLeft.ExportCfg2Xml());

            // The section element is written only when there is an own section; ImportCfgFromXml
            // builds one only when that element has children.
            if (oSection != null)
            {
                ReportProUi.Add(new XElement("Section", oSection.ExportCfg2Xml("")));
            }

            return ReportProUi;
        }

        /// <summary>Replaces the engine's chart by the one saved in cBlob (the strips that ExportCfg and
        /// ExportCfg2Xml write): its axes, legend, fonts and columns come back from it.</summary>
        protected virtual unsafe void RestoreLLGraph(string cBlob)
        {
            // An empty blob leaves the current engine chart, its wrappers and aCols as they are.
            if (cBlob.Length == 0)
            {
                return;
            }
            // Builds a one-strip blob holding the whole concatenated text, so the strips joined by
            // the import are read back as one.
            UInt32 hBlob = oNew(0x040000u, hLL, 0, 0, 0);
            oAssign(hBlob, 0x040050u, (UInt32)cBlob.Length, 0); // the strip's length
            void* psz = (void*)StringAlloc(cBlob);
            oAssign(hBlob, 0x040060u, (UInt32)psz, 0);          // the strip
            MemFree(psz);
            // The old chart, its column list and the GC handle are released before InitLLGraph
            // builds the chart from the blob.
            DestroyLLGraph();
            if (graphHandle.IsAllocated)
            {
                graphHandle.Free();
            }
            InitLLGraph(hBlob);
            // InitLLGraph has already copied the chart out of the blob, so the blob is deleted.
            oDel(hBlob);
        }

        /// <summary>The graph's nPos-th column as the restored chart holds it (a new one if it holds none).</summary>
        protected virtual rpGraphColumn RestoredColumn(int nPos)
        {
            // The new column is bound to the engine column at nPos and appended to aCols. Callers
            // must go through positions 1, 2, 3… in order for positions and array order to match.
            rpGraphColumn oCol = new rpGraphColumn(this, new __Array(new __Usual[0]), GetLLColumn(nPos));
            AAdd(aCols, __Usual.op_Implicit((object)oCol));
            return oCol;
        }

        /// <summary>Reads back what ExportCfg writes.</summary>
        public override bool ImportCfg(rpFileIO oFileIO, rpSection oSection, __VOFloat nXScale, __VOFloat nYScale, string cDfltPath, string cRptPath, string cDataDict, int nLoadState)
        {
            // Fails when the base record fails or the next two characters are not the marker "01"
            // that ExportCfg writes.
            if (!base.ImportCfg(oFileIO, oSection, nXScale, nYScale, cDfltPath, cRptPath, cDataDict, nLoadState) || oFileIO.ReadNoDecrypt(2) != "01")
            {
                return false;
            }
            oParentSection = oSection;
            int nStrips = (int)Val(oFileIO.ReadNoDecrypt(10));
            // The strip size and the blob size are read only to keep the stream in step; the strip
            // lengths are what matter.
            oFileIO.ReadNoDecrypt(10); // strip size
            oFileIO.ReadNoDecrypt(10); // blob size
            StringBuilder cBlob = new StringBuilder();
            for (int nI = 0; nI < nStrips; nI++)
            {
                // Each strip is stored as a 10-character length followed by that many characters.
                // They are joined into one blob string.
                cBlob.Append(oFileIO.ReadNoDecrypt((int)Val(oFileIO.ReadNoDecrypt(10))));
            }
            RestoreLLGraph(cBlob.ToString());
            // Read with Read, matching the Write that ExportCfg uses for this count.
            int nCols = (int)Val(oFileIO.Read(10));
            for (int nI = 1; nI <= nCols; nI++)
            {
                RestoredColumn(nI).ImportCfg(oFileIO);
            }
            oAxisX.ImportCfg(oFileIO);
            oAxisYLeft.ImportCfg(oFileIO);
            // "Y" means an own section follows; anything else leaves oSection as it was.
            if (oFileIO.ReadNoDecrypt(1) == "Y")
            {
                this.oSection = new rpBaseSection(oSection);
                this.oSection.ImportCfg(oFileIO, nXScale, nYScale, cDfltPath, cRptPath, cDataDict);
            }
            return true;
        }

        /// <summary>Reads back what ExportCfg2Xml writes.</summary>
        public override bool ImportCfgFromXml(XElement oXml, rpSection oSection, __VOFloat nXScale, __VOFloat nYScale, string cDfltPath, string cRptPath, string cDataDict, int nLoadState)
        {
            if (!base.ImportCfgFromXml(oXml, oSection, nXScale, nYScale, cDfltPath, cRptPath, cDataDict, nLoadState))
            {
                return false;
            }
            oParentSection = oSection;
            StringBuilder cBlob = new StringBuilder();
            // A missing Strips element gives an empty blob, so RestoreLLGraph keeps the chart made
            // by the constructor.
            if (oXml.Element("Strips") != null)
            {
                foreach (XElement eStrip in oXml.Element("Strips").Elements("Strip-B64"))
                {
                    cBlob.Append(Encoding.Unicode.GetString(System.Convert.FromBase64String(eStrip.Value)));
                }
            }
            RestoreLLGraph(cBlob.ToString());
            if (oXml.Element("Columns") != null)
            {
                int nPos = 0;
                // Positions count the GraphColumn elements from 1, in document order, to bind each
                // to the restored engine column.
                foreach (XElement eCol in oXml.Element("Columns").Elements("GraphColumn"))
                {
                    RestoredColumn(++nPos).ImportCfgFromXml(eCol, oSection, nXScale, nYScale, cDfltPath, cRptPath, nLoadState);
                }
            }
            if (oXml.Element("GraphAxisX") != null)
            {
                oAxisX.ImportCfgFromXml(oXml.Element("GraphAxisX"), oSection, nXScale, nYScale, cDfltPath, cRptPath, nLoadState);
            }
            if (oXml.Element("GraphAxisY") != null)
            {
                oAxisYLeft.ImportCfgFromXml(oXml.Element("GraphAxisY"), oSection, nXScale, nYScale, cDfltPath, cRptPath, nLoadState);
            }
            XElement eSection = oXml.Element("Section");
            if (eSection != null && eSection.HasElements)
            {
                this.oSection = new rpBaseSection(oSection);
                // The section's settings are the Section element's first child, as ExportCfg2Xml
                // nests them.
                this.oSection.ImportCfgFromXml((XElement)eSection.FirstNode, nXScale, nYScale, cDfltPath, cRptPath, cDataDict);
            }
            return true;
        }
    }
}
