/*
 * These static methods rebuild SDK header macros. Each control helper for list views, tree views,
 * tabs, headers and animation packs its arguments into a single SendMessage call and, where it
 * returns a value, turns the reply into a bool (non-zero), a number or an item handle. Pointer
 * arguments travel in the int lParam through unchecked casts, which keep only their low 32 bits.
 * The bit helpers build and split packed LCID, language, color, ROP and lParam values with shifts
 * and masks. The thin wrappers forward to a full API with fixed extra arguments. Methods taking
 * params __Usual[] read their positional arguments through GetArg.
 */
using System;
using System.Runtime.InteropServices;
using VulcanRTFuncs;
using Vulcan;
using Vulcan.Internal;
using VO = Vulcan.VO;

namespace VeltaTro
{
    public sealed partial class Functions
    {
        /// <summary>
        /// Takes the argument at index. A null array, or one with no slot at index, yields
        /// default(__Usual), so a caller that omits trailing arguments gets the default instead of
        /// an exception.
        /// </summary>
        private static __Usual GetArg(__Usual[] args, int index)
        {
            return (args != null && args.Length > index) ? args[index] : default(__Usual);
        }

        /// <summary>
        /// Message 4123 (0x101B) inserts the column that pcol describes at position iCol. The reply
        /// is the new column's index, or -1 on failure.
        /// </summary>
        public static unsafe int ListView_InsertColumn(void* hwnd, int iCol, VO._winLV_COLUMN* pcol)
        {
            int result = SendMessage(hwnd, 4123u, (uint)iCol, unchecked((int)pcol));
            return result;
        }

        /// <summary>
        /// wParam carries the column index and lParam is unused; non-zero means the column was
        /// removed.
        /// </summary>
        public static unsafe bool ListView_DeleteColumn(void* hwnd, int iCol)
        {
            bool result = SendMessage(hwnd, 4124u, (uint)iCol, 0) != 0;
            return result;
        }

        /// <summary>
        /// The reply is the width of column iCol in pixels.
        /// </summary>
        public static unsafe int ListView_GetColumnWidth(void* hwnd, int iCol)
        {
            int result = SendMessage(hwnd, 4125u, (uint)iCol, 0);
            return result;
        }

        /// <summary>
        /// The int reply is cast to uint, so a color with the top bit set keeps all 32 bits.
        /// </summary>
        public static unsafe uint ListView_GetTextBkColor(void* hwnd)
        {
            uint result = (uint)SendMessage(hwnd, 4133u, 0u, 0);
            return result;
        }

        public static unsafe bool ListView_SetTextBkColor(void* hwnd, uint clrTextBk)
        {
            bool result = SendMessage(hwnd, 4134u, 0u, (int)clrTextBk) != 0;
            return result;
        }

        /// <summary>
        /// The reply is how many items fit in the visible area of the list.
        /// </summary>
        public static unsafe int ListView_GetCountPerPage(void* hwndLV)
        {
            int result = SendMessage(hwndLV, 4136u, 0u, 0);
            return result;
        }

        /// <summary>
        /// wParam carries item index i; non-zero means success.
        /// </summary>
        public static unsafe bool ListView_Update(void* hwndLV, uint i)
        {
            bool result = SendMessage(hwndLV, 4138u, i, 0) != 0;
            return result;
        }

        /// <summary>
        /// mask travels as lParam and limits which state bits come back.
        /// </summary>
        public static unsafe uint ListView_GetItemState(void* hwndLV, uint i, int mask)
        {
            uint result = (uint)SendMessage(hwndLV, 4140u, i, mask);
            return result;
        }

        /// <summary>
        /// wParam carries cItems and lParam is 0; no reply is returned. The checked conversion of
        /// zero cannot throw.
        /// </summary>
        public static unsafe void ListView_SetItemCount(void* hwndLV, uint cItems)
        {
            SendMessage(hwndLV, 4143u, cItems, checked((int)(IntPtr)0L));
        }

        public static unsafe uint ListView_GetSelectedCount(void* hwndLV)
        {
            uint result = (uint)SendMessage(hwndLV, 4146u, 0u, 0);
            return result;
        }

        /// <summary>
        /// lpsz is a buffer owned by the caller, and the control fills it with the current
        /// incremental search text.
        /// </summary>
        public static unsafe bool ListView_GetISearchString(void* hwndLV, __Psz lpsz)
        {
            bool result = SendMessage(hwndLV, 4148u, 0u, unchecked((int)lpsz)) != 0;
            return result;
        }

        /// <summary>
        /// Message 4352 (0x1100) inserts the item that lpis describes. The reply, turned back into
        /// a pointer, is the new item's handle, or null on failure.
        /// </summary>
        public static unsafe void* TreeView_InsertItem(void* hwnd, VO._winTV_INSERTSTRUCT* lpis)
        {
            void* result = (void*)SendMessage(hwnd, 4352u, 0u, unchecked((int)lpis));
            return result;
        }

        /// <summary>
        /// unchecked turns 4294901760 into -65536 (0xFFFF0000), the root item value TVI_ROOT, so
        /// every item under the root is deleted.
        /// </summary>
        public static unsafe bool TreeView_DeleteAllItems(void* hwnd)
        {
            bool result = SendMessage(hwnd, 4353u, 0u, unchecked((int)4294901760u)) != 0;
            return result;
        }

        /// <summary>
        /// _code, the expand action, goes in wParam, and the item handle goes in lParam.
        /// </summary>
        public static unsafe bool TreeView_Expand(void* hwnd, void* hitem, uint _code)
        {
            bool result = SendMessage(hwnd, 4354u, _code, unchecked((int)hitem)) != 0;
            return result;
        }

