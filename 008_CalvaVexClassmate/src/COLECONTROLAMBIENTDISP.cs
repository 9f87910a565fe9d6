/*
 * Receives IDispatch::Invoke calls for a control's ambient properties and hands each one, with
 * every argument unchanged, to the owning cOleControl's OnAmbients_Invoke, returning that result
 * as the call's status code.
 */
using System.Runtime.InteropServices;
using Vulcan.VO;

namespace CalvaVex.Classmate
{
    //================================================================
    /// <summary>
    /// The cOleControlAmbientDisp class.
    /// </summary>
    //================================================================
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class cOleControlAmbientDisp
    {
        public virtual unsafe int Invoke(int nDISPID, cGUID* sRIID, uint nLCID, ushort wFlags,
            _winDISPPARAMS* sDispParams, _winVARIANTARG* sVarResult, _winEXCEPINFO* sExcepInfo, uint* pArgErr)
        {
            return oSite.OnAmbients_Invoke(nDISPID, sRIID, nLCID, wFlags, sDispParams, sVarResult, sExcepInfo, pArgErr);
        }

        /// <summary>
        /// Nothing in this class assigns this field, so it must be set before Invoke is called.
        /// </summary>
        protected cOleControl oSite;
    }
}
