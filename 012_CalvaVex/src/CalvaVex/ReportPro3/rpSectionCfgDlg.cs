/*
 * Shows a report's sections as a tree in a modal dialog, with the tree built from the designer's
 * section list. It also handles per-row context menus, drag-and-drop reordering of sibling detail
 * sections, and a status line for the selected row. _BuildHierarchy and _AddKids wrap each
 * section, attribute and child in an rpSectionCfgItem, recursing through Attributes and Children.
 * AddChild and DeleteChild find the wrapper for a data-source parent with _FindObject and edit the
 * list box in place. Any add or delete sets lChanged, which OnClose turns into the dialog result
 * that InitParams returns.
 */
using System;
using Vulcan;
using VulcanRTFuncs;
using CalvaVex.Classmate;

namespace CalvaVex.ReportPro3
{
    public class rpSectionCfgDlg : rpBaseSectionCFGDlg
    {
        /// <summary>
        /// Places the tree list, the status text and the close button at fixed starting positions;
        /// OnSize moves them once the window is sized.
        /// </summary>
        public rpSectionCfgDlg(params __Usual[] args) : base(rpDlgLayout.DlgArgs(args, "rpSectionCfgDlg", true))
        {
            oDCDSListBox = new rpHierarchicalListBox(rpDlgLayout.Ctl(this, 100, 10, 10, 300, 120));
            oDCStatusText = new cTextControl(rpDlgLayout.Ctl(this, 101, 10, 136, 300, 22));
            oCCCloseBtn = new cPushButton(rpDlgLayout.Ctl(this, 2, 10, 162, 80, 24));
        }

        protected rpHierarchicalListBox oDCDSListBox = null;
        protected cTextControl oDCStatusText = null;
        protected cPushButton oCCCloseBtn = null;



        /// <summary>
        /// Set by every AddChild and DeleteChild call, even one that fails, and reset only by
        /// InitParams; OnClose reads it.
        /// </summary>
        protected rpDesigner oDesigner;
        protected Boolean lChanged;

        /// <summary>
        /// Both hold the right-clicked row and its menu entries only while OnContextMenu builds and
        /// shows the popup, and both are nulled afterwards; Menu_Select indexes aMenuOptions by
        /// menu id.
        /// </summary>
        protected rpSectionCfgItem oItem = null;
        protected Vulcan.__Array aMenuOptions = null;

        /// <summary>
        /// OnIDropTarget_DragOver accepts a drop only on a section whose oParSection is this same
        /// object.
        /// </summary>
        protected rpSection oParSection = null;

        /// <summary>
        /// MF_ENABLED and MF_STRING are both zero, so assigning them sets no flag.
        /// </summary>
        private const uint MF_ENABLED = 0x0000, MF_STRING = 0x0000, MF_CHECKED = 0x0008, MF_SEPARATOR = 0x0800;
        private const uint DROPEFFECT_NONE = 0, DROPEFFECT_MOVE = 2;

        /*
         *
         * This is a recursive function to add the children of each object. We need to
         * resursively add the children otherwise the hierarchical listbox will not
         * "drag into" the parent - because the children wouldn't be there.
         *
         */
        public virtual void _AddKids(__Array aTarget, rpBaseDataSourceItem oParent, Vulcan.__Array aKids)
        {
            // One rpSectionCfgItem is appended to aTarget for each source item, with oParent as
            // its parent; an empty aKids appends nothing, and the recursion goes as deep as the
            // data does.
            uint nSize = Functions.ALen(aKids);
            for (uint s = 1; s <= nSize; s++)
            {
                rpBaseDataSourceItem oKid = (rpBaseDataSourceItem)__Usual.ToObject(aKids[(int)s - 1]);

                //Item
                rpSectionCfgItem oK = new rpSectionCfgItem(
                    WelnoRix.Functions.DataSourceObjectTitle(oKid),
                    WelnoRix.Functions.DataSourceBMPRow(oKid),
                    true, true, oParent, oKid);
                Functions.AAdd(aTarget, oK);

                //Attributes
                _AddKids(oK.aAttribs, oKid, oKid.Attributes);

                //Children
                _AddKids(oK.aKids, oKid, oKid.Children);
            }
        }

