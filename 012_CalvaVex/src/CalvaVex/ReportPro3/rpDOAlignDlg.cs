/*
 * Collects object alignment and sizing choices as check boxes in a dialog, then exposes each
 * choice as a read-only property. A caller runs InitParams, passing whether several objects are
 * involved. InitParams loads every caption from rpLangString by numeric id, enables the boxes that
 * fit the current selection, calls Show(1), and reports whether Result came back as 1. While the
 * dialog is up, each control click reruns EnableControls, so conflicting options stay disabled.
 * The caller then reads the properties.
 */
using CalvaVex.Classmate;
using System;

namespace CalvaVex.ReportPro3
{
    public class rpDOAlignDlg : rpDialog
    {
        /// <summary>
        /// Lays out one column of controls. Group boxes start at y 10 and step down by 26 (height
        /// 22). Check boxes start at y 140 and step by 28 (height 24), using ids 105 to 120. The
        /// two push buttons share y 588, use ids 1 and 2, and sit side by side at x 10 and 100.
        /// </summary>
        public rpDOAlignDlg(params Vulcan.__Usual[] args) : base(rpDlgLayout.DlgArgs(args, "rpDOAlignDlg", true))
        {
            oDCGroupBox1 = new cGroupBox(rpDlgLayout.Ctl(this, 100, 10, 10, 300, 22));
            oDCGroupBox2 = new cGroupBox(rpDlgLayout.Ctl(this, 101, 10, 36, 300, 22));
            oDCGroupBox3 = new cGroupBox(rpDlgLayout.Ctl(this, 102, 10, 62, 300, 22));
            oDCGroupBox4 = new cGroupBox(rpDlgLayout.Ctl(this, 103, 10, 88, 300, 22));
            oDCGroupBox5 = new cGroupBox(rpDlgLayout.Ctl(this, 104, 10, 114, 300, 22));
            oDCBandLeft = new cCheckBox(rpDlgLayout.Ctl(this, 105, 10, 140, 300, 24));
            oDCBandRight = new cCheckBox(rpDlgLayout.Ctl(this, 106, 10, 168, 300, 24));
            oDCBandTop = new cCheckBox(rpDlgLayout.Ctl(this, 107, 10, 196, 300, 24));
            oDCBandBottom = new cCheckBox(rpDlgLayout.Ctl(this, 108, 10, 224, 300, 24));
            oDCLeft = new cCheckBox(rpDlgLayout.Ctl(this, 109, 10, 252, 300, 24));
            oDCRight = new cCheckBox(rpDlgLayout.Ctl(this, 110, 10, 280, 300, 24));
            oDCTop = new cCheckBox(rpDlgLayout.Ctl(this, 111, 10, 308, 300, 24));
            oDCBottom = new cCheckBox(rpDlgLayout.Ctl(this, 112, 10, 336, 300, 24));
            oDCHorizontalCenter = new cCheckBox(rpDlgLayout.Ctl(this, 113, 10, 364, 300, 24));
            oDCVerticalCenter = new cCheckBox(rpDlgLayout.Ctl(this, 114, 10, 392, 300, 24));
            oDCSameSize = new cCheckBox(rpDlgLayout.Ctl(this, 115, 10, 420, 300, 24));
            oDCSameVSize = new cCheckBox(rpDlgLayout.Ctl(this, 116, 10, 448, 300, 24));
            oDCSameHSize = new cCheckBox(rpDlgLayout.Ctl(this, 117, 10, 476, 300, 24));
            oDCBandCenterVertical = new cCheckBox(rpDlgLayout.Ctl(this, 118, 10, 504, 300, 24));
            oDCBandCenterHorizontal = new cCheckBox(rpDlgLayout.Ctl(this, 119, 10, 532, 300, 24));
            oDCEvenHorizontal = new cCheckBox(rpDlgLayout.Ctl(this, 120, 10, 560, 300, 24));
            oCCOkBtn = new cPushButton(rpDlgLayout.Ctl(this, 1, 10, 588, 80, 24));
            oCCCancelBtn = new cPushButton(rpDlgLayout.Ctl(this, 2, 100, 588, 80, 24));
        }

        #region Fields

        protected cGroupBox oDCGroupBox1;
        protected cGroupBox oDCGroupBox2;
        protected cGroupBox oDCGroupBox3;
        protected cGroupBox oDCGroupBox4;
        protected cGroupBox oDCGroupBox5;

        protected cCheckBox oDCBandLeft;
        protected cCheckBox oDCBandRight;
        protected cCheckBox oDCBandTop;
        protected cCheckBox oDCBandBottom;
        protected cCheckBox oDCLeft;
        protected cCheckBox oDCRight;
        protected cCheckBox oDCTop;
        protected cCheckBox oDCBottom;
        protected cCheckBox oDCHorizontalCenter;
        protected cCheckBox oDCVerticalCenter;
        protected cCheckBox oDCSameSize;
        protected cCheckBox oDCSameVSize;
        protected cCheckBox oDCSameHSize;
        protected cCheckBox oDCBandCenterVertical;
        protected cCheckBox oDCBandCenterHorizontal;
        protected cCheckBox oDCEvenHorizontal;

