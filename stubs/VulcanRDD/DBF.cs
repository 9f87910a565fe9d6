/*
 * Stand-in for the runtime's DBF table driver (assembly VulcanRDD, which the runtime's
 * RegisteredRDD loads by name; the original driver assembly can't be had). Built on the
 * runtime's own RDDBase, with only the members the runtime's DB functions call: dBase tables
 * (header, field descriptors, records with their deleted flag), record and file locks taken
 * through the runtime's file layer (RDDBase._OpenFile and FileStream.Lock) plus a process-wide
 * lock table, memo fields in a memo file (DBF.Memo.cs) and index orders (DBF.Orders.cs).
 * Navigation, filters, SET DELETED, scopes, DbEval and Trans come from RDDBase itself.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Vulcan.Runtime;

namespace Vulcan.RDD
{
    /// <summary>The plain DBF driver; DBFNTX, DBFMEMO, DBFBLOB and the CDX drivers derive from it.</summary>
    public partial class DBF : RDDBase
    {
        protected const int HeaderSize = 32;
        const long LockBase = 1000000000L;

        /// <summary>Extension a table name gets when it has none.</summary>
        protected virtual string TableExt { get { return ".DBF"; } }

        /// <summary>
        /// Every table is decoded and reported as Windows-1252, or ISO-8859-1 where that code page
        /// is missing, and the code page mark at header byte 29 is never read and is left zero when
        /// a header is written; dBase tables carry a language driver there that a full driver uses
        /// to pick the table's code page.
        /// </summary>
        static readonly Encoding Ansi = GetEncoding(1252);

        FileStream m_stream;
        byte[] m_record;
        bool m_hot;
        bool m_updated;   // records written since the header's date was set
        uint m_headerLen;
        DateTime m_lastUpdate;
        readonly List<uint> m_locks = new List<uint>();

        static Encoding GetEncoding(int codePage)
        {
            try { return Encoding.GetEncoding(codePage); }
            catch (Exception) { return Encoding.GetEncoding(28591); }
        }

        public DBF()
        {
        }

        #region Open, create, close

        string TableFileName(DBOPENINFO info)
        {
            if (info.sExt == ".")
                return info.sName;
            return info.sName + (string.IsNullOrEmpty(info.sExt) ? TableExt : info.sExt);
        }

        static string FullName(string name)
        {
            if (!Path.IsPathRooted(name) && !string.IsNullOrEmpty(State.Default))
                name = Path.Combine(State.Default, name);
            return Path.GetFullPath(name);
        }

        void SetOpenInfo(DBOPENINFO info)
        {
            m_uiArea = info.uiArea;
            m_alias = info.sAlias;
            m_fShared = info.fShared;
            m_fReadOnly = info.fReadOnly;
        }

        /// <inheritdoc/>
        public override bool Open(DBOPENINFO info)
        {
            SetOpenInfo(info);
            string name = TableFileName(info);
            try
            {
                m_stream = _OpenFile(ref name);
            }
            catch (Exception ex)
            {
                m_dbfName = name;
                // a table that another work area or program holds is a network error (NetErr())
                RT_NetErr = ex is IOException && !(ex is FileNotFoundException) && !(ex is DirectoryNotFoundException);
                PostError(GenCodes.EG_OPEN, SubCodes.ERDD_OPEN_FILE, ex);
                return false;
            }
            m_dbfName = name;
            m_fileName = name;
            if (!ReadHeader())
            {
                CloseFiles();
                PostError(GenCodes.EG_CORRUPTION, SubCodes.ERDD_CORRUPT_HEADER, "DBF.Open");
                return false;
            }
            if (HasMemoFields() && !OpenMemFile(Path.ChangeExtension(m_dbfName, MemoExt)))
            {
                CloseFiles();
                return false;
            }
            OpenProductionBag();
            return GoTop();
        }

        /// <inheritdoc/>
        public override bool Create(DBOPENINFO info)
        {
            if (!base.Create(info))
                return false;
            SetOpenInfo(info);
            m_dbfName = m_fileName = FullName(TableFileName(info));
            m_uiRecSize = 1;
            for (uint i = 0; i < m_uiFieldCount; i++)
            {
                string name = m_fields[i].fieldName.Trim().ToUpperInvariant();
                m_fields[i].fieldName = m_fields[i].fieldAlias = name.Substring(0, Math.Min(name.Length, DBFFIELD_NAMELEN));
                m_fields[i].fieldLength = FixedLength(m_fields[i]);
                m_fieldOffsets[i] = m_uiRecSize;
                m_uiRecSize += m_fields[i].fieldLength;
            }
            m_headerLen = (uint)(HeaderSize + HeaderSize * m_uiFieldCount + 1);
            m_uiDataOffs = m_headerLen;
            m_lRecCount = 0;
            try
            {
                m_stream = new FileStream(m_dbfName, FileMode.Create, FileAccess.ReadWrite, FileShare.None, 4096, FileOptions.RandomAccess);
                WriteHeader(true);
                if (HasMemoFields() && !CreateMemFile(info))
                {
                    CloseFiles();
                    return false;
                }
            }
            catch (Exception ex)
            {
                CloseFiles();
                PostError(GenCodes.EG_CREATE, SubCodes.ERDD_CREATE_FILE, ex);
                return false;
            }
            m_record = new byte[m_uiRecSize];
            return GoTop();
        }

        static uint FixedLength(DBFFIELD f)
        {
            switch (f.fieldType)
            {
                case DBFFIELD.FieldType.Date: return 8;
                case DBFFIELD.FieldType.Logic: return 1;
                case DBFFIELD.FieldType.Memo: return 10;
                case DBFFIELD.FieldType.FoxInteger: return 4;
                case DBFFIELD.FieldType.FoxDouble:
                case DBFFIELD.FieldType.FoxCurrency:
                case DBFFIELD.FieldType.FoxDateTime: return 8;
            }
            return f.fieldLength;
        }

        bool HasMemoFields()
        {
            for (uint i = 0; i < m_uiFieldCount; i++)
                if (m_fields[i].fieldType == DBFFIELD.FieldType.Memo)
                    return true;
            return false;
        }

        bool ReadHeader()
        {
            byte[] head = new byte[HeaderSize];
            if (ReadAt(0, head) != HeaderSize)
                return false;
            m_lastUpdate = HeaderDate(head);
            m_lRecCount = BitConverter.ToUInt32(head, 4);
            m_headerLen = BitConverter.ToUInt16(head, 8);
            m_uiRecSize = BitConverter.ToUInt16(head, 10);
            m_uiDataOffs = m_headerLen;
            if (m_headerLen < HeaderSize + 1 || m_uiRecSize < 1)
                return false;
            byte[] desc = new byte[m_headerLen - HeaderSize];
            if (ReadAt(HeaderSize, desc) != desc.Length)
                return false;
            var fields = new List<DBFFIELD>();
            var offsets = new List<uint>();
            uint offset = 1;
            for (int pos = 0; pos + HeaderSize <= desc.Length && desc[pos] != 0x0D; pos += HeaderSize)
            {
                string name = Encoding.ASCII.GetString(desc, pos, 11);
                int nul = name.IndexOf('\0');
                if (nul >= 0)
                    name = name.Substring(0, nul);
                var type = (DBFFIELD.FieldType)char.ToUpperInvariant((char)desc[pos + DBFFIELD_TYPEOFFSET]);
                uint len = desc[pos + DBFFIELD_SIZEOFFSET];
                uint dec = desc[pos + DBFFIELD_DECOFFSET];
                if (type == DBFFIELD.FieldType.Character)
                {
                    // Character fields longer than 255 keep the high byte of their length in the decimals byte.
                    len += dec * 256;
                    dec = 0;
                }
                fields.Add(new DBFFIELD(name.Trim(), type, len, dec));
                offsets.Add(offset);
                offset += len;
            }
            if (fields.Count == 0 || offset > m_uiRecSize)
                return false;
            SetFieldExtent((uint)fields.Count);
            for (int i = 0; i < fields.Count; i++)
            {
                DBFFIELD f = fields[i];
                AddField(ref f);
                m_fieldOffsets[i] = offsets[i];
            }
            m_record = new byte[m_uiRecSize];
            return true;
        }

        static DateTime HeaderDate(byte[] head)
        {
            try { return new DateTime(1900 + head[1], Math.Max(1, (int)head[2]), Math.Max(1, (int)head[3])); }
            catch (ArgumentException) { return DateTime.MinValue; }
        }

        /// <summary>Writes the table header; with fields, also the field descriptors and an empty data part.</summary>
        void WriteHeader(bool withFields)
        {
            m_lastUpdate = DateTime.Today;
            m_updated = false;
            byte[] head = new byte[withFields ? m_headerLen + 1 : HeaderSize];
            head[0] = HeaderVersion();
            head[1] = (byte)(m_lastUpdate.Year - 1900);
            head[2] = (byte)m_lastUpdate.Month;
            head[3] = (byte)m_lastUpdate.Day;
            BitConverter.GetBytes(m_lRecCount).CopyTo(head, 4);
            BitConverter.GetBytes((ushort)m_headerLen).CopyTo(head, 8);
            BitConverter.GetBytes((ushort)m_uiRecSize).CopyTo(head, 10);
            if (withFields)
            {
                for (uint i = 0; i < m_uiFieldCount; i++)
                {
                    int pos = (int)(HeaderSize + HeaderSize * i);
                    DBFFIELD f = m_fields[i];
                    byte[] name = Encoding.ASCII.GetBytes(f.fieldName);
                    Array.Copy(name, 0, head, pos, Math.Min(name.Length, DBFFIELD_NAMELEN));
                    head[pos + DBFFIELD_TYPEOFFSET] = (byte)f.fieldType;
                    BitConverter.GetBytes(m_fieldOffsets[i]).CopyTo(head, pos + 12);
                    head[pos + DBFFIELD_SIZEOFFSET] = (byte)(f.fieldLength & 0xFF);
                    head[pos + DBFFIELD_DECOFFSET] = (byte)(f.fieldType == DBFFIELD.FieldType.Character ? f.fieldLength >> 8 : f.fieldDecimals);
                }
                head[m_headerLen - 1] = 0x0D;
                head[m_headerLen] = 0x1A;
            }
            WriteAt(0, head, head.Length);
        }

        /// <summary>dBase version byte: 0x03 plain, 0x83 with a DBT memo, 0xF5 with an FPT memo.</summary>
        byte HeaderVersion()
        {
            if (!HasMemoFields())
                return 0x03;
            return FptMemo ? (byte)0xF5 : (byte)0x83;
        }

        void CloseFiles()
        {
            if (m_stream != null)
            {
                m_stream.Dispose();
                m_stream = null;
            }
            CloseMemFile();
        }

        /// <inheritdoc/>
        public override bool Close()
        {
            bool ok = true;
            if (m_stream != null)
            {
                ok = GoCold();
                if (m_updated)
                    WriteHeader(false);
                CloseBags();
                ReleaseAllLocks();
                CloseFiles();
            }
            return base.Close() && ok;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && m_stream != null)
            {
                CloseBags();
                ReleaseAllLocks();
                CloseFiles();
            }
            base.Dispose(disposing);
        }

        /// <inheritdoc/>
        public override bool Flush()
        {
            if (!GoCold())
                return false;
            SaveBags();
            m_stream.Flush();
            if (m_memo != null)
                m_memo.Flush();
            return true;
        }

        /// <inheritdoc/>
        public override bool SysName(ref string name)
        {
            name = GetType().Name;
            return true;
        }

        #endregion

        #region File access

        int ReadAt(long offset, byte[] buffer) { return ReadAt(m_stream, offset, buffer); }

        void WriteAt(long offset, byte[] buffer, int count) { WriteAt(m_stream, offset, buffer, count); }

        // table and memo file alike: read until the buffer is full or the file ends
        static int ReadAt(Stream stream, long offset, byte[] buffer)
        {
            stream.Seek(offset, SeekOrigin.Begin);
            int total = 0, n;
            while (total < buffer.Length && (n = stream.Read(buffer, total, buffer.Length - total)) > 0)
                total += n;
            return total;
        }

        static void WriteAt(Stream stream, long offset, byte[] buffer, int count)
        {
            stream.Seek(offset, SeekOrigin.Begin);
            stream.Write(buffer, 0, count);
            stream.Flush();
        }

        long RecordOffset(uint recno)
        {
            return m_headerLen + (long)(recno - 1) * m_uiRecSize;
        }

        /// <summary>In shared mode another work area or process may have appended: the header counts.</summary>
        void RefreshRecCount()
        {
            if (!m_fShared)
                return;
            byte[] count = new byte[4];
            if (ReadAt(4, count) == 4)
                m_lRecCount = BitConverter.ToUInt32(count, 0);
        }

        void BlankRecord()
        {
            for (int i = 0; i < m_record.Length; i++)
                m_record[i] = (byte)' ';
            for (uint i = 0; i < m_uiFieldCount; i++)
                if (IsBinary(m_fields[i].fieldType))
                    Array.Clear(m_record, (int)m_fieldOffsets[i], (int)m_fields[i].fieldLength);
        }

        /// <summary>Makes recno the current record, or the phantom record past the end when it is out of range.</summary>
        void LoadRecord(uint recno)
        {
            if (recno >= 1 && recno <= m_lRecCount)
            {
                m_lRecno = recno;
                if (ReadAt(RecordOffset(recno), m_record) == m_record.Length)
                {
                    m_fEof = false;
                    m_fBuffValid = true;
                    return;
                }
            }
            m_lRecno = m_lRecCount + 1;
            m_fEof = true;
            BlankRecord();
            m_fBuffValid = true;
        }

        #endregion

        #region Navigation

        /// <inheritdoc/>
        public override bool GoTo(uint lRec)
        {
            if (!GoCold())
                return false;
            RefreshRecCount();
            LoadRecord(lRec);
            m_fBof = m_lRecCount == 0;
            return SyncChildren();
        }

        /// <inheritdoc/>
        public override bool GoToId(object lpitm)
        {
            return GoTo(Convert.ToUInt32(Plain(lpitm) ?? 0u));
        }

        /// <inheritdoc/>
        public override bool GoTop()
        {
            if (!GoCold())
                return false;
            RefreshRecCount();
            m_fBof = m_fEof = false;
            if (m_focus != null)
                OrderGoTop();
            else
                LoadRecord(1);
            bool ok = true;
            if (m_fEof)
                m_fBof = true;
            else
            {
                m_fTop = true;
                ok = SkipFilter(1);
                m_fTop = false;
                if (m_fEof)
                    m_fBof = true;
            }
            return ok && SyncChildren();
        }

        /// <inheritdoc/>
        public override bool GoBottom()
        {
            if (!GoCold())
                return false;
            RefreshRecCount();
            m_fBof = m_fEof = false;
            if (m_focus != null)
                OrderGoBottom();
            else
                LoadRecord(m_lRecCount);
            bool ok = true;
            if (m_fEof)
                m_fBof = true;
            else
            {
                m_fBottom = true;
                ok = SkipFilter(-1);
                m_fBottom = false;
                if (m_fBof)
                {
                    // nothing visible: the phantom record
                    LoadRecord(0);
                    m_fBof = m_fEof = true;
                }
            }
            return ok && SyncChildren();
        }

        /// <inheritdoc/>
        public override bool Skip(int lCount)
        {
            bool ok = base.Skip(lCount);
            return SyncChildren() && ok;
        }

        /// <inheritdoc/>
        public override bool SkipFilter(int lCount)
        {
            // The filter block names this table's fields, also when a parent's relation moves it.
            uint current = State.CurrentWorkarea;
            State.CurrentWorkarea = m_uiArea;
            try
            {
                return base.SkipFilter(lCount);
            }
            finally
            {
                State.CurrentWorkarea = current;
            }
        }

        /// <inheritdoc/>
        public override bool SkipRaw(int lCount)
        {
            if (!GoCold())
                return false;
            if (lCount == 0)
            {
                if (!m_fEof)
                    LoadRecord(m_lRecno);
                return true;
            }
            RefreshRecCount();
            if (m_focus != null)
                return OrderSkipRaw(lCount);
            long target = (long)m_lRecno + lCount;
            if (lCount < 0 && m_fEof)
                target = (long)m_lRecCount + 1 + lCount;
            if (target < 1)
            {
                LoadRecord(1);
                m_fBof = true;
            }
            else
            {
                LoadRecord(target > m_lRecCount ? 0 : (uint)target);
                m_fBof = false;
            }
            if (m_lRecCount == 0)
                m_fBof = m_fEof = true;
            return true;
        }

        /// <inheritdoc/>
        public override bool Recno(ref object recno)
        {
            recno = m_lRecno;
            return true;
        }

        /// <inheritdoc/>
        public override bool Reccount(ref uint lpdwCount)
        {
            RefreshRecCount();
            lpdwCount = m_lRecCount;
            return true;
        }

        #endregion

        #region Records and fields

        /// <inheritdoc/>
        public override bool Append(bool fReleaseLocks)
        {
            if (!GoCold())
                return false;
            if (m_fReadOnly)
            {
                PostError(GenCodes.EG_READONLY, SubCodes.ERDD_READONLY);
                return false;
            }
            if (m_fShared && fReleaseLocks)
                ReleaseAllLocks();
            RefreshRecCount();
            uint recno = m_lRecCount + 1;
            if (m_fShared && !m_fFlock && !LockRecord(recno))
            {
                RT_NetErr = true;
                PostError(GenCodes.EG_APPENDLOCK, SubCodes.ERDD_APPENDLOCK);
                return false;
            }
            BlankRecord();
            m_lRecCount = recno;
            m_lRecno = recno;
            WriteAt(RecordOffset(recno), m_record, m_record.Length);
            WriteAt(RecordOffset(recno + 1), new byte[] { 0x1A }, 1);
            WriteHeader(false);
            m_fEof = m_fBof = false;
            m_fNewRecord = true;
            m_fBuffValid = true;
            m_hot = true;
            return true;
        }

        /// <inheritdoc/>
        public override bool GoHot()
        {
            if (m_hot)
                return true;
            if (m_fReadOnly)
            {
                PostError(GenCodes.EG_READONLY, SubCodes.ERDD_READONLY);
                return false;
            }
            if (m_fShared && !m_fFlock && !m_locks.Contains(m_lRecno))
            {
                PostError(GenCodes.EG_UNLOCKED, SubCodes.ERDD_UNLOCKED);
                return false;
            }
            m_hot = true;
            return true;
        }

        /// <inheritdoc/>
        public override bool GoCold()
        {
            if (!m_hot)
                return true;
            m_hot = false;
            m_fNewRecord = false;
            if (m_fEof)
                return true;
            WriteAt(RecordOffset(m_lRecno), m_record, m_record.Length);
            m_updated = true;
            return UpdateOrders(m_lRecno);
        }

        /// <inheritdoc/>
        public override bool DeleteRecord()
        {
            return MarkDeleted((byte)'*');
        }

        /// <inheritdoc/>
        public override bool Recall()
        {
            return MarkDeleted((byte)' ');
        }

        bool MarkDeleted(byte flag)
        {
            if (m_fEof)
                return true;
            if (!GoHot())
                return false;
            m_record[0] = flag;
            return true;
        }

        /// <inheritdoc/>
        public override bool Deleted(ref bool lpfStatus)
        {
            lpfStatus = m_record[0] == (byte)'*';
            return true;
        }

        /// <inheritdoc/>
        public override bool GetRec(ref byte[] record)
        {
            record = (byte[])m_record.Clone();
            return true;
        }

        /// <inheritdoc/>
        public override bool PutRec(byte[] record)
        {
            if (!GoHot())
                return false;
            Array.Copy(record, m_record, Math.Min(record.Length, m_record.Length));
            return true;
        }

        /// <inheritdoc/>
        public override bool GetValue(uint uiIndex, ref object lpitm)
        {
            if (uiIndex >= m_uiFieldCount)
            {
                PostArgumentError(SubCodes.EDB_FIELDINDEX, uiIndex + 1);
                return false;
            }
            try
            {
                lpitm = ReadField(uiIndex);
                return true;
            }
            catch (Exception ex)
            {
                PostError(GenCodes.EG_READ, SubCodes.ERDD_READ, ex);
                return false;
            }
        }

        /// <inheritdoc/>
        public override bool PutValue(uint index, object lpitm)
        {
            if (index >= m_uiFieldCount)
            {
                PostArgumentError(SubCodes.EDB_FIELDINDEX, index + 1);
                return false;
            }
            // Writing to the phantom record past the end is ignored.
            if (m_fEof)
                return true;
            if (!GoHot())
                return false;
            return WriteField(index, Plain(lpitm));
        }

        /// <inheritdoc/>
        public override bool RecInfo(object iRecID, DBRecordInfo uiOrdinal, ref object lptmResult)
        {
            uint recno = Convert.ToUInt32(Plain(iRecID) ?? 0u);
            if (recno == 0)
                recno = m_lRecno;
            switch (uiOrdinal)
            {
                case DBRecordInfo.DBRI_DELETED:
                    byte[] flag = new byte[] { m_record[0] };
                    if (recno != m_lRecno && (recno > m_lRecCount || ReadAt(RecordOffset(recno), flag) != 1))
                        flag[0] = (byte)' ';
                    lptmResult = flag[0] == (byte)'*';
                    return true;
                case DBRecordInfo.DBRI_LOCKED:
                    lptmResult = m_fFlock || m_locks.Contains(recno);
                    return true;
                case DBRecordInfo.DBRI_RECSIZE:
                    lptmResult = m_uiRecSize;
                    return true;
                case DBRecordInfo.DBRI_UPDATED:
                    lptmResult = m_hot;
                    return true;
            }
            return base.RecInfo(recno, uiOrdinal, ref lptmResult);
        }

        /// <inheritdoc/>
        public override bool Info(DBInfo uiOrdinal, ref object lpitm)
        {
            switch (uiOrdinal)
            {
                case DBInfo.DBI_ISDBF:
                case DBInfo.DBI_VALIDBUFFER:
                    lpitm = true;
                    return true;
                case DBInfo.DBI_GETHEADERSIZE:
                    lpitm = m_headerLen;
                    return true;
                case DBInfo.DBI_LASTUPDATE:
                    lpitm = m_lastUpdate;
                    return true;
                case DBInfo.DBI_GETRECSIZE:
                    lpitm = m_uiRecSize;
                    return true;
                case DBInfo.DBI_FULLPATH:
                    lpitm = m_dbfName;
                    return true;
                case DBInfo.DBI_TABLEEXT:
                    lpitm = TableExt;
                    return true;
                case DBInfo.DBI_MEMOEXT:
                    lpitm = MemoExt;
                    return true;
                case DBInfo.DBI_MEMOBLOCKSIZE:
                    lpitm = MemoBlockSize;
                    return true;
                case DBInfo.DBI_ISANSI:
                    lpitm = m_fAnsi;
                    return true;
                case DBInfo.DBI_CODEPAGE:
                    lpitm = Ansi.CodePage;
                    return true;
                case DBInfo.DBI_ISFLOCK:
                    lpitm = m_fFlock;
                    return true;
                case DBInfo.DBI_LOCKCOUNT:
                    lpitm = m_locks.Count;
                    return true;
                case DBInfo.DBI_GETLOCKARRAY:
                    lpitm = m_locks.ToArray();
                    return true;
                case DBInfo.DBI_FILEHANDLE:
                    lpitm = m_stream.SafeFileHandle.DangerousGetHandle();
                    return true;
                case DBInfo.DBI_MEMOHANDLE:
                    lpitm = m_memo == null ? IntPtr.Zero : m_memo.SafeFileHandle.DangerousGetHandle();
                    return true;
            }
            return base.Info(uiOrdinal, ref lpitm);
        }

        /// <inheritdoc/>
        public override bool Zap()
        {
            if (!GoCold())
                return false;
            if (m_fShared || m_fReadOnly)
            {
                PostError(m_fReadOnly ? GenCodes.EG_READONLY : GenCodes.EG_SHARED, m_fReadOnly ? SubCodes.ERDD_READONLY : SubCodes.ERDD_SHARED);
                return false;
            }
            m_lRecCount = 0;
            m_stream.SetLength(m_headerLen);
            WriteAt(m_headerLen, new byte[] { 0x1A }, 1);
            WriteHeader(false);
            return RebuildOrders() && GoTop();
        }

        /// <inheritdoc/>
        public override bool Pack()
        {
            if (!GoCold())
                return false;
            if (m_fShared || m_fReadOnly)
            {
                PostError(m_fReadOnly ? GenCodes.EG_READONLY : GenCodes.EG_SHARED, m_fReadOnly ? SubCodes.ERDD_READONLY : SubCodes.ERDD_SHARED);
                return false;
            }
            uint kept = 0;
            for (uint recno = 1; recno <= m_lRecCount; recno++)
            {
                ReadAt(RecordOffset(recno), m_record);
                if (m_record[0] == (byte)'*')
                    continue;
                kept++;
                if (kept != recno)
                    WriteAt(RecordOffset(kept), m_record, m_record.Length);
            }
            m_lRecCount = kept;
            m_stream.SetLength(RecordOffset(kept + 1));
            WriteAt(RecordOffset(kept + 1), new byte[] { 0x1A }, 1);
            WriteHeader(false);
            return RebuildOrders() && GoTop();
        }

        #endregion

        #region Locks

        /// <summary>Locks held in this process, per table file: which work area holds the file or a record.</summary>
        class LockTable
        {
            public DBF FileOwner;
            public readonly Dictionary<uint, DBF> Records = new Dictionary<uint, DBF>();
        }

        static readonly Dictionary<string, LockTable> s_locks = new Dictionary<string, LockTable>(StringComparer.OrdinalIgnoreCase);

        LockTable Locks
        {
            get
            {
                LockTable table;
                if (!s_locks.TryGetValue(m_dbfName, out table))
                    s_locks[m_dbfName] = table = new LockTable();
                return table;
            }
        }

        bool LockRecord(uint recno)
        {
            if (!m_fShared || m_locks.Contains(recno))
                return true;
            lock (s_locks)
            {
                LockTable table = Locks;
                DBF owner;
                if ((table.FileOwner != null && table.FileOwner != this) || table.Records.TryGetValue(recno, out owner))
                    return false;
                try
                {
                    m_stream.Lock(LockBase + recno, 1);
                }
                catch (IOException)
                {
                    return false;
                }
                table.Records[recno] = this;
                m_locks.Add(recno);
                return true;
            }
        }

        void UnlockRecord(uint recno)
        {
            if (!m_locks.Remove(recno))
                return;
            lock (s_locks)
            {
                Locks.Records.Remove(recno);
                try { m_stream.Unlock(LockBase + recno, 1); }
                catch (IOException) { }
            }
        }

        bool LockFile()
        {
            if (!m_fShared || m_fFlock)
                return m_fFlock = true;
            lock (s_locks)
            {
                LockTable table = Locks;
                if (table.FileOwner != null)
                    return false;
                foreach (DBF owner in table.Records.Values)
                    if (owner != this)
                        return false;
                try
                {
                    m_stream.Lock(LockBase, LockBase);
                }
                catch (IOException)
                {
                    return false;
                }
                table.FileOwner = this;
                return m_fFlock = true;
            }
        }

        void ReleaseAllLocks()
        {
            if (m_stream == null)
                return;
            foreach (uint recno in m_locks.ToArray())
                UnlockRecord(recno);
            if (m_fFlock && m_fShared)
            {
                lock (s_locks)
                {
                    Locks.FileOwner = null;
                    try { m_stream.Unlock(LockBase, LockBase); }
                    catch (IOException) { }
                }
            }
            m_fFlock = false;
        }

        /// <inheritdoc/>
        public override bool Lock(ref DBLOCKINFO lpdblockInfo)
        {
            if (!GoCold())
                return false;
            uint recno = Convert.ToUInt32(Plain(lpdblockInfo.recID) ?? 0u);
            if (recno == 0)
                recno = m_lRecno;
            switch (lpdblockInfo.uiMethod)
            {
                case DBLOCKINFO.LockMethod.DBLM_FILE:
                    ReleaseAllLocks();
                    lpdblockInfo.fResult = LockFile();
                    break;
                case DBLOCKINFO.LockMethod.DBLM_EXCLUSIVE:
                    ReleaseAllLocks();
                    lpdblockInfo.fResult = LockRecord(recno);
                    break;
                default:
                    lpdblockInfo.fResult = LockRecord(recno);
                    break;
            }
            if (!lpdblockInfo.fResult)
                RT_NetErr = true;
            else if (recno == m_lRecno && !m_fEof)
                LoadRecord(recno);   // the record as it is now that it is ours
            return true;
        }

        /// <inheritdoc/>
        public override bool Unlock(object recordID)
        {
            if (!GoCold())
                return false;
            uint recno = Convert.ToUInt32(Plain(recordID) ?? 0u);
            if (recno == 0)
                ReleaseAllLocks();
            else
                UnlockRecord(recno);
            return true;
        }

        /// <inheritdoc/>
        public override bool AppendLock(LockMode uiMode)
        {
            if (uiMode == LockMode.T_UNLOCK)
            {
                UnlockRecord(m_lRecCount + 1);
                return true;
            }
            RefreshRecCount();
            return LockRecord(m_lRecCount + 1);
        }

        /// <inheritdoc/>
        public override bool HeaderLock(LockMode uiMode)
        {
            if (uiMode == LockMode.T_UNLOCK)
            {
                UnlockRecord(0);
                return true;
            }
            return LockRecord(0);
        }

        #endregion

        #region Relations

        /// <inheritdoc/>
        public override bool SetRel(DBRELINFO lpdbri)
        {
            return base.SetRel(lpdbri) && lpdbri.lpaChild.ChildSync(lpdbri);
        }

        /// <inheritdoc/>
        public override bool ChildSync(DBRELINFO lpdbri)
        {
            // The child follows its parent: the relation's value is sought in the controlling order,
            // or taken as a record number when there is none; a parent at its end leaves the child there too.
            bool parentEof = false;
            lpdbri.lpaParent.Eof(ref parentEof);
            if (parentEof)
                return GoTo(0);
            object value;
            try
            {
                RelEval(lpdbri);
                value = Plain(m_valResult);
            }
            catch (Exception ex)
            {
                PostError(GenCodes.EG_UNKNOWN, SubCodes.EDB_EXPRESSION, ex);
                return false;
            }
            if (m_focus == null)
                return GoTo(value == null ? 0 : Convert.ToUInt32(value is IFloat ? ((IFloat)value).Value : value));
            DBSEEKINFO seek = new DBSEEKINFO();
            seek.lpval = value;
            return Seek(seek);
        }

        /// <inheritdoc/>
        public override bool ForceRel()
        {
            return SyncChildren();
        }

        #endregion

        /// <summary>A runtime value as a plain object (a usual is unwrapped).</summary>
        protected static object Plain(object value)
        {
            if (value is __Usual)
                return ((__Usual)value).ToObject();
            return value;
        }
    }
}
