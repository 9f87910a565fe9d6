/*
 * Defines fixed codeblocks, each a sealed Codeblock subclass with its own Eval. The break blocks
 * read argument 0 through _BlockArg and return whatever Functions._Break gives back for it. The
 * condition and true blocks ignore their arguments and always return true. Each class passes 1 or
 * 0 to the base constructor, matching whether its Eval reads an argument.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using Error=Vulcan.Error;
using Vulcan;
using VulcanRTFuncs;
using CodeBlock=Vulcan.Codeblock;

namespace Codeblocks
{
    /// <summary>Optimized Codeblock for optimal function references.</summary>
	[StructLayout(LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	internal sealed class BreakBlock1:Vulcan.Codeblock
	{
		/// <summary>
		/// Only argument 0 is used, and any further arguments are ignored.
		/// </summary>
		public override __Usual  Eval(params __Usual[] a)
		{
            return this.BreakArg(Vulcan.Codeblock._BlockArg(a, 0));
		}

		private __Usual  BreakArg(__Usual  o)
		{
			return Functions._Break(o);
		}

		/// <summary>
		/// Base argument 1 matches the single argument Eval reads.
		/// </summary>
		internal BreakBlock1() : base(1)
		{
		}
	}

    /// <summary>Optimized Codeblock for optimal function references.</summary>
	[StructLayout(LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	internal sealed class BreakBlock2:Vulcan.Codeblock
	{
		/// <summary>
		/// Same path as BreakBlock1: argument 0 goes through BreakArg to _Break.
		/// </summary>
		public override __Usual  Eval(params __Usual[] a)
		{
            return this.BreakArg(Vulcan.Codeblock._BlockArg(a, 0));
		}

		private __Usual  BreakArg(__Usual  o)
		{
			return Functions._Break(o);
		}

		internal BreakBlock2() : base(1)
		{
		}
	}

    /// <summary>Optimized Codeblock for optimal function references.</summary>
	[StructLayout(LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	internal sealed class ErrorCodeblock:Vulcan.Codeblock
	{
		/// <summary>
		/// Despite the name, this follows the same single-argument path as the break blocks.
		/// </summary>
		public override __Usual  Eval(params __Usual[] a)
		{
            return this.BreakArg(Vulcan.Codeblock._BlockArg(a, 0));
		}

		private __Usual  BreakArg(__Usual  o)
		{
			return Functions._Break(o);
		}

		/// <summary>
		/// Declares one argument, like the break blocks.
		/// </summary>
		internal ErrorCodeblock() : base(1)
		{
		}
	}

    /// <summary>Optimized Codeblock for optimal function references.</summary>
	[StructLayout(LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	internal sealed class CopyErrorBlock:Vulcan.Codeblock
	{
		/// <summary>
		/// Argument 0 is handed to _Break unchanged and its result returned.
		/// </summary>
		public override __Usual  Eval(params __Usual[] a)
		{
            return this.BreakArg(Vulcan.Codeblock._BlockArg(a, 0));
		}

		private __Usual  BreakArg(__Usual  o)
		{
			return Functions._Break(o);
		}

		internal CopyErrorBlock() : base(1)
		{
		}
	}

    /// <summary>Optimized Codeblock for optimal function references.</summary>
	[StructLayout(LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	internal sealed class DelimCopyErrorBlock:Vulcan.Codeblock
	{
		/// <summary>
		/// Same single-argument path: the first argument goes to _Break.
		/// </summary>
		public override __Usual  Eval(params __Usual[] a)
		{
            return this.BreakArg(Vulcan.Codeblock._BlockArg(a, 0));
		}

		private __Usual  BreakArg(__Usual  o)
		{
			return Functions._Break(o);
		}

		internal DelimCopyErrorBlock() : base(1)
		{
		}
	}

    /// <summary>Optimized Codeblock for optimal function references.</summary>
	[StructLayout(LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	internal sealed class SdfCopyErrorBlock:Vulcan.Codeblock
	{
		/// <summary>
		/// Identical in behavior to CopyErrorBlock.
		/// </summary>
		public override __Usual  Eval(params __Usual[] a)
		{
            return this.BreakArg(Vulcan.Codeblock._BlockArg(a, 0));
		}

		private __Usual  BreakArg(__Usual  o)
		{
			return Functions._Break(o);
		}

		internal SdfCopyErrorBlock() : base(1)
		{
		}
	}

    /// <summary>Optimized Codeblock for optimal function references.</summary>
	[StructLayout(LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	internal sealed class XStructCopyErrorBlock:Vulcan.Codeblock
	{
		/// <summary>
		/// Argument 0 goes to _Break, and its result is the block's value.
		/// </summary>
		public override __Usual  Eval(params __Usual[] a)
		{
            return this.BreakArg(Vulcan.Codeblock._BlockArg(a, 0));
		}

		private __Usual  BreakArg(__Usual  o)
		{
			return Functions._Break(o);
		}

		internal XStructCopyErrorBlock() : base(1)
		{
		}
	}

    /// <summary>Optimized Codeblock for optimal function references.</summary>
	[StructLayout(LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	internal sealed class JoinDefaultCondition:Vulcan.Codeblock
	{
		/// <summary>
		/// Ignores any arguments and always yields true, so used as a condition it never rejects.
		/// </summary>
		public override __Usual  Eval(params __Usual[] a)
		{
			return this.ReturnTrue();
		}

		private __Usual  ReturnTrue()
		{
			
			// The bool converts implicitly to __Usual on return.
			return true;
		}

		/// <summary>
		/// Base argument 0 because Eval reads no arguments.
		/// </summary>
		internal JoinDefaultCondition() : base(0)
		{
		}
	}

    /// <summary>Optimized Codeblock for optimal function references.</summary>
	[StructLayout(LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	internal sealed class JoinErrorBlock:Vulcan.Codeblock
	{
		public override __Usual  Eval(params __Usual[] a)
		{
            return this.BreakArg(Vulcan.Codeblock._BlockArg(a, 0));
		}

		private __Usual  BreakArg(__Usual  o)
		{
			return Functions._Break(o);
		}

		internal JoinErrorBlock() : base(1)
		{
		}
	}

    /// <summary>Optimized Codeblock for optimal function references.</summary>
	[StructLayout(LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	internal sealed class LocateDefaultCondition:Vulcan.Codeblock
	{
		/// <summary>
		/// Same as JoinDefaultCondition: always true, arguments ignored.
		/// </summary>
		public override __Usual  Eval(params __Usual[] a)
		{
			return this.ReturnTrue();
		}

		private __Usual  ReturnTrue()
		{
			
			return true;
		}

		/// <summary>
		/// Declares no arguments.
		/// </summary>
		internal LocateDefaultCondition() : base(0)
		{
		}
	}

    /// <summary>Optimized Codeblock for optimal function references.</summary>
	[StructLayout(LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	internal sealed class BreakBlock9:Vulcan.Codeblock
	{
		/// <summary>
		/// Same single-argument path to _Break as BreakBlock1.
		/// </summary>
		public override __Usual  Eval(params __Usual[] a)
		{
            return this.BreakArg(Vulcan.Codeblock._BlockArg(a, 0));
		}

		private __Usual  BreakArg(__Usual  o)
		{
			return Functions._Break(o);
		}

		internal BreakBlock9() : base(1)
		{
		}
	}

    /// <summary>Optimized Codeblock for optimal function references.</summary>
	[StructLayout(LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	internal sealed class TrueBlock3:Vulcan.Codeblock
	{
		/// <summary>
		/// Always true, whatever arguments are passed.
		/// </summary>
		public override __Usual  Eval(params __Usual[] a)
		{
			return this.ReturnTrue();
		}

		private __Usual  ReturnTrue()
		{
			
			return true;
		}

		internal TrueBlock3() : base(0)
		{
		}
	}

    /// <summary>Optimized Codeblock for optimal function references.</summary>
	[StructLayout(LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	internal sealed class TrueBlock4:Vulcan.Codeblock
	{
		/// <summary>
		/// Same as TrueBlock3.
		/// </summary>
		public override __Usual  Eval(params __Usual[] a)
		{
			return this.ReturnTrue();
		}

		private __Usual  ReturnTrue()
		{
			
			return true;
		}

		internal TrueBlock4() : base(0)
		{
		}
	}

    /// <summary>Optimized Codeblock for optimal function references.</summary>
	[StructLayout(LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	internal sealed class BreakBlock10:Vulcan.Codeblock
	{
		/// <summary>
		/// Argument 0 goes to _Break, and the rest are ignored.
		/// </summary>
		public override __Usual  Eval(params __Usual[] a)
		{
            return this.BreakArg(Vulcan.Codeblock._BlockArg(a, 0));
		}

		private __Usual  BreakArg(__Usual  o)
		{
			return Functions._Break(o);
		}

		internal BreakBlock10() : base(1)
		{
		}
	}

    /// <summary>Optimized Codeblock for optimal function references.</summary>
	[StructLayout(LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	internal sealed class BreakBlock11:Vulcan.Codeblock
	{
		/// <summary>
		/// Last of the break blocks, with the same path: argument 0 goes to _Break and its result
		/// is returned.
		/// </summary>
		public override __Usual  Eval(params __Usual[] a)
		{
            return this.BreakArg(Vulcan.Codeblock._BlockArg(a, 0));
		}

		private __Usual  BreakArg(__Usual  o)
		{
			return Functions._Break(o);
		}

		/// <summary>
		/// Declares one argument, matching the one Eval reads.
		/// </summary>
		internal BreakBlock11() : base(1)
		{
		}
	}
}
