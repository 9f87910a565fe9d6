/*
 * These are platform-call declarations only, with no managed logic. Each entry point with an A
 * suffix binds the ANSI export, so text moves as single-byte strings in the system code page.
 * Callers own and size every byte* buffer.
 */
using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;

namespace VeltaTro
{
    // The Windows functions that the GUI library's events, common dialogs and INI files call
    // (CalvaVex.Classmate: cEvent & co., c*Dialog, cIniFile), declared as the SDK declares them.
    public sealed unsafe partial class Functions
    {
        [DllImport("user32.dll")]
        public static extern uint GetMessagePos();

        [DllImport("user32.dll", EntryPoint = "RegisterWindowMessageA")]
        public static extern uint RegisterWindowMessage(IntPtr lpString);

        /// <summary>
        /// Fills lpszFile with file number iFile of the dropped set, writing at most cch bytes.
        /// </summary>
        [DllImport("shell32.dll", EntryPoint = "DragQueryFileA")]
        public static extern uint DragQueryFile(void* hDrop, uint iFile, byte* lpszFile, uint cch);

        [DllImport("shell32.dll", EntryPoint = "SHBrowseForFolderA")]
        public static extern void* SHBrowseForFolder(void* lpbi);

        /// <summary>
        /// pszPath must hold at least MAX_PATH (260) bytes; false means the item is not a file
        /// system path.
        /// </summary>
        [DllImport("shell32.dll", EntryPoint = "SHGetPathFromIDListA")]
        public static extern bool SHGetPathFromIDList(void* pidl, byte* pszPath);

        [DllImport("comdlg32.dll", EntryPoint = "GetOpenFileNameA")]
        public static extern bool GetOpenFileName(_WINOPENFILENAME* lpofn);

        [DllImport("comdlg32.dll", EntryPoint = "GetSaveFileNameA")]
        public static extern bool GetSaveFileName(_WINOPENFILENAME* lpofn);

        [DllImport("comdlg32.dll", EntryPoint = "ChooseColorA")]
        public static extern bool ChooseColor(_winCHOOSECOLOR* lpcc);

        [DllImport("comdlg32.dll", EntryPoint = "ChooseFontA")]
        public static extern bool ChooseFont(_winCHOOSEFONT* lpcf);

        [DllImport("gdi32.dll", EntryPoint = "CreateFontIndirectA")]
        public static extern void* CreateFontIndirect(_winLOGFONT* lplf);

        /// <summary>
        /// nSize counts bytes here, since the call is ANSI. The return value is the number of
        /// characters copied, without the terminator.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetPrivateProfileStringA", CharSet = CharSet.Ansi)]
        public static extern uint GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, byte* lpReturnedString, uint nSize, string lpFileName);

        /// <summary>
        /// CharSet.Ansi marshals all four strings as single-byte text. A null lpKeyName removes the
        /// whole section.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "WritePrivateProfileStringA", CharSet = CharSet.Ansi)]
        public static extern bool WritePrivateProfileString(string lpAppName, string lpKeyName, string lpString, string lpFileName);
    }
}
