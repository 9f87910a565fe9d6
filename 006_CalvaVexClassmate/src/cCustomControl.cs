/*
 * A control whose window uses the library's own class and paints itself: OnPaint wraps the drawing
 * in BeginPaint and EndPaint and passes the canvas area to OnDraw. WM_COMMAND from a child control
 * goes to that child's handler. Other commands go to the active context menu, then oMenu, then
 * default handling. The control records focus in lHaveFocus, takes focus on a mouse click and
 * realigns its children on some size changes.
 */
namespace CalvaVex.Classmate {
using System.Runtime.InteropServices;
using Vulcan;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public partial class cCustomControl : cControl {
    protected bool lHaveFocus;

    /// <summary>A custom control is a window of the library's own class, which paints itself (OnPaint, OnDraw).</summary>
    protected override string _ClassName {
        get { return CalvaVex_Classmate_Gui.Functions.__WindowClassName; }
    }

    public override int OnFocusChange(cFocusChangeEvent oEvent) {
        lHaveFocus = oEvent.GotFocus;
        return base.OnFocusChange(oEvent);
    }

    public override int OnCommand(cEvent oEvent) {
        cControl oSubClassedControl;
        // The command's lParam is looked up as a window handle; a match means one of the library's
        // controls sent it.
        oSubClassedControl = (cControl)(object)CalvaVex_Classmate_Gui.Functions.WindowObjectFromHandle(oEvent.lParam);
        if (oSubClassedControl != null) {
            return oSubClassedControl._ProcessCommandMsg(oEvent);
        } else {
            // The first menu that reports true ends handling with 0.
            if (ActiveContextMenu != null && ActiveContextMenu._ProcessCommandMsg(oEvent) == true) {
                return 0;
            }
            if (oMenu != null && oMenu._ProcessCommandMsg(oEvent) == true) {
                return 0;
            }
            return _Default(oEvent);
        }
    }

    public override bool SubClass() {
        return true;
    }

    public override int OnMouseButtonDown(cMouseEvent oEvent) {
        SetFocus();
        return base.OnMouseButtonDown(oEvent);
    }

    public override int OnSize(cSizeEvent oEvent) {
        // Only wParam 0 and 2 realign the children.
        if (oEvent.wParam == 2u || oEvent.wParam == 0u) {
            AlignControls();
        }
        return _Default(oEvent);
    }

    public override int OnPaint(cEvent oEvent) {
        cHDC oHDC;
        cBoundingBox oCanvasArea;
        oHDC = new cHDC(new __Usual[0]);
        oHDC.BeginPaint(this);
        oCanvasArea = CanvasArea;
        OnDraw(oHDC, oCanvasArea);
        oHDC.EndPaint(this);
        return 0;
    }
}
}
