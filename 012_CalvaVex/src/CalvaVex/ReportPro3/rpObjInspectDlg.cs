/*
 * Shows the report section being designed as a tree. Each band of the owning designer's section is
 * a top-level item, each object in the band's aObjList is a child of it, and each object's
 * Attributes entries hang below that object. _BuildHierarchy builds the whole tree from scratch
 * and Refresh simply rebuilds it, so changes made elsewhere appear only after a rebuild.
 * Right-clicking an object item opens rpDOMenu for it and rebuilds the tree when that menu returns
 * true. OnSize keeps the list filling the window above a right-aligned close button.
 */
using CalvaVex.Classmate;
using CalvaVex.ReportPro3;
using WelnoRix;
using PririZa;
using System;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using Vulcan;

namespace CalvaVex.ReportPro3
{
    public class rpObjInspectDlg : rpDialog
    {
        public rpObjInspectDlg(params __Usual[] args) : base(rpDlgLayout.DlgArgs(args, "rpObjInspectDlg", true))
        {
            oDCObjList = new rpHierarchicalListBox(rpDlgLayout.Ctl(this, 100, 10, 10, 300, 120));
            oCCCloseBtn = new cPushButton(rpDlgLayout.Ctl(this, 2, 10, 136, 80, 24));
        }

        protected rpHierarchicalListBox oDCObjList;
        protected cPushButton oCCCloseBtn;

        /// <summary>
        /// Walks the 1-based attribute array. A nested array becomes a sub-item through
        /// _AddSubItems. Any other value becomes a leaf in oItem.aAttribs, created with 3 as its
        /// second argument and NIL as its object.
        /// </summary>
        public virtual void _AddAttributes(rpObjInspItem oItem, rpRectangle oObj)
        {
            // str_local: aAttribs : Array
            __Array aAttribs;
            UInt32 nLen;
            UInt32 i;
            aAttribs = oObj.Attributes;
            nLen = VulcanRTFuncs.Functions.ALen(aAttribs);
            for (i = 1U; i <= nLen; i += 1U)
            {
                if (VulcanRTFuncs.Functions.IsArray(aAttribs.__GetElement((int)i - 1)))
                {
                    _AddSubItems(oItem, (__Array)aAttribs.__GetElement((int)i - 1));
                }
                else
                    VulcanRTFuncs.Functions.AAdd(oItem.aAttribs, new rpObjInspItem(aAttribs.__GetElement((int)i - 1), 3, true, false, __Usual._NIL));
            }
        }

        public virtual bool InitParams()
        {
            cHelpTopic = "Object Inspector";
            this.Caption = PririZa.Functions.rpLangString(4705U);
            oCCCloseBtn.Caption = PririZa.Functions.rpLangString(4004U);

            oDCObjList.SetBitmap(new cBitmap(new cResourceID("OBJINBMP", Marshal.GetHINSTANCE(typeof(WelnoRix.Functions).Module)), 32U), 3, 3);
            oDCObjList.SetHierarchy(_BuildHierarchy());
            this.Show(1);
            return this.Result == 1;
        }

        public override int OnContextMenu(cEvent oEvent)
        {
            int RetVal__ = 0;
            // str_local: oObj : rpObjInspItem
            rpObjInspItem oObj;
            // Only items whose Obj is an rpRectangle get the menu, and attribute items were
            // created with NIL as Obj, so they never qualify. The handler always returns 0 and
            // does not call the base class.
            oObj = (rpObjInspItem)oDCObjList.CurrentObject;
            if (oObj != null)
            {
                if (VulcanRTFuncs.Functions.IsInstanceOf(oObj.Obj, "RPRECTANGLE"))
                {
                    if (new rpDOMenu(this, oParent, new __Array(new __Usual[] { __Usual.op_Implicit(oObj.Obj) }), false).Show())
                    {
                        this.Refresh();
                    }
                }
            }
            return RetVal__;
        }

