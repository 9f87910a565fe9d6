/*
 * A Codeblock whose Eval ignores any arguments and always returns true.
 */
using System.Runtime.InteropServices;
using Vulcan;

namespace Codeblocks
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    internal sealed class AlwaysTrueBlock3 : Codeblock
    {
        internal AlwaysTrueBlock3() : base(0)
        {
        }

        public override __Usual Eval(params __Usual[] args)
        {
            return (__Usual)true;
        }
    }
}
