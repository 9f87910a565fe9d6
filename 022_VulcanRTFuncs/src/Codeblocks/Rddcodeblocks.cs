/*
 * Defines three one-argument codeblocks, each built around a FuncNameRecord and each returning a
 * logic __Usual from Eval. NameMatchBlock compares its argument directly with the record's cName.
 * ArrayItemNameBlock and ArrayElementNameBlock treat the argument as an array and compare its
 * element 0 with cName. Eval passes the first block argument, taken through Codeblock._BlockArg,
 * to the private MatchesName.
 */
using System.Runtime.InteropServices;
using Vulcan;

#pragma warning disable 1591

namespace Codeblocks
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    internal sealed class NameMatchBlock : Codeblock {
		private VulcanRTFuncs.FuncNameRecord nameRecord;

        public override __Usual Eval(params __Usual[] args) {
       		NameMatchBlock block = this;
       		__Usual result = block.MatchesName(Codeblock._BlockArg(args, 0));
       		return result;
        }

       	private __Usual MatchesName(__Usual c)
        {
		    // The whole argument is compared with __Usual equality, so it is expected to be a name
		    // value rather than an array.
		    return (__Usual)((__Usual)c == (__Usual)nameRecord.cName);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
       	internal NameMatchBlock(VulcanRTFuncs.FuncNameRecord record) : 
       		base(1) {
            nameRecord = record;
		}
    }

    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    internal sealed class ArrayItemNameBlock : Codeblock {
		private VulcanRTFuncs.FuncNameRecord nameRecord;

        public override __Usual Eval(params __Usual[] args) {
       		ArrayItemNameBlock block = this;
       		__Usual result = block.MatchesName(Codeblock._BlockArg(args, 0));
       		return result;
        }

       	private __Usual MatchesName(__Usual a)
        {
		    // Element 0 of the array is the value tested, so other elements, such as later columns
		    // of a structure row, do not affect the result.
		    return (__Usual)((__Usual)((__Array)a).__GetElement(0) == (__Usual)nameRecord.cName);
        }

       	[global::System.Diagnostics.DebuggerNonUserCode]
       	internal ArrayItemNameBlock(VulcanRTFuncs.FuncNameRecord record) : 
       		base(1) {
       		nameRecord = record;
		}
	}

    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    internal sealed class ArrayElementNameBlock : Codeblock {
		private VulcanRTFuncs.FuncNameRecord nameRecord;

        public override __Usual Eval(params __Usual[] args) {
       		ArrayElementNameBlock block = this;
       		__Usual result = block.MatchesName(Codeblock._BlockArg(args, 0));
       		return result;
        }

       	private __Usual MatchesName(__Usual c)
        {
		    // This is the same test as ArrayItemNameBlock: the element at index 0 is compared with
		    // the stored cName.
		    return (__Usual)((__Usual)((__Array)c).__GetElement(0) == (__Usual)nameRecord.cName );
        }

       	[global::System.Diagnostics.DebuggerNonUserCode]
       	internal ArrayElementNameBlock(VulcanRTFuncs.FuncNameRecord record) : 
       		base(1) {
            nameRecord = record;
		}
    }
}


#pragma warning restore 1591
