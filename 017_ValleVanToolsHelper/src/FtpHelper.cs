/*
 * Performs one FTP upload or download, chosen by the first command-line argument, and reports the
 * outcome through a result file. Check routes to SendFtp or RecvFtp. Each of these parses its own
 * base64-encoded named arguments, drives a Tools.SimpleFtp instance and builds a status text,
 * either "OK" or an error report. It then publishes that text by writing it under an
 * underscore-prefixed name and moving it onto the requested result path. SendFtp, RecvFtp and
 * therefore Check return whether the result file was written, not whether the transfer succeeded.
 */
using System;
using System.Text;

namespace ValleVan.ToolsHelper
{
    public class FtpHelper
    {
        /// <summary>
        /// Only cmdArgs[0] selects the action, matched by prefix on its upper-cased form. If
        /// neither prefix matches, result stays false so the caller can try the next handler.
        /// cmdArgs needs at least one element, because indexing element 0 of an empty array throws.
        /// </summary>
        public static bool Check(string[] cmdArgs)
        {
            bool result = false;
            if (cmdArgs[0].ToUpper().StartsWith("-SENDFTP"))
            {
                result = SendFtp(cmdArgs);
            }
            if (cmdArgs[0].ToUpper().StartsWith("-RECVFTP"))
            {
                result = RecvFtp(cmdArgs);
            }
            Tools.Debug.Write("ALVIMEX-ToolsHelper [FTP] Done: " + result.ToString());
            return result;
        }

