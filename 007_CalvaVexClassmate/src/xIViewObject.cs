/*
 * Lets a host ask a COM object to render itself onto a device context, freeze and unfreeze its
 * drawing, and register a sink for view-change notifications. Each method returns its HRESULT
 * instead of throwing.
 */
using System;
using System.Runtime.InteropServices;

namespace CalvaVex.Classmate {
    [ComImport]
    [InterfaceType (ComInterfaceType.InterfaceIsIUnknown)]
    [Guid ("0000010d-0000-0000-C000-000000000046")]
    public interface xIViewObject {
        /// <summary>
        /// pfnContinue may point to a callback invoked during long drawing with dwContinue as its
        /// argument, letting the caller stop the draw early.
        /// </summary>
        [PreserveSig]
        unsafe int Draw (
            uint dwAspect,
            int lindex,
            void* pvASpect,
            void* ptd,
            void* hicTargetDev,
            void* hdcDraw,
            void* lprcBounds,
            void* lprcWBounds,
            void* pfnContinue,
            uint dwContinue);

        [PreserveSig]
        unsafe int GetColorSet (
            uint dwAspect,
            int lindex,
            void* pvAspect,
            void* ptd,
            void* hicTargetDev,
            void** ppColorSet);

        /// <summary>
        /// Writes a key to pdwFreeze; that key is the value later passed to Unfreeze to end the
        /// freeze.
        /// </summary>
        [PreserveSig]
        unsafe int Freeze (uint dwAspect, int lindex, void* pvAspect, uint* pdwFreeze);

        [PreserveSig]
        int Unfreeze (uint dwFreeze);

        [PreserveSig]
        unsafe int SetAdvise (int dwAspect, int advf, void* pAdvSink);

        [PreserveSig]
        unsafe int GetAdvise (uint* pdvAspect, uint* padvf, void** ppAdvSink);
    }
}
