/*
 * Makes the combo box an extended one whose items can show images. AddItem and InsertItem both
 * route through InsertItemEx, which sends CBEM_INSERTITEMA with the text, image indexes and
 * indent. In lParam it stores the 1-based aValues position of the item's value. _GetlParam reads
 * that position back, and GetItemValue, CurrentItemValue and DeleteItem use it in place of the
 * base class's item-data messages.
 */
namespace CalvaVex.Classmate {
using System;
using System.Runtime.InteropServices;
using Vulcan;
using RT = VulcanRTFuncs.Functions;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public partial class cComboBoxEx : cComboBox {
    private const uint CBEM_SETIMAGELIST = 0x0402;
    private const uint CBEM_GETEXTENDEDSTYLE = 0x0409;
    private const uint CBEM_SETEXTENDEDSTYLE = 0x040E;
    private const uint CBEM_DELETEITEM = 0x0144;
    private const int CB_ERR = -1;

    /// <summary>
    /// Held so the ImageList getter can return it; Destroy drops it.
    /// </summary>
    protected cImageList oImageList;

    private const uint CBEM_INSERTITEMA = 0x0401;
    private const uint CBEM_GETITEMA = 0x0404;
    private const uint CBEIF_TEXT = 0x01, CBEIF_IMAGE = 0x02, CBEIF_SELECTEDIMAGE = 0x04, CBEIF_OVERLAY = 0x08, CBEIF_INDENT = 0x10, CBEIF_LPARAM = 0x20;

    /// <summary>Inserts an item with its images and value before nPos (-1: at the end); returns its index.</summary>
    public virtual unsafe int InsertItemEx(string cItem, int nPos, int nImage, int nSelectedImage, int nOverlay, int nIndent, __Usual uRetValue) {
        if ((IntPtr)hWnd == IntPtr.Zero) return -1;
        _winCOMBOBOXEXITEM* pItem = (_winCOMBOBOXEXITEM*)RT.MemAlloc((uint)sizeof(_winCOMBOBOXEXITEM));
        void* ptr = (void*)RT.StringAlloc(cItem + "\0");
        // Appended first so that ALen(aValues) below is already the new value's 1-based position.
        RT.AAdd(aValues, uRetValue);
        // A negative image index leaves out its mask bit, so -1 means no image. For example,
        // nImage 2 with the other two at -1 gives TEXT, INDENT, LPARAM and IMAGE only.
        pItem->mask = CBEIF_TEXT | CBEIF_INDENT | CBEIF_LPARAM | (nImage >= 0 ? CBEIF_IMAGE : 0) | (nSelectedImage >= 0 ? CBEIF_SELECTEDIMAGE : 0) | (nOverlay >= 0 ? CBEIF_OVERLAY : 0);
        pItem->iItem = nPos;
        pItem->pszText = new __Psz((IntPtr)ptr);
        pItem->iImage = nImage;
        pItem->iSelectedImage = nSelectedImage;
        pItem->iOverlay = nOverlay;
        pItem->iIndent = nIndent;
        pItem->lParam = (int)RT.ALen(aValues);
        // nPos -1 appends. The reply is the new index or -1, and both buffers are freed once the
        // message returns.
        int result = SendMessage(CBEM_INSERTITEMA, 0, (int)(IntPtr)pItem);
        RT.MemFree(ptr);
        RT.MemFree(pItem);
        return result;
    }

    /// <summary>The item's data: the (1-based) position of its value in aValues; 0: none.</summary>
    protected virtual unsafe int _GetlParam(uint nItem) {
        _winCOMBOBOXEXITEM* pItem = (_winCOMBOBOXEXITEM*)RT.MemAlloc((uint)sizeof(_winCOMBOBOXEXITEM));
        // Only lParam is requested. A failed request yields 0, which no stored position equals
        // because positions start at 1.
        pItem->mask = CBEIF_LPARAM;
        pItem->iItem = (int)nItem;
        int nRet = SendMessage(CBEM_GETITEMA, 0, (int)(IntPtr)pItem) != 0 ? pItem->lParam : 0;
        RT.MemFree(pItem);
        return nRet;
    }

    public virtual unsafe cImageList ImageList {
        get {
            return oImageList;
        }
        set {
            oImageList = value;
            SendMessage(CBEM_SETIMAGELIST, 0, (int)(IntPtr)value.Handle());
        }
    }

    public override int AddItem(string cItem, __Usual uRetValue) {
        // Plain items get no images (-1) and no indent.
        return AddItemEx(cItem, -1, -1, -1, 0, uRetValue);
    }

    public virtual uint ExtendedComboBoxStyle {
        get {
            return (uint)SendMessage(CBEM_GETEXTENDEDSTYLE, 0, 0);
        }
        set {
            SendMessage(CBEM_SETEXTENDEDSTYLE, 0, (int)value);
        }
    }

    public virtual int AddItemEx(string cItem, int nImage, int nSelectedImage, int nOverlay, int nIndent, __Usual uRetValue) {
        return InsertItemEx(cItem, -1, nImage, nSelectedImage, nOverlay, nIndent, uRetValue);
    }

    public override __Usual CurrentItemValue {
        get {
            if ((IntPtr)hWnd == IntPtr.Zero) {
                return xSaveCurrentItemValue;
            }
            return GetItemValue(CurrentItemNo);
        }
        set {
            if ((IntPtr)hWnd == IntPtr.Zero) return;
            int i = 0, j;
            __Usual xValue;
            int nType;
            int nCount;
            xValue = value;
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
                    // Same search as the base class, but each item's position is read from its
                    // lParam.
                    if (_GetlParam((uint)j) == i) {
                        CurrentItemNo = j;
                        break;
                    }
                }
            }
        }
    }

    public override bool DeleteItem(uint nItem) {
        if ((IntPtr)hWnd == IntPtr.Zero) return false;
        int i;
        int n;
        // Read before deletion, while nItem still names the item.
        i = _GetlParam(nItem);
        n = SendMessage(CBEM_DELETEITEM, (int)nItem, 0);
        if (n == CB_ERR) {
            return false;
        }
        aValues.__SetElement(__Usual._NIL, i - 1);
        return true;
    }

    public override bool Destroy() {
        oImageList = null;
        return base.Destroy();
    }

    public override __Usual GetItemValue(int nItem) {
        if ((IntPtr)hWnd == IntPtr.Zero) return __Usual._NIL;
        int nIndex;
        nIndex = _GetlParam((uint)nItem);
        // 0 from _GetlParam means no item at nItem, which includes -1 when nothing is selected.
        if (nIndex > 0) {
            return aValues.__GetElement(nIndex - 1);
        } else {
            return __Usual._NIL;
        }
    }

    public override int InsertItem(string cItem, int nPos, __Usual uRetvalue) {
        return InsertItemEx(cItem, nPos, -1, -1, -1, 0, uRetvalue);
    }
}
}
