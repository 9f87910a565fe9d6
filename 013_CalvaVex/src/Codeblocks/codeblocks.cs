/*
 * Fixed codeblocks for the Vulcan runtime, each overriding Eval and forwarding to a private
 * method. Four of them ignore their arguments and always return true. AliasMatchBlock tests
 * whether the first element of the array it receives equals the alias held in its AliasContext.
 */
using System.Diagnostics;
using Vulcan;

namespace Codeblocks
{
	[DebuggerNonUserCode]
	internal sealed class AlwaysTrueBlock : Codeblock
	{
		public override __Usual Eval(params __Usual[] args)
		{
			AlwaysTrueBlock block = this;
			return block.Evaluate();
		}

		private __Usual Evaluate()
		{
			return true;
		}

		/// <summary>
		/// Passes 0 to the base constructor, while AliasMatchBlock passes 1, matching how many
		/// arguments each one reads.
		/// </summary>
		[DebuggerHidden]
		internal AlwaysTrueBlock() : base(0)
		{
		}
	}


	[DebuggerNonUserCode]
	internal sealed class AliasMatchBlock : Codeblock
	{
		private CalvaVex.ReportPro3.AliasContext context;

		/// <summary>
		/// The first block argument must be an array; the result is a logical value from comparing
		/// its first element with context.cAlias.
		/// </summary>
		public override __Usual Eval(params __Usual[] args)
		{
			AliasMatchBlock block = this;
			return block.MatchesAlias(_BlockArg(args, 0));
		}

		private __Usual MatchesAlias(__Usual entry)
		{
			return (((__Array)entry).__GetElement(0) == (__Usual)context.cAlias);
		}

		[DebuggerHidden]
		internal AliasMatchBlock(CalvaVex.ReportPro3.AliasContext aliasContext) : base(1)
		{
			// Each Eval reads cAlias from this context at call time.
			context = aliasContext;
		}
	}


	[DebuggerNonUserCode]
	internal sealed class AlwaysTrueCheckBlock : Codeblock
	{
		public override __Usual Eval(params __Usual[] args)
		{
			AlwaysTrueCheckBlock block = this;
			return block.Evaluate();
		}

		private __Usual Evaluate()
		{
			return true;
		}

		[DebuggerHidden]
		internal AlwaysTrueCheckBlock() : base(0)
		{
		}
	}

	[DebuggerNonUserCode]
	internal sealed class AlwaysTrueGuardBlock : Codeblock
	{
		public override __Usual Eval(params __Usual[] args)
		{
			AlwaysTrueGuardBlock block = this;
			return block.Evaluate();
		}

		private __Usual Evaluate()
		{
			return true;
		}

		[DebuggerHidden]
		internal AlwaysTrueGuardBlock() : base(0)
		{
		}
	}


	[DebuggerNonUserCode]
	internal sealed class AlwaysTrueFlagBlock : Codeblock
	{
		public override __Usual Eval(params __Usual[] args)
		{
			AlwaysTrueFlagBlock block = this;
			return block.Evaluate();
		}

		private __Usual Evaluate()
		{
			return true;
		}

		[DebuggerHidden]
		internal AlwaysTrueFlagBlock() : base(0)
		{
		}
	}



	[DebuggerNonUserCode]
	internal sealed class AlwaysTrueTestBlock : Codeblock
	{
		public override __Usual Eval(params __Usual[] args)
		{
			AlwaysTrueTestBlock block = this;
			return block.Evaluate();
		}

		private __Usual Evaluate()
		{
			return true;
		}

		[DebuggerHidden]
		internal AlwaysTrueTestBlock() : base(0)
		{
		}
	}

}
