using System;
using Vulcan;

namespace CalvaVex.ReportPro3
{
   // The encoder that Expand reads: a flag bit 1 and 8 bits of a literal byte, or a flag bit 0 and 16 bits
   // of a match (its window position << 6 | length - 2, lengths 2..65), most significant bit first, over
   // a window of 1024 bytes that the decoder fills from position 0 on.
   public partial class LZSS
   {
      private const int WindowSize = 0x400;
      private const int MaxMatch = 0x41;

      public unsafe LZSS()
      {
         this.pWindow = (byte*)VulcanRTFuncs.Functions.MemAlloc(WindowSize);
      }

      public virtual unsafe void Destroy()
      {
         if (this.pWindow != null)
         {
            VulcanRTFuncs.Functions.MemFree(this.pWindow);
            this.pWindow = null;
         }
      }

      public virtual unsafe uint Compress(cIOInputBuffer oInput, cIOOutputBuffer oOutput)
      {
         // the whole source, then the longest earlier match within the window (hash chains on 2 bytes)
         var oSource = new System.IO.MemoryStream();
         while (oInput.FetchData())
         {
            for (uint i = oInput.nPos; i < oInput.nBytesUsed; i++)
               oSource.WriteByte(oInput.pBuffer[i]);
            oInput.nPos = oInput.nBytesUsed;
         }
         byte[] aData = oSource.ToArray();
         int[] aHead = new int[0x10000];
         int[] aPrev = new int[aData.Length];
         for (int i = 0; i < aHead.Length; i++)
            aHead[i] = -1;
         int nCur = 0;
         while (nCur < aData.Length)
         {
            int nBestLen = 0, nBestPos = 0;
            if (nCur + 1 < aData.Length)
            {
               for (int nCand = aHead[aData[nCur] << 8 | aData[nCur + 1]]; nCand >= 0 && nCur - nCand < WindowSize; nCand = aPrev[nCand])
               {
                  int nLen = 0;
                  while (nLen < MaxMatch && nCur + nLen < aData.Length && aData[nCand + nLen] == aData[nCur + nLen])
                     nLen++;
                  if (nLen > nBestLen)
                  {
                     nBestLen = nLen;
                     nBestPos = nCand;
                  }
               }
            }
            int nStep = nBestLen >= 2 ? nBestLen : 1;
            bool lOk = nBestLen >= 2 ? this.PutBits(oOutput, 0, 1) && this.PutBits(oOutput, (uint)((nBestPos & (WindowSize - 1)) << 6 | (nBestLen - 2)), 16)
                                      : this.PutBits(oOutput, 1, 1) && this.PutBits(oOutput, aData[nCur], 8);
            if (!lOk)
               return oOutput.nBytesUsed;
            for (int i = nCur; i < nCur + nStep; i++)
            {
               if (i + 1 < aData.Length)
               {
                  int nKey = aData[i] << 8 | aData[i + 1];
                  aPrev[i] = aHead[nKey];
                  aHead[nKey] = i;
               }
            }
            nCur += nStep;
         }
         oOutput.FlushBuffer();
         return oOutput.nBytesUsed;
      }

      // writes the low nCount bits of nValue, most significant first; false when the output is full
      private unsafe bool PutBits(cIOOutputBuffer oOutput, uint nValue, int nCount)
      {
         for (int i = nCount - 1; i >= 0; i--)
         {
            if (oOutput.nPos >= oOutput.nBufferSize)
               return false;
            byte nMask = (byte)(1 << (int)(oOutput.nBitPos - 1));
            if (((nValue >> i) & 1) != 0)
               oOutput.pBuffer[oOutput.nPos] |= nMask;
            else
               oOutput.pBuffer[oOutput.nPos] &= (byte)~nMask;
            oOutput.nBitPos -= 1;
            if (oOutput.nBitPos == 0)
            {
               oOutput.nPos += 1;
               oOutput.nBitPos = 8;
               if (oOutput.nPos >= oOutput.nBufferSize)
                  oOutput.FlushBuffer();
            }
         }
         return true;
      }
   }

   public class cIOInputBuffer : cIOBuffer
   {
      public cIOInputBuffer(params __Usual[] args) : base(args)
      {
      }

      // a memory buffer holds all its data from the start: the first fetch hands it out, the next ends
      public virtual bool FetchData()
      {
         if (nBytesUsed != 0)
            return false;
         nBytesUsed = nBufferSize;
         return nBytesUsed > 0;
      }
   }

   public class cIOOutputBuffer : cIOBuffer
   {
      public cIOOutputBuffer(params __Usual[] args) : base(args)
      {
      }

      // a memory buffer keeps its bytes where they are: the count used is the position (and a begun byte)
      public virtual bool FlushBuffer()
      {
         nBytesUsed = nPos + (nBitPos < 8 ? 1u : 0u);
         return true;
      }
   }

   public class cIOInputFile : cIOInputBuffer
   {
      protected unsafe void* hFile;

      public unsafe cIOInputFile(params __Usual[] args) : base((__Usual)(IntPtr)VulcanRTFuncs.Functions.MemAlloc(0x1000), (__Usual)0x1000u)
      {
         hFile = VulcanRTFuncs.Functions.FOpen((string)args[0]);
      }

      public override unsafe bool FetchData()
      {
         nBytesUsed = VulcanRTFuncs.Functions.FRead3(hFile, pBuffer, nBufferSize);
         nPos = 0;
         return nBytesUsed > 0 && nBytesUsed != uint.MaxValue;
      }

      public override unsafe void Close()
      {
         VulcanRTFuncs.Functions.FClose(hFile);
         VulcanRTFuncs.Functions.MemFree(pBuffer);
      }
   }

   public partial class cIOOutputFile
   {
      public unsafe cIOOutputFile(params __Usual[] args) : base((__Usual)(IntPtr)VulcanRTFuncs.Functions.MemAlloc(0x1000), (__Usual)0x1000u)
      {
         hFile = VulcanRTFuncs.Functions.FCreate((string)args[0]);
      }

      public override unsafe void Close()
      {
         VulcanRTFuncs.Functions.FClose(hFile);
         VulcanRTFuncs.Functions.MemFree(pBuffer);
      }
   }
}
