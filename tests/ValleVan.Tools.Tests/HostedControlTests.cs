/*
 * Places the Tools date/time and signature controls in a native parent window and drives them
 * through their string interface. Initialize takes the parent handle as an int along with
 * position, size and a name, and must return nonzero.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Xunit;

namespace ValleVan.Tools.Tests
{
    public class HostedControlTests
    {
        // the host program's window, made through the Win32 stand-in
        [DllImport("libwin32.so")]
        static extern IntPtr CreateWindowExA(uint ex, string cls, string name, uint style, int x, int y, int cx, int cy,
            IntPtr parent, IntPtr menu, IntPtr inst, IntPtr param);

        static int HostWindow()
        {
            // Makes a 400×300 visible (WS_VISIBLE, 0x10000000) STATIC window with no parent.
            IntPtr host = CreateWindowExA(0, "STATIC", "host", 0x10000000, 0, 0, 400, 300, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            Assert.NotEqual(IntPtr.Zero, host);
            // Initialize takes an int, so the handle is narrowed here.
            return host.ToInt32();
        }

        [Fact]
        public void DateTimeControlInHostWindowTakesAndGivesDates()
        {
            DateTimeControl control = new DateTimeControl();
            Assert.NotEqual(0, control.Initialize(HostWindow(), 10, 10, 200, 24, "dtDelivery"));
            Assert.True(control.SetValue("20240131 08:15:30"));
            // SetTime changes only the time part of the value and sets the seconds to 00.
            Assert.True(control.SetTime("17:45"));
            Assert.Equal("20240131 17:45:00", control.GetValue());
            Assert.True(control.SetDate("20231224"));
            Assert.Equal("20231224", control.GetDate());
            Assert.Equal("17:45:00", control.GetTime());
            // A date without all eight digits, or text that is not digits, is rejected with false
            // and not with an exception.
            Assert.False(control.SetDate("2023"));
            Assert.False(control.SetValue("2024xx01"));
        }

        [Fact]
        public void SignatureControlInHostWindowSavesTheSignature()
        {
            using (TempDir dir = new TempDir())
            {
                SignatureControl control = new SignatureControl();
                Assert.NotEqual(0, control.Initialize(HostWindow(), 0, 0, 300, 100, "sign"));
                // A signature with no strokes is not valid, but it is still saved as a non-empty
                // image.
                Assert.False(control.IsValidSignature());
                Assert.True(control.SaveToFile(dir.File("sign.jpg")));
                Assert.True(new FileInfo(dir.File("sign.jpg")).Length > 0);
                control.Clear();
                control.SetEnabled(false);
            }
        }
    }
}
