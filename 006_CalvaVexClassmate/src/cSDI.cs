using System;
using System.Runtime.InteropServices;
using VeltaTro;
using Vulcan.Internal;

namespace CalvaVex.Classmate
{
    /// <summary>
    /// The cSDI class.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public unsafe class cSDI : cWindow
    {
        protected void* hLastFocusedControl;

        /// <summary>A top-level window (hidden until Show); its owner is the first argument, if any.</summary>
        public cSDI(params Vulcan.__Usual[] args) : base(args)
        {
            _CreateWindow(0u, CalvaVex_Classmate_Gui.Functions.__WindowClassName, "", 0x00CF0000u | 0x02000000u,   // WS_OVERLAPPEDWINDOW | WS_CLIPCHILDREN
                unchecked((int)0x80000000), 0, unchecked((int)0x80000000), 0, (void*)this.ParenthWnd, null);
        }

        ///<summary>
        /// Invoked by the system when the SDI Window is destroyed.
        ///</summary>
        ///<param name="oEvent">
        /// A <see cref="cEvent" /> object.
        ///</param>
        ///<returns>
        /// A <see cref="System.Int32" /> value.
        ///</returns>
        public override int OnDestroy(cEvent oEvent)
        {
            Functions.PostQuitMessage(0);
            return base.OnDestroy(oEvent);
        }


        /// <inheritdoc />
        public override bool Show(int nShowState)
        {
            AlignControls();
            base.Show(nShowState);

            if (nShowState == 1)
            {
                Functions.SetForegroundWindow((void*)hWnd);
                Functions.SetFocus((void*)hWnd);
            }

            return true;
        }


    }
}
