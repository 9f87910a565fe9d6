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
  // Constructors and the Show of the common dialogs (their other members are in c*Dialog.prg.cs).
  // Show returns True when the user chose (a file, colour, font, folder) and False when he cancelled;
  // Error then holds CommDlgExtendedError (0 for a plain cancel).

  public unsafe partial class cCommonDialog
  {
    /// <summary>(oOwner): the window that owns the dialog.</summary>
    [ClipperCallingConvention(new string[] { "oOwner" })]
    public cCommonDialog(params __Usual[] args)
    {
      if (args != null && args.Length > 0 && IsObject(args[0]))
      {
        oParent = __Usual.ToObject(args[0]) as cWindow;
      }
    }

    /// <summary>The owner's window handle.</summary>
    protected virtual void* _OwnerHandle()
    {
      return oParent == null ? null : (void*)oParent.Handle();
    }

    /// <summary>A string in memory for a dialog structure (freed by _FreeStrings after the dialog).</summary>
    protected virtual byte* _Psz(string c)
    {
      if (c == null)
      {
        return null;
      }
      IntPtr p = Marshal.StringToHGlobalAnsi(c);
      aStrings.Add(p);
      return (byte*)p;
    }

    protected System.Collections.Generic.List<IntPtr> aStrings = new System.Collections.Generic.List<IntPtr>();

    protected virtual void _FreeStrings()
    {
      foreach (IntPtr p in aStrings)
      {
        Marshal.FreeHGlobal(p);
      }
      aStrings.Clear();
    }
  }

  //****  the file dialogs
  public unsafe partial class cOpenFileDialog
  {
    protected const int nMaxFileBuffer = 8192;
    protected string cInitialDirectory;
    protected string cDefaultExtension;
    protected __Array aFilters;

    /// <summary>(oOwner, cInitPath): cInitPath is the file (or pattern) the dialog starts with.</summary>
    [ClipperCallingConvention(new string[] { "oOwner", "cInitPath" })]
    public cOpenFileDialog(params __Usual[] args) : base(args)
    {
      sOFN = (_WINOPENFILENAME*)MemAlloc((uint)sizeof(_WINOPENFILENAME));
      sOFN->lStructSize = (uint)sizeof(_WINOPENFILENAME);
      sOFN->lpstrFile = (byte*)MemAlloc(nMaxFileBuffer);
      sOFN->nMaxFile = nMaxFileBuffer;
      sOFN->Flags = 0x00080000u | 0x00001000u | 0x00000800u | 0x00000004u;   // OFN_EXPLORER, FILEMUSTEXIST, PATHMUSTEXIST, HIDEREADONLY
      if (args != null && args.Length > 1 && IsString(args[1]))
      {
        File = (string)args[1];
      }
    }

    public virtual string InitialDirectory
    {
      get { return cInitialDirectory; }
      set { cInitialDirectory = value; }
    }

    /// <summary>The extension added to a name typed without one (with or without the dot).</summary>
    public virtual string DefaultExtension
    {
      get { return cDefaultExtension; }
      set { cDefaultExtension = value; }
    }

    /// <summary>The file types: an array of {description, pattern} pairs, or one such pair.</summary>
    public virtual __Array Filters
    {
      get { return aFilters; }
      set { aFilters = value; }
    }

    /// <summary>"description\0pattern\0...\0\0", as OPENFILENAME takes the filter.</summary>
    protected virtual string _FilterString()
    {
      System.Text.StringBuilder sb = new System.Text.StringBuilder();
      if (aFilters != null && ALen(aFilters) > 0)
      {
        if (IsArray(aFilters.__GetElement(0)))
        {
          for (int i = 0; i < (int)ALen(aFilters); i++)
          {
            __Array aPair = (__Array)aFilters.__GetElement(i);
            sb.Append((string)aPair.__GetElement(0)).Append('\0').Append(ALen(aPair) > 1 ? (string)aPair.__GetElement(1) : "*.*").Append('\0');
          }
        }
        else
        {
          sb.Append((string)aFilters.__GetElement(0)).Append('\0').Append(ALen(aFilters) > 1 ? (string)aFilters.__GetElement(1) : "*.*").Append('\0');
        }
      }
      return sb.Length == 0 ? null : sb.Append('\0').ToString();
    }

    /// <summary>Runs the dialog (GetOpenFileName): True when a file was chosen; File then names it.</summary>
    public override bool Show(int nShowState)
    {
      return _Run(false);
    }

    public override bool Show()
    {
      return Show(1);
    }

    protected virtual bool _Run(bool lSave)
    {
      string cExt = cDefaultExtension;
      if (cExt != null)
      {
        cExt = cExt.TrimStart('*').TrimStart('.');
      }
      sOFN->hwndOwner = _OwnerHandle();
      sOFN->lpstrTitle = string.IsNullOrEmpty(cCaption) ? null : _Psz(cCaption);
      sOFN->lpstrInitialDir = _Psz(cInitialDirectory);
      sOFN->lpstrDefExt = string.IsNullOrEmpty(cExt) ? null : _Psz(cExt);
      sOFN->lpstrFilter = _Psz(_FilterString());
      sOFN->nFilterIndex = sOFN->nFilterIndex == 0 ? 1u : sOFN->nFilterIndex;
      sOFN->Flags |= 0x00000020u;   // OFN_ENABLEHOOK
      sOFN->lpfnHook = (void*)Marshal.GetFunctionPointerForDelegate(delHook = delHook ?? _Hook);
      nError = 0;
      bool lOk = lSave ? VeltaTro.Functions.GetSaveFileName(sOFN) : VeltaTro.Functions.GetOpenFileName(sOFN);
      if (!lOk)
      {
        nError = VeltaTro.Functions.CommDlgExtendedError();
      }
      sOFN->lpstrTitle = sOFN->lpstrInitialDir = sOFN->lpstrDefExt = sOFN->lpstrFilter = null;
      _FreeStrings();
      _Detach();
      return lOk;
    }

    protected CalvaVex_Classmate_Gui.Functions.__WndProcDelegate delHook;

    /// <summary>The dialog's hook: its window is this object's, its notifications go to OnNotify.</summary>
    protected virtual int _Hook(void* hWnd, uint uMsg, uint wParam, int lParam)
    {
      if (uMsg == 0x0110u)   // WM_INITDIALOG
      {
        _Attach(hWnd);
        return 1;
      }
      return (IntPtr)hWnd == this.hWnd ? Dispatch(new cEvent(hWnd, uMsg, wParam, lParam, this)) : 0;
    }

    /// <summary>CDN_FILEOK: the validation block (CBValid) is asked about the file chosen; False refuses it.</summary>
    public override int OnNotify(cControlNotifyEvent oEvent)
    {
      _winOFNOTIFY* pOfnNotify = (_winOFNOTIFY*)(void*)oEvent.lParam;
      if (pOfnNotify->hdr._code == 4294966690U && !IsNil(bValid) && !(bool)Eval(bValid, Psz2String(pOfnNotify->lpOFN->lpstrFile)))
      {
        VeltaTro.Functions.SetWindowLong((void*)hWnd, 0, 1);   // DWL_MSGRESULT
        return 1;
      }
      return _Default(oEvent);
    }
  }

  //****  CLASS cSaveFileDialog
  /// <summary>The Save As dialog (GetSaveFileName).</summary>
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  public unsafe partial class cSaveFileDialog : cOpenFileDialog
  {
    [ClipperCallingConvention(new string[] { "oOwner", "cInitPath" })]
    public cSaveFileDialog(params __Usual[] args) : base(args)
    {
      sOFN->Flags = 0x00080000u | 0x00000800u | 0x00000002u | 0x00000004u;   // OFN_EXPLORER, PATHMUSTEXIST, OVERWRITEPROMPT, HIDEREADONLY
    }

    public override bool Show(int nShowState)
    {
      return _Run(true);
    }
  }

  //****  the colour and font dialogs
  public unsafe partial class cColorDialog
  {
    /// <summary>(oOwner, oColor): the colour the dialog starts with.</summary>
    [ClipperCallingConvention(new string[] { "oOwner", "oColor" })]
    public cColorDialog(params __Usual[] args) : base(args)
    {
      sCC = (_winCHOOSECOLOR*)MemAlloc((uint)sizeof(_winCHOOSECOLOR));
      sCustColors = (_winCUSTOMCOLORS*)MemAlloc((uint)sizeof(_winCUSTOMCOLORS));
      sCC->lStructSize = (uint)sizeof(_winCHOOSECOLOR);
      sCC->lpCustColors = (uint*)sCustColors;
      if (args != null && args.Length > 1 && IsObject(args[1]) && __Usual.ToObject(args[1]) is cColor oColor)
      {
        Color = oColor;
      }
    }

    /// <summary>Runs the dialog (ChooseColor): True when a colour was chosen; Color then gives it.</summary>
    public override bool Show(int nShowState)
    {
      sCC->hwndOwner = _OwnerHandle();
      nError = 0;
      bool lOk = VeltaTro.Functions.ChooseColor(sCC);
      if (!lOk)
      {
        nError = VeltaTro.Functions.CommDlgExtendedError();
      }
      return lOk;
    }

    public override bool Show()
    {
      return Show(1);
    }
  }

  public unsafe partial class cFontDialog
  {
    protected _winLOGFONT* sLogFont;

    /// <summary>(oOwner, oFont): the font the dialog starts with.</summary>
    [ClipperCallingConvention(new string[] { "oOwner", "oFont" })]
    public cFontDialog(params __Usual[] args) : base(args)
    {
      sCF = (_winCHOOSEFONT*)MemAlloc((uint)sizeof(_winCHOOSEFONT));
      sLogFont = (_winLOGFONT*)MemAlloc((uint)sizeof(_winLOGFONT));
      sCF->lStructSize = (uint)sizeof(_winCHOOSEFONT);
      sCF->lpLogFont = sLogFont;
      sCF->Flags = 0x00000001u;                                    // CF_SCREENFONTS
      if (args != null && args.Length > 1 && IsObject(args[1]))
      {
        oFont = __Usual.ToObject(args[1]) as cFont;
      }
    }

    /// <summary>Runs the dialog (ChooseFont), starting with Font: True when a font was chosen; Font, Color
    /// and PointSize then give it.</summary>
    public override bool Show(int nShowState)
    {
      sCF->hwndOwner = _OwnerHandle();
      if (oFont != null && oFont.LogFont != null)
      {
        MemCopy(sLogFont, oFont.LogFont, (uint)sizeof(_winLOGFONT));
        sCF->Flags |= 0x00000040u;                                 // CF_INITTOLOGFONTSTRUCT
      }
      nError = 0;
      bool lOk = VeltaTro.Functions.ChooseFont(sCF);
      if (!lOk)
      {
        nError = VeltaTro.Functions.CommDlgExtendedError();
        return false;
      }
      cFont oNew = new cFont();
      MemCopy(oNew.LogFont, sLogFont, (uint)sizeof(_winLOGFONT));
      oFont = oNew;
      return true;
    }

    public override bool Show()
    {
      return Show(1);
    }
  }

  //****  the find and replace dialogs
  public unsafe partial class cFindDialog
  {
    protected const int nMaxFindText = 256;

    /// <summary>(oOwner, cFindText)</summary>
    [ClipperCallingConvention(new string[] { "oOwner", "cFindText" })]
    public cFindDialog(params __Usual[] args) : base(args)
    {
      sFR = (_winFINDREPLACE*)MemAlloc((uint)sizeof(_winFINDREPLACE));
      sFR->lStructSize = (uint)sizeof(_winFINDREPLACE);
      sFR->lpstrFindWhat = (byte*)MemAlloc(nMaxFindText);
      sFR->wFindWhatLen = nMaxFindText;
      sFR->lpstrReplaceWith = (byte*)MemAlloc(nMaxFindText);
      sFR->wReplaceWithLen = nMaxFindText;
      sFR->Flags = 0x00000001u;                                    // FR_DOWN
      IntPtr pName = Marshal.StringToHGlobalAnsi("commdlg_FindReplace");
      nMsgID = VeltaTro.Functions.RegisterWindowMessage(pName);
      Marshal.FreeHGlobal(pName);
      if (args != null && args.Length > 1 && IsString(args[1]))
      {
        FindText = (string)args[1];
      }
      sFR->hwndOwner = _OwnerHandle();
    }
  }

  public unsafe partial class cReplaceDialog
  {
    /// <summary>(oOwner, cFindText, cReplaceText)</summary>
    [ClipperCallingConvention(new string[] { "oOwner", "cFindText", "cReplaceText" })]
    public cReplaceDialog(params __Usual[] args) : base(args)
    {
      if (args != null && args.Length > 2 && IsString(args[2]))
      {
        ReplaceText = (string)args[2];
      }
    }
  }

  //****  the folder browser
  public unsafe partial class cBrowseFolderDialog
  {
    protected const uint BFFM_SETSTATUSTEXTA = 0x0400 + 100;
    protected const uint BFFM_SETSELECTIONA = 0x0400 + 102;

    /// <summary>The callback of SHBrowseForFolder (BrowseCallbackProc).</summary>
    public delegate int __BrowseCallbackDelegate(void* hWnd, uint uMsg, int lParam, int lpData);
    private static readonly __BrowseCallbackDelegate delBrowseCallback = __BrowseCallback;

    /// <summary>(oOwner, cTitle)</summary>
    [ClipperCallingConvention(new string[] { "oOwner", "cTitle" })]
    public cBrowseFolderDialog(params __Usual[] args) : base(args)
    {
      sBI = (_winBROWSEINFO*)MemAlloc((uint)sizeof(_winBROWSEINFO) + 8);
      sBI->pszDisplayName = MemAlloc(260);
      if (args != null && args.Length > 1 && IsString(args[1]))
      {
        Caption = (string)args[1];
      }
    }

    /// <summary>Messages of the callback go to Dispatch as events of this dialog.</summary>
    private static int __BrowseCallback(void* hWnd, uint uMsg, int lParam, int lpData)
    {
      __WCSelfPtr* pSelf = (__WCSelfPtr*)(IntPtr)(long)(uint)lpData;
      cBrowseFolderDialog oDlg = pSelf == null ? null : GCHandle.FromIntPtr(pSelf->pSelf).Target as cBrowseFolderDialog;
      if (oDlg == null)
      {
        return 0;
      }
      oDlg.hWnd = (IntPtr)hWnd;
      return oDlg.Dispatch(new cEvent(hWnd, uMsg, 0, lParam, oDlg));
    }

    /// <summary>Runs the dialog (SHBrowseForFolder), starting at Directory: True when a folder was chosen;
    /// Directory then names it.</summary>
    public override bool Show(int nShowState)
    {
      sBI->hwndOwner = _OwnerHandle();
      sBI->lpszTitle = string.IsNullOrEmpty(cCaption) ? null : _Psz(cCaption);
      sBI->lpfn = (void*)Marshal.GetFunctionPointerForDelegate(delBrowseCallback);
      sBI->lParam = (int)(IntPtr)sSelf;
      nError = 0;
      void* pidl = VeltaTro.Functions.SHBrowseForFolder(sBI);
      hWnd = IntPtr.Zero;
      _FreeStrings();
      if (pidl == null)
      {
        return false;
      }
      cDirectory = _GetPathFromIDList((int)(IntPtr)pidl);
      return true;
    }

    public override bool Show()
    {
      return Show(1);
    }

    protected virtual string _GetPathFromIDList(int pidl)
    {
      byte* p = stackalloc byte[261];
      p[0] = 0;
      VeltaTro.Functions.SHGetPathFromIDList((void*)(IntPtr)pidl, p);
      return new string((sbyte*)p);
    }

    protected virtual void _SetSelectedDirectory(string cPath)
    {
      if (hWnd != IntPtr.Zero && cPath != null)
      {
        IntPtr p = Marshal.StringToHGlobalAnsi(cPath);
        VeltaTro.Functions.SendMessage((void*)hWnd, BFFM_SETSELECTIONA, 1, (int)p);
        Marshal.FreeHGlobal(p);
      }
    }

    protected virtual void _SetStatusText(string cText)
    {
      if (hWnd != IntPtr.Zero && cText != null)
      {
        IntPtr p = Marshal.StringToHGlobalAnsi(cText);
        VeltaTro.Functions.SendMessage((void*)hWnd, BFFM_SETSTATUSTEXTA, 0, (int)p);
        Marshal.FreeHGlobal(p);
      }
    }
  }

  //****  the message boxes
  /// <summary>A message box with the information icon and an OK button.</summary>
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  public partial class cInfoBox : cTextBox
  {
    [ClipperCallingConvention(new string[] { "oOwner", "cCaption", "cText" })]
    public cInfoBox(params __Usual[] args) : base(_Args(args, 0x40u)) { }      // MB_ICONINFORMATION

    internal static __Usual[] _Args(__Usual[] args, uint nType)
    {
      __Usual[] a = new __Usual[4];
      for (int i = 0; i < 3 && args != null && i < args.Length; i++) a[i] = args[i];
      a[3] = nType;
      return a;
    }
  }

  /// <summary>A message box with the error (stop) icon and an OK button.</summary>
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  public partial class cErrorBox : cTextBox
  {
    [ClipperCallingConvention(new string[] { "oOwner", "cCaption", "cText" })]
    public cErrorBox(params __Usual[] args) : base(cInfoBox._Args(args, 0x10u)) { }   // MB_ICONHAND
  }
}
