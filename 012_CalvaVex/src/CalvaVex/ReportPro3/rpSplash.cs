using System.Runtime.InteropServices;
using Vulcan;
using CalvaVex.Classmate;

namespace CalvaVex.ReportPro3
{
    /// <summary>
    /// The rpSplash class.
    /// </summary>
    [StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public partial class rpSplash : cCustomControl
    {
        protected bool lModal;
        protected unsafe void* hLib;
        protected cBitmap oBitmap;

        /// <summary>rpSplash(oOwner, lModal): the title screen over the owner (a window or a window's handle).
        /// The splash at start hides itself after a few seconds; as the About box (lModal) it keeps its owner
        /// disabled until a key or a click ends it.</summary>
        public unsafe rpSplash(params __Usual[] args) : base(_Args(args))
        {
            lModal = args.Length > 1 && VulcanRTFuncs.Functions.IsLogic(args[1]) && (bool)args[1];
            oBitmap = new cBitmap(new cResourceID("RPSPLASHBMP"));
            if (oParent != null)
            {
                cBoundingBox oBox = oParent.CanvasArea;
                this.Origin = new cPoint(new __Usual[] { (__Usual)System.Math.Max(0, (oBox.Right - oBox.Left - 400) / 2), (__Usual)System.Math.Max(0, (oBox.Bottom - oBox.Top - 250) / 2) });
                if (lModal)
                {
                    oParent.Enabled = false;
                }
            }
            this.Show(1);
            if (!lModal)
            {
                this.SetTimer(3000u);
            }
        }

        // the owner as a window object, at the size of the title screen
        private static unsafe __Usual[] _Args(__Usual[] args)
        {
            __Usual uOwner = args != null && args.Length > 0 ? args[0] : __Usual._NIL;
            if (VulcanRTFuncs.Functions.IsPtr(uOwner))
            {
                uOwner = new __Usual((object)CalvaVex_Classmate_Gui.Functions.WindowObjectFromHandle((System.IntPtr)uOwner));
            }
            return new __Usual[] { uOwner, (__Usual)100, new cPoint(new __Usual[] { (__Usual)0, (__Usual)0 }), new cDimension(new __Usual[] { (__Usual)400, (__Usual)250 }) };
        }
        
        #region Methods
        public override int OnKeyDown(cKeyEvent oEvent)
        {
            this.EndWindow();

            return base.OnKeyDown(oEvent);
        }

        public override int OnDestroy(cEvent oEvent)
        {
            this.KillTimer();

            if (lModal)
            {
                oParent.Enabled = true;
            }

            return base.OnDestroy(oEvent);
        }

        public override int OnEraseBackground(cEvent oEvent)
        {
            return 1;
        }

        public override int OnMouseButtonDown(cMouseEvent oEvent)
        {
            this.EndWindow();

            return base.OnMouseButtonDown(oEvent);
        }

        public override int OnTimer(cEvent oEvent)
        {
            this.KillTimer();
            this.EndWindow();
            return 0;
        }
        #endregion
    }
}
