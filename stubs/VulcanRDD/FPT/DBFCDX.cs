/*
 * Stand-in for the runtime's DBFCDX driver (assembly VulcanDBFFPT, loaded by RegisteredRDD
 * under the name "DBFCDX"): the CDX driver with its memo fields in an .FPT file.
 */
namespace Vulcan.RDD
{
    /// <summary>DBF tables with CDX order bags and FPT memos.</summary>
    public class DBFCDX : _DBFCDX
    {
        protected override string DefaultMemoExt { get { return ".FPT"; } }

        protected override bool FptMemo { get { return true; } }
    }
}
