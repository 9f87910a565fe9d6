/*
 * Stand-in for the runtime's DBF drivers (see DBF.cs): the other names that RegisteredRDD
 * looks up in the VulcanRDD assembly. DBFNTX keeps one order per .NTX bag with memos in a
 * .DBT file; DBFMEMO and DBFBLOB are the plain table with its memo file.
 */
namespace Vulcan.RDD
{
    /// <summary>DBF tables with NTX orders (one order per bag) and DBT memos.</summary>
    public class DBFNTX : DBF
    {
    }

    /// <summary>DBF tables with memo fields in a DBT file.</summary>
    public class DBFMEMO : DBF
    {
    }

    /// <summary>DBF tables with BLOB (memo) fields in a DBT file.</summary>
    public class DBFBLOB : DBF
    {
    }
}
