using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Threading;
using ValleVan.Tools;
using Xunit;

public class IpCameraTests
{
    static readonly byte[] jpeg = Jpeg();

    static byte[] Jpeg()
    {
        using (var bmp = new Bitmap(64, 48))
        using (var ms = new MemoryStream())
        {
            using (var g = Graphics.FromImage(bmp)) g.Clear(Color.Red);
            bmp.Save(ms, ImageFormat.Jpeg);
            return ms.ToArray();
        }
    }

    static string B64(string s) => Convert.ToBase64String(Encoding.UTF8.GetBytes(s));

    // Plays the host: starts -IPCAMERA, waits for a frame in the shared memory, then writes EXIT.
    static void HostCamera(string videoType, string path)
    {
        var camera = Servers.Camera(jpeg);
        string name = "vvcam" + Guid.NewGuid().ToString("N");
        var helper = new Thread(() => typeof(ValleVan.ToolsHelper.QRHelper).Assembly.EntryPoint.Invoke(null, new object[] { new[] {
            "-IPCAMERA", "-VIDEOTYPE:" + videoType, "-URL:" + B64("http://127.0.0.1:" + camera.Port() + path), "-LOGIN:" + B64(""),
            "-PASSWORD:" + B64(""), "-SMEMNAME:" + B64(name), "-HANDLE:0" } }));
        helper.Start();
        var mem = new SharedMemory();
        mem.CreateOrAttach(name, 16 * 1024 * 1024);
        try
        {
            byte[] head = new byte[4];
            for (int i = 0; i < 100 && head[3] == 0 && head[2] == 0; i++)
            {
                Thread.Sleep(100);
                long size = 4;
                head = mem.ReadAsBuffer(0, ref size, 1000);
            }
            // Layout: frame length big-endian in bytes 0-3, the JPEG from byte 4.
            int length = (head[0] << 24) | (head[1] << 16) | (head[2] << 8) | head[3];
            long n = length;
            using (var frame = new Bitmap(new MemoryStream(mem.ReadAsBuffer(4, ref n, 1000))))
                Assert.Equal(new Size(64, 48), frame.Size);

            mem.WriteFromBuffer(0, Encoding.ASCII.GetBytes("EXIT"), 4, 1000);
            Assert.True(helper.Join(10000));
            long four = 4;
            Assert.Equal(0, mem.ReadAsBuffer(0, ref four, 1000)[0]);
        }
        finally
        {
            mem.Close();
            camera.Stop();
            File.Delete("/dev/shm/" + name);
        }
    }

    [Fact]
    public void MjpegFrameArrivesInSharedMemoryAndExitEndsIt() => HostCamera("MJPEG", "/mjpg");

    [Fact]
    public void JpegUrlFrameArrivesInSharedMemory() => HostCamera("jpeg", "/jpg");
}
