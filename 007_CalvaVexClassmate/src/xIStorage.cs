using System.Runtime.InteropServices;

namespace CalvaVex.Classmate
{
	/// <summary>IStorage: the structured storage of an embedded OLE object (its members are not called here)</summary>
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("0000000B-0000-0000-C000-000000000046")]
	public interface xIStorage
	{
	}
}
