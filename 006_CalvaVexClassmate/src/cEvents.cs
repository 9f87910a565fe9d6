#pragma warning disable 1591

#region USINGS
using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using static VulcanRTFuncs.Functions;
#endregion

namespace CalvaVex.Classmate
{
  // Each event class is made from the event of the message it decodes, as VO makes them:
  // new cXEvent(oEvent) or new cXEvent(new __Usual[] { oEvent, ... }).

  //****  CLASS cMouseEvent
  /// <summary>WM_MOUSEMOVE, WM_xBUTTONDOWN/UP/DBLCLK: position (signed client coordinates in
  /// LOWORD/HIWORD of lParam) and the MK_* key state in wParam.</summary>
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  public partial class cMouseEvent : cEvent
  {
    public cMouseEvent(cEvent oEvent) : base(oEvent) { }
    [ClipperCallingConvention(new string[] { "hWnd", "uMsg", "wParam", "lParam", "oWindow" })]
    public cMouseEvent(params __Usual[] args) : base(args) { }

    public virtual cPoint Position
    {
      get { return new cPoint((int)(short)(lParam & 0xFFFF), (int)(short)((lParam >> 16) & 0xFFFF)); }
    }

    /// <summary>The left button is down (MK_LBUTTON) or is the button of this message.</summary>
    public virtual bool IsLeftButton
    {
      get { return (wParam & 0x0001) != 0 || uMsg == 0x0201 || uMsg == 0x0202 || uMsg == 0x0203; }
    }

    /// <summary>The right button is down (MK_RBUTTON) or is the button of this message.</summary>
    public virtual bool IsRightButton
    {
      get { return (wParam & 0x0002) != 0 || uMsg == 0x0204 || uMsg == 0x0205 || uMsg == 0x0206; }
    }

    /// <summary>The Shift key is down (MK_SHIFT).</summary>
    public virtual bool IsShiftButton
    {
      get { return (wParam & 0x0004) != 0; }
    }
  }

  //****  CLASS cKeyEvent
  /// <summary>WM_KEYDOWN/WM_KEYUP (virtual key in wParam, repeat count in LOWORD of lParam) and
  /// WM_CHAR (the character in wParam).</summary>
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  public partial class cKeyEvent : cEvent
  {
    public cKeyEvent(cEvent oEvent) : base(oEvent) { }
    [ClipperCallingConvention(new string[] { "hWnd", "uMsg", "wParam", "lParam", "oWindow" })]
    public cKeyEvent(params __Usual[] args) : base(args) { }

    public virtual uint KeyCode
    {
      get { return wParam; }
    }

    public virtual uint ASCIIChar
    {
      get { return wParam & 0xFF; }
    }

    public virtual int RepeatCount
    {
      get { return lParam & 0xFFFF; }
    }
  }

  //****  CLASS cFocusChangeEvent
  /// <summary>WM_SETFOCUS / WM_KILLFOCUS.</summary>
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  public partial class cFocusChangeEvent : cEvent
  {
    public cFocusChangeEvent(cEvent oEvent) : base(oEvent) { }
    [ClipperCallingConvention(new string[] { "hWnd", "uMsg", "wParam", "lParam", "oWindow" })]
    public cFocusChangeEvent(params __Usual[] args) : base(args) { }

    public virtual bool GotFocus
    {
      get { return uMsg == 0x0007; }
    }
  }

  //****  CLASS cSizeEvent
  /// <summary>WM_SIZE: the kind of sizing (SIZE_*) in wParam, the new client size in lParam.</summary>
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  public partial class cSizeEvent : cEvent
  {
    public cSizeEvent(cEvent oEvent) : base(oEvent) { }
    [ClipperCallingConvention(new string[] { "hWnd", "uMsg", "wParam", "lParam", "oWindow" })]
    public cSizeEvent(params __Usual[] args) : base(args) { }
  }

  //****  CLASS cMenuInitEvent
  /// <summary>WM_INITMENU / WM_INITMENUPOPUP with the menu object the handle belongs to.</summary>
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  public partial class cMenuInitEvent : cEvent
  {
    protected object oMenu;

    public cMenuInitEvent(cEvent oEvent, object oMenu) : base(oEvent)
    {
      this.oMenu = oMenu;
    }

    public virtual cMenu Menu
    {
      get { return oMenu as cMenu; }
    }
  }

  //****  CLASS cMenuSelectEvent
  /// <summary>WM_MENUSELECT: item (or, for a popup, its position) in LOWORD of wParam, MF_* flags
  /// in HIWORD, the menu handle in lParam.</summary>
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  public partial class cMenuSelectEvent : cEvent
  {
    protected object oMenu;

    public cMenuSelectEvent(cEvent oEvent, object oMenu) : base(oEvent)
    {
      this.oMenu = oMenu;
    }

    public virtual cMenu Menu
    {
      get { return oMenu as cMenu; }
    }

    public virtual uint MenuID
    {
      get { return wParam & 0xFFFF; }
    }

    /// <summary>The item is a popup (MF_POPUP): MenuID is its position, not a command.</summary>
    public virtual bool IsPosition
    {
      get { return ((wParam >> 16) & 0x0010) != 0; }
    }
  }