        public virtual __Array _BuildHierarchy()
        {

            __Array aSections = __Array.__ArrayNew(0);
            __Array aReturn = __Array.__ArrayNew(0);

            aSections = oDesigner.Sections;

            uint nSize = Functions.ALen(aSections);
            for (uint s = 1; s <= nSize; s++)
            {
                rpSection oSection = (rpSection)__Usual.ToObject(aSections[(int)s - 1]);
                // A section goes at the top level when it has no parent section or is an embedded
                // or embedded crosstab section by class name; its nested items come only through
                // the recursive fill below.
                if (oSection.oParSection == null ||
                    Functions.IsInstanceOf(oSection, "RPEMBEDDEDSECTION") ||
                    Functions.IsInstanceOf(oSection, "RPEMBEDDEDCTSECTION"))
                {

                    //Item
                    rpSectionCfgItem oK = new rpSectionCfgItem(
                        WelnoRix.Functions.DataSourceObjectTitle(oSection),
                        WelnoRix.Functions.DataSourceBMPRow(oSection),
                        true, true, null, oSection);
                    Functions.AAdd(aReturn, oK);

                    //Attributes
                    _AddKids(oK.aAttribs, oSection, oSection.Attributes);

                    //Children
                    _AddKids(oK.aKids, oSection, oSection.Children);

                }
            }

            return aReturn;
        }

        /// <summary>
        /// Wraps oChild and its whole subtree, then inserts it at nPosition. With no parent it goes
        /// into the top list; otherwise it goes under the wrapper whose oChild is oParent. It
        /// returns false only when no such wrapper is in the tree.
        /// </summary>
        public override bool AddChild(rpBaseDataSourceItem oParent, rpBaseDataSourceItem oChild, int nPosition, bool lAttribute)
        {
            lChanged = true;
            //Is it a main section?
            if (oParent == null)
            {
                //Add to topmost list
                rpSectionCfgItem oK = new rpSectionCfgItem(
                        WelnoRix.Functions.DataSourceObjectTitle(oChild),
                        WelnoRix.Functions.DataSourceBMPRow(oChild),
                        true, true, null, oChild);
                _AddKids(oK.aAttribs, oChild, oChild.Attributes);
                _AddKids(oK.aKids, oChild, oChild.Children);
                oDCDSListBox.AddObject(null, oK, nPosition, false);
                return true;
            }

            Boolean lTemp = false;
            // The attribute flag from the search is ignored; the caller's lAttribute decides where
            // the item goes.
            rpSectionCfgItem oParent2 = _FindObject(oDCDSListBox.Hierarchy, oParent, ref lTemp);
            if (oParent2 == null)
            {
                return false;
            }

            rpSectionCfgItem oKo = new rpSectionCfgItem(
                WelnoRix.Functions.DataSourceObjectTitle(oChild),
                WelnoRix.Functions.DataSourceBMPRow(oChild),
                true, true, oParent2.oChild, oChild);
            _AddKids(oKo.aAttribs, oChild, oChild.Attributes);
            _AddKids(oKo.aKids, oChild, oChild.Children);
            oDCDSListBox.AddObject(oParent2, oKo, nPosition, lAttribute);
            return true;

        }


