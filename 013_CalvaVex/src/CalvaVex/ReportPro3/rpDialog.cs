using System;
using System.Linq;
using CalvaVex.Classmate;
using Vulcan;
using Vulcan.VO;
using static CalvaVex_Classmate_Gui.Functions;
using static CalvaVex_Classmate_Function.Functions;
using static PririZa.Functions;
using static VulcanRTFuncs.Functions;

using cString = global::System.String;
using cDate = global::System.DateTime;


namespace CalvaVex.ReportPro3
{
#region Class Declaration
public partial class rpDialog : cDialog
{   
    protected int
        nCBFormat;

    protected bool
        lGoodDrag;

    protected int nHelpID;
    protected cString cHelpTopic;
    
    
    public virtual void CancelBtn()
    {
        EndDialog(0);
    }


    public virtual void OkBtn()
    {
        EndDialog(1);
    }

    public virtual void CloseBtn()
    {
        EndDialog(0);
    }

#region OnHelp
    public override int OnHelp(cEvent oEvent)
    {
        HelpShowTopic(this, WorkDir() + "rp300.HLP", cHelpTopic);
        return 1; // handled
    }
#endregion OnHelp

    public virtual void DragScrollListBox(cListBox oLB, cPoint oPoint)
    { 
    // Drag the listbox up or down one line when the drag pointer reaches either end
        cBoundingBox oBB;
        oBB = oLB.WindowArea;
        // outside of the left or right boundraries of the listbox we don't care
        if (oPoint.X >= oBB.Left && oPoint.X <= oBB.Right)
        {
            if (oPoint.Y < oBB.Top && oPoint.Y > oBB.Top - 15)
            { 
    // Drag listbox up one item
                oLB.TopItemNo = oLB.TopItemNo - 1;
            }
            else
            {
                if (oPoint.Y > oBB.Bottom && oPoint.Y < oBB.Bottom + 15)
                { 
    // Drag listbox down one item
                    oLB.TopItemNo = oLB.TopItemNo + 1;
                }
            }
        }
    }

    public virtual void DropInListBox(cListBox oLB, int nInsert, cString cText, __Usual xValue, int nDelete)
    {
        int nTopItemNo;
        nTopItemNo = (int)oLB.TopItemNo;


        if (nDelete > -1)
        { 
    // Only delete item if dragging from this listbox
            if (nDelete < nInsert)
            {
                --nInsert;
            }
            oLB.DeleteItem((uint)nDelete);
        }
        oLB.InsertItem(cText, nInsert, xValue);
        if (nInsert < 0)
        { 
    // Make it the current item if adding at the end of the listbox
            oLB.CurrentItemNo = oLB.ItemCount - 1;
        }
        else
        { 
    // Make it the current item
            oLB.CurrentItemNo = nInsert;
        }
        oLB.TopItemNo = nTopItemNo;
    }

    public override int OnCommand(cEvent oEvent)
    {
        if (oEvent.wParam == 0 + 2 && ActiveContextMenu == null)     // item 2 of a context menu is no Cancel
        {
            CancelBtn();
        }
        return base.OnCommand(oEvent);
    }
}
#endregion Class Declaration
}
