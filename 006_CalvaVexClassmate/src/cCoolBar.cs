/*
 * Wraps a rebar control; most band operations are a single RB_ message to hWnd whose reply is
 * returned or turned into a bool. Layout is driven by WM_SIZE, sent to the bar when it is aligned
 * and to the parent when the bar reports a height change. cCoolBarBandInfo describes one band and
 * copies itself into a REBARBANDINFO struct. It marks in fMask only the fields that were given
 * values, plus a fixed set.
 */
namespace CalvaVex.Classmate {
using System.Runtime.InteropServices;
using Vulcan;
using RT = VulcanRTFuncs.Functions;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public partial class cCoolBar : cToolbar {
    private const uint WM_SIZE = 0x0005;
    private const uint RB_DELETEBAND = 0x0402;
    private const uint RB_GETBANDCOUNT = 0x040C;
    private const uint RB_GETROWCOUNT = 0x040D;
    private const uint RB_GETROWHEIGHT = 0x040E;
    private const uint RB_SETBKCOLOR = 0x0413;
    private const uint RB_GETBKCOLOR = 0x0414;
    private const uint RB_SETTEXTCOLOR = 0x0415;
    private const uint RB_GETTEXTCOLOR = 0x0416;
    private const uint RB_BEGINDRAG = 0x0418;
    private const uint RB_ENDDRAG = 0x0419;
    private const uint RB_DRAGMOVE = 0x041A;
    private const uint RB_GETBARHEIGHT = 0x041B;
    private const uint RB_MINIMIZEBAND = 0x041E;
    private const uint RB_MAXIMIZEBAND = 0x041F;
    private const uint RB_SHOWBAND = 0x0423;
    private const uint RB_MOVEBAND = 0x0427;
    private const uint RBN_HEIGHTCHANGE = 0xFFFFFCC1;
    private const uint RBN_BEGINDRAG = 0xFFFFFCBD;
    private const uint RBN_ENDDRAG = 0xFFFFFCBC;

    protected cImageList oImageList;
    protected __Array aBitmaps;

    public override bool _AutoAlign(cBoundingBox oCanvasArea) {
        // oCanvasArea is not read; the bar is only sent WM_SIZE with zero arguments and true is
        // returned.
        SendMessage(WM_SIZE, 0, 0);
        return true;
    }

    public override int _ProcessNotifyMsg(cControlNotifyEvent oEvent) {
        switch (oEvent.NotifyCode) {
        case RBN_BEGINDRAG:
        case RBN_ENDDRAG:
            // Drag notifications get no handling of their own; they and any other code still reach
            // the base handler below.
            break;
        case RBN_HEIGHTCHANGE:
            // The bar's height has changed, so the parent is sent WM_SIZE to lay out its children
            // again.
            oParent.SendMessage(WM_SIZE, 0, 0);
            break;
        }
        return base._ProcessNotifyMsg(oEvent);
    }

    public virtual bool AddBand(cCoolBarBandInfo oBand) {
        return InsertBand(-1, oBand);
    }

    public virtual int GetRowHeight(int nBand) {
        return SendMessage(RB_GETROWHEIGHT, nBand, 0);
    }

    public virtual void BeginDrag(int nBand, cPoint oPosition) {
        uint dwPosition;
        if (oPosition == null) {
            dwPosition = uint.MaxValue;
        } else {
            // Y goes in the high word and X in the low, each cut to 16 bits. X 10 and Y 20 give
            // (20 << 16) + 10 = 1310730, and X -5 becomes 0xFFFB. A null position sends all bits
            // set instead.
            dwPosition = ((uint)RT.LoWord((uint)oPosition.Y) << 16) + RT.LoWord((uint)oPosition.X);
        }
        SendMessage(RB_BEGINDRAG, nBand, (int)dwPosition);
    }

    public override cColor BackgroundColor {
        get {
            cColor oColor;
            oColor = new cColor(new __Usual[0]);
            // Each read builds a new cColor from the COLORREF the control returns.
            oColor.ColorRef = (uint)SendMessage(RB_GETBKCOLOR, 0, 0);
            return oColor;
        }
        set {
            SendMessage(RB_SETBKCOLOR, 0, (int)value.ColorRef);
        }
    }

    public virtual bool DeleteBand(int nBand) {
        // A nonzero reply counts as success.
        return SendMessage(RB_DELETEBAND, nBand, 0) != 0;
    }

    public virtual void DragMove(cPoint oPosition) {
        uint dwPosition;
        if (oPosition == null) {
            dwPosition = uint.MaxValue;
        } else {
            dwPosition = ((uint)RT.LoWord((uint)oPosition.Y) << 16) + RT.LoWord((uint)oPosition.X);
        }
        SendMessage(RB_DRAGMOVE, 0, (int)dwPosition);
    }

    public virtual int BandCount {
        get {
            return SendMessage(RB_GETBANDCOUNT, 0, 0);
        }
    }

    public virtual void EndDrag() {
        SendMessage(RB_ENDDRAG, 0, 0);
    }

    public virtual int Height {
        get {
            return SendMessage(RB_GETBARHEIGHT, 0, 0);
        }
    }

    public virtual void MaximizeBand(int nBand, int lIdeal) {
        SendMessage(RB_MAXIMIZEBAND, nBand, lIdeal);
    }

    public virtual void MinimizeBand(int nBand) {
        SendMessage(RB_MINIMIZEBAND, nBand, 0);
    }

    public virtual bool MoveBand(int nFrom, int nTo) {
        return SendMessage(RB_MOVEBAND, nFrom, nTo) != 0;
    }

    public virtual int RowCount {
        get {
            return SendMessage(RB_GETROWCOUNT, 0, 0);
        }
    }

    public virtual bool ShowBand(int nBand, bool lShow) {
        return SendMessage(RB_SHOWBAND, nBand, lShow ? 1 : 0) != 0;
    }

    public virtual cColor TextColor {
        get {
            cColor oColor;
            oColor = new cColor(new __Usual[0]);
            oColor.ColorRef = (uint)SendMessage(RB_GETTEXTCOLOR, 0, 0);
            return oColor;
        }
        set {
            SendMessage(RB_SETTEXTCOLOR, 0, (int)value.ColorRef);
        }
    }
}


[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class cCoolBarBandInfo {
    private const uint RBBIM_STYLE = 0x0001;
    private const uint RBBIM_COLORS = 0x0002;
    private const uint RBBIM_TEXT = 0x0004;
    private const uint RBBIM_IMAGE = 0x0008;
    private const uint RBBIM_CHILD = 0x0010;
    private const uint RBBIM_CHILDSIZE = 0x0020;
    private const uint RBBIM_SIZE = 0x0040;
    private const uint RBBIM_BACKGROUND = 0x0080;
    private const uint RBBIM_ID = 0x0100;
    private const uint RBBIM_IDEALSIZE = 0x0200;
    private const uint RBBIM_LPARAM = 0x0400;

    public int ID;
    public string Caption;
    public int Style;
    public cBitmap BackgroundBitmap;
    public int ImageIndex;
    public cColor TextColor;
    public cColor BackgroundColor;
    public cWindow Window;
    public cDimension InitialSize;
    public cDimension MinSize;
    public cDimension MaxSize;
    public int SizeIntegral;
    public int IdealWidth;

    public cCoolBarBandInfo() {
        Caption = "";
    }

    public virtual unsafe void _SetRebarBandInfo(Vulcan.VO._winREBARBANDINFO* sInfo) {
        // cbSize selects the struct layout the control reads: below minor version 71 a fixed 56 is
        // sent, otherwise the full size of the struct as declared.
        if (CalvaVex_Classmate_Function.Functions.CommonControlMinorVersion() < 71) {
            sInfo->cbSize = 56u;
        } else {
            sInfo->cbSize = (uint)sizeof(Vulcan.VO._winREBARBANDINFO);
        }
        // These five bits are always set; the others are added below only when the matching field
        // has a value.
        sInfo->fMask = RBBIM_STYLE | RBBIM_IMAGE | RBBIM_ID | RBBIM_TEXT | RBBIM_LPARAM;
        sInfo->fStyle = (uint)Style;
        sInfo->iImage = ImageIndex;
        sInfo->wID = (uint)ID;
        // lpText points to a buffer allocated here with RT.StringAlloc, and cch is the caption
        // length.
        sInfo->lpText = RT.StringAlloc(Caption);
        sInfo->cch = (uint)Caption.Length;
        if (TextColor == null) {
            sInfo->clrFore = 0u;
        } else {
            // Either color alone sets RBBIM_COLORS, so a band with only TextColor also sends
            // clrBack as 0.
            sInfo->fMask |= RBBIM_COLORS;
            sInfo->clrFore = TextColor.ColorRef;
        }
        if (BackgroundColor == null) {
            sInfo->clrBack = 0u;
        } else {
            sInfo->fMask |= RBBIM_COLORS;
            sInfo->clrBack = BackgroundColor.ColorRef;
        }
        if (Window == null) {
            sInfo->hwndChild = null;
        } else {
            sInfo->fMask |= RBBIM_CHILD;
            sInfo->hwndChild = Window.Handle(0u);
        }
        // Only MinSize sets RBBIM_CHILDSIZE, yet cyChild, cyMaxChild and cyIntegral below are
        // filled from InitialSize, MaxSize and SizeIntegral whatever the mask holds.
        if (MinSize == null) {
            sInfo->cxMinChild = 0u;
            sInfo->cyMinChild = 0u;
        } else {
            sInfo->fMask |= RBBIM_CHILDSIZE;
            sInfo->cxMinChild = (uint)MinSize.Width;
            sInfo->cyMinChild = (uint)MinSize.Height;
        }
        if (InitialSize == null) {
            sInfo->cx = 0u;
            sInfo->cyChild = 0u;
        } else {
            // A width of 0 or less leaves RBBIM_SIZE off and cx at 0, while the height is still
            // copied.
            if (InitialSize.Width > 0) {
                sInfo->fMask |= RBBIM_SIZE;
                sInfo->cx = (uint)InitialSize.Width;
            } else {
                sInfo->cx = 0u;
            }
            sInfo->cyChild = (uint)InitialSize.Height;
        }
        if (MaxSize == null) {
            sInfo->cyMaxChild = 0u;
        } else {
            // Only the height of MaxSize is used.
            sInfo->cyMaxChild = (uint)MaxSize.Height;
        }
        // An IdealWidth of 0 or less sends no ideal width.
        if (IdealWidth > 0) {
            sInfo->fMask |= RBBIM_IDEALSIZE;
            sInfo->cxIdeal = (uint)IdealWidth;
        } else {
            sInfo->cxIdeal = 0u;
        }
        sInfo->cyIntegral = (uint)SizeIntegral;
        if (BackgroundBitmap == null) {
            sInfo->hbmBack = null;
        } else {
            sInfo->fMask |= RBBIM_BACKGROUND;
            sInfo->hbmBack = BackgroundBitmap.Handle();
        }
    }
}
}
