/*
 * Keeps a process-wide table of open tables, indexed by one-based work area number, with a
 * parallel table of upper-cased aliases, and supplies the default behavior that concrete table
 * drivers inherit. Navigation is layered: Skip moves one step at a time through the driver's
 * SkipRaw and then SkipFilter, which keeps stepping past records rejected by the active filter or,
 * when the runtime's deleted setting is on, deleted records. Scope walks (DbEval, Trans,
 * SkipScope, Continue) drive Skip and evaluate WHILE and FOR codeblocks. Any operation a driver
 * does not override posts an unsupported error into the runtime's shared error record and returns
 * false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Reflection;
using Vulcan.Runtime;
using System.Runtime.InteropServices;
using Vulcan.Internal;


namespace Vulcan.RDD
{
    /// <summary>
    /// Every public operation returns a bool success flag and hands data back through ref
    /// arguments; most failures are described by filling State.ErrInfo rather than by throwing,
    /// though _OpenFile rethrows.
    /// </summary>
    public abstract class RDDBase : IDisposable
    {
        #region Windows specific constants
        /// <summary>
        /// Win32 file creation, access and sharing flag values, kept for drivers that open files
        /// through the Windows API.
        /// </summary>
        protected const uint CREATE_ALWAYS = 2;
        protected const uint FILE_ATTRIBUTE_NORMAL = 0x00000080;
        protected const uint FILE_FLAG_RANDOM_ACCESS = 0x10000000;
        protected const uint FILE_SHARE_READ = 0x00000001;
        protected const uint FILE_SHARE_WRITE = 0x00000002;
        protected const uint FO_COMPAT = 0x00000000;
        protected const uint FO_DENYNONE = 0x00000040;	// deny none -
        protected const uint FO_DENYREAD = 0x00000030;	// deny read mode
        protected const uint FO_DENYWRITE = 0x00000020;	// deny write mode
        protected const uint FO_EXCLUSIVE = 0x00000010;	// exclusive
        protected const uint FXO_WILD = 0x00010000;		// allows filespecs with wildcards
        protected const uint GENERIC_READ = 0x80000000;
        protected const uint GENERIC_WRITE = 0x40000000;
        protected const uint MAX_PATH = 256;
        protected const uint OF_CREATE = 0x00001000;	// create and open file
        protected const uint OF_READWRITE = 0x00000002;	// read-write access
        protected const uint OF_SHARE_COMPAT = 0x00000000;	// shares in compatibility mode
        protected const uint OF_SHARE_DENY_NONE = 0x00000040;	// allows other processes to read and write this file
        protected const uint OF_SHARE_DENY_READ = 0x00000030;	// does not allow other processes to read this file
        protected const uint OF_SHARE_DENY_WRITE = 0x00000020;	// does not allow other processes to write to this file
        protected const uint OF_SHARE_EXCLUSIVE = 0x00000010;	// allows exclusive access to this file
        protected const uint OF_WRITE = 0x00000001;	// write-only access
        protected const uint OPEN_EXISTING = 0x00000003;

        /// <summary>
        /// Layout of one field descriptor in a dBase table header: 32 bytes per field, a 10-byte
        /// name at offset 0, the type byte at 11, the length byte at 16 and the decimals byte at
        /// 17.
        /// </summary>
        protected const int DBFFIELD_SIZE = 32;      // Total bytes of a field in table.
        protected const int DBFFIELD_NAMEOFFSET = 0; // Offset of name
        protected const int DBFFIELD_NAMELEN = 10;   // Length of field name
        protected const int DBFFIELD_TYPEOFFSET = 11;// Offset of type
        protected const int DBFFIELD_SIZEOFFSET = 16;// Offset of size
        protected const int DBFFIELD_DECOFFSET = 17; // Offset of decimals

        protected const int DBTF_MATCH = 1;
        /// <summary>
        /// TransRec tests this bit in DBTRANSINFO.uiFlags to copy whole raw records with GetRec and
        /// PutRec instead of copying field by field.
        /// </summary>
        protected const int DBTF_PUTREC = 2;

        protected const int RDD_VERSION = 1;
        #endregion

        /// <summary>
        /// Turns a one-based area number into a zero-based array index in place and returns true;
        /// out-of-range numbers (0, or above MaxWorkareas) leave nArea unchanged and return false.
        /// With the default limit, 1 becomes 0 and 4096 becomes 4095, while 0 and 4097 are
        /// rejected. Every static area accessor runs its argument through here first.
        /// </summary>
        public static bool AdjustArea(ref uint nArea)
        {
            if ((nArea > 0) && (nArea <= MaxWorkareas))
            {
                nArea--;
                return true;
            }
            return false;
        }


        /// <summary>
        /// Runs after the MaxWorkareas initializer, so both tables get 4096 slots by default; they
        /// are sized once here and are not resized if MaxWorkareas is changed later.
        /// </summary>
        static RDDBase()
        {
            workareas = new RDDBase[MaxWorkareas];
            aliases = new string[MaxWorkareas];
        }
        public static RDDBase CurrentWorkarea
        {
            get
            {
                // The runtime stores the selected area one-based, so it is adjusted before
                // indexing; an area of 0 or one beyond the table yields null rather than throwing.
                uint nWa = Vulcan.Runtime.State.CurrentWorkarea;
                if (AdjustArea(ref nWa))
                {
                    return workareas[nWa];
                }
                else
                {
                    return null;
                }
            }
        }
        /// <summary>
        /// Registers db (which may be null to free the slot) under a one-based area number. The
        /// alias is upper-cased so that FindAlias, which upper-cases its argument, matches
        /// regardless of the caller's case.
        /// </summary>
        public static bool SetArea(uint uiArea, string Alias, RDDBase db)
        {
            if (AdjustArea(ref uiArea))
            {
                workareas[uiArea] = db;
                if (!string.IsNullOrEmpty(Alias))
                    Alias = Alias.ToUpperInvariant();
                aliases[uiArea] = Alias;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Closes every occupied area and empties its slot and alias under the table lock; the
        /// result is false once any Close returns false.
        /// </summary>
        public static bool CloseAll()
        {
            bool bResult = true;
            uint i;

			lock (workareas)
			{
				for (i = 0; i < MaxWorkareas; ++i)
				{
					if (workareas[i] != null)
					{
						bResult = workareas[i].Close() && bResult;
						workareas[i] = null;
						aliases[i] = null;
					}
				}
            }
            return bResult;
        }

        /// <summary>
        /// Closes the table in one area and frees its slot. Returns false for an out-of-range
        /// number or an empty slot, otherwise whatever the table's Close returned.
        /// </summary>
        public static bool CloseArea(uint nArea)
        {
            bool bResult = false;
            if (AdjustArea(ref nArea))
			    lock (workareas)
				{
					if (workareas[nArea] != null)
					{
						bResult = workareas[nArea].Close();
						workareas[nArea] = null;
						aliases[nArea] = null;
					}
				}

            return bResult;
        }
        /// <summary>
        /// Returns the one-based number of a free slot, searching upward from area 1 or downward
        /// from the last area. When no slot is free it returns MaxWorkareas + 1, which AdjustArea
        /// rejects, so callers can pass the result straight on.
        /// </summary>
        public static uint FindEmptyArea(bool bFromStart)
        {
            uint nResult;
            bool bFound = false;
            if (bFromStart)
            {
                lock (workareas)
                {
                    for (nResult = 0; nResult < MaxWorkareas; ++nResult)
                    {
                        if (workareas[nResult] == null)
                        {
                            bFound = true;
                            break;
                        }
                    }
                }
            }
            else
            {
                lock (workareas)
                {
                    // The index is unsigned: decrementing past 0 wraps to uint.MaxValue, which
                    // fails the < MaxWorkareas test and ends the loop. With 4096 areas the scan
                    // runs 4095, 4094, ..., 0 and then stops.
                    for (nResult = MaxWorkareas - 1u; nResult < MaxWorkareas; --nResult)
                    {
                        if (workareas[nResult] == null)
                        {
                            bFound = true;
                            break;
                        }
                    }
                }
            }
            // Converts the zero-based hit back to a one-based area number, so a hit at index 0
            // returns 1.
            if (!bFound)
                nResult = MaxWorkareas + 1;
            else
                ++nResult;
            return nResult;
        }
        /// <summary>
        /// Returns the one-based area whose stored alias equals the upper-cased argument exactly,
        /// or 0 when none does; Alias must not be null because it is upper-cased first. Empty slots
        /// hold null aliases, which never compare equal to a non-null string.
        /// </summary>
        public static uint FindAlias(string Alias)
        {
            Alias = Alias.ToUpperInvariant();
            for (uint i = 0; i < MaxWorkareas; ++i)
            {
                if (string.Compare(aliases[i], Alias) == 0)
                    return i + 1;
            }
            return 0;
        }
        /// <summary>
        /// Returns the stored upper-cased alias for a one-based area, or null for an out-of-range
        /// number or an unused slot.
        /// </summary>
        public static string GetAlias(uint uiArea)
        {
            if (AdjustArea(ref uiArea))
                return aliases[uiArea];
            return null;
        }
        /// <summary>
        /// Reads the slot under the same lock that CloseAll, CloseArea and FindEmptyArea take.
        /// </summary>
        public static RDDBase GetArea(uint nArea)
        {
            RDDBase db = null;
            if (AdjustArea(ref nArea))
			    lock (workareas)
					db = workareas[nArea];
            return db;
        }



        /// <summary>
        /// The RT_ members forward straight to the runtime's global State on every access, so a
        /// driver sees setting changes made after it was opened; only a few of them are writable.
        /// </summary>
        public static bool RT_Ansi
        {
            get
            {
                return State.Ansi;
            }
            set
            {
                State.Ansi = value;
            }
        }
        public static bool RT_BlobCircularRef
        {
            get
            {
                return State.BlobCircularRef;
            }
        }
        public static bool RT_AutoOpen
        {
            get
            {
                return State.AutoOpen;
            }
        }
        /// <summary>
        /// Unlike its neighbors, this is an instance property; it casts the runtime's sharing
        /// setting to uint.
        /// </summary>
        public uint RT_AutoShare
        {
            get
            {
                return (uint)State.AutoShare;
            }
        }
        public static bool RT_AutoOrder
        {
            get
            {
                return State.AutoOrder;
            }
        }
        public static bool RT_Deleted
        {
            get
            {
                return State.Deleted;
            }
        }
        public static string RT_Default
        {
            get
            {
                return State.Default;
            }
        }
        public static string RT_DefaultRDD
        {
            get
            {
                return State.DefaultRDD;
            }
        }
        public static uint RT_DosCodePage
        {
            get
            {
                return State.DosCodePage;
            }
        }
        public static Vulcan.Runtime.ErrorInfo RT_ErrInfo
        {
            set
            {
                State.ErrInfo = value;
            }
            get
            {
                return State.ErrInfo;
            }
        }
        public static bool RT_Exact
        {
            get
            {
                return State.Exact;
            }
        }
        public static bool RT_Exclusive
        {
            get
            {
                return State.Exclusive;
            }
        }
        public static bool RT_FoxLock
        {
            get
            {
                return State.FoxLock;
            }
        }
        public static System.Exception RT_LastError
        {
            get
            {
                return State.LastError;
            }
            set
            {
                State.LastError = value;
            }
        }
        public static uint RT_LockRetries
        {
            get
            {
                return State.LockRetries;
            }
        }
        public static string RT_MemoExt
        {
            get
            {
                return State.MemoExt;
            }
        }
        public static uint RT_MemoBlockSize
        {
            get
            {
                return State.MemoBlockSize;
            }
        }
        public static bool RT_NetErr
        {
            get
            {
                return State.NetErr;
            }
            set
            {
                State.NetErr = value;
            }
        }
        public static bool RT_HPLocking
        {
            get
            {
                return State.HPLocking;
            }
        }
        public static bool RT_NewIndexLock
        {
            get
            {
                return State.NewIndexLock;
            }
        }
        public static bool RT_Optimize
        {
            get
            {
                return State.Optimize;
            }
        }
        public static string RT_Path
        {
            get
            {
                return State.Path;
            }
        }
        /// <summary>
        /// Passes an RDD info setting through to the runtime, which may replace oValue; the bool is
        /// the runtime's own success result.
        /// </summary>
        public static bool RT_SetRddInfo(int nOrdinal, ref object oValue)
        {
            return State.SetRddInfo(nOrdinal, ref oValue);
        }
        public static bool RT_StrictRead
        {
            get
            {
                return State.StrictRead;
            }
        }
        public static bool RT_Unique
        {
            get
            {
                return State.Unique;
            }
        }
        public static uint RT_WinCodePage
        {
            get
            {
                return State.WinCodePage;
            }
        }
        public static uint RT_RddCodePage
        {
            get
            {
                return State.RddCodePage;
            }
        }

/// <summary>
/// SkipFilter reads Top and Bottom on entry: a move that started at the top and ran into EOF, or
/// started at the bottom and ran into BOF, marks both ends. Skip clears both flags before any
/// non-zero move.
/// </summary>
protected bool m_fTop = false;                              // TOP is set
protected bool m_fBottom = false;                           // Bottom is set
protected bool m_fBof = false;                              // Bof is reached
protected bool m_fEof = false;                              // EOF is reached

protected bool  m_fFound;                                   // Found status
protected bool m_fDbt;                                      // DBT file present
protected bool m_fShared;                                   // Shared flag was set at open
protected bool m_fReadOnly;                                 // File is readonly
protected bool m_fValid;                                    // is file a valid database?
protected bool m_fEmpty;                                    // is file empty?
protected bool m_fDeleted;                                  // is file deleted?
protected bool m_fFlock;                                    // AppendLock or complete RLock
protected bool m_fHeaderLock;                               // record 0 locked
protected bool m_fNewRecord;                                // Set to true with Append(), false with other functions
protected bool m_fBuffValid = false;                        // Set to true when Get works, set to false when new record position is loaded.
protected bool m_fAnsi;                                     // Is the database working in Ansi mode?

protected uint m_uiFieldExtent;                               // Allocated size of fields[]
protected uint m_uiFieldProps;                                // Properties found in fields (bit flags...)
protected uint m_uiFieldCount;                                // Number of fields in fields[]
protected DBFFIELD[] m_fields;                                // Field definitions
/// <summary>
/// One entry per field slot, allocated alongside m_fields by SetFieldExtent.
/// </summary>
protected uint[] m_fieldOffsets;                                // Byte array containing binary information
protected uint m_uiArea;                                      // This workarea's number

protected DBSCOPEINFO m_dbsi;                               // Scoping information
/// <summary>
/// Holds the value produced by the last Compile, EvalBlock or RelEval call; each of these
/// overwrites it, so callers must read it before the next such call.
/// </summary>
public object m_valResult;                                  // Used internally.
protected DBFILTERINFO m_dbfi;                              // Filter information
protected DBORDERCONDINFO m_lpdbOrdCondInfo;                // Current order information.
/// <summary>
/// Relations in which this area is the parent; each child counts them in its m_uiParents through
/// ChildStart and ChildEnd.
/// </summary>
protected List<DBRELINFO> m_lpdbRelations;                  // a RDD can have multiple children, but only one parent
protected uint m_uiParents;                                   // number of opened parent databases
protected uint m_uiDataOffs;                                  // Offset of first data record
protected uint m_uiRecSize;                                   // size of a record
protected uint m_lRecCount;                                   // total number of records (0 _could_ be valid)
protected uint m_lRecno;                                      // Current record number. 0 is not valid (no record ever set)
protected string m_fileName;
protected string m_dbfName;
protected string m_memoName;
protected string m_alias;

/// <summary>
/// Passed to the macro compiler by Compile, and readable or settable through Info with
/// DBI_VO_MACRO_SYNTAX; starts as true.
/// </summary>
bool m_voCompatibleMacroSyntax;

/// <exclude />
private static RDDBase[] workareas;

/// <summary>
/// Parallel to workareas: index i holds the upper-cased alias of the table in area i + 1.
/// </summary>
private static string[] aliases;

/// <summary>
/// Maximum number of workareas that can be opened at the same time by user.
/// </summary>
public static uint MaxWorkareas = 4096;

#region Constructors and internal functions

/// <exclude />
public RDDBase()
{
    // The relation list must exist before SetRel, ClearRel, Close or Info touch it, so it is
    // created here rather than on first use.
    m_lpdbRelations = new List<DBRELINFO>();
    m_lpdbOrdCondInfo = new DBORDERCONDINFO();
    
    // Starting with empty filter text lets FilterText report "" before any filter is set.
    m_dbfi.abFilterText = "";
    // The runtime's Ansi setting is captured once at construction; later changes to RT_Ansi do not
    // affect this instance.
    m_fAnsi = RT_Ansi;
    m_voCompatibleMacroSyntax = true;
}

/// <exclude />
~RDDBase()
{
    // Finalizer path; the base Dispose only marks the object as disposed.
    Dispose(false);
}

private bool m_disposed;
/// <exclude />
protected virtual void Dispose(bool disposing)
{
    // Repeated calls only set the flag again; nothing else is released at this level.
    if (!m_disposed)
    {
        m_disposed = true;
    }
}

/// <exclude />
public void Dispose()
{
    // Close calls this, so a closed table is not finalized afterwards.
    Dispose(true);
    GC.SuppressFinalize(this);
}

#endregion



#region Miscellaneous Virtual Functions

/// <inheritdoc/>              
public virtual bool Bof(ref bool lpfStatus)
{
    // The status comes back through the ref argument; the return value only reports that the query
    // itself worked, so it is always true here.
    lpfStatus = m_fBof;
    return true;
}

/// <inheritdoc/>              
public virtual bool Eof(ref bool lpfStatus)
{
    lpfStatus = m_fEof;
    return true;
}

/// <inheritdoc/>              
public virtual bool Found(ref bool lpfStatus)
{
    lpfStatus = m_fFound;
    return true;
}

/// <inheritdoc/>              
public virtual bool SetFound(bool lpfStatus)
{
    // Overrides the flag that is later reported by Found and by Info with DBI_FOUND.
    m_fFound = lpfStatus;
    return true;
}
#endregion


#region Record Navigation Virtual Functions

/// <inheritdoc/>              
public virtual bool GoBottom()
{
    // Each navigation primitive below defaults to Unsupported, which posts EG_UNSUPPORTED and
    // returns false. The Skip, filter, scope and evaluation logic in this class can only succeed
    // once a driver overrides SkipRaw, GoTop and GoTo.
    return Unsupported();
}

/// <inheritdoc/>              
public virtual bool GoTo(uint lRec)
{
    return Unsupported();
}

/// <inheritdoc/>              
public virtual bool GoToId(object lpitm)
{
    return Unsupported();
}

/// <inheritdoc/>              
public virtual bool GoTop()
{
    return Unsupported();
}

/// <inheritdoc/>              
public virtual bool Seek(DBSEEKINFO lpdbsi)
{
    return Unsupported();
}

/// <inheritdoc/>              
public virtual bool Skip(int lCount)
{
    // A count of 0 only refreshes the current record through SkipRaw(0), unless already at EOF.
    // Otherwise the move is made one record at a time: each SkipRaw(±1) is followed by SkipFilter
    // in the same direction, so a filtered-out record does not count toward lCount. For example,
    // Skip(3) starting on record 1 with record 2 hidden lands on record 5: 1→2 (rejected, on to
    // 3), 3→4, 4→5.
    int lStep;
    bool fSuccess;

    if (lCount == 0)
    {
        if (m_fEof)
            fSuccess = true;
        else
            // Fill buffer, etc...
            fSuccess = SkipRaw(0);
    }
    else
    {
        // Any real move invalidates the top and bottom markers, so the SkipFilter calls below
        // never see them set for this move.
        m_fTop = false;
        m_fBottom = false;

        lStep = lCount < 0 ? -1 : 1;

        do
        {
            if ((fSuccess = SkipRaw(lStep)) != false)
                fSuccess = SkipFilter(lStep);
            lCount -= lStep;
        } while (!m_fBof && !m_fEof && lCount != 0 && fSuccess != false);

        // Set Bof and Eof correctly
        if (lStep < 0)
        {
            // A backward move cannot leave the cursor past the end, and a forward move cannot
            // leave it before the start, so the opposite end flag is cleared.
            m_fEof = false;
        }
        else if (lStep > 0)
        {
            m_fBof = false;
        }
    }

    return fSuccess;
}

/// <inheritdoc/>              
public virtual bool SkipFilter(int lCount)
{
    // Keeps stepping by lCount (normally +1 or -1) while the current record is hidden, either
    // because the filter codeblock rejects it or because the runtime's deleted setting is on and
    // the record is deleted. The loop ends on a visible record, at either end of the table, or
    // when a driver call fails.
    bool fTop = m_fTop;
    bool fBottom = m_fBottom;
    bool fMoreRecords = true;
    bool fSuccess = true;
    bool fDeleted = false;

    while (fMoreRecords && !m_fEof && !m_fBof && fSuccess != false)
    {
        // A filter block that returns false hides the record, so fMoreRecords becomes true and
        // another step is taken; the block must return a bool or the cast throws.
        if (m_dbfi.fFilter)
            fMoreRecords = !(bool)m_dbfi.itmCobExpr.EvalBlock(new object[0]);
        else
            fMoreRecords = false;

        fDeleted = RT_Deleted;

        if (fSuccess)
        {
            // Only a record that passed the filter is checked for deletion, and the result is
            // written into fMoreRecords, so a deleted record keeps the loop going.
            if (fDeleted && !fMoreRecords)
                fSuccess = Deleted(ref fMoreRecords);
        }

        if (fMoreRecords && !m_fBof && !m_fEof)
        {
            if (fSuccess)
                fSuccess = SkipRaw(lCount);
        }
    }
    if (fSuccess)
    {
        // Starting at the top and running off the end means no visible record exists, so BOF is
        // set as well; the bottom case mirrors this. Running into BOF while moving backward
        // repositions on the first visible record through GoTop and keeps BOF true.
        if (fTop && m_fEof)
            m_fBof = true;
        else if (fBottom && m_fBof)
            m_fEof = true;
        else if (m_fBof && lCount < 0)
        {
            fSuccess = GoTop();
            m_fBof = true;
            m_fEof = false;
        }
    }
    return fSuccess;
}

/// <inheritdoc/>              
public virtual bool SkipRaw(int lCount)
{
    return Unsupported();
}

#endregion 

#region Record Access Virtual Functions

/// <inheritdoc/>              
public virtual bool AddField(ref DBFFIELD lpfi)
{
    // Stores the descriptor in the next slot of m_fields, which SetFieldExtent must already have
    // sized. A name that matches an existing field case-insensitively posts EDB_WRONGFIELDNAME
    // with the name and returns false without adding the field.
    bool fresult;

    // Make sure name was not used before.
    fresult = _CheckFieldName(ref lpfi.fieldName);
    if (!fresult)
        PostArgumentError(
            SubCodes.EDB_WRONGFIELDNAME,
            lpfi.fieldName);
    else
        m_fields[m_uiFieldCount++] = lpfi;

    return fresult;
}

/// <inheritdoc/>              
public virtual bool Append(bool fReleaseLocks)
{
    return Unsupported();
}

/// <inheritdoc/>              
public virtual bool CreateFields(DBFFIELD[] fields)
{
    // Resizes the field table to exactly fields.Length slots, then adds the fields in order and
    // stops at the first duplicate name; fields added before that point stay in place.
    bool fResult = true;
    int nCount = fields.Length;

    SetFieldExtent((uint)nCount);
    for (int i = 0; i < nCount && fResult; i++)
    {
        fResult = AddField(ref fields[i]);
    }

    return fResult;
}

/// <inheritdoc/>              
public virtual bool DeleteRecord()
{
    return Unsupported();
}

/// <inheritdoc/>              
public virtual bool Deleted(ref bool lpfStatus)
{
    return Unsupported();
}

/// <inheritdoc/>              
public virtual bool FieldCount(ref uint lpuiFields)
{
    // Reports the allocated slot count, which equals the number of added fields once CreateFields
    // has filled every slot; it is 0 when no field table has been allocated.
    lpuiFields = (uint)(m_fields == null ? 0 : m_fields.Length);
    return true;
}

/// <inheritdoc/>              
public virtual bool FieldInfo(uint uiPos, DBFieldInfo uiOrdinal, ref object lpitm)
{
    // Here uiPos is a zero-based slot index, unlike the one-based numbers used by FieldName and
    // FieldIndex; an index past the table returns true without touching lpitm.
    bool fResult = true;
    if (uiPos >= 0 && uiPos < m_fields.Length)
        switch (uiOrdinal)
        {
            case DBFieldInfo.DBS_NAME:
                lpitm = m_fields[uiPos].fieldName;
                break;
            case DBFieldInfo.DBS_LEN:
                lpitm = m_fields[uiPos].fieldLength;
                break;
            case DBFieldInfo.DBS_DEC:
                lpitm = m_fields[uiPos].fieldDecimals;
                break;
            case DBFieldInfo.DBS_TYPE:
                // The field's type code is cast to char and returned as a one-character string, so
                // a code of 67 comes back as "C".
                lpitm = ((char)m_fields[uiPos].fieldType).ToString();
                break;
            case DBFieldInfo.DBS_STRUCT:
                lpitm = (DBFFIELD)m_fields[uiPos];
                break;
            case DBFieldInfo.DBS_ALIAS:
                // Passing a string in lpitm sets the field's alias, upper-cased. Either way, lpitm
                // returns the alias, or the field name when no alias is set; FieldIndex matches
                // against this same alias-or-name value.
                if (lpitm != null && lpitm.GetType() == typeof(string))
                    m_fields[uiPos].fieldAlias = ((string)lpitm).ToUpperInvariant();
                lpitm = string.IsNullOrEmpty(m_fields[uiPos].fieldAlias) ? m_fields[uiPos].fieldName : m_fields[uiPos].fieldAlias;
                break;
            case DBFieldInfo.DBS_PROPERTIES:
                lpitm = 5; // Both CAVO and VO compatible
                break;
            default:
                lpitm = null;
                fResult = Unsupported();
                break;
        }
    return fResult;
}

/// <inheritdoc/>              
public virtual bool FieldName(uint uiFldnr, ref string name)
{
    // uiFldnr is one-based; numbers beyond the field table give an empty name.
    if (uiFldnr > 0 && uiFldnr <= m_fields.Length)
        name = m_fields[uiFldnr - 1].fieldName;
    else
        name = "";
    return true;
}

/// <inheritdoc/>              
public virtual bool FieldIndex(string fieldName, ref uint uiFldnumber)
{
    // Searches only the m_uiFieldCount added fields and returns a one-based position. Each field
    // is compared case-insensitively by its alias when it has one, and by its name otherwise. For
    // example, if the first field is named NAME with alias CUST, "cust" is found as 1, while
    // "NAME" is not found and yields 0 with false.
    uint i;
    string name;


    for (i = 0; i < m_uiFieldCount; i++)
    {
        if (string.IsNullOrEmpty(m_fields[i].fieldAlias))
            name = m_fields[i].fieldName;
        else
            name = m_fields[i].fieldAlias;
        if (string.Compare(name, fieldName, StringComparison.OrdinalIgnoreCase) == 0)
        {
            uiFldnumber = i + 1;
            return true;
        }
    }

    uiFldnumber = 0;
    return false;
}

/// <inheritdoc/>              
public virtual bool Flush()
{
    return Unsupported();
}

/// <inheritdoc/>              
public virtual bool GetRec(ref byte[] record)
{
    return Unsupported();
}

/// <inheritdoc/>              
public virtual bool GetValue(uint uiIndex, ref object lpitm)
{
    return Unsupported();
}

/// <inheritdoc/>              
public virtual bool GetVarLen(uint uiIndex, ref uint lpdwLen)
{
    return Unsupported();
}

/// <inheritdoc/>              
public virtual bool GoCold()
{
    return Unsupported();
}

/// <inheritdoc/>              
public virtual bool GoHot()
{
    return Unsupported();
}

/// <inheritdoc/>              
public virtual bool PutRec(byte[] record)
{
    return Unsupported();
}

/// <inheritdoc/>              
public virtual bool PutValue(uint index, object lpitm)
{
    return Unsupported();
}

/// <inheritdoc/>              
public virtual bool Recall()
{
    return Unsupported();
}

/// <inheritdoc/>              
public virtual bool Reccount(ref uint lpdwCount)
{
    return Unsupported();
}

/// <inheritdoc/>              
public virtual bool RecInfo(
    object iRecID,
    DBRecordInfo uiOrdinal,
    ref object lptmResult)
{
    // The defaults describe a plain record: not deleted, not locked and not updated, with the
    // record number equal to the ID passed in. Other ordinals are unsupported and return null.
    bool fResult = true;

    switch (uiOrdinal)
    {
        case DBRecordInfo.DBRI_DELETED:
            lptmResult = false;
            break;
        case DBRecordInfo.DBRI_LOCKED:
            lptmResult = false;
            break;
        case DBRecordInfo.DBRI_RECNO:
            lptmResult = iRecID;
            break;
        case DBRecordInfo.DBRI_UPDATED:
            lptmResult = false;
            break;
        default:
            lptmResult = null;
            fResult = Unsupported();
            break;
    }

    return fResult;
}

/// <inheritdoc/>              
public virtual bool Recno(ref object recno)
{
    return Unsupported();
}

/// <inheritdoc/>              
public virtual bool SetFieldExtent(uint uiCount)
{

    // Replaces the field and offset arrays with new, empty arrays of uiCount slots, discarding any
    // previous descriptors.
    m_uiFieldExtent = uiCount;
    m_uiFieldProps = 4;
    m_fields = new DBFFIELD[uiCount];
    m_fieldOffsets = new uint[uiCount];

    return true;
}

#endregion
#region Table Management Virtual Functions

/// <inheritdoc/>              
public virtual bool Alias(ref string alias)
{
    // Returns false when no alias is set, including after Close, which clears it.
    alias = m_alias;
    return (alias != null);
}

/// <inheritdoc/>              
public virtual bool Close()
{
    // Clean up
    ClearFilter();           // Clean up filter stuff
    ClearRel();              // Make sure we're not part of a relation (as child)
    ClearScope(IntPtr.Zero); // Attempt to clean up scoping
    // A child is removed from the relation list of every other open area, matched by reference
    // through _DeadChildPredicate, so no parent keeps a relation to a closed table; the parents'
    // ChildEnd is not involved on this path.
    if (m_uiParents > 0)
    {
        // We have parents. 
        foreach (RDDBase ra in workareas)
        {
            if (ra != null && ra != this)
            {
                ra.m_lpdbRelations.RemoveAll(
                    new Predicate<DBRELINFO>(_DeadChildPredicate));
            }
        }
    }

    // Clearing the alias makes Alias report false for this closed instance; the area slot itself
    // is freed by CloseArea or CloseAll, not here.
    m_alias = null;
    Dispose();
    return true;
}

private bool _DeadChildPredicate(DBRELINFO dbri)
{
    return (dbri.lpaChild == this);
}

/// <inheritdoc/>              
public virtual bool Create(DBOPENINFO lpdboi)
{
    // Creation at this level does no file work: it only requires that fields were added first, and
    // posts EG_OPEN with EDB_NOFIELDS otherwise.
    return __Open(lpdboi);
}

/// <inheritdoc/>              
public virtual bool Info(DBInfo uiOrdinal, ref object lpitm)
{
    // Several ordinals work as get-and-set: DBI_FOUND, DBI_ALIAS, DBI_VO_MACRO_SYNTAX and
    // DBI_GETSCOPE return the old value in lpitm and, when lpitm arrived holding a value of the
    // right type, store that value as the new one. For example, Info(DBI_FOUND, ref x) with x =
    // true sets Found and returns the previous flag in x.
    bool fResult = true;

    bool bTmp;
    string str;
    object[] attribs;

    switch (uiOrdinal)
    {
        case DBInfo.DBI_CANPUTREC:
            lpitm = false;
            break;
        case DBInfo.DBI_GETLOCKARRAY:
            // DBI_GETLOCKARRAY leaves lpitm exactly as passed and still reports success.
            break;
        case DBInfo.DBI_ISANSI:
            lpitm = m_fAnsi;
            break;
        case DBInfo.DBI_LOCKCOUNT:
            lpitm = 0;
            break;
        case DBInfo.DBI_CHILDCOUNT:
            lpitm = m_lpdbRelations.Count;
            break;
        case DBInfo.DBI_READONLY:
            lpitm = m_fReadOnly;
            break;
        case DBInfo.DBI_BOF:
            lpitm = m_fBof;
            break;
        case DBInfo.DBI_EOF:
            lpitm = m_fEof;
            break;
        case DBInfo.DBI_DBFILTER:
            // Reports "" rather than null when no filter text is stored.
            lpitm = m_dbfi.abFilterText==null ? "" : m_dbfi.abFilterText;
            break;
        case DBInfo.DBI_FOUND:
            bTmp = m_fFound;
            if (lpitm != null && lpitm.GetType() == typeof(bool))
                m_fFound = (bool)lpitm;
            lpitm = bTmp;
            break;
        case DBInfo.DBI_FCOUNT:
            lpitm = m_uiFieldCount;
            break;
        case DBInfo.DBI_ALIAS:
            str = m_alias;
            if (lpitm != null && lpitm.GetType() == typeof(string))
                m_alias = (string)lpitm;
            lpitm = str;
            break;
        case DBInfo.DBI_SHARED:
            lpitm = m_fShared;
            break;
        case DBInfo.DBI_TABLEEXT:
            lpitm = null;
            fResult = Unsupported();
            break;
        case DBInfo.DBI_GETSCOPE:
            if (lpitm != null && typeof(ICodeblock).IsInstanceOfType(lpitm))
                m_dbsi.itmCobFor = (ICodeblock)lpitm;
            lpitm = m_dbsi.itmCobFor;
            break;
        case DBInfo.DBI_DB_VERSION:
            // The driver version comes from the executing assembly's AssemblyVersionAttribute when
            // reflection returns one; otherwise the ordinal is treated as unsupported.
            attribs = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyVersionAttribute), false);

            if (attribs.Length > 0)
            {
                lpitm = ((AssemblyVersionAttribute)attribs[0]).Version;
            }
            else
            {
                lpitm = null;
                fResult = Unsupported();
            }

            break;
        case DBInfo.DBI_VO_MACRO_SYNTAX:
            bTmp = this.m_voCompatibleMacroSyntax;
            if (lpitm != null && lpitm.GetType() == typeof(bool))
                this.m_voCompatibleMacroSyntax = (bool)lpitm;
            lpitm = bTmp;
            break;
        case DBInfo.DBI_RDD_OBJECT:
            lpitm = this;
            break;
        default:
            lpitm = null;
            fResult = Unsupported();
            break;
    }

    return fResult;
}

private bool __Open(DBOPENINFO lpdboi)
{
    bool fResult = true;

    // This is the only check at this level: a table with no added fields cannot be opened or
    // created.
    if (m_uiFieldCount == 0)
    {
        PostError(GenCodes.EG_OPEN, SubCodes.EDB_NOFIELDS, "RDDBase.Open");
        fResult = false;
    }

    return fResult;
}

/// <inheritdoc/>              
public virtual bool Open(DBOPENINFO lpdboi)
{
    return __Open(lpdboi);
}

/// <inheritdoc/>              
public virtual bool SysName(ref string name)
{
    return Unsupported();
}

#endregion


#region Extended Database Functions

/// <inheritdoc/>              
public virtual bool DbEval(DBEVALINFO dbevInfo)
{
    // One of three scope modes is chosen before the loop. A record ID goes to that record and
    // processes only it, because nStep is then reset to 1. A NEXT count processes at most that
    // many records from the current one, and a count below 1 processes none. Otherwise there is no
    // counter, and the walk starts at the top unless a WHILE block or the REST flag asks it to
    // start from the current record.
    int nStep = 0;      // nStep with whith to Skip().
    bool fRecord = true;// Set to false when end of data found
    bool fResult = true;
    bool fFor = true;
    bool fSkip = true;
    bool fHasWhile = dbevInfo.dbsci.itmCobWhile != null;
    bool fHasFor = dbevInfo.dbsci.itmCobFor != null;
    bool fHasEval = dbevInfo.itmBlock != null;

    if (dbevInfo.dbsci.itmRecID != null)
    {
        // Use ID
        nStep = Convert.ToInt32(dbevInfo.dbsci.itmRecID);
        fResult = GoTo((uint)nStep);
        fRecord = true;
        fSkip = true;
        nStep = 1;
    }
    else if (dbevInfo.dbsci.lNext != 0)
    {
        // Interpret nStep
        fSkip = true;
        nStep = dbevInfo.dbsci.lNext;
        if (nStep < 1)
            fRecord = false;
    }
    else
    {
        fRecord = true;
        fSkip = false;
        if (dbevInfo.dbsci.itmCobWhile == null && !dbevInfo.dbsci.fRest)
            fResult = GoTop();
    }

    // Each pass tests WHILE (a false result ends the walk), then FOR (skipped when WHILE failed),
    // evaluates the block on a match, counts down NEXT and skips one record. For example, NEXT 3
    // from record 10 with no filter evaluates records 10, 11 and 12: nStep goes 3→2→1→0, and
    // Skip(1) runs only twice.
    while (fResult && !m_fEof && fRecord)
    {
        if (fHasWhile)
            fRecord = (bool)dbevInfo.dbsci.itmCobWhile.EvalBlock(new object[0]);
        if (fRecord && fHasFor != false)
            fFor = (bool)dbevInfo.dbsci.itmCobFor.EvalBlock(new object[0]);
        else
            fFor = fRecord;
        if (fResult && fFor)
        {
            // EvalBlock runs the block with this area current; a throwing block ends the walk with
            // fResult false.
            if (fHasEval)
                fResult = EvalBlock(dbevInfo.itmBlock);
        }

        if (fRecord)
        {
            if (fSkip)
            {
                // Are we past the limit?
                fRecord = !((--nStep) == 0);
            }
        }

        if (fResult && fRecord)
        {
            fResult = Skip(1);
        }
    }

    return fResult;
}

/// <inheritdoc/>              
public virtual bool Pack()
{
    return Unsupported();
}

/// <inheritdoc/>              
public virtual bool PackRec(uint lRecno, ref bool lpfWritten)
{
    return Unsupported();
}

/// <inheritdoc/>              
public virtual bool Sort(DBSORTINFO lpdbsi)
{
    return Unsupported();
}

/// <inheritdoc/>              
public virtual bool Trans(DBTRANSINFO lpdbtrInfo)
{
    // Walks records under the same scope rules as DbEval, but copies each FOR match to the
    // destination area through TransRec instead of evaluating a block.
    long nStep = 0;      // nStep with whith to Skip().
    bool fRecord;// Set to false when end of data found
    bool fResult;
    bool fFor;
    bool fSkip;
    bool fHasWhile = lpdbtrInfo.dbsci.itmCobWhile != null;
    bool fHasFor = lpdbtrInfo.dbsci.itmCobFor != null;

    fResult = true;
    fFor = true;
    fSkip = true;
    fRecord = true;

    // Make sure we're not part of a relation!
    if (m_lpdbRelations.Count > 0)
        ForceRel();

    if (lpdbtrInfo.dbsci.itmRecID != null)
    {
        // Use ID
        nStep = Convert.ToInt32(lpdbtrInfo.dbsci.itmRecID);
        fResult = GoTo((uint)nStep);
        fRecord = true;
        fSkip = true;
        nStep = 1;
    }
    else if (lpdbtrInfo.dbsci.lNext != 0)
    {
        // Interpret nStep
        fSkip = true;
        nStep = lpdbtrInfo.dbsci.lNext;
        if (nStep < 1)
            fRecord = false;
    }
    else
    {
        fRecord = true;
        fSkip = false;
        if (lpdbtrInfo.dbsci.itmCobWhile == null && !lpdbtrInfo.dbsci.fRest)
            fResult = GoTop();
    }

    while (fResult && !m_fEof && fRecord)
    {
        if (fHasWhile)
            fRecord = (bool)lpdbtrInfo.dbsci.itmCobWhile.EvalBlock(
                new object[0]);
        if (fRecord && fHasFor != false)
            fFor = (bool)lpdbtrInfo.dbsci.itmCobFor.EvalBlock(new object[0]);
        else
            fFor = fRecord;
        if (fResult && fFor)
        {
            fResult = TransRec(lpdbtrInfo);
        }

        if (fRecord)
        {
            if (fSkip)
            {
                // Are we past the limit?
                fRecord = !((--nStep) == 0);
            }
        }

        if (fResult && fRecord)
        {
            fResult = Skip(1);
        }
    }

    return fResult;
}

/// <inheritdoc/>              
public virtual bool TransRec(DBTRANSINFO lpdbtrInfo)
{
    // Appends a blank record to the destination with locks released, then fills it in one of two
    // ways. With DBTF_PUTREC it copies this record's raw bytes, which requires both tables to
    // share one record layout. Otherwise it copies each mapped field: item i reads source field
    // uiSource and writes destination field uiDest. Finally, the deletion mark is carried over by
    // deleting the new record when the source record is deleted.
    bool fDeleted = false;
    uint i;
    object item = null;
    bool fSuccess;
    RDDBase dbaDest = lpdbtrInfo.lpaDest;

    fSuccess = dbaDest.Append(true);
    if ((lpdbtrInfo.uiFlags & DBTF_PUTREC) != 0)
    {
        // The buffer is sized from this table's record length, so GetRec fills exactly one whole
        // record.
        byte[] arrBytes = new byte[m_uiRecSize];
        fSuccess = fSuccess && GetRec(ref arrBytes);
        if (fSuccess)
        {
            fSuccess = dbaDest.PutRec(arrBytes);
        }
    }
    else
    {
        for (i = 0; fSuccess && i < lpdbtrInfo.uiItemCount; i++)
        {
            fSuccess = GetValue(
                lpdbtrInfo.lpTransItems[i].uiSource,
                ref item);

            if (fSuccess)
                fSuccess = dbaDest.PutValue(
                    lpdbtrInfo.lpTransItems[i].uiDest,
                    item);
        }
    }

    if (fSuccess)
        fSuccess = Deleted(ref fDeleted);
    if (fSuccess)
    {
        if (fDeleted)
            dbaDest.DeleteRecord();
    }
    return fSuccess;
}

/// <inheritdoc/>              
public virtual bool Zap()
{
    return Unsupported();
}


#endregion

#region Relationship Management Functions

/// <inheritdoc/>              
public virtual bool ChildEnd(DBRELINFO lpdbri)
{
    // One less relationship partner.
    --m_uiParents;

    return true;
}

/// <inheritdoc/>              
public virtual bool ChildStart(DBRELINFO lpdbri)
{
    // ChildStart and ChildEnd keep m_uiParents equal to the number of relations that name this
    // area as child; Close relies on a non-zero count to remove the area from its parents' lists.
    ++m_uiParents;
    return true;
}

/// <inheritdoc/>              
public virtual bool ChildSync(DBRELINFO lpdbri)
{
    return Unsupported();
}

/// <inheritdoc/>              
public virtual bool SyncChildren()
{
    // Calls ChildSync on each child in the order the relations were set and stops at the first
    // child that fails, returning false.
    bool bResult = true;

    foreach (DBRELINFO lpdbri in m_lpdbRelations)
    {
        if (!(bResult = lpdbri.lpaChild.ChildSync(lpdbri)))
            break;
    }
    return bResult;
}

/// <inheritdoc/>              
public virtual bool ClearRel()
{
    // Tells every child that its relation is ending, so the parent counts drop, then forgets all
    // relations. The result is that of the last child's ChildEnd, or true when there were none.
    bool bResult = true;
    foreach (DBRELINFO lpdbri in m_lpdbRelations)
    {
        bResult = lpdbri.lpaChild.ChildEnd(lpdbri);
    }
    m_lpdbRelations.Clear();
    return bResult;
}

/// <inheritdoc/>              
public virtual bool ForceRel()
{
    return Unsupported();
}

/// <inheritdoc/>              
public virtual bool RelArea(uint uiRelNum, ref uint lpui)
{
    // uiRelNum is a zero-based index into this area's relations, and lpui receives that child's
    // area number; an index out of range leaves lpui as passed and still returns true.
    if (uiRelNum < m_lpdbRelations.Count)
        lpui = m_lpdbRelations[(int)uiRelNum].lpaChild.m_uiArea;
    return true;
}

/// <inheritdoc/>              
public virtual bool RelEval(DBRELINFO lpdbri)
{
    // Evaluates the relation expression with the parent's area selected, so unaliased field names
    // resolve in the parent, and stores the value in m_valResult. The caller's area is restored
    // even if the block throws. Success only means the block produced a non-null value.
    uint uiCurrent = State.CurrentWorkarea;

    try
    {
        // Select workarea to let the execution of the codeblock occur in context
        State.CurrentWorkarea = lpdbri.lpaParent.m_uiArea;
        m_valResult = lpdbri.itmCobExpr.EvalBlock(new object[0]);
    }
    finally
    {
        State.CurrentWorkarea = uiCurrent;
    }

    return m_valResult != null;
}

/// <inheritdoc/>              
public virtual bool RelText(uint uiRelNum, ref string lplpbExpr)
{
    // Same zero-based indexing as RelArea; an out-of-range number leaves the text as passed and
    // returns true.
    if (uiRelNum < m_lpdbRelations.Count)
        lplpbExpr = m_lpdbRelations[(int)uiRelNum].abKey;
    return true;
}

/// <inheritdoc/>              
public virtual bool SetRel(DBRELINFO lpdbri)
{
    // Registers lpdbri as a relation of this parent and lets the child count it; the relation is
    // kept in the list even if the child's ChildStart returns false.
    m_lpdbRelations.Add(lpdbri);
    return lpdbri.lpaChild.ChildStart(lpdbri);
}

#endregion

#region Orders Functions

/// <inheritdoc/>              
public virtual bool OrderListAdd(DBORDERINFO lpdbordInfo, string lpstrFullPath)
{
    return Unsupported();
}

/// <inheritdoc/>              
public virtual bool OrderListDelete(DBORDERINFO lpdbordInfo)
{
    return Unsupported();
}

/// <inheritdoc/>              
public virtual bool OrderListFocus(DBORDERINFO lpdbordInfo)
{
    return Unsupported();
}

/// <inheritdoc/>              
public virtual bool OrderListRebuild()
{
    return Unsupported();
}

/// <inheritdoc/>              
public virtual bool OrderCondition(DBORDERCONDINFO lpdbOrdCondInfo)
{
    return Unsupported();
}

/// <inheritdoc/>              
public virtual bool OrderCreate(DBORDERCREATEINFO lpdbocreateInfo)
{
    return Unsupported();
}

/// <inheritdoc/>              
public virtual bool OrderDestroy(DBORDERINFO lpdbordInfo)
{
    return Unsupported();
}

/// <inheritdoc/>              
public virtual bool OrderInfo(DBOrderInfo uiMsg, DBORDERINFO lpdbordInfo)
{
    // The result is cleared so the caller finds null rather than an earlier value.
    lpdbordInfo.itmResult = null;
    return Unsupported();
}

#endregion

#region Scoping Virtual Functions

/// <inheritdoc/>              
public virtual bool ClearFilter()
{
    // Turns filtering off and drops both the text and the block; SkipFilter then accepts every
    // record except deleted ones when the deleted setting is on.
    m_dbfi.fFilter = false;
    m_dbfi.abFilterText = "";
    m_dbfi.itmCobExpr = null;
    return true;
}

/// <inheritdoc/>              
public virtual bool ClearScope(IntPtr lpvOpt)
{
    // Close calls this, after which GetScope, SkipScope and Continue need a new SetScope before
    // they can be used.
    m_dbsi = null;
    return true;
}

/// <inheritdoc/>              
public virtual bool CountScope(IntPtr lpvOpt, ref int lplCount)
{
    return Unsupported();
}

/// <inheritdoc/>              
public virtual bool FilterText(ref string expr)
{
    expr = m_dbfi.abFilterText;
    return true;
}

/// <inheritdoc/>              
public virtual bool ScopeInfo(uint uiOrdinal, ref object lpitm)
{
    return Unsupported();
}

/// <inheritdoc/>              
public virtual bool SetFilter(DBFILTERINFO lpdbfi)
{
    // A filter without a codeblock only clears the current one. Otherwise the given info is stored
    // as is, including its text, and marked active.
    ClearFilter();
    if (lpdbfi.itmCobExpr != null)
    {
        m_dbfi = lpdbfi;
        m_dbfi.fFilter = true;
    }
    return true;
}




#endregion

#region Scoping Management Functions

/// <inheritdoc/>              
public virtual bool GetScope(DBSCOPEINFO lpdbsci)
{
    // Copies every scope field into the caller's object, so later changes to that object do not
    // alter the stored scope; a scope must have been set with SetScope.
    lpdbsci.fIgnoreDuplicates = m_dbsi.fIgnoreDuplicates;
    lpdbsci.fIgnoreFilter = m_dbsi.fIgnoreFilter;
    lpdbsci.fLast = m_dbsi.fLast;
    lpdbsci.fRest = m_dbsi.fRest;
    lpdbsci.itmCobFor = m_dbsi.itmCobFor;
    lpdbsci.itmCobWhile = m_dbsi.itmCobWhile;
    lpdbsci.itmRecID = m_dbsi.itmRecID;
    lpdbsci.lNext = m_dbsi.lNext;
    lpdbsci.lpstrFor = m_dbsi.lpstrFor;
    lpdbsci.lpstrWhile = m_dbsi.lpstrWhile;
    return true;
}

/// <inheritdoc/>              
public virtual bool SetScope(DBSCOPEINFO lpdbsci, ref IntPtr lplpvOpt)
{
    ClearScope(lplpvOpt);
    // Stores the caller's object itself, so later changes made through it, and Continue's rewrite
    // of NEXT, REST and the record ID, are shared by both sides.
    m_dbsi = lpdbsci;
    return true;
}

/// <inheritdoc/>              
public virtual bool SkipScope(IntPtr lpvOpt, int lCount)
{
    // Searches for up to lCount records that satisfy the stored FOR block within the scope and
    // leaves the last FOR result in m_fFound; the return value is the result of the last
    // navigation call. A record-ID scope tests only that record. NEXT and REST scopes first step
    // off the current record, and when WHILE fails they step back one and stop. Otherwise the
    // search starts at the top.
    bool fResult = false;
    bool bSuccess = true;
    int i = m_dbsi.lNext;
    bool bContinue = true;
    
    if (m_dbsi.itmRecID != null)
    {
        // Use Record ID
        bContinue = GoToId(m_dbsi.itmRecID);
        bSuccess = (!m_fEof);
        if (bSuccess)
        {
            // WHILE and FOR are both evaluated directly in the record-ID, NEXT and REST modes, so
            // both blocks must be set for them.
            bSuccess = (bool)m_dbsi.itmCobWhile.EvalBlock(new object[0]);
            if (bSuccess)
                fResult = (bool)m_dbsi.itmCobFor.EvalBlock(new object[0]);
        }

    }
    else if (i > 0)
    {
        // Use n record count
        while (bSuccess && !m_fEof && lCount != 0)
        {
            // The step comes before the tests, so the record current on entry is never matched;
            // this is what lets Continue move past a previous hit.
            bContinue = Skip(1);
            bSuccess = (bool)m_dbsi.itmCobWhile.EvalBlock(new object[0]);
            if (!bSuccess)
            {
                // While expr failed. Stop.
                bContinue = Skip(-1);
                break;
            }

            fResult = (bool)m_dbsi.itmCobFor.EvalBlock(new object[0]);
            
            if (fResult)
                lCount--;

            // NEXT counts every record visited, whether it matches or not. For example, NEXT 5
            // with lCount 1 from record 10 visits records 11 to 15 and stops at the first FOR
            // match or after record 15.
            bSuccess = (--i > 0);
        }
    }
    else if (m_dbsi.fRest)
    {
        // Scan rest of db
        while (!m_fEof && lCount != 0)
        {
            bContinue = Skip(1);
            bSuccess = (bool)m_dbsi.itmCobWhile.EvalBlock(new object[0]);
            if (!bSuccess)
            {
                // While expr failed. Stop.
                bContinue = Skip(-1);
                break;
            }

            fResult = (bool)m_dbsi.itmCobFor.EvalBlock(new object[0]);
            
            if (fResult)
                lCount--;
        }
    }
    else
    {
        // Scan all records / lCount
        bContinue = GoTop();
        // The all-records mode tests the top record before moving and does not consult WHILE. It
        // skips only while more matches are still wanted, so when it succeeds the cursor stays on
        // the last match.
        while (!m_fEof && lCount != 0)
        {
            fResult = (bool)m_dbsi.itmCobFor.EvalBlock(new object[0]);
            if (fResult)
                lCount--;
            if (lCount != 0)
                Skip(1);
        }
    }
    m_fFound = fResult;
    return bContinue;
}

/// <inheritdoc/>              
public virtual bool Continue()
{
    // Make sure we have a valid scope
    bool fResult = false;
    // Rewrites the stored scope as REST from the current record, with no NEXT count and no record
    // ID, and lets SkipScope look for the next single FOR match. Without a FOR block nothing moves
    // and false is returned.
    if (m_dbsi.itmCobFor != null)
    {
        m_dbsi.lNext = 0;
        m_dbsi.fRest = true;
        m_dbsi.itmRecID = null;
        fResult = this.SkipScope(IntPtr.Zero, 1);
    }
    return fResult;
}

#endregion

#region Miscellaneous RUNTIME SUPPORT

/// <inheritdoc/>              
public virtual bool Compile(string lpbExpr)
{
    // Wraps the expression as a parameterless codeblock and compiles it with the runtime's macro
    // compiler, honoring the VO macro syntax setting, and leaves the compiled result in
    // m_valResult. For example, "AGE > 30" is compiled as "{||AGE > 30}". An empty expression, a
    // missing compiler or a compiler exception posts an error and returns false.
    bool bResult = false;
    if (string.IsNullOrEmpty(lpbExpr))
    {
        PostError(
            GenCodes.EG_SYNTAX,
            SubCodes.EDB_EXPRESSION,
            "RDDBase.Compile");
    }
    else
    {
        // Codeblock-wraps the expression, so we can create a codeblock-item

        lpbExpr = "{||" + lpbExpr + "}";

        try
        {
            if (State.MacroCompiler != null)
            {
                bool fCodeblock = false;
                m_valResult = State.MacroCompiler.Compile(
                    lpbExpr,
                    this.m_voCompatibleMacroSyntax,
                    null,
                    ref fCodeblock);
                bResult = true;
            }
            else
            {
                m_valResult = null;
                PostError(
                    GenCodes.EG_CORRUPTION,
                    SubCodes.EDB_DRIVERLOAD,
                    "RddBase.Compile");
            }
        }
        catch (Exception ex)
        {
            // A compile failure is reported as a syntax error carrying the exception, and
            // m_valResult is cleared so an earlier codeblock is not mistaken for the result.
            m_valResult = null;
            PostError(
                GenCodes.EG_SYNTAX,
                SubCodes.EDB_EXPRESSION,
                ex);
        }
    }


    return bResult;
}

/// <inheritdoc/>              
public virtual bool Error(ErrorInfo lpErrInfo, bool fExec)
{
    return Unsupported();
}
/// <inheritdoc/>              
public virtual bool EvalBlock(ICodeblock lpitmBlock)
{
    // Selects this area while the block runs, so unaliased field references resolve here, then
    // restores the caller's area in every case. m_valResult is cleared first, so after a failure
    // it is null and the exception is posted as EG_UNKNOWN with EDB_EXPRESSION.
    bool bResult = false;
    uint uiWa;

    uiWa = State.CurrentWorkarea;
    State.CurrentWorkarea = m_uiArea;

    // Nil the result
    m_valResult = null;

    try
    {
        m_valResult = lpitmBlock.EvalBlock(new object[0]);
        bResult = true;
    }
    catch (Exception ex)
    {
        // Something failed
        PostError(GenCodes.EG_UNKNOWN, SubCodes.EDB_EXPRESSION, ex);
    }
    finally
    {
        State.CurrentWorkarea = uiWa;
    }

    return bResult;
}

#endregion

#region Network Control Functions / Locking

/// <inheritdoc/>              
public virtual bool AppendLock(LockMode uiMode)
{
    return Unsupported();
}

/// <inheritdoc/>              
public virtual bool HeaderLock(LockMode uiMode)
{
    return Unsupported();
}

/// <inheritdoc/>              
public virtual bool Lock(ref DBLOCKINFO lpdblockInfo)
{
    return Unsupported();
}

/// <inheritdoc/>              
public virtual bool Unlock(object recordID)
{
    return Unsupported();
}


#endregion

#region Memo Functions

/// <inheritdoc/>              
public virtual bool BlobInfo(uint uiPos, uint uiOrdinal, ref object lpitm)
{
    return Unsupported();
}

/// <inheritdoc/>              
public virtual bool CloseMemFile()
{
    return Unsupported();
}

/// <inheritdoc/>              
public virtual bool CreateMemFile(DBOPENINFO lpdboi)
{
    return Unsupported();
}

/// <inheritdoc/>              
public virtual bool GetValueFile(uint uiIndex, string lpbFile)
{
    return Unsupported();
}

/// <inheritdoc/>              
public virtual bool OpenMemFile(string fileName)
{
    return Unsupported();
}

/// <inheritdoc/>              
public virtual bool PutValueFile(uint index, string lpbFile)
{
    return Unsupported();
}

#endregion

#region Utility

protected bool Unsupported()
{
    // Posts EG_UNSUPPORTED with ERDD_UNSUPPORTED and returns false, so overridable members can
    // simply end with a call to it.
    PostError(GenCodes.EG_UNSUPPORTED, SubCodes.ERDD_UNSUPPORTED);
    return false;
}
private bool _CheckFieldName(ref string fieldname)
{
    uint i;

    // The name is replaced by its interned copy through the ref argument, so the caller's
    // descriptor ends up holding the interned string. Duplicates are checked case-insensitively
    // against the fields already added.
    fieldname = string.Intern(fieldname);

    // Do not allow duplicate field names.
    for (i = 0; i < m_uiFieldCount; i++)
    {
        if (string.Compare(fieldname, m_fields[i].fieldName, StringComparison.OrdinalIgnoreCase) == 0)
            return false;
    }
    return true;
}
protected void PostError(GenCodes gencode, SubCodes subcode)
{
    // All PostError variants fill the runtime's single shared ErrInfo object in place and clear it
    // first, so fields from an earlier error do not carry over. The subsystem name comes from this
    // instance's SysName, and the table file name from m_dbfName.
    ErrorInfo lpErrInfo = State.ErrInfo;
    lpErrInfo.Clear();
    this.SysName(ref lpErrInfo.SubSystem);
    lpErrInfo.Severity = (uint)Severity.ES_ERROR;
    lpErrInfo.GenCode = (uint)gencode;
    lpErrInfo.SubCode = (uint)subcode;
    lpErrInfo.FileName = m_dbfName;
}
protected void PostError(GenCodes gencode, SubCodes subcode, string methodname)
{
    ErrorInfo lpErrInfo = State.ErrInfo;
    lpErrInfo.Clear();
    this.SysName(ref lpErrInfo.SubSystem);
    lpErrInfo.Severity = (uint)Severity.ES_ERROR;
    lpErrInfo.GenCode = (uint)gencode;
    lpErrInfo.SubCode = (uint)subcode;
    // The method name is recorded as the error's function symbol.
    lpErrInfo.FuncSym = methodname;
    lpErrInfo.FileName = m_dbfName;
}
protected void PostError(GenCodes gencode, SubCodes subcode, Exception ex)
{
    ErrorInfo lpErrInfo = State.ErrInfo;
    lpErrInfo.Clear();
    this.SysName(ref lpErrInfo.SubSystem);
    lpErrInfo.Severity = (uint)Severity.ES_ERROR;
    // Only the exception-carrying variants mark the error as defaultable.
    lpErrInfo.CanDefault = true;
    lpErrInfo.GenCode = (uint)gencode;
    lpErrInfo.SubCode = (uint)subcode;
    lpErrInfo.FileName = m_dbfName;
    lpErrInfo.InnerExcept = ex;
    // Attempt to extract native OS code
    if (ex is System.IO.IOException)
    {
        // For IO exceptions the low 16 bits of the exception's HRESULT are kept as the OS error
        // code; for example, an HRESULT of 0x80070002 gives 2.
        lpErrInfo.OsCode = ((uint)Marshal.GetHRForException(ex)) & 0x0000ffff;
    }
}

protected void PostArgumentError(SubCodes subcode)
{
    ErrorInfo lpErrInfo = State.ErrInfo;
    lpErrInfo.Clear();
    this.SysName(ref lpErrInfo.SubSystem);
    lpErrInfo.Severity = (uint)Severity.ES_ERROR;
    // Argument errors always use the general code EG_ARG, with the specific reason carried in the
    // subcode.
    lpErrInfo.GenCode = (uint)GenCodes.EG_ARG;
    lpErrInfo.SubCode = (uint)subcode;
    lpErrInfo.FileName = m_dbfName;
}
protected void PostArgumentError(
    SubCodes subcode,
    object arg)
{
    ErrorInfo lpErrInfo = State.ErrInfo;
    lpErrInfo.Clear();
    this.SysName(ref lpErrInfo.SubSystem);
    lpErrInfo.Severity = (uint)Severity.ES_ERROR;
    lpErrInfo.GenCode = (uint)GenCodes.EG_ARG;
    lpErrInfo.SubCode = (uint)subcode;
    lpErrInfo.FileName = m_dbfName;
    // AddField passes the rejected field name here, so it appears as the single error argument.
    lpErrInfo.Args = new object[] { arg };
}
protected void PostArgumentError(
    SubCodes subcode,
    Exception ex)
{
    ErrorInfo lpErrInfo = State.ErrInfo;
    lpErrInfo.Clear();
    this.SysName(ref lpErrInfo.SubSystem);
    lpErrInfo.Severity = (uint)Severity.ES_ERROR;
    lpErrInfo.GenCode = (uint)GenCodes.EG_ARG;
    lpErrInfo.SubCode = (uint)subcode;
    lpErrInfo.FileName = m_dbfName;
    lpErrInfo.InnerExcept = ex;
    // Attempt to extract native OS code
    if (ex is System.IO.IOException)
    {
        // Same OS-code extraction as in the general exception variant.
        lpErrInfo.OsCode = ((uint)Marshal.GetHRForException(ex)) & 0x0000ffff;
    }
}
protected void PostDatatypeError(
    SubCodes subcode,
    System.Type argType,
    System.Type requiredType)
{
    ErrorInfo lpErrInfo = State.ErrInfo;
    lpErrInfo.Clear();
    this.SysName(ref lpErrInfo.SubSystem);
    lpErrInfo.Severity = (uint)Severity.ES_ERROR;
    lpErrInfo.GenCode = (uint)GenCodes.EG_DATATYPE;
    lpErrInfo.SubCode = (uint)subcode;
    lpErrInfo.FileName = m_dbfName;
    // Records both the received type and the expected type, under EG_DATATYPE.
    lpErrInfo.ArgTypeType = argType;
    lpErrInfo.ArgTypeReqType = requiredType;
}

protected FileStream _OpenFile(ref string filename)
{
    // Defaults to a plain FileStream rather than the platform-dependent stream.
    return _OpenFile(ref filename, true);
}
protected FileStream _OpenFile(ref string filename, bool forceFileStream)
{
    // Builds a list of candidate paths, opens the first one that exists and replaces filename with
    // that file's full path. A rooted name is tried alone. A relative name is tried in the
    // runtime's default directory (or the process's current directory when none is set) and then
    // in each runtime search path. For example, "cust.dbf" with default C:\data and search path
    // D:\x tries C:\data\cust.dbf, then D:\x\cust.dbf.
    List<string> lstPaths = new List<string>();
    FileStream fs = null;
    Exception excep = null;

    try
    {
        if (Path.IsPathRooted(filename))
        {
            lstPaths.Add(filename);
        }
        else
        {
            if (string.IsNullOrEmpty(State.Default))
            {
                lstPaths.Add(Path.GetFullPath(filename));
            }
            else
            {
                lstPaths.Add(Path.Combine(State.Default, filename));
            }
            foreach (string sPath in State.PathArray)
            {
                lstPaths.Add(Path.Combine(sPath, filename));
            }
        }
    }
    catch (Exception e)
    {
        // If the path list cannot be built, nothing is tried and this exception is rethrown at the
        // end.
        lstPaths.Clear();
        excep = e;
    }
    foreach (string sPath in lstPaths)
    {
        try
        {
            // Access and sharing follow the open flags: read-only tables open for reading, others
            // for read-write; shared tables let other processes read and write, others deny all
            // sharing.
            if (forceFileStream)
                fs = new FileStream(
                    sPath,
                    FileMode.Open,
                    m_fReadOnly ? FileAccess.Read : FileAccess.ReadWrite,
                    m_fShared ? FileShare.ReadWrite : FileShare.None,
                    4096,
                    FileOptions.RandomAccess);
            else
                fs = CreateFileStream(
                    sPath,
                    FileMode.Open,
                    m_fReadOnly ? FileAccess.Read : FileAccess.ReadWrite,
                    m_fShared ? FileShare.ReadWrite : FileShare.None,
                    4096,
                    FileOptions.RandomAccess);

            if (fs != null)
            {
                filename = Path.GetFullPath(sPath);
                break;
            }
        }
        catch (FileNotFoundException e)
        {
            // Only missing-file and missing-directory errors move on to the next candidate,
            // keeping the first such error for reporting; any other exception, such as a sharing
            // or access failure, propagates at once.
            if (excep == null)
                excep = e;
            continue;
        }
        catch (DirectoryNotFoundException e)
        {
            if (excep == null)
                excep = e;
            continue;
        }
    }
    if (fs == null)
    {
        // The first recorded error is the one rethrown, so a failure in the default directory is
        // reported even when later search paths also failed.
        throw excep;
    }
    return fs;
}
/// <summary>
/// Replacement for the standard .NET File Stream that use the CreateFile
/// API call instead of the generic File open mechanism
/// </summary>
/// <param name="path"></param>
/// <param name="mode"></param>
/// <param name="access"></param>
/// <param name="share"></param>
/// <param name="bufferSize"></param>
/// <param name="options"></param>
/// <returns></returns>
public static FileStream CreateFileStream(string path,
    FileMode mode, FileAccess access, FileShare share, int bufferSize,
    FileOptions options)
{
    //WinCE does not support our kernel library, so we must create a normal file stream
    if (State.Platform == PlatformID.WinCE || !State.UseWinApiFileStream)
        return new FileStream(path, mode, access, share, bufferSize, options);
    else
        return CreateWFileStream(path, mode, access, share, bufferSize,
            options);
}
/// <summary>
/// Create a WFileStream Class instance using the UNICODE version of the
/// CreateFile API call.
/// </summary>
/// <param name="path"></param>
/// <param name="mode"></param>
/// <param name="access"></param>
/// <param name="share"></param>
/// <param name="bufferSize"></param>
/// <param name="options"></param>
/// <returns></returns>
public static FileStream CreateWFileStream(string path,
    FileMode mode, FileAccess access, FileShare share, int bufferSize,
    FileOptions options)
{
    // The WFileStream is returned through the FileStream type, so callers treat both creation
    // paths alike.
    return new WFileStream(path, mode, access, share, bufferSize,
        options);
}
#endregion


}

}
