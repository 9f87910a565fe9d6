/*
 * Creates a Windows shortcut file for the -CREATESHORTCUT command through the WScript.Shell COM
 * object. Check collects the shortcut file name, target, arguments and working directory and
 * passes them to CreateShortcut. CreateShortcut creates the shell object late-bound, invokes its
 * CreateShortcut method by reflection and casts the result to the privately declared IWshShortcut
 * interface. It then sets the properties and calls Save. The interface declaration lets the
 * property assignments compile as ordinary typed calls, without a referenced interop assembly.
 */
using System;
using System.Runtime.InteropServices;

namespace ValleVan.ToolsHelper
{
    public class ShellHelper
    {
        /// <summary>
        /// Returns true for every -CREATESHORTCUT command, whether or not a shortcut was made. Any
        /// other first argument returns false.
        /// </summary>
        public static bool Check(string[] cmdArgs)
        {
            bool result = false;
            if (cmdArgs[0].ToUpper().StartsWith("-CREATESHORTCUT"))
            {
                string filename         = "";
                string targetPath       = "";
                string arguments        = "";
                string workingDirectory = "";

                try
                {
                    foreach (string s in cmdArgs)
                    {
                        // Values are used verbatim, not base64-decoded, so a path with spaces has
                        // to arrive as a single command-line argument.
                        if (s.ToUpper().StartsWith("-FILENAME:"))     filename         = s.Substring(10);
                        if (s.ToUpper().StartsWith("-TARGET:"))       targetPath       = s.Substring( 8);
                        if (s.ToUpper().StartsWith("-ARGS:"))         arguments        = s.Substring( 6);
                        if (s.ToUpper().StartsWith("-WORKINGDIR:"))   workingDirectory = s.Substring(12);
                    }

                    // A missing -FILENAME: or -TARGET: is reported only in the debug log; the
                    // arguments and working directory may stay empty.
                    if (filename.Length == 0) throw new ArgumentException("no filename specified");
                    if (targetPath.Length == 0) throw new ArgumentException("no target specified");

                    // Description, hotkey and icon are passed as empty strings. The empty icon
                    // path leaves IconLocation unassigned.
                    CreateShortcut(filename, targetPath, arguments, workingDirectory, "", "", "");
                }
                catch (Exception e)
                {
                    Tools.Debug.Write("ValleVan.ToolsHelper.ShellHelper.Check  exception: \r\n" + e.ToString());
                }

                result = true;
            }

            Tools.Debug.Write("ALVIMEX-ToolsHelper [ShellHelper] Done: " + result.ToString());
            return result;
        }
       
        /// <summary>
        /// All failures, including COM object creation and Save, are caught and logged, so callers
        /// cannot tell from the call whether the shortcut exists.
        /// </summary>
        public static void CreateShortcut(string fileName, string targetPath, string arguments, string workingDirectory,
                                          string description, string hotkey, string iconPath)
        {
            try
            {
                object o        = Microsoft.VisualBasic.Interaction.CreateObject("WScript.Shell");
                Type t          = o.GetType();
                // The shell object's CreateShortcut method is called by name through reflection
                // with fileName as its single argument. Casting the returned COM object to
                // IWshShortcut makes the runtime query it for the interface's GUID.
                IWshShortcut sc = (IWshShortcut) t.InvokeMember("CreateShortcut",System.Reflection.BindingFlags.InvokeMethod, null, o, new object[] {fileName});
                sc.Description      = description;
                sc.Hotkey           = hotkey;
                sc.TargetPath       = targetPath;
                sc.WorkingDirectory = workingDirectory;
                sc.Arguments        = arguments;
                // Without an icon path, IconLocation is not set, so the shortcut keeps its default
                // icon.
                if (!String.IsNullOrEmpty(iconPath)) sc.IconLocation = iconPath;
                // The shortcut file is written to disk only by Save, after all properties are set.
                sc.Save();
            }
            catch (Exception e)
            {
                Tools.Debug.Write("ValleVan.ToolsHelper.ShellHelper.CreateShortcut: '" + fileName + "' " + arguments + "  exception: \r\n" + e.ToString());
            }
        }

        /// <summary>
        /// The member order and DispIds describe the existing COM interface, so members must not be
        /// reordered, removed or renumbered; otherwise calls would reach the wrong member.
        /// Read-only FullName and write-only RelativePath match the accessors this declaration
        /// exposes.
        /// </summary>
        [ComImport, TypeLibType((short)0x1040), Guid("F935DC23-1CF0-11D0-ADB9-00C04FD58A0B")]
        private interface IWshShortcut
        {
            [DispId(0)]
            string FullName
            {
                [DispId(0)][return: MarshalAs(UnmanagedType.BStr)]
                get;
            }

            [DispId(0x3e8)]
            string Arguments
            {
                [DispId(0x3e8)][return: MarshalAs(UnmanagedType.BStr)]
                get;
                [DispId(0x3e8)]
                [param: In, MarshalAs(UnmanagedType.BStr)]
                set;

            }

            [DispId(0x3e9)]
            string Description
            {
                [DispId(0x3e9)][return: MarshalAs(UnmanagedType.BStr)]
                get;
                [DispId(0x3e9)]
                [param: In, MarshalAs(UnmanagedType.BStr)]
                set;

            }

            [DispId(0x3ea)]
            string Hotkey
            {
                [DispId(0x3ea)][return: MarshalAs(UnmanagedType.BStr)]
                get;
                [DispId(0x3ea)]
                [param: In, MarshalAs(UnmanagedType.BStr)]
                set;
            }

            [DispId(0x3eb)]
            string IconLocation
            {
                [DispId(0x3eb)][return: MarshalAs(UnmanagedType.BStr)]
                get;
                [DispId(0x3eb)]
                [param: In, MarshalAs(UnmanagedType.BStr)]
                set;

            }

            [DispId(0x3ec)]
            string RelativePath
            {
                [DispId(0x3ec)]
                [param: In, MarshalAs(UnmanagedType.BStr)]
                set;
            }

            [DispId(0x3ed)]
            string TargetPath
            {
                [DispId(0x3ed)][return: MarshalAs(UnmanagedType.BStr)]
                get;
                [DispId(0x3ed)]
                [param: In, MarshalAs(UnmanagedType.BStr)]
                set;
            }

            [DispId(0x3ee)]
            int WindowStyle
            {
                [DispId(0x3ee)]
                get;
                [DispId(0x3ee)]
                [param: In]
                set;
            }

            [DispId(0x3ef)]
            string WorkingDirectory
            {
                [DispId(0x3ef)][return: MarshalAs(UnmanagedType.BStr)]
                get;
                [DispId(0x3ef)]
                [param: In, MarshalAs(UnmanagedType.BStr)]
                set;

            }

            [DispId(0x7d0), TypeLibFunc((short)0x40)]
            void Load([In, MarshalAs(UnmanagedType.BStr)] string PathLink);
            [DispId(0x7d1)]
            void Save();
        }
    }
}
