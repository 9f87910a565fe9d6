using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace ValleVan.Tools.Tests
{
    /// <summary>The host's value object as scripts see it (returnValues).</summary>
    public class ReturnValues : IVoComWrapper
    {
        public readonly Dictionary<string, object> Values = new Dictionary<string, object>();
        public void Destroy() { }
        public object GetValue(string key) { object v; return Values.TryGetValue(key, out v) ? v : null; }
        public void SetValue(string key, object value) { Values[key] = value; }
    }

    /// <summary>Collects what ValleVan.Tools.Debug writes.</summary>
    public class DebugLog : IDisposable
    {
        readonly StringWriter text = new StringWriter();
        readonly TextWriterTraceListener listener;
        public DebugLog() { listener = new TextWriterTraceListener(text); Trace.Listeners.Add(listener); }
        public override string ToString() { listener.Flush(); return text.ToString(); }
        public void Dispose() { Trace.Listeners.Remove(listener); }
    }

    static class Py
    {
        /// <summary>Writes a script file in the editor's form; a .pyx file gets its source encrypted.</summary>
        public static string Write(string filename, string header, string source)
        {
            new PythonFile().SaveToFile(filename, header + "#=====BEGIN SOURCE=====#\r\n" + source + "\r\n#=====END SOURCE=====#");
            return filename;
        }
    }
}
