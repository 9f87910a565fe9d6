/*
 * Small codeblocks that either add named fields of the current record or fold two values into one.
 * The field sums take no arguments and fetch "sys", "col" and, in one variant, "row" each time
 * Eval runs, so the result depends on which record is current at that moment. The selectors and
 * combiners each read three arguments, two values and a flag, and return one of the values or
 * their sum. If the result is passed back in as the first argument, they work as running
 * aggregates.
 */
using System.Diagnostics;
using Vulcan;

namespace Codeblocks
{
    internal sealed class SysColumnSum : Codeblock
    {
        public override __Usual Eval(params __Usual[] d)
        {
            return this.Compute();
        }

        private __Usual Compute()
        {
            // The fields are added as __Usual values, so the result type follows whatever types
            // those fields hold.
            return VulcanRTFuncs.Functions.__FieldGet("sys") + VulcanRTFuncs.Functions.__FieldGet("col");
        }

        [DebuggerNonUserCode]
        internal SysColumnSum() : base(0)
        {
        }
    }

    internal sealed class RowSysColumnSum : Codeblock
    {
        public override __Usual Eval(params __Usual[] d)
        {
            return this.Compute();
        }

        private __Usual Compute()
        {
            return VulcanRTFuncs.Functions.__FieldGet("row") + VulcanRTFuncs.Functions.__FieldGet("sys") + VulcanRTFuncs.Functions.__FieldGet("col");
        }

        [DebuggerNonUserCode]
        internal RowSysColumnSum() : base(0)
        {
        }
    }

    internal sealed class MaxSelector : Codeblock
    {
        public override __Usual Eval(params __Usual[] d)
        {
            return this.Select(Codeblock._BlockArg(d, 0), Codeblock._BlockArg(d, 1), Codeblock._BlockArg(d, 2));
        }

        /// <summary>
        /// When lNew is true, x1 is dropped and x2 is returned unchanged. Otherwise the larger
        /// value wins: (3, 5, false) gives 5, and (7, 2, true) gives 2.
        /// </summary>
        private __Usual Select(__Usual x1, __Usual x2, __Usual lNew)
        {
            if ((bool)lNew)
            {
                return x2;
            }
            return x1 > x2 ? x1 : x2;
        }

        [DebuggerNonUserCode]
        internal MaxSelector() : base(3)
        {
        }
    }

    internal sealed class MinSelector : Codeblock
    {
        public override __Usual Eval(params __Usual[] d)
        {
            return this.Select(Codeblock._BlockArg(d, 0), Codeblock._BlockArg(d, 1), Codeblock._BlockArg(d, 2));
        }

        /// <summary>
        /// This works like MaxSelector with the comparison reversed: (3, 5, false) gives 3, and (7,
        /// 2, true) gives 2.
        /// </summary>
        private __Usual Select(__Usual x1, __Usual x2, __Usual lNew)
        {
            if ((bool)lNew)
            {
                return x2;
            }
            return x1 < x2 ? x1 : x2;
        }

        [DebuggerNonUserCode]
        internal MinSelector() : base(3)
        {
        }
    }

    internal sealed class AddBlock : Codeblock
    {
        public override __Usual Eval(params __Usual[] d)
        {
            return this.Combine(Codeblock._BlockArg(d, 0), Codeblock._BlockArg(d, 1), Codeblock._BlockArg(d, 2));
        }

        /// <summary>
        /// lNew is ignored, so a true flag does not restart the sum.
        /// </summary>
        private __Usual Combine(__Usual x1, __Usual x2, __Usual lNew)
        {
            return x1 + x2;
        }

        [DebuggerNonUserCode]
        internal AddBlock() : base(3)
        {
        }
    }

    internal sealed class FirstBlock : Codeblock
    {
        public override __Usual Eval(params __Usual[] d)
        {
            return this.Combine(Codeblock._BlockArg(d, 0), Codeblock._BlockArg(d, 1), Codeblock._BlockArg(d, 2));
        }

        /// <summary>
        /// x1 is always returned, so if the result is fed back as x1, the first value passed in
        /// survives every later call.
        /// </summary>
        private __Usual Combine(__Usual x1, __Usual x2, __Usual lNew)
        {
            return x1;
        }

        [DebuggerNonUserCode]
        internal FirstBlock() : base(3)
        {
        }
    }
}
