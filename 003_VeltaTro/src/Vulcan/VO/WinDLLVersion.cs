using System.Diagnostics;
using System.IO;

namespace Vulcan.VO
{
    // The version of a DLL, read from the file's version resource (0.0 when the file is not there).
    public class WinDLLVersion
    {
        public uint MajorVersion { get; }
        public uint MinorVersion { get; }

        public WinDLLVersion(string cDLL)
        {
            string path = File.Exists(cDLL) ? cDLL : Path.Combine(System.Environment.SystemDirectory, cDLL);
            if (File.Exists(path))
            {
                FileVersionInfo info = FileVersionInfo.GetVersionInfo(path);
                MajorVersion = (uint)info.FileMajorPart;
                MinorVersion = (uint)info.FileMinorPart;
            }
        }
    }
}
