/*
 * Builds the report preview toolbar. AddToolbarItems adds the close, print, export, page,
 * goto-page, page-view and splitbar-lock buttons with separators between them. Each button gets a
 * menu ID, a command symbol and a tooltip fetched through rpLangString. It then creates the text
 * control that shows page numbers, and SetPageNo later writes the current page or range into it.
 * The menu IDs 10002–10009 set here are read back by rpPrintPreviewMDIChild to keep its menu in
 * step with the buttons.
 */
using System;
using Vulcan;
using CalvaVex.Classmate;
using Functions = PririZa.Functions;

namespace CalvaVex.ReportPro3
{
//=========================================================================
public class rpPreviewToolBar : cPreviewToolBar
{
        /// <summary>rpPreviewToolBar(oOwner).</summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oOwner" })]
        public rpPreviewToolBar(params __Usual[] args) : base(args)
        {
        }

    //-------------------------------------------------------------------------
    public override void AddToolbarItems()
    {
        // One cToolBarItem instance is created and reused for every button and separator. Each
        // block overwrites only the fields it sets before calling AddItem, so any field a block
        // leaves alone keeps the value from the block before it.
        cToolBarItem
        oItem;

        // Close
            //-- Button
            oItem = new cToolBarItem();
            oItem.ImageIndex     = 2;
            oItem.MenuID         = 5001;
            oItem.ButtonStyle    = cToolbar.TBSTYLE_BUTTON;
            oItem.ButtonState    = cToolbar.TBSTATE_ENABLED;
            oItem.symCommand     = new __Symbol("ONTOOLBARCLOSE");
            oItem.ToolTip        = Functions.rpLangString(__LSTRING_IDENTIFIER.__LSTRING_CLOSE);
            this.AddItem(oItem);

            //-- Separator
            oItem.ButtonStyle = cToolbar.TBSTYLE_SEP;
            // A separator changes only ButtonStyle, so it is added while the item still holds the
            // close button's image, menu ID, command and tooltip.
            this.AddItem(oItem);

        // Print
            //-- Button
            oItem.ImageIndex     = 5;
            oItem.MenuID         = 10001;
            oItem.ButtonStyle    = cToolbar.TBSTYLE_BUTTON;
            oItem.ButtonState    = cToolbar.TBSTATE_ENABLED;
            oItem.symCommand     = new __Symbol("ONTOOLBARPRINT");
            oItem.ToolTip        = Functions.rpLangString(__LSTRING_IDENTIFIER.__LSTRING_PRINT);
            this.AddItem(oItem);

        // Export
            //-- Button
            oItem.ImageIndex     = 4;
            oItem.MenuID         = 5000;
            oItem.ButtonStyle    = cToolbar.TBSTYLE_BUTTON;
            oItem.ButtonState    = cToolbar.TBSTATE_ENABLED;
            oItem.symCommand     = new __Symbol("ONTOOLBAREXPORT");
            oItem.ToolTip        = Functions.rpLangString(__LSTRING_IDENTIFIER.__LSTRING_EXPORT);
            this.AddItem(oItem);

            //-- Separator
            oItem.ButtonStyle = cToolbar.TBSTYLE_SEP;
            this.AddItem(oItem);

        // First Page
            //-- Button
            oItem.ImageIndex     = 32;
            // First, Prev, Next, Last and Goto don't set ButtonState, so they carry over the
            // TBSTATE_ENABLED left by the Export button. The MDI child reads the enabled state of
            // these buttons by menu IDs 10002–10005.
            oItem.MenuID         = 10002;
            oItem.ButtonStyle    = cToolbar.TBSTYLE_BUTTON;
            oItem.symCommand     = new __Symbol("ONTOOLBARFIRSTPAGE");
            oItem.ToolTip        = Functions.rpLangString(__LSTRING_IDENTIFIER.__LSTRING_GOTO_FIRSTPAGE);
            this.AddItem(oItem);

        // Prev Page
            //-- Button
            oItem.ImageIndex     = 33;
            oItem.MenuID         = 10003;
            oItem.ButtonStyle    = cToolbar.TBSTYLE_BUTTON;
            oItem.symCommand     = new __Symbol("ONTOOLBARPREVPAGE");
            oItem.ToolTip        = Functions.rpLangString(__LSTRING_IDENTIFIER.__LSTRING_GOTO_PREVPAGE);
            this.AddItem(oItem);

        // Next Page
            //-- Button
            oItem.ImageIndex     = 34;
            oItem.MenuID         = 10004;
            oItem.ButtonStyle    = cToolbar.TBSTYLE_BUTTON;
            oItem.symCommand     = new __Symbol("ONTOOLBARNEXTPAGE");
            oItem.ToolTip        = Functions.rpLangString(__LSTRING_IDENTIFIER.__LSTRING_GOTO_NEXTPAGE);
            this.AddItem(oItem);

        // Last Page
            //-- Button
            oItem.ImageIndex     = 35;
            oItem.MenuID         = 10005;
            oItem.ButtonStyle    = cToolbar.TBSTYLE_BUTTON;
            oItem.symCommand     = new __Symbol("ONTOOLBARLASTPAGE");
            oItem.ToolTip        = Functions.rpLangString(__LSTRING_IDENTIFIER.__LSTRING_GOTO_LASTPAGE);
            this.AddItem(oItem);

            //-- Separator
            oItem.ButtonStyle = cToolbar.TBSTYLE_SEP;
            this.AddItem(oItem);

        // Goto Page
            //-- Button
            oItem.ImageIndex     = 74;
            oItem.MenuID         = 10006;
            oItem.ButtonStyle    = cToolbar.TBSTYLE_BUTTON;
            oItem.symCommand     = new __Symbol("ONTOOLBARGOTOPAGE");
            oItem.ToolTip        = Functions.rpLangString(__LSTRING_IDENTIFIER.__LSTRING_PREVIEW_GOTOPAGE);
            this.AddItem(oItem);

            //-- Separator
            oItem.ButtonStyle = cToolbar.TBSTYLE_SEP;
            this.AddItem(oItem);

        // Single Page
            //-- Button
            oItem.ImageIndex     = 60;
            // Single and Continuous share TBSTYLE_CHECKGROUP, so they work as one radio-style
            // pair, and Single starts checked. The MDI child's OnMenuInit copies the checked
            // states of IDs 10007 and 10008 onto its menu.
            oItem.MenuID         = 10007;
            oItem.ButtonStyle    = cToolbar.TBSTYLE_CHECKGROUP;
            oItem.ButtonState    = cToolbar.TBSTATE_CHECKED | cToolbar.TBSTATE_ENABLED;
            oItem.symCommand     = new __Symbol("ONTOOLBARSINGLEPAGE");
            oItem.ToolTip        = Functions.rpLangString(__LSTRING_IDENTIFIER.__LSTRING_PREVIEW_PAGEVIEW_SINGLE);
            this.AddItem(oItem);

        // Continuous Page
            //-- Button
            oItem.ImageIndex     = 61;
            oItem.MenuID         = 10008;
            oItem.ButtonStyle    = cToolbar.TBSTYLE_CHECKGROUP;
            // Setting only TBSTATE_ENABLED clears the TBSTATE_CHECKED that Single left on the
            // shared item. Without this line both buttons of the group would start checked.
            oItem.ButtonState    = cToolbar.TBSTATE_ENABLED;
            oItem.symCommand     = new __Symbol("ONTOOLBARDOUBLEPAGE");
            oItem.ToolTip        = Functions.rpLangString(__LSTRING_IDENTIFIER.__LSTRING_PREVIEW_PAGEVIEW_DOUBLE);
            this.AddItem(oItem);

            //-- Separator
            oItem.ButtonStyle = cToolbar.TBSTYLE_SEP;
            this.AddItem(oItem);

        // Lock Splitbar
            //-- Button
            oItem.ImageIndex     = 73;
            oItem.MenuID         = 10009;
            // TBSTYLE_CHECK lets this button toggle on its own, and it starts checked.
            // Menu_PageAutoSize in the MDI child flips the same ID 10009 by hand.
            oItem.ButtonStyle    = cToolbar.TBSTYLE_CHECK;
            oItem.ButtonState    = cToolbar.TBSTATE_CHECKED | cToolbar.TBSTATE_ENABLED;
            oItem.ToolTip        = Functions.rpLangString(__LSTRING_IDENTIFIER.__LSTRING_PREVIEW_SPLITBARLOCK);
            oItem.symCommand     = new __Symbol("ONTOOLBARSPLITBARLOCK");
            this.AddItem(oItem);

            //-- Separator
            oItem.ButtonStyle = cToolbar.TBSTYLE_SEP;
            this.AddItem(oItem);

            //=========================================================================
            // WS_CHILD|WS_VISIBLE|WS_CLIPSIBLINGS|SS_NOTIFY|SS_LEFTNOWORDWRAP, WS_EX_STATICEDGE
            this.oPgText               = new cTextControl(this, 100, __Usual._NIL, __Usual._NIL, __Usual._NIL, 0x5400010C, 0x00020000u);
            this.oPgText.Font          = new cFont(12); 
    }

