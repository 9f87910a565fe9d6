using CalvaVex.Classmate;
using System;

namespace CalvaVex.ReportPro3
{
    public class rpDOAlignDlg : rpDialog
    {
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

        protected bool lMultiple;
        protected bool lActive;

        #endregion

        #region Event Handlers

        public virtual void EnableControls()
        {
            if (lActive)
            {
                lActive = false;
                bool flag = !oDCBandRight.Checked && !oDCRight.Checked && !oDCHorizontalCenter.Checked && !oDCBandCenterHorizontal.Checked && !oDCEvenHorizontal.Checked && !oDCEvenHorizontal.Checked;
                oDCBandLeft.Enabled = flag && !oDCLeft.Checked;
                oDCLeft.Enabled = flag && !oDCBandLeft.Checked && lMultiple;
                flag = !oDCBandLeft.Checked && !oDCLeft.Checked && !oDCHorizontalCenter.Checked && !oDCBandCenterHorizontal.Checked && !oDCEvenHorizontal.Checked && !oDCEvenHorizontal.Checked;
                oDCBandRight.Enabled = flag && !oDCRight.Checked;
                oDCRight.Enabled = flag && !oDCBandRight.Checked && lMultiple;
                flag = !oDCBandBottom.Checked && !oDCBottom.Checked && !oDCVerticalCenter.Checked && !oDCBandCenterVertical.Checked && !oDCEvenHorizontal.Checked;
                oDCBandTop.Enabled = flag && !oDCTop.Checked;
                oDCTop.Enabled = flag && !oDCBandTop.Checked && lMultiple;
                flag = !oDCBandTop.Checked && !oDCTop.Checked && !oDCVerticalCenter.Checked && !oDCBandCenterVertical.Checked && !oDCEvenHorizontal.Checked;
                oDCBandBottom.Enabled = flag && !oDCBottom.Checked;
                oDCBottom.Enabled = flag && !oDCBandBottom.Checked && lMultiple;
                flag = !oDCBandLeft.Checked && !oDCBandRight.Checked && !oDCLeft.Checked && !oDCRight.Checked && !oDCBandCenterHorizontal.Checked && !oDCEvenHorizontal.Checked;
                oDCHorizontalCenter.Enabled = flag && lMultiple;
                flag = !oDCBandTop.Checked && !oDCBandBottom.Checked && !oDCTop.Checked && !oDCBottom.Checked && !oDCBandCenterVertical.Checked && !oDCEvenHorizontal.Checked;
                oDCVerticalCenter.Enabled = flag && lMultiple;
                oDCSameHSize.Enabled = !oDCSameSize.Checked && lMultiple;
                oDCSameVSize.Enabled = !oDCSameSize.Checked && lMultiple;
                oDCSameSize.Enabled = lMultiple;
                flag = !oDCEvenHorizontal.Checked && !oDCBandTop.Checked && !oDCBandBottom.Checked && !oDCTop.Checked && !oDCBottom.Checked;
                oDCBandCenterVertical.Enabled = flag;
                flag = !oDCEvenHorizontal.Checked && !oDCBandLeft.Checked && !oDCBandRight.Checked && !oDCLeft.Checked && !oDCRight.Checked;
                oDCBandCenterHorizontal.Enabled = flag;
                flag = !oDCBandLeft.Checked && !oDCBandRight.Checked && !oDCBandTop.Checked && !oDCBandBottom.Checked && !oDCLeft.Checked && !oDCRight.Checked && !oDCTop.Checked && !oDCBottom.Checked && !oDCHorizontalCenter.Checked && !oDCVerticalCenter.Checked && !oDCBandCenterVertical.Checked && !oDCBandCenterHorizontal.Checked;
                oDCEvenHorizontal.Enabled = flag && lMultiple;
                lActive = true;
            }
        }

        public override int OnControlClick(cControlClickEvent oEvent)
        {
            EnableControls();
            return base.OnControlClick(oEvent);
        }

        #endregion

        #region Methods

        public virtual bool InitParams(bool lMultiple)
        {
            cHelpTopic = "Object Alignment";
            this.lMultiple = lMultiple;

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
            lActive = true;
            EnableControls();
            Show(1);

            return Result == 1;
        }

        #endregion

        #region Properties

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

        public virtual bool SameHorizontal => oDCSameHSize.Checked;

        public virtual bool SameSize => oDCSameSize.Checked;

        public virtual bool SameVertical => oDCSameVSize.Checked;

        public virtual bool Top => oDCTop.Checked;

        public virtual bool VerticalCenter => oDCVerticalCenter.Checked;

        #endregion
    }
}
