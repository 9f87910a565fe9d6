/*
 * Loads a cursor from a resource identifier once, in the constructor. SetCursor, Show and Hide
 * then act on that handle, and the write-only Position setter moves the cursor through VeltaTro
 * functions.
 */
#pragma warning disable 1591

#region DEFINES
#define CROSSPLATFORM
#endregion

#region USINGS
using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using static VulcanRTFuncs.Functions;
using PSZ = Vulcan.__Psz;
#endregion

namespace CalvaVex.Classmate
{
  //****  CLASS cPointer
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  public unsafe partial class cPointer
  {
    protected void* hPointer;

    [ClipperCallingConvention(new string[] { "xResourceID" })]
    public cPointer(params __Usual[] args)
    {
      __Usual xResourceID = default(__Usual);
      if (args != null && args.Length > 0)
      {
        xResourceID = args[0];
      }
      cResourceID oRes;

      // An object argument must already be a cResourceID, and a pointer is wrapped with
      // IntPtr.Zero as the second argument. Anything else, including no argument, goes to the
      // one-argument constructor.
      if (IsObject(xResourceID))
      {
        oRes = (cResourceID)__Usual.ToObject(xResourceID);
      }
      else if (IsPtr(xResourceID))
      {
        oRes = new cResourceID(xResourceID, (__Usual)IntPtr.Zero);
      }
      else
      {
        oRes = new cResourceID(xResourceID);
      }

      this.hPointer = VeltaTro.Functions.LoadCursor(oRes.HInstance, (PSZ)oRes.Address);
    }

    public virtual int Hide()
    {
      return VeltaTro.Functions.ShowCursor(false);
    }

    ~cPointer()
    {
      Destroy();
    }

    public virtual bool SetCursor()
    {
      VeltaTro.Functions.SetCursor(this.hPointer);
      return true;
    }

    public virtual void* Handle()
    {
      return this.hPointer;
    }

    public virtual cPoint Position
    {
      set
      {
        VeltaTro.Functions.SetCursorPos(value.X, value.Y);
      }
    }

    public virtual int Show()
    {
      // The cursor is set before it is shown, so Show displays this pointer. Both Show and Hide
      // return ShowCursor's result.
      VeltaTro.Functions.SetCursor(this.hPointer);
      return VeltaTro.Functions.ShowCursor(true);
    }
  }
}