    //-------------------------------------------------------------------------
    public override void SetPageNo(int nFirstPage, int nLastPage)
    {
        string
        cText = "";

        // A call made before AddToolbarItems has created the label does nothing.
        if (this.oPgText != null)
        {
            // A negative first page selects a fixed message from string 4328 that carries no page
            // number.
            if (nFirstPage < 0)
            {
                cText = Functions.rpLangString(4328u);
            }
            else if (nLastPage == nFirstPage)
            {
                // A single page shows string 4329 followed by the number; for page 7 that is
                // rpLangString(4329) + Int2Str(7).
                cText = Functions.rpLangString(4329u) + CalvaVex_Classmate_Function.Functions.Int2Str(nFirstPage);
            }
            else
            {
                // Otherwise a range is built from two strings and both numbers. For pages 3 to 5
                // the text is rpLangString(4330) + Int2Str(3) + rpLangString(4331) + Int2Str(5).
                cText = Functions.rpLangString(4330u) + CalvaVex_Classmate_Function.Functions.Int2Str(nFirstPage) +
                        Functions.rpLangString(4331u) + CalvaVex_Classmate_Function.Functions.Int2Str(nLastPage);
            }

            // Every branch above assigns cText, so the label is replaced on each call and its
            // empty starting value is never shown.
            this.oPgText.TextValue = cText;
        }
    }
}
}

