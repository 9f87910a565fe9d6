/*
 * Handles the -PYXFILE, -PYXSCRIPT and -PYXEDITOR commands with Tools.Vo2Python. -PYXFILE runs a
 * script file named by -SOURCE:, -PYXEDITOR opens the editor, and each of the three makes Check
 * return true so no later handler runs.
 */
using System;
using System.IO;
using System.Runtime.InteropServices.ComTypes;

namespace ValleVan.ToolsHelper
{
    public class PythonHelper
    {
        public static bool Check(string[] cmdArgs)
        {
            bool result = false;
            if (cmdArgs[0].ToUpper().StartsWith("-PYXFILE"))
            {
                PyxFile(cmdArgs);
                result = true;
            }
            
            if (cmdArgs[0].ToUpper().StartsWith("-PYXSCRIPT"))
            {
                result = true;
            }
            
            if (cmdArgs[0].ToUpper().StartsWith("-PYXEDITOR"))
            {
                Tools.Vo2Python vo2py = new Tools.Vo2Python();
                vo2py.OpenPythonEditor(0);
                result = true;
            }

            Tools.Debug.Write("ALVIMEX-ToolsHelper [Python] Done: " + result.ToString());
            return result;
        }

        private static void PyxFile(string[] args)
        {
            string source = "";

            foreach (string s in args)
            {
                // In the source path the token %20% stands for a space, so
                // -SOURCE:C:\My%20%Dir\script becomes C:\My Dir\script. Each -SOURCE: argument
                // logs whether its file exists.
                if (s.ToUpper().StartsWith("-SOURCE:"))     { source      = s.Substring( 8);  source = source.Replace("%20%", " "); Tools.Debug.Write("SourceFile: [" + source  + "]  exists: " + File.Exists(source).ToString());  }
            }

            // An empty or missing source is skipped without error, and exceptions from the script
            // run are only logged.
            if (source.Length > 0 && File.Exists(source))
            {
                try
                {
                    Tools.Vo2Python vo2py = new Tools.Vo2Python();
                    vo2py.RunPythonScriptFromFile0(source);
                }
                catch (Exception e)
                {
                    Tools.Debug.Write("SourceFile: [" + source + "]  exception: \r\n" + e.ToString() );
                }
            }
        }
    }
}
