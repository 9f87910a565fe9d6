/*
 * Single-argument codeblock that is true when its string argument is a valid report file or report
 * archive. OpenReport_Replaced uses it as its file dialog's validator.
 */
using Vulcan;

namespace Codeblocks
{
	internal sealed class ReportFileOrArchiveBlock : Codeblock
	{
		public override __Usual Eval(params __Usual[] n)
		{
			ReportFileOrArchiveBlock s = this;
			return s.IsValidFile(_BlockArg(n, 0));
		}

		private __Usual IsValidFile(__Usual x)
		{
			return (__Usual)(WelnoRix.Functions.ValidReportFile((string)x, false) || WelnoRix.Functions.ValidReportArchiveFile((string)x, true));
		}

		internal ReportFileOrArchiveBlock() : base(1)
		{
		}
	}
}
