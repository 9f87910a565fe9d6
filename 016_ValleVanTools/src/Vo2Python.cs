/*
 * Hosts IronPython scripts for a COM caller, taking the script text either from a PythonCache
 * looked up by file name or from a source string. Each run compiles the text into a fresh scope of
 * one shared ScriptEngine, which is created on first use unless a constructor supplies it, and
 * injects host objects such as closeEvent, VoComEntry, returnValues, the host itself, the engine
 * and the scope. RunPython reads a NONBLOCKING flag from the returnValues wrapper and either runs
 * the script on the caller's thread or starts a dedicated thread for it. CacheAction is a
 * scheduling pass that runs each cached file whose time has come. SetVoComEntryObject must be
 * called before scripts run, or they see VoComEntry as null; CloseAllActions signals the event
 * that background scripts share.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Channels;
using System.Runtime.InteropServices;
using Microsoft.Scripting.Hosting;

namespace ValleVan.Tools
{
    /// <summary>
    /// The fixed Guid keeps the COM class identity stable across builds, and
    /// ClassInterfaceType.None means no class interface is generated for this class.
    /// </summary>
    [Guid("303EBF48-9BF0-4039-A582-BD556134CC2D")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class Vo2Python
    {
        /// <summary>
        /// Callback object given by SetVoComEntryObject; it is injected as VoComEntry into script
        /// scopes and handed to the editor, and stays null until set.
        /// </summary>
        private IVoComEntry voComEntry;
        private PythonCache cache;
        /// <summary>
        /// Created unsignaled and shared by every script scope; CloseAllActions sets it and nothing
        /// in this class resets it, so scripts started later find it already signaled.
        /// </summary>
        private System.Threading.ManualResetEvent closeEvent;
        /// <summary>
        /// Threads started by RunPythonNonBlocking; it is locked on itself because adds happen on
        /// the calling thread and removals on the worker threads.
        /// </summary>
        private List<System.Threading.Thread> threadList;
        /// <summary>
        /// One engine serves all runs and threads; each run still gets its own scope.
        /// </summary>
        private ScriptEngine pyEngine = null;

        public PythonCache FileCache { get { return cache; } }

        public Vo2Python()
        {
            cache = new PythonCache();
            closeEvent = new System.Threading.ManualResetEvent(false);
            threadList = new List<System.Threading.Thread>();
        }

        /// <summary>
        /// Lets the caller supply an existing engine so scripts share it instead of one being
        /// created on the first run.
        /// </summary>
        public Vo2Python(ScriptEngine engine)
        {
            cache = new PythonCache();
            closeEvent = new System.Threading.ManualResetEvent(false);
            threadList = new List<System.Threading.Thread>();
            pyEngine = engine;
        }

        public void SetVoComEntryObject(IVoComEntry callbackObject)
        {
            voComEntry = callbackObject;
        }

        /// <summary>
        /// Two rounds of collect and wait let objects that only became unreachable after finalizers
        /// ran in the first round be reclaimed in the second; the elapsed time is logged in
        /// milliseconds.
        /// </summary>
        public void CollectForced()
        {
            Debug.Write("start collect");
            DateTime start = DateTime.Now;
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            GC.WaitForPendingFinalizers();
            Debug.Write("Collect time: " + (int)((DateTime.Now - start).TotalMilliseconds));
        }

        public int LoadFiles(string directory)
        {
            return cache.LoadFromDirectory(directory);
        }

        public void CheckCache()
        {
            cache.Check();
        }

        /// <summary>
        /// A cached file is due when it has never run (LastExecution is MinValue), when any of its
        /// ExecuteTimes falls today after its last run and before now, or when a positive
        /// ExecuteInterval has passed since its last run. Example: ExecuteTimes holds 08:30, the
        /// last run was yesterday at 09:00 and it is now 10:00, so today's 08:30 lies between them
        /// and the file runs; LastExecution then becomes 10:00, so 08:30 does not fire again today.
        /// </summary>
        public void CacheAction(IVoComWrapper returnValues)
        {
            foreach (PythonFile pyFile in cache.GetFiles())
            {
                bool execute = false;

                if (pyFile.LastExecution == DateTime.MinValue)
                    execute = true;

                foreach (DateTime executeTime in pyFile.ExecuteTimes)
                {
                    // Only the hour and minute of each entry are used, placed on today's date with
                    // seconds zeroed; the entry's own date is ignored.
                    DateTime executeToday = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day,
                            executeTime.Hour, executeTime.Minute, 0);
                    if (pyFile.LastExecution < executeToday && executeToday < DateTime.Now)
                        execute = true;
                }
                // An interval of zero ticks disables interval runs.
                if (pyFile.ExecuteInterval.Ticks > 0 && DateTime.Now - pyFile.LastExecution > pyFile.ExecuteInterval)
                    execute = true;

                if (execute)
                {
                    try
                    {
                        // LastExecution is set only when RunPython returns without throwing, so a
                        // failing file is retried on the next pass; in non-blocking mode it marks
                        // the launch, not the end of the script.
                        RunPython(pyFile.Filename, true, returnValues);
                        pyFile.LastExecution = DateTime.Now;
                    }
                    catch (Exception exc)
                    {
                        Debug.Write(pyFile.Filename + "\r\n" + exc.ToString());
                    }
                }
            }
        }

        public void CloseAllActions()
        {
            closeEvent.Set();
        }

        /// <summary>
        /// A positive nParent is wrapped in WindowHelper and used as the dialog owner; otherwise
        /// the dialog has no owner. ShowDialog is modal, so the call returns only after the editor
        /// closes, and errors are only logged.
        /// </summary>
        public void OpenPythonEditor(int nParent)
        {
            try
            {
                frmPythonEditor frmEditor = new frmPythonEditor();
                frmEditor.VoComEntry = voComEntry;
                if (nParent > 0)
                    frmEditor.ShowDialog(new WindowHelper(nParent));
                else
                    frmEditor.ShowDialog();
            }
            catch (Exception exc)
            {
                Debug.Write("OpenPythonEditor\r\n" + exc.ToString());
            }
        }


        /// <summary>
        /// The numbered entry points differ in whether a returnValues wrapper is passed; without
        /// one RunPython always runs the script blocking.
        /// </summary>
        public void RunPythonScriptFromFile0(string filename)
        {
            RunPython(filename, true, null);
        }

        public void RunPythonScriptFromFile1(string filename, IVoComWrapper returnValues)
        {
            RunPython(filename, true, returnValues);
        }

        public void RunPythonScriptFromString0(string source)
        {
            RunPython(source, false, null);
        }

        /// <summary>
        /// Both function entry points look the source up in the file cache; the function is called
        /// with no arguments and its result is discarded.
        /// </summary>
        public void RunPythonFuncFromFile0(string source, string func)
        {
            RunPythonFunc(source, func, true, null);
        }

        public void RunPythonFuncFromFile1(string source, string func, IVoComWrapper returnValues)
        {
            RunPythonFunc(source, func, true, returnValues);
        }

        private void RunPython(string source, bool fromFile,
            IVoComWrapper returnValues
            )
        {
            // Blocking is the default; only a NONBLOCKING value that is a bool equal to true
            // switches to a thread, and a missing value or one of any other type keeps blocking.
            bool blocking = true;
            if (returnValues != null)
            {
                dynamic nonBlockingValue = ((dynamic)returnValues).GetValue("NONBLOCKING");
                if (nonBlockingValue is bool)
                    blocking = nonBlockingValue == false;
            }

            // String sources are logged as "fixed source" rather than by their text.
            Debug.Write("call " + (fromFile ? source : "fixed source") + " blocking: " + blocking.ToString());

            if (blocking)
                RunPythonBlocking(source, fromFile, returnValues);
            else
                RunPythonNonBlocking(source, fromFile, returnValues);
        }

        /// <summary>
        /// Runs on the caller's thread. Compile errors are only logged, while exceptions thrown by
        /// the script are not caught here and reach the caller; CacheAction catches them, but the
        /// public RunPython entry points do not.
        /// </summary>
        private void RunPythonBlocking(string source, bool fromFile,
            IVoComWrapper returnValues
            )
        {
            // For file runs this placeholder is replaced by the cache entry; a null entry means
            // the file is not cached, and the run is abandoned after a log line.
            PythonFile pyFile = new PythonFile();
            if (fromFile)
            {
                pyFile = cache.GetFile(source);
                if (pyFile == null)
                {
                    Debug.Write("[" + source + "]  has no content");
                    return;
                }
            }
            if (pyEngine == null)
            {
                pyEngine = IronPython.Hosting.Python.CreateEngine();
            }
            ScriptScope scope = pyEngine.CreateScope();
            ScriptSource sourceScript;
            PythonScriptErrorListener errorListener = new PythonScriptErrorListener();
            if (fromFile)
                sourceScript = pyEngine.CreateScriptSourceFromString(pyFile.Source);
            else
                sourceScript = pyEngine.CreateScriptSourceFromString(source);

            // Compile errors are collected by the listener instead of thrown, and execution below
            // is skipped when it recorded any.
            CompiledCode code = sourceScript.Compile(errorListener);
            // These names are what scripts can reach: the shared close event, the COM callback,
            // optional return values, this host, the engine and the scope itself, which scripts
            // can pass to LoadExternalScript.
            scope.SetVariable("closeEvent", closeEvent);
            scope.SetVariable("VoComEntry", this.voComEntry);
            if (returnValues != null)
                scope.SetVariable("returnValues", returnValues);
            scope.SetVariable("vo2Python", this);
            scope.SetVariable("pythonEngine", pyEngine);
            scope.SetVariable("currentScope", scope);

            if (!errorListener.HasErrors)
                code.Execute(scope);
            else
                Debug.Write("execution not possible, compile errors occured");

            sourceScript = null;
            code = null;
            // Only returnValues and VoComEntry are removed after the run;
            // ScriptScope.RemoveVariable returns false rather than throwing when returnValues was
            // never set.
            scope.RemoveVariable("returnValues");
            scope.RemoveVariable("VoComEntry");

            scope = null;
        }

        /// <summary>
        /// The source is resolved on the calling thread and only its text is passed to the worker.
        /// The thread is added to threadList before Start so the worker's removal can never come
        /// before the add.
        /// </summary>
        private void RunPythonNonBlocking(string source, bool fromFile,
            IVoComWrapper returnValues
            )
        {
            PythonFile pyFile = new PythonFile();
            if (fromFile)
            {
                pyFile = cache.GetFile(source);
                if (pyFile == null)
                {
                    Debug.Write("[" + source + "]  has no content");
                    return;
                }
            }
            if (pyEngine == null)
            {
                pyEngine = IronPython.Hosting.Python.CreateEngine();
            }
            // A new Thread is a foreground thread by default, so a long-running script can keep
            // the process alive; scripts can watch closeEvent to know when to stop.
            System.Threading.Thread thread = new System.Threading.Thread(_PythonNonBlockingThread);
            lock (threadList)
                threadList.Add(thread);
            if (!fromFile)
                thread.Start(source);
            else
                thread.Start(pyFile.Source);
        }

        /// <summary>
        /// Worker body, which, unlike the blocking path, injects no returnValues. All of it sits in
        /// a try block so that an exception from the script is logged instead of escaping the
        /// thread.
        /// </summary>
        private void _PythonNonBlockingThread(object param)
        {
            try
            {
                string source = (string)param;
                ScriptScope scope = pyEngine.CreateScope();
                ScriptSource sourceScript;
                PythonScriptErrorListener errorListener = new PythonScriptErrorListener();
                sourceScript = pyEngine.CreateScriptSourceFromString(source);
                CompiledCode code = sourceScript.Compile(errorListener);

                scope.SetVariable("closeEvent", closeEvent);
                scope.SetVariable("VoComEntry", this.voComEntry);
                scope.SetVariable("vo2Python", this);
                scope.SetVariable("pythonEngine", pyEngine);
                scope.SetVariable("currentScope", scope);
                Debug.Write("_PythonNonBlockingThread  start (closeEvent " + (closeEvent != null).ToString() + ")  ThreadID: " +
                    System.Threading.Thread.CurrentThread.ManagedThreadId);

                if (!errorListener.HasErrors)
                    code.Execute(scope);
                else
                    Debug.Write("execution not possible, compile errors occured");

                sourceScript = null;
                code = null;

                // This path removes closeEvent and VoComEntry, where the blocking path removes
                // returnValues and VoComEntry.
                scope.RemoveVariable("closeEvent");
                scope.RemoveVariable("VoComEntry");

                scope = null;
                // Locked because the calling thread may be adding another thread to the list at
                // the same time.
                lock (threadList)
                    threadList.Remove(System.Threading.Thread.CurrentThread);
                Debug.Write("_PythonNonBlockingThread end ThreadID: " + System.Threading.Thread.CurrentThread.ManagedThreadId);
            }
            catch (Exception exc)
            {
                Debug.Write("_PythonNonBlockingThread\r\n" + exc.ToString());
            }
        }

        /// <summary>
        /// Only VoComEntry and returnValues are passed into the scope; a null returnValues is still
        /// set as a variable. The values written back by RunPythonFuncEx are not read here.
        /// </summary>
        private void RunPythonFunc(string source, string func, bool fromFile,
            IVoComWrapper returnValues
            )
        {
            PythonFile pyFile = new PythonFile();
            if (fromFile)
            {
                pyFile = cache.GetFile(source);
                if (pyFile == null)
                {
                    Debug.Write("[" + source + "]  has no content");
                    return;
                }
            }
            Dictionary<string, object> scopeValues = new Dictionary<string, object>();
            scopeValues.Add("VoComEntry", this.voComEntry);
            scopeValues.Add("returnValues", returnValues);

            if (fromFile)
                RunPythonFuncEx(pyFile.Source, func, scopeValues, new object[] { });
            else
                RunPythonFuncEx(source, func, scopeValues, new object[] { });
        }

        #region RunPython..Ex

        /// <summary>
        /// Executes the whole source first so its top-level definitions exist, then looks up func
        /// in the scope and calls it with the given parameters. Returns the function's result, or
        /// null when func is empty, not defined, or anything throws, since exceptions are only
        /// logged.
        /// </summary>
        public object RunPythonFuncEx(string source, string func,
            Dictionary<string, object> scopeValues,
            params object[] parameter
            )
        {
            object result = null;
            try
            {


                if (pyEngine == null)
                {
                    pyEngine = IronPython.Hosting.Python.CreateEngine();
                }
                ScriptScope scope = pyEngine.CreateScope();
                ScriptSource sourceScript;
                PythonScriptErrorListener errorListener = new PythonScriptErrorListener();
                sourceScript = pyEngine.CreateScriptSourceFromString(source);
                CompiledCode code = sourceScript.Compile(errorListener);
                // Caller values are set before the fixed names, so a key named vo2Python,
                // pythonEngine or currentScope is overwritten by the host's value.
                if (scopeValues != null)
                {
                    foreach (string id in scopeValues.Keys)
                        scope.SetVariable(id, scopeValues[id]);
                }
                scope.SetVariable("vo2Python", this);
                scope.SetVariable("pythonEngine", pyEngine);
                scope.SetVariable("currentScope", scope);

                if (!errorListener.HasErrors)
                    code.Execute(scope);
                else
                    Debug.Write("execution not possible, compile errors occured");
                if (!string.IsNullOrEmpty(func))
                {
                    if (scope.ContainsVariable(func))
                    {
                        dynamic pyFunc = scope.GetVariable(func);
                        // A dynamic call needs its arity fixed at compile time, so zero to nine
                        // parameters are spread as separate arguments; ten or more are passed as
                        // one array argument, for example ten values reach the function as a
                        // single array.
                        switch (parameter.Length)
                        {
                            case 0:
                                result = pyFunc();
                                break;
                            case 1:
                                result = pyFunc(parameter[0]);
                                break;
                            case 2:
                                result = pyFunc(parameter[0], parameter[1]);
                                break;
                            case 3:
                                result = pyFunc(parameter[0], parameter[1], parameter[2]);
                                break;
                            case 4:
                                result = pyFunc(parameter[0], parameter[1], parameter[2], parameter[3]);
                                break;
                            case 5:
                                result = pyFunc(parameter[0], parameter[1], parameter[2], parameter[3], parameter[4]);
                                break;
                            case 6:
                                result = pyFunc(parameter[0], parameter[1], parameter[2], parameter[3], parameter[4], parameter[5]);
                                break;
                            case 7:
                                result = pyFunc(parameter[0], parameter[1], parameter[2], parameter[3], parameter[4], parameter[5],
                                    parameter[6]);
                                break;
                            case 8:
                                result = pyFunc(parameter[0], parameter[1], parameter[2], parameter[3], parameter[4], parameter[5],
                                    parameter[6], parameter[7]);
                                break;
                            case 9:
                                result = pyFunc(parameter[0], parameter[1], parameter[2], parameter[3], parameter[4], parameter[5],
                                    parameter[6], parameter[7], parameter[8]);
                                break;
                            default:
                                result = pyFunc(parameter);
                                break;
                        }
                        // Each caller key is read back from the scope after the call, so a script
                        // can return data by reassigning a global. For example, count set to 0 in
                        // scopeValues and changed to 5 by the script holds 5 afterwards. The keys
                        // are copied to an array first because assigning dictionary entries while
                        // enumerating Keys would invalidate the enumerator.
                        if (scopeValues != null)
                        {
                            string[] keys = new string[scopeValues.Keys.Count];
                            scopeValues.Keys.CopyTo(keys, 0);
                            foreach (string id in keys)
                                scopeValues[id] = scope.GetVariable(id);
                        }

                    }
                }
                sourceScript = null;
                code = null;
                scope = null;
            }
            catch (Exception exc)
            {
                Debug.Write("RunPythonFuncEx exception on func '" + func + "'\r\n" + exc.ToString());
            }
            return result;
        }
        #endregion

        /// <summary>
        /// Compiles another script and executes it into a scope the caller already holds, usually
        /// currentScope from a running script, so its definitions become visible there. It uses
        /// pyEngine without creating it, so the engine must already exist. File sources are read
        /// directly through PythonFile.LoadFromFile, not from the cache. Returns true only when
        /// compilation had no errors and execution did not throw.
        /// </summary>
        public bool LoadExternalScript(string source, bool fromFile, ScriptScope scope)
        {
            bool ret = false;
            try
            {

                ScriptSource sourceScript = null;
                if (fromFile)
                {
                    PythonFile retrCodeFile = new PythonFile();
                    retrCodeFile.LoadFromFile(source);
                    sourceScript = pyEngine.CreateScriptSourceFromString(retrCodeFile.Source);
                }
                else
                {
                    sourceScript = pyEngine.CreateScriptSourceFromString(source);
                }
                PythonScriptErrorListener errorListener = new PythonScriptErrorListener();
                CompiledCode retrCodeExec = sourceScript.Compile(errorListener);

                if (!errorListener.HasErrors)
                {
                    retrCodeExec.Execute(scope);
                    ret = true;
                }
            }
            catch (Exception exc)
            {
                // At most the first 200 characters of the source are logged.
                Debug.Write("LoadExternalScript exception on Source" +
                    source.Substring(0, Math.Min(source.Length, 200)) + "'\r\n" + exc.ToString());
            }
            return ret;
        }
    }
}
