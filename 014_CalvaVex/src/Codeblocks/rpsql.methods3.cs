/*
 * Small runtime codeblocks. One appends its single argument to the list held by a SqlParamBag. The
 * others take no arguments and return a fixed true or NIL.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;
using Vulcan;
using RT = VulcanRTFuncs.Functions;

namespace Codeblocks
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    internal sealed class AddToListBlock : Vulcan.Codeblock
    {
        private CalvaVex.ReportPro3.SqlParamBag oBag;

        /// <summary>
        /// Returns what RT.AAdd returns. The bag is captured at construction, so every evaluation
        /// adds to the same list.
        /// </summary>
        public override Vulcan.__Usual Eval(params Vulcan.__Usual[] args)
        {
            return RT.AAdd(oBag.aList, Vulcan.Codeblock._BlockArg(args, 0));
        }

        /// <summary>
        /// Passes 1 to the base constructor, matching the one argument Eval reads.
        /// </summary>
        [DebuggerNonUserCode]
        internal AddToListBlock(CalvaVex.ReportPro3.SqlParamBag oBag) : base(1)
        {
            this.oBag = oBag;
        }
    }

    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    internal sealed class TrueBlock : Vulcan.Codeblock
    {
        public override Vulcan.__Usual Eval(params Vulcan.__Usual[] args)
        {
            return (Vulcan.__Usual)true;
        }

        [DebuggerNonUserCode]
        internal TrueBlock() : base(0)
        {
        }
    }

    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    internal sealed class NilBlock : Vulcan.Codeblock
    {
        public override Vulcan.__Usual Eval(params Vulcan.__Usual[] args)
        {
            return Vulcan.__Usual._NIL;
        }

        [DebuggerNonUserCode]
        internal NilBlock() : base(0)
        {
        }
    }

    /// <summary>
    /// Behaves the same as TrueBlock: it takes no arguments and always returns true.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    internal sealed class TrueFlagBlock : Vulcan.Codeblock
    {
        public override Vulcan.__Usual Eval(params Vulcan.__Usual[] args)
        {
            return (Vulcan.__Usual)true;
        }

        [DebuggerNonUserCode]
        internal TrueFlagBlock() : base(0)
        {
        }
    }
}
