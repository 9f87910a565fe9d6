/*
 * Seeks, sizes, reads, writes and locks a file through kernel32 calls on the raw handle the base
 * FileStream opened, instead of FileStream's own members. The constructor takes that handle once,
 * and each override passes it straight to Win32. Writes reach the OS immediately, so Flush() has
 * nothing to do. Read reports failure as -1, while Write, Lock, SetLength and Length throw
 * IOException.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
namespace Vulcan.RDD
{
    public class WFileStream : FileStream
    {
        /// <summary>
        /// Raw handle taken from the base SafeFileHandle; it stays usable only while the base
        /// stream is open.
        /// </summary>
        IntPtr hnd;
        /// <summary>
        /// Reused by WriteByte, so writing one byte needs no new array.
        /// </summary>
        byte[] onebytebuf;

        #region WIN32 API
        [DllImport("kernel32.dll", SetLastError = true)]
        unsafe static extern bool ReadFile(IntPtr handle, byte* bytes, int numBytesToRead, out int numBytesRead, IntPtr mustBeZero);

        [DllImport("Kernel32.dll", SetLastError = true)]
        unsafe static extern bool WriteFile(IntPtr hFile, byte* bytes, int nNumberOfBytesToWrite, out int lpNumberOfBytesWritten, int lpOverlapped);

        [DllImport("kernel32.dll", EntryPoint = "SetFilePointer")]
        unsafe static extern int SetFilePointerWin32(IntPtr handle, int lo, int* hi, SeekOrigin origin);

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool LockFile(IntPtr hFile, int dwFileOffsetLow, int dwFileOffsetHigh, int nNumberOfBytesToLockLow, int nNumberOfBytesToLockHigh);

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool UnlockFile(IntPtr hFile, int dwFileOffsetLow, int dwFileOffsetHigh, int nNumberOfBytesToUnlockLow, int nNumberOfBytesToUnlockHigh);

        [DllImport("kernel32.dll", SetLastError = true)]
        extern static bool FlushFileBuffers(IntPtr hFile);

        [DllImport("kernel32.dll", SetLastError = true)]
        internal extern static bool SetEndOfFile(IntPtr hFile);

        [DllImport("kernel32.dll", SetLastError = true)]
        internal extern static int GetFileSize(IntPtr hFile, out int highSize);
        #endregion

        public WFileStream(string path, FileMode mode, FileAccess access, FileShare share, int bufferSize, FileOptions options)
            : base(path, mode, access, share, bufferSize, options)
        {
            hnd         = SafeFileHandle.DangerousGetHandle();
            onebytebuf  = new byte[1];
        }

        public override unsafe long Seek(long offset, SeekOrigin origin)
        {
            // SetFilePointer takes the offset as two 32-bit halves and writes the new high half
            // back into hi. The low half is read as unsigned when the halves are recombined.
            // Example: offset 0x100000010 gives hi 1 and lo 16, so the result is 4294967312.
            int hi   = (int)(offset >> 32);
            int lo   = SetFilePointerWin32(hnd, (int)offset, &hi, origin);
            return ((long)hi << 32) + (uint)lo;
        }

        public override void SetLength(long value)
        {
            // SetEndOfFile cuts or extends the file at the current pointer, so the pointer is
            // moved to value first and stays there afterwards.
            Seek(value, SeekOrigin.Begin);
            if (!SetEndOfFile(hnd))
                throw new IOException("SetLength: Could not set end of file");
        }

        public override long Length
        {
            get {
                int high = 0, low = 0;
                low = GetFileSize(hnd, out high);
                if (low == -1)
                {
                    // potential error.   hopefully we don't have any 4G exe files
                    // or if we do,  they don't fit on FAT32.   So it would so be
                    // an error.   so we're fine.
                    throw new IOException("Could not retrieve file length");
                }

                // Recombines the halves as Seek does: the high half is shifted up and the low half
                // is taken as unsigned.
                long res = ((long) high << 32) + (uint)low;
                return res;
            }
        }
        /// <summary>
        /// If an error occurs,  returns -1
        /// </summary>
        public override unsafe int Read(byte[] bytes, int offset, int count)
        {
            bool ret;
            int res = 0;
            fixed(byte* pb = bytes) {
                // At end of file ReadFile succeeds with zero bytes read, so 0 means no more data
                // and -1 means the call failed.
                ret = ReadFile(hnd, pb + offset, count,  out res, IntPtr.Zero);
            }
            if (!ret)
                return -1;
            return res;
        }

        public override unsafe void Write(byte[] bytes, int offset, int count)
        {
            bool ret;
            int actuallyWritten = 0;
            fixed (byte* pb = bytes)
            {
                ret = WriteFile(hnd, pb + offset, count, out actuallyWritten, 0);
            }
            if (!ret)
                throw new IOException("Write: File write failed");
            if (actuallyWritten != count)
                throw new IOException("Write: Not all bytes written to file");
        }

        public override void WriteByte(byte b)
        {
            onebytebuf[0] = b;
            Write(onebytebuf, 0, 1);
        }

        public override void Lock(long position, long length)
        {
            bool ret = false;

            // Both 64-bit values are split into low and high halves; for example, position
            // 0x100000000 becomes low 0, high 1. LockFile does not wait, so a range that is
            // already locked fails at once and throws.
            ret = LockFile(hnd, (int)(position),(int)(position >> 32),(int)(length),(int)(length >> 32));

            if (!ret)
                throw new IOException("Lock: File lock failed");
        }

        public override void Unlock(long position, long length)
        {
            UnlockFile(hnd, (int)(position), (int)(position >> 32), (int)(length), (int)(length >> 32));
        }

        /// <summary>
        /// Empty because Write hands bytes straight to WriteFile, so this class holds no buffer to
        /// empty.
        /// </summary>
        public override void Flush()
        {
        }

        public override void Flush(bool lCommit)
        {
            // If Commit is set,  tell the OS to
            // really write it
            if (lCommit == true)
                FlushFileBuffers(hnd);
        }
    }
}