        /// <summary>
        /// The first element names the sub-item, and elements 2 onward become its children,
        /// recursing for further arrays. For example, an entry {"Font", "Arial", {"Size", 10}}
        /// yields a sub-item "Font" holding a leaf "Arial" and a sub-item "Size" holding a leaf 10.
        /// The finished sub-item is appended to oItem only after its children are in place.
        /// </summary>
        public virtual void _AddSubItems(rpObjInspItem oItem, __Array aAttribs)
        {
            // str_local: oSub : rpObjInspItem
            rpObjInspItem oSub;
            UInt32 nLen;
            UInt32 i;
            nLen = VulcanRTFuncs.Functions.ALen(aAttribs);
            oSub = new rpObjInspItem(aAttribs.__GetElement(0), 3, true, false, __Usual._NIL);
            for (i = 2U; i <= nLen; i += 1U)
            {
                if (VulcanRTFuncs.Functions.IsArray(aAttribs.__GetElement((int)i - 1)))
                {
                    _AddSubItems(oSub, (__Array)aAttribs.__GetElement((int)i - 1));
                }
                else
                    VulcanRTFuncs.Functions.AAdd(oSub.aAttribs, new rpObjInspItem(aAttribs.__GetElement((int)i - 1), 3, true, false, __Usual._NIL));
            }
            VulcanRTFuncs.Functions.AAdd(oItem.aAttribs, oSub);
        }

        public virtual __Array _BuildHierarchy()
        {
            // str_local: aRet : Array
            __Array aRet;
            // str_local: oSection : rpSection
            rpSection oSection;
            // str_local: aBands : Array
            __Array aBands;
            UInt32 nBan;
            // str_local: oBand : rpBand
            rpBand oBand;
            // str_local: oObjItem : rpObjInspItem
            rpObjInspItem oObjItem;
            // str_local: aList : Array
            __Array aList;
            UInt32 no;
            // str_local: obj : rpRectangle
            rpRectangle obj;
            // str_local: oItem : rpObjInspItem
            rpObjInspItem oItem;
            // The owner must be an rpDesigner, since the section is taken from it by a cast.
            oSection = ((rpDesigner)oParent).Section;
            aBands = oSection.Bands;
            aRet = new __Array(new __Usual[0]);
            for (nBan = 1U; nBan <= VulcanRTFuncs.Functions.ALen(aBands); nBan += 1U)
            {
                oBand = (rpBand)__Usual.ToObject(aBands.__GetElement((int)nBan - 1));
                // Band items are created with 1 and object items with 2 as the second argument.
                // Each keeps its band or rectangle as Obj, which the context menu checks.
                oObjItem = new rpObjInspItem(oBand.AbstractName, 1, true, false, oBand);
                VulcanRTFuncs.Functions.AAdd(aRet, oObjItem);
                aList = oBand.aObjList;
                for (no = 1U; no <= VulcanRTFuncs.Functions.ALen(aList); no += 1U)
                {
                    obj = (rpRectangle)__Usual.ToObject(aList.__GetElement((int)no - 1));
                    oItem = new rpObjInspItem(WelnoRix.Functions.TypeDescription(obj.ObjType), 2, true, false, obj);
                    VulcanRTFuncs.Functions.AAdd(oObjItem.aKids, oItem);
                    _AddAttributes(oItem, obj);
                }
            }
            return aRet;
        }

        public override unsafe int OnGetMinMaxInfo(cEvent oEvent)
        {
            Vulcan.VO._winMINMAXINFO* pInfo;
            // lParam carries a pointer to the Win32 MINMAXINFO structure. Setting ptMinTrackSize
            // stops the user from dragging the window smaller than 300 by 250.
            pInfo = (Vulcan.VO._winMINMAXINFO*)oEvent.lParam;
            pInfo->ptMinTrackSize.x = 300;
            pInfo->ptMinTrackSize.y = 250;
            return base.OnGetMinMaxInfo(oEvent);
        }

        public override int OnSize(cSizeEvent oEvent)
        {
            int RetVal__;
            cBoundingBox aBox;
            cDimension aSize;
            aBox = this.CanvasArea;
            aSize = oCCCloseBtn.Size;
            aBox.Left = aBox.Left + 5;
            aBox.Top = aBox.Top + 5;
            aBox.Right = aBox.Right - 5;
            // Suppose the canvas runs from 0,0 to 400,300 and the button is 80 by 24. The list
            // then gets 5,5 to 395,266, and the button's origin becomes 315,271, right-aligned and
            // 5 below the list.
            aBox.Bottom = aBox.Bottom - (aSize.Height + 10);
            oDCObjList.WindowArea = aBox;
            oCCCloseBtn.Origin = new cPoint(aBox.Right - aSize.Width, aBox.Bottom + 5);
            RetVal__ = base.OnSize(oEvent);
            return RetVal__;
        }

        public virtual void Refresh()
        {
            oDCObjList.SetHierarchy(_BuildHierarchy());
        }
    }
}
