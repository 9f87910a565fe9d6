/*
 * Loads FTP connection settings from one INI section.
 */
using System.Text;
using ValleVan.Helper;

namespace ValleVan.Tools {
    public class SimpleFtpSettings {
        public SimpleFtpSettings() {
        }

        public string Url { get; set; }
        public string User { get; set; }
        public string Password { get; set; }

        public void LoadFromIni(IniFile ini, string section) {
            Url = ini.GetString(section, "Connect", "");
            User = ini.GetString(section, "User", "");
            // A value in UPsw is treated as newly entered: it is used as is, written back to Psw
            // through EncodeToBase64, and UPsw is emptied, so later loads read Psw through
            // EncodeFromBase64.
            string Psw = ini.GetString(section, "UPsw", "");
            if (Psw.Length > 0) {
                Password = Psw;
                ini.SetString(section, "Psw", Psw.EncodeToBase64());
                ini.SetString(section, "UPsw", "");
            } else {
                Password = ini.GetString(section, "Psw", "").EncodeFromBase64();
            }
        }
    }
}
