using System;
using Vulcan;
using CalvaVex.ReportPro3;
using static VulcanRTFuncs.Functions;
using Array = Vulcan.__Array;
using Functions = WelnoRix.Functions;

namespace Codeblocks
{
    /// <summary>
    /// Appends its argument to the captured option list
    /// </summary>
    internal sealed class AddOptionBlock2 : Codeblock
    {
        private ChartOptions oOptions;

        internal AddOptionBlock2(ChartOptions oOptions) : base(1)
        {
            this.oOptions = oOptions;
        }

        public override __Usual Eval(params __Usual[] aArgs)
        {
            return AAdd(oOptions.aOptions, _BlockArg(aArgs, 0));
        }
    }

    /// <summary>
    /// Always evaluates to true
    /// </summary>
    internal sealed class AlwaysTrueBlock2 : Codeblock
    {
        internal AlwaysTrueBlock2() : base(0)
        {
        }

        public override __Usual Eval(params __Usual[] aArgs)
        {
            return true;
        }
    }

    /// <summary>
    /// Compares two report objects by their position
    /// </summary>
    internal sealed class CompareRectanglesBlock : Codeblock
    {
        internal CompareRectanglesBlock() : base(2)
        {
        }

        public override __Usual Eval(params __Usual[] aArgs)
        {
            rpRectangle oFirst = (rpRectangle)__Usual.ToObject(_BlockArg(aArgs, 0));
            rpRectangle oSecond = (rpRectangle)__Usual.ToObject(_BlockArg(aArgs, 1));
            return Functions.IsLeftOf(oFirst, oSecond);
        }
    }

    /// <summary>
    /// Checks whether a menu entry targets the same object as the selected option
    /// </summary>
    internal sealed class MatchesMenuItemBlock : Codeblock
    {
        private ElementOptions oOptions;

        internal MatchesMenuItemBlock(ElementOptions oOptions) : base(1)
        {
            this.oOptions = oOptions;
        }

        public override __Usual Eval(params __Usual[] aArgs)
        {
            Array aEntry = (Array)_BlockArg(aArgs, 0);
            return (__Usual)(aEntry.__GetElement(1) == oOptions.aOptions.__GetElement(new int[] { (int)oOptions.ElementIndex - 1, 1 }));
        }
    }

    /// <summary>
    /// Compares the first elements of two arrays
    /// </summary>
    internal sealed class CompareFirstLessBlock : Codeblock
    {
        internal CompareFirstLessBlock() : base(2)
        {
        }

        public override __Usual Eval(params __Usual[] aArgs)
        {
            Array aFirst = (Array)_BlockArg(aArgs, 0);
            Array aSecond = (Array)_BlockArg(aArgs, 1);
            return (__Usual)(aFirst.__GetElement(0) < aSecond.__GetElement(0));
        }
    }
}
