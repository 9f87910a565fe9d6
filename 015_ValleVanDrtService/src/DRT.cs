/*
 * Runs a periodic job. The constructor reads sfwin2.ini beside the executable and setup.ini from a
 * subfolder named after the machine, and fills the shared Config. Start loads the list of
 * lieferpaths, starts a timer and takes an exclusive lock file. Each tick, OnTimer handles every
 * path in turn: it creates an AdsController singleton for that path, opens its default connection,
 * runs a Controller and then deletes the singleton. Stop sets a flag and releases the lock file,
 * and a later timer callback sets Stopped, which Service.OnStop polls.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ValleVan.DRTLib;
using System.Reflection;
using ValleVan.Tools;
using ValleVan.DatabaseLibrary;
using Advantage.Data.Provider;
using System.Data.Common;
using System.Threading;
using System.IO;

namespace ValleVan.DrtService
{
    public class DRT
    {
        /// <summary>
        /// Directory of the entry assembly with a trailing backslash; every file path in this class
        /// is built by appending to it.
        /// </summary>
        protected string progPath;

        protected IniFile sfwin2_ini;

        protected IniFile setup_ini;

        /// <summary>
        /// Created in Start; OnTimer suspends it while a run is in progress, so two runs never
        /// overlap.
        /// </summary>
        protected Timer timer;

        /// <summary>
        /// Milliseconds between runs, from [DRT] Timer in setup.ini, with a default of 5000.
        /// </summary>
        protected int timerPeriod;

        /// <summary>
        /// Filled by LoadLieferpaths and never empty after it returns. StartupInfo and OnTimer read
        /// it, so Start must have run first.
        /// </summary>
        protected List<string> lieferpaths;

        protected bool remoteServer;

        /// <summary>
        /// Set by the timer callback once it has seen the stop request and no run is active.
        /// </summary>
        private bool stopped;

        public bool Stopped
        {
            get { return stopped; }
            protected set { stopped = value; }
        }

        private bool localStartAllowed;

        public bool LocalStartAllowed
        {
            get { return localStartAllowed; }
            protected set { localStartAllowed = value; }
        }

        /// <summary>
        /// Stop request, checked by OnTimer at the start and at the end of each run.
        /// </summary>
        protected bool stop = false;

        /// <summary>
        /// Opened with FileShare.None, so another process cannot open the same DrtRunning file
        /// while this instance holds it.
        /// </summary>
        private FileStream lockFile;

        /// <summary>
        /// Konstruktor
        /// </summary>
        public DRT()
        {
            progPath = new FileInfo(Assembly.GetEntryAssembly().Location).DirectoryName;
            progPath += "\\";
            
            //pfade usw. einlesen
            sfwin2_ini = new IniFile(progPath + "sfwin2.ini");
            sfwin2_ini.Read();

            // The subfolder is Environment.MachineName; on a host named SRV01, for example, the
            // file read is <progPath>SRV01\setup.ini.
            string SetupDir = progPath + Environment.MachineName + "\\";
            setup_ini = new IniFile(SetupDir + "setup.ini");
            setup_ini.Read();

            // Only a stored value of exactly 1 counts as true; 0 and 2 both give false.
            remoteServer = setup_ini.GetInt("DRT", "RemoteServer", 1) == 1;

            timerPeriod = setup_ini.GetInt("DRT", "Timer", 5000);

            LocalStartAllowed = setup_ini.GetInt("DRT", "LocalStart", 0) == 1;

            ValleVan.DRTLib.Config.GetInst().Load(setup_ini);

            // DebugPath and LogAktiv are assigned after Load, so these assignments are the values
            // left in Config.
            Config.GetInst().DebugPath = progPath + "Debug\\";
            Config.GetInst().LogAktiv = setup_ini.GetInt("DRT", "LogAktiv", 1) == 1;
            if (!Directory.Exists(Config.GetInst().DebugPath))
            {
                Directory.CreateDirectory(Config.GetInst().DebugPath);
            }

        }

        /// <summary>
        /// Destruktor
        /// </summary>
        public void Dispose()
        {            
        }        

        /// <summary>
        /// Startet den Service, lädt die Lieferpfade und setzt den internen Timer.
        /// </summary>
        public void Start()
        {
            ErrorLogger.DebugOut("Enter Start DRTService");

            try
            {
                // Must come before the timer is created, because OnTimer iterates lieferpaths.
                LoadLieferpaths();

                //in 5 Sek Auslösen, dann im eingestellten Intervall
                timer = new Timer(new TimerCallback(OnTimer), "CHECK", 5000, timerPeriod);
                
                stop = false;
                Stopped = false;

                //lockfile anlegen
                lockFile = File.Open(progPath + "DrtRunning",FileMode.OpenOrCreate,FileAccess.ReadWrite,FileShare.None);
            }
            catch (Exception e)
            {
                // Reached when, for example, the lock file is already held by another process; the
                // timer is disposed and the exception is rethrown, so the caller sees the start
                // fail.
                ErrorLogger.DebugOut("Exception in Start\r\n" + e.ToString());
                ErrorLogger.WriteException(e);

                //Timer beenden, der Dienst läuft nicht
                if (timer != null) timer.Dispose();

                //Lock-Datei schließen/löschen
                CloseLockFile();
                throw;
            }

            ErrorLogger.DebugOut("Leave Start DRTService");
        }

        /// <summary>
        /// Stoppt den Dienst
        /// </summary>
        public void Stop()
        {
            ErrorLogger.DebugOut("Enter Stop DRTService");
            // Only requests the stop; a run in progress finishes all of its paths before Stopped
            // becomes true.
            stop = true;

            //lockfile löschen
            CloseLockFile();

            ErrorLogger.DebugOut("Leave Stop DRTService");
        }

        protected void CloseLockFile()
        {
            // The null check lets this be called more than once. The file is closed before it is
            // deleted, because it was opened without sharing.
            if (lockFile != null)
            {
                lockFile.Close();
                lockFile = null;
                File.Delete(progPath + "DrtRunning");
            }
        }

        /// <summary>
        /// Wird vom internen Timer aufgerufen, startet die Lieferscheinrückverfolgung und löst den Datenabgleich
        /// über einen Local-Controller aus.
        /// </summary>
        /// <param name="state"></param>
        protected void OnTimer(object state)
        {
            // After a stop, every later tick ends here without re-arming anything.
            if (stop)
            {
                Stopped = true;
                return;
            }

            // Timer callbacks run on pool threads and could overlap, so the timer is disabled for
            // the whole run.
            timer.Change(Timeout.Infinite, Timeout.Infinite);

            foreach (string path in lieferpaths)
            {
                // Each path has its own try, so a failure on one path doesn't skip the rest.
                try
                {
                    AdsController.CreateAsSingleton(path,remoteServer);
                    AdsController ac = AdsController.GetSingleton();
                    ac.InitDefaultConnection();

                    Controller c = new Controller();
                    c.Run();

                    ac.CloseDefaultConnection();
                }
                catch (Exception e)
                {
                    ErrorLogger.DebugOut("Exception OnTimer\r\n" + e.ToString());
                    ErrorLogger.WriteException(e);
                }

                // Outside the try, so the singleton is deleted even after an error, before the
                // next path creates its own.
                AdsController.DeleteSingleton();
            }

            // Re-arming after the run measures the interval from the end of the run: with a period
            // of 5000 and a run of 12 s, the next run starts 17 s after this one began.
            if (stop)
            {
                Stopped = true;
            }
            else
                timer.Change(timerPeriod, timerPeriod);

        }

        /// <summary>
        /// Gibt Informationen über Einstellungen beim Start des Dienstes zurück. Die Info wird ins Log geschrieben.
        /// </summary>
        public string StartupInfo
        {
            get
            {
                // Uses lieferpaths, so it is valid only after Start.
                StringBuilder sb = new StringBuilder();
                sb.Append("sfwin2.ini: ");
                sb.AppendLine(sfwin2_ini.Filename);
                sb.Append("setup.ini: ");
                sb.AppendLine(setup_ini.Filename);
                sb.AppendLine("Paths:");

                foreach (string path in lieferpaths)
                {
                    sb.AppendLine(path);
                }

                return sb.ToString();
            }
        }

        /// <summary>
        /// Lädt alle Lieferpfade
        /// Entweder aus der mandanten-Tabelle oder aus dem sfwin2.ini
        /// </summary>
        protected void LoadLieferpaths()
        {
            lieferpaths = new List<string>();

            // Falls back to progPath + "Main"; a trailing backslash is added if missing.
            string mp = sfwin2_ini.GetString("Path", "Main", progPath + "Main");
            if (!mp.EndsWith("\\")) mp += "\\";

            ErrorLogger.DebugOut("MainPath: " + mp);

            // With [DRT] Mandanten=1, the liefer column of every row of mandanten becomes a path.
            if (setup_ini.GetInt("DRT", "Mandanten", 0) == 1)
            {
                // A separate AdsController instance, not the singleton that OnTimer uses.
                AdsController ac_main = new AdsController(mp,remoteServer);
                ac_main.InitDefaultConnection();
                AdsConnection connAds = ac_main.GetDefaultConnection();

                AdsCommand cmd = connAds.CreateCommand();
                cmd.CommandText = "SELECT * FROM mandanten";
                AdsDataReader reader = cmd.ExecuteReader();

                while (reader.Read())
                {
                    lieferpaths.Add(reader.GetString(reader.GetOrdinal("liefer")));

                    ErrorLogger.DebugOut("LieferPath: " + lieferpaths[lieferpaths.Count - 1]);
                }

                cmd.Dispose();
                ac_main.CloseDefaultConnection();

                ac_main = null;
            }

            // If the table is off or returned no rows, the main path is the only path.
            if (lieferpaths.Count == 0) lieferpaths.Add(mp);

        }
    }
}
