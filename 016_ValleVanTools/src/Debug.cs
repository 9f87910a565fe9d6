/*
 * Sends diagnostic text to the debugger output with a fixed prefix, and provides two IObserver
 * implementations. DebugObserver prints info, errors and exceptions, and also appends each
 * exception report to Exceptions.log in the program folder. DummyObserver discards everything it
 * receives.
 */
using System;
using System.IO;
using ValleVan.Tools.Interfaces;

namespace ValleVan.Tools
{
    /// <summary>
    /// A class for logging Debug information.
    /// </summary>
    public static class Debug
    {
        public static void Write(string write)
        {
            // System.Diagnostics.Debug output is emitted only when this assembly is built with the
            // DEBUG symbol defined.
            System.Diagnostics.Debug.WriteLine("ALVIMEX: " + write);
        }
    }

    /// <summary>
    /// This class is implements a debug output observer mechanism.
    /// </summary>
    public class DebugObserver : IObserver
    {
        public string GetName() { return "DebugObserver"; }

        public void OnInfo(string info)
        {
            Debug.Write("INFO: " + info);
        }

        public void OnError(string error)
        {
            Debug.Write("ERROR: " + error);
        }

        public void OnException(string origin, Exception ex, string info)
        {
            Debug.Write("EXCEPTION;  origin: " + origin);
            Debug.Write("EXCEPTION;  " + ex.ToString());
            // Empty info is left out of the debug output but is still written into the log record
            // below.
            if(info.Length>0) Debug.Write("EXCEPTION; info: " + info);

            string log = "****************************\r\n";
            log += DateTime.Now.ToString() + "\r\n";
            log += "Origin: " + origin + "\r\n";
            log += "Info: " + info + "\r\n";
            log += ex.ToString();
            if (ex.StackTrace != null)
            {
                log += "\r\nStack:\r\n" + ex.StackTrace.ToString();
            }
            log += "\r\n\r\n";
            // ProgPath comes from the shared ConfigReader and ends in a backslash. The file is
            // created on first use and appended to after that.
            File.AppendAllText(ConfigReader.GetInst().ProgPath + "Exceptions.log", log);
        }
    }

    public class DummyObserver : IObserver
    {
        public string GetName() { return "DummyObserver"; }

        public void OnInfo(string info) { }

        public void OnError(string error) { }

        public void OnException(string origin, Exception ex, string info) { }
          
    }
}
