using System;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Threading;

namespace ValleVan.Tools
{
    /// <summary>
    /// A named block of memory shared with another program; every access waits for the block's lock
    /// at most the given milliseconds. Numbers are stored big-endian (ExtensionMethods).
    /// On Unix the block is a file in /dev/shm, so that another process opens the same memory by name.
    /// </summary>
    public class SharedMemory
    {
        MemoryMappedFile map;
        MemoryMappedViewStream view;
        Mutex mutex;

        long size;

        public void CreateOrAttach(string name, long size)
        {
            this.size = size;
            if (Environment.OSVersion.Platform == PlatformID.Unix)
                map = MemoryMappedFile.CreateFromFile(Path.Combine(Directory.Exists("/dev/shm") ? "/dev/shm" : Path.GetTempPath(), name), FileMode.OpenOrCreate, null, size);
            else
                map = MemoryMappedFile.CreateOrOpen(name, size);
            view = map.CreateViewStream();
            mutex = new Mutex(false, name + ".lock");
        }

        public void Close()
        {
            if (view != null) view.Dispose();
            if (map != null) map.Dispose();
            if (mutex != null) mutex.Close();
            view = null;
            map = null;
            mutex = null;
        }

        public bool WriteFromBuffer(long position, byte[] buffer, int count, int timeout)
        {
            return Locked(timeout, () => { view.Position = position; view.Write(buffer, 0, count); });
        }

        public bool WriteUInt32(long position, uint value, int timeout)
        {
            return Locked(timeout, () => { view.Position = position; view.WriteUInt32(value); });
        }

        /// <summary>
        /// Reads size bytes from position (fewer at the end of the block); size returns the count read.
        /// </summary>
        public byte[] ReadAsBuffer(long position, ref long size, int timeout)
        {
            byte[] buffer = new byte[Math.Max(0, Math.Min(size, this.size - position))];
            int read = 0;
            Locked(timeout, () => { view.Position = position; read = view.Read(buffer, 0, buffer.Length); });
            size = read;
            if (read < buffer.Length) Array.Resize(ref buffer, read);
            return buffer;
        }

        bool Locked(int timeout, Action action)
        {
            bool owned;
            try { owned = mutex.WaitOne(timeout); }
            catch (AbandonedMutexException) { owned = true; }
            if (!owned) return false;
            try { action(); }
            finally { mutex.ReleaseMutex(); }
            return true;
        }
    }
}
