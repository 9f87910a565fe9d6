/*
 * Wraps a Win32 combo box by sending the matching CB_ message to hWnd. Members that talk to the
 * control first check for a zero handle; in that case they return false, -1, an empty string, NIL
 * or a value saved by Destroy. An item may carry a value of any usual type, kept in aValues, while
 * the control's item data holds only the 1-based position of that value. AddItem, InsertItem,
 * GetItemValue, CurrentItemValue and DeleteItem must therefore keep that link in step. WM_COMMAND
 * notifications become events on the parent.
 */
namespace CalvaVex.Classmate {
using System;
using System.Runtime.InteropServices;
using Vulcan;
using RT = VulcanRTFuncs.Functions;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public partial class cComboBox : cTextControl {
    private const uint CB_ADDSTRING = 0x0143;
    private const uint CB_DELETESTRING = 0x0144;
    private const uint CB_GETCOUNT = 0x0146;
    private const uint CB_GETCURSEL = 0x0147;
    private const uint CB_GETLBTEXTLEN = 0x0149;
    private const uint CB_INSERTSTRING = 0x014A;
    private const uint CB_RESETCONTENT = 0x014B;
    private const uint CB_FINDSTRING = 0x014C;
    private const uint CB_SELECTSTRING = 0x014D;
    private const uint CB_SETCURSEL = 0x014E;
    private const uint CB_SHOWDROPDOWN = 0x014F;
    private const uint CB_GETITEMDATA = 0x0150;
    private const uint CB_SETITEMDATA = 0x0151;
    private const uint CB_GETDROPPEDSTATE = 0x0157;
    private const uint CB_FINDSTRINGEXACT = 0x0158;
    private const int CB_ERR = -1;

    /// <summary>
    /// Item data n refers to element n here (1-based). Entries are only appended or set to NIL, and
    /// Clear or Destroy empties the array, so stored positions stay valid after deletions.
    /// </summary>
    protected __Array aValues = new __Array();
    /// <summary>
    /// Filled by Destroy; CurrentItem, CurrentItemNo and CurrentItemValue return these while there
    /// is no window handle.
    /// </summary>
    protected string cSaveCurrentItem;
    protected int nSaveCurrentItemNo;
    protected __Usual xSaveCurrentItemValue;
    public bool Modified;
    public cMaskedEdit Edit;

    private const uint CB_GETLBTEXT = 0x0148;

    /// <summary>oOwner, nID, oPoint, oDimension, cText, kStyle, kExStyle</summary>
    public cComboBox(params __Usual[] args) : base(args) {
    }

    protected override string _ClassName {
        get { return "COMBOBOX"; }
    }

    protected override uint _DefaultStyle {
        get { return 0x50210003u; }   // WS_CHILD | WS_VISIBLE | WS_TABSTOP | WS_VSCROLL | CBS_DROPDOWNLIST
    }

    public virtual unsafe string GetItemText(int nItem) {
        if ((IntPtr)hWnd == IntPtr.Zero) return "";
        // The length excludes the terminator, so the buffer gets one extra byte; an index the
        // control rejects gives CB_ERR and then "".
        int nLen = SendMessage(CB_GETLBTEXTLEN, nItem, 0);
        if (nLen == CB_ERR) {
            return "";
        }
        byte* pBuf = (byte*)RT.MemAlloc((uint)nLen + 1);
        SendMessage(CB_GETLBTEXT, nItem, (int)(IntPtr)pBuf);
        string cText = RT.Psz2String((__Psz)(IntPtr)pBuf);
        RT.MemFree(pBuf);
        return cText;
    }

    public override int _ProcessCommandMsg(cEvent oEvent) {
        int i;
        uint nMessageType = RT.HiWord(oEvent.wParam);
        // The high word of wParam is the notification code. Codes 3 and 4 raise a focus change,
        // passing true only for 3; 1 raises a selection, 5 an edit change and 2 a click. Any other
        // code goes to the parent's default handling, and the parent's result is returned.
        switch (nMessageType) {
        case 4:
        case 3:
            i = oParent.OnControlFocusChange(new cControlFocusChangeEvent(new __Usual[] { oEvent, (__Usual)(nMessageType == 3) }));
            break;
        case 1:
            Modified = true;
            i = oParent.OnListBoxSelect(new cControlEvent(new __Usual[] { oEvent }));
            break;
        case 5:
            Modified = true;
            i = oParent.OnEditChange(new cControlEvent(new __Usual[] { oEvent }));
            break;
        case 2:
            i = oParent.OnControlClick(new cControlClickEvent(new __Usual[] { oEvent }));
            break;
        default:
            i = oParent._Default(oEvent);
            break;
        }
        return i;
    }

    public virtual bool Clear() {
        if ((IntPtr)hWnd == IntPtr.Zero) return false;
        // Both values and items go, so positions restart at 1 with the next AddItem.
        RT.ASize(aValues, 0u);
        SendMessage(CB_RESETCONTENT, 0, 0);
        return true;
    }

    public virtual bool FillUsing(__Array aContents) {
        if ((IntPtr)hWnd == IntPtr.Zero) return false;
        // Redraw stays off while all items are added and is turned back on once at the end.
        SuspendRedraw(true);
        Clear();
        __Usual cItem;
        __Usual uRetValue;
        uint i;
        uint n;
        n = RT.ALen(aContents);
        i = 1u;
        while (i <= n) {
            // An element is either a string or an array holding text and then a value. For example
            // {"A", {"B", 5}, {"C"}, 7} adds A and C with NIL, B with 5, and skips 7 because it is
            // not a string.
            cItem = aContents.__GetElement((int)i - 1);
            if (RT.IsArray(cItem)) {
                if (RT.ALen((__Array)cItem) > 1u) {
                    uRetValue = ((__Array)cItem).__GetElement(1);
                    cItem = ((__Array)cItem).__GetElement(0);
                } else {
                    cItem = ((__Array)cItem).__GetElement(0);
                    uRetValue = __Usual._NIL;
                }
            } else {
                uRetValue = __Usual._NIL;
            }
            if (RT.IsString(cItem)) {
                AddItem((string)cItem, uRetValue);
            }
            ++i;
        }
        SuspendRedraw(false);
        return true;
    }

    public virtual unsafe int AddItem(string cItem, __Usual uRetValue) {
        if ((IntPtr)hWnd == IntPtr.Zero) return -1;
        void* ptr;
        int result;
        ptr = (void*)RT.StringAlloc(cItem + "\0");
        result = SendMessage(CB_ADDSTRING, 0, (int)(IntPtr)ptr);
        RT.MemFree(ptr);
        // The control may place the item elsewhere than the end, for example in a sorted list, so
        // the item data is set at the index it returned. The third value added stores 3 at
        // whatever index the control chose.
        if (result != CB_ERR) {
            RT.AAdd(aValues, uRetValue);
            SendMessage(CB_SETITEMDATA, result, (int)RT.ALen(aValues));
        }
        return result;
    }

    public virtual bool ClearSelection() {
        if ((IntPtr)hWnd == IntPtr.Zero) return false;
        SendMessage(CB_SETCURSEL, -1, 0);
        return true;
    }

    public virtual string CurrentItem {
        get {
            if ((IntPtr)hWnd == IntPtr.Zero) {
                return cSaveCurrentItem;
            }
            int i;
            i = CurrentItemNo;
            return GetItemText(i);
        }
        set {
            if ((IntPtr)hWnd == IntPtr.Zero) return;
            // Selects the first item whose text begins with value, searching from the start.
            SearchForString(value, -1);
        }
    }

    public virtual int CurrentItemNo {
        get {
            if ((IntPtr)hWnd == IntPtr.Zero) {
                return nSaveCurrentItemNo;
            }
            return SendMessage(CB_GETCURSEL, 0, 0);
        }
        set {
            if ((IntPtr)hWnd == IntPtr.Zero) return;
            SendMessage(CB_SETCURSEL, value, 0);
        }
    }

    public virtual __Usual CurrentItemValue {
        get {
            if ((IntPtr)hWnd == IntPtr.Zero) {
                return xSaveCurrentItemValue;
            }
            int dwPtr;
            // An index with no item gives CB_ERR and so NIL; otherwise the stored 1-based position
            // picks the value.
            dwPtr = SendMessage(CB_GETITEMDATA, CurrentItemNo, 0);
            if (dwPtr == CB_ERR) {
                return __Usual._NIL;
            } else {
                return aValues.__GetElement(dwPtr - 1);
            }
        }
        set {
            if ((IntPtr)hWnd == IntPtr.Zero) return;
            int i = 0, j;
            __Usual xValue;
            int nType;
            int nCount;
            xValue = value;
            // First finds the earliest aValues entry with the same usual type and an equal value,
            // then the list index whose item data holds that position. With values {10, 20}, the
            // value 20 gives position 2, and the item storing 2 is selected. With no match the
            // selection is cleared.
            nType = (int)RT.UsualType(xValue);
            nCount = (int)RT.ALen(aValues);
            for (j = 1; j <= nCount; j++) {
                if ((int)RT.UsualType(aValues.__GetElement(j - 1)) == nType && aValues.__GetElement(j - 1) == xValue) {
                    i = j;
                    break;
                }
            }
            if (i == 0) {
                CurrentItemNo = -1;
            } else {
                for (j = 0; j < nCount; j++) {
                    if (SendMessage(CB_GETITEMDATA, j, 0) == i) {
                        CurrentItemNo = j;
                        break;
                    }
                }
            }
        }
    }

    public virtual bool DeleteItem(uint nItem) {
        if ((IntPtr)hWnd == IntPtr.Zero) return false;
        int i;
        int n;
        // Read before deleting, because afterwards nItem names the next item or none.
        i = SendMessage(CB_GETITEMDATA, (int)nItem, 0);
        if (i == CB_ERR) {
            return false;
        }
        n = SendMessage(CB_DELETESTRING, (int)nItem, 0);
        if (n == CB_ERR) {
            return false;
        }
        // The slot is set to NIL rather than removed, so other items keep their positions. With
        // values {10, 20}, deleting the item storing 1 leaves {NIL, 20}, and the other item still
        // finds 20 at position 2.
        aValues.__SetElement(__Usual._NIL, i - 1);
        return true;
    }

    public override bool Destroy() {
        // These reads must come before aValues is emptied and the window destroyed, since
        // CurrentItemValue needs both.
        cSaveCurrentItem = CurrentItem;
        nSaveCurrentItemNo = CurrentItemNo;
        xSaveCurrentItemValue = CurrentItemValue;
        RT.ASize(aValues, 0u);
        return base.Destroy();
    }

    public virtual bool DroppedDown {
        get {
            if ((IntPtr)hWnd == IntPtr.Zero) {
                return false;
            }
            return (SendMessage(CB_GETDROPPEDSTATE, 0, 0) != 0);
        }
        set {
            if ((IntPtr)hWnd == IntPtr.Zero) return;
            SendMessage(CB_SHOWDROPDOWN, value ? 1 : 0, 0);
        }
    }

    /// <summary>
    /// Returns the index of an item whose text begins with cFind, searching after nStartAt (-1
    /// searches from the start), or CB_ERR.
    /// </summary>
    public virtual unsafe int FindString(string cFind, int nStartAt) {
        if ((IntPtr)hWnd == IntPtr.Zero) return -1;
        void* ptr;
        int nResult;
        ptr = (void*)RT.StringAlloc(cFind);
        nResult = SendMessage(CB_FINDSTRING, nStartAt, (int)(IntPtr)ptr);
        RT.MemFree(ptr);
        return nResult;
    }

    /// <summary>
    /// Same search, but the item text must match all of cFind.
    /// </summary>
    public virtual unsafe int FindStringExact(string cFind, int nStartAt) {
        if ((IntPtr)hWnd == IntPtr.Zero) return -1;
        void* ptr;
        int nResult;
        ptr = (void*)RT.StringAlloc(cFind);
        nResult = SendMessage(CB_FINDSTRINGEXACT, nStartAt, (int)(IntPtr)ptr);
        RT.MemFree(ptr);
        return nResult;
    }

    public virtual int GetItemTextLength(int nItem) {
        if ((IntPtr)hWnd == IntPtr.Zero) return -1;
        return SendMessage(CB_GETLBTEXTLEN, nItem, 0);
    }

    public virtual __Usual GetItemValue(int nItem) {
        if ((IntPtr)hWnd == IntPtr.Zero) return __Usual._NIL;
        int nIndex;
        nIndex = SendMessage(CB_GETITEMDATA, nItem, 0);
        if (nIndex == CB_ERR) {
            return __Usual._NIL;
        } else {
            return aValues.__GetElement(nIndex - 1);
        }
    }

    public virtual unsafe int InsertItem(string cItem, int nPos, __Usual uRetvalue) {
        if ((IntPtr)hWnd == IntPtr.Zero) return -1;
        void* ptr;
        int result;
        ptr = (void*)RT.StringAlloc(cItem + "\0");
        result = SendMessage(CB_INSERTSTRING, nPos, (int)(IntPtr)ptr);
        RT.MemFree(ptr);
        // As in AddItem, the value is appended only on success, and its position is stored at the
        // index actually returned.
        if (result != CB_ERR) {
            RT.AAdd(aValues, uRetvalue);
            SendMessage(CB_SETITEMDATA, result, (int)RT.ALen(aValues));
        }
        return result;
    }

    public virtual int ItemCount {
        get {
            if ((IntPtr)hWnd == IntPtr.Zero) {
                // -1 here, unlike the 0 of an empty list, means there is no window.
                return -1;
            }
            return SendMessage(CB_GETCOUNT, 0, 0);
        }
    }

    public virtual unsafe int SearchForString(string cItem, int nStartAt) {
        if ((IntPtr)hWnd == IntPtr.Zero) return -1;
        void* ptr;
        int nResult;
        ptr = (void*)RT.StringAlloc(cItem + "\0");
        // Unlike FindString, this also selects the item it finds; it returns that item's index or
        // CB_ERR.
        nResult = SendMessage(CB_SELECTSTRING, nStartAt, (int)(IntPtr)ptr);
        RT.MemFree(ptr);
        return nResult;
    }
}
}
