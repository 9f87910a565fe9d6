/*
 * Round-trips data through the LZSS routines, first as a file pair written to disk and expanded
 * back, then as in-memory buffers. Each call's returned size is checked against the real length,
 * and expanding into an output that is too small must stop at that output's size.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;
using F = SoldaLia.Functions;

public class LzssTests
{
    [Fact]
    public void AFileCompressedAndExpandedComesBackByteForByte()
    {
        // A new directory per run keeps repeated runs apart; it is deleted at the end with
        // everything in it.
        string dir = Path.Combine(Path.GetTempPath(), "lzss-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        var rnd = new Random(7);
        // repeats (matches, also overlapping and farther back than the window) mixed with noise, past the 4 KB file buffer
        byte[] data = Enumerable.Range(0, 20000).Select(i => i % 3000 < 2000 ? (byte)"ReportPro page "[i % 15] : (byte)rnd.Next(256)).ToArray();
        File.WriteAllBytes(Path.Combine(dir, "a.bin"), data);
        uint cmp = F.LZSSCompressFile(Path.Combine(dir, "a.bin"), Path.Combine(dir, "a.lz"));
        // The count returned by compression must equal the compressed file's size on disk.
        Assert.Equal(new FileInfo(Path.Combine(dir, "a.lz")).Length, cmp);
        Assert.True(cmp < data.Length / 2);
        Assert.Equal((uint)data.Length, F.LZSSExpandFile(Path.Combine(dir, "a.lz"), Path.Combine(dir, "b.bin")));
        Assert.Equal(data, File.ReadAllBytes(Path.Combine(dir, "b.bin")));
        Directory.Delete(dir, true);
    }

    [Fact]
    public unsafe void BuffersRoundTripAndAFullOutputStopsAtItsSize()
    {
        byte[] data = Encoding.ASCII.GetBytes("aaaaaaaaaabcabcabcabc xyz " + new string('-', 200) + "end");
        byte[] cmp = new byte[data.Length * 2], back = new byte[data.Length];
        fixed (byte* pd = data, pc = cmp, pb = back)
        {
            uint n = F.LZSSCompressBuffer(pd, (uint)data.Length, pc, (uint)cmp.Length);
            Assert.True(n > 0 && n < data.Length);
            Assert.Equal((uint)data.Length, F.LZSSExpandBuffer(pc, n, pb, (uint)back.Length));
            Assert.Equal(data, back);
            // With only 10 bytes of room, expansion stops there and returns 10 rather than the
            // full length.
            Assert.Equal(10u, F.LZSSExpandBuffer(pc, n, pb, 10));
        }
    }
}
