/*
 * Unsigned codes for field properties, in blocks (1 to 5, 102 to 223, 998 to 1000). Each value is
 * explicit, so member order never changes a code.
 */
namespace Vulcan.RDD
{
    public enum DBFieldInfo : uint
    {
        DBS_NAME            = 1     ,
        DBS_TYPE            = 2     ,
        DBS_LEN             = 3     ,
        DBS_DEC             = 4     ,
        DBS_ALIAS           = 5     ,
        DBS_BLOB_TYPE = 102	,
        DBS_BLOB_LEN  = 103	,
        DBS_BLOB_POINTER = 198	,
        DBS_BLOB_DIRECT_TYPE= 222     ,
        DBS_BLOB_DIRECT_LEN	= 223     ,

        DBS_STRUCT          = 998   ,
        DBS_PROPERTIES      = 999   ,
        DBS_USER            = 1000
    };
}
