/*
 * DllCheckBlock is a one-argument codeblock. Eval takes the first block argument as an array and
 * compares that array's first element with the DLL name held in its DllContext, returning the
 * result. The remaining classes are plain holders, each carrying a single public field.
 */
using Vulcan;

namespace Codeblocks
{
    internal sealed class DllCheckBlock : Vulcan.Codeblock
    {
        private PririZa.DllContext context;

        internal DllCheckBlock(PririZa.DllContext context) : base(1)
        {
            this.context = context;
        }

        public override __Usual Eval(params __Usual[] args)
        {
            // _BlockArg(args, 0) picks out the first block argument.
            return IsSameDll(Codeblock._BlockArg(args, 0));
        }

        private __Usual IsSameDll(__Usual entry)
        {
            // The comparison uses __Usual equality between the array's first element and the
            // context's name converted to __Usual.
            return ((__Array)entry).__GetElement(0) == (__Usual)context.DllName;
        }
    }
}

namespace PririZa
{
    internal sealed class DllContext
    {
        public string DllName;
    }
}

namespace CalvaVex.ReportPro3
{
    internal sealed class AliasContext
    {
        public string cAlias;
    }

    internal sealed class WindowContext
    {
        public CalvaVex.Classmate.cWindow oWindow;
    }

    internal sealed class WindowHolder
    {
        public CalvaVex.Classmate.cWindow oWindow;
    }

    internal sealed class UsualWindowContext
    {
        public Vulcan.__Usual oWindow;
    }

    internal sealed class AreaContext
    {
        public uint nArea;
    }

    internal sealed class WorkAreaContext
    {
        public uint nArea;
    }
}