        /// <summary>
        /// The reply is the total number of items in the tree.
        /// </summary>
        public static unsafe uint TreeView_GetCount(void* hwnd)
        {
            uint result = (uint)SendMessage(hwnd, 4357u, 0u, 0);
            return result;
        }

        public static unsafe uint TreeView_GetIndent(void* hwnd)
        {
            uint result = (uint)SendMessage(hwnd, 4358u, 0u, 0);
            return result;
        }

        /// <summary>
        /// The indent width, in pixels, goes in wParam.
        /// </summary>
        public static unsafe bool TreeView_SetIndent(void* hwnd, uint indent)
        {
            bool result = SendMessage(hwnd, 4359u, indent, 0) != 0;
            return result;
        }

        /// <summary>
        /// iImage picks which of the control's image lists is returned.
        /// </summary>
        public static unsafe void* TreeView_GetImageList(void* hwnd, uint iImage)
        {
            void* result = (void*)SendMessage(hwnd, 4360u, iImage, checked((int)(IntPtr)0L));
            return result;
        }

        /// <summary>
        /// The reply is the previous handle of that kind of list, or null.
        /// </summary>
        public static unsafe void* TreeView_SetImageList(void* hwnd, void* himl, uint iImage)
        {
            void* result = (void*)SendMessage(hwnd, 4361u, iImage, unchecked((int)himl));
            return result;
        }

        /// <summary>
        /// This drives all tree navigation. _code in wParam picks the relation, and hitem in lParam
        /// is the start item, null for relations that need none such as the root or the selection.
        /// The reply is the found item or null. TreeView_GetRoot, GetSelection, GetDropHilight and
        /// the helpers below go through here.
        /// </summary>
        public static unsafe void* TreeView_GetNextItem(void* hwnd, void* hitem, uint _code)
        {
            void* result = (void*)SendMessage(hwnd, 4362u, _code, unchecked((int)hitem));
            return result;
        }

        /// <summary>
        /// Code 4 gives hitem's first child, or null if it has none.
        /// </summary>
        public static unsafe void* TreeView_GetChild(void* hwnd, void* hitem)
        {
            void* result = TreeView_GetNextItem(hwnd, hitem, 4u);
            return result;
        }

        /// <summary>
        /// Code 3 gives hitem's parent; a top-level item yields null.
        /// </summary>
        public static unsafe void* TreeView_GetParent(void* hwnd, void* hitem)
        {
            void* result = TreeView_GetNextItem(hwnd, hitem, 3u);
            return result;
        }

        /// <summary>
        /// Code 6 gives the next item shown below hitem. Items inside collapsed branches are
        /// skipped.
        /// </summary>
        public static unsafe void* TreeView_GetNextVisible(void* hwnd, void* hitem)
        {
            void* result = TreeView_GetNextItem(hwnd, hitem, 6u);
            return result;
        }

        /// <summary>
        /// Code 7 gives the shown item just above hitem.
        /// </summary>
        public static unsafe void* TreeView_GetPrevVisible(void* hwnd, void* hitem)
        {
            void* result = TreeView_GetNextItem(hwnd, hitem, 7u);
            return result;
        }

        /// <summary>
        /// Code 8 passed to TreeView_Select marks hitem as the drop-target highlight and leaves the
        /// selection alone.
        /// </summary>
        public static unsafe void* TreeView_SelectDropTarget(void* hwnd, void* hitem)
        {
            void* result = TreeView_Select(hwnd, hitem, 8u);
            return result;
        }

        /// <summary>
        /// Code 5 scrolls the tree so that hitem becomes the top visible item.
        /// </summary>
        public static unsafe void* TreeView_SelectSetFirstVisible(void* hwnd, void* hitem)
        {
            void* result = TreeView_Select(hwnd, hitem, 5u);
            return result;
        }

        /// <summary>
        /// The reply is the handle of the label edit box, which exists only while a label is being
        /// edited.
        /// </summary>
        public static unsafe void* TreeView_GetEditControl(void* hwnd)
        {
            void* result = (void*)SendMessage(hwnd, 4367u, 0u, checked((int)(IntPtr)0L));
            return result;
        }

        /// <summary>
        /// The reply counts the items that fit fully in the client area.
        /// </summary>
        public static unsafe uint TreeView_GetVisibleCount(void* hwnd)
        {
            uint result = (uint)SendMessage(hwnd, 4368u, 0u, 0);
            return result;
        }

        /// <summary>
        /// Tab control messages start at 4864 (0x1300). This one returns the tab image list.
        /// </summary>
        public static unsafe void* TabCtrl_GetImageList(void* hwnd)
        {
            void* result = (void*)SendMessage(hwnd, 4866u, 0u, 0);
            return result;
        }

        public static unsafe int TabCtrl_GetItemCount(void* hwnd)
        {
            int result = SendMessage(hwnd, 4868u, 0u, 0);
            return result;
        }

        /// <summary>
        /// wParam carries the index of the tab to delete.
        /// </summary>
        public static unsafe bool TabCtrl_DeleteItem(void* hwnd, int i)
        {
            bool result = SendMessage(hwnd, 4872u, (uint)i, 0) != 0;
            return result;
        }

        public static unsafe bool TabCtrl_DeleteAllItems(void* hwnd)
        {
            bool result = SendMessage(hwnd, 4873u, 0u, 0) != 0;
            return result;
        }

        /// <summary>
        /// Fills *prc with the bounds of tab i in client coordinates.
        /// </summary>
        public static unsafe bool TabCtrl_GetItemRect(void* hwnd, int i, VO._winRECT* prc)
        {
            bool result = SendMessage(hwnd, 4874u, (uint)i, unchecked((int)prc)) != 0;
            return result;
        }

