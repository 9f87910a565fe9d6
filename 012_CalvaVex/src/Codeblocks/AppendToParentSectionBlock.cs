/*
 * A one-argument codeblock that appends the section it gets to the aSections of the held section's
 * parent, only when that section has the same parent; otherwise it answers 0.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;
using Vulcan;
using CalvaVex.Classmate;
using CalvaVex.ReportPro3;

namespace Codeblocks
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	sealed class AppendToParentSectionBlock : Codeblock
	{
		private SectionHolder holder;
		
		public override __Usual Eval( params __Usual[] args )
		{
			return this.Evaluate(Codeblock._BlockArg(args, 0));
		}
		
		private __Usual Evaluate( __Usual x )
		{
			__Usual result;
			
			// The argument's oParSection is read by name through IVarGet, so any object with that
			// instance variable fits.
			if ((__Usual)holder.oSection.oParSection == VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(x), "oParSection"))
			{
				result = VulcanRTFuncs.Functions.AAdd(holder.oSection.oParSection.aSections, x);
			}
			else
			{
				result = (__Usual)0;
			}
			return result;
		}
		[DebuggerNonUserCode()]
		internal AppendToParentSectionBlock(SectionHolder p0) : base(1) { this.holder = p0; }
	}
}
