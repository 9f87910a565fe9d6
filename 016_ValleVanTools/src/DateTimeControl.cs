/*
 * Hosts a Windows Forms DateTimePicker inside a native window given by handle, and exchanges its
 * value as fixed-layout strings. Initialize must run first, because every other method uses the
 * picker it creates. The getters format the current value. The setters read substrings by
 * position, keep the parts they do not set, and report success by whether a new DateTime could be
 * built.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing;

namespace ValleVan.Tools
{
    public class DateTimeControl
    {
        [DllImport("user32.dll", SetLastError = true)]
        static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);
            
        private DateTimePicker control;

        public DateTimeControl() 
        {
            
        }

        public int Initialize(int hWnd, int posX, int posY, int width, int height, string name)
        {
            control = new DateTimePicker();

            control.Location = new Point(posX, posY);
            control.Size = new Size(width, height);
            control.MinimumSize = new Size(width, height);
            control.Name = name;
            // CreateControl forces the window handle to exist so that it can be reparented under
            // hWnd with user32 SetParent. The handle is then returned to the host as an int.
            control.CreateControl();
            SetParent(control.Handle, (IntPtr)hWnd);
            control.Format = DateTimePickerFormat.Custom;
            // This only sets the display layout. GetDate, GetTime and GetValue use their own
            // formats whatever this format is.
            control.CustomFormat = "dd.MM.yyyy HH:mm:ss";
            return control.Handle.ToInt32();
        }

        public string GetDate()
        {
            return control.Value.ToString("yyyyMMdd");
        }

        public string GetTime()
        {
            return control.Value.ToString("HH:mm:ss");
        }

        public string GetValue()
        {
            return control.Value.ToString("yyyyMMdd HH:mm:ss");
        }

        public bool SetPicture(string picture)
        { 
            bool ret = false;
            // Any custom format string is taken. The result is false only if setting the
            // properties throws.
            try
            {
                control.CustomFormat = picture;
                control.Format = DateTimePickerFormat.Custom;
                ret = true;
            }
            catch (Exception) { }
            return ret; 
        }

        public bool SetDate(string date)
        {
            if (date == null) return false;
            if (date.Length < 8) return false;
            DateTime dtmin = DateTime.MinValue;
            DateTime dtmax = control.Value;
            try
            {
                // Reads yyyyMMdd from the first eight characters and ignores anything after them.
                // The picker's current hour, minute and second are kept.
                int yyyy = Int32.Parse(date.Substring(0, 4));
                int mm = Int32.Parse(date.Substring(4, 2));
                int dd = Int32.Parse(date.Substring(6, 2));

                int HH = dtmax.Hour;
                int MM = dtmax.Minute;
                int SS = dtmax.Second;

                dtmin = new DateTime(yyyy, mm, dd, HH, MM, SS);
                control.Value = dtmin;
            }
            catch (Exception) { }
            // dtmin stays DateTime.MinValue when parsing or building the DateTime throws, for
            // example for a month of "13", so that value marks failure.
            return (dtmin != DateTime.MinValue);
        }
        public bool SetTime(string time)
        {
            if (time == null) return false;
            if (time.Length < 5) return false;
            DateTime dtmin = DateTime.MinValue;
            DateTime dtmax = control.Value;
            try
            {
                int yyyy = dtmax.Year;
                int mm = dtmax.Month;
                int dd = dtmax.Day;

                // The hour comes from characters 0-1 and the minute from 3-4, so the separator at
                // index 2 can be any character. For example, "08:30" gives 08:30:00, and
                // "08:30:15" also sets 15 seconds. The date is kept.
                int HH = Int32.Parse(time.Substring(0, 2));
                int MM = Int32.Parse(time.Substring(3, 2));
                int SS = 0;

                if (time.Length >= 8)
                {
                    SS = Int32.Parse(time.Substring(6, 2));
                }
                 
                dtmin = new DateTime(yyyy, mm, dd, HH, MM, SS);
                control.Value = dtmin;
            }
            catch (Exception) { }
            return (dtmin != DateTime.MinValue);
        }
        public bool SetValue(string datetime)
        {
            if (datetime == null) return false;
            if (datetime.Length < 8) return false;

            DateTime dtmin = DateTime.MinValue;
            try
            {
                int yyyy = Int32.Parse(datetime.Substring(0, 4));
                int mm = Int32.Parse(datetime.Substring(4, 2));
                int dd = Int32.Parse(datetime.Substring(6, 2));
                
                int HH = 0;
                int MM = 0;
                int SS = 0;
                // Positions match GetValue's "yyyyMMdd HH:mm:ss" layout: hour at 9, minute at 12,
                // second at 15. Strings of 8 to 13 characters give midnight, and strings of 14 to
                // 16 characters give zero seconds.
                if (datetime.Length >= 14)
                {
                    HH = Int32.Parse(datetime.Substring(9, 2));
                    MM = Int32.Parse(datetime.Substring(12, 2));
                    if (datetime.Length >= 17) SS = Int32.Parse(datetime.Substring(15, 2));
                }

                dtmin = new DateTime(yyyy, mm, dd, HH, MM, SS);
                control.Value = dtmin;

            }
            catch (Exception) { }

            return (dtmin != DateTime.MinValue);
        }
    }
}