        /// <summary>
        /// The reply is the index of the previously selected tab, or -1.
        /// </summary>
        public static unsafe int TabCtrl_SetCurSel(void* hwnd, uint i)
        {
            int result = SendMessage(hwnd, 4876u, i, 0);
            return result;
        }

        /// <summary>
        /// cb is the number of extra bytes of application data kept per tab. It may only change
        /// while the control has no tabs.
        /// </summary>
        public static unsafe bool TabCtrl_SetItemExtra(void* hwndTC, uint cb)
        {
            bool result = SendMessage(hwndTC, 4878u, cb, 0) != 0;
            return result;
        }

        /// <summary>
        /// MAKELPARAM puts x in the low word: x 100 and y 20 give 0x00140064. The reply holds the
        /// previous size, packed the same way.
        /// </summary>
        public static unsafe uint TabCtrl_SetItemSize(void* hwnd, ushort x, ushort y)
        {
            uint result = (uint)SendMessage(hwnd, 4905u, 0u, MAKELPARAM(x, y));
            return result;
        }

        /// <summary>
        /// Removes image i from the tab image list. Tabs that used higher indexes are adjusted by
        /// the control.
        /// </summary>
        public static unsafe void TabCtrl_RemoveImage(void* hwnd, uint i)
        {
            SendMessage(hwnd, 4906u, i, 0);
        }

        /// <summary>
        /// cx goes in the low word and cy in the high word of lParam.
        /// </summary>
        public static unsafe void TabCtrl_SetPadding(void* hwnd, ushort cx, ushort cy)
        {
            SendMessage(hwnd, 4907u, 0u, MAKELPARAM(cx, cy));
        }

        public static unsafe int TabCtrl_GetRowCount(void* hwnd)
        {
            int result = SendMessage(hwnd, 4908u, 0u, 0);
            return result;
        }

        /// <summary>
        /// The tooltip handle is passed as a uint wParam.
        /// </summary>
        public static unsafe void TabCtrl_SetToolTips(void* hwnd, uint hwndTT)
        {
            SendMessage(hwnd, 4910u, hwndTT, 0);
        }

        public static unsafe void TabCtrl_SetCurFocus(void* hwnd, uint i)
        {
            SendMessage(hwnd, 4912u, i, 0);
        }

        /// <summary>
        /// Messages 1124 to 1126 drive the animation control. This one halts playback.
        /// </summary>
        public static unsafe bool Animate_Stop(void* hwnd)
        {
            bool result = SendMessage(hwnd, 1126u, 0u, 0) != 0;
            return result;
        }

        /// <summary>
        /// Opening a null name closes the current clip.
        /// </summary>
        public static unsafe bool Animate_Close(void* hwnd)
        {
            bool result = Animate_Open(hwnd, new __Psz((string)null));
            return result;
        }

        /// <summary>
        /// Playing from frame to the same frame once (dwRep 1) shows just that frame.
        /// </summary>
        public static unsafe bool Animate_Seek(void* hwnd, ushort frame)
        {
            bool result = Animate_Play(hwnd, frame, frame, 1u);
            return result;
        }

        /// <summary>
        /// Header messages start at 4608 (0x1200). This one sets item i from phdi.
        /// </summary>
        public static unsafe bool Header_SetItem(void* hwndHD, int i, VO._winHD_ITEM* phdi)
        {
            int response = SendMessage(hwndHD, 4612u, (uint)i, unchecked((int)phdi));
            bool result = response != 0;
            return result;
        }

        /// <summary>
        /// 4097 is 0x1001. The new background color travels as lParam.
        /// </summary>
        public static unsafe bool ListView_SetBkColor(void* hwnd, uint clrBk)
        {
            bool result = SendMessage(hwnd, 4097u, 0u, (int)clrBk) != 0;
            return result;
        }

        /// <summary>
        /// The reply is the previous image list of the kind that iImageList names.
        /// </summary>
        public static unsafe void* ListView_SetImageList(void* hwnd, void* himl, uint iImageList)
        {
            void* result = (void*)SendMessage(hwnd, 4099u, iImageList, unchecked((int)himl));
            return result;
        }

        /// <summary>
        /// pitem's mask, iItem and iSubItem say what to fetch, and the control fills the other
        /// fields in place.
        /// </summary>
        public static unsafe bool ListView_GetItem(void* hwnd, VO._winLV_ITEM* pitem)
        {
            bool result = SendMessage(hwnd, 4101u, 0u, unchecked((int)pitem)) != 0;
            return result;
        }

        public static unsafe bool ListView_SetItem(void* hwnd, VO._winLV_ITEM* pitem)
        {
            bool result = SendMessage(hwnd, 4102u, 0u, unchecked((int)pitem)) != 0;
            return result;
        }

        /// <summary>
        /// Returns the NOTIFYICONDATA byte size for the shell's major version: 5 gives 488, 6 gives
        /// 504, and any other version gives 88. The version is looked up again on each call.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public static uint SizeOfNotifyIconData(params __Usual[] args)
        {
            uint shellVersion = GetShellMajorVersion();
            uint result = ((shellVersion == 5) ? 488u : ((shellVersion == 6) ? 504u : 88u));
            return result;
        }

        public static unsafe uint ListView_GetCallbackMask(void* hwnd)
        {
            uint result = (uint)SendMessage(hwnd, 4106u, 0u, 0);
            return result;
        }

        /// <summary>
        /// Fills *ppt with the position of item i in view coordinates.
        /// </summary>
        public static unsafe bool ListView_GetItemPosition(void* hwndLV, int i, VO._winPOINT* ppt)
        {
            bool result = SendMessage(hwndLV, 4112u, (uint)i, unchecked((int)ppt)) != 0;
            return result;
        }

