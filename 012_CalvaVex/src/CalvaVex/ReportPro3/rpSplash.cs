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
            this.Hide();
            return 0;
        }
        #endregion
    }
}
