/*
 * Codeblock declared with one parameter whose Eval takes the first argument through _BlockArg,
 * casts it to string and returns what ValidReportArchiveFile reports for it, always passing true
 * as the second argument.
 */
using Vulcan;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Codeblocks
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    internal sealed class ReportArchiveValidator : Codeblock
    {
        [DebuggerNonUserCode]
        internal ReportArchiveValidator() : base(1)
        {
        }

        public override __Usual Eval(params __Usual[] _Args)
        {
            ReportArchiveValidator validator = this;
            return validator.Validate(Codeblock._BlockArg(_Args, 0));
        }

        private __Usual Validate(__Usual u)
        {
            return WelnoRix.Functions.ValidReportArchiveFile((string)u, true);
        }
    }
}