        /// <summary>
        /// Reads -FTPSERVER:, -USERNAME:, -PASSWORD:, -FILE:, -ACTIVE: and -RESULTFILE: from any
        /// position in cmdArgs, and a later duplicate overwrites an earlier one. Returns true only
        /// once a result file has been written.
        /// </summary>
        public static bool SendFtp(string[] cmdArgs)
        {
            bool result = false;

            string ftpServer    = "";
            string ftpUsername  = "";
            string ftpPassword  = "";
            string filename     = "";
            string resultFile   = "";
            string resultMsg    = "";
            bool active         = false;

            try
            {
                foreach (string s in cmdArgs)
                {
                    // Keys are compared in upper case, but the value after the colon keeps its
                    // case. Each Substring start equals its key length: "-FILE:" is 6 characters,
                    // so Substring(6) yields just the base64 part. Values are decoded with the
                    // system default code page. A malformed base64 value throws into the catch
                    // below, which still produces an error report.
                    if (s.ToUpper().StartsWith("-FTPSERVER:"))  ftpServer  = Encoding.Default.GetString(Convert.FromBase64String(s.Substring(11)));
                    if (s.ToUpper().StartsWith("-USERNAME:"))   ftpUsername = Encoding.Default.GetString(Convert.FromBase64String(s.Substring(10)));
                    if (s.ToUpper().StartsWith("-PASSWORD:"))   ftpPassword = Encoding.Default.GetString(Convert.FromBase64String(s.Substring(10)));
                    if (s.ToUpper().StartsWith("-FILE:"))       filename    = Encoding.Default.GetString(Convert.FromBase64String(s.Substring(6)));
                    // Active mode is set only when the decoded text is exactly "TRUE" in upper
                    // case; "true" or any other value leaves ActiveMode false.
                    if (s.ToUpper().StartsWith("-ACTIVE:"))     active      = Encoding.Default.GetString(Convert.FromBase64String(s.Substring(8))) == "TRUE";
                    if (s.ToUpper().StartsWith("-RESULTFILE:")) resultFile = Encoding.Default.GetString(Convert.FromBase64String(s.Substring(12)));
                }
                
                Tools.SimpleFtp ftp = new Tools.SimpleFtp(ftpServer, ftpUsername, ftpPassword);
                ftp.ActiveMode = active;
                // The remote name is only the file-name part of the local path, so "C:\Out\a.txt"
                // is sent as "a.txt".
                bool send = ftp.SendFile(filename, System.IO.Path.GetFileName(filename));
                Tools.Debug.Write("ALVIMEX-ToolsHelper.exe   send ftp [" + ftpServer+ "]   " + send.ToString());

                if (send==true) 
                    resultMsg = "OK";
                else
                {
                    // The failure report is CRLF-separated: an ERROR line, the current local time,
                    // the server and the file. SimpleFtp's recorded exception is appended when one
                    // exists.
                    resultMsg =  "ERROR\r\n";
                    resultMsg += DateTime.Now.ToString() + "\r\n";
                    resultMsg += "ftp: "   + ftpServer+ "\r\n";
                    resultMsg += "Datei: " + filename  + "\r\n";
                    if (ftp.LastException != null)
                    {
                        resultMsg += "Exception:\r\n";
                        resultMsg += ftp.LastException;
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions from decoding or from the FTP object produce the same report shape,
                // with the full exception text appended.
                Tools.Debug.Write(e.ToString());
                resultMsg =  "ERROR\r\n";
                resultMsg += DateTime.Now.ToString() + "\r\n";
                resultMsg += "ftp: "   + ftpServer + "\r\n";
                resultMsg += "Datei: " + filename  + "\r\n";
                resultMsg += e.ToString();
            }

            // Without a -RESULTFILE argument the outcome only reaches the debug log, and false is
            // returned.
            if (resultFile.Length > 0 && resultMsg.Length > 0)
            {
                try
                {
                    // The text is first written to "_" plus the name in the same directory and
                    // then moved onto the final name, so the final file appears only with its
                    // complete content. File.Move throws if the target already exists; that is
                    // only logged, and false is returned.
                    System.IO.FileInfo fi = new System.IO.FileInfo(resultFile);
                    System.IO.File.WriteAllText(System.IO.Path.Combine(fi.DirectoryName, "_" + fi.Name), resultMsg);
                    System.IO.File.Move(System.IO.Path.Combine(fi.DirectoryName, "_" + fi.Name), fi.FullName);
                    result = true;
                }
                catch (Exception ex)
                {
                    Tools.Debug.Write(ex.ToString());
                }
            }

            return result;
        }


        /// <summary>
        /// Uses the same argument scheme as SendFtp, with -FILEPATTERN:, -DESTPATH: and -REMOVE: in
        /// place of -FILE:. GetFiles receives the pattern, target directory and remove flag
        /// unchanged and returns a count.
        /// </summary>
        public static bool RecvFtp(string[] cmdArgs)
        {
            bool result = false;

            string ftpServer   = "";
            string ftpUsername = "";
            string ftpPassword = "";
            string filePattern = "";
            string destPath    = "";
            string resultFile  = "";
            string resultMsg   = "";
            bool remove         = false;
            bool active         = false;

            try
            {
                foreach (string s in cmdArgs)
                {
                    if (s.ToUpper().StartsWith("-FTPSERVER:"))   ftpServer   = Encoding.Default.GetString(Convert.FromBase64String(s.Substring(11)));
                    if (s.ToUpper().StartsWith("-USERNAME:"))    ftpUsername = Encoding.Default.GetString(Convert.FromBase64String(s.Substring(10)));
                    if (s.ToUpper().StartsWith("-PASSWORD:"))    ftpPassword = Encoding.Default.GetString(Convert.FromBase64String(s.Substring(10)));
                    if (s.ToUpper().StartsWith("-FILEPATTERN:"))  filePattern = Encoding.Default.GetString(Convert.FromBase64String(s.Substring(13)));
                    if (s.ToUpper().StartsWith("-DESTPATH:"))     destPath    = Encoding.Default.GetString(Convert.FromBase64String(s.Substring(10)));
                    // As with ACTIVE, only a decoded value of exactly "TRUE" turns removal on.
                    if (s.ToUpper().StartsWith("-REMOVE:"))       remove      = Encoding.Default.GetString(Convert.FromBase64String(s.Substring(8))) == "TRUE";
                    if (s.ToUpper().StartsWith("-ACTIVE:"))       active      = Encoding.Default.GetString(Convert.FromBase64String(s.Substring(8))) == "TRUE";
                    if (s.ToUpper().StartsWith("-RESULTFILE:"))   resultFile  = Encoding.Default.GetString(Convert.FromBase64String(s.Substring(12)));
                }

                Tools.SimpleFtp ftp = new Tools.SimpleFtp(ftpServer, ftpUsername, ftpPassword);
                ftp.ActiveMode = active;
                int recv = ftp.GetFiles(filePattern, destPath, remove);
                Tools.Debug.Write("ALVIMEX-ToolsHelper.exe   recv ftp [" + ftpServer + "]   " + recv.ToString());

                // A positive count means success. Zero or less becomes ERROR:NOFILES when
                // SimpleFtp recorded no exception and ERROR:EXCEPTION when it did, so the first
                // line of the result file tells the two cases apart.
                if (recv > 0)
                    resultMsg = "OK";
                else
                {
                    if (ftp.LastException == null)
                    {
                        resultMsg =  "ERROR:NOFILES\r\n";
                        resultMsg += DateTime.Now.ToString() + "\r\n";
                        resultMsg += "ftp: "   + ftpServer  + "\r\n";
                        resultMsg += "Datei: " + filePattern + "\r\n";
                    }
                    else
                    {
                        resultMsg =  "ERROR:EXCEPTION\r\n";
                        resultMsg += DateTime.Now.ToString() + "\r\n";
                        resultMsg += "ftp: "   + ftpServer  + "\r\n";
                        resultMsg += "Datei: " + filePattern + "\r\n";
                        resultMsg += "Exception:\r\n";
                        resultMsg += ftp.LastException.ToString();
                    }
                }
            }
            catch (Exception e)
            {
                // An exception thrown here, for example by a bad base64 value, gives a plain ERROR
                // first line, unlike the two tagged cases above.
                Tools.Debug.Write(e.ToString());
                resultMsg =  "ERROR\r\n";
                resultMsg += DateTime.Now.ToString() + "\r\n";
                resultMsg += "ftp: " + ftpServer + "\r\n";
                resultMsg += "Datei: " + filePattern + "\r\n";
                resultMsg += e.ToString();
            }

            // save result messages into file and rename this file
            if (resultFile.Length > 0 && resultMsg.Length > 0)
            {
                try
                {
                    // This is the same write-then-move publication as in SendFtp, with the same
                    // failure handling when the target already exists.
                    System.IO.FileInfo fi = new System.IO.FileInfo(resultFile);
                    System.IO.File.WriteAllText(System.IO.Path.Combine(fi.DirectoryName, "_" + fi.Name), resultMsg);
                    System.IO.File.Move(System.IO.Path.Combine(fi.DirectoryName, "_" + fi.Name), fi.FullName);
                    result = true;
                }
                catch (Exception ex)
                {
                    Tools.Debug.Write(ex.ToString());
                }
            }

            return result;
        }
    }
}
