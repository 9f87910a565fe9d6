/*
 * A one-argument codeblock that tests whether a file name equals FileState.cFile, ignoring letter
 * case.
 */
using Vulcan;
using WelnoRix;

namespace Codeblocks
{
	internal sealed class FileNameMatchCodeblock : Codeblock
	{
		FileState fileState;

		internal FileNameMatchCodeblock(FileState fileState) : base(1)
		{
			this.fileState = fileState;
		}

		public override __Usual Eval(params __Usual[] _)
		{
			var __builder__ = this;
			return __builder__._Eval(_BlockArg(_, 0));
		}

		__Usual _Eval(__Usual x)
		{
			// Both sides are upper-cased, so "report.rpt" matches "REPORT.RPT". The block reads
			// cFile on every call, not once at construction.
			return (__Usual)(VulcanRTFuncs.Functions.Upper((string)x) == VulcanRTFuncs.Functions.Upper(fileState.cFile));
		}
	}
}
