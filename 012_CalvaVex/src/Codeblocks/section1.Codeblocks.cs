/*
 * A one-argument codeblock that compares its argument with holder.oSection using __Usual equality.
 * It reads the holder's current section on every Eval rather than capturing it when the block is
 * constructed.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;
using Vulcan;
using CalvaVex.Classmate;
using CalvaVex.ReportPro3;

namespace Codeblocks
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	sealed class SectionCompareBlock : Codeblock
	{
		private SectionHolder holder;
		
		public override __Usual Eval( params __Usual[] args )
		{
			return this.Evaluate(Codeblock._BlockArg(args, 0));
		}
		
		private __Usual Evaluate( __Usual x )
		{
			return (__Usual)(x == (__Usual)holder.oSection);
		}
		[DebuggerNonUserCode()]
		internal SectionCompareBlock(SectionHolder p0) : base(1) { this.holder = p0; }
	}
}
