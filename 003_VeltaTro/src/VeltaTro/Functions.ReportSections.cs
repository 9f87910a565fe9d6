using System;
using System.Runtime.InteropServices;

namespace VeltaTro
{
    // The stock objects and the GDI call that the report designer's drawn objects (rpRectangle: shadow,
    // fill, rounded outline, selection handles) use; served by stubs/win32 (gdi32.c).
    public sealed unsafe partial class Functions
    {
        public const int WHITE_BRUSH = 0;
        public const int LTGRAY_BRUSH = 1;
        public const int NULL_BRUSH = 5;
        public const int BLACK_PEN = 7;
        public const int NULL_PEN = 8;

        [DllImport("gdi32.dll")]
        public static extern bool RoundRect(void* hdc, int left, int top, int right, int bottom, int width, int height);
    }
}
