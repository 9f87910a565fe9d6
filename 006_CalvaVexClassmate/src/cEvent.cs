#pragma warning disable 1591

#region USINGS
using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using static VulcanRTFuncs.Functions;
#endregion

namespace CalvaVex.Classmate
{
  //****  CLASS cEvent
  /// <summary>A message that a window received: its window handle, message number and parameters
  /// (WPARAM and LPARAM 32 bits wide, as VeltaTro declares them) and the window object it went to.</summary>
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  public unsafe partial class cEvent
  {
    public void* hWnd;
    public uint uMsg;
    public uint wParam;
    public int lParam;
    public cWindow oWindow;

    public cEvent()
    {
    }

    public cEvent(void* hWnd, uint uMsg, uint wParam, int lParam, cWindow oWindow)
    {
      this.hWnd = hWnd;
      this.uMsg = uMsg;
      this.wParam = wParam;
      this.lParam = lParam;
      this.oWindow = oWindow;
    }

    /// <summary>A copy of another event (the message a more specific event class decodes).</summary>
    public cEvent(cEvent oEvent)
    {
      if (oEvent != null)
      {
        hWnd = oEvent.hWnd;
        uMsg = oEvent.uMsg;
        wParam = oEvent.wParam;
        lParam = oEvent.lParam;
        oWindow = oEvent.oWindow;
      }
    }

    /// <summary>VO's form: either (oEvent) to copy an event, or (hWnd, uMsg, wParam, lParam, oWindow).</summary>
    [ClipperCallingConvention(new string[] { "hWnd", "uMsg", "wParam", "lParam", "oWindow" })]
    public cEvent(params __Usual[] args)
    {
      if (args == null || args.Length == 0)
      {
        return;
      }
      object o = IsObject(args[0]) ? __Usual.ToObject(args[0]) : null;
      if (o is cEvent oEvent)
      {
        hWnd = oEvent.hWnd;
        uMsg = oEvent.uMsg;
        wParam = oEvent.wParam;
        lParam = oEvent.lParam;
        oWindow = oEvent.oWindow;
        return;
      }
      hWnd = args[0];
      if (args.Length > 1) uMsg = (uint)args[1];
      if (args.Length > 2) wParam = (uint)args[2];
      if (args.Length > 3) lParam = (int)args[3];
      if (args.Length > 4 && IsObject(args[4])) oWindow = __Usual.ToObject(args[4]) as cWindow;
    }

    /// <summary>An event object travels in a USUAL (the argument arrays of the VO-style constructors).</summary>
    public static implicit operator __Usual(cEvent oEvent)
    {
      return __Usual.op_Implicit(oEvent);
    }
  }
}
