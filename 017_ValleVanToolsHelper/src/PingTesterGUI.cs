/*
 * Opens the ping tester dialog modally, after initialising application settings and loading the
 * form's configuration, when the first argument starts with -PINGTESTERGUI; otherwise it returns
 * false so the next handler is tried.
 */
using System;
using System.Windows.Forms;

namespace ValleVan.ToolsHelper
{
    public class PingTesterGUI
    {
        public PingTesterGUI()
        {
        }

        public static bool Show(string[] cmdArgs)
        {
            if (cmdArgs[0].ToUpper().StartsWith("-PINGTESTERGUI"))
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Helper.AppSettings.Init();
                frmPingTester frm = new frmPingTester();
                frm.LoadConfig();
                frm.ShowDialog();
                return true;
            }
            else return false;
        }
    }
}
