/*
 * Stand-in for the runtime's DBF driver (see DBF.cs): memo fields kept in a memo file beside
 * the table, in the dBase DBT layout (512-byte blocks, text ended by two 0x1A bytes) or, for the
 * FoxPro drivers, the FPT layout (header with the next free block and the block size, each memo
 * a block run with its type and length in front).
 */
using System;
using System.IO;
using Vulcan.Runtime;

namespace Vulcan.RDD
{
    public partial class DBF
    {
        const int MemoHeaderSize = 512;

        FileStream m_memo;

        /// <summary>Extension of the memo file when the runtime's memo extension setting is empty.</summary>
        protected virtual string DefaultMemoExt { get { return ".DBT"; } }

        /// <summary>True for the FPT memo layout, false for DBT.</summary>
        protected virtual bool FptMemo { get { return false; } }

        string MemoExt
        {
            get { return string.IsNullOrEmpty(RT_MemoExt) ? DefaultMemoExt : RT_MemoExt; }
        }

        uint m_memoBlockSize = 512;

        uint MemoBlockSize
        {
            get { return m_memoBlockSize; }
        }

        /// <inheritdoc/>
        public override bool CreateMemFile(DBOPENINFO lpdboi)
        {
            m_memoName = Path.ChangeExtension(m_dbfName, MemoExt);
            try
            {
                m_memo = new FileStream(m_memoName, FileMode.Create, FileAccess.ReadWrite, FileShare.None, 4096, FileOptions.RandomAccess);
            }
            catch (Exception ex)
            {
                PostError(GenCodes.EG_CREATE, SubCodes.ERDD_CREATE_MEMO, ex);
                return false;
            }
            byte[] head = new byte[MemoHeaderSize];
            if (FptMemo)
            {
                m_memoBlockSize = RT_MemoBlockSize == 0 ? 64 : RT_MemoBlockSize;
                PutBigEndian(head, 0, (uint)((MemoHeaderSize + m_memoBlockSize - 1) / m_memoBlockSize));
                head[6] = (byte)(m_memoBlockSize >> 8);
                head[7] = (byte)m_memoBlockSize;
            }
            else
            {
                m_memoBlockSize = 512;
                BitConverter.GetBytes(1u).CopyTo(head, 0);
                head[16] = 0x03;
            }
            MemoWrite(0, head, head.Length);
            m_fDbt = true;
            return true;
        }

        /// <inheritdoc/>
        public override bool OpenMemFile(string fileName)
        {
            try
            {
                m_memo = _OpenFile(ref fileName);
            }
            catch (Exception ex)
            {
                PostError(GenCodes.EG_OPEN, SubCodes.ERDD_OPEN_MEMO, ex);
                return false;
            }
            m_memoName = fileName;
            byte[] head = new byte[8];
            MemoRead(0, head);
            m_memoBlockSize = FptMemo ? (uint)((head[6] << 8) | head[7]) : 512;
            if (m_memoBlockSize == 0)
                m_memoBlockSize = 64;
            m_fDbt = true;
            return true;
        }

        /// <inheritdoc/>
        public override bool CloseMemFile()
        {
            if (m_memo != null)
            {
                m_memo.Dispose();
                m_memo = null;
            }
            m_fDbt = false;
            return true;
        }

        string ReadMemo(uint block)
        {
            if (block == 0 || m_memo == null)
                return "";
            long offset = (long)block * m_memoBlockSize;
            if (FptMemo)
            {
                byte[] head = new byte[8];
                if (MemoRead(offset, head) != 8)
                    return "";
                byte[] data = new byte[GetBigEndian(head, 4)];
                int n = MemoRead(offset + 8, data);
                return Ansi.GetString(data, 0, n);
            }
            var text = new System.Text.StringBuilder();
            byte[] chunk = new byte[m_memoBlockSize];
            int read;
            while ((read = MemoRead(offset, chunk)) > 0)
            {
                int end = Array.IndexOf(chunk, (byte)0x1A, 0, read);
                text.Append(Ansi.GetString(chunk, 0, end < 0 ? read : end));
                if (end >= 0)
                    break;
                offset += read;
            }
            return text.ToString();
        }

