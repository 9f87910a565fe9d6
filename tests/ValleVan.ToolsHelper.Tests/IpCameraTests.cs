/*
 * Runs the ToolsHelper program's -IPCAMERA mode on a thread in this process against a local camera
 * server, and the test plays its host. It checks that a 64x48 JPEG frame reaches named shared
 * memory and that the host window gets a message. It then checks that the helper ends either on
 * EXIT written to the memory or once its window is destroyed.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using ValleVan.Tools;
using Xunit;

public class IpCameraTests
{
    /// <summary>
    /// A red 64x48 JPEG built once; the camera serves it, and the frame read back must have this
    /// size.
    /// </summary>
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

    /// <summary>
    /// The helper's -URL, -LOGIN, -PASSWORD and -SMEMNAME values are passed as Base64 of UTF-8, and
    /// an empty string encodes to an empty value.
    /// </summary>
    static string B64(string s) => Convert.ToBase64String(Encoding.UTF8.GetBytes(s));

    // The host's window, through the Win32 stand-in. Test assemblies share one process and each bin folder
    // brings its own copy of libwin32.so: the host takes the copy that ValleVan.Tools posts to, found by a
    // message that WindowHelper posts to this thread.
    [StructLayout(LayoutKind.Sequential)]
    struct MSG { public IntPtr hwnd; public uint message; public IntPtr wParam, lParam; public uint time; public int x, y; }
    delegate IntPtr CreateWindowExA(uint ex, string cls, string name, uint style, int x, int y, int cx, int cy, IntPtr parent, IntPtr menu, IntPtr inst, IntPtr param);
    delegate bool DestroyWindowFn(IntPtr hwnd);
    delegate bool PeekMessageA(out MSG msg, IntPtr hwnd, uint min, uint max, uint remove);
    [DllImport("libdl.so.2")]
    static extern IntPtr dlopen(string file, int mode);
    [DllImport("libdl.so.2")]
    static extern IntPtr dlsym(IntPtr handle, string name);
    /// <summary>
    /// Looks the symbol up in the given library and wraps it as a delegate of type T; the cast goes
    /// through object because T is a type parameter.
    /// </summary>
    static T Fn<T>(IntPtr lib, string name) => (T)(object)Marshal.GetDelegateForFunctionPointer(dlsym(lib, name), typeof(T));

    static IntPtr Win32()
    {
        WindowHelper.PostMessage(IntPtr.Zero, 45384, 0, 0);
        // Each line of /proc/self/maps that ends in libwin32.so names a loaded copy. The path
        // starts at the line's first '/', and Distinct keeps one entry per copy, since a library
        // is mapped in several regions.
        foreach (string path in File.ReadAllLines("/proc/self/maps").Where(l => l.EndsWith("/libwin32.so")).Select(l => l.Substring(l.IndexOf('/'))).Distinct())
        {
            IntPtr lib = dlopen(path, 2);
            // PeekMessageA with flag 1 takes the posted message off the queue, so only the copy
            // that received the post returns true.
            if (Fn<PeekMessageA>(lib, "PeekMessageA")(out MSG m, IntPtr.Zero, 45384, 45384, 1)) return lib;
        }
        throw new InvalidOperationException("libwin32.so of ValleVan.Tools not found");
    }

    // Plays the host: starts -IPCAMERA for its window, waits for a frame in the shared memory and the
    // window's message, then writes EXIT or closes its window.
    static void HostCamera(string videoType, string path, bool closeWindow)
    {
        IntPtr win32 = Win32();
        var PeekMessage = Fn<PeekMessageA>(win32, "PeekMessageA");
        var DestroyWindow = Fn<DestroyWindowFn>(win32, "DestroyWindow");
        var camera = Servers.Camera(jpeg);
        IntPtr host = Fn<CreateWindowExA>(win32, "CreateWindowExA")(0, "STATIC", "host", 0, 0, 0, 100, 100, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
        // A new name on each run keeps the two tests' shared memory apart, and the backing file
        // under /dev/shm is deleted at the end.
        string name = "vvcam" + Guid.NewGuid().ToString("N");
        var helper = new Thread(() => typeof(ValleVan.ToolsHelper.QRHelper).Assembly.EntryPoint.Invoke(null, new object[] { new[] {
            "-IPCAMERA", "-VIDEOTYPE:" + videoType, "-URL:" + B64("http://127.0.0.1:" + camera.Port() + path), "-LOGIN:" + B64(""),
            "-PASSWORD:" + B64(""), "-SMEMNAME:" + B64(name), "-HANDLE:" + host.ToInt32() } }));
        helper.Start();
        var mem = new SharedMemory();
        mem.CreateOrAttach(name, 16 * 1024 * 1024);
        try
        {
            byte[] head = new byte[4];
            // Polls every 100 ms, at most 100 times, until byte 2 or byte 3 of the length header
            // is nonzero.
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

            MSG msg = default(MSG);
            // Waits up to 50 times 100 ms for message 45383 on the host window; if none arrives,
            // msg keeps its default and the assertion fails.
            for (int i = 0; i < 50 && !PeekMessage(out msg, host, 45383, 45383, 1); i++) Thread.Sleep(100);
            Assert.Equal(45383u, msg.message);

            if (closeWindow) DestroyWindow(host);
            else mem.WriteFromBuffer(0, Encoding.ASCII.GetBytes("EXIT"), 4, 1000);
            Assert.True(helper.Join(10000));
            long four = 4;
            // After the helper thread has ended, byte 0 of the header must read 0.
            Assert.Equal(0, mem.ReadAsBuffer(0, ref four, 1000)[0]);
        }
        finally
        {
            mem.Close();
            camera.Stop();
            DestroyWindow(host);
            while (PeekMessage(out MSG late, IntPtr.Zero, 45383, 45383, 1)) { }   // frames posted before the end
            File.Delete("/dev/shm/" + name);
        }
    }

    [Fact]
    public void MjpegFrameReachesSharedMemoryAndHostWindowUntilExit() => HostCamera("MJPEG", "/mjpg", false);

    [Fact]
    public void JpegFramesStopWhenHostWindowIsGone() => HostCamera("jpeg", "/jpg", true);
}
