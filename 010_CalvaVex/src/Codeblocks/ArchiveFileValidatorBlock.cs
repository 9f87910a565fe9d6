/*
 * A one-argument codeblock that casts its argument to string and returns ValidReportArchiveFile's
 * result for that file, with true as the second argument.
 */
using System.Diagnostics;

using Vulcan;

namespace Codeblocks
{
	internal sealed class ArchiveFileValidatorBlock : Codeblock
	{
		[DebuggerNonUserCode]
		internal ArchiveFileValidatorBlock() : base(1)
		{
		}

		public override __Usual Eval(params __Usual[] args)
		{
			return Validate(Codeblock._BlockArg(args, 0));
		}

		private __Usual Validate(__Usual cFile)
		{
			return WelnoRix.Functions.ValidReportArchiveFile((string)cFile, true);
		}
	}
}