        /// <summary>
        /// Searches depth-first, first over each item, then over its attributes, then over its
        /// children, and stops at the first item whose oChild is oObject; it returns null if none
        /// matches. For root A with attributes [B], searching for B fails at A, sets lAttribute
        /// true, finds B in A's attributes, and returns B with lAttribute still true.
        /// </summary>
        public virtual rpSectionCfgItem _FindObject(__Array aArray, rpBaseDataSourceItem oObject, ref Boolean lAttribute)
        {
            rpSectionCfgItem oReturn = null;

            uint nSize = Functions.ALen(aArray);
            for (uint n = 1; n <= nSize; n++)
            {
                rpSectionCfgItem oGroup = (rpSectionCfgItem)__Usual.ToObject(aArray[(int)n - 1]);
                if (oGroup.oChild == oObject)
                {
                    oReturn = oGroup; break;
                }

                // The flag is set before each descent, so on success it tells whether the
                // innermost list holding the match was an attributes list.
                lAttribute = true;
                oReturn = _FindObject(oGroup.aAttribs, oObject, ref lAttribute);
                if (oReturn != null)
                {
                    break;
                }
                lAttribute = false;
                oReturn = _FindObject(oGroup.aKids, oObject, ref lAttribute);
                if (oReturn != null)
                {
                    break;
                }

            }



            return oReturn;
        }

        /// <summary>
        /// Follows AddChild: a null parent removes from the top list, an unknown parent gives
        /// false, and anything else removes the row at nPosition under the found wrapper.
        /// </summary>
        public override Boolean DeleteChild(rpBaseDataSourceItem oParent, int nPosition, Boolean lAttribute)
        {
            lChanged = true;
            //Is it a main section?
            if (oParent == null)
            {
                return oDCDSListBox.DeleteObject(null, nPosition, false);
            }

            Boolean lTemp = false;
            rpSectionCfgItem oParent2 = _FindObject(oDCDSListBox.Hierarchy, oParent, ref lTemp);
            if (oParent2 == null)
            {
                return false;
            }

            return oDCDSListBox.DeleteObject(oParent2, nPosition, lAttribute);

        }

        /// <summary>
        /// Sets up captions, fonts, the bitmap strip, drag-and-drop and the tree, then shows the
        /// dialog modally; it returns true when the dialog closed with result 1, which OnClose sets
        /// only after a change.
        /// </summary>
        public virtual bool InitParams(rpDesigner oDesigner)
        {
            cHelpTopic = "Section Properties";
            this.oDesigner = oDesigner;
            lChanged = false;
            this.Caption = PririZa.Functions.rpLangString(4844);
            oCCCloseBtn.Caption = PririZa.Functions.rpLangString(4004);//Close

            // Drag-and-drop data for this dialog uses its own registered clipboard format, stored
            // in nCBFormat.
            nCBFormat = (int)CalvaVex_Classmate_Function.Functions.cmRegisterClipboardFormat("RPSECTIONCFGDLGFORMAT");
            EnableDragDrop(true);


            oDCDSListBox.Font = new cFont(__Usual._NIL, 8, "MS Sans Serif");
            oDCStatusText.Font = new cFont(__Usual._NIL, 8, "MS Sans Serif");

            cBitmap oSCBitmap = new cBitmap(new cResourceID("SECTCFGBMP", System.Runtime.InteropServices.Marshal.GetHINSTANCE(typeof(WelnoRix.Functions).Module)), 32u);
            oDCDSListBox.SetBitmap(oSCBitmap, 5, 2);

            //Build hierarchy
            oDCDSListBox.SetHierarchy(_BuildHierarchy());

            Show(1);
            bool lReturn = this.Result == 1;
            return lReturn;
        }


