/*
 * Entry point that logs every argument, masking any -PASSWORD: value, and then offers the
 * arguments to a fixed chain of helper handlers. The chain stops at the first handler that returns
 * true. Order matters: each handler tests only a prefix of args[0], so the earliest match wins and
 * later handlers are never consulted. Without arguments only a message box is shown.
 */
using System;
using ValleVan.Tools;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using ValleVan.Tools.Wrapper;
using System.Reflection;
using System.Windows.Forms;
using System.Diagnostics;

namespace ValleVan.ToolsHelper
{
    static class Program
    {
        public static string ProgPath;

        [STAThread]
        static void Main(string[] args)
        {
            LoadProgPath();

            if (args.Length == 0)
            {
                MessageBox.Show("Dies ist ein Kommandozeilenprogramm und kann nicht direkt verwendet werden.");
            }
            else
            {
                foreach (string s in args) Tools.Debug.Write("Arg: " + (s.ToUpper().StartsWith("-PASSWORD:") ? "-PASSWORD:***" : s));

                // -QRTest1 and -QRTest3 replace the whole argument list with fixed QR test
                // commands before dispatch.
                if (args[0] == "-QRTest1") args = new string[] { "-QREncode",       "-Source:f:\\Temp\\TestData.kd", "-Dest:f:\\Temp\\TestData.jpg", "-Scale:4", "-Compressed", "-Debug" };
                if (args[0] == "-QRTest3") args = new string[] { "-QRStringDecode", "-Source:f:\\Temp\\Encoded.kd",  "-Dest:f:\\Temp\\Decoded.kd",                        "-Compressed", "-Debug" };

                bool done = false;
                if (!done) { done = PingTesterGUI.Show  (args); }
                if (!done) { done = QRHelper.Check      (args); }
                if (!done) { done = BarcodeHelper.Check (args); }
                if (!done) { done = EMailHelper.Check   (args); }
                if (!done) { done = IpCameraHelper.Check(args); }
                if (!done) { done = FtpHelper.Check     (args); }
                if (!done) { done = PythonHelper.Check  (args); }
                if (!done) { done = ShellHelper.Check   (args); }
            }
        }

        private static void LoadProgPath()
        {
            // ProgPath is the directory of the running assembly with a trailing backslash, for
            // example C:\App\ for C:\App\Tool.exe.
            FileInfo f  = new FileInfo(Assembly.GetExecutingAssembly().ManifestModule.FullyQualifiedName);
            ProgPath    = f.DirectoryName + @"\";
        }
    }
}
