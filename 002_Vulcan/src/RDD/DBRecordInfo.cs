/*
 * Unsigned per-record query codes: six reserved codes numbered 1 to 6, then DBRI_USER at 1000.
 */
namespace Vulcan.RDD
{
	//Reserved Subcodes: 0 - 999
	//User Defined: 1000+
	public enum DBRecordInfo : uint 
	{
        DBRI_DELETED        =1	  ,
        DBRI_LOCKED         =2	  ,
        DBRI_RECSIZE        =3	  ,
        DBRI_RECNO          =4	  ,
        DBRI_UPDATED        =5    ,
        DBRI_BUFFPTR        =6    ,
        DBRI_USER = 1000     // 1000 - 0xFFFF Subcodes
	} ;									

}
