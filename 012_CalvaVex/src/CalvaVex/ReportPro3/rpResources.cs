using System.Runtime.InteropServices;
using CalvaVex.Classmate;

namespace CalvaVex.ReportPro3
{
    // The designer's named icons and bitmaps. No art is shipped: each loads its resource by name, and the
    // Win32 stand-in gives a blank image for a name that no file holds.

    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class RPAICON : cIcon
    {
        public RPAICON() : base(new cResourceID("RPAICON")) { }
    }

    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class RPWINICON : cIcon
    {
        public RPWINICON() : base(new cResourceID("RPWINICON")) { }
    }

    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class RPTABBACKUPICON : cIcon
    {
        public RPTABBACKUPICON() : base(new cResourceID("RPTABBACKUPICON")) { }
    }

    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class RPTABBACKDOWNICON : cIcon
    {
        public RPTABBACKDOWNICON() : base(new cResourceID("RPTABBACKDOWNICON")) { }
    }

    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class rpTitle1BMP : cBitmap
    {
        public rpTitle1BMP() : base(new cResourceID("RPTITLE1BMP")) { }
    }

    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class rpTitle2BMP : cBitmap
    {
        public rpTitle2BMP() : base(new cResourceID("RPTITLE2BMP")) { }
    }

    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class rpTitle3BMP : cBitmap
    {
        public rpTitle3BMP() : base(new cResourceID("RPTITLE3BMP")) { }
    }
}
