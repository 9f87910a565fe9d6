/*
 * Shows a drawn object shrunk to fit and centered in a preview box. Setting DrawObject computes a
 * scale and moves the object within its own twip coordinates. OnPaint then maps twips to pixels
 * with that scale, and DrawExample forces an immediate repaint after the object changes.
 */
using System;
using System.Runtime.InteropServices;
using Vulcan;
using CalvaVex.Classmate;
using static VulcanRTFuncs.Functions;
using static VeltaTro.Functions;
using static WelnoRix.Functions;

namespace CalvaVex.ReportPro3
{
    /// <summary>
    /// The rpDOExampleControl class.
    /// </summary>
    [StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public class rpDOExampleControl : cCustomControl
    {
        /// <summary>oOwner, nID, oPoint, oDimension: the example of a drawn object in the style dialogs.</summary>
        public rpDOExampleControl(params __Usual[] args) : base(args)
        {
        }

        private const int UnitPixel = 3;

        protected rpRectangle oExample;
        /// <summary>
        /// Fraction of full size used when painting, never above 1, so objects are shrunk to fit
        /// but never enlarged.
        /// </summary>
        protected double nScale;

        #region Methods
        public virtual void _CalculateObjectScalingFactor()
        {
            cBoundingBox oBB = this.CanvasArea;

            // Free area in twips after a 250-twip margin on each side.
            int nWidth = DeviceX2TWIPS(oBB.Width) - 500;
            int nHeight = DeviceY2TWIPS(oBB.Height) - 500;

            int nObjWidthDev = (int)Max(1, oExample.AbsWidth);
            int nObjHeightDev = (int)Max(1, oExample.AbsHeight);
            double nRelScale;

            // Fits along the axis with less room left over; e.g. a box width of 4000 and an object
            // width of 8000, with ample height, give nScale 0.5 and nRelScale 2.
            if (nWidth - nObjWidthDev < nHeight - nObjHeightDev)
            {
                nScale = (double)Min(1.0, nWidth / (Double)nObjWidthDev);
                nRelScale = (double)Max(1.0, nObjWidthDev / (Double)nWidth);
            }
            else
            {
                nScale = (double)Min(1.0, nHeight / (Double)nObjHeightDev);
                nRelScale = (double)Max(1.0, nObjHeightDev / (Double)nHeight);
            }

            // Centering is done in object units, scaled up by nRelScale; continuing the example,
            // nLeft = (8000 - 8000) / 2 + 500 = 500, which paints 250 twips from the edge.
            int nLeft = (int)((Round(nRelScale * nWidth, 0) - nObjWidthDev) / 2 + 250 * nRelScale);
            int nTop = (int)((Round(nRelScale * nHeight, 0) - nObjHeightDev) / 2 + 250 * nRelScale);

            // Shifts the object itself so its absolute left and top land on nLeft and nTop.
            oExample.Offset(nLeft - oExample.AbsLeft, nTop - oExample.AbsTop);
        }

        public virtual void DrawExample()
        {
            this.Repaint();
            this.UpdateWindow();
        }

        public virtual rpRectangle DrawObject
        {
            set
            {
                // The object is kept by reference; its Selected flag is cleared and it is
                // repositioned in place.
                oExample = value;
                oExample.Selected = false;
                _CalculateObjectScalingFactor();
            }
        }

        public override unsafe int OnPaint(cEvent oEvent)
        {
            var oHDC = new cHDC();
            oHDC.BeginPaint(this);

            oHDC.UnitOfMeasure = UnitPixel;
            // With 1440 twips per inch, this scaling maps the object's twips to device pixels,
            // reduced by nScale.
            oHDC.SetScaling(oHDC.DevicePixelsPerInchX * nScale / 1440,
                oHDC.DevicePixelsPerInchY * nScale / 1440);

            // Background mode 1 is TRANSPARENT, so text and hatched fills leave the background
            // uncovered.
            SetBkMode(oHDC.hDC, (void*)1);

            oExample.Paint(oHDC, 0, false, true, true, "");

            oHDC.EndPaint(this);

            return 0;
        }
        #endregion
    }
}
