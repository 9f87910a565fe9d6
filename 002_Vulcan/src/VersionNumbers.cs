/// <summary>
/// Holds internal constants used by assembly attributes and installation lookup. All three version
/// constants share one value. REGKEYCORRUPT is a format string whose one placeholder takes a
/// registry key path.
/// </summary>
internal class VersionNumbers {
    internal const string AssemblyVersion = "2.0.212.0";
    internal const string AssemblyFileVersion = AssemblyVersion;
    internal const string RDDBaseAssemblyVersion = AssemblyVersion;
    internal const string CopyRight = @"Copyright (c) 2004-2012 Northwind Tools, Inc. Springfield, USA";
    internal const string WebSite = "http://www.product.example";
    internal const string REG_KEY = @"HKEY_LOCAL_MACHINE\Software\Calvavex\Vulcan.NET\2.0";
    internal const string REG_KEY_DEV = @"HKEY_LOCAL_MACHINE\Software\Calvavex\Vulcan.NET_Dev";
    internal const string REGKEYCORRUPT = "Registry key '{0}' is missing or damaged.  Please run a repair install of Vulcan.NET.";
    internal const string INSTALLPATH = "Installpath";
}
