/*
 * One sort key: field, offset, length and flags.
 */
using System;

using Vulcan.Runtime;


namespace Vulcan.RDD
{
    public struct DBSORTITEM
    {
       /// <summary>
       /// Each flag is a distinct bit, so flags combine with OR: SF_CASE | SF_DESCEND gives 257,
       /// and SF_DEFAULT is 0, with no bits set.
       /// </summary>
       public const int SF_DEFAULT =    0;
       public const int SF_CASE    =    1;
       public const int SF_NUM     =    2;
       public const int SF_ASCII   =    4;
       public const int SF_LONG    =  128;
       public const int SF_DESCEND =  256;

       public Int32 iField    ;
       public Int32 iOffSet   ;
       public Int32 iLen      ;
       public Int32 iFlags    ;
    }
}
