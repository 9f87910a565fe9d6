/*
 * Unsigned query codes for order information. Each member has an explicit value, so moving members
 * leaves the codes intact, while editing a number changes the code that is passed.
 */
namespace Vulcan.RDD
{
   //--Used for DBOrderInfo querries
    //-----Reserved: 0 - 999   
    //-----User Defined: 1000 -
    public enum DBOrderInfo : uint 
	{
        DBOI_CONDITION      = 1   ,
        DBOI_EXPRESSION     = 2   ,
        DBOI_POSITION       = 3   ,
        DBOI_RECNO          = 4   ,
        DBOI_NAME           = 5   ,
        DBOI_NUMBER         = 6   ,
        DBOI_BAGNAME        = 7   ,
        DBOI_BAGEXT         = 8   ,
        /// <summary>
        /// The numbers skip 9 to 19 and 30 to 34, so a new member must not reuse a number already
        /// listed here.
        /// </summary>
        DBOI_FULLPATH       = 20  ,
        DBOI_FILEHANDLE     = 21  ,
        DBOI_ISDESC         = 22  ,
        DBOI_ISCOND         = 23  ,
        DBOI_KEYTYPE        = 24  ,
        DBOI_KEYSIZE        = 25  ,
        DBOI_KEYCOUNT       = 26  ,
        DBOI_SETCODEBLOCK   = 27  ,
        DBOI_KEYDEC         = 28  ,
        DBOI_HPLOCKING      = 29  ,
        DBOI_LOCKOFFSET     = 35  ,
        DBOI_KEYADD         = 36  ,
        DBOI_KEYDELETE      = 37  ,
        DBOI_KEYVAL         = 38  ,
        DBOI_SCOPETOP       = 39  ,
        DBOI_SCOPEBOTTOM    = 40  ,
        DBOI_SCOPETOPCLEAR  = 41  ,
        DBOI_SCOPEBOTTOMCLEAR= 42 ,
        DBOI_UNIQUE         = 43  ,
        DBOI_ORDERCOUNT     = 44  ,
        DBOI_CUSTOM         = 45  ,
        DBOI_SKIPUNIQUE     = 46  ,
        DBOI_KEYGOTO        = 47  ,
        DBOI_KEYSINCLUDED   = 48  ,		// Similar to DBOI_KEYCOUNT (VO IndexInfo DBS_USER+3)
        DBOI_KEYNORAW       = 49  ,
        DBOI_OPTLEVEL       = 50  ,
        DBOI_KEYCOUNTRAW    = 51  ,
        /// <summary>
        /// This is the only member at or above 1000, and it is the first value of the user-defined
        /// range.
        /// </summary>
        DBOI_USER                = 1000

	} ;
}
