/*
 * Declares two COM interfaces that the host implements and that .NET calls through IDispatch. The
 * first is an entry object whose CreateInstance0 takes a class name and returns a wrapper object,
 * and the second is that wrapper type itself. Both are bound by their GUIDs, so those values must
 * stay identical to the host's.
 */
using System.Security.Cryptography.X509Certificates;

namespace ValleVan.Tools
{
    /// <summary>
    /// Wrapper object as exposed by the COM host.
    /// </summary>
    [System.Runtime.InteropServices.ComImport, System.Runtime.InteropServices.GuidAttribute("C2A3C7A1-84E1-49E9-B972-72AD6B80AE63"), System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    public interface IVoComWrapper
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        void Destroy();
    }


    /// <summary>
    /// Entry-Class for Wrapper-Objects.
    /// </summary>
    [System.Runtime.InteropServices.ComImport, System.Runtime.InteropServices.GuidAttribute("C2A3C7A1-84E1-49E9-B971-72AD6B80AE63"), System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    public interface IVoComEntry
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        void Destroy();
        /// <summary>
        /// The class name crosses to the host as a BSTR, and the result is typed as the wrapper
        /// interface.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        IVoComWrapper CreateInstance0([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string classname);
    }
}
