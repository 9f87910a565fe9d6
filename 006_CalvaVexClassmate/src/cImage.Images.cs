#pragma warning disable 1591

#region USINGS
using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
#endregion

namespace CalvaVex.Classmate
{
  //****  CLASS cImage: the image itself
  /// <summary>The image is a device-independent bitmap in memory (a packed DIB: BITMAPINFOHEADER, colours,
  /// pixels), read from the bytes of a BMP file; Handle() is its address.</summary>
  public unsafe partial class cImage
  {
    protected int nDibSize;
    protected int nBitsOffset;

    // the object registers for its end (the finalizer ~cImage calls Destroy)
    private void cu()
    {
    }

    /// <summary>Frees the image.</summary>
    public virtual bool Destroy()
    {
      if (pBMP != null)
      {
        Marshal.FreeHGlobal((IntPtr)pBMP);
        pBMP = null;
        nDibSize = 0;
        nBitsOffset = 0;
      }
      return true;
    }

    /// <summary>Takes the image from a string holding the bytes of a BMP file (one byte a character).</summary>
    public virtual bool LoadFromDynaString(string cImage)
    {
      byte[] aBytes = new byte[cImage == null ? 0 : cImage.Length];
      for (int i = 0; i < aBytes.Length; i++)
      {
        aBytes[i] = (byte)cImage[i];
      }
      return this._LoadBmp(aBytes);
    }

    /// <summary>Takes the image from the bytes of a BMP file; false (and no image) if they are none.</summary>
    protected bool _LoadBmp(byte[] aFile)
    {
      this.Destroy();
      int nOffset;
      if (!_DibOf(aFile, out nOffset))
      {
        return false;
      }
      nDibSize = aFile.Length - 14;
      nBitsOffset = nOffset - 14;
      pBMP = (void*)Marshal.AllocHGlobal(nDibSize);
      Marshal.Copy(aFile, 14, (IntPtr)pBMP, nDibSize);
      return true;
    }

    /// <summary>Whether aFile is a BMP file whose pixels it holds whole (BITMAPINFOHEADER or a later header,
    /// uncompressed or bit fields); nBits is where its pixels start.</summary>
    internal static bool _DibOf(byte[] aFile, out int nBits)
    {
      nBits = 0;
      if (aFile == null || aFile.Length < 54 || aFile[0] != (byte)'B' || aFile[1] != (byte)'M')
      {
        return false;
      }
      nBits = BitConverter.ToInt32(aFile, 10);
      int nHeader = BitConverter.ToInt32(aFile, 14);
      int nWidth = BitConverter.ToInt32(aFile, 18);
      int nHeight = Math.Abs(BitConverter.ToInt32(aFile, 22));
      int nBitCount = BitConverter.ToUInt16(aFile, 28);
      int nCompression = BitConverter.ToInt32(aFile, 30);
      if (nHeader < 40 || nWidth <= 0 || nHeight <= 0 || (nCompression != 0 && nCompression != 3))
      {
        return false;
      }
      long nStride = ((long)nWidth * nBitCount + 31) / 32 * 4;
      return nBits >= 14 + nHeader && nBits + nStride * nHeight <= aFile.Length;
    }
  }
}
