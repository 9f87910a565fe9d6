using System;
using System.Text;
using System.IO;
using System.Globalization;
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


        private bool _numArtikel;
        /// <summary>
        /// Artikel is a number column in the tables, so it goes into SQL without quotes.
        /// </summary>
        public bool Num_Artikel
        {
            get { return _numArtikel; }
            set { _numArtikel = value; }
        }

        private bool _leerePos;
        /// <summary>
        /// A stock position whose sums are all zero is written too, instead of deleted.
        /// </summary>
        public bool LeerePositionenEintragen
        {
            get { return _leerePos; }
            set { _leerePos = value; }
        }

        /// <summary>
        /// Reads the [DRT] settings of setup.ini.
        /// </summary>
        public void Load(IniFile ini)
        {
            Num_Artikel = ini.GetInt("DRT", "Num_Artikel", 0) == 1;
            LeerePositionenEintragen = ini.GetInt("DRT", "LeerePositionenEintragen", 0) == 1;
        }

        /// <summary>
        /// The time stamp as the drt tables store it: yyyyMMddHHmmss.
        /// </summary>
        public static string GetTS(DateTime date)
        {
            return date.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture);
        }

        public static string GetSqlDecimal(decimal value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The article as an SQL literal: a number or a quoted string, as Num_Artikel says.
        /// </summary>
        public string GetArtikelSqlPart(string artikel)
        {
            if (Num_Artikel)
                return Decimal.Parse((artikel ?? "").Trim(), NumberStyles.Float, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
            return "'" + (artikel ?? "").Replace("'", "''") + "'";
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
