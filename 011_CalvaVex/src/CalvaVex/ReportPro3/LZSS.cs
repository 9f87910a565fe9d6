/*
 * Decodes an LZSS-style bit stream into an output buffer or file, using a 1024-byte ring window in
 * pWindow that holds a copy of every byte emitted. Expand reads bits most significant first from a
 * cIOBuffer-derived input, whose nPos and nBitPos track the current byte and how many of its bits
 * remain, and refills it through FetchData. Each decoded item goes both into the window and into
 * the output, which the file subclass writes out in FlushBuffer.
 */
using System;
using Vulcan;

[Vulcan.Internal.VOStructAttribute(16, 4)]
public struct LZSSNode
{
   public unsafe void* sParent;
   public unsafe void* sSmallerChild;
   public unsafe void* sLargerChild;
   public uint nPos;
}

namespace CalvaVex.ReportPro3
{
   public partial class LZSS
   {
      /// <summary>
      /// Ring buffer of recently decoded bytes; Expand reaches it only through indexes masked with
      /// 0x3ff, so it must span at least 1024 bytes.
      /// </summary>
      protected unsafe byte* pWindow;
      protected unsafe byte* pNodes;
      protected unsafe void** pRoots;

      /// <summary>
      /// Returns oOutput.nBytesUsed, taken either when input runs out (after a final flush) or when
      /// a byte arrives while the output position is still at nBufferSize (with no flush).
      /// </summary>
      public virtual unsafe uint Expand(cIOInputBuffer oInput, cIOOutputBuffer oOutput)
      {
         uint nDestSize;
         // Window write position, restarting at 0 on every call and wrapping at 1024.
         uint nPos = 0;
         uint nBitPos;
         uint nBit;
         uint nStreamChars;
         uint nTemp;
         uint dw;
         while (true)
         {
            if (oInput.nPos >= oInput.nBytesUsed)
            {
               if (!oInput.FetchData())
               {
                  oOutput.FlushBuffer();
                  nDestSize = oOutput.nBytesUsed;
                  break;
               }
            }
            // nBitPos counts the unread bits of the current byte, so the next bit is bit
            // nBitPos-1; with 8 left that is 0x80.
            nBitPos = oInput.nBitPos - 1;
            nBit = 1u << (int)nBitPos;
            dw = oInput.pBuffer[oInput.nPos] & nBit;
            oInput.nBitPos -= 1;
            // Once a byte's bits are used up, move to the next byte and reset to 8 so reading
            // resumes at its top bit.
            if (oInput.nBitPos == 0)
            {
               oInput.nPos += 1;
               oInput.nBitPos = 8;
            }
            // A set flag bit introduces an 8-bit literal, a clear one a 16-bit back reference.
            if (dw != 0)
            {
               nStreamChars = 8;
            }
            else
            {
               nStreamChars = 16;
            }
            nTemp = 0;
            while (true)
            {
               if (nStreamChars <= 0)
               {
                  break;
               }
               if (oInput.nPos >= oInput.nBytesUsed)
               {
                  if (!oInput.FetchData())
                  {
                     oOutput.FlushBuffer();
                     nDestSize = oOutput.nBytesUsed;
                     return nDestSize;
                  }
               }
               // Masks the nStreamChars low bits, then fits the mask to the bits left in this
               // byte; with 8 wanted and 3 left, the low 3 bits are shifted up by 5, and the next
               // pass takes the top 5 bits of the next byte shifted down by 3.
               nBitPos = 32 - nStreamChars;
               nBit = uint.MaxValue >> (int)nBitPos;
               uint nSelect, nAssembled;
               if (nStreamChars > oInput.nBitPos)
               {
                  nSelect = oInput.nBitPos;
                  nBitPos = nStreamChars - oInput.nBitPos;
                  nBit = nBit >> (int)nBitPos;
                  nAssembled = (nBit & oInput.pBuffer[oInput.nPos]) << (int)nBitPos;
               }
               else if (nStreamChars < oInput.nBitPos)
               {
                  nSelect = nStreamChars;
                  nBitPos = oInput.nBitPos - nStreamChars;
                  nBit = nBit << (int)nBitPos;
                  nAssembled = (nBit & oInput.pBuffer[oInput.nPos]) >> (int)nBitPos;
               }
               else
               {
                  nSelect = nStreamChars;
                  nAssembled = nBit & oInput.pBuffer[oInput.nPos];
               }
               // OR is enough because each pass fills bits below those already placed.
               nTemp = nTemp | nAssembled;
               nStreamChars -= nSelect;
               oInput.nBitPos -= nSelect;
               if (oInput.nBitPos == 0)
               {
                  oInput.nPos += 1;
                  oInput.nBitPos = 8;
               }
            }
            if (dw != 0)
            {
               byte b = (byte)nTemp;
               // The literal enters the window before output so later references can copy it.
               this.pWindow[nPos] = b;
               nPos = (nPos + 1) & 0x3ff;
               // If the output is still full here, decoding stops without writing this byte.
               if (oOutput.nPos >= oOutput.nBufferSize)
               {
                  nDestSize = oOutput.nBytesUsed;
                  return nDestSize;
               }
               oOutput.pBuffer[oOutput.nPos] = b;
               oOutput.nPos += 1;
               if (oOutput.nPos >= oOutput.nBufferSize)
               {
                  oOutput.FlushBuffer();
               }
            }
            else
            {
               // Low 6 bits give the length, the upper 10 the window offset; x runs from 0 through
               // dw, so (low 6 bits) + 2 bytes are copied, e.g. 0x0043 copies 5 bytes starting at
               // window index 1.
               dw = (nTemp & 0x3f) + 1;
               nTemp = nTemp >> 6;
               uint x;
               for (x = 0; x <= dw; x++)
               {
                  // + binds tighter than &, so the source is (offset + x) wrapped to the window;
                  // if it reaches bytes written earlier in this same copy, they repeat, stretching
                  // a short pattern into a longer run.
                  uint dw2 = nTemp + x & 0x3ff;
                  byte b = this.pWindow[dw2];
                  this.pWindow[nPos] = b;
                  nPos = (nPos + 1) & 0x3ff;
                  if (oOutput.nPos >= oOutput.nBufferSize)
                  {
                     nDestSize = oOutput.nBytesUsed;
                     return nDestSize;
                  }
                  oOutput.pBuffer[oOutput.nPos] = b;
                  oOutput.nPos += 1;
                  if (oOutput.nPos >= oOutput.nBufferSize)
                  {
                     oOutput.FlushBuffer();
                  }
               }
            }
         }
         return nDestSize;
      }
   }

