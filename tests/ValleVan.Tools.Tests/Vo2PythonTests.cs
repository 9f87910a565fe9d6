/*
 * Runs Python scripts through Vo2Python, which lets a script reach the caller's ReturnValues as
 * returnValues. The tests cover encrypted files, strings and single functions; a non-blocking run
 * that CloseAllActions ends; scheduled runs from the file cache; compile errors sent to trace
 * listeners; and the helper program's editor switch. Scripts run without a return-values object
 * report through environment variables, which each test resets first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace ValleVan.Tools.Tests
{
    public class Vo2PythonTests
    {
        [Fact]
        public void RunsScriptsFromEncryptedFilesStringsAndFunctions()
        {
            using (TempDir dir = new TempDir())
            {
                string pyx = Py.Write(dir.File("calc.pyx"), "#NAME:calc\r\n",
                    "returnValues.SetValue('OUT', 6 * 7)\r\ndef twice():\r\n    returnValues.SetValue('TWICE', returnValues.GetValue('IN') * 2)");
                // A .pyx file is saved encrypted, so its source text cannot be read in the file.
                Assert.DoesNotContain("SetValue", File.ReadAllText(pyx));

                Vo2Python vo2py = new Vo2Python();
                ReturnValues rv = new ReturnValues();
                rv.SetValue("IN", 21);
                // 6 * 7 gives OUT = 42.
                vo2py.RunPythonScriptFromFile1(pyx, rv);
                Assert.Equal(42, rv.GetValue("OUT"));
                // Runs only twice from the same file: IN 21 × 2 = 42.
                vo2py.RunPythonFuncFromFile1(pyx, "twice", rv);
                Assert.Equal(42, rv.GetValue("TWICE"));

                vo2py.RunPythonScriptFromString0("import System\nSystem.Environment.SetEnvironmentVariable('VV_FROM_STRING', 'yes')");
                Assert.Equal("yes", Environment.GetEnvironmentVariable("VV_FROM_STRING"));

                Dictionary<string, object> scope = new Dictionary<string, object> { { "calls", 0 } };
                // The dictionary is the function's global scope: calls starts at 0 and reads 1
                // afterwards. The call returns 1 + 2 + 3 = 6.
                object sum = vo2py.RunPythonFuncEx("def add(a, b, c):\n    global calls\n    calls += 1\n    return a + b + c", "add", scope, 1, 2, 3);
                Assert.Equal(6, sum);
                Assert.Equal(1, scope["calls"]);
            }
        }

        [Fact]
        public void NonBlockingScriptRunsOnUntilActionsAreClosed()
        {
            Environment.SetEnvironmentVariable("VV_CLOSED", null);
            Vo2Python vo2py = new Vo2Python();
            ReturnValues rv = new ReturnValues();
            // With NONBLOCKING set, the file run returns while the script waits on closeEvent, so
            // 300 ms later the variable is still unset.
            rv.SetValue("NONBLOCKING", true);
            using (TempDir dir = new TempDir())
            {
                string py = Py.Write(dir.File("wait.py"), "",
                    "import System\r\ncloseEvent.WaitOne()\r\nSystem.Environment.SetEnvironmentVariable('VV_CLOSED', 'yes')");
                vo2py.RunPythonScriptFromFile1(py, rv);
                Thread.Sleep(300);
                Assert.Null(Environment.GetEnvironmentVariable("VV_CLOSED"));
                vo2py.CloseAllActions();
                // Polls for up to 100 × 50 ms, about 5 s, for the script to go on after being
                // closed.
                for (int i = 0; i < 100 && Environment.GetEnvironmentVariable("VV_CLOSED") == null; i++) Thread.Sleep(50);
                Assert.Equal("yes", Environment.GetEnvironmentVariable("VV_CLOSED"));
            }
        }

        [Fact]
        public void CacheActionRunsScriptsOnTheirSchedule()
        {
            using (TempDir dir = new TempDir())
            {
                const string mark = "returnValues.SetValue(pyName, True)";
                Py.Write(dir.File("start.pyx"), "#NAME:start\r\n#EXECUTEONSTART:true\r\n", "pyName = 'start'\r\n" + mark);
                Py.Write(dir.File("idle.py"), "#NAME:idle\r\n", "pyName = 'idle'\r\n" + mark);
                string interval = Py.Write(dir.File("interval.py"), "#EXECUTEINTERVAL:1S\r\n", "pyName = 'interval'\r\n" + mark);
                string timed = Py.Write(dir.File("timed.py"), "#EXECUTETIMES:00:00\r\n", "pyName = 'timed'\r\n" + mark);
                File.WriteAllText(dir.File("notes.txt"), "not a script");

                Vo2Python vo2py = new Vo2Python();
                // notes.txt is not a script, so four files are loaded.
                Assert.Equal(4, vo2py.LoadFiles(dir.Path));
                // interval (1 s, last run 5 s ago) and timed (00:00, last run a day ago) are due.
                // start runs because of its on-start flag. idle has no schedule and does not run.
                vo2py.FileCache.GetFile(interval).LastExecution = DateTime.Now.AddSeconds(-5);
                vo2py.FileCache.GetFile(timed).LastExecution = DateTime.Now.AddDays(-1);

                ReturnValues rv = new ReturnValues();
                vo2py.CacheAction(rv);
                // Sorted ordinally, so the check does not depend on the order the scripts ran in.
                Assert.Equal(new[] { "interval", "start", "timed" }, Sorted(rv.Values.Keys));

                rv.Values.Clear();
                vo2py.CacheAction(rv);
                // The second pass runs nothing: each script that ran is no longer due.
                Assert.Empty(rv.Values);
            }
        }

        static List<string> Sorted(IEnumerable<string> keys)
        {
            List<string> list = new List<string>(keys);
            list.Sort(StringComparer.Ordinal);
            return list;
        }

        [Fact]
        public void CompileErrorReachesTheListenerAndStopsTheScript()
        {
            Environment.SetEnvironmentVariable("VV_BROKEN", null);
            using (DebugLog log = new DebugLog())
            {
                new Vo2Python().RunPythonScriptFromString0("import System\nSystem.Environment.SetEnvironmentVariable('VV_BROKEN', 'ran')\nx = (1,\n");
                Assert.Contains("Error line 4", log.ToString());
                Assert.Contains("execution not possible, compile errors occured", log.ToString());
            }
            Assert.Null(Environment.GetEnvironmentVariable("VV_BROKEN"));
        }

        [Fact]
        public void PyxEditorSwitchOpensThePythonEditor()
        {
            Form shown = null;
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                // The timer closes the editor so that Main returns and Invoke comes back.
                foreach (Form f in Application.OpenForms) if (f is frmPythonEditor) { shown = f; f.Close(); }
            };
            timer.Start();
            // the helper program's dispatch, which hands -PYXEDITOR on to Vo2Python.OpenPythonEditor
            typeof(ValleVan.ToolsHelper.PythonHelper).Assembly.EntryPoint.Invoke(null, new object[] { new[] { "-PYXEDITOR" } });
            timer.Stop();
            Assert.IsType<frmPythonEditor>(shown);
        }
    }
}
