#pragma warning disable 1591

#region USINGS
using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using CalvaVex.Classmate;
using static VulcanRTFuncs.Functions;
#endregion

// the namespace of the picture library that the report designer names (using QuanoTro.VoTools.PaintLib)
namespace QuanoTro.VoTools.PaintLib
{
  //****  CLASS cFabImage
  /// <summary>A picture of a report: read from a BMP file (or the bytes a code block returns), drawn into
  /// a device context (as a DIB, so that metafiles keep its pixels), written into an open file.</summary>
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  public unsafe partial class cFabImage : cImage
  {
    private const uint DIB_RGB_COLORS = 0;
    private const uint SRCCOPY = 0x00CC0020;

    protected _winBITMAPINFOHEADER* Header
    {
      get { return (_winBITMAPINFOHEADER*)pBMP; }
    }

    /// <summary>Width in pixels (0 without an image).</summary>
    public virtual int Width
    {
      get { return pBMP == null ? 0 : Header->biWidth; }
    }

    /// <summary>Height in pixels (0 without an image).</summary>
    public virtual int Height
    {
      get { return pBMP == null ? 0 : Math.Abs(Header->biHeight); }
    }

    /// <summary>Reads the image from a BMP file; false (and no image) if the file is not one.</summary>
    public virtual bool LoadFromFile(string cFile)
    {
      byte[] aFile;
      try
      {
        aFile = System.IO.File.ReadAllBytes(cFile);
      }
      catch (Exception)
      {
        this.Destroy();
        return false;
      }
      return this._LoadBmp(aFile);
    }

    /// <summary>Draws the image into hDC at nX, nY: stretched to nWidth x nHeight (keeping its proportions
    /// inside that area if lRetainAspect), or else at its own size, cut to the area; nSrcX, nSrcY is the
    /// point of the image (from its top left) that is drawn first.</summary>
    public virtual bool Draw(void* hDC, int nX, int nY, int nWidth, int nHeight, int nSrcX, int nSrcY, bool lStretch, bool lRetainAspect)
    {
      if (pBMP == null || nSrcX >= Width || nSrcY >= Height)
      {
        return false;
      }
      int nSrcWidth = Width - nSrcX, nSrcHeight = Height - nSrcY;
      int nDestWidth = nWidth, nDestHeight = nHeight;
      if (!lStretch)
      {
        nDestWidth = nSrcWidth = Math.Min(nWidth, nSrcWidth);
        nDestHeight = nSrcHeight = Math.Min(nHeight, nSrcHeight);
      }
      else if (lRetainAspect)
      {
        if ((long)nWidth * nSrcHeight > (long)nHeight * nSrcWidth)
        {
          nDestWidth = (int)((long)nHeight * nSrcWidth / nSrcHeight);
        }
        else
        {
          nDestHeight = (int)((long)nWidth * nSrcHeight / nSrcWidth);
        }
      }
      // a bottom-up DIB counts its source rows from the bottom
      int nSrcY0 = Header->biHeight > 0 ? Height - nSrcY - nSrcHeight : nSrcY;
      return VeltaTro.Functions.StretchDIBits(hDC, nX, nY, nDestWidth, nDestHeight, nSrcX, nSrcY0, nSrcWidth, nSrcHeight,
        (byte*)pBMP + nBitsOffset, Header, DIB_RGB_COLORS, SRCCOPY) > 0;
    }

    /// <summary>Writes the image as a BMP file at the position of the open file hFile.</summary>
    public virtual bool Write2OpenFile(void* hFile)
    {
      if (pBMP == null)
      {
        return false;
      }
      byte* pFileHeader = stackalloc byte[14];
      pFileHeader[0] = (byte)'B';
      pFileHeader[1] = (byte)'M';
      *(int*)(pFileHeader + 2) = 14 + nDibSize;
      *(int*)(pFileHeader + 6) = 0;
      *(int*)(pFileHeader + 10) = 14 + nBitsOffset;
      return FWrite3(hFile, pFileHeader, 14u) == 14u && FWrite3(hFile, pBMP, (uint)nDibSize) == (uint)nDibSize;
    }

    /// <summary>A copy of this image.</summary>
    public virtual cFabImage Clone()
    {
      cFabImage oClone = new cFabImage();
      if (pBMP != null)
      {
        oClone.pBMP = (void*)Marshal.AllocHGlobal(nDibSize);
        System.Buffer.MemoryCopy(pBMP, oClone.pBMP, nDibSize, nDibSize);
        oClone.nDibSize = nDibSize;
        oClone.nBitsOffset = nBitsOffset;
      }
      return oClone;
    }

    public static implicit operator __Usual(cFabImage o) { return __Usual.op_Implicit(o); }
  }
}
