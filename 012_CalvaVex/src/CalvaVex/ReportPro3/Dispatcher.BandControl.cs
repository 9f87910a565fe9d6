using System.Runtime.InteropServices;
using Vulcan;
using CalvaVex.Classmate;
using static VeltaTro.Functions;

namespace CalvaVex.ReportPro3
{
    /// <summary>
    /// The rpBandControl class.
    /// </summary>
    [StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public class rpBandControl : cTextControl
    {
        private const uint WM_NCHITTEST = 0x0084;

        protected rpDesigner oDesigner;
        protected rpBand oBand;

        /// <summary>rpBandControl(oDesigner, oBand, nID): the band's handle in the report window.</summary>
        public rpBandControl(params __Usual[] args) : base(new __Usual[] { args[0], args[2] })
        {
            oDesigner = __Usual.ToObject(args[0]) as rpDesigner;
            oBand = __Usual.ToObject(args[1]) as rpBand;
        }

        #region Methods
        public override bool Destroy()
        {
            oDesigner = null;
            oBand = null;
            return base.Destroy();
        }

        /// <summary>
        /// Handle any event that occurs for the window.
        /// </summary>
        /// <param name="oEvent">The event object</param>
        /// <returns>Dispatch handler return code</returns>
        public override unsafe int Dispatch(cEvent oEvent)
        {
            int nResult = 0;
            switch (oEvent.uMsg)
            {
                case WM_NCHITTEST:
                    {
                        nResult = DefWindowProc(oEvent.hWnd, oEvent.uMsg, oEvent.wParam, oEvent.lParam);
                    }
                    break;
                default:
                    {
                        nResult = base.Dispatch(oEvent);
                    }
                    break;
            }
            return nResult;
        }

        /// <summary>
        /// Handle context menu events.
        /// </summary>
        /// <param name="oEvent">The event object</param>
        /// <returns>Dispatch handler return code</returns>
        public override int OnContextMenu(cEvent oEvent)
        {
            oBand.DisplayMenu(null);
            return 0;
        }
        #endregion
    }
}