        /// <summary>
        /// pinfo carries the point in and returns the hit flags. The reply is the index of the item
        /// under the point, or -1.
        /// </summary>
        public static unsafe int ListView_HitTest(void* hwndLV, VO._winLV_HITTESTINFO* pinfo)
        {
            int result = SendMessage(hwndLV, 4114u, 0u, unchecked((int)pinfo));
            return result;
        }

        /// <summary>
        /// dx goes through a (uint) cast, so a negative value keeps its two's complement bits, for
        /// example -10 becomes 0xFFFFFFF6. dy travels as the int lParam.
        /// </summary>
        public static unsafe bool ListView_Scroll(void* hwndLV, int dx, int dy)
        {
            bool result = SendMessage(hwndLV, 4116u, (uint)dx, dy) != 0;
            return result;
        }

        /// <summary>
        /// Redraws items iFirst through iLast, both included.
        /// </summary>
        public static unsafe bool ListView_RedrawItems(void* hwndLV, int iFirst, int iLast)
        {
            bool result = SendMessage(hwndLV, 4117u, (uint)iFirst, iLast) != 0;
            return result;
        }

        public static unsafe bool ListView_SetColumn(void* hwnd, int iCol, VO._winLV_COLUMN* pcol)
        {
            bool result = SendMessage(hwnd, 4122u, (uint)iCol, unchecked((int)pcol)) != 0;
            return result;
        }

        /// <summary>
        /// cx is cut to a ushort and placed in the low word with a zero high word, so cx -1 becomes
        /// lParam 65535 (0x0000FFFF).
        /// </summary>
        public static unsafe bool ListView_SetColumnWidth(void* hwnd, int iCol, short cx)
        {
            bool result = SendMessage(hwnd, 4126u, (uint)iCol, VulcanRTFuncs.Functions.MakeLong((ushort)cx, 0)) != 0;
            return result;
        }

        /// <summary>
        /// *lpptUpLeft receives the image's upper-left corner. The reply is an image list handle
        /// that the caller must destroy.
        /// </summary>
        public static unsafe void* ListView_CreateDragImage(void* hwnd, int i, VO._winPOINT* lpptUpLeft)
        {
            void* result = (void*)SendMessage(hwnd, 4129u, (uint)i, unchecked((int)lpptUpLeft));
            return result;
        }

        public static unsafe bool ListView_GetViewRect(void* hwnd, VO._winRECT* prc)
        {
            bool result = SendMessage(hwnd, 4130u, 0u, unchecked((int)prc)) != 0;
            return result;
        }

        public static unsafe bool ListView_SetTextColor(void* hwnd, uint clrText)
        {
            bool result = SendMessage(hwnd, 4132u, 0u, (int)clrText) != 0;
            return result;
        }

        /// <summary>
        /// Fills *ppt with the current view origin.
        /// </summary>
        public static unsafe bool ListView_GetOrigin(void* hwndLV, VO._winPOINT* ppt)
        {
            bool result = SendMessage(hwndLV, 4137u, 0u, unchecked((int)ppt)) != 0;
            return result;
        }

        /// <summary>
        /// pitem's mask and hItem choose what to read, and the fields are filled in place.
        /// </summary>
        public static unsafe bool TreeView_GetItem(void* hwnd, VO._winTV_ITEM* pitem)
        {
            bool result = SendMessage(hwnd, 4364u, 0u, unchecked((int)pitem)) != 0;
            return result;
        }

        public static unsafe bool TreeView_SetItem(void* hwnd, VO._winTV_ITEM* pitem)
        {
            bool result = SendMessage(hwnd, 4365u, 0u, unchecked((int)pitem)) != 0;
            return result;
        }

        /// <summary>
        /// Starts editing hitem's label. The reply is the edit box handle, or null.
        /// </summary>
        public static unsafe void* TreeView_EditLabel(void* hwnd, void* hitem)
        {
            void* result = (void*)SendMessage(hwnd, 4366u, 0u, unchecked((int)hitem));
            return result;
        }

        /// <summary>
        /// lpht carries the point in and gets flags and the item back. The reply is that item's
        /// handle.
        /// </summary>
        public static unsafe void* TreeView_HitTest(void* hwnd, VO._winTV_HITTESTINFO* lpht)
        {
            void* result = (void*)SendMessage(hwnd, 4369u, 0u, unchecked((int)lpht));
            return result;
        }

        public static unsafe void* TreeView_CreateDragImage(void* hwnd, void* hitem)
        {
            void* result = (void*)SendMessage(hwnd, 4370u, 0u, unchecked((int)hitem));
            return result;
        }

        /// <summary>
        /// recurse in wParam chooses whether all levels below hitem are sorted or only its direct
        /// children.
        /// </summary>
        public static unsafe bool TreeView_SortChildren(void* hwnd, void* hitem, uint recurse)
        {
            bool result = SendMessage(hwnd, 4371u, recurse, unchecked((int)hitem)) != 0;
            return result;
        }

        /// <summary>
        /// psort names the parent and the comparison callback that orders its children.
        /// </summary>
        public static unsafe bool TreeView_SortChildrenCB(void* hwnd, VO._winTV_SORTCB* psort, uint recurse)
        {
            bool result = SendMessage(hwnd, 4373u, recurse, unchecked((int)psort)) != 0;
            return result;
        }

        public static unsafe bool TreeView_GetISearchString(void* hwndTV, __Psz lpsz)
        {
            bool result = SendMessage(hwndTV, 4375u, 0u, unchecked((int)lpsz)) != 0;
            return result;
        }

