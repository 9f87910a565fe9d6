/*
 * Declares the COM type-information interface as raw pointers, used to read a type's attributes,
 * members, names and documentation. Each method is PreserveSig, so it returns the native HRESULT
 * as an int instead of throwing, and callers must test for a negative result. Descriptors handed
 * out here are given back through the matching Release method on the same object.
 */
using System;
using System.Runtime.InteropServices;

namespace CalvaVex.Classmate {
    /// <summary>
    /// With InterfaceIsIUnknown, these methods map onto the vtable slots after the three IUnknown
    /// ones, in declaration order. Reordering, adding or removing a member sends every later call
    /// to the wrong native function.
    /// </summary>
    [ComImport, InterfaceType (ComInterfaceType.InterfaceIsIUnknown), Guid ("00020401-0000-0000-C000-000000000046")]
    public interface xITypeInfo {
        [PreserveSig]
        unsafe int GetTypeAttr (void** ppTypeAttr);

        [PreserveSig]
        unsafe int GetTypeComp (void** poITypeComp);

        [PreserveSig]
        unsafe int GetFuncDesc (uint iIndex, void** ppFuncDesc);

        [PreserveSig]
        unsafe int GetVarDesc (uint iIndex, void** ppFuncDesc);

        [PreserveSig]
        unsafe int GetNames (uint iMember, void** pBstrNames, uint nMaxNames, uint* pNames);

        [PreserveSig]
        unsafe int GetRefTypeOfImplType (uint iIndex, uint* pRefType);

        [PreserveSig]
        unsafe int GetImplTypeFlags (uint iIndex, int* pImplTypeFlags);

        [PreserveSig]
        unsafe int GetIDsOfNames (void** pNames, uint nNames, int* pMemId);

        [PreserveSig]
        unsafe int Invoke (
            void* pUnk,
            int iMember,
            ushort wFlags,
            void* sDispParams,
            void* sVarResult,
            void* sExcepInfo,
            uint* pArgErr);

        [PreserveSig]
        unsafe int GetDocumentation (
            int iMember,
            void** pBstrName,
            void** pBstrDocString,
            uint* pHelpContext,
            void** pBstrHelpFile);

        [PreserveSig]
        unsafe int GetDllEntry (
            int iMember,
            int iInvokeKind,
            void** pBstrDllName,
            void** pBstrName,
            uint* pOrdinal);

        /// <summary>
        /// The interface pointer written here carries a reference that the caller must release.
        /// </summary>
        [PreserveSig]
        unsafe int GetRefTypeInfo (uint hRefType, void** poITypeInfo);

        [PreserveSig]
        unsafe int AddressOfMember (int iMember, int iInvokeKind, void** ppAddress);

        [PreserveSig]
        unsafe int CreateInstance (void* pUnk, void* sriid, void** ppObj);

        [PreserveSig]
        unsafe int GetMops (int iMember, void** pBstrMops);

        [PreserveSig]
        unsafe int GetContainingTypeLib (void** poITypeLib, uint* pIndex);

        [PreserveSig]
        unsafe int ReleaseTypeAttr (void* sTypeAttr);

        [PreserveSig]
        unsafe int ReleaseFuncDesc (void* sFuncDesc);

        [PreserveSig]
        unsafe int ReleaseVarDesc (void* sVarDesc);
    }
}