   public partial class cIOOutputFile : cIOOutputBuffer
   {
      protected unsafe void* hFile;

      /// <summary>
      /// Adds the count FWrite3 returns to nBytesUsed, then zeroes the buffer and rewinds to the
      /// top bit of byte 0.
      /// </summary>
      public override unsafe bool FlushBuffer()
      {
         // Fewer than 8 bits left means byte nPos is partly filled, so it is written as well; at 8
         // only the nPos complete bytes go out, and nothing when nPos is 0.
         if (nBitPos < 8)
         {
            nBytesUsed += VulcanRTFuncs.Functions.FWrite3(hFile, pBuffer, nPos + 1);
         }
         else
         {
            if (nPos != 0)
            {
               nBytesUsed += VulcanRTFuncs.Functions.FWrite3(hFile, pBuffer, nPos);
            }
         }
         VulcanRTFuncs.Functions.MemClear(pBuffer, nBufferSize);
         nPos = 0;
         nBitPos = 8;
         return true;
      }
   }

   public class cIOBuffer
   {
      public unsafe byte* pBuffer;
      public uint nBufferSize;
      public uint nBytesUsed;
      public uint nPos;
      public uint nBitPos;

      /// <summary>
      /// Takes pBuffer and nSize by position; missing arguments stay default __Usual values before
      /// conversion.
      /// </summary>
      [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "pBuffer", "nSize" })]
      public unsafe cIOBuffer(params __Usual[] args)
      {
         __Usual uBuffer = default(__Usual);
         __Usual uSize = default(__Usual);
         if (args != null && args.Length > 0)
         {
            uBuffer = args[0];
            if (args.Length > 1)
            {
               uSize = args[1];
            }
         }
         pBuffer = (byte*)(IntPtr)uBuffer;
         nBufferSize = (uint)uSize;

         nBytesUsed = 0;
         nPos = 0;
         // 8 unread bits marks the start of a fresh byte, as Expand and FlushBuffer interpret
         // nBitPos.
         nBitPos = 8;
      }

      public virtual void Close()
      {
      }
   }
}
