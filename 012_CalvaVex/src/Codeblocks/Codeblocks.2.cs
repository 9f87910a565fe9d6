/*
 * Small compiled code blocks that the report classes pass to AEval and similar array functions.
 * The collecting blocks hold a list object shared with the caller and append every argument they
 * receive to it, so a loop such as rpTitleSection.Fields can merge many sections' arrays into one.
 * The band blocks test one band object whose instance variables are read by name through IVarGet.
 * The remaining blocks ignore their arguments and return a constant true or 0.
 */
using Vulcan;
using CalvaVex.ReportPro3;
using static VulcanRTFuncs.Functions;

namespace Codeblocks
{
    internal sealed class FieldCollectBlock : Codeblock
    {
        private FieldList oFieldList;

        /// <summary>
        /// base(1) declares one parameter; because the holder is shared, its array keeps growing
        /// across all calls made with this block.
        /// </summary>
        internal FieldCollectBlock(FieldList oFieldList) : base(1)
        {
            this.oFieldList = oFieldList;
        }

        public override __Usual Eval(params __Usual[] aArgs)
        {
            // _BlockArg takes the first argument, here one element of the array being evaluated;
            // AAdd appends it to the holder's array and returns it.
            return AAdd(oFieldList.Fields, Codeblock._BlockArg(aArgs, 0));
        }
    }

    internal sealed class TableCollectBlock : Codeblock
    {
        private TableList oTableList;

        internal TableCollectBlock(TableList oTableList) : base(1)
        {
            this.oTableList = oTableList;
        }

        public override __Usual Eval(params __Usual[] aArgs)
        {
            return AAdd(oTableList.aTables, Codeblock._BlockArg(aArgs, 0));
        }
    }

    internal sealed class VariableCollectBlock : Codeblock
    {
        private VariableRegistry oRegistry;

        internal VariableCollectBlock(VariableRegistry oRegistry) : base(1)
        {
            this.oRegistry = oRegistry;
        }

        public override __Usual Eval(params __Usual[] aArgs)
        {
            return AAdd(oRegistry.aVars, Codeblock._BlockArg(aArgs, 0));
        }
    }

    internal sealed class AlwaysTrueBlock : Codeblock
    {
        /// <summary>
        /// Declares no parameters and returns true for any call, whatever is passed.
        /// </summary>
        internal AlwaysTrueBlock() : base(0)
        {
        }

        public override __Usual Eval(params __Usual[] aArgs)
        {
            return (__Usual)true;
        }
    }

    internal sealed class BandCaptionMatchBlock : Codeblock
    {
        private OldNameHolder oNames;

        internal BandCaptionMatchBlock(OldNameHolder oNames) : base(1)
        {
            this.oNames = oNames;
        }

        public override __Usual Eval(params __Usual[] aArgs)
        {
            __Usual uBand = Codeblock._BlockArg(aArgs, 0);
            // Reads cCaption by name, trims and upper-cases it and compares it with cOld, so cOld
            // must already be upper-case and trimmed; e.g. caption " Header " matches cOld
            // "HEADER".
            return (__Usual)(Upper(AllTrim((string)IVarGet(__Usual.ToObject(uBand), "cCaption"))) == oNames.cOld);
        }
    }

    internal sealed class BandCaptionMatchAltBlock : Codeblock
    {
        private OldNameHolder oNames;

        internal BandCaptionMatchAltBlock(OldNameHolder oNames) : base(1)
        {
            this.oNames = oNames;
        }

        public override __Usual Eval(params __Usual[] aArgs)
        {
            __Usual uBand = Codeblock._BlockArg(aArgs, 0);
            // Same test as BandCaptionMatchBlock.
            return (__Usual)(Upper(AllTrim((string)IVarGet(__Usual.ToObject(uBand), "cCaption"))) == oNames.cOld);
        }
    }

    internal sealed class BandTypeUnsetBlock : Codeblock
    {
        internal BandTypeUnsetBlock() : base(1)
        {
        }

        public override __Usual Eval(params __Usual[] aArgs)
        {
            __Usual uBand = Codeblock._BlockArg(aArgs, 0);
            // True when the band's nBandType, read by name, equals -1.
            return (__Usual)(IVarGet(__Usual.ToObject(uBand), "nBandType") == (__Usual)(-1));
        }
    }

    internal sealed class AlwaysTrueAltBlock : Codeblock
    {
        internal AlwaysTrueAltBlock() : base(0)
        {
        }

        public override __Usual Eval(params __Usual[] aArgs)
        {
            return (__Usual)true;
        }
    }

    internal sealed class AlwaysTrueSecondBlock : Codeblock
    {
        internal AlwaysTrueSecondBlock() : base(0)
        {
        }

        public override __Usual Eval(params __Usual[] aArgs)
        {
            return (__Usual)true;
        }
    }

    internal sealed class AlwaysTrueThirdBlock : Codeblock
    {
        internal AlwaysTrueThirdBlock() : base(0)
        {
        }

        public override __Usual Eval(params __Usual[] aArgs)
        {
            return (__Usual)true;
        }
    }

    internal sealed class OptionCollectBlock : Codeblock
    {
        private TableOptions oOptions;

        internal OptionCollectBlock(TableOptions oOptions) : base(1)
        {
            this.oOptions = oOptions;
        }

        public override __Usual Eval(params __Usual[] aArgs)
        {
            // Appends each argument to the aOptions array of the shared TableOptions holder.
            return AAdd(oOptions.aOptions, Codeblock._BlockArg(aArgs, 0));
        }
    }

    /// <summary>{|| 0}: the value of graph column value 1 when its expression does not compile.</summary>
    internal sealed class ZeroBlockOne : Codeblock
    {
        internal ZeroBlockOne() : base(0)
        {
        }

        public override __Usual Eval(params __Usual[] aArgs)
        {
            // Any arguments passed in are ignored.
            return (__Usual)0;
        }
    }

    /// <summary>{|| 0}: the value of graph column value 2 when its expression does not compile.</summary>
    internal sealed class ZeroBlockTwo : Codeblock
    {
        internal ZeroBlockTwo() : base(0)
        {
        }

        public override __Usual Eval(params __Usual[] aArgs)
        {
            return (__Usual)0;
        }
    }

    /// <summary>{|| 0}: the value of graph column value 3 when its expression does not compile.</summary>
    internal sealed class ZeroBlockThree : Codeblock
    {
        internal ZeroBlockThree() : base(0)
        {
        }

        public override __Usual Eval(params __Usual[] aArgs)
        {
            return (__Usual)0;
        }
    }

    /// <summary>{|| 0}: the value of graph column value 4 when its expression does not compile.</summary>
    internal sealed class ZeroBlockFour : Codeblock
    {
        internal ZeroBlockFour() : base(0)
        {
        }

        public override __Usual Eval(params __Usual[] aArgs)
        {
            return (__Usual)0;
        }
    }
}
