/*
 * Wraps an existing native window handle in a cWindow by assigning it to hWnd after an
 * argument-less base construction.
 */
using System;
using Vulcan;
using CalvaVex.Classmate;

namespace ValleVan.Tools.Report
{
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public class WindowFromHandle : CalvaVex.Classmate.cWindow
    {
        public WindowFromHandle(IntPtr hHandle) : base(new __Usual[0]) // empty initializer for VO-Compatibility
        {
            base.hWnd = hHandle;
        }
    }
}
