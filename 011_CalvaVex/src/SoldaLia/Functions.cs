/*
 * Exposes LZSS compression and expansion as static calls over memory buffers or named files. Every
 * call follows one order: wrap source and destination in cIO input and output objects, run a
 * single Compress or Expand pass on a new LZSS, then call Destroy, close the input and then the
 * output, and return the size that pass reported.
 */
using System;
using Vulcan;
using CalvaVex.ReportPro3;

namespace SoldaLia
{
   public sealed class Functions
   {
      /// <summary>
      /// Private so the class serves only as a holder of static functions.
      /// </summary>
      private Functions()
      {
      }

      public static unsafe uint LZSSCompressBuffer(void* pSource, uint nSourceSize, void* pCompressBuffer, uint nCompressBufferSize)
      {
         cIOInputBuffer oInput = new cIOInputBuffer((__Usual)(IntPtr)pSource, (__Usual)nSourceSize);
         cIOOutputBuffer oOutput = new cIOOutputBuffer((__Usual)(IntPtr)pCompressBuffer, (__Usual)nCompressBufferSize);
         LZSS oLZSS = new LZSS();

         // The returned size is whatever Compress reports for the data placed in pCompressBuffer.
         uint nCmpSize = oLZSS.Compress(oInput, oOutput);

         oLZSS.Destroy();
         oInput.Close();
         oOutput.Close();

         return nCmpSize;
      }

      public static uint LZSSExpandFile(string cCmpFile, string cSourceFile)
      {
         // Argument order is reversed relative to LZSSCompressFile: cCmpFile is read and
         // cSourceFile receives the expanded data.
         cIOInputFile oInput = new cIOInputFile((__Usual)cCmpFile);
         cIOOutputFile oOutput = new cIOOutputFile((__Usual)cSourceFile);
         LZSS oLZSS = new LZSS();

         // Expand's result is the output's nBytesUsed, which the file output's FlushBuffer raises
         // by each write count.
         uint nSize = oLZSS.Expand(oInput, oOutput);

         oLZSS.Destroy();
         oInput.Close();
         oOutput.Close();
         return nSize;
      }

      public static uint LZSSCompressFile(string cSourceFile, string cCmpFile)
      {
         cIOInputFile oInput = new cIOInputFile((__Usual)cSourceFile);
         cIOOutputFile oOutput = new cIOOutputFile((__Usual)cCmpFile);
         LZSS oLZSS = new LZSS();

         uint nSize = oLZSS.Compress(oInput, oOutput);

         oLZSS.Destroy();
         oInput.Close();
         oOutput.Close();

         return nSize;
      }

      public static unsafe uint LZSSExpandBuffer(void* pCompressedBuffer, uint nCompressedBufferSize, void* pExpandBuffer, uint nExpandBufferSize)
      {
         cIOInputBuffer oInput = new cIOInputBuffer((__Usual)(IntPtr)pCompressedBuffer, (__Usual)nCompressedBufferSize);
         cIOOutputBuffer oOutput = new cIOOutputBuffer((__Usual)(IntPtr)pExpandBuffer, (__Usual)nExpandBufferSize);
         LZSS oLZSS = new LZSS();

         // When the expanded data needs more than nExpandBufferSize bytes, Expand stops once the
         // output stays full and returns nBytesUsed as it stands then.
         uint nSize = oLZSS.Expand(oInput, oOutput);

         oLZSS.Destroy();
         oInput.Close();
         oOutput.Close();

         return nSize;
      }
   }
}
