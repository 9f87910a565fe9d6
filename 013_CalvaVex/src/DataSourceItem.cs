using System.Runtime.InteropServices;

/// <summary>
/// DataSourceItem
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class DataSourceItem
{
    public string Name;
    public string Driver;
    public string ClassName;
    public string TableExtension;
    public string IndexExtension;

    /// <summary>
    /// Initializes a new instance of the <see cref="DataSourceItem"/> class.
    /// </summary>
    /// <param name="sName">Name of the s.</param>
    /// <param name="sDriver">The s driver.</param>
    /// <param name="sClassName">Name of the s class.</param>
    public DataSourceItem(string sName, string sDriver, string sClassName)
	{
        Name		   = "";
        Driver		   = "";
        ClassName	   = "";
        TableExtension = "";
        IndexExtension = "";
        Name		   = sName;
        Driver =	   sDriver;
        ClassName =	   sClassName;
	}
}
