/*
 * A one-argument codeblock that returns whether its argument is the child section held by the
 * state it was given.
 */
using Vulcan;
namespace Codeblocks
{
    sealed class ChildSectionMatchBlock : Codeblock
    {
        private WelnoRix.ChildSectionState oState;

        internal ChildSectionMatchBlock(WelnoRix.ChildSectionState oState) : base(1)
        {
            this.oState = oState;
        }

        public override __Usual Eval(params __Usual[] n)
        {
            return LParam1(_BlockArg(n, 0));
        }
        
        private __Usual LParam1(__Usual LPAR) => LPAR == oState.oChildSection;

    }
    
}
