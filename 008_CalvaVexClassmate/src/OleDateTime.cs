/*
 * Holds one System.DateTime and exposes it to OLE-style callers as an OLE Automation double, a VO
 * date, a time string or a fraction of a day. Setters for the date part keep the current time, and
 * setters for the time part keep the current date.
 */
using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;

namespace CalvaVex.Classmate
{
    //================================================================
    /// <summary>
    /// The OleDateTime  class.
    /// </summary>
    //================================================================
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class OleDateTime
    {
        protected System.DateTime dt;

        [ClipperCallingConvention(new string[] { "uDate" })]
        public OleDateTime(params __Usual[] args)
        {
            __Usual uDate = default(__Usual);
            if (args != null && args.Length > 0)
                uDate = args[0];
            // Numbers are read as OLE Automation dates, so 2.5 gives 1 January 1900 at 12:00.
            // Strings go through DateTime.Parse under the current culture and throw on bad text.
            // Any other value, including none, leaves dt at DateTime.MinValue.
            if (VulcanRTFuncs.Functions.IsNumeric(uDate))
                dt = System.DateTime.FromOADate((double)uDate);
            else if (VulcanRTFuncs.Functions.IsDate(uDate))
                dt = ((__VODate)uDate).ToDateTime();
            else if (VulcanRTFuncs.Functions.IsString(uDate))
                dt = System.DateTime.Parse((string)uDate);
            return;
        }

        public virtual double AsReal8()
        {
            return dt.ToOADate();
        }

        public virtual string AsString()
        {
            return dt.ToString();
        }

        public virtual System.DateTime DateTime
        {
            get
            {
                return dt;
            }
            set
            {
                dt = value;
            }
        }

        public virtual __VODate DateVal
        {
            get
            {
                return (__VODate)dt;
            }
            set
            {
                System.DateTime v;
                v = value.ToDateTime();
                // Only the year, month and day come from the new value, so setting 5 March onto 2
                // January 08:30 gives 5 March 08:30.
                dt = new System.DateTime(v.Year, v.Month, v.Day, dt.Hour, dt.Minute, dt.Second, dt.Millisecond);
            }
        }

        public virtual string TimeString
        {
            get
            {
                return dt.TimeOfDay.ToString();
            }
            set
            {
                System.TimeSpan v;
                v = System.TimeSpan.Parse(value);
                // Only the hour-to-millisecond parts are used, so a day count in the text is
                // dropped: "1.02:00:00" gives 02:00 on the current date.
                dt = new System.DateTime(dt.Year, dt.Month, dt.Day, v.Hours, v.Minutes, v.Seconds, v.Milliseconds);
            }
        }

        public virtual __VOFloat TimeVal
        {
            get
            {
                return (__VOFloat)dt.TimeOfDay.TotalDays;
            }
            set
            {
                System.TimeSpan v;
                // The value is a fraction of a day, so 0.75 becomes 18:00 on the current date, and
                // the getter turns 18:00 back into 0.75.
                v = System.TimeSpan.FromDays((double)value);
                dt = new System.DateTime(dt.Year, dt.Month, dt.Day, v.Hours, v.Minutes, v.Seconds, v.Milliseconds);
            }
        }

        public virtual string ToString(IFormatProvider provider)
        {
            return dt.ToString(provider);
        }

        public virtual string ToString(string s, IFormatProvider fp)
        {
            return dt.ToString(s, fp);
        }

        public override string ToString()
        {
            return dt.ToString();
        }
    }
}
