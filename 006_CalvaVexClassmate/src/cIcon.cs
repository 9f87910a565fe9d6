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
  //****  CLASS cIcon
  /// <summary>An icon (HICON): an icon resource (cResourceID, name or number), an ICO file (its name, with
  /// LR_LOADFROMFILE among the load options; the image of the asked size, else the largest) or an icon handle.</summary>
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  public unsafe partial class cIcon
  {
    public const uint LR_LOADFROMFILE = 0x10;

    protected void* hIcon;

    [ClipperCallingConvention(new string[] { "xResourceID", "nLoadOption", "nWidth", "nHeight" })]
    public cIcon(params __Usual[] args)
    {
      __Usual xResourceID = args != null && args.Length > 0 ? args[0] : default(__Usual);
      __Usual nLoadOption = args != null && args.Length > 1 ? args[1] : default(__Usual);
      __Usual nWidth = args != null && args.Length > 2 ? args[2] : default(__Usual);
      __Usual nHeight = args != null && args.Length > 3 ? args[3] : default(__Usual);
      Default(ref nLoadOption, (__Usual)0u);
      Default(ref nWidth, (__Usual)0);
      Default(ref nHeight, (__Usual)0);
      if (IsString(xResourceID) && ((uint)nLoadOption & LR_LOADFROMFILE) != 0)
      {
        hIcon = _FromFile((string)xResourceID, (int)nWidth, (int)nHeight);
      }
      else if (IsPtr(xResourceID))
      {
        hIcon = (void*)xResourceID;
      }
      else
      {
        cResourceID oRes = IsObject(xResourceID) ? (cResourceID)__Usual.ToObject(xResourceID) : new cResourceID(xResourceID);
        hIcon = VeltaTro.Functions.LoadIcon(oRes.HInstance, oRes.Address);
      }
    }

    ~cIcon()
    {
      Destroy();
    }

    // the icon of an ICO file: ICONDIR (reserved, type 1, count), then one ICONDIRENTRY of 16 bytes an image
    // (width, height, colours, reserved, planes, bit count, size, offset); a width or height of 0 means 256
    private static void* _FromFile(string cFile, int nWidth, int nHeight)
    {
      byte[] aFile;
      try
      {
        aFile = System.IO.File.ReadAllBytes(cFile);
      }
      catch (Exception)
      {
        return null;
      }
      if (aFile.Length < 6 || BitConverter.ToUInt16(aFile, 0) != 0 || BitConverter.ToUInt16(aFile, 2) != 1)
      {
        return null;
      }
      int nCount = BitConverter.ToUInt16(aFile, 4), nChosen = -1, nChosenWidth = 0;
      for (int i = 0; i < nCount && 6 + 16 * i + 16 <= aFile.Length; i++)
      {
        int nEntry = 6 + 16 * i;
        int nW = aFile[nEntry] == 0 ? 256 : aFile[nEntry], nH = aFile[nEntry + 1] == 0 ? 256 : aFile[nEntry + 1];
        if ((nWidth > 0 && nW == nWidth && (nHeight <= 0 || nH == nHeight)) || (nWidth <= 0 && nW > nChosenWidth))
        {
          nChosen = nEntry;
          nChosenWidth = nW;
          if (nWidth > 0)
          {
            break;
          }
        }
      }
      if (nChosen < 0)
      {
        nChosen = nCount > 0 ? 6 : -1;        // no image of the asked size: the first
      }
      if (nChosen < 0)
      {
        return null;
      }
      int nSize = BitConverter.ToInt32(aFile, nChosen + 8), nOffset = BitConverter.ToInt32(aFile, nChosen + 12);
      if (nSize <= 0 || nOffset < 6 || (long)nOffset + nSize > aFile.Length)
      {
        return null;
      }
      fixed (byte* pFile = aFile)
      {
        return VeltaTro.Functions.CreateIconFromResourceEx(pFile + nOffset, (uint)nSize, true, 0x00030000u, nWidth, nHeight, 0u);
      }
    }

    public virtual void* Handle()
    {
      return hIcon;
    }

    public virtual bool Destroy()
    {
      if (hIcon != null)
      {
        VeltaTro.Functions.DestroyIcon(hIcon);
        hIcon = null;
      }
      return true;
    }

    public static implicit operator __Usual(cIcon o) { return __Usual.op_Implicit(o); }
  }
}
