/*
 * Runs the built service as a real process under mono-service and watches it from outside, through
 * files in its program folder and rows in the database. ServiceFolder copies the test output,
 * without the xunit and test assemblies, into a fresh program folder that has a machine-named
 * subfolder for setup.ini. Each test writes its ini files before StartService. One test feeds a
 * delivery, waits for the stock to appear and stops the process with SIGTERM using the pid from
 * the lock file. The other points Main at a missing folder and expects the process to end on its
 * own.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace ValleVan.DRT.Tests
{
    public class ServiceRunTests
    {
        // A program folder holding the built service and its libraries, with a machine folder for setup.ini.
        static string ServiceFolder(string name)
        {
            string prog = Db.Root + name + "/";
            // setup.ini is read from a subfolder named after this machine, so that folder must
            // exist before the test writes the file.
            Directory.CreateDirectory(prog + Environment.MachineName);
            string bin = Path.GetDirectoryName(typeof(ServiceRunTests).Assembly.Location);
            foreach (string f in Directory.GetFiles(bin))
                if (!f.Contains("xunit") && !f.Contains(".Tests.")) File.Copy(f, prog + Path.GetFileName(f));
            return prog;
        }

        static void StartService(string prog)
        {
            // -d sets the working directory and -l names the lock file, which holds the service's
            // pid and is removed when it exits. WaitForExit returns once the launcher has
            // detached, which is why the tests poll afterwards.
            Process.Start(new ProcessStartInfo("mono-service", "-d:" + prog + " -l:" + prog + "svc.lock ValleVan.DrtService.exe") { UseShellExecute = false }).WaitForExit();
        }

        [Fact]
        public void ServiceUnderMonoServiceTracksTheMainPathAndStopsCleanly()
        {
            string prog = ServiceFolder("service");

            using (Db db = new Db("service-main"))
            {
                File.WriteAllText(prog + "sfwin2.ini", "[Path]\nMain=" + db.Dir + "\n");
                File.WriteAllText(prog + Environment.MachineName + "/setup.ini", "[DRT]\nRemoteServer=0\nTimer=2000\nLogAktiv=1\n");
                db.Exec("INSERT INTO richtung VALUES (1, 1)");
                db.Exec("INSERT INTO lfs100 VALUES ('E1', 1, :p0, '08:00')", new DateTime(2024, 3, 1));
                db.Exec("INSERT INTO lfsart10 (la_guid, lfs_guid, lnummer, artikel, lag_von, lag_nach, netto) VALUES ('E1-1', 'E1', 1001, 'MAIS', 0, 1, 700)");

                StartService(prog);
                // Polls for at most 60 × 500 ms, about 30 s, until a stock row appears.
                for (int i = 0; i < 60 && db.Rows("SELECT lager FROM lagerpos").Count == 0; i++) System.Threading.Thread.Sleep(500);
                // The DrtRunning marker must exist while a pass is possible and be gone after the
                // stop.
                bool lockedWhileRunning = File.Exists(prog + "DrtRunning");
                int pid = int.Parse(File.ReadAllText(prog + "svc.lock").Trim());
                // SIGTERM lets the service run its normal stop path, which removes both the marker
                // and the lock file.
                Process.Start("kill", "-TERM " + pid).WaitForExit();
                for (int i = 0; i < 60 && File.Exists(prog + "svc.lock"); i++) System.Threading.Thread.Sleep(500);

                Assert.True(lockedWhileRunning);
                // ein_ts is the delivery's date and time joined as yyyyMMddHHmmss. bestand 700.000
                // is the netto of the line in stock 1, read back with three decimals.
                Assert.Equal(new[] { "1|1001|20240301080000" }, db.Rows("SELECT lager, lnummer, ein_ts FROM drt_lager"));
                Assert.Equal(new[] { "1|700.000" }, db.Rows("SELECT lager, bestand FROM lagerpos"));
                Assert.False(File.Exists(prog + "DrtRunning"));
                Assert.False(File.Exists(prog + "svc.lock"));
            }
            Directory.Delete(prog, true);
        }

        [Fact]
        public void ServiceWhoseStartFailsDoesNotStayRunning()
        {
            string prog = ServiceFolder("service-fail");
            File.WriteAllText(prog + "sfwin2.ini", "[Path]\nMain=" + prog + "no-such-main/\n");
            File.WriteAllText(prog + Environment.MachineName + "/setup.ini", "[DRT]\nRemoteServer=0\nMandanten=1\n");

            StartService(prog);
            // Waits up to 30 s for the log that shows the start attempt, then up to 10 s more for
            // the lock file to vanish.
            for (int i = 0; i < 60 && !File.Exists(prog + "Debug/DRT.log"); i++) System.Threading.Thread.Sleep(500);
            for (int i = 0; i < 20 && File.Exists(prog + "svc.lock"); i++) System.Threading.Thread.Sleep(500);
            bool running = File.Exists(prog + "svc.lock");
            // A service still running is killed so it does not outlive the test, before the
            // assertion fails.
            if (running) Process.Start("kill", "-KILL " + File.ReadAllText(prog + "svc.lock").Trim()).WaitForExit();

            Assert.False(running);
            Directory.Delete(prog, true);
        }
    }
}
