using System.Runtime.InteropServices;

namespace VeltaTro
{
    // The Windows functions that the report's export filters and its archive (012: rpExportBase, rpExportRPA,
    // the archive viewer) call on a page's metafile: the kind of a GDI object a record selects, and a
    // metafile's bytes out of and back into a handle; served by stubs/win32 (gdi32.c).
    public sealed unsafe partial class Functions
    {
        [DllImport("gdi32.dll")]
        public static extern uint GetObjectType(void* h);

        [DllImport("gdi32.dll")]
        public static extern uint GetEnhMetaFileBits(void* hemf, uint nSize, byte* lpData);

        [DllImport("gdi32.dll")]
        public static extern void* SetEnhMetaFileBits(uint nSize, byte* pb);
    }
}
