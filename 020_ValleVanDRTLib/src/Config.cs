using System;
using System.Text;
using System.IO;
using ValleVan.Tools;


namespace ValleVan.DRTLib
{
    public class Config
    {
        protected static Config inst = null;

        public static Config GetInst()
        {
            if (inst == null)
            {
                inst = new Config();
            }

            return inst;
        }

        private bool _posAktiv;
        public bool PositionenAktiv
        {
            get { return _posAktiv; }
            set { _posAktiv = value; }
        }

        protected bool logAktiv;
        public bool LogAktiv
        {
            set { logAktiv = value; }
            get { return logAktiv; }
        }

        protected string debugPath;
        public string DebugPath
        {
            set { debugPath = value; }
            get { return debugPath; }
        }

        protected string _extFilter;
        public string ExternalLfsFilter
        {
            set { _extFilter = value; }
            get { return _extFilter; }
        }


        private Config()
        {
            debugPath = @"c:\temp\";
            _extFilter = String.Empty;

            string config = AssemblyDetailsExtractor.GetInst().AssemblyDirectory;
            if (config.EndsWith("\\"))
                config += "DRTServiceSettings.ini";
            else
                config += @"\DRTServiceSettings.ini";

            if( File.Exists(config))
            {
                LoadConfig(config);
            }
        }

        protected void LoadConfig(string path)
        {
            IniFile ini = new IniFile(path);
            if (ini.Read())
            {
                _extFilter = ini.GetString("FILTER", "ExternalLfsFilter", String.Empty);
                debugPath = ini.GetString("LOGGING", "DebugPath", String.Empty);
            }

            if (debugPath.Length > 0)
                logAktiv = true;
            else
                logAktiv = false;
        }
    }
}
