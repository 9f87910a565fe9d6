/*
 * These declare the ANSI registry calls, with no managed logic. Each returns a Win32 error code,
 * where 0 is success.
 */
using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;

namespace VeltaTro
{
    // The registry functions that the GUI library's cRegistry reads and writes values with
    // (advapi32, served by the stand-in stubs/win32/advapi32.c).
    public sealed unsafe partial class Functions
    {
        /// <summary>
        /// *lpdwDisposition tells whether the key was created or already existed.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "RegCreateKeyExA")]
        public static extern int RegCreateKeyEx(void* hKey, [ActualType(typeof(__Psz))] IntPtr lpSubKey, uint Reserved, [ActualType(typeof(__Psz))] IntPtr lpClass, uint dwOptions, uint samDesired, void* lpSecurityAttributes, void** phkResult, uint* lpdwDisposition);

        [DllImport("advapi32.dll", EntryPoint = "RegSetValueExA")]
        public static extern int RegSetValueEx(void* hKey, [ActualType(typeof(__Psz))] IntPtr lpValueName, uint Reserved, uint dwType, byte* lpData, uint cbData);

        /// <summary>
        /// *lpcbData goes in as the buffer size and comes back as the byte count. A null lpData
        /// only asks for the size.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "RegQueryValueExA")]
        public static extern int RegQueryValueEx(void* hKey, [ActualType(typeof(__Psz))] IntPtr lpValueName, uint* lpReserved, uint* lpType, byte* lpData, uint* lpcbData);
    }
}
