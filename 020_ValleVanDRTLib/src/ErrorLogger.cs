/*
 * Writes diagnostics. DebugOut sends text to the debugger output with a fixed prefix.
 * WriteException and WriteError append a block with a separator line, the assembly name, the local
 * time and the message to DRT.log. These file writes happen only when Config.LogAktiv is true,
 * which LoadConfig sets when the settings file has a non-empty DebugPath.
 */
using System;
using System.Reflection;
using System.Text;
using System.IO;

namespace ValleVan.DRTLib
{
    public static class ErrorLogger
    {
        public static void DebugOut(string write)
        {
            System.Diagnostics.Debug.WriteLine("KD-DrtService  " + write);
        }

        public static void WriteException(System.Exception ex)
        {
            if (Config.GetInst().LogAktiv)
            {
                // DebugPath is joined with no separator, so it must end in one. For example,
                // "d:\log\" gives "d:\log\DRT.log", but "d:\log" gives "d:\logDRT.log".
                string filename = Config.GetInst().DebugPath + "DRT.log";
                StringBuilder sb = new StringBuilder();

                sb.AppendLine("***********************************");
                sb.AppendLine(Assembly.GetExecutingAssembly().FullName);
                sb.AppendLine(DateTime.Now.ToString());
                sb.AppendLine("");
                sb.AppendLine(ex.ToString());
                sb.AppendLine("");

                // AppendAllText creates the file if it is missing, but not its folder.
                File.AppendAllText(filename, sb.ToString());
            }
        }

        public static void WriteError(string error)
        {
            if (Config.GetInst().LogAktiv)
            {
                string filename = Config.GetInst().DebugPath + "DRT.log";
                StringBuilder sb = new StringBuilder();

                sb.AppendLine("***********************************");
                sb.AppendLine(Assembly.GetExecutingAssembly().FullName);
                sb.AppendLine(DateTime.Now.ToString());
                sb.AppendLine("");
                sb.AppendLine(error);
                sb.AppendLine("");

                File.AppendAllText(filename, sb.ToString());
            }
        }
    }
}