        protected cPushButton oCCOkBtn;
        protected cPushButton oCCCancelBtn;

        /// <summary>
        /// Set only by InitParams. While false, EnableControls keeps Left, Right, Top, Bottom, both
        /// center options, the three same-size options and EvenHorizontal disabled; only the band
        /// options and the two band-center options can then be enabled.
        /// </summary>
        protected bool lMultiple;
        /// <summary>
        /// Guards EnableControls. It is false until InitParams sets it, so clicks before then
        /// change nothing. It is cleared while EnableControls runs, so a nested call made during
        /// that run returns at once.
        /// </summary>
        protected bool lActive;

        #endregion

        #region Event Handlers

        /// <summary>
        /// Disables each option while a conflicting one on the same axis is checked, but leaves a
        /// checked option enabled so it can be cleared. Example: with BandLeft checked, Left,
        /// BandRight, Right, HorizontalCenter, BandCenterHorizontal and EvenHorizontal all become
        /// disabled, while BandLeft stays enabled.
        /// </summary>
        public virtual void EnableControls()
        {
            if (lActive)
            {
                lActive = false;
                // The left pair is blocked by any right, horizontal-center or EvenHorizontal
                // choice. Within the pair, each box is blocked by the other.
                bool flag = !oDCBandRight.Checked && !oDCRight.Checked && !oDCHorizontalCenter.Checked && !oDCBandCenterHorizontal.Checked && !oDCEvenHorizontal.Checked && !oDCEvenHorizontal.Checked;
                oDCBandLeft.Enabled = flag && !oDCLeft.Checked;
                oDCLeft.Enabled = flag && !oDCBandLeft.Checked && lMultiple;
                // Mirror of the left rule for the right pair, blocked by any left or
                // horizontal-center choice.
                flag = !oDCBandLeft.Checked && !oDCLeft.Checked && !oDCHorizontalCenter.Checked && !oDCBandCenterHorizontal.Checked && !oDCEvenHorizontal.Checked && !oDCEvenHorizontal.Checked;
                oDCBandRight.Enabled = flag && !oDCRight.Checked;
                oDCRight.Enabled = flag && !oDCBandRight.Checked && lMultiple;
                // Vertical counterpart of the left and right rules. EvenHorizontal blocks the top
                // and bottom pairs here too.
                flag = !oDCBandBottom.Checked && !oDCBottom.Checked && !oDCVerticalCenter.Checked && !oDCBandCenterVertical.Checked && !oDCEvenHorizontal.Checked;
                oDCBandTop.Enabled = flag && !oDCTop.Checked;
                oDCTop.Enabled = flag && !oDCBandTop.Checked && lMultiple;
                flag = !oDCBandTop.Checked && !oDCTop.Checked && !oDCVerticalCenter.Checked && !oDCBandCenterVertical.Checked && !oDCEvenHorizontal.Checked;
                oDCBandBottom.Enabled = flag && !oDCBottom.Checked;
                oDCBottom.Enabled = flag && !oDCBandBottom.Checked && lMultiple;
                // HorizontalCenter needs every left and right option and BandCenterHorizontal to
                // be unchecked, as well as EvenHorizontal.
                flag = !oDCBandLeft.Checked && !oDCBandRight.Checked && !oDCLeft.Checked && !oDCRight.Checked && !oDCBandCenterHorizontal.Checked && !oDCEvenHorizontal.Checked;
                oDCHorizontalCenter.Enabled = flag && lMultiple;
                flag = !oDCBandTop.Checked && !oDCBandBottom.Checked && !oDCTop.Checked && !oDCBottom.Checked && !oDCBandCenterVertical.Checked && !oDCEvenHorizontal.Checked;
                oDCVerticalCenter.Enabled = flag && lMultiple;
                // SameSize takes over both single-axis size options. SameSize itself depends only
                // on lMultiple.
                oDCSameHSize.Enabled = !oDCSameSize.Checked && lMultiple;
                oDCSameVSize.Enabled = !oDCSameSize.Checked && lMultiple;
                oDCSameSize.Enabled = lMultiple;
                // The band-center options skip the lMultiple check, so they stay available for a
                // single object.
                flag = !oDCEvenHorizontal.Checked && !oDCBandTop.Checked && !oDCBandBottom.Checked && !oDCTop.Checked && !oDCBottom.Checked;
                oDCBandCenterVertical.Enabled = flag;
                flag = !oDCEvenHorizontal.Checked && !oDCBandLeft.Checked && !oDCBandRight.Checked && !oDCLeft.Checked && !oDCRight.Checked;
                oDCBandCenterHorizontal.Enabled = flag;
                // EvenHorizontal is blocked by every alignment option; only the three same-size
                // options can be combined with it.
                flag = !oDCBandLeft.Checked && !oDCBandRight.Checked && !oDCBandTop.Checked && !oDCBandBottom.Checked && !oDCLeft.Checked && !oDCRight.Checked && !oDCTop.Checked && !oDCBottom.Checked && !oDCHorizontalCenter.Checked && !oDCVerticalCenter.Checked && !oDCBandCenterVertical.Checked && !oDCBandCenterHorizontal.Checked;
                oDCEvenHorizontal.Enabled = flag && lMultiple;
                // Re-arms the guard so the next click recalculates.
                lActive = true;
            }
        }

