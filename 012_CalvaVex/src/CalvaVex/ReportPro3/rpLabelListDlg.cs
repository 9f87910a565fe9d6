/*
 * Lets the user pick a label layout from a list and then reports that layout's page geometry.
 * InitParams localizes the captions, calls LoadLabelList with the aLabels names array and the
 * aConfig field, fills the list box from aLabels and shows the dialog modally. OnClose turns the
 * list selection into ElementIndex, and every geometry getter reads its value from row
 * ElementIndex-1 of aConfig, so the getters are meant to be read after InitParams returns. Sizes
 * stored in aConfig in inches are returned in twips.
 */
using CalvaVex.Classmate;
using CalvaVex.ReportPro3;
using WelnoRix;
using PririZa;
using System;
using System.Xml.Serialization;
using Vulcan;

namespace CalvaVex.ReportPro3
{
    public class rpLabelListDlg : rpDialog
    {
        public rpLabelListDlg(params __Usual[] args) : base(rpDlgLayout.DlgArgs(args, "rpLabelListDlg", true))
        {
            oDCLabelListBox = new cListBox(rpDlgLayout.Ctl(this, 100, 10, 10, 300, 120));
            oCCOkBtn = new cPushButton(rpDlgLayout.Ctl(this, 1, 10, 136, 80, 24));
            oCCCancelBtn = new cPushButton(rpDlgLayout.Ctl(this, 2, 100, 136, 80, 24));
        }

        protected cListBox oDCLabelListBox;
        protected cPushButton oCCOkBtn;
        protected cPushButton oCCCancelBtn;
        /// <summary>
        /// One row per label layout, read at row ElementIndex-1. Columns 0 to 3 hold the top, left,
        /// bottom and right margins, 4 and 5 the column width and height, 6 and 7 the horizontal
        /// and vertical gaps, 8 the column count, 9 and 10 the custom paper dimensions, 11 the
        /// paper size code and 12 the landscape flag.
        /// </summary>
        protected __Array aConfig;
        /// <summary>
        /// The 1-based number of the selected label, written only by OnClose, so it stays 0 until
        /// then. The getters subtract one, so a value of 3 makes them read row 2 of aConfig.
        /// </summary>
        protected uint ElementIndex;

        public virtual int BottomMargin
        {
            get
            {
                return WelnoRix.Functions.Inches2TWIPS((__VOFloat)aConfig.__GetElement(new int[] { (int)ElementIndex - 1, 2 }));
            }
        }

        public override int OnControlClick(cControlClickEvent oEvent)
        {
            int RetVal__;
            // str_local: oCtl : cControl
            cControl oCtl;
            oCtl = ((cControlNotifyEvent)oEvent).Control;
            // A left double-click on the list ends the dialog with result 1, the same value
            // InitParams treats as acceptance. The base handler still runs afterwards.
            if ((object)oCtl == (object)oDCLabelListBox && oEvent.IsLeftButton && oEvent.IsDoubleClick)
            {
                this.EndDialog(1);
            }
            RetVal__ = base.OnControlClick(oEvent);
            return RetVal__;
        }

        public virtual int ColHeight
        {
            get
            {
                return WelnoRix.Functions.Inches2TWIPS((__VOFloat)aConfig.__GetElement(new int[] { (int)ElementIndex - 1, 5 }));
            }
        }

        public virtual int Columns
        {
            get
            {
                // Column 8 holds a plain count, so unlike the sizes it is cast straight to int
                // with no unit conversion.
                return (int)aConfig.__GetElement(new int[] { (int)ElementIndex - 1, 8 });
            }
        }

        public virtual int ColWidth
        {
            get
            {
                return WelnoRix.Functions.Inches2TWIPS((__VOFloat)aConfig.__GetElement(new int[] { (int)ElementIndex - 1, 4 }));
            }
        }

        public virtual int HColGap
        {
            get
            {
                return WelnoRix.Functions.Inches2TWIPS((__VOFloat)aConfig.__GetElement(new int[] { (int)ElementIndex - 1, 6 }));
            }
        }

        public virtual string LabelName
        {
            get
            {
                return oDCLabelListBox.CurrentItem;
            }
        }

