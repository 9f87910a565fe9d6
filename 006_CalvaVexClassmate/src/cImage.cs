/*
 * Holds a native image pointer and loads it from a code block. LoadFromCodeBlock runs Destroy,
 * evaluates the block with no arguments and passes a string result to LoadFromDynaString. It
 * returns false for a NIL block or a non-string result.
 */
#pragma warning disable 1591

#region DEFINES
#define CROSSPLATFORM
#endregion

#region USINGS
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using static VulcanRTFuncs.Functions;
using static CalvaVex_Classmate_Gui.Functions;
#endregion

namespace CalvaVex.Classmate
{
  //****  CLASS cImage
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  public unsafe partial class cImage
  {
    protected void* pBMP;

    public cImage()
    {
      cu();
      pBMP = null;
    }

    ~cImage()
    {
      Destroy();
    }

    public virtual void* Handle()
    {
      return pBMP;
    }

    public virtual bool LoadFromCodeBlock(__Usual bBlk)
    {
      this.Destroy();
      if (IsNil(bBlk))
      {
        return false;
      }
      else
      {
        __Usual uRet = __Usual._NIL;
        // The finally clause pairs ExitBeginSequence with EnterBeginSequence even when Eval
        // throws, and the exception still propagates.
        CompilerServices.EnterBeginSequence();
        try
        {
          uRet = Eval(bBlk, new __Usual[0]);
        }
        finally
        {
          CompilerServices.ExitBeginSequence();
        }
        if (IsString(uRet))
        {
          return this.LoadFromDynaString((string)uRet);
        }
        else
        {
          return false;
        }
      }
    }
  }
}