        public static unsafe void* TabCtrl_SetImageList(void* hwnd, void* himl)
        {
            void* result = (void*)SendMessage(hwnd, 4867u, 0u, unchecked((int)himl));
            return result;
        }

        /// <summary>
        /// pitem's mask says which fields of tab iItem to fill.
        /// </summary>
        public static unsafe bool TabCtrl_GetItem(void* hwnd, int iItem, VO._winTC_ITEM* pitem)
        {
            bool result = SendMessage(hwnd, 4869u, (uint)iItem, unchecked((int)pitem)) != 0;
            return result;
        }

        public static unsafe bool TabCtrl_SetItem(void* hwnd, int iItem, VO._winTC_ITEM* pitem)
        {
            bool result = SendMessage(hwnd, 4870u, (uint)iItem, unchecked((int)pitem)) != 0;
            return result;
        }

        /// <summary>
        /// The reply is the index of the tab under the point in pinfo, or -1.
        /// </summary>
        public static unsafe int TabCtrl_HitTest(void* hwndTC, VO._winTC_HITTESTINFO* pinfo)
        {
            int result = SendMessage(hwndTC, 4877u, 0u, unchecked((int)pinfo));
            return result;
        }

        /// <summary>
        /// When bLarger is true (1), a display rectangle grows into the window rectangle; when
        /// false, the reverse. prc is changed in place.
        /// </summary>
        public static unsafe int TabCtrl_AdjustRect(void* hwnd, bool bLarger, VO._winRECT* prc)
        {
            int result = SendMessage(hwnd, 4904u, (uint)(bLarger ? 1 : 0), unchecked((int)prc));
            return result;
        }

        /// <summary>
        /// szName becomes the int lParam; a null name closes the clip.
        /// </summary>
        public static unsafe bool Animate_Open(void* hwnd, __Psz szName)
        {
            bool result = SendMessage(hwnd, 1124u, 0u, unchecked((int)szName)) != 0;
            return result;
        }

        /// <summary>
        /// wFrom goes in the low word and wTo in the high word of lParam, with dwRep in wParam:
        /// frames 3 to 10 once give lParam 0x000A0003 and wParam 1.
        /// </summary>
        public static unsafe bool Animate_Play(void* hwnd, ushort wFrom, ushort wTo, uint dwRep)
        {
            bool result = SendMessage(hwnd, 1125u, dwRep, VulcanRTFuncs.Functions.MakeLong(wFrom, wTo)) != 0;
            return result;
        }

        /// <summary>
        /// GetTickCount counts milliseconds since start and wraps after about 49.7 days. The
        /// arguments are not read.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public static uint GetCurrentTime(params __Usual[] args)
        {
            uint result = GetTickCount();
            return result;
        }

        /// <summary>
        /// result stays 0, so the byte compared with 1 is false on every call.
        /// </summary>
        public static unsafe bool RASADFUNC(__Psz P1, __Psz P2, VO._winRASADPARAMS* P3, uint* P4)
        {
            int result = 0;
            return (byte)((uint)result) == 1;
        }

        public static unsafe void RASPBDLGFUNC(uint P1, uint P2, __Psz P3, void* P4)
        {
        }

        /// <summary>
        /// Returns the first argument negated, so 5 gives -5. A missing argument becomes the
        /// default __Usual converted to int.
        /// </summary>
        [ClipperCallingConvention(new string[] { "x" })]
        public static int EIRESID(params __Usual[] args)
        {
            int result = (int)GetArg(args, 0) * -1;
            return result;
        }

        /// <summary>
        /// Builds a WinDLLVersion for cDLL and returns its MajorVersion.
        /// </summary>
        public static uint GetDLLMajorVersion(string cDLL)
        {
            VO.WinDLLVersion winDLLVersion = new VO.WinDLLVersion(cDLL);
            uint majorVersion = winDLLVersion.MajorVersion;
            return majorVersion;
        }

        /// <summary>
        /// The DLL name is fixed, and the arguments are not read.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public static uint GetShellMajorVersion(params __Usual[] args)
        {
            string cDLL = "SHELL32.DLL";
            uint dLLMajorVersion = GetDLLMajorVersion(cDLL);
            return dLLMajorVersion;
        }

        /// <summary>
        /// The hook handle moves to the first position, the order CallNextHookEx takes, which hands
        /// the event to the next hook.
        /// </summary>
        public static unsafe int DefHookProc(int nCode, uint wParam, int lParam, void* phhk)
        {
            int result = CallNextHookEx(phhk, nCode, wParam, lParam);
            return result;
        }

        /// <summary>
        /// SQLSetPos with operation 0 and lock 0 only moves the cursor to row irow. The checked
        /// block cannot throw, because the ushort-to-ushort cast changes nothing.
        /// </summary>
        public static unsafe short SQL_POSITION_TO(void* hstmt, ushort irow)
        {
            checked
            {
                short result = SQLSetPos(hstmt, (ushort)irow, unchecked(0), unchecked(0));
                return result;
            }
        }

        /// <summary>
        /// Operation 0 as above, but with the caller's lock option applied to row irow.
        /// </summary>
        public static unsafe short SQL_LOCK_RECORD(void* hstmt, ushort irow, ushort fLock)
        {
            checked
            {
                short result = SQLSetPos(hstmt, (ushort)irow, unchecked(0), fLock);
                return result;
            }
        }

        /// <summary>
        /// Operation 1 rereads row irow from the data source under lock option fLock.
        /// </summary>
        public static unsafe short SQL_REFRESH_RECORD(void* hstmt, ushort irow, ushort fLock)
        {
            checked
            {
                short result = SQLSetPos(hstmt, (ushort)irow, 1, fLock);
                return result;
            }
        }