        public virtual int LeftMargin
        {
            get
            {
                return WelnoRix.Functions.Inches2TWIPS((__VOFloat)aConfig.__GetElement(new int[] { (int)ElementIndex - 1, 1 }));
            }
        }

        public virtual bool LandScape
        {
            get
            {
                return (bool)aConfig.__GetElement(new int[] { (int)ElementIndex - 1, 12 });
            }
        }

        public virtual bool InitParams()
        {
            // str_local: aLabels : Array
            __Array aLabels = __Array.__ArrayNew(0);
            cHelpTopic = "";
            this.Caption = PririZa.Functions.rpLangString(4062U);
            oCCOkBtn.Caption = PririZa.Functions.rpLangString(4005U);
            oCCCancelBtn.Caption = PririZa.Functions.rpLangString(4002U);
            WelnoRix.Functions.LoadLabelList(aLabels, aConfig, false, false, true);
            oDCLabelListBox.FillUsing(aLabels);
            // Preselecting the first item means OnClose still sees a valid selection if the user
            // accepts without clicking an item.
            oDCLabelListBox.CurrentItemNo = 0;
            this.Show(1);
            return this.Result == 1;
        }

        public override int OnClose(cEvent oEvent)
        {
            int RetVal__;
            // CurrentItemNo is 0-based, so adding one gives the 1-based ElementIndex, and the
            // first item yields 1.
            ElementIndex = (UInt32)(oDCLabelListBox.CurrentItemNo + 1);
            RetVal__ = base.OnClose(oEvent);
            return RetVal__;
        }

        public virtual int PaperLength
        {
            get
            {
                // str_local: ps : Int32
                int ps;
                ps = PaperSize;
                // Paper size code 256 takes its dimensions from the row itself. Length uses column
                // 10 in portrait and column 9 in landscape, the reverse of PaperWidth, so the
                // orientation swaps the two.
                if (ps == 256)
                {
                    if (LandScape)
                    {
                        return WelnoRix.Functions.Inches2TWIPS((__VOFloat)aConfig.__GetElement(new int[] { (int)ElementIndex - 1, 9 }));
                    }
                    else
                        return WelnoRix.Functions.Inches2TWIPS((__VOFloat)aConfig.__GetElement(new int[] { (int)ElementIndex - 1, 10 }));
                }
                // Any other code asks GetPaperSize for the size. The result is converted from
                // tenths of a millimetre to user units and then to twips.
                return WelnoRix.Functions.User2TWIPS(WelnoRix.Functions.TenthsMM2User(CalvaVex_Classmate_Gui.Functions.GetPaperSize(ps, LandScape)));
            }
        }

        public virtual int PaperSize
        {
            get
            {
                return (int)aConfig.__GetElement(new int[] { (int)ElementIndex - 1, 11 });
            }
        }

        public virtual int PaperWidth
        {
            get
            {
                // str_local: ps : Int32
                int ps;
                ps = PaperSize;
                if (ps == 256)
                {
                    if (LandScape)
                    {
                        return WelnoRix.Functions.Inches2TWIPS((__VOFloat)aConfig.__GetElement(new int[] { (int)ElementIndex - 1, 10 }));
                    }
                    else
                        return WelnoRix.Functions.Inches2TWIPS((__VOFloat)aConfig.__GetElement(new int[] { (int)ElementIndex - 1, 9 }));
                }
                // Passes the negated landscape flag, where PaperLength passes it unchanged.
                return WelnoRix.Functions.User2TWIPS(WelnoRix.Functions.TenthsMM2User(CalvaVex_Classmate_Gui.Functions.GetPaperSize(ps, !LandScape)));
            }
        }

        public virtual int RightMargin
        {
            get
            {
                return WelnoRix.Functions.Inches2TWIPS((__VOFloat)aConfig.__GetElement(new int[] { (int)ElementIndex - 1, 3 }));
            }
        }

        public virtual int TopMargin
        {
            get
            {
                return WelnoRix.Functions.Inches2TWIPS((__VOFloat)aConfig.__GetElement(new int[] { (int)ElementIndex - 1, 0 }));
            }
        }

        public virtual int VColGap
        {
            get
            {
                return WelnoRix.Functions.Inches2TWIPS((__VOFloat)aConfig.__GetElement(new int[] { (int)ElementIndex - 1, 7 }));
            }
        }
    }
}
