/*
 * A one-argument codeblock that returns whether an object's cName equals the rename state's
 * cNewName, comparing both upper-cased so case is ignored.
 */
using System.Diagnostics;
using Vulcan;
using WelnoRix;
using static VulcanRTFuncs.Functions;

namespace Codeblocks
{
    internal sealed class NewNameMatcher : Codeblock
    {
        /// <summary>
        /// The caller's state object, whose cNewName is read at each evaluation rather than at
        /// construction.
        /// </summary>
        private RenameState state;

        public override __Usual Eval(params __Usual[] args)
        {
            return Match(Codeblock._BlockArg(args, 0));
        }

        private __Usual Match(__Usual item)
        {
            return Upper((string)IVarGet(__Usual.ToObject(item), "cName")) == Upper(state.cNewName);
        }

        [DebuggerNonUserCode]
        internal NewNameMatcher(RenameState state) : base(1)
        {
            this.state = state;
        }
    }
}
