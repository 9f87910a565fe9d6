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
  //****  CLASS cBoundingBox
  /// <summary>A rectangle given by its four edges (origin top left, so Top is above Bottom when
  /// the box is normal). Left/Top/Right/Bottom are kept as set: a box spanned by a mouse drag
  /// may be reversed; the Abs* members and Normalize give the ordered edges.</summary>
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  public unsafe partial class cBoundingBox
  {
    public int Left;
    public int Top;
    public int Right;
    public int Bottom;

    /// <summary>(), (oOrigin, oSize) or (nLeft, nTop, nRight, nBottom).</summary>
    [ClipperCallingConvention(new string[] { "xOrigin", "xSize", "nRight", "nBottom" })]
    public cBoundingBox(params __Usual[] args)
    {
      if (args == null || args.Length == 0)
      {
        return;
      }
      if (args.Length >= 4)
      {
        Set(args[0], args[1], args[2], args[3]);
        return;
      }
      if (IsObject(args[0]) && __Usual.ToObject(args[0]) is cPoint oOrigin)
      {
        Left = Right = oOrigin.X;
        Top = Bottom = oOrigin.Y;
      }
      if (args.Length > 1 && IsObject(args[1]) && __Usual.ToObject(args[1]) is cDimension oSize)
      {
        Right = Left + oSize.Width;
        Bottom = Top + oSize.Height;
      }
    }

    public cBoundingBox(cPoint oOrigin, cDimension oSize)
    {
      Left = Right = oOrigin.X;
      Top = Bottom = oOrigin.Y;
      Right += oSize.Width;
      Bottom += oSize.Height;
    }

    public static implicit operator __Usual(cBoundingBox o) { return __Usual.op_Implicit(o); }

    /// <summary>Sets the four edges as given.</summary>
    public virtual cBoundingBox Set(int nLeft, int nTop, int nRight, int nBottom)
    {
      Left = nLeft;
      Top = nTop;
      Right = nRight;
      Bottom = nBottom;
      return this;
    }

    public virtual int Width
    {
      get { return Right - Left; }
      set { Right = Left + value; }
    }

    public virtual int Height
    {
      get { return Bottom - Top; }
      set { Bottom = Top + value; }
    }

    public virtual cPoint Origin
    {
      get { return new cPoint(Left, Top); }
    }

    /// <summary>Width and height; setting it moves the right and bottom edges.</summary>
    public virtual cDimension Size
    {
      get { return new cDimension(Width, Height); }
      set
      {
        Width = value.Width;
        Height = value.Height;
      }
    }

    /// <summary>The left edge whichever way the box runs; setting it moves that edge.</summary>
    public virtual int AbsLeft
    {
      get { return Math.Min(Left, Right); }
      set { if (Left <= Right) Left = value; else Right = value; }
    }

    public virtual int AbsRight
    {
      get { return Math.Max(Left, Right); }
      set { if (Left <= Right) Right = value; else Left = value; }
    }

    public virtual int AbsTop
    {
      get { return Math.Min(Top, Bottom); }
      set { if (Top <= Bottom) Top = value; else Bottom = value; }
    }

    public virtual int AbsBottom
    {
      get { return Math.Max(Top, Bottom); }
      set { if (Top <= Bottom) Bottom = value; else Top = value; }
    }

    /// <summary>The width whichever way the box runs; setting it moves the right edge.</summary>
    public virtual int AbsWidth
    {
      get { return Math.Abs(Right - Left); }
      set { AbsRight = AbsLeft + value; }
    }

    /// <summary>The height whichever way the box runs; setting it moves the bottom edge.</summary>
    public virtual int AbsHeight
    {
      get { return Math.Abs(Bottom - Top); }
      set { AbsBottom = AbsTop + value; }
    }

    /// <summary>Orders the edges: Left &lt;= Right and Top &lt;= Bottom.</summary>
    public virtual cBoundingBox Normalize()
    {
      return Set(AbsLeft, AbsTop, AbsRight, AbsBottom);
    }

    /// <summary>Grows this box to the smallest box holding both (ordered edges).</summary>
    public virtual cBoundingBox Join(cBoundingBox oBox)
    {
      if (oBox != null)
      {
        Set(Math.Min(AbsLeft, oBox.AbsLeft), Math.Min(AbsTop, oBox.AbsTop), Math.Max(AbsRight, oBox.AbsRight), Math.Max(AbsBottom, oBox.AbsBottom));
      }
      return this;
    }

    /// <summary>True if the point lies on or within the edges as they are set.</summary>
    public virtual bool PointInside(cPoint oPoint)
    {
      return oPoint.X >= Left && oPoint.X <= Right && oPoint.Y >= Top && oPoint.Y <= Bottom;
    }

    /// <summary>True if the point lies on or within the box, whichever way its edges run.</summary>
    public virtual bool AbsPointInside(cPoint oPoint)
    {
      return oPoint.X >= AbsLeft && oPoint.X <= AbsRight && oPoint.Y >= AbsTop && oPoint.Y <= AbsBottom;
    }

    public virtual object Clone()
    {
      return new cBoundingBox().Set(Left, Top, Right, Bottom);
    }

    /// <summary>Fills a Win32 RECT with the edges.</summary>
    public virtual void GetRect(_winRECT* sRect)
    {
      sRect->left = Left;
      sRect->top = Top;
      sRect->right = Right;
      sRect->bottom = Bottom;
    }
  }
}
