using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ValleVan.Tools
{
    /// <summary>
    /// A window of another program, known by its handle: owner for dialogs and receiver of posted messages.
    /// </summary>
    public class WindowHelper : IWin32Window
    {
        public WindowHelper(IntPtr handle)
        {
            Handle = handle;
        }

        public WindowHelper(int handle) : this(new IntPtr(handle))
        {
        }

        public IntPtr Handle { get; private set; }

        /// <summary>
        /// False once the window is gone; without a handle there is no window to lose.
        /// </summary>
        public bool IsValid
        {
            get { return Handle == IntPtr.Zero || IsWindow(Handle); }
        }

        [DllImport("user32.dll")]
        public static extern bool PostMessage(IntPtr hWnd, uint msg, int wParam, int lParam);

        [DllImport("user32.dll")]
        static extern bool IsWindow(IntPtr hWnd);
    }
}
