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
  // Constructors of the control event classes declared in Control_-_Section_-_Toolbar.prg.cs, and the
  // control events that WM_COMMAND / WM_NOTIFY messages of list views, headers and tab controls make.

  public partial class cControlEvent
  {
    public cControlEvent() { }
    public cControlEvent(cEvent oEvent) : base(oEvent) { }
    [ClipperCallingConvention(new string[] { "hWnd", "uMsg", "wParam", "lParam", "oWindow" })]
    public cControlEvent(params __Usual[] args) : base(args) { }
  }

  public partial class cControlNotifyEvent
  {
    public cControlNotifyEvent(cEvent oEvent) : base(oEvent) { }
    [ClipperCallingConvention(new string[] { "hWnd", "uMsg", "wParam", "lParam", "oWindow" })]
    public cControlNotifyEvent(params __Usual[] args) : base(args) { }
  }

  public partial class cControlClickEvent
  {
    /// <summary>The click's screen position (GetMessagePos), which Position turns into client coordinates.</summary>
    public cControlClickEvent(cEvent oEvent) : base(oEvent)
    {
      nPos = VeltaTro.Functions.GetMessagePos();
    }

    [ClipperCallingConvention(new string[] { "hWnd", "uMsg", "wParam", "lParam", "oWindow" })]
    public cControlClickEvent(params __Usual[] args) : base(args)
    {
      nPos = VeltaTro.Functions.GetMessagePos();
    }
  }

  public partial class cControlFocusChangeEvent
  {
    /// <summary>(oEvent, lGotFocus)</summary>
    [ClipperCallingConvention(new string[] { "oEvent", "lGotFocus" })]
    public cControlFocusChangeEvent(params __Usual[] args) : base(args)
    {
      if (args != null && args.Length > 1)
      {
        lGotFocus = (bool)args[1];
      }
    }
  }

  public partial class cControlItemDragEvent
  {
    public cControlItemDragEvent(cEvent oEvent) : base(oEvent) { }
    [ClipperCallingConvention(new string[] { "hWnd", "uMsg", "wParam", "lParam", "oWindow" })]
    public cControlItemDragEvent(params __Usual[] args) : base(args) { }
  }

  public partial class cAnimationChangeEvent
  {
    public cAnimationChangeEvent(cEvent oEvent) : base(oEvent) { }
    [ClipperCallingConvention(new string[] { "hWnd", "uMsg", "wParam", "lParam", "oWindow" })]
    public cAnimationChangeEvent(params __Usual[] args) : base(args) { }
  }

  //****  CLASS cListBoxDragEvent
  /// <summary>A drag list box starts dragging an item (LBN_BEGINDRAG): the left button, at the
  /// mouse position in the list box's client coordinates.</summary>
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  public partial class cListBoxDragEvent : cControlItemDragEvent
  {
    [ClipperCallingConvention(new string[] { "hWnd", "uMsg", "wParam", "lParam", "oWindow" })]
    public cListBoxDragEvent(params __Usual[] args) : base(args) { }

    public override bool IsLeftButton
    {
      get { return true; }
    }

    public override bool IsRightButton
    {
      get { return false; }
    }

    public override unsafe cPoint Position
    {
      get
      {
        uint nPos = VeltaTro.Functions.GetMessagePos();
        _winPOINT sPt;
        sPt.x = (short)(nPos & 0xFFFF);
        sPt.y = (short)(nPos >> 16);
        cControl oCtrl = Control;
        if (oCtrl != null)
        {
          VeltaTro.Functions.ScreenToClient((void*)oCtrl.Handle(), &sPt);
        }
        return new cPoint(sPt.x, sPt.y);
      }
    }
  }

  //****  CLASS cTabControlSelectionChangeEvent
  /// <summary>TCN_SELCHANGING (IsChanging) or TCN_SELCHANGE of a tab control.</summary>
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  public partial class cTabControlSelectionChangeEvent : cControlNotifyEvent
  {
    public cTabControlSelectionChangeEvent(cEvent oEvent) : base(oEvent) { }
    [ClipperCallingConvention(new string[] { "hWnd", "uMsg", "wParam", "lParam", "oWindow" })]
    public cTabControlSelectionChangeEvent(params __Usual[] args) : base(args) { }

    public virtual bool IsChanging
    {
      get { return NotifyCode == unchecked((uint)-552) /*TCN_SELCHANGING*/; }
    }
  }

  //****  CLASS cHeaderControlItemClickEvent
  /// <summary>HDN_ITEMCLICK / HDN_DIVIDERDBLCLICK of a header control (NMHEADER in lParam).</summary>
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  public unsafe partial class cHeaderControlItemClickEvent : cControlNotifyEvent
  {
    public cHeaderControlItemClickEvent(cEvent oEvent) : base(oEvent) { }
    [ClipperCallingConvention(new string[] { "hWnd", "uMsg", "wParam", "lParam", "oWindow" })]
    public cHeaderControlItemClickEvent(params __Usual[] args) : base(args) { }

    /// <summary>The header item (column), 0-based.</summary>
    public virtual int ItemIndex
    {
      get { return lParam == 0 ? -1 : ((_NMHEADER*)lParam)->iItem; }
    }

    public virtual bool DividerDoubleClick
    {
      get
      {
        uint nCode = NotifyCode;
        return nCode == unchecked((uint)-305) /*HDN_DIVIDERDBLCLICKA*/ || nCode == unchecked((uint)-325) /*W*/;
      }
    }
  }

  //****  CLASS cHeaderControlItemChangeEvent
  /// <summary>HDN_ITEMCHANGING/HDN_ITEMCHANGED (a column is sized) of a header control.</summary>
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  public partial class cHeaderControlItemChangeEvent : cControlNotifyEvent
  {
    public cHeaderControlItemChangeEvent(cEvent oEvent) : base(oEvent) { }
    [ClipperCallingConvention(new string[] { "hWnd", "uMsg", "wParam", "lParam", "oWindow" })]
    public cHeaderControlItemChangeEvent(params __Usual[] args) : base(args) { }
  }

  //****  CLASS cListViewKeyEvent
  /// <summary>LVN_KEYDOWN: the virtual key of the NMLVKEYDOWN in lParam.</summary>
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  public unsafe partial class cListViewKeyEvent : cControlNotifyEvent
  {
    public cListViewKeyEvent(cEvent oEvent) : base(oEvent) { }
    [ClipperCallingConvention(new string[] { "hWnd", "uMsg", "wParam", "lParam", "oWindow" })]
    public cListViewKeyEvent(params __Usual[] args) : base(args) { }

    public virtual uint KeyCode
    {
      get { return lParam == 0 ? 0u : ((_NMLVKEYDOWN*)lParam)->wVKey; }
    }
  }

  //****  CLASS cListViewItemChangeEvent
  /// <summary>LVN_BEGINLABELEDIT / LVN_ENDLABELEDIT (NMLVDISPINFO in lParam) of a list view.</summary>
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  public unsafe partial class cListViewItemChangeEvent : cControlNotifyEvent
  {
    public cListViewItemChangeEvent(cEvent oEvent) : base(oEvent) { }
    [ClipperCallingConvention(new string[] { "hWnd", "uMsg", "wParam", "lParam", "oWindow" })]
    public cListViewItemChangeEvent(params __Usual[] args) : base(args) { }

    public virtual bool EditBeginning
    {
      get { uint n = NotifyCode; return n == unchecked((uint)-105) || n == unchecked((uint)-175); }
    }

    public virtual bool EditEnding
    {
      get { uint n = NotifyCode; return n == unchecked((uint)-106) || n == unchecked((uint)-176); }
    }

    /// <summary>The label edit ended without a new text (Escape).</summary>
    public virtual bool EditCanceled
    {
      get { return EditEnding && lParam != 0 && ((_winLV_DISPINFO*)lParam)->item.pszText == null; }
    }

    /// <summary>The list view item the edit is about.</summary>
    public virtual cListViewItem Item
    {
      get
      {
        cListView oListView = Control as cListView;
        if (oListView == null || lParam == 0)
        {
          return null;
        }
        return oListView.GetItemAttributes(((_winLV_DISPINFO*)lParam)->item.iItem);
      }
    }
  }

  //****  CLASS cListViewItemSelectEvent
  /// <summary>LVN_ITEMCHANGED of a list view (an item is selected).</summary>
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  public partial class cListViewItemSelectEvent : cControlNotifyEvent
  {
    public cListViewItemSelectEvent(cEvent oEvent) : base(oEvent) { }
    [ClipperCallingConvention(new string[] { "hWnd", "uMsg", "wParam", "lParam", "oWindow" })]
    public cListViewItemSelectEvent(params __Usual[] args) : base(args) { }
  }

  // NMHEADER and NMLVKEYDOWN as comctl32 sends them (NMLVKEYDOWN is packed to 1 byte).
  [StructLayout(LayoutKind.Sequential)]
  internal unsafe struct _NMHEADER
  {
    public _winNMHDR hdr;
    public int iItem;
    public int iButton;
    public void* pitem;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  internal struct _NMLVKEYDOWN
  {
    public _winNMHDR hdr;
    public ushort wVKey;
    public uint flags;
  }

  //****  The data browser's events
  /// <summary>The selected cell of a data browser changed.</summary>
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  public partial class cDataBrowserCellSelectionChangeEvent
  {
    public cDataBrowser DataBrowser;

    public cDataBrowserCellSelectionChangeEvent(cDataBrowser oBrowser)
    {
      DataBrowser = oBrowser;
    }

    [ClipperCallingConvention(new string[] { "oDataBrowser" })]
    public cDataBrowserCellSelectionChangeEvent(params __Usual[] args)
    {
      if (args != null && args.Length > 0 && IsObject(args[0])) DataBrowser = __Usual.ToObject(args[0]) as cDataBrowser;
    }
  }

  /// <summary>A row is about to be appended to a data browser.</summary>
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  public partial class cDataBrowserAppendEvent
  {
    public cDataBrowser DataBrowser;

    public cDataBrowserAppendEvent(cDataBrowser oBrowser)
    {
      DataBrowser = oBrowser;
    }
  }

  /// <summary>A row is about to be deleted from a data browser.</summary>
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  public partial class cDataBrowserDeleteEvent
  {
    public cDataBrowser DataBrowser;

    public cDataBrowserDeleteEvent(cDataBrowser oBrowser)
    {
      DataBrowser = oBrowser;
    }
  }

  /// <summary>A key went down in a data browser.</summary>
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  public partial class cDataBrowserKeyEvent : cKeyEvent
  {
    public cDataBrowser DataBrowser;

    public cDataBrowserKeyEvent(cEvent oEvent, cDataBrowser oBrowser) : base(oEvent)
    {
      DataBrowser = oBrowser;
    }
  }

  public partial class cDataBrowserCellEditEvent
  {
    /// <summary>The edit control of the cell, when the browser hands it over.</summary>
    protected object oEditControl;

    public cDataBrowserCellEditEvent(cDataBrowser oBrowser, bool lBegin, bool lCancel, object oEditControl = null)
    {
      DataBrowser = oBrowser;
      lEditBegin = lBegin;
      lEditCancel = lCancel;
      this.oEditControl = oEditControl;
    }
  }
}
