/*
 * Exposes a type library through its COM vtable. Callers can count its type infos, fetch them by
 * index or GUID, and search them by name. Each call returns its HRESULT rather than throwing.
 */
using System;
using System.Runtime.InteropServices;

namespace CalvaVex.Classmate {
    [ComImport, InterfaceType (ComInterfaceType.InterfaceIsIUnknown), Guid ("00020402-0000-0000-C000-000000000046")]
    public interface xITypeLib {
        [PreserveSig]
        int GetTypeInfoCount ();

        /// <summary>
        /// On success, writes an interface pointer that the xITypeInfo declaration can wrap; the
        /// caller holds a reference it must release.
        /// </summary>
        [PreserveSig]
        unsafe int GetTypeInfo (uint index, void** ppTInfo);

        [PreserveSig]
        unsafe int GetTypeInfoType (uint index, void* pTKind);

        [PreserveSig]
        unsafe int GetTypeInfoOfGuid (void* guid, void** ppTInfo);

        [PreserveSig]
        unsafe int GetLibAttr (void** ppTLibAttr);

        [PreserveSig]
        unsafe int GetTypeComp (void** ppTComp);

        [PreserveSig]
        unsafe int GetDocumentation (
            int index,
            void* pBstrName,
            void* pBstrDocString,
            uint* pdwHelpContext,
            void* pBstrHelpFile);

        [PreserveSig]
        unsafe int IsName (void* szNameBuf, uint lHashVal, int* pfName);

        [PreserveSig]
        unsafe int FindName (
            void* szNameBuf,
            uint dwHasVal,
            void** ppTInfo,
            void* rgMemId,
            uint* pcFound);

        /// <summary>
        /// Gives back the structure obtained from GetLibAttr, and must be called on the same
        /// library once those attributes are no longer read.
        /// </summary>
        [PreserveSig]
        unsafe int ReleaseTLibAttr (void* pTLibAttr);
    }
}
