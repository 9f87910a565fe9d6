/*
 * Defines two sealed records that each hold only a public name string, left unset by their empty
 * constructors.
 */
namespace VulcanRTFuncs
{
    internal sealed class FuncNameRecord
    {
        public string cName;

        public FuncNameRecord()
        {
        }
    }

    internal sealed class FuncAliasRecord
    {
        public string cName;

        public FuncAliasRecord()
        {
        }
    }
}
