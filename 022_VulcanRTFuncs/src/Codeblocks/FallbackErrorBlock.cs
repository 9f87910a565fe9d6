/*
 * A one-parameter codeblock with the same body as DefErrorBlock: its first argument is cast to
 * Error and handed to DefError, and Eval returns the result.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
namespace Codeblocks
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	internal sealed class FallbackErrorBlock : Codeblock
	{
		public override __Usual Eval(params __Usual[] a)
		{
			return this.Evaluate(Codeblock._BlockArg(a, 0));
		}

		private __Usual Evaluate(__Usual e)
		{
			return VulcanRTFuncs.Functions.DefError((Error)__Usual.ToObject(e));
		}

		[DebuggerNonUserCode]
		internal FallbackErrorBlock() : base(1)
		{
		}
	}
}