        /// <summary>Stores a memo and returns its block; an FPT memo that still fits stays in its old blocks.</summary>
        uint WriteMemo(uint oldBlock, string value)
        {
            byte[] data = Ansi.GetBytes(value);
            byte[] entry;
            if (FptMemo)
            {
                entry = new byte[8 + data.Length];
                PutBigEndian(entry, 0, 1);
                PutBigEndian(entry, 4, (uint)data.Length);
                data.CopyTo(entry, 8);
                if (oldBlock != 0)
                {
                    byte[] head = new byte[8];
                    MemoRead((long)oldBlock * m_memoBlockSize, head);
                    if (Blocks(8 + GetBigEndian(head, 4)) >= Blocks((uint)entry.Length))
                    {
                        MemoWrite((long)oldBlock * m_memoBlockSize, entry, entry.Length);
                        return oldBlock;
                    }
                }
            }
            else
            {
                entry = new byte[data.Length + 2];
                data.CopyTo(entry, 0);
                entry[data.Length] = entry[data.Length + 1] = 0x1A;
            }
            byte[] next = new byte[4];
            MemoRead(0, next);
            uint block = FptMemo ? GetBigEndian(next, 0) : BitConverter.ToUInt32(next, 0);
            uint blocks = Blocks((uint)entry.Length);
            byte[] padded = new byte[blocks * m_memoBlockSize];
            entry.CopyTo(padded, 0);
            MemoWrite((long)block * m_memoBlockSize, padded, padded.Length);
            if (FptMemo)
                PutBigEndian(next, 0, block + blocks);
            else
                BitConverter.GetBytes(block + blocks).CopyTo(next, 0);
            MemoWrite(0, next, 4);
            return block;
        }

        uint Blocks(uint bytes)
        {
            return (bytes + m_memoBlockSize - 1) / m_memoBlockSize;
        }

        int MemoRead(long offset, byte[] buffer) { return ReadAt(m_memo, offset, buffer); }

        void MemoWrite(long offset, byte[] buffer, int count) { WriteAt(m_memo, offset, buffer, count); }

        static uint GetBigEndian(byte[] b, int pos)
        {
            return (uint)(b[pos] << 24 | b[pos + 1] << 16 | b[pos + 2] << 8 | b[pos + 3]);
        }

        static void PutBigEndian(byte[] b, int pos, uint value)
        {
            b[pos] = (byte)(value >> 24);
            b[pos + 1] = (byte)(value >> 16);
            b[pos + 2] = (byte)(value >> 8);
            b[pos + 3] = (byte)value;
        }

        /// <inheritdoc/>
        public override bool GetVarLen(uint uiIndex, ref uint lpdwLen)
        {
            object value = null;
            if (!GetValue(uiIndex, ref value))
                return false;
            lpdwLen = value is string ? (uint)Ansi.GetByteCount((string)value) : m_fields[uiIndex].fieldLength;
            return true;
        }

        /// <inheritdoc/>
        public override bool GetValueFile(uint uiIndex, string lpbFile)
        {
            object value = null;
            if (!GetValue(uiIndex, ref value))
                return false;
            try
            {
                File.WriteAllBytes(lpbFile, Ansi.GetBytes(Convert.ToString(value)));
                return true;
            }
            catch (Exception ex)
            {
                PostError(GenCodes.EG_WRITE, SubCodes.ERDD_WRITE, ex);
                return false;
            }
        }

        /// <inheritdoc/>
        public override bool PutValueFile(uint index, string lpbFile)
        {
            string value;
            try
            {
                value = Ansi.GetString(File.ReadAllBytes(lpbFile));
            }
            catch (Exception ex)
            {
                PostError(GenCodes.EG_READ, SubCodes.ERDD_READ, ex);
                return false;
            }
            return PutValue(index, value);
        }
    }
}
