/*
 * Implements a one-argument codeblock. Evaluating it takes the first block argument (fetched
 * through Codeblock._BlockArg), treats it as an array, and returns a logic value. That value is
 * true when the array's first element equals the cName of the alias record passed to the
 * constructor, compared with __Usual equality.
 */
using System.Runtime.InteropServices;
using Vulcan;

#pragma warning disable 1591

namespace Codeblocks
{
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        internal sealed class ArrayFieldNameBlock : Codeblock {
			private VulcanRTFuncs.FuncAliasRecord aliasRecord;

            public override __Usual Eval(params __Usual[] args) {
        		ArrayFieldNameBlock block = this;
        		__Usual result = block.MatchesName(Codeblock._BlockArg(args, 0));
        		return result;
            }

        	private __Usual MatchesName(__Usual aFld)
            {
        	    // The argument must be an array, because its element 0 is read before comparing.
        	    return (__Usual)((__Usual)((__Array)aFld).__GetElement(0) == (__Usual)aliasRecord.cName );
            }

        	[global::System.Diagnostics.DebuggerNonUserCode]
        	internal ArrayFieldNameBlock(VulcanRTFuncs.FuncAliasRecord record) : 
        		base(1) {
        		aliasRecord = record;
			}
		}
}


#pragma warning restore 1591
