/*
 * Builds the archive viewer's toolbar. It adds open, close, print, export, page navigation,
 * go-to-page, single/double page and split-bar lock buttons. Each button is bound by symbol to a
 * command named after the viewer control's OnToolbar methods, and by MenuID to the ids that the
 * viewer control enables, disables and checks. One cToolBarItem is reused for every AddItem call,
 * so a field that is not set again keeps its earlier value. After the buttons, a page-number text
 * control with its own font is created.
 */
using Vulcan;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using CalvaVex.Classmate;

namespace CalvaVex.ReportPro3
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class rpAViewerToolBar : cPreviewToolBar
    {
        /// <summary>rpAViewerToolBar(oOwner).</summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oOwner" })]
        public rpAViewerToolBar(params __Usual[] args) : base(args)
        {
        }

        public override void AddToolbarItems()
        {
            // The single item object is filled and added again for each button below, so the order
            // of assignments matters.
            cToolBarItem item = new cToolBarItem();
            item.ImageIndex = 1;
            item.MenuID = 5002;
            item.ButtonStyle = 0;
            item.ButtonState = 4;
            item.symCommand = new __Symbol("ONTOOLBAROPEN");
            item.ToolTip = PririZa.Functions.rpLangString(4323u);
            AddItem(item);
            item.ImageIndex = 2;
            item.MenuID = 5001;
            item.ButtonStyle = 0;
            item.ButtonState = 4;
            item.symCommand = new __Symbol("ONTOOLBARCLOSE");
            item.ToolTip = PririZa.Functions.rpLangString(4327u);
            AddItem(item);
            // Only ButtonStyle changes here, so this added entry keeps the close button's image,
            // id, command and tooltip.
            item.ButtonStyle = 1;
            AddItem(item);
            item.ImageIndex = 5;
            item.MenuID = 10001;
            item.ButtonStyle = 0;
            item.ButtonState = 4;
            item.symCommand = new __Symbol("ONTOOLBARPRINT");
            item.ToolTip = PririZa.Functions.rpLangString(4084u);
            AddItem(item);
            item.ImageIndex = 4;
            item.MenuID = 5000;
            item.ButtonStyle = 0;
            item.ButtonState = 4;
            item.symCommand = new __Symbol("ONTOOLBAREXPORT");
            item.ToolTip = PririZa.Functions.rpLangString(4193u);
            AddItem(item);
            item.ButtonStyle = 1;
            AddItem(item);
            item.ImageIndex = 32;
            item.MenuID = 10002;
            item.ButtonStyle = 0;
            // ButtonState is not set for the navigation items, so they keep the 4 left by the
            // export item.
            item.symCommand = new __Symbol("ONTOOLBARFIRSTPAGE");
            item.ToolTip = PririZa.Functions.rpLangString(4074u);
            AddItem(item);
            item.ImageIndex = 33;
            item.MenuID = 10003;
            item.ButtonStyle = 0;
            item.symCommand = new __Symbol("ONTOOLBARPREVPAGE");
            item.ToolTip = PririZa.Functions.rpLangString(4082u);
            AddItem(item);
            item.ImageIndex = 34;
            item.MenuID = 10004;
            item.ButtonStyle = 0;
            item.symCommand = new __Symbol("ONTOOLBARNEXTPAGE");
            item.ToolTip = PririZa.Functions.rpLangString(4080u);
            AddItem(item);
            item.ImageIndex = 35;
            item.MenuID = 10005;
            item.ButtonStyle = 0;
            item.symCommand = new __Symbol("ONTOOLBARLASTPAGE");
            item.ToolTip = PririZa.Functions.rpLangString(4078u);
            AddItem(item);
            item.ButtonStyle = 1;
            AddItem(item);
            item.ImageIndex = 74;
            item.MenuID = 10006;
            item.ButtonStyle = 0;
            item.symCommand = new __Symbol("ONTOOLBARGOTOPAGE");
            item.ToolTip = PririZa.Functions.rpLangString(4076u);
            AddItem(item);
            item.ButtonStyle = 1;
            AddItem(item);
            item.ImageIndex = 60;
            item.MenuID = 10007;
            // Single and double page share ButtonStyle 6 and differ in state. EnableToolBarButtons
            // later checks whichever one matches the number of page windows.
            item.ButtonStyle = 6;
            item.ButtonState = 5;
            item.symCommand = new __Symbol("ONTOOLBARSINGLEPAGE");
            item.ToolTip = PririZa.Functions.rpLangString(4199u);
            AddItem(item);
            item.ImageIndex = 61;
            item.MenuID = 10008;
            item.ButtonStyle = 6;
            item.ButtonState = 4;
            item.symCommand = new __Symbol("ONTOOLBARDOUBLEPAGE");
            item.ToolTip = PririZa.Functions.rpLangString(4200u);
            AddItem(item);
            item.ButtonStyle = 1;
            AddItem(item);
            // MenuID 10009 is the id that the viewer control reads with IsChecked to decide
            // between auto-sized pages and pages sized by the dragged split bars.
            item.ImageIndex = 73;
            item.MenuID = 10009;
            item.ButtonStyle = 2;
            item.ButtonState = 1;
            item.ToolTip = PririZa.Functions.rpLangString(4201u);
            item.symCommand = new __Symbol("ONTOOLBARSPLITBARLOCK");
            AddItem(item);
            item.ButtonStyle = 1;
            AddItem(item);
            // oPgText is not declared in this class; it is created last so it follows all the
            // buttons, and it gets a font of its own.
            oPgText = new cTextControl(__Usual.op_Implicit((object)this), 100, __Usual._NIL, __Usual._NIL, __Usual._NIL, 1409286412, 131072u);
            cTextControl pageText = oPgText;
            pageText.Font = new cFont(12);
            return;
        }
    }
}
