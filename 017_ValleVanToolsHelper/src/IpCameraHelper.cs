/*
 * Parses an -IPCAMERA command line and runs an IpCamera with it, blocking until the camera loop
 * ends. URL, login, password and shared-memory name arrive as base64 of UTF-8 text, the window
 * handle as a decimal number and the video type as an enum name. No camera is started without a
 * URL.
 */
using System;
using System.Text;

namespace ValleVan.ToolsHelper
{
    public class IpCameraHelper
    {
        /// <summary>
        /// Returns true for every -IPCAMERA command, even when parsing failed or no URL was given,
        /// so Program stops trying other handlers. Any other first argument returns false.
        /// </summary>
        public static bool Check(string[] cmdArgs)
        {
            bool result = false;
            IpCamera.VideoTypeEnum vt = IpCamera.VideoTypeEnum.MJPEG;
            string url       = "";
            string login     = "";
            string password  = "";
            string smemName  = "";
            int refreshTime = 1000; // 1 sec (für jpeg)
            IntPtr handle = IntPtr.Zero;
            
            if (cmdArgs[0].ToUpper().StartsWith("-IPCAMERA"))
            {
                try
                {
                    foreach (string s in cmdArgs)
                    {
                        // The video type is matched case-insensitively against the enum names, so
                        // -VIDEOTYPE:jpeg selects JPEG; an unknown name falls back to MJPEG.
                        if (s.ToUpper().StartsWith("-VIDEOTYPE:")) { if (! Enum.TryParse<IpCamera.VideoTypeEnum>(s.Substring(11), true, out vt)) vt = IpCamera.VideoTypeEnum.MJPEG; }
                        if (s.ToUpper().StartsWith("REFRESH:"))   int.TryParse(s.Substring(8), out refreshTime);
                        if (s.ToUpper().StartsWith("-URL:"))       url        = Encoding.UTF8.GetString(Convert.FromBase64String(s.Substring( 5)));
                        if (s.ToUpper().StartsWith("-LOGIN:"))     login      = Encoding.UTF8.GetString(Convert.FromBase64String(s.Substring( 7)));
                        if (s.ToUpper().StartsWith("-PASSWORD:"))  password   = Encoding.UTF8.GetString(Convert.FromBase64String(s.Substring(10)));
                        if (s.ToUpper().StartsWith("-SMEMNAME:"))  smemName   = Encoding.UTF8.GetString(Convert.FromBase64String(s.Substring(10)));
                        // The handle is parsed as a 32-bit int. A non-numeric or out-of-range
                        // value throws and abandons the whole command via the catch below.
                        if (s.ToUpper().StartsWith("-HANDLE:"))    handle     = new IntPtr(int.Parse(s.Substring(8)));
                    }

                    if (url.Length > 0)
                    {
                        Tools.Debug.Write("ALVIMEX-ToolsHelper [IpCamera] start  " + url);
                        IpCamera ipCamera = new IpCamera();
                        ipCamera.SetDestWindow(handle, smemName);
                        // Run returns only when the camera loop exits.
                        ipCamera.Run(vt, url, login, password, refreshTime);
                    }
                }
                catch (Exception e)
                {
                    Tools.Debug.Write("ALVIMEX-ToolsHelper [IpCamera]\n" + e.ToString());
                }
                result = true;
            }

            Tools.Debug.Write("ALVIMEX-ToolsHelper [IpCamera] Done: " + result.ToString() + "   " + url);
            return result;
        }
    }
}
