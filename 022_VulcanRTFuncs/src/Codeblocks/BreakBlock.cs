/*
 * Codeblock that, when evaluated, hands its first block argument to the runtime _Break function
 * and returns that function's result unchanged.
 */
using System.Diagnostics;
using Vulcan;
using Vulcan.Internal;
namespace Codeblocks
{
   internal sealed class BreakBlock : Codeblock
   {
       public override __Usual Eval(params __Usual[] a)
       {
           var uRet = BreakOn(_BlockArg(a, 0));
           return uRet;
       }

       private __Usual BreakOn(__Usual o)
       {
           return VulcanRTFuncs.Functions._Break(o);
       }

       [DebuggerNonUserCode]
       internal BreakBlock() : base(1)
       {
       }
   }
}
