/*
 * A report section that prints as a single page. It has one body band and a background band, and
 * each is sized to the whole printable page. PrintPageBody prints the body band once and then
 * moves the report's vertical position to the end of the print area. In the designer,
 * CalcBandPosition lays out both bands from the top of the work area and shows the strip control
 * of only one band, depending on background mode. The section's field, table and variable lists
 * are gathered from the report's other sections through the collecting code blocks, and its menu
 * offers only section and page setup commands.
 */
using System.Xml.Linq;
using Vulcan;
using CalvaVex.Classmate;
using Codeblocks;
using static VulcanRTFuncs.Functions;
using static CalvaVex_Classmate_Function.Functions;
using static WelnoRix.Functions;
using static PririZa.Functions;

namespace CalvaVex.ReportPro3
{
    public class rpTitleSection : rpSection
    {

        /// <summary>(oReport, nType, oParent): a one-page section with only a body band (see rpSection).</summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oReport", "nType", "oParent" })]
        public rpTitleSection(params __Usual[] args) : base(args)
        {
            // Creates the single body band, which CalcBandPosition reads as the first element of
            // aBands.
            _SingleBodyBand();
        }

        internal rpTitleSection(rpReport oReport, int nType, object oParent = null)
            : this(new __Usual[] { __Usual.op_Implicit((object)oReport), nType, oParent == null ? __Usual._NIL : __Usual.op_Implicit(oParent) })
        {
        }
        public override string AbstractName
        {
            get
            {
                // E.g. section 3 gives Chr(167) + " 3: " followed by the language string.
                return Chr(167u) + " " + Int2Str((int)SectionNo) + ": " + rpLangString(4861u);
            }
        }

        public override bool CalcBandPosition()
        {
            cBoundingBox oWorkArea;
            cBoundingBox oArea;
            rpSection oActiveSection;
            rpBand oBand;
            bool lShow;

            // Without a designer an empty work area is used and lShow stays false, so any existing
            // band controls are closed below.
            if (oDesigner == null)
            {
                oWorkArea = new cBoundingBox(new __Usual[0]);
                oActiveSection = null;
            }
            else
            {
                oWorkArea = oDesigner.WorkArea;
                oActiveSection = oDesigner.Section;
            }
            oArea = new cBoundingBox(new __Usual[0]);
            // nPixels2Top is subtracted so the band moves up as the work area scrolls down.
            oArea.Top = oWorkArea.Top - nPixels2Top;
            oArea.Left = oWorkArea.Left;
            oArea.Right = oWorkArea.Right;

            // the body band covers the printable page outside background mode
            lShow = oDesigner != null && (object)oActiveSection == this && !oDesigner.BackGroundMode;
            oBand = (rpBand)__Usual.ToObject(aBands.__GetElement(0));
            // The band covers the paper length minus two of the margins, e.g. 16000 minus 1000 and
            // 1000 gives 14000 TWIPS, which is converted to device height below.
            oBand.nBandHeight = nPaperLength - aMargins[0] - aMargins[2];
            oArea.Top = oWorkArea.Top - nPixels2Top;
            oArea.Height = TWIPS2DeviceY(oBand.nBandHeight);
            oBand.nDevicePosition = oArea.Top;
            oBand.nDeviceHeight = oArea.Height;
            // oArea then becomes the 18-pixel strip directly under the band, where the band's
            // control is placed.
            oArea.Top = oArea.Bottom;
            oArea.Height = 18;
            // The control is kept only while its strip overlaps the visible work area; otherwise
            // it is ended and cleared, so it is created again when it comes back into view.
            if (lShow && !(oArea.Bottom < oWorkArea.Top) && oArea.Top <= oWorkArea.Bottom)
            {
                if (oBand.oControl == null)
                {
                    oBand.oControl = new rpBandControl(new __Usual[] { (__Usual)oDesigner, (__Usual)oBand, (__Usual)500 });
                    oBand.oControl.WindowArea = oArea;
                    oBand.oControl.Show(1);
                }
                else
                {
                    oBand.oControl.WindowArea = oArea;
                    oBand.oControl.Repaint();
                }
            }
            else if (oBand.oControl != null)
            {
                oBand.oControl.EndWindow();
                oBand.oControl = null;
            }

            // the background band is only shown in background mode
            lShow = oDesigner != null && (object)oActiveSection == this && oDesigner.BackGroundMode;
            oBand = oBkGndBand;
            oBand.nBandHeight = nPaperLength - aMargins[0] - aMargins[2];
            oArea.Top = oWorkArea.Top - nPixels2Top;
            oArea.Height = TWIPS2DeviceY(oBand.nBandHeight);
            oBand.nDevicePosition = oArea.Top;
            oBand.nDeviceHeight = oArea.Height;
            oArea.Top = oArea.Bottom;
            oArea.Height = 18;
            if (lShow && !(oArea.Bottom < oWorkArea.Top) && oArea.Top <= oWorkArea.Bottom)
            {
                if (oBand.oControl == null)
                {
                    oBand.oControl = new rpBandControl(new __Usual[] { (__Usual)oDesigner, (__Usual)oBand, (__Usual)501 });
                    oBand.oControl.WindowArea = oArea;
                    oBand.oControl.Show(1);
                }
                else
                {
                    oBand.oControl.WindowArea = oArea;
                    oBand.oControl.Repaint();
                }
            }
            else if (oBand.oControl != null)
            {
                oBand.oControl.EndWindow();
                oBand.oControl = null;
            }
            return true;
        }

