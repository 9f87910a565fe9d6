/*
 * Draws an ellipse report object on screen in the designer (Paint) and on the printer (Print), and
 * builds its lines for the attributes window. Both drawing paths follow the same order. First an
 * optional shadow ellipse is drawn, offset by ShadowX/ShadowY and widened by half the outline
 * thickness. Then the pen and brush are chosen, and the main ellipse is drawn in the object's box.
 * Paint places the box from the absolute edges plus a vertical offset, and Print places it from
 * the nPrintBdr* edges plus both offsets and returns the bottom edge. Import and expression setup
 * pass fixed state values to the rectangle base.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using Vulcan;
using CalvaVex.Classmate;
using static VulcanRTFuncs.Functions;
using static PririZa.Functions;
using static CalvaVex_Classmate_Function.Functions;
using Array = Vulcan.__Array;
using Functions = WelnoRix.Functions;

namespace CalvaVex.ReportPro3
{
    /// <summary>
    /// Overrides only drawing, the attribute listing, ObjType and the state values handed to the
    /// base on import and init; everything else comes from rpRectangle.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class rpEllipse : rpRectangle
    {
        /// <summary>(oOwner, oOrigin, oSize): an ellipse in the box, outlined with the left side's pen.</summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oOwner", "oOrigin", "oSize" })]
        public rpEllipse(params __Usual[] args) : base(args)
        {
        }


        /// <summary>
        /// Paint an ellipse
        /// </summary>
        public override unsafe Boolean Paint(cHDC oDC, int nYOffset, Boolean lFocused, Boolean lProof, Boolean lFakeBorder, String cReserved)
        {
            // Local Local declarations
            int nTmpTop;

            int nTmpLeft;

            int nTmpRight;

            int nTmpBottom;

            int nOldBkMode;
            // End of Local Local declarations

            // Local Code
            VeltaTro.Functions.SetROP2(oDC.hDC, RasterOperation);
            // The previous background mode is kept in nOldBkMode and put back after both ellipses
            // are drawn.
            nOldBkMode = VeltaTro.Functions.SetBkMode(oDC.hDC, 2);
            // The shadow is drawn only while proofing, and a ShadowBackStyle of -2 skips it in
            // every case.
            if ((lProof) && (ShadowBackStyle != -2))
            {
            	// The shadow box is the object's box grown by half the outline thickness on each
            	// side and shifted by ShadowX/ShadowY. For example, AbsLeft 100, LeftThickness 10
            	// and ShadowX 20 give 100 - 5 + 20 = 115; integer division makes a thickness of 3
            	// grow each side by 1.
            	nTmpLeft = (AbsLeft - (LeftThickness / 2)) + ShadowX;
            	nTmpTop = ((AbsTop - (LeftThickness / 2)) + ShadowY) + nYOffset;
            	// Right and bottom also add oDC.nLogPixelPerDevPixelX/Y, the same extension the
            	// main ellipse gets below.
            	nTmpRight = ((AbsRight + (LeftThickness / 2)) + ShadowX) + oDC.nLogPixelPerDevPixelX;
            	nTmpBottom = (((AbsBottom + (LeftThickness / 2)) + ShadowY) + nYOffset) + oDC.nLogPixelPerDevPixelY;
            	// The shadow is filled from the shadow style and color and drawn before
            	// _CreatePen, so the object's outline pen is not yet in effect for it.
            	oDC._CreateBrush(ShadowBackStyle, ShadowBackColor);
            	oDC.SelectStockObject(8);
            	VeltaTro.Functions.Ellipse(oDC.hDC, nTmpLeft, nTmpTop, nTmpRight, nTmpBottom);
            }
            // Only the left side's style, thickness and color shape the outline; the other sides'
            // settings are not read here.
            oDC._CreatePen(LeftStyle, LeftThickness, LeftColor);
            // A stock object replaces the fill brush only when there is a shadow and BackStyle is
            // -2. Without a shadow, a BackStyle of -2 still goes through _CreateBrush.
            if ((ShadowBackStyle != -2) && (BackStyle == -2))
            {
            	oDC.SelectStockObject(0);
            }
            else
            {
            	oDC._CreateBrush(BackStyle, BackColor);
            }
            // The main ellipse uses the unshifted box, moved by nYOffset; e.g. AbsTop 200 with
            // nYOffset -50 starts it at 150.
            nTmpLeft = AbsLeft;
            nTmpTop = AbsTop + nYOffset;
            nTmpRight = AbsRight + oDC.nLogPixelPerDevPixelX;
            nTmpBottom = (AbsBottom + nYOffset) + oDC.nLogPixelPerDevPixelY;
            VeltaTro.Functions.Ellipse(oDC.hDC, nTmpLeft, nTmpTop, nTmpRight, nTmpBottom);
            // Raster operation is set to the fixed value 13 and the background mode is restored
            // before PaintSelected, so the selection markers are not drawn with the object's
            // RasterOperation.
            VeltaTro.Functions.SetROP2(oDC.hDC, 13);
            VeltaTro.Functions.SetBkMode(oDC.hDC, nOldBkMode);
            PaintSelected(oDC, nYOffset, lFocused);
            return true;
        }

        /// <summary> * Get ellipse attributes window lines * </summary>
        public override Array Attributes
        {
            // Entries come in a fixed order: position, outline, fill, shadow, then the print-when
            // line.
            get
            {
                Array aAttributes;

                Array aTmpArray;

                // Local Local assignments
                aAttributes = new Array();
                // End of Local Local assignments
            
                // Local Code
                AAdd(aAttributes, Functions.DOPositionAttributes(this));
                // A negative LeftStyle adds a NIL entry instead of an outline group, so the later
                // entries keep their positions.
                if (LeftStyle >= 0)
                {
                	aTmpArray = new Array(new Object[] {rpLangString(4578)});
                	Functions.DOAddLineStyleAttributes(aTmpArray, LeftStyle, LeftThickness, LeftColor);
                }
                else
                {
                	aTmpArray = null;
                }
                AAdd(aAttributes, aTmpArray);
                aTmpArray = new Array(new Object[] {rpLangString(4575), rpLangString(4596) + " = " + Functions.TranslateBackStyle(BackStyle), rpLangString(4583) + " = " + Functions.DOColorAttributes(BackColor)});
                AAdd(aAttributes, aTmpArray);
                // ShadowX and ShadowY are shown after passing through TWIPS2DeviceX/Y and Int2Str.
                aTmpArray = new Array(new Object[] {rpLangString(4616), rpLangString(4869) + " = " + Functions.TranslateBackStyle(ShadowBackStyle), rpLangString(4870) + " = " + Int2Str(Functions.TWIPS2DeviceX(ShadowX)), rpLangString(4871) + " = " + Int2Str(Functions.TWIPS2DeviceY(ShadowY)), rpLangString(4583) + " = " + Functions.DOColorAttributes(ShadowBackColor)});
                AAdd(aAttributes, aTmpArray);
                // An empty PrintWhenExp is shown as language string 4703.
                AAdd(aAttributes, rpLangString(4751) + " = " + (!(Empty(PrintWhenExp)) ? PrintWhenExp : rpLangString(4703)));
                return aAttributes;
            }
        }

        /// <summary>
        /// Import objecat info from configuration file
        /// </summary>
        public override Boolean ImportCfg(rpFileIO oFileIO, rpSection oSection, __VOFloat nXScale, __VOFloat nYScale, String cDfltPath, String cRptPath, String cDataDict, int nLoadState)
        {
            // The incoming nLoadState is not used; the base import always receives 4119.
            return base.ImportCfg(oFileIO, oSection, nXScale, nYScale, cDfltPath, cRptPath, cDataDict, 4119); // Local Code
        }

        /// <summary>
        /// Execute the RPO's init codeblocks,,
        /// </summary>
        public override Boolean InitExpressions(rpSection oSection, Array aFlds, uint nFlds, Array aVars, uint nVars, int nState)
        {
            // nState is replaced by 4133 before the base runs the expressions.
            return base.InitExpressions(oSection, aFlds, nFlds, aVars, nVars, 4133); // Local Code
        }

        public override int ObjType
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// Print the ellipse
        /// </summary>
        public override unsafe int Print(rpPrinter oDC, int nXOffset, int nYOffset, int nMaxPos, Boolean lRePrint, String cReserved)
        {
            // Local Local declarations
            int nOldBkMode;

            int nTmpLeft;

            int nTmpTop;

            int nTmpRight;

            int nTmpBottom;
            // End of Local Local declarations

            // Local Code
            if (lRePrint)
            {
            	// A reprint draws nothing and returns 0, which adds no height to a caller that
            	// keeps the largest returned bottom, as the embedded sections' PrintBand does.
            	return 0;
            }
            nOldBkMode = VeltaTro.Functions.SetBkMode(oDC.hDC, 2);

            // Unlike Paint, printing the shadow does not depend on a proof flag; only
            // ShadowBackStyle -2 suppresses it.
            if (ShadowBackStyle != -2)
            {
            	// Same geometry as Paint, but from the nPrintBdr* edges with nXOffset added. For
            	// example, nPrintBdrLeft 500, LeftThickness 4, ShadowX 30 and nXOffset 100 give
            	// 500 - 2 + 30 + 100 = 628.
            	nTmpLeft = (nPrintBdrLeft - (LeftThickness / 2)) + ShadowX + nXOffset;
            	nTmpTop = ((nPrintBdrTop - (LeftThickness / 2)) + ShadowY) + nYOffset;
            	nTmpRight = ((((nPrintBdrRight + (LeftThickness / 2)) + ShadowX) + nXOffset) + oDC.nLogPixelPerDevPixelX);
            	nTmpBottom = (((((nPrintBdrBottom + (LeftThickness / 2)) + ShadowY) + nYOffset) + oDC.nLogPixelPerDevPixelY));
            	oDC._CreateBrush(ShadowBackStyle, ShadowBackColor);
            	oDC.SelectStockObject(8);
            	VeltaTro.Functions.Ellipse(oDC.hDC, nTmpLeft, nTmpTop, nTmpRight, nTmpBottom);
            }
            oDC._CreatePen(LeftStyle, LeftThickness, LeftColor);
            // Same fill choice as Paint, with the two tests in the other order.
            if ((BackStyle == -2) && (ShadowBackStyle != -2))
            {
            	oDC.SelectStockObject(0);
            }
            else
            {
            	oDC._CreateBrush(BackStyle, BackColor);
            }
            nTmpLeft = nPrintBdrLeft + nXOffset;
            nTmpTop = nPrintBdrTop + nYOffset;
            nTmpRight = ((nPrintBdrRight + nXOffset) + oDC.nLogPixelPerDevPixelX);
            nTmpBottom = (((nPrintBdrBottom + nYOffset) + oDC.nLogPixelPerDevPixelY));
            VeltaTro.Functions.Ellipse(oDC.hDC, nTmpLeft, nTmpTop, nTmpRight, nTmpBottom);
            // Only the background mode is restored; Print never changes the raster operation.
            VeltaTro.Functions.SetBkMode(oDC.hDC, nOldBkMode);
            // The return value is the bottom border edge, without nYOffset or the shadow. Callers
            // compare it across objects to size a band.
            return nPrintBdrBottom;
        }
    }
}
