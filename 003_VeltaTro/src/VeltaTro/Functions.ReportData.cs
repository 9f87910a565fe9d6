using System;
using System.Runtime.InteropServices;
using Vulcan;

namespace VeltaTro
{
    // The Win32 calls of the report designer's data sources (013): the comparison of a token of an
    // expression with a field or variable name (locale 0, NORM_IGNORECASE; CSTR_EQUAL is 2).
    public sealed unsafe partial class Functions
    {
        [DllImport("kernel32.dll", EntryPoint = "CompareStringA")]
        private static extern int __CompareStringA(uint Locale, uint dwCmpFlags, IntPtr lpString1, int cchCount1, IntPtr lpString2, int cchCount2);

        public static int CompareString(uint Locale, uint dwCmpFlags, __Psz lpString1, int cchCount1, __Psz lpString2, int cchCount2)
        {
            return __CompareStringA(Locale, dwCmpFlags, lpString1, cchCount1, lpString2, cchCount2);
        }
    }
}