        /// <summary>
        /// Builds a popup only when the click came from the tree and the current row's section
        /// offers at least one menu option; the handler always returns 0.
        /// </summary>
        public override unsafe Int32 OnContextMenu(cEvent oEvent)
        {
            Int32 nReturn;


            //Did they click the top listbox?
            if ((int)oEvent.wParam == (int)oDCDSListBox.Handle(0u))
            {
                //Build a menu popup
                rpSectionCfgItem oItem = (rpSectionCfgItem)oDCDSListBox.CurrentObject;
                this.oItem = oItem;
                if (oItem != null)
                {
                    aMenuOptions = oItem.oChild.MenuOptions;
                    uint nSize = Functions.ALen(aMenuOptions);

                    if (nSize != 0)
                    {
                        cPopupMenu oContextMenu = new cPopupMenu(this);

                        //New menu structure
                        cMenuItem oMenuItem = new cMenuItem();
                        oMenuItem.InvokeOn = this;
                        oMenuItem.symCommand = new __Symbol("MENU_SELECT");

                        // Each menu id is the entry's 1-based position, which is how Menu_Select
                        // finds the entry again.
                        for (uint s = 1; s <= nSize; s++)
                        {
                            oMenuItem.MenuID = s;
                            oMenuItem.State = MF_ENABLED;
                            // A NIL entry becomes a separator. Any other entry is an array holding
                            // the caption at element 0, the target and the message for Send at
                            // elements 1 and 2, and an optional checked flag at element 3.
                            if (aMenuOptions[(int)s - 1] == __Usual._NIL)
                            {
                                oMenuItem.Type = MF_SEPARATOR;
                            }
                            else
                            {
                                oMenuItem.Type = MF_STRING;
                                oMenuItem.Caption = (String)aMenuOptions[(int)s - 1, 0];
                                // The length test stops element 3 from being read on entries that
                                // have only three elements.
                                if (Functions.ALen((__Array)aMenuOptions[(int)s - 1]) > 3 && (bool)aMenuOptions[(int)s - 1, 3])
                                {
                                    oMenuItem.State = MF_CHECKED;
                                }
                            }
                            oContextMenu.AddItem(oMenuItem);
                        }
                        oContextMenu.ShowAsPopup(this, null);
                        oContextMenu.Destroy();
                    }
                }
                aMenuOptions = null;
                this.oItem = null;

            }

            nReturn = 0;
            return nReturn;
        }

        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oMenuEvent" })]
        public virtual void Menu_Select(params __Usual[] n)
        {
            __Usual oParam = n != null && n.Length > 0 ? (__Usual)n[0] : __Usual._NIL;
            cEvent oMenuEvent = (cEvent)__Usual.ToObject(oParam);
            // The low word of wParam is the 1-based menu id set in OnContextMenu, so id 3 selects
            // aMenuOptions entry 2 (zero-based).
            int nResult = Functions.LoWord(oMenuEvent.wParam);

            // Sends the message stored in element 2 to the object in element 1, passing this
            // dialog and the designer's Names, then refreshes the status line for the change.
            Functions.Send(aMenuOptions[nResult - 1, 1], aMenuOptions[nResult - 1, 2], this, oDesigner.Names);

            UpdateStatus();
        }

        public override Int32 OnClose(cEvent oEvent)
        {
            // nResult becomes 1 only if any add or delete occurred, so closing without edits
            // reports 0.
            if (lChanged)
                nResult = 1;
            else
                nResult = 0;
            return base.OnClose(oEvent);
        }

        public override Int32 OnGetMinMaxInfo(cEvent oEvent)
        {
            unsafe
            {
                // Through the min/max structure passed in lParam, the window cannot be dragged
                // smaller than 300 by 250.
                Vulcan.VO._winMINMAXINFO* lpMMI = (Vulcan.VO._winMINMAXINFO*)oEvent.lParam;
                (*lpMMI).ptMinTrackSize.x = 300;
                (*lpMMI).ptMinTrackSize.y = 250;
            }
            return base.OnGetMinMaxInfo(oEvent);
        }

        public override Int32 OnIDropTarget_DragLeave()
        {
            // The arrow is cleared only for drags this dialog accepted at the start, which
            // lGoodDrag marks.
            if (lGoodDrag)
            {
                //Hide the insert arrow?
                this.oDCDSListBox.DrawInsertArrow(-1);
            }
            return 0;
        }

