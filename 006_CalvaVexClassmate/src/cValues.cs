/*
 * Small value classes passed as Clipper-style arguments: points, dimensions, ranges, colours and
 * resources. Each has a constructor taking a params array of __Usual and an implicit conversion to
 * __Usual, so it can go wherever a usual is expected. cColor packs its channels into one COLORREF
 * number. cResourceID turns a name or number into the pointer that Win32 resource calls take, and
 * also holds the module instance.
 */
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
  //****  CLASS cPoint
  /// <summary>A point in pixels (client or screen coordinates, origin top left).</summary>
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  public partial class cPoint
  {
    public int X;
    public int Y;

    [ClipperCallingConvention(new string[] { "nX", "nY" })]
    public cPoint(params __Usual[] args)
    {
      // A missing or NIL argument leaves its field at zero: cPoint(NIL, 5) gives X 0 and Y 5.
      if (args != null && args.Length > 0 && !IsNil(args[0])) X = (int)args[0];
      if (args != null && args.Length > 1 && !IsNil(args[1])) Y = (int)args[1];
    }

    public static implicit operator __Usual(cPoint o) { return __Usual.op_Implicit(o); }
  }

  //****  CLASS cDimension
  /// <summary>A width and a height in pixels.</summary>
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  public partial class cDimension
  {
    public int Width;
    public int Height;

    [ClipperCallingConvention(new string[] { "nWidth", "nHeight" })]
    public cDimension(params __Usual[] args)
    {
      if (args != null && args.Length > 0 && !IsNil(args[0])) Width = (int)args[0];
      if (args != null && args.Length > 1 && !IsNil(args[1])) Height = (int)args[1];
    }

    public static implicit operator __Usual(cDimension o) { return __Usual.op_Implicit(o); }
  }

  //****  CLASS cRange
  /// <summary>A range of whole numbers (scroll bars, sliders, spinners, drag limits).</summary>
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  public partial class cRange
  {
    public int Min;
    public int Max;

    [ClipperCallingConvention(new string[] { "nMin", "nMax" })]
    public cRange(params __Usual[] args)
    {
      // No order is enforced, so Min may be greater than Max.
      if (args != null && args.Length > 0 && !IsNil(args[0])) Min = (int)args[0];
      if (args != null && args.Length > 1 && !IsNil(args[1])) Max = (int)args[1];
    }

    public static implicit operator __Usual(cRange o) { return __Usual.op_Implicit(o); }
  }

  //****  CLASS cColor
  /// <summary>An RGB colour: (nRed, nGreen, nBlue), or one number that is a COLORREF already.</summary>
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  public partial class cColor
  {
    protected uint dwColorRef;

    [ClipperCallingConvention(new string[] { "nRed", "nGreen", "nBlue" })]
    public cColor(params __Usual[] args)
    {
      // No arguments, or a NIL first one, leave dwColorRef at zero, which is black.
      if (args == null || args.Length == 0 || IsNil(args[0]))
      {
        return;
      }
      // With a second argument, the values are channels, each masked to one byte; a missing or NIL
      // blue counts as zero.
      if (args.Length > 1 && !IsNil(args[1]))
      {
        uint r = (uint)args[0] & 0xFF, g = (uint)args[1] & 0xFF, b = args.Length > 2 && !IsNil(args[2]) ? (uint)args[2] & 0xFF : 0;
        // Red goes in the low byte: (255, 128, 0) gives 0xFF | 0x8000 = 0x0080FF.
        dwColorRef = r | (g << 8) | (b << 16);
      }
      else if (IsObject(args[0]) && __Usual.ToObject(args[0]) is cColor oColor)
      {
        // A single cColor argument gives a copy of its colour value.
        dwColorRef = oColor.ColorRef;
      }
      else
      {
        dwColorRef = (uint)args[0];
      }
    }

    public virtual uint ColorRef
    {
      get { return dwColorRef; }
      set { dwColorRef = value; }
    }

    public virtual uint Red
    {
      get { return dwColorRef & 0xFF; }
      // Each channel setter keeps only the other two channels' bytes, so bits above the blue byte
      // are cleared; Red = 0x1FF stores 0xFF.
      set { dwColorRef = (dwColorRef & 0xFFFF00) | (value & 0xFF); }
    }

    public virtual uint Green
    {
      get { return (dwColorRef >> 8) & 0xFF; }
      set { dwColorRef = (dwColorRef & 0xFF00FF) | ((value & 0xFF) << 8); }
    }

    public virtual uint Blue
    {
      get { return (dwColorRef >> 16) & 0xFF; }
      set { dwColorRef = (dwColorRef & 0x00FFFF) | ((value & 0xFF) << 16); }
    }

    public static implicit operator __Usual(cColor o) { return __Usual.op_Implicit(o); }
  }

  //****  CLASS cResourceID
  /// <summary>A resource: its name or number and the module that holds it.</summary>
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  public unsafe partial class cResourceID
  {
    protected IntPtr pAddress;
    protected void* hInst;
    protected __Usual ID;

    [ClipperCallingConvention(new string[] { "xID", "hInst" })]
    public cResourceID(params __Usual[] args)
    {
      __Usual xID = args != null && args.Length > 0 ? args[0] : default(__Usual);
      __Usual xInst = args != null && args.Length > 1 ? args[1] : default(__Usual);
      // ID keeps the argument as given; the finalizer checks it to know whether pAddress was
      // allocated here.
      ID = xID;
      if (IsString(xID))
      {
        // The name is copied into unmanaged ANSI memory, which the finalizer frees.
        pAddress = Marshal.StringToHGlobalAnsi((string)xID);
      }
      else if (IsPtr(xID))
      {
        pAddress = (IntPtr)xID;
      }
      else if (IsNumeric(xID))
      {
        // The number is cut to 16 bits: 70000 becomes 4464 (70000 - 65536).
        pAddress = (IntPtr)(int)(ushort)(int)xID;             // MAKEINTRESOURCE
      }
      if (IsPtr(xInst) || IsNumeric(xInst))
      {
        hInst = (void*)xInst;
      }
      else
      {
        // Without a pointer or number, the module holding cResourceID serves as the instance.
        hInst = (void*)Marshal.GetHINSTANCE(typeof(cResourceID).Module);
      }
    }

    ~cResourceID()
    {
      // Only a string ID owns its memory; a pointer or numeric address is left as it is.
      if (IsString(ID) && pAddress != IntPtr.Zero)
      {
        Marshal.FreeHGlobal(pAddress);
      }
    }

    /// <summary>The name (a string in memory) or the number (MAKEINTRESOURCE) that Win32 calls take.</summary>
    public virtual IntPtr Address
    {
      get { return pAddress; }
    }

    public virtual void* HInstance
    {
      get { return hInst; }
    }

    public static implicit operator __Usual(cResourceID o) { return __Usual.op_Implicit(o); }
  }
}
