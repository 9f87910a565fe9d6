/*
 * Holds the name, size and timestamp of one remote file, filled either by the constructor from
 * listing data or by Parse from a Unix-style listing line. Parse walks the space-separated fields,
 * takes a number directly followed by a month name as the size, and uses the remainder after the
 * date as the name.
 */
using System;
using System.Linq;
using ValleVan.Tools;

namespace ValleVan.Tools {
    public class SimpleFtpFile {
        public SimpleFtpFile() {
        }

        public SimpleFtpFile(string name, long length, DateTime lastAccess) {
            Name = name;
            Size = length;
            Timestamp = lastAccess;
        }

        public string Name { get; protected set; }
        public DateTime Timestamp { get; protected set; }
        public long Size { get; protected set; }

        /// <summary>
        /// Resets all properties, then accepts only lines starting with "-". In the sample, 5254
        /// comes right before "Oct", so Size is 5254 and month is 10; "14" becomes the day. "15:04"
        /// has a colon, so the year is the current year, and the name is the ninth field. A field
        /// such as "2009" in place of the time gives time 00:00 and year 2009.
        /// </summary>
        public bool Parse(string fileDetails) {
            bool result = false;
            Size = 0;
            Name = "";
            Timestamp = DateTime.MinValue;
            if (fileDetails.Length == 0) return result;

            //-rwx-wx-wx   1 user group           5254 Oct 14 15:04 file.txt
            if (!fileDetails.StartsWith("-")) return result;
            string[] nodes = fileDetails.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // -1 marks that the previous field was not a number, so a month name counts only when
            // a number came directly before it.
            long filesize = -1;
            int day = 0;
            int month = 0;
            int year = 0;
            string time = "";
            string filename = "";
            for (int x=0; x<nodes.Length; x++) {
                if (year > 0 && filename.Length == 0) {
                    // Splitting again with a count of x+1 leaves everything from field x onward as
                    // one element, so names containing spaces survive whole.
                    filename = fileDetails.Split(new char[] { ' ' }, x + 1, StringSplitOptions.RemoveEmptyEntries)[x];
                    break;
                }
                if (day > 0 && time.Length == 0) {
                    if (nodes[x].Contains (":")) {
                        time = nodes[x];
                        year = DateTime.Now.Year;
                    } else {
                        time = "00:00";
                        int.TryParse (nodes[x], out year);
                    }
                }
                if (month > 0 && day == 0) {
                    int.TryParse(nodes[x], out day);
                } else
                   if (filesize >= 0 && IsMonth(nodes[x].ToUpper())) {
                    Size = filesize;
                    month = MapMonthName(nodes[x].ToUpper());
                } else
                if (!long.TryParse(nodes[x], out filesize)) filesize = -1;
            }
            //  Size Day month Year
            result = filename.Length > 0 && month > 0 && day > 0 && year > 0;
            // Size may already be set even when false is returned, because it is stored as soon as
            // the month is found.
            if (result) {
                Name = filename;
                Timestamp = DateTime.Parse(year.ToString() + "-" + month.ToString().PadLeft (2, '0') + "-" + day.ToString().PadLeft (2, '0') + "T" + time);
            }
            return result;
        }

        private bool IsMonth(string test) {
            return MapMonthName(test) > 0;
        }

        private int MapMonthName(string test) {
            int result = 0;
            switch (test) {
                case "JAN": result = 1; break;
                case "FEB": result = 2; break;
                case "MAR": result = 3; break;
                case "APR": result = 4; break;
                case "MAY": result = 5; break;
                case "JUN": result = 6; break;
                case "JUL": result = 7; break;
                case "AUG": result = 8; break;
                case "SEP": result = 9; break;
                case "OCT": result = 10; break;
                case "NOV": result = 11; break;
                case "DEC": result = 12; break;
                default: break;
            }
            return result;
        }
    }
}
