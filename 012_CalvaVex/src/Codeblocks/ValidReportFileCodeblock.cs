/*
 * A one-argument codeblock that accepts a file name when it passes as a report file or as a report
 * archive file.
 */
using Vulcan;

namespace Codeblocks
{
	internal sealed class ValidReportFileCodeblock : Codeblock
	{
		internal ValidReportFileCodeblock() : base(1)
		{
		}

		public override __Usual Eval(params __Usual[] _)
		{
			var __builder__ = this;
			return __builder__._Eval(_BlockArg(_, 0));
		}

		__Usual _Eval(__Usual x)
		{
			// The archive check runs only when the plain report-file check returns false.
			return (__Usual)(WelnoRix.Functions.ValidReportFile((string)x, false) || WelnoRix.Functions.ValidReportArchiveFile((string)x, true));
		}
	}
}
