/*
 * cOleControl forwards late-bound property reads, property writes and unknown method calls to the
 * object returned by AutoObject, which here is the cOleAutoObject held in oAuto. Each handler
 * unpacks its Clipper-style argument list and passes it to __InternalSend under the handler's own
 * name, so the wrapped automation object does the real work.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;

namespace CalvaVex.Classmate
{
    //================================================================
    /// <summary>
    /// The cOleControl class.
    /// </summary>
    //================================================================
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class cOleControl : cOleSite
    {
        /// <summary>
        /// Backing store for AutoObject; while it is null, the forwarded calls have no target.
        /// </summary>
        protected cOleAutoObject oAuto;

        [ClipperCallingConvention(new string[] { "sName" })]
        public override __Usual NoIVarGet(params __Usual[] args)
        {
            __Usual sName = default(__Usual);
            if (args != null && args.Length > 0)
                sName = args[0];
            return VulcanRTFuncs.Functions.__InternalSend(__Usual.op_Implicit(this.AutoObject), "NoIVarGet", new __Usual[] { sName });
        }

        public override object AutoObject
        {
            get { return oAuto; }
        }

        [ClipperCallingConvention(new string[] { "sName", "uValue" })]
        public override void NoIVarPut(params __Usual[] args)
        {
            __Usual sName = default(__Usual);
            __Usual uValue = default(__Usual);
            if (args != null && args.Length > 0)
            {
                sName = args[0];
                if (args.Length > 1)
                    uValue = args[1];
            }
            VulcanRTFuncs.Functions.__InternalSend(__Usual.op_Implicit(this.AutoObject), "NoIVarPut", new __Usual[] { sName, uValue });
        }

        [ClipperCallingConvention(new string[] { })]
        public override __Usual NoMethod(params __Usual[] args)
        {
            // A null argument list is replaced by an empty array, so the target always receives an
            // array with the method name and arguments in their original order.
            return VulcanRTFuncs.Functions.__InternalSend(__Usual.op_Implicit(this.AutoObject), "NoMethod", args ?? new __Usual[0]);
        }

        public object oControlEventDisp;
        protected unsafe void* pControlEventDisp;
    }
}
