// The Windows SDK constant groups that the GUI library reads by group name (values from the SDK
// headers); only the members it uses.
namespace Vulcan
{
    public static class __WindowMessages
    {
        public const uint WM_CLOSE = 0x0010;
        public const uint WM_INITMENU = 0x0116;
        public const uint WM_MENUSELECT = 0x011F;
        public const uint WM_MDIACTIVATE = 0x0222;
        public const uint WM_MDITILE = 0x0226;
        public const uint WM_MDICASCADE = 0x0227;
        public const uint WM_MDIICONARRANGE = 0x0228;
        public const uint WM_MDIGETACTIVE = 0x0229;
    }

    public static class __WindowFlags
    {
        public const uint SWP_NOSIZE = 0x0001;
        public const uint SWP_NOMOVE = 0x0002;
        public const uint SWP_NOREDRAW = 0x0008;
        public const uint SWP_NOACTIVATE = 0x0010;
        public const uint SWP_NOSENDCHANGING = 0x0400;
    }

    public static class __WinShowMode
    {
        public const int SW_NORMAL = 1;
        public const int SW_SHOWNORMAL = 1;
    }

    public static class __Win32Constants
    {
        public const int SM_CXVSCROLL = 2;
        public const int SM_CYHSCROLL = 3;
        public const int SIZE_RESTORED = 0;
        public const int SIZE_MAXIMIZED = 2;
    }

    // named by using-aliases of the report dialogs only
    public static class __WinError { }

    public static class __WinBeginMonth { }

    public static class __WinBeginWeekDay { }
}