        /// <summary>
        /// Operation 2 writes the bound values of row irow back to the data source.
        /// </summary>
        public static unsafe short SQL_UPDATE_RECORD(void* hstmt, ushort irow)
        {
            checked
            {
                short result = SQLSetPos(hstmt, (ushort)irow, 2, unchecked(0));
                return result;
            }
        }

        /// <summary>
        /// Operation 4 adds the bound values as a new row.
        /// </summary>
        public static unsafe short SQL_ADD_RECORD(void* hstmt, ushort irow)
        {
            checked
            {
                short result = SQLSetPos(hstmt, (ushort)irow, 4, unchecked(0));
                return result;
            }
        }

        /// <summary>
        /// The top 4 bits of the high word: lParam 0x80070000 has high word 0x8007, giving 0x8000.
        /// The mask keeps the value within 16 bits, so the checked cast cannot overflow.
        /// </summary>
        public static ushort Get_Device_lParam(uint lParam)
        {
            ushort result = checked((ushort)((VulcanRTFuncs.Functions.HiWord(lParam) & 0xF000u)));
            return result;
        }

        public static ushort Get_Flags_lParam(uint lParam)
        {
            ushort result = VulcanRTFuncs.Functions.LoWord(lParam);
            return result;
        }

        /// <summary>
        /// Key state shares the low word with the flags, so both helpers return the same value.
        /// </summary>
        public static ushort Get_KeyState_lParam(uint lParam)
        {
            ushort result = Get_Flags_lParam(lParam);
            return result;
        }

        /// <summary>
        /// The high word with its top 4 bits cleared: 0x80070000 gives 0x0007. The mask's upper 16
        /// bits have no effect, because HiWord yields only 16 bits.
        /// </summary>
        public static uint Get_AppCommand_lParam(uint lParam)
        {
            uint result = ((uint)VulcanRTFuncs.Functions.HiWord(lParam) & 0xFFFF0FFFu);
            return result;
        }

        /// <summary>
        /// The 20-bit mask is followed by a ushort cast, which keeps only the low 16 bits:
        /// 0x00012345 gives 0x2345.
        /// </summary>
        public static ushort LANGIDFROMLCID(uint lcid)
        {
            ushort result = (ushort)(lcid & 0xFFFFFu);
            return result;
        }

        public static unsafe bool FreeModule(void* hLibModule)
        {
            bool result = FreeLibrary(hLibModule);
            return result;
        }

        /// <summary>
        /// Reallocates h to size 0 with flag 2 and returns GlobalReAlloc's reply.
        /// </summary>
        public static unsafe void* GlobalDiscard(void* h)
        {
            void* result = GlobalReAlloc(h, 0u, 2u);
            return result;
        }

        /// <summary>
        /// The same step as GlobalDiscard, for local memory.
        /// </summary>
        public static unsafe void* LocalDiscard(void* h)
        {
            void* result = LocalReAlloc(h, 0u, 2u);
            return result;
        }

        /// <summary>
        /// srtid goes in bits 16 and up, and lgid in the low 16 bits, each cut to 16 bits first:
        /// lgid 9 and srtid 1 give 0x00010009.
        /// </summary>
        [ClipperCallingConvention(new string[] { "lgid", "srtid" })]
        public static uint MAKELCID(params __Usual[] args)
        {
            return (uint)(ushort)GetArg(args, 1) << 16 | (ushort)GetArg(args, 0);
        }

        /// <summary>
        /// Marshal.GetLastWin32Error returns the code the runtime saved after the last platform
        /// call declared with SetLastError=true. It does not read the thread's live error value.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public static uint GetLastError(params __Usual[] args)
        {
            uint result = (uint)Marshal.GetLastWin32Error();
            return result;
        }

        /// <summary>
        /// Each argument is cut to a byte and placed in order from the lowest byte up: c 1, m 2, y
        /// 3, k 4 give 0x04030201. An argument of 0x1FF counts as 0xFF.
        /// </summary>
        [ClipperCallingConvention(new string[] { "c", "m", "y", "k" })]
        public static uint CMYK(params __Usual[] args)
        {
            ushort magenta = (ushort)((uint)(byte)GetArg(args, 1) << 8);
            uint yellow = (uint)(byte)GetArg(args, 2) << 16;
            uint black = (uint)(byte)GetArg(args, 3) << 24;
            uint result = ((uint)(byte)GetArg(args, 0) | magenta) | (yellow | black);
            return result;
        }

        /// <summary>
        /// Forwards with an init parameter of 0, so the dialog procedure gets 0 as its initial
        /// lParam.
        /// </summary>
        public static unsafe void* CreateDialogIndirect(void* hInstance, VO._winDLGTEMPLATE* lpTemplate, void* hwndParent, void* lpDialogFunc)
        {
            void* result = CreateDialogIndirectParam(hInstance, lpTemplate, hwndParent, lpDialogFunc, checked((int)(IntPtr)0L));
            return result;
        }

        /// <summary>
        /// buflen fills the low word and error the high word: 100 and 5 give 0x00050064.
        /// </summary>
        public static int WSAMAKEASYNCREPLY(ushort buflen, ushort error)
        {
            int result = VulcanRTFuncs.Functions.MakeLong(buflen, error);
            return result;
        }

        /// <summary>
        /// True only for 10, 12 and 15; every other value is false.
        /// </summary>
        public static bool ISTAG(uint x)
        {
            return x == 10 || x == 12 || x == 15;
        }

        /// <summary>
        /// These fixed values are methods, so callers use them the way they would use the SDK's
        /// defines.
        /// </summary>
        public static uint SECURITY_INTERNET_MASK()
        {
            return 0xF000u;
        }

        public static uint FTP_TRANSFER_TYPE_MASK()
        {
            return 3u;
        }

