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
  //****  CLASS cImageList
  /// <summary>An image list (HIMAGELIST) of images of one size, which list views, tree views, tabs, headers
  /// and the drag of split bars take.</summary>
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  public unsafe partial class cImageList
  {
    private const uint ILC_COLOR24 = 0x18;
    private const uint ILC_MASK = 0x1;

    protected void* hImageList;
    protected cPoint oDragHotSpot;
    protected void* hDragWindow;

    /// <summary>An empty list for nImages images (it grows as needed) of the size oDimension.</summary>
    [ClipperCallingConvention(new string[] { "nImages", "oDimension" })]
    public cImageList(params __Usual[] args)
    {
      __Usual nImages = args != null && args.Length > 0 ? args[0] : default(__Usual);
      __Usual uDimension = args != null && args.Length > 1 ? args[1] : default(__Usual);
      Default(ref nImages, (__Usual)1);
      cDimension oDimension = IsObject(uDimension) ? (cDimension)__Usual.ToObject(uDimension) : new cDimension(16, 16);
      hImageList = VeltaTro.Functions.ImageList_Create(oDimension.Width, oDimension.Height, ILC_COLOR24 | ILC_MASK, (int)nImages, (int)nImages);
      oDragHotSpot = new cPoint(0, 0);
    }

    ~cImageList()
    {
      Destroy();
    }

    public virtual void* Handle()
    {
      return hImageList;
    }

    /// <summary>Adds the image of a bitmap; its index in the list (from 0), -1 if it was not added.</summary>
    public virtual int Add(cBitmap oBitmap)
    {
      return VeltaTro.Functions.ImageList_Add(hImageList, oBitmap.Handle(), null);
    }

    public virtual int ImageCount
    {
      get { return VeltaTro.Functions.ImageList_GetImageCount(hImageList); }
    }

    /// <summary>The point of a dragged image that follows the mouse.</summary>
    public virtual cPoint DragHotSpot
    {
      get { return oDragHotSpot; }
      set { oDragHotSpot = value; }
    }

    public virtual bool BeginDrag(int nImage)
    {
      return VeltaTro.Functions.ImageList_BeginDrag(hImageList, nImage, oDragHotSpot.X, oDragHotSpot.Y);
    }

    /// <summary>Shows the dragged image in oWindow at oPoint (window coordinates) and locks the window.</summary>
    public virtual bool DragEnter(cWindow oWindow, cPoint oPoint)
    {
      hDragWindow = oWindow == null ? null : oWindow.Handle(0u);
      return VeltaTro.Functions.ImageList_DragEnter(hDragWindow, oPoint.X, oPoint.Y);
    }

    public virtual bool DragMove(cPoint oPoint)
    {
      return VeltaTro.Functions.ImageList_DragMove(oPoint.X, oPoint.Y);
    }

    public virtual bool DragLeave()
    {
      return VeltaTro.Functions.ImageList_DragLeave(hDragWindow);
    }

    public virtual bool EndDrag()
    {
      VeltaTro.Functions.ImageList_EndDrag();
      hDragWindow = null;
      return true;
    }

    public virtual bool Destroy()
    {
      if (hImageList != null)
      {
        VeltaTro.Functions.ImageList_Destroy(hImageList);
        hImageList = null;
      }
      return true;
    }

    public static implicit operator __Usual(cImageList o) { return __Usual.op_Implicit(o); }
  }
}
