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
  //****  CLASS cBitmap
  /// <summary>A bitmap (HBITMAP): a bitmap resource (cResourceID, name or number), a BMP file (its name, with
  /// LR_LOADFROMFILE among the load options) or a bitmap handle.</summary>
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  public unsafe partial class cBitmap
  {
    public const uint LR_LOADFROMFILE = 0x10;
    private const uint CBM_INIT = 4;

    protected void* hBitmap;

    [ClipperCallingConvention(new string[] { "xResourceID", "nLoadOption", "nWidth", "nHeight" })]
    public cBitmap(params __Usual[] args)
    {
      __Usual xResourceID = args != null && args.Length > 0 ? args[0] : default(__Usual);
      __Usual nLoadOption = args != null && args.Length > 1 ? args[1] : default(__Usual);
      Default(ref nLoadOption, (__Usual)0u);
      if (IsString(xResourceID) && ((uint)nLoadOption & LR_LOADFROMFILE) != 0)
      {
        hBitmap = _FromFile((string)xResourceID);
      }
      else if (IsPtr(xResourceID))
      {
        hBitmap = (void*)xResourceID;
      }
      else
      {
        cResourceID oRes = IsObject(xResourceID) ? (cResourceID)__Usual.ToObject(xResourceID) : new cResourceID(xResourceID);
        hBitmap = VeltaTro.Functions.LoadBitmap(oRes.HInstance, oRes.Address);
      }
    }

    ~cBitmap()
    {
      Destroy();
    }

    // a bitmap of the pixels of a BMP file; none if the file is not one
    private static void* _FromFile(string cFile)
    {
      byte[] aFile;
      int nBits;
      try
      {
        aFile = System.IO.File.ReadAllBytes(cFile);
      }
      catch (Exception)
      {
        return null;
      }
      if (!cImage._DibOf(aFile, out nBits))
      {
        return null;
      }
      fixed (byte* pFile = aFile)
      {
        _winBITMAPINFOHEADER* pHeader = (_winBITMAPINFOHEADER*)(pFile + 14);
        return VeltaTro.Functions.CreateDIBitmap(null, pHeader, CBM_INIT, pFile + nBits, pHeader, 0u);
      }
    }

    public virtual void* Handle()
    {
      return hBitmap;
    }

    /// <summary>Width and height of the bitmap in pixels.</summary>
    public virtual cDimension Size
    {
      get
      {
        int* aBitmap = stackalloc int[8];       // BITMAP: bmType, bmWidth, bmHeight, ...
        if (hBitmap == null || VeltaTro.Functions.GetObject(hBitmap, 32, aBitmap) == 0)
        {
          return new cDimension(0, 0);
        }
        return new cDimension(aBitmap[1], aBitmap[2]);
      }
    }

    public virtual bool Destroy()
    {
      if (hBitmap != null)
      {
        VeltaTro.Functions.DeleteObject(hBitmap);
        hBitmap = null;
      }
      return true;
    }

    public static implicit operator __Usual(cBitmap o) { return __Usual.op_Implicit(o); }
  }
}