        public static int INTERNET_MAX_URL_LENGTH()
        {
            return 2083;
        }

        /// <summary>
        /// Every bit is set except bit 2 (0x4).
        /// </summary>
        public static uint INTERNET_FLAGS_MASK()
        {
            return 0xFFFFFFFBu;
        }

        public static unsafe void InternetStatusCallback(void* hInternet, uint dwContext, uint dwInternetStatus, void* pStatusInformation, uint dwStatusInfoLength)
        {
        }

        /// <summary>
        /// l is the low word and h the high word: l 1 and h 2 give 0x00020001.
        /// </summary>
        public static int MAKELPARAM(ushort l, ushort h)
        {
            int result = VulcanRTFuncs.Functions.MakeLong(l, h);
            return result;
        }

        public static unsafe void LPSERVICE_MAIN_FUNCTION(uint dwNumServicesArgs, void* lpServiceArgVectors)
        {
        }

        /// <summary>
        /// back is shifted left 8 and only its top byte is kept, then fore is ORed in whole: fore
        /// 0x00CC0020 and back 0x00AA0029 give 0xAA000000 | 0x00CC0020 = 0xAACC0020.
        /// </summary>
        [ClipperCallingConvention(new string[] { "fore", "back" })]
        public static uint MAKEROP4(params __Usual[] args)
        {
            return ((uint)GetArg(args, 1) << 8 & 0xFF000000u) | (uint)GetArg(args, 0);
        }

        /// <summary>
        /// 0x04030201 is cut to 0x0201, which shifted right 8 gives 2.
        /// </summary>
        [ClipperCallingConvention(new string[] { "cmyk" })]
        public static byte GetMValue(params __Usual[] args)
        {
            return (byte)((ushort)GetArg(args, 0) >> 8);
        }

        /// <summary>
        /// 0x04030201 shifted right 16 is 0x0403, and the byte cast keeps 3.
        /// </summary>
        [ClipperCallingConvention(new string[] { "cmyk" })]
        public static byte GetYValue(params __Usual[] args)
        {
            return (byte)((uint)GetArg(args, 0) >> 16);
        }

        /// <summary>
        /// The low byte: rgb 0x00336699 gives 0x99.
        /// </summary>
        public static byte GetRValue(uint rgb)
        {
            return (byte)rgb;
        }

        /// <summary>
        /// The second byte: 0x00336699 gives 0x66.
        /// </summary>
        public static byte GetGValue(uint rgb)
        {
            return (byte)((ushort)rgb >> 8);
        }

        /// <summary>
        /// The third byte: 0x00336699 gives 0x33.
        /// </summary>
        public static byte GetBValue(uint rgb)
        {
            return (byte)(rgb >> 16);
        }

        /// <summary>
        /// The first argument becomes a double, is wrapped in __Usual, is shifted by the second
        /// argument through __Usual's &gt;&gt; operator, and is converted back to double.
        /// </summary>
        [ClipperCallingConvention(new string[] { "a", "b" })]
        public static double Int64ShraMod32(params __Usual[] args)
        {
            double value = (double)GetArg(args, 0);
            return (double)((__Usual)value >> (int)GetArg(args, 1));
        }

        /// <summary>
        /// Takes the same steps as Int64ShraMod32.
        /// </summary>
        [ClipperCallingConvention(new string[] { "a", "b" })]
        public static double Int64ShrlMod32(params __Usual[] args)
        {
            double value = (double)GetArg(args, 0);
            return (double)((__Usual)value >> (int)GetArg(args, 1));
        }

        /// <summary>
        /// s is shifted to bit 10 and ORed with p: p 5 and s 3 give 0x0C05.
        /// </summary>
        [ClipperCallingConvention(new string[] { "p", "s" })]
        public static ushort MAKELANGID(params __Usual[] args)
        {
            ushort result = (ushort)((ushort)GetArg(args, 1) << 10 | (ushort)GetArg(args, 0));
            return result;
        }

        /// <summary>
        /// The low 10 bits: 0x0C05 gives 5.
        /// </summary>
        [ClipperCallingConvention(new string[] { "lgid" })]
        public static ushort PRIMARYLANGID(params __Usual[] args)
        {
            ushort result = (ushort)((uint)(ushort)GetArg(args, 0) & 0x3FFu);
            return result;
        }

        /// <summary>
        /// The bits from 10 upward: 0x0C05 gives 3.
        /// </summary>
        [ClipperCallingConvention(new string[] { "lgid" })]
        public static ushort SUBLANGID(params __Usual[] args)
        {
            ushort result = (ushort)((uint)(ushort)GetArg(args, 0) >> 10);
            return result;
        }

        /// <summary>
        /// Bits 20 to 23: 0x00210009 gives 2.
        /// </summary>
        public static ushort SORTVERSIONFROMLCID(uint lcid)
        {
            ushort result = checked((ushort)(lcid >> 20 & 0xF));
            return result;
        }

        /// <summary>
        /// ver is shifted to bit 20, where only its low 12 bits survive, and ORed with MAKELCID of
        /// the other two, whose uint arguments go into that method's __Usual array. lgid 9, srtid 1
        /// and ver 2 give 0x00200000 | 0x00010009 = 0x00210009.
        /// </summary>
        public static uint MAKESORTLCID(uint lgid, uint srtid, uint ver)
        {
            ver &= 0xFFFFFu;
            uint result = (ver << 20) | MAKELCID(lgid, srtid);
            return result;
        }

        public static unsafe void* RtlCopyMemory(void* Destination, void* Source, uint Length)
        {
            void* result = VulcanRTFuncs.Functions.MemCopy(Destination, Source, Length);
            return result;
        }

