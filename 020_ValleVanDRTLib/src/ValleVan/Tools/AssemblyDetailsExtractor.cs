/*
 * Gives the file path and folder of the assembly holding this code, through one shared instance
 * created on the first GetInst call. Config uses the folder to find DRTServiceSettings.ini.
 */
using System;
using System.Reflection;

namespace ValleVan.Tools
{
    public class AssemblyDetailsExtractor
    {
        static AssemblyDetailsExtractor inst = null;

        AssemblyDetailsExtractor()
        { }

        public static AssemblyDetailsExtractor GetInst()
        {
            if (inst == null)
                inst = new AssemblyDetailsExtractor();

            return inst;
        }

        public string AssemblyLocation
        {
            get
            {
                try
                {
                    return Assembly.GetExecutingAssembly().Location;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }


        public string AssemblyDirectory
        {
            get
            {
                try
                {
                    string ret = this.AssemblyLocation;

                    // Cuts the path at its last directory separator. For example,
                    // "C:\svc\DRTLib.dll" gives "C:\svc", with no trailing separator, which is why
                    // Config adds one. A path with no separator, or with one only at position 0,
                    // gives "".
                    int pos = ret.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
                    if (pos > 0)
                    {
                        ret = ret.Substring(0, pos);
                    }
                    else
                        ret = "";


                    return ret;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }
    }
}
