/*
 * Keeps a font description as a pointer to a _winLOGFONT structure and exposes its fields as
 * properties. A setter raises lChanged only when the stored value actually differs. IsStock is
 * therefore true only while StockID is non-negative and nothing has been altered. _CopyAttributes
 * frees the current resource, then copies another font's whole structure and its stock ID, and
 * leaves IsStock false in both of its branches.
 */
#pragma warning disable 1591

#region DEFINES
#define CROSSPLATFORM
#endregion

#region USINGS
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
#endregion

namespace CalvaVex.Classmate
{
  [StructLayout(LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
  public unsafe partial class cFont
  {
    protected void* hFont;
    /// <summary>
    /// Every property and _CopyAttributes dereferences this pointer, so it must reference an
    /// allocated structure before any of them is used.
    /// </summary>
    protected _winLOGFONT* sLogFont;
    protected bool lChanged;
    public int StockID;

    public virtual bool IsStock
    {
      get
      {
        return StockID < 0 ? false : (lChanged ? false : true);
      }
    }

    public virtual bool _CopyAttributes(cFont oFromFont)
    {
      this._FreeResource();

      // Copies sizeof(_winLOGFONT) bytes from the source's LogFont into this font's own structure.
      // A null oFromFont throws here, after _FreeResource has already run.
      VulcanRTFuncs.Functions.MemCopy((void*)sLogFont, oFromFont.LogFont, (uint)sizeof(_winLOGFONT));

      StockID = oFromFont.StockID;
      // A negative ID leaves lChanged false, but IsStock is false anyway. A non-negative ID sets
      // lChanged so the copy is not reported as the stock font: StockID 7 gives IsStock false.
      if (StockID < 0)
      {
        lChanged = false;
      }
      else
      {
        lChanged = true;
      }
      return true;
    }

    ~cFont()
    {
      Destroy();
    }

    public virtual bool Bold
    {
      get
      {
        return sLogFont->lfWeight == 700;
      }
      set
      {
        // Only the exact weight 700 reads as bold. Clearing Bold writes 400, which also clears
        // Light, and setting it replaces a weight of 300.
        uint bBold = value ? 700u : 400u;
        if (sLogFont->lfWeight != (int)bBold)
        {
          sLogFont->lfWeight = (int)bBold;
          lChanged = true;
        }
      }
    }

    public virtual byte CharSet
    {
      get
      {
        return sLogFont->lfCharSet;
      }
      set
      {
        if (value != sLogFont->lfCharSet)
        {
          lChanged = true;
        }
        // The field is assigned regardless, and only a differing value marks the font changed.
        sLogFont->lfCharSet = value;
      }
    }

    public virtual int Escapement
    {
      get
      {
        return sLogFont->lfEscapement;
      }
      set
      {
        if (value != sLogFont->lfEscapement)
        {
          lChanged = true;
        }
        sLogFont->lfEscapement = value;
      }
    }

    public virtual byte Family
    {
      get
      {
        return (byte)(sLogFont->lfPitchAndFamily & 252); //Define FAMILY_MASK 0x000000FC
      }
      set
      {
        // Keeps the low two pitch bits and ORs the new value over them as given: 0x22 with Family
        // 0x30 becomes 0x32.
        ushort bFamilyMode = (ushort)(sLogFont->lfPitchAndFamily & 3);
        bFamilyMode = (ushort)(value | bFamilyMode);
        if (sLogFont->lfPitchAndFamily != bFamilyMode)
        {
          sLogFont->lfPitchAndFamily = (byte)bFamilyMode;
          lChanged = true;
        }
      }
    }

    public virtual int Height
    {
      get
      {
        return sLogFont->lfHeight;
      }
      set
      {
        if (value != sLogFont->lfHeight)
        {
          lChanged = true;
        }
        sLogFont->lfHeight = value;
      }
    }

    public virtual int Orientation
    {
      get
      {
        return sLogFont->lfOrientation;
      }
      set
      {
        if (value != sLogFont->lfOrientation)
        {
          lChanged = true;
        }
        sLogFont->lfOrientation = value;
      }
    }

    public virtual bool Italic
    {
      get
      {
        return sLogFont->lfItalic != 0;
      }
      set
      {
        // True is stored as 255 but read as any non-zero byte, so setting true on a field holding
        // 1 still rewrites it to 255 and marks the font changed.
        uint bItalic = value ? 255u : 0u;
        if (sLogFont->lfItalic != bItalic)
        {
          sLogFont->lfItalic = (byte)bItalic;
          lChanged = true;
        }
      }
    }

    public virtual bool Light
    {
      get
      {
        return sLogFont->lfWeight == 300;
      }
      set
      {
        uint bLight = value ? 300u : 400u;
        if (sLogFont->lfWeight != (int)bLight)
        {
          sLogFont->lfWeight = (int)bLight;
          lChanged = true;
        }
      }
    }

    public virtual void* LogFont
    {
      get
      {
        return (void*)sLogFont;
      }
    }

    public virtual byte Pitch
    {
      get
      {
        return (byte)(sLogFont->lfPitchAndFamily & 3); //Define PITCH_MASK 0x00000003
      }
      set
      {
        // Keeps the upper six family bits and ORs in the pitch: 0x22 with Pitch 1 becomes 0x23.
        byte bFamilyMode = (byte)(sLogFont->lfPitchAndFamily & 252);
        bFamilyMode = (byte)(bFamilyMode | value);
        if (sLogFont->lfPitchAndFamily != bFamilyMode)
        {
          sLogFont->lfPitchAndFamily = bFamilyMode;
          lChanged = true;
        }
      }
    }

    public virtual bool Strikethru
    {
      get
      {
        return sLogFont->lfStrikeOut != 0;
      }
      set
      {
        uint bStrikethru = value ? 255u : 0u;
        if (sLogFont->lfStrikeOut != bStrikethru)
        {
          sLogFont->lfStrikeOut = (byte)bStrikethru;
          lChanged = true;
        }
      }
    }

    public virtual bool Underline
    {
      get
      {
        return sLogFont->lfUnderline != 0;
      }
      set
      {
        uint bUnderline = value ? 255u : 0u;
        if (sLogFont->lfUnderline != bUnderline)
        {
          sLogFont->lfUnderline = (byte)bUnderline;
          lChanged = true;
        }
      }
    }

    public virtual int Width
    {
      get
      {
        return sLogFont->lfWidth;
      }
      set
      {
        if (value != sLogFont->lfWidth)
        {
          lChanged = true;
        }
        sLogFont->lfWidth = value;
      }
    }
  }
}