  //****  CLASS cFileDropEvent
  /// <summary>WM_DROPFILES: the HDROP in wParam.</summary>
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  public unsafe partial class cFileDropEvent : cEvent
  {
    public cFileDropEvent(cEvent oEvent) : base(oEvent) { }
    [ClipperCallingConvention(new string[] { "hWnd", "uMsg", "wParam", "lParam", "oWindow" })]
    public cFileDropEvent(params __Usual[] args) : base(args) { }

    /// <summary>The names of the dropped files.</summary>
    public virtual __Array Files
    {
      get
      {
        __Array aFiles = new __Array();
        void* hDrop = (void*)wParam;
        uint nFiles = VeltaTro.Functions.DragQueryFile(hDrop, 0xFFFFFFFF, null, 0);
        for (uint i = 0; i < nFiles; i++)
        {
          byte[] a = new byte[VeltaTro.Functions.DragQueryFile(hDrop, i, null, 0) + 1];
          fixed (byte* p = a)
          {
            VeltaTro.Functions.DragQueryFile(hDrop, i, p, (uint)a.Length);
            AAdd(aFiles, Marshal.PtrToStringAnsi((IntPtr)p));
          }
        }
        return aFiles;
      }
    }
  }

  //****  CLASS cDropTargetEvent
  /// <summary>An OLE drag over a window (IDropTarget DragEnter/DragOver/Drop): the position in
  /// the window's client coordinates and the effect (DROPEFFECT_*) the handler answers.</summary>
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  public unsafe partial class cDropTargetEvent : cEvent
  {
    public uint Effect;
    protected cPoint oPosition;

    /// <summary>(oWindow, oPosition (client coordinates), nEffect)</summary>
    public cDropTargetEvent(cWindow oWindow, cPoint oPosition, uint nEffect)
    {
      this.oWindow = oWindow;
      this.hWnd = oWindow == null ? null : (void*)oWindow.Handle();
      this.oPosition = oPosition;
      Effect = nEffect;
    }

    public virtual cPoint Position
    {
      get { return oPosition; }
    }

    /// <summary>The child window (control) under the mouse, or the window itself.</summary>
    public virtual cWindow WindowUnderMouse
    {
      get
      {
        if (oWindow == null || oPosition == null)
        {
          return oWindow;
        }
        _winRECT sRect;
        void* hChild = VeltaTro.Functions.GetWindow(hWnd, 5 /*GW_CHILD*/);
        while (hChild != null)
        {
          if (VeltaTro.Functions.IsWindowVisible(hChild) && VeltaTro.Functions.GetWindowRect(hChild, &sRect))
          {
            VeltaTro.Functions.ScreenToClient(hWnd, (_winPOINT*)&sRect);
            VeltaTro.Functions.ScreenToClient(hWnd, ((_winPOINT*)&sRect) + 1);
            if (oPosition.X >= sRect.left && oPosition.X < sRect.right && oPosition.Y >= sRect.top && oPosition.Y < sRect.bottom)
            {
              return CalvaVex_Classmate_Gui.Functions.WindowObjectFromHandle((IntPtr)hChild) as cWindow ?? oWindow;
            }
          }
          hChild = VeltaTro.Functions.GetWindow(hChild, 2 /*GW_HWNDNEXT*/);
        }
        return oWindow;
      }
    }
  }

  //****  CLASS cSplitBarChangeEvent
  /// <summary>A split bar is being dragged (IsChanging) or was dropped at its new place.</summary>
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  public partial class cSplitBarChangeEvent : cEvent
  {
    protected cControl oSplitBar;
    protected cBoundingBox oBox;
    protected bool lChanging;

    [ClipperCallingConvention(new string[] { "oSplitBar", "oBox", "lChanging" })]
    public cSplitBarChangeEvent(params __Usual[] args)
    {
      if (args != null && args.Length > 0 && IsObject(args[0])) oSplitBar = __Usual.ToObject(args[0]) as cControl;
      if (args != null && args.Length > 1 && IsObject(args[1])) oBox = __Usual.ToObject(args[1]) as cBoundingBox;
      if (args != null && args.Length > 2) lChanging = (bool)args[2];
      oWindow = oSplitBar;
    }

    public virtual bool IsChanging
    {
      get { return lChanging; }
    }
  }