        /// <summary>
        /// Fill is cut to a byte, so 0x1AB fills with 0xAB. Length is reinterpreted as a uint
        /// count.
        /// </summary>
        public static unsafe void* RtlFillMemory(void* Destination, int Length, uint Fill)
        {
            void* result = VulcanRTFuncs.Functions.MemSet(Destination, (byte)Fill, (uint)Length);
            return result;
        }

        public static unsafe uint WorkItemFunc(void* pvContext)
        {
            uint result = 0u;
            return result;
        }

        public static unsafe void WaitOrTimerCallback(void* pvContext, bool lTimerOrWaitFired)
        {
        }

        /// <summary>
        /// Bits 16 to 19: 0x00210009 masked is 0x10009, which shifted right 16 gives 1.
        /// </summary>
        public static ushort SORTIDFROMLCID(uint lcid)
        {
            ushort result = (ushort)((0xFFFFF & lcid) >> 16);
            return result;
        }

        /// <summary>
        /// Returns 1 when the top bit is clear: 0x0A000000 gives 1 and 0x80000000 gives 0.
        /// </summary>
        [ClipperCallingConvention(new string[] { "i" })]
        public static uint IN_CLASSA(params __Usual[] args)
        {
            return ((uint)GetArg(args, 0) & 0x80000000u) == 0 ? 1u : 0u;
        }

        /// <summary>
        /// Returns 1 when the top two bits are 10: 0x80000000 gives 1 and 0xC0000000 gives 0.
        /// </summary>
        [ClipperCallingConvention(new string[] { "i" })]
        public static uint IN_CLASSB(params __Usual[] args)
        {
            return ((uint)GetArg(args, 0) & 0xC0000000u) == 0x80000000u ? 1u : 0u;
        }

        /// <summary>
        /// Extended style 0 makes this a plain CreateWindowEx call.
        /// </summary>
        public static unsafe void* CreateWindow(__Psz lpClassName, __Psz lpWindowName, uint dwStyle, int x, int y, int nWidth, int nHeight, void* hwndParent, void* hMenu, void* hInstance, void* lpParam)
        {
            void* result = CreateWindowEx(0u, lpClassName, lpWindowName, dwStyle, x, y, nWidth, nHeight, hwndParent, hMenu, hInstance, lpParam);
            return result;
        }

        /// <summary>
        /// x goes to bits 8 and up and y to the low byte: x 1 and y 2 give 0x20000102. An x above
        /// 0xFF spills into higher bits.
        /// </summary>
        public static uint _IO(uint x, uint y)
        {
            return 0x20000000u | (x << 8) | y;
        }

        /// <summary>
        /// -536870912 is the mask 0xE0000000, so the top three bits must be 110: 0xC1000000 gives
        /// 1.
        /// </summary>
        public static uint IN_CLASSC(int i)
        {
            return (uint)(i & -536870912) == 3221225472u ? 1u : 0u;
        }

        public static bool ExitWindows(uint dwReserved, uint _code)
        {
            bool result = ExitWindowsEx(0u, uint.MaxValue);
            return result;
        }

        /// <summary>
        /// Forwards to CreateDialogParam with an init parameter of 0.
        /// </summary>
        public static unsafe void* CreateDialog(void* hInstance, __Psz lpName, void* hwndParent, void* lpDialogFunc)
        {
            void* result = CreateDialogParam(hInstance, lpName, hwndParent, lpDialogFunc, checked((int)(IntPtr)0L));
            return result;
        }

        /// <summary>
        /// Forwards to DialogBoxParam with an init parameter of 0. The reply is the value the
        /// dialog ended with.
        /// </summary>
        public static unsafe int DialogBox(void* hInstance, __Psz lpTemplate, void* hwndParent, void* lpDialogFunc)
        {
            int result = DialogBoxParam(hInstance, lpTemplate, hwndParent, lpDialogFunc, checked((int)(IntPtr)0L));
            return result;
        }

        /// <summary>
        /// cCmd picks the relation passed to GetWindow, such as the next or previous sibling.
        /// </summary>
        public static unsafe void* GetNextWindow(void* hwnd, uint cCmd)
        {
            void* result = GetWindow(hwnd, cCmd);
            return result;
        }

        /// <summary>
        /// A null out pointer skips the process id, so the reply is the window's thread id held in
        /// a pointer.
        /// </summary>
        public static unsafe void* GetWindowTask(void* hwnd)
        {
            void* result = GetWindowThreadProcessId(hwnd, checked((void*)(IntPtr)0L));
            return result;
        }

        public static unsafe void* CopyCursor(void* pcur)
        {
            void* result = CopyIcon(pcur);
            return result;
        }

        /// <summary>
        /// x goes in the low word and y in the high word, each cut to 16 bits: x -1 and y 2 give
        /// 0x0002FFFF.
        /// </summary>
        public static unsafe int POINTTOPOINTS(VO._winPOINT* pt)
        {
            ushort l = (ushort)(*pt).x;
            ushort h = (ushort)(*pt).y;
            int result = VulcanRTFuncs.Functions.MakeLong(l, h);
            return result;
        }

        /// <summary>
        /// idThread names the target thread whose queue gets the message.
        /// </summary>
        public static bool PostAppMessage(uint idThread, uint wMsg, uint wParam, int lParam)
        {
            bool result = PostThreadMessage(idThread, wMsg, wParam, lParam);
            return result;
        }

        /// <summary>
        /// hTask is used as the thread id whose top-level windows are passed to lpfn.
        /// </summary>
        public static unsafe bool EnumTaskWindows(uint hTask, void* lpfn, int lParam)
        {
            bool result = EnumThreadWindows(hTask, lpfn, lParam);
            return result;
        }

    }
}