namespace CalvaVex.ReportPro3
{
	/// <summary>The language string IDs of the preview toolbar's tips (the archive viewer's toolbar uses the same).</summary>
	internal static class __LSTRING_IDENTIFIER
	{
		/// <summary>
		/// AddToolbarItems passes these IDs to rpLangString for the tooltips, while SetPageNo uses
		/// literal IDs instead.
		/// </summary>
		internal const uint __LSTRING_CLOSE = 4327u;
		internal const uint __LSTRING_PRINT = 4084u;
		internal const uint __LSTRING_EXPORT = 4193u;
		internal const uint __LSTRING_GOTO_FIRSTPAGE = 4074u;
		internal const uint __LSTRING_GOTO_PREVPAGE = 4082u;
		internal const uint __LSTRING_GOTO_NEXTPAGE = 4080u;
		internal const uint __LSTRING_GOTO_LASTPAGE = 4078u;
		internal const uint __LSTRING_PREVIEW_GOTOPAGE = 4076u;
		internal const uint __LSTRING_PREVIEW_PAGEVIEW_SINGLE = 4199u;
		internal const uint __LSTRING_PREVIEW_PAGEVIEW_DOUBLE = 4200u;
		internal const uint __LSTRING_PREVIEW_SPLITBARLOCK = 4201u;
	}
}
