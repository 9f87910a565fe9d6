using System.Globalization;
using System.Resources;
using System.Runtime.InteropServices;
using System.Threading;

[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
internal sealed class SR_VOSDK
{
    private static SR_VOSDK          _loader;
    private static object            _internalSyncObject;
    private System.Resources.ResourceManager rm;

    protected SR_VOSDK()
    {
        var rs = this;
        this.rm = new System.Resources.ResourceManager("VulcanRT.VOStringResources", rs.GetType().Assembly);
    }

    private static SR_VOSDK GetLoader()
    {
        if (_loader == null)
        {
            object loader;
            Monitor.Enter(loader = InternalSyncObject);
            try
            {
                if (_loader == null)
                {
                    _loader = new SR_VOSDK();
                }
            }
            finally
            {
                Monitor.Exit(loader);
            }
        }
        return _loader;
    }

    public static string GetString(string name, params object[] args)
    {
        SR_VOSDK VOstr = GetLoader();
        string str = "";
        if (VOstr == null)
        {
            return null;
        }
        str = VOstr.rm.GetString(name, Culture);
        if ((args != null) && (args.Length > 0))
        {
            return string.Format( CultureInfo.CurrentCulture, str, args);
        }
        return str;
    }

    public static string GetString(string name)
    {
        var resourceManager = GetLoader();
        return resourceManager == null ? null : resourceManager.rm.GetString(name, Culture);
    }

    public static string GetString(string name, CultureInfo culture)
    {
        var resourceManager = GetLoader();
        return resourceManager == null ? null : resourceManager.rm.GetString(name, culture);
    }

    public static ResourceManager Resources()
    {
        return GetLoader().rm;
    }

    private static object InternalSyncObject
    {
        get
        {
            if (_internalSyncObject == null)
            {
                object objNewSyncObject = new object();
                Interlocked.CompareExchange(ref _internalSyncObject, objNewSyncObject, null);
            }
            return _internalSyncObject;
        }
    }

    public static object GetObject(string name)
    {
        var resourceManager = GetLoader();
        return resourceManager == null ? null : resourceManager.rm.GetObject(name, Culture);
    }

    private static CultureInfo Culture => null;
}
