/*
 * Asks the user, in a modal dialog, to pick a section type from a list, and optionally whether the
 * section is triggered. InitParams fills the list, selects the first entry and shows or hides the
 * trigger checkbox. The SectionType and Triggered properties then read the choice. The checkbox is
 * kept disabled and unchecked while a value the code rules out is selected.
 */
using System;
using Vulcan;
using CalvaVex.Classmate;

namespace CalvaVex.ReportPro3
{
    /*****************************************************************
    *   rpSectionTypeDLG class
    *****************************************************************/
    public class rpSectionTypeDlg : rpDialog
    {
        /// <summary>
        /// The OK and Cancel buttons use control ids 1 and 2, next to each other under the
        /// checkbox.
        /// </summary>
        public rpSectionTypeDlg(params __Usual[] args) : base(rpDlgLayout.DlgArgs(args, "rpSectionTypeDlg", true))
        {
            oDCSectionListBox = new cListBox(rpDlgLayout.Ctl(this, 100, 10, 10, 300, 120));
            oDCTriggeredCheckBox = new cCheckBox(rpDlgLayout.Ctl(this, 101, 10, 136, 300, 24));
            oCCOkBtn = new cPushButton(rpDlgLayout.Ctl(this, 1, 10, 164, 80, 24));
            oCCCancelBtn = new cPushButton(rpDlgLayout.Ctl(this, 2, 100, 164, 80, 24));
        }


        protected cListBox oDCSectionListBox = null;

        protected cCheckBox oDCTriggeredCheckBox = null;



        protected cPushButton oCCOkBtn = null;
        protected cPushButton oCCCancelBtn = null;

        /*
         * FUNCTION InitParams(aSections) CLASS rpSectionTypeDLG
         * PUBLIC
         */
        public virtual Boolean InitParams(__Array aSections, Boolean lAllowTrigger)
        {
            cHelpTopic = "Section Types";
            this.Caption = PririZa.Functions.rpLangString(4845);//Section Types
            oCCOkBtn.Caption = PririZa.Functions.rpLangString(4005);
            oCCCancelBtn.Caption = PririZa.Functions.rpLangString(4002);
            oDCTriggeredCheckBox.Caption = PririZa.Functions.rpLangString(4846);

            // Each row of aSections supplies a display entry and, at element 1, the value
            // SectionType returns.
            oDCSectionListBox.FillUsing(aSections);
            // The first entry is selected, which is why the checkbox test below reads only
            // aSections[0, 1].
            oDCSectionListBox.CurrentItemNo = 0;

            if (lAllowTrigger)
            {
                //Don't allow page header and page footer
                oDCTriggeredCheckBox.Enabled = !(aSections[0, 1] == 4861 || aSections[0, 1] == 4860);
            }
            else
            {
                // With triggering not allowed, the hidden checkbox also stops OnListBoxSelect from
                // changing it, so Triggered stays at the checkbox's current state.
                oDCTriggeredCheckBox.Hide();
            }

            Show(1);
            return this.Result == 1;
        }


        /*
         * FUNCTION SectionType() CLASS rpSectionTypeDLG
         * PUBLIC
         */
        public virtual Int32 SectionType
        {
            get
            {
                // Returns the selected row's value, not its position.
                return (Int32)oDCSectionListBox.CurrentItemValue;
            }
        }

        /*
         * FUNCTION OnControlClick() CLASS rpSectionTypeDLG
         * PUBLIC
         */
        public override Int32 OnControlClick(cControlClickEvent oEvent)
        {
            if (oEvent.IsLeftButton && oEvent.IsDoubleClick)
            {
                if (oEvent.Control == oDCSectionListBox)
                {
                    // A left double-click on the list closes the dialog with result 1, the same
                    // result InitParams treats as a confirmed choice.
                    EndDialog(1);
                }
            }
            return base.OnControlClick(oEvent);
        }

        /*
         * FUNCTION OnListBoxSelect() CLASS rpSectionTypeDLG
         * PUBLIC
         */
        public override Int32 OnListBoxSelect(cControlEvent oEvent)
        {
            if (oEvent.Control == oDCSectionListBox && oDCTriggeredCheckBox.IsVisible())
            {
                // Re-checked on each selection; a disabled checkbox is also cleared, so Triggered
                // never reports true for those values.
                oDCTriggeredCheckBox.Enabled = !(oDCSectionListBox.CurrentItemValue == 4861 || oDCSectionListBox.CurrentItemValue == 4860);
                if (!oDCTriggeredCheckBox.Enabled)
                {
                    oDCTriggeredCheckBox.Checked = false;
                }
            }
            return base.OnListBoxSelect(oEvent);
        }

        /*
         * FUNCTION Triggered() CLASS rpSectionTypeDLG
         * PUBLIC
         */
        public virtual Boolean Triggered
        {
            get
            {
                return oDCTriggeredCheckBox.Checked;
            }
        }

    }
}
