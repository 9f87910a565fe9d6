/*
 * Holds the Win32 and ODBC integer values as public const members of the partial Functions class,
 * so code that imports the class statically can use them by bare name. Each const is copied into
 * the calling assembly when it compiles, so changing a value here only reaches that code once it
 * is rebuilt.
 */
namespace VeltaTro
{
    // The SDK defines that the GUI library and the SQL report read through "using static VeltaTro.Functions"
    // (values from the Windows and ODBC headers); only those it uses.
    public sealed partial class Functions
    {
        public const int COLOR_HIGHLIGHT = 13;
        public const int COLOR_HIGHLIGHTTEXT = 14;
        public const int COLOR_BTNFACE = 15;
        public const int COLOR_BTNTEXT = 18;
        /// <summary>
        /// The DLGC_ values are bits of a WM_GETDLGCODE reply, ORed together for the kinds of input
        /// a control wants; for example, DLGC_WANTARROWS | DLGC_WANTCHARS gives 0x0081.
        /// </summary>
        public const int DLGC_WANTARROWS = 0x0001;
        public const int DLGC_WANTMESSAGE = 0x0004;
        public const int DLGC_WANTCHARS = 0x0080;
        /// <summary>
        /// HDF_LEFT is zero, so it is the default alignment, and a test such as (fmt &amp;
        /// HDF_LEFT) != 0 is never true.
        /// </summary>
        public const int HDF_LEFT = 0x0000;
        public const int HDF_RIGHT = 0x0001;
        public const int HDS_DRAGDROP = 0x0040;
        /// <summary>
        /// The SB_ values are scroll request codes compared for equality, not bits; SB_THUMBTRACK
        /// arrives while the thumb is dragged, SB_THUMBPOSITION when it is dropped.
        /// </summary>
        public const int SB_LINEUP = 0;
        public const int SB_LINEDOWN = 1;
        public const int SB_PAGEUP = 2;
        public const int SB_PAGEDOWN = 3;
        public const int SB_THUMBPOSITION = 4;
        public const int SB_THUMBTRACK = 5;
        public const int SW_SHOWNORMAL = 1;
        public const int SW_SHOW = 5;
        public const int UDS_WRAP = 0x0001;
        public const int UDS_SETBUDDYINT = 0x0002;
        public const int UDS_ALIGNRIGHT = 0x0004;
        public const int UDS_NOTHOUSANDS = 0x0080;
        public const int VK_RETURN = 0x0D;
        public const int VK_CONTROL = 0x11;
        public const int VK_PRIOR = 0x21;
        public const int VK_NEXT = 0x22;
        public const int VK_END = 0x23;
        public const int VK_HOME = 0x24;
        public const int VK_LEFT = 0x25;
        public const int VK_UP = 0x26;
        public const int VK_RIGHT = 0x27;
        public const int VK_DOWN = 0x28;
        public const int WM_KEYDOWN = 0x0100;
        public const int WS_BORDER = 0x00800000;
        public const int WS_CHILD = 0x40000000;

        /// <summary>
        /// Both SQL_SUCCESS and SQL_SUCCESS_WITH_INFO mean the call worked, so a success test must
        /// accept 0 and 1, for example (rc &amp; ~1) == 0.
        /// </summary>
        public const int SQL_SUCCESS = 0;
        public const int SQL_SUCCESS_WITH_INFO = 1;
        public const int SQL_STILL_EXECUTING = 2;
        public const int SQL_NO_DATA = 100;
        /// <summary>
        /// Values repeat across option families (SQL_UNBIND and SQL_STILL_EXECUTING are both 2), so
        /// a value has meaning only with the function it is passed to.
        /// </summary>
        public const int SQL_UNBIND = 2;
        public const int SQL_ASYNC_ENABLE = 4;
        public const int SQL_ASYNC_ENABLE_OFF = 0;
        public const int SQL_ASYNC_ENABLE_ON = 1;
        public const int SQL_CURSOR_TYPE = 6;
        public const int SQL_CURSOR_DYNAMIC = 2;
        public const int SQL_CONCURRENCY = 7;
        public const int SQL_CONCUR_READ_ONLY = 1;
        public const int SQL_ACCESS_MODE = 101;
        public const int SQL_DRIVER_NOPROMPT = 0;
        public const int SQL_DRIVER_COMPLETE_REQUIRED = 3;
    }
}