        public override Int32 OnIDropTarget_DragOver(cDropTargetEvent oEvent)
        {

            if (lGoodDrag)
            {
                // The drag image is hidden while the list redraws and shown again on every path
                // below.
                oIDropTarget.DragImage.DragShow(false);
                if (oEvent.WindowUnderMouse == oDCDSListBox)
                {
                    cPoint oPoint = oDCDSListBox.Screen2Client(Client2Screen(oEvent.Position));
                    // Moving the point down half a row makes a pointer in the lower half of a row
                    // resolve to the next row.
                    oPoint.Y += oDCDSListBox.GetItemHeight() / 2; //Halfway through row
                    Int32 nRow = oDCDSListBox.GetItemFromPoint(oPoint);

                    rpSectionCfgItem oObject = (rpSectionCfgItem)oDCDSListBox.GetObject((uint)nRow);
                    if (oObject != null)
                    {
                        rpSection oSection = (rpSection)oObject.oChild;
                        //Can only drag detail sections onto eachother
                        if ((Functions.IsInstanceOf(oSection, "RPSECTION") || Functions.IsInstanceOf(oSection, "RPLABELSECTION")
                            || Functions.IsInstanceOf(oSection, "RPCROSSTABSECTION")) && !Functions.IsInstanceOf(oSection, "RPTITLESECTION")
                            && !Functions.IsInstanceOf(oSection, "RPSUMMARYSECTION")
                            &&
                            (oParSection == oSection.oParSection))
                        {
                            oDCDSListBox.DrawInsertArrow(nRow);
                            oEvent.Effect = DROPEFFECT_MOVE;
                            oIDropTarget.DragImage.DragShow(true);
                            return 0;
                        }
                    }
                }

                //Hide the insert arrow?
                oDCDSListBox.DrawInsertArrow(-1);

                //Scroll the listboxes up or down
                DragScrollListBox(oDCDSListBox, oEvent.Position);

                oEvent.Effect = DROPEFFECT_NONE;
                oIDropTarget.DragImage.DragShow(true);
            }
            else
            {
                oEvent.Effect = DROPEFFECT_NONE;
            }
            return 0;
        }

        public override Int32 OnListBoxSelect(cControlEvent oEvent)
        {
            UpdateStatus();
            return base.OnListBoxSelect(oEvent);
        }

        public override Int32 OnSize(cSizeEvent oEvent)
        {
            cBoundingBox oArea = CanvasArea;
            // The status area is always 80 high. With a canvas bottom of 400 and a 24-high button,
            // the list ends at 281, the status runs from 286 to 366, and the button's origin sits
            // at 373, right-aligned.
            cDimension oDim = new cDimension(oDCStatusText.Size.Width, 80);
            cDimension oDim2 = oCCCloseBtn.Size;

            oArea.Left = oArea.Left + 5;
            oArea.Top = oArea.Top + 5;
            oArea.Right = oArea.Right - 5;
            oArea.Bottom = oArea.Bottom - (oDim.Height + oDim2.Height + 15);
            oDCDSListBox.WindowArea = oArea;
            oArea.Top = oArea.Bottom + 5;
            oArea.Height = oDim.Height;
            oDCStatusText.WindowArea = oArea;
            oCCCloseBtn.Origin = new cPoint(oArea.Right - oDim2.Width, oArea.Bottom + 7);

            return base.OnSize(oEvent);
        }

        public override void Refresh()
        {
            // Rebuilds the whole tree from the designer's current sections rather than patching
            // rows.
            oDCDSListBox.SetHierarchy(_BuildHierarchy());
            UpdateStatus();
        }

        public virtual void UpdateStatus()
        {
            // Shows the section's StatusInfo, or an empty caption when there is no current row or
            // the row has no section.
            rpSectionCfgItem oItem = (rpSectionCfgItem)oDCDSListBox.CurrentObject;
            if (oItem == null || oItem.oChild == null)
            {
                oDCStatusText.Caption = "";
            }
            else
            {
                oDCStatusText.Caption = oItem.oChild.StatusInfo;
            }
        }

    }
}