        public override bool SetFocus()
        {
            // Enables the background button on the tab bar, then lays out the bands and resets
            // both scroll ranges for this section.
            oDesigner.oTabBar.BkGndBtnEnabled = true;
            CalcBandPosition();
            SetHScrollRange(false);
            SetVScrollRange(false);
            return true;
        }

        public override bool CanSizeBand(rpBand oBand)
        {
            // Bands can't be resized because their height follows the page size.
            return false;
        }

        public override bool ExportCfg(rpFileIO oFileIO, string cClassName = "")
        {
            // An empty class name falls back to this class's name, so the base writes the record
            // as a title section.
            if (Empty((__Usual)cClassName))
            {
                cClassName = "rpTitleSection";
            }
            return base.ExportCfg(oFileIO, cClassName);
        }

        public override __Array Fields
        {
            get
            {
                // Merges the field arrays of every section from the second onward into one array;
                // duplicates across sections are kept.
                FieldList oFieldList = new FieldList();
                oFieldList.Fields = __Array.__ArrayNew(0);
                __Array aSections = oRpReport.aSections;
                uint nCount = ALen(aSections);
                // The loop starts at index 2 of the 1-based array, so the first element of
                // aSections is skipped.
                for (uint nSection = 2u; nSection <= nCount; nSection++)
                {
                    rpSection oSection = (rpSection)__Usual.ToObject(aSections.__GetElement((int)nSection - 1));
                    AEval(oSection.Fields, new FieldCollectBlock(oFieldList));
                }
                return oFieldList.Fields;
            }
        }

        public override __Array MenuOptions
        {
            get
            {
                // Starts from an empty array rather than the base menu; the NIL entry separates
                // the section commands from page setup.
                __Array aRet = __Array.__ArrayNew(0);
                AAdd(aRet, (__Usual)new __Array(new __Usual[] { (__Usual)rpLangString(4852u), (__Usual)this, (__Usual)new __Symbol("MENU_ADDSECTION"), (__Usual)false }));
                AAdd(aRet, (__Usual)new __Array(new __Usual[] { (__Usual)rpLangString(4853u), (__Usual)this, (__Usual)new __Symbol("MENU_DELETESECTION"), (__Usual)false }));
                AAdd(aRet, __Usual._NIL);
                AAdd(aRet, (__Usual)new __Array(new __Usual[] { (__Usual)rpLangString(4857u), (__Usual)this, (__Usual)new __Symbol("MENU_SETUPPAGE"), (__Usual)false }));
                return aRet;
            }
        }

        public override int PrintPageBody(cPrinter oPrinter)
        {
            // Report variables are set before the band's print test and the printing that may use
            // them.
            SetReportVariables();
            if (oBodyBand.OK2Print())
            {
                PrintBand(oBodyBand, false);
            }
            // Moving the Y position to the print area length leaves no room for anything more on
            // this page.
            oRpReport.nYPosition = nPrintAreaLength;
            return -2;
        }

        public override __Array Tables
        {
            get
            {
                // Same gathering as Fields, applied to each section's tables.
                TableList oTableList = new TableList();
                oTableList.aTables = __Array.__ArrayNew(0);
                __Array aSections = oRpReport.aSections;
                uint nCount = ALen(aSections);
                for (uint nSection = 2u; nSection <= nCount; nSection++)
                {
                    rpSection oSection = (rpSection)__Usual.ToObject(aSections.__GetElement((int)nSection - 1));
                    AEval(oSection.Tables, new TableCollectBlock(oTableList));
                }
                return oTableList.aTables;
            }
        }

        public override __Array Variables
        {
            get
            {
                // Same gathering as Fields, applied to each section's aVars.
                VariableRegistry oRegistry = new VariableRegistry();
                oRegistry.aVars = __Array.__ArrayNew(0);
                __Array aSections = oRpReport.aSections;
                uint nCount = ALen(aSections);
                for (uint nSection = 2u; nSection <= nCount; nSection++)
                {
                    rpSection oSection = (rpSection)__Usual.ToObject(aSections.__GetElement((int)nSection - 1));
                    AEval(oSection.aVars, new VariableCollectBlock(oRegistry));
                }
                return oRegistry.aVars;
            }
        }

        public override XElement ExportCfg2Xml(string cClassName = "rpTitleSection")
        {
            // Same class-name fallback as ExportCfg, for the XML export.
            if (Empty((__Usual)cClassName))
            {
                cClassName = "rpTitleSection";
            }
            return base.ExportCfg2Xml(cClassName);
        }
    }
}
