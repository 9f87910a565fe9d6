using System;
using Vulcan.Runtime;

namespace Vulcan.RDD {
	/* ============================================================================
	 * RDD Order Info
	 * ============================================================================ */
	public class DBORDERINFO {
		public string       sBagName;			// Order Bag name (DBOI_BAGNAME)
		public object       itmOrder;			// Order number or ID
		public object       itmCobExpr;			// Code block of the expression (DBOI_EXPRESSION)
		public object		itmResult;			// Result (DBOI_EXPRESSION)
		public bool			fAllTags;			// Reindex all tags in bag
	};

	/* ============================================================================
	 * Transfer information from one RDD to another
	 * ============================================================================ */
	public class DBTRANSINFO {
		public const int DBTF_MATCH   = 0x01;	// force same structure
		public const int DBTF_PUTREC  = 0x02;

		public RDDBase lpaSource;          /* Work area from which to get records */
		public RDDBase lpaDest;               /* Work area to transfer records to */
		public DBSCOPEINFO dbsci;                /* Scope information */
		public int uiFlags;                 /* Transfer flags (DBTF_) */
		public uint uiItemCount;            /* Length of array in next member */
		public DBTRANSITEM[] lpTransItems; /* Array of fields to transfer */

		public DBTRANSINFO( uint itemCount ){
			this.lpTransItems = new DBTRANSITEM[ itemCount ];
			this.dbsci = new DBSCOPEINFO();
		}
	}
	
	/* ============================================================================
	 * Seek Info structure
	 * ============================================================================ */
	public class DBSEEKINFO {
		public object lpval;				// itmValue to seek
		public bool fSoft;				// TRUE if soft seek
		public bool fLast;                // TRUE if last record
	}

	/* ============================================================================
	 * Sort Info structure
	 * ============================================================================ */
	public class DBSORTINFO {
		public DBTRANSINFO    dbtri;                 /* Transfer info items */
		public DBSORTITEM[]   lpdbsItem;             /* Array of fields to accumulate*/
		public int            uiItemCount;           /* Length of array in next member */

		public DBSORTINFO( uint transItemCount, uint sortItemCount ){
			this.dbtri		 = new DBTRANSINFO( transItemCount );
			this.lpdbsItem	 = new DBSORTITEM[ sortItemCount ];
			this.uiItemCount = (int)sortItemCount;
		}
	}

	/* ============================================================================
	 * Relationship Info
	 * ============================================================================ */
	public class DBRELINFO {
		public ICodeblock itmCobExpr; 			// Code block of the expression
		public string abKey;					// Key expression
		public RDDBase lpaParent;				// Parent work area pointer */
		public RDDBase lpaChild;				// Child work area pointer */
	}

	/* ============================================================================
	 * Open Info (for dbUseArea())
	 * ============================================================================ */
	public class DBOPENINFO {
		public uint uiArea;          /* Work area */
		public string sName;         /* Resource Name */
		public string sExt;          /* Ext. of table to open */
		public string sAlias;        /* Area alias */
		public bool fShared;         /* Shared */
		public bool fReadOnly;       /* ReadOnly */

		public DBOPENINFO() {}

		public DBOPENINFO(string fileName, string alias, uint area, bool isShared, bool isReadOnly) {
			this.sName    = fileName;
			this.sAlias    = alias;
			this.uiArea     = area;
			this.fShared   = isShared;
			this.fReadOnly = isReadOnly;
		}
	}

	public class DBORDERCREATEINFO {
		public DBORDERCONDINFO	lpdbOrdCondInfo;		// Filter condition
		public string			abBagName;				// Full name and extension of order bag
		public object			itmOrder;				// Order number or ID
		public bool				fUnique;				// TRUE if unique
		public ICodeblock		itmCobExpr;				// Code block of the expression
		public string			abExpr;					// Key expression
	}
}
