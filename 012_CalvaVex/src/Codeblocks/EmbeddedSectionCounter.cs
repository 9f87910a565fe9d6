/*
 * A one-argument codeblock that numbers top-level, non-embedded report sections. It does this by
 * incrementing a RecordCounter that it shares with its creator.
 */
using Vulcan;
using CalvaVex.ReportPro3;
using static VulcanRTFuncs.Functions;

namespace Codeblocks
{
	internal sealed class EmbeddedSectionCounter : Codeblock
	{
		RecordCounter counter;

		internal EmbeddedSectionCounter(RecordCounter counter) : base(1)
		{
			this.counter = counter;
		}

		public override __Usual Eval(params __Usual[] _)
		{
			var __builder__ = this;
			return __builder__._Eval(_BlockArg(_, 0));
		}

		__Usual _Eval(__Usual x)
		{
			__Usual result;
			// The section must have no parent section and must not be an embedded or embedded-CT
			// section. For example, with three qualifying sections the block returns 1, then 2,
			// then 3.
			if (IVarGet(__Usual.ToObject(x), "oParSection") == __Usual.op_Implicit((object)null) && !IsInstanceOf(__Usual.ToObject(x), "RPEMBEDDEDSECTION") && !IsInstanceOf(__Usual.ToObject(x), "RPEMBEDDEDCTSECTION"))
			{
				counter.nCount = counter.nCount + 1u;
				result = (__Usual)counter.nCount;
			}
			else
			{
				// Sections that don't qualify leave the count unchanged and yield NIL.
				result = __Usual._NIL;
			}
			return result;
		}
	}
}
