namespace Vulcan.RDD
{
	// Reserved:         0 -  999
	// User defined:  1000 - 9999
	public enum DBInfo : uint  
	{
		DBI_ISDBF				=1,
        DBI_CANPUTREC           =2,
        DBI_GETHEADERSIZE       =3,
        DBI_LASTUPDATE          =4,
        DBI_GETDELIMITER        =5,
        DBI_SETDELIMITER        =6,
        DBI_GETRECSIZE          =7,
        DBI_GETLOCKARRAY        =8,
        DBI_TABLEEXT            =9,
        DBI_READONLY            =10,

        DBI_ISFLOCK            =20,
        DBI_CHILDCOUNT         =22,
        DBI_FILEHANDLE         =23,
        DBI_FULLPATH           =24,
        DBI_ISANSI             =25,
        DBI_BOF                =26,
        DBI_EOF                =27,
        DBI_DBFILTER           =28,
        DBI_FOUND              =29,
        DBI_FCOUNT             =30,
        DBI_LOCKCOUNT          =31,
        DBI_VALIDBUFFER        =32,
        DBI_ALIAS              =33,
        DBI_GETSCOPE           =34,
        DBI_LOCKOFFSET         =35,
        DBI_SHARED             =36,
        DBI_MEMOEXT            =37,
        DBI_MEMOHANDLE         =38,
        DBI_BLOB_HANDLE        =38,
        DBI_MEMOBLOCKSIZE      =39,
        DBI_BLOB_INTEGRITY     =40,
        DBI_CODEPAGE           =41,
        DBI_BLOB_RECOVER       =43,
        DBI_NEWINDEXLOCK       =44,
        DBI_DB_VERSION       = 101,
        DBI_RDD_VERSION       =102,
        DBI_RDD_LIST          =103,
        DBI_MEMOFIELD          =104,

        /// <summary>
        /// set worked for old Pragma
        /// </summary>
        DBI_VO_MACRO_SYNTAX    =105,

        DBI_RDD_OBJECT		=106,

        BLOB_INFO_HANDLE   = 201,
        BLOB_FILE_RECOVER  = 202,
        BLOB_FILE_INTEGRITY= 203,
        BLOB_OFFSET        = 204,
        BLOB_POINTER       = 205,
        BLOB_LEN           = 206,
        BLOB_TYPE          = 207,
        BLOB_EXPORT        = 208,
        BLOB_ROOT_UNLOCK   = 209,
        BLOB_ROOT_PUT      = 210,
        BLOB_ROOT_GET      = 211,
        BLOB_ROOT_LOCK     = 212,
        BLOB_IMPORT        = 213,
        BLOB_DIRECT_PUT    = 214,
        BLOB_DIRECT_GET    = 215,
        BLOB_GET           = 216,
        BLOB_DIRECT_EXPORT = 217,
        BLOB_DIRECT_IMPORT = 218,
        BLOB_NMODE         = 219,
        BLOB_EXPORT_APPEND = 220,
        BLOB_EXPORT_OVERWRITE= 221,
        DBS_BLOB_DIRECT_TYPE	= 222 ,
        DBS_BLOB_DIRECT_LEN	= 223,

        DBI_USER               =1000,

        //--Codeblock RecLists
        DBI_RL_AND             =1001,  /// <summary>Return logical AND of two recordlists====</summary>
        DBI_RL_CLEAR           =1002,  /// <summary>Remove all records from recordlist========</summary>
        DBI_RL_COUNT           =1003,  /// <summary>Return number of records in recordlist===</summary>
        DBI_RL_DESTROY         =1004,  /// <summary>Destroy recordlist=======================</summary>
        DBI_RL_EXFILTER        =1005,  /// <summary>Execute block for each rec in recordlist=</summary>
        DBI_RL_GETFILTER       =1006,  /// <summary>Return codeblock assiociated with recordlist</summary>
        DBI_RL_HASMAYBE        =1007,  /// <summary>See if filter has Maybe codeblock========</summary>
        DBI_RL_LEN             =1008,  /// <summary>Get size of recordlist===================</summary>
        DBI_RL_MAYBEEVAL       =1009,  /// <summary>See if all recs match Maybe codeblock====</summary>
        DBI_RL_NEW             =1010,  /// <summary>Create a new recordlist==================</summary>
        DBI_RL_NEWDUP          =1011,  /// <summary>Return recordlist with same recs=========</summary>
        DBI_RL_NEWQUERY        =1012,  /// <summary>Return recordlist that matches expression</summary>
        DBI_RL_NEXTRECNO       =1013,  /// <summary>Return next record matching filter ======</summary>
        DBI_RL_NOT             =1014,  /// <summary>Return NOT of current recordlist=========</summary>
        DBI_RL_OR              =1015,  /// <summary>Return logical OR of two recordlists=====</summary>
        DBI_RL_PREVRECNO       =1016,  /// <summary>Return previous record matching filter==</summary>
        DBI_RL_SET             =1017,  /// <summary>Rset one recordlist to anothers==========</summary>
        DBI_RL_SETFILTER       =1018,  /// <summary>Associate codeblocks with recordlist=====</summary>
        DBI_RL_TEST            =1019  /// <summary>Test if record meets "Exact" filter======</summary>
	} ;
}
