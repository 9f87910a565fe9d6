/*
 * A one-argument codeblock that is true when the given object's nBandType instance variable equals
 * -1.
 */
using Vulcan;
using static VulcanRTFuncs.Functions;

namespace Codeblocks
{
	internal sealed class NoBandTypeCodeblock : Codeblock
	{
		internal NoBandTypeCodeblock() : base(1)
		{
		}

		public override __Usual Eval(params __Usual[] _)
		{
			var __builder__ = this;
			return __builder__._Eval(_BlockArg(_, 0));
		}

		__Usual _Eval(__Usual x)
		{
			return (__Usual)(IVarGet(__Usual.ToObject(x), "nBandType") == (__Usual)(-1));
		}
	}
}
