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
  // Constructors and handles of the GDI object classes cFont, cPen and cPointer (their other members
  // are in cFont.cs, cPen.cs and cPointer.cs).

  public unsafe partial class cFont
  {
    /// <summary>The LOGFONT the handle was made from: a changed font makes a new handle.</summary>
    protected _winLOGFONT* sMadeFrom;
    protected bool lOwnHandle;

    /// <summary>(nStockFont): a stock font (GetStockObject); (nil or kFamily, nPointSize, cFaceName): a font of that
    /// size (points at the screen's resolution) and face.</summary>
    [ClipperCallingConvention(new string[] { "xFont", "nPointSize", "cFaceName" })]
    public cFont(params __Usual[] args)
    {
      __Usual xFont = args != null && args.Length > 0 ? args[0] : default(__Usual);
      __Usual nPointSize = args != null && args.Length > 1 ? args[1] : default(__Usual);
      __Usual cFaceName = args != null && args.Length > 2 ? args[2] : default(__Usual);
      sLogFont = (_winLOGFONT*)MemAlloc((uint)sizeof(_winLOGFONT));
      sMadeFrom = (_winLOGFONT*)MemAlloc((uint)sizeof(_winLOGFONT));
      MemClear(sLogFont, (uint)sizeof(_winLOGFONT));
      StockID = -1;
      if (IsNumeric(xFont) && IsNil(nPointSize) && IsNil(cFaceName))
      {
        StockID = (int)xFont;
        return;
      }
      sLogFont->lfWeight = 400;
      sLogFont->lfCharSet = 1;                                  // DEFAULT_CHARSET
      if (IsNumeric(xFont))
      {
        sLogFont->lfPitchAndFamily = (byte)(int)xFont;
      }
      if (IsNumeric(nPointSize))
      {
        void* hDC = VeltaTro.Functions.GetDC(null);
        int nDPI = VeltaTro.Functions.GetDeviceCaps(hDC, 90);   // LOGPIXELSY
        VeltaTro.Functions.ReleaseDC(null, hDC);
        sLogFont->lfHeight = -(int)Math.Round((double)nPointSize * (nDPI > 0 ? nDPI : 96) / 72.0, MidpointRounding.AwayFromZero);
      }
      if (IsString(cFaceName))
      {
        FaceName = (string)cFaceName;
      }
      lChanged = true;
    }

    public virtual string FaceName
    {
      get
      {
        return Marshal.PtrToStringAnsi((IntPtr)sLogFont->lfFaceName);
      }
      set
      {
        byte[] a = System.Text.Encoding.Default.GetBytes(value ?? "");
        int n = Math.Min(a.Length, 31);
        for (int i = 0; i < 32; i++)
        {
          sLogFont->lfFaceName[i] = i < n ? a[i] : (byte)0;
        }
        lChanged = true;
      }
    }

    /// <summary>The font's GDI handle: the stock font, or one made from the LOGFONT (again after a change).</summary>
    public virtual void* Handle()
    {
      if (hFont != null && lOwnHandle && !_SameLogFont())
      {
        _FreeResource();
      }
      if (hFont == null && sLogFont != null)
      {
        if (IsStock)
        {
          hFont = VeltaTro.Functions.GetStockObject(StockID);
          lOwnHandle = false;
        }
        else
        {
          hFont = VeltaTro.Functions.CreateFontIndirect(sLogFont);
          MemCopy(sMadeFrom, sLogFont, (uint)sizeof(_winLOGFONT));
          lOwnHandle = true;
        }
      }
      return hFont;
    }

    protected virtual bool _SameLogFont()
    {
      byte* a = (byte*)sLogFont, b = (byte*)sMadeFrom;
      for (int i = 0; i < sizeof(_winLOGFONT); i++)
      {
        if (a[i] != b[i]) return false;
      }
      return true;
    }

    /// <summary>Gives up the GDI handle (a font made here is deleted); Handle() makes a new one.</summary>
    public virtual void _FreeResource()
    {
      if (hFont != null && lOwnHandle)
      {
        VeltaTro.Functions.DeleteObject(hFont);
      }
      hFont = null;
      lOwnHandle = false;
    }

    public virtual bool Destroy()
    {
      _FreeResource();
      if (sLogFont != null)
      {
        MemFree(sLogFont);
        MemFree(sMadeFrom);
        sLogFont = null;
        sMadeFrom = null;
      }
      return true;
    }
  }

  public unsafe partial class cPen
  {
    /// <summary>The pen's GDI handle: the stock pen, or one made from colour, style and thickness.</summary>
    public virtual void* Handle()
    {
      if (hPen == null)
      {
        hPen = StockID >= 0 ? VeltaTro.Functions.GetStockObject(StockID) : VeltaTro.Functions.CreatePen(Style, Thickness, RGBColor);
      }
      return hPen;
    }

    public virtual bool Destroy()
    {
      if (hPen != null && StockID < 0)
      {
        VeltaTro.Functions.DeleteObject(hPen);
      }
      hPen = null;
      return true;
    }
  }

  public unsafe partial class cPointer
  {
    /// <summary>A cursor of LoadCursor is shared: the pointer only lets go of it.</summary>
    public virtual bool Destroy()
    {
      hPointer = null;
      return true;
    }
  }
}