  //****  CLASS cScrollBarChangeEvent
  /// <summary>WM_HSCROLL / WM_VSCROLL: the SB_* code in LOWORD of wParam (the thumb position in
  /// HIWORD), the scroll bar control in lParam (0: the window's own scroll bar).</summary>
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  public partial class cScrollBarChangeEvent : cControlEvent
  {
    public cScrollBarChangeEvent(cEvent oEvent) : base(oEvent) { }
    [ClipperCallingConvention(new string[] { "hWnd", "uMsg", "wParam", "lParam", "oWindow" })]
    public cScrollBarChangeEvent(params __Usual[] args) : base(args) { }

    /// <summary>The SB_* code (see __ScrollBarControlEvent).</summary>
    public virtual int Type
    {
      get { return (int)(wParam & 0xFFFF); }
    }

    public virtual bool IsVerticalScroll
    {
      get { return uMsg == 0x0115; }
    }

    /// <summary>The window's own scroll bar (WS_HSCROLL/WS_VSCROLL), not a scroll bar control.</summary>
    public virtual bool IsWindowScroll
    {
      get { return lParam == 0; }
    }

    /// <summary>The scroll bar control, or for a window scroll bar the window's scroll bar object.</summary>
    public override cControl Control
    {
      get
      {
        if (lParam != 0)
        {
          return base.Control;
        }
        if (oWindow == null)
        {
          return null;
        }
        return IsVerticalScroll ? oWindow.WindowVerticalScrollBar : oWindow.WindowHorizontalScrollBar;
      }
    }

    /// <summary>The position the scroll bar moves to: a line is 1, a page the scroll bar's page size,
    /// the thumb's position as the message tells it; kept within the scroll bar's range.</summary>
    public virtual int ToPosition
    {
      get
      {
        cScrollBar oBar = Control as cScrollBar;
        int nPos = oBar == null ? 0 : oBar.Position;
        int nPage = oBar == null ? 1 : Math.Max(1, oBar.PageSize);
        cRange oRange = oBar == null ? null : oBar.Range;
        switch (Type)
        {
          case __ScrollBarControlEvent.EVENT_TYPE_SCROLL_LINE_UP: nPos -= 1; break;
          case __ScrollBarControlEvent.EVENT_TYPE_SCROLL_LINE_DOWN: nPos += 1; break;
          case __ScrollBarControlEvent.EVENT_TYPE_SCROLL_PAGE_UP: nPos -= nPage; break;
          case __ScrollBarControlEvent.EVENT_TYPE_SCROLL_PAGE_DOWN: nPos += nPage; break;
          case __ScrollBarControlEvent.EVENT_TYPE_SCROLL_THUMB_POSITION:
          case __ScrollBarControlEvent.EVENT_TYPE_SCROLL_THUMB_TRACK: nPos = (int)(wParam >> 16); break;
          case __ScrollBarControlEvent.EVENT_TYPE_SCROLL_TOP: if (oRange != null) nPos = oRange.Min; break;
          case __ScrollBarControlEvent.EVENT_TYPE_SCROLL_BOTTOM: if (oRange != null) nPos = oRange.Max; break;
        }
        if (oRange != null)
        {
          nPos = Math.Max(oRange.Min, Math.Min(oRange.Max, nPos));
        }
        return nPos;
      }
    }
  }

  /// <summary>The SB_* codes of WM_HSCROLL/WM_VSCROLL under the names cScrollBarChangeEvent.Type uses.</summary>
  public static class __ScrollBarControlEvent
  {
    public const int EVENT_TYPE_SCROLL_LINE_UP = 0;
    public const int EVENT_TYPE_SCROLL_LINE_DOWN = 1;
    public const int EVENT_TYPE_SCROLL_PAGE_UP = 2;
    public const int EVENT_TYPE_SCROLL_PAGE_DOWN = 3;
    public const int EVENT_TYPE_SCROLL_THUMB_POSITION = 4;
    public const int EVENT_TYPE_SCROLL_THUMB_TRACK = 5;
    public const int EVENT_TYPE_SCROLL_TOP = 6;
    public const int EVENT_TYPE_SCROLL_BOTTOM = 7;
    public const int EVENT_TYPE_SCROLL_END = 8;
  }

  //****  CLASS cSliderChangeEvent
  /// <summary>WM_HSCROLL/WM_VSCROLL from a trackbar (lParam: the slider).</summary>
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  public partial class cSliderChangeEvent : cControlEvent
  {
    public cSliderChangeEvent(cEvent oEvent) : base(oEvent) { }
    [ClipperCallingConvention(new string[] { "hWnd", "uMsg", "wParam", "lParam", "oWindow" })]
    public cSliderChangeEvent(params __Usual[] args) : base(args) { }
  }

  //****  CLASS cSpinnerChangeEvent
  /// <summary>WM_VSCROLL/WM_HSCROLL from an up-down control (lParam: the spinner).</summary>
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  public partial class cSpinnerChangeEvent : cControlEvent
  {
    public cSpinnerChangeEvent(cEvent oEvent) : base(oEvent) { }
    [ClipperCallingConvention(new string[] { "hWnd", "uMsg", "wParam", "lParam", "oWindow" })]
    public cSpinnerChangeEvent(params __Usual[] args) : base(args) { }
  }
}