        /// <summary>
        /// Recalculates enabled states on every control click, buttons included, then returns
        /// whatever the base handler returns.
        /// </summary>
        public override int OnControlClick(cControlClickEvent oEvent)
        {
            EnableControls();
            return base.OnControlClick(oEvent);
        }

        #endregion

        #region Methods

        /// <summary>
        /// The parameter shares the field's name, which is why the assignment uses this.
        /// </summary>
        public virtual bool InitParams(bool lMultiple)
        {
            cHelpTopic = "Object Alignment";
            this.lMultiple = lMultiple;

            // Blank captions leave the group boxes as plain frames.
            oDCGroupBox1.Caption = "";
            oDCGroupBox2.Caption = "";
            oDCGroupBox3.Caption = "";
            oDCGroupBox4.Caption = "";
            oDCGroupBox5.Caption = "";
            Caption = PririZa.Functions.rpLangString(5569u);
            oCCOkBtn.Caption = PririZa.Functions.rpLangString(4005u);
            oCCCancelBtn.Caption = PririZa.Functions.rpLangString(4002u);
            oDCBandLeft.Caption = PririZa.Functions.rpLangString(5575u);
            oDCBandRight.Caption = PririZa.Functions.rpLangString(5577u);
            oDCBandTop.Caption = PririZa.Functions.rpLangString(5572u);
            oDCBandBottom.Caption = PririZa.Functions.rpLangString(5571u);
            oDCLeft.Caption = PririZa.Functions.rpLangString(5574u);
            oDCRight.Caption = PririZa.Functions.rpLangString(5576u);
            oDCTop.Caption = PririZa.Functions.rpLangString(5578u);
            oDCBottom.Caption = PririZa.Functions.rpLangString(5570u);
            oDCHorizontalCenter.Caption = PririZa.Functions.rpLangString(5573u);
            oDCVerticalCenter.Caption = PririZa.Functions.rpLangString(5579u);
            oDCSameSize.Caption = PririZa.Functions.rpLangString(5584u);
            oDCSameVSize.Caption = PririZa.Functions.rpLangString(5585u);
            oDCSameHSize.Caption = PririZa.Functions.rpLangString(5583u);
            oDCBandCenterVertical.Caption = PririZa.Functions.rpLangString(5581u);
            oDCBandCenterHorizontal.Caption = PririZa.Functions.rpLangString(5580u);
            oDCEvenHorizontal.Caption = PririZa.Functions.rpLangString(5582u);
            // This must be set before EnableControls runs. Otherwise that first call returns at
            // once and every box keeps the enabled state it had after construction.
            lActive = true;
            EnableControls();
            // Result is read after Show(1); InitParams returns false for any value other than 1.
            Show(1);

            return Result == 1;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Each property reads the box's Checked value at the moment it is called, so the caller
        /// reads them after InitParams returns.
        /// </summary>
        public virtual bool BandBottom => oDCBandBottom.Checked;

        public virtual bool BandCenterHorizontal => oDCBandCenterHorizontal.Checked;

        public virtual bool BandCenterVertical => oDCBandCenterVertical.Checked;

        public virtual bool BandLeft => oDCBandLeft.Checked;

        public virtual bool BandRight => oDCBandRight.Checked;

        public virtual bool BandTop => oDCBandTop.Checked;

        public virtual bool Bottom => oDCBottom.Checked;

        public virtual bool EvenHorizontal => oDCEvenHorizontal.Checked;

        public virtual bool HorizontalCenter => oDCHorizontalCenter.Checked;

        public virtual bool Left => oDCLeft.Checked;

        public virtual bool Right => oDCRight.Checked;

        /// <summary>
        /// SameHorizontal and SameVertical map to the HSize and VSize boxes.
        /// </summary>
        public virtual bool SameHorizontal => oDCSameHSize.Checked;

        public virtual bool SameSize => oDCSameSize.Checked;

        public virtual bool SameVertical => oDCSameVSize.Checked;

        public virtual bool Top => oDCTop.Checked;

        public virtual bool VerticalCenter => oDCVerticalCenter.Checked;

        #endregion
    }
}
