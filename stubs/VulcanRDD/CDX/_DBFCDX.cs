/*
 * Stand-in for the runtime's CDX driver (assembly VulcanDBFCDX, loaded by RegisteredRDD under
 * the name "_DBFCDX"): the DBF driver of VulcanRDD with several orders (tags) per .CDX bag and
 * the production bag named like the table opened with it.
 */
namespace Vulcan.RDD
{
    /// <summary>DBF tables with CDX order bags.</summary>
    public class _DBFCDX : DBF
    {
        protected override string DefaultBagExt { get { return ".CDX"; } }

        protected override bool MultiTagBags { get { return true; } }
    }
}
