/*
 * Three one-argument codeblocks. Two return whether their argument is an instance of the class
 * named RPFIXEDFIELD. The third appends its argument to the options array of the ReportOptions
 * given at construction.
 */
using Vulcan;
using CalvaVex.ReportPro3;

namespace Codeblocks
{
	internal sealed class FixedFieldTypeBlock : Codeblock
	{
		public override __Usual Eval(params __Usual[] n)
		{
			FixedFieldTypeBlock s = this;
			return s.IsFixedField(_BlockArg(n, 0));
		}

		private __Usual IsFixedField(__Usual x)
		{
			// The argument is unwrapped to an object before the class-name test.
			return (__Usual)VulcanRTFuncs.Functions.IsInstanceOf((object)__Usual.ToObject(x), "RPFIXEDFIELD");
		}

		internal FixedFieldTypeBlock() : base(1)
		{
		}
	}

	internal sealed class FixedFieldTypeCheckBlock : Codeblock
	{
		public override __Usual Eval(params __Usual[] n)
		{
			FixedFieldTypeCheckBlock s = this;
			return s.IsFixedField(_BlockArg(n, 0));
		}

		private __Usual IsFixedField(__Usual x)
		{
			return (__Usual)VulcanRTFuncs.Functions.IsInstanceOf((object)__Usual.ToObject(x), "RPFIXEDFIELD");
		}

		internal FixedFieldTypeCheckBlock() : base(1)
		{
		}
	}

	internal sealed class AddOptionBlock : Codeblock
	{
		private ReportOptions oOptions;

		public override __Usual Eval(params __Usual[] n)
		{
			AddOptionBlock s = this;
			return s.AddOption(_BlockArg(n, 0));
		}

		private __Usual AddOption(__Usual x)
		{
			// Returns AAdd's result, the appended value; the array held by oOptions.aOptions grows
			// by one element.
			return VulcanRTFuncs.Functions.AAdd(oOptions.aOptions, x);
		}

		internal AddOptionBlock(ReportOptions n) : base(1)
		{
			oOptions = n;
		}
	}
}
