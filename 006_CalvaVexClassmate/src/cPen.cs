/*
 * Describes a pen either by a stock ID or by colour, style and thickness, taken from up to three
 * optional arguments. The constructor only fills these fields.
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
#endregion

namespace CalvaVex.Classmate
{
  //****  CLASS cPen
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  public unsafe partial class cPen
  {
    protected void* hPen;
    public int StockID;
    public int Style;
    public int Thickness;
    public uint RGBColor;

    [ClipperCallingConvention(new string[] { "xColor", "nStyle", "nThickness" })]
    public cPen(params __Usual[] args)
    {
      __Usual xColor = default(__Usual);
      __Usual nStyle = default(__Usual);
      __Usual nThickness = default(__Usual);
      cColor oColor;
      if (args != null && args.Length > 0)
      {
        xColor = args[0];
        if (args.Length > 1)
        {
          nStyle = args[1];
          if (args.Length > 2)
          {
            nThickness = args[2];
          }
        }
      }

      // Only a positive number selects a stock pen, so cPen(5) gives StockID 5, while cPen(0) or a
      // negative number falls through to the default below.
      if (IsNumeric(xColor) && xColor > (__Usual)0)
      {
        this.StockID = (int)xColor;
      }
      else
      {
        if (IsObject(xColor))
        {
          // A custom pen uses StockID -1, and a missing style or thickness defaults to 0. An
          // object that is not a cColor throws on the cast.
          Default(ref nStyle, (__Usual)0);
          Default(ref nThickness, (__Usual)0);
          oColor = (cColor)__Usual.ToObject(xColor);
          this.StockID = -1;
          this.Style = (int)nStyle;
          this.Thickness = (int)nThickness;
          this.RGBColor = oColor.ColorRef;
        }
        else
        {
          // black stock pen
          this.StockID = 7;
        }
      }
    }

    ~cPen()
    {
      Destroy();
    }
  }
}
