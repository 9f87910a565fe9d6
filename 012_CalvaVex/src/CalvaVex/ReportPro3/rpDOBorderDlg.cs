/*
 * A modal dialog edits the border of a rectangle report object. It works on a clone, so the
 * original object is never touched. InitParams must be called first: it captions and primes the
 * controls, fills the line list, shows the dialog and reports whether it closed with result 1. The
 * side buttons copy the chosen line and the colour sliders into the public border fields.
 * RepaintExample then writes those fields into the clone and redraws the preview. The slider and
 * edit handlers keep each slider and its edit box in step, guarded by lActive against re-entry.
 * After a true return, the caller reads the public fields.
 */
#pragma warning disable 1591

namespace CalvaVex.ReportPro3
{
	using global::System;
	using global::Vulcan;
	using global::CalvaVex.Classmate;

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class rpDOBorderDlg : rpDialog
	{
		/// <summary>
		/// The constructor only creates and places the controls. Captions, ranges, enabled states
		/// and list contents are all left to InitParams, so the dialog is not usable until that
		/// method runs.
		/// </summary>
		public rpDOBorderDlg(params __Usual[] args) : base(rpDlgLayout.DlgArgs(args, "rpDOBorderDlg", true))
		{
			oDCDOExample = new rpDOExampleControl(rpDlgLayout.Ctl(this, 100, 10, 10, 300, 100));
			oCCTopBtn = new cSpeedButton(rpDlgLayout.Ctl(this, 101, 10, 116, 300, 24));
			oCCBottomBtn = new cSpeedButton(rpDlgLayout.Ctl(this, 102, 10, 144, 300, 24));
			oCCLeftBtn = new cSpeedButton(rpDlgLayout.Ctl(this, 103, 10, 172, 300, 24));
			oCCRightBtn = new cSpeedButton(rpDlgLayout.Ctl(this, 104, 10, 200, 300, 24));
			oCCAllBtn = new cSpeedButton(rpDlgLayout.Ctl(this, 105, 10, 228, 300, 24));
			oCCNoneBtn = new cSpeedButton(rpDlgLayout.Ctl(this, 106, 10, 256, 300, 24));
			oDCLinesListBox = new rpDOLineListBox(rpDlgLayout.Ctl(this, 107, 10, 284, 300, 120));
			oDCColorGroupBox = new cGroupBox(rpDlgLayout.Ctl(this, 108, 10, 410, 300, 22));
			oDCRedText = new cTextControl(rpDlgLayout.Ctl(this, 109, 10, 436, 300, 22));
			oDCRedSlider = new cHorizontalSlider(rpDlgLayout.Ctl(this, 110, 10, 462, 300, 22));
			oDCRedEdit = new cMaskedEdit(rpDlgLayout.Ctl(this, 111, 10, 488, 300, 22));
			oDCGreenText = new cTextControl(rpDlgLayout.Ctl(this, 112, 10, 514, 300, 22));
			oDCGreenSlider = new cHorizontalSlider(rpDlgLayout.Ctl(this, 113, 10, 540, 300, 22));
			oDCGreenEdit = new cMaskedEdit(rpDlgLayout.Ctl(this, 114, 10, 566, 300, 22));
			oDCBlueText = new cTextControl(rpDlgLayout.Ctl(this, 115, 10, 592, 300, 22));
			oDCBlueSlider = new cHorizontalSlider(rpDlgLayout.Ctl(this, 116, 10, 618, 300, 22));
			oDCBlueEdit = new cMaskedEdit(rpDlgLayout.Ctl(this, 117, 10, 644, 300, 22));
			oDCRoundedBtn = new cCheckBox(rpDlgLayout.Ctl(this, 118, 10, 670, 300, 24));
			oDCEllipseGroup = new cGroupBox(rpDlgLayout.Ctl(this, 119, 10, 698, 300, 22));
			oDCEllipseWidthText = new cTextControl(rpDlgLayout.Ctl(this, 120, 10, 724, 300, 22));
			oDCEllipseWidthSlider = new cHorizontalSlider(rpDlgLayout.Ctl(this, 121, 10, 750, 300, 22));
			oDCEllipseWidthEdit = new cMaskedEdit(rpDlgLayout.Ctl(this, 122, 10, 776, 300, 22));
			oDCEllipseHeightText = new cTextControl(rpDlgLayout.Ctl(this, 123, 10, 802, 300, 22));
			oDCEllipseHeightSlider = new cHorizontalSlider(rpDlgLayout.Ctl(this, 124, 10, 828, 300, 22));
			oDCEllipseHeightEdit = new cMaskedEdit(rpDlgLayout.Ctl(this, 125, 10, 854, 300, 22));
			oDCHideShadowBtn = new cCheckBox(rpDlgLayout.Ctl(this, 126, 10, 880, 300, 24));
			oCCApplyAllBtn = new cPushButton(rpDlgLayout.Ctl(this, 127, 10, 908, 300, 24));
			// The OK and Cancel buttons use control IDs 1 and 2, not the 100–127 series.
			// InitParams compares the dialog Result against 1.
			oCCOkBtn = new cPushButton(rpDlgLayout.Ctl(this, 1, 10, 936, 80, 24));
			oCCCancelBtn = new cPushButton(rpDlgLayout.Ctl(this, 2, 100, 936, 80, 24));
		}

		protected rpDOExampleControl oDCDOExample;
		protected cSpeedButton oCCTopBtn;
		protected cSpeedButton oCCBottomBtn;
		protected cSpeedButton oCCLeftBtn;
		protected cSpeedButton oCCRightBtn;
		protected cSpeedButton oCCAllBtn;
		protected cSpeedButton oCCNoneBtn;
		protected rpDOLineListBox oDCLinesListBox;
		protected cGroupBox oDCColorGroupBox;
		protected cTextControl oDCRedText;
		protected cHorizontalSlider oDCRedSlider;
		protected cMaskedEdit oDCRedEdit;
		protected cTextControl oDCGreenText;
		protected cHorizontalSlider oDCGreenSlider;
		protected cMaskedEdit oDCGreenEdit;
		protected cTextControl oDCBlueText;
		protected cHorizontalSlider oDCBlueSlider;
		protected cMaskedEdit oDCBlueEdit;
		protected cCheckBox oDCRoundedBtn;
		protected cGroupBox oDCEllipseGroup;
		protected cTextControl oDCEllipseWidthText;
		protected cHorizontalSlider oDCEllipseWidthSlider;
		protected cMaskedEdit oDCEllipseWidthEdit;
		protected cTextControl oDCEllipseHeightText;
		protected cHorizontalSlider oDCEllipseHeightSlider;
		protected cMaskedEdit oDCEllipseHeightEdit;
		protected cCheckBox oDCHideShadowBtn;
		protected cPushButton oCCApplyAllBtn;
		protected cPushButton oCCOkBtn;
		protected cPushButton oCCCancelBtn;

		/// <summary>
		/// These border values are the dialog's output. Each one stays as it was until a side
		/// button, NoneBtn, RoundedBtn, an ellipse control or ApplyAllBtn assigns it.
		/// RepaintExample passes all fifteen to SetBorder on every repaint.
		/// </summary>
		public __Usual LeftThickness;
		public __Usual LeftStyle;
		public __Usual LeftColor;
		public __Usual TopThickness;
		public __Usual TopStyle;
		public __Usual TopColor;
		public __Usual RightThickness;
		public __Usual RightStyle;
		public __Usual RightColor;
		public __Usual BottomThickness;
		public __Usual BottomStyle;
		public __Usual BottomColor;
		public __Usual Rounded;
		public __Usual EllipseWidth;
		public __Usual EllipseHeight;
		/// <summary>
		/// oObject is the clone made in InitParams, not the caller's object. SetBorder and the
		/// shadow changes act only on this copy, which the preview control draws.
		/// </summary>
		protected rpRectangle oObject;
		/// <summary>
		/// lActive is false until InitParams has finished setting slider positions and edit values,
		/// so those setup writes are not processed by the change handlers. Each handler clears it
		/// while it updates the partner control, which stops the slider and the edit from
		/// re-triggering each other.
		/// </summary>
		protected bool lActive;
		/// <summary>
		/// nSaveBackStyle holds the clone's original ShadowBackStyle. RepaintExample can then
		/// restore it when "hide shadow" is unchecked after being checked.
		/// </summary>
		protected int nSaveBackStyle;

		/// <summary>
		/// IsNil tests with inexact equality against NIL. ApplyAllBtn uses it to find border fields
		/// that no control in the dialog has set.
		/// </summary>
		private static bool IsNil(__Usual uValue)
		{
			return __Usual.__InexactEquals(uValue, __Usual._NIL);
		}

		/// <summary>
		/// Each side button stores the list box's selected width and style plus the colour built
		/// from the three RGB sliders. Only the side that was clicked is repainted with them.
		/// </summary>
		public virtual void BottomBtn()
		{
			BottomThickness = oDCLinesListBox.LineWidth;
			BottomStyle = oDCLinesListBox.LineStyle;
			BottomColor = CurrentColor;
			RepaintExample();
		}

		public virtual void AllBtn()
		{
			// Each of the four side methods calls RepaintExample. Redraw is suspended around them,
			// then one repaint runs at the end instead of four visible ones.
			oDCDOExample.SuspendRedraw(true);
			TopBtn();
			LeftBtn();
			BottomBtn();
			RightBtn();
			oDCDOExample.SuspendRedraw(false);
			RepaintExample();
		}

		/// <summary>
		/// Any field still NIL falls back to the clone's current value before the dialog closes
		/// with result 1. The caller then gets a full set of fifteen values, not only the sides the
		/// user changed.
		/// </summary>
		public virtual void ApplyAllBtn()
		{
			if (IsNil(LeftThickness))
				LeftThickness = oObject.LeftThickness;
			if (IsNil(LeftStyle))
				LeftStyle = oObject.LeftStyle;
			if (IsNil(LeftColor))
				LeftColor = oObject.LeftColor;
			if (IsNil(TopThickness))
				TopThickness = oObject.TopThickness;
			if (IsNil(TopStyle))
				TopStyle = oObject.TopStyle;
			if (IsNil(TopColor))
				TopColor = oObject.TopColor;
			if (IsNil(RightThickness))
				RightThickness = oObject.RightThickness;
			if (IsNil(RightStyle))
				RightStyle = oObject.RightStyle;
			if (IsNil(RightColor))
				RightColor = oObject.RightColor;
			if (IsNil(BottomThickness))
				BottomThickness = oObject.BottomThickness;
			if (IsNil(BottomStyle))
				BottomStyle = oObject.BottomStyle;
			if (IsNil(BottomColor))
				BottomColor = oObject.BottomColor;
			if (IsNil(Rounded))
				Rounded = oObject.Rounded;
			if (IsNil(EllipseWidth))
				EllipseWidth = oObject.EllipseWidth;
			if (IsNil(EllipseHeight))
				EllipseHeight = oObject.EllipseHeight;
			EndDialog(1);
		}

		public virtual void HideShadowBtn()
		{
			RepaintExample();
		}

		/// <summary>
		/// The colour is built from the three slider positions, each cast to byte. For example, red
		/// 255, green 128 and blue 0 give RGB(255,128,0).
		/// </summary>
		public virtual uint CurrentColor
		{
			get
			{
				return CalvaVex_Classmate_Gui.Functions.RGB((byte)oDCRedSlider.Position, (byte)oDCGreenSlider.Position, (byte)oDCBlueSlider.Position);
			}
		}

		/// <summary>
		/// A colour slider only syncs its edit box and the list box preview colour. The border
		/// fields do not change until a side button is pressed. The ellipse sliders, by contrast,
		/// update EllipseWidth or EllipseHeight at once and repaint.
		/// </summary>
		public override int OnSliderChange(cSliderChangeEvent oEvent)
		{
			if (lActive)
			{
				lActive = false;
				cControl oControl = (cControl)oEvent.Control;
				if (oControl == oDCRedSlider)
				{
					oDCRedEdit.Value = oDCRedSlider.Position;
					oDCLinesListBox.Color = CurrentColor;
				}
				else if (oControl == oDCGreenSlider)
				{
					oDCGreenEdit.Value = oDCGreenSlider.Position;
					oDCLinesListBox.Color = CurrentColor;
				}
				else if (oControl == oDCBlueSlider)
				{
					oDCBlueEdit.Value = oDCBlueSlider.Position;
					oDCLinesListBox.Color = CurrentColor;
				}
				else if (oControl == oDCEllipseWidthSlider)
				{
					oDCEllipseWidthEdit.Value = oDCEllipseWidthSlider.Position;
					// Slider positions are in device units, while the stored ellipse values are in
					// twips. They are converted here, and back again in InitParams, when the
					// slider is primed.
					EllipseWidth = WelnoRix.Functions.DeviceX2TWIPS(oDCEllipseWidthSlider.Position);
					RepaintExample();
				}
				else if (oControl == oDCEllipseHeightSlider)
				{
					oDCEllipseHeightEdit.Value = oDCEllipseHeightSlider.Position;
					EllipseHeight = WelnoRix.Functions.DeviceY2TWIPS(oDCEllipseHeightSlider.Position);
					RepaintExample();
				}
				lActive = true;
			}
			// The base handler runs for every event, including those that arrive while lActive is
			// false.
			return base.OnSliderChange(oEvent);
		}

		public virtual bool InitParams(rpRectangle oObject, bool lPoly)
		{
			cHelpTopic = "Object Border";
			this.Caption = PririZa.Functions.rpLangString(4578u);
			oDCColorGroupBox.Caption = PririZa.Functions.rpLangString(4583u);
			oDCRedText.Caption = PririZa.Functions.rpLangString(4611u);
			oDCGreenText.Caption = PririZa.Functions.rpLangString(4600u);
			oDCBlueText.Caption = PririZa.Functions.rpLangString(4577u);
			oDCRoundedBtn.Caption = PririZa.Functions.rpLangString(4613u);
			oDCEllipseGroup.Caption = PririZa.Functions.rpLangString(4614u);
			oDCEllipseWidthText.Caption = PririZa.Functions.rpLangString(4927u);
			oDCEllipseHeightText.Caption = PririZa.Functions.rpLangString(4674u);
			oDCHideShadowBtn.Caption = PririZa.Functions.rpLangString(4601u);
			oCCApplyAllBtn.Caption = PririZa.Functions.rpLangString(4533u);
			oCCOkBtn.Caption = PririZa.Functions.rpLangString(4005u);
			oCCCancelBtn.Caption = PririZa.Functions.rpLangString(4002u);
			// A clone is used so that previews and Cancel leave the caller's object unchanged.
			this.oObject = (rpRectangle)oObject.Clone();
			nSaveBackStyle = this.oObject.ShadowBackStyle;
			oDCDOExample.DrawObject = this.oObject;
			// The apply-all button is hidden unless lPoly is true. ApplyAllBtn therefore only runs
			// in that mode.
			if (!lPoly)
			{
				oCCApplyAllBtn.Hide();
			}
			// When the object is rounded, the four single-side buttons are disabled and the
			// ellipse controls are enabled. RoundedBtn repeats the same toggling whenever the
			// checkbox changes.
			bool lRounded = this.oObject.Rounded;
			oCCTopBtn.Enabled = !lRounded;
			oCCBottomBtn.Enabled = !lRounded;
			oCCLeftBtn.Enabled = !lRounded;
			oCCRightBtn.Enabled = !lRounded;
			oDCRoundedBtn.Checked = lRounded;
			oDCEllipseWidthSlider.Enabled = lRounded;
			oDCEllipseWidthEdit.Enabled = lRounded;
			oDCEllipseHeightSlider.Enabled = lRounded;
			oDCEllipseHeightEdit.Enabled = lRounded;
			// The RGB sliders start from LeftColor alone. The other three side colours do not
			// affect the initial slider state.
			oDCRedSlider.Position = (int)CalvaVex_Classmate_Gui.Functions.RGBRed(this.oObject.LeftColor);
			oDCRedEdit.Value = oDCRedSlider.Position;
			oDCGreenSlider.Position = (int)CalvaVex_Classmate_Gui.Functions.RGBGreen(this.oObject.LeftColor);
			oDCGreenEdit.Value = oDCGreenSlider.Position;
			oDCBlueSlider.Position = (int)CalvaVex_Classmate_Gui.Functions.RGBBlue(this.oObject.LeftColor);
			oDCBlueEdit.Value = oDCBlueSlider.Position;
			int nDimension;
			// Each ellipse slider ranges from 0 to the object's size in device units. Its page
			// size and tick step are a fifth of that, but at least 1. For example, a width of 250
			// units gives range 0–250 and a step of 50, while a width of 3 gives 3/5 = 0, raised
			// to 1.
			nDimension = WelnoRix.Functions.TWIPS2DeviceX(this.oObject.AbsWidth);
			oDCEllipseWidthSlider.Range = new cRange(0, nDimension);
			oDCEllipseWidthSlider.PageSize = (int)VulcanRTFuncs.Functions.Max(1, nDimension / 5);
			oDCEllipseWidthSlider.TickFrequency = (int)VulcanRTFuncs.Functions.Max(1, nDimension / 5);
			nDimension = WelnoRix.Functions.TWIPS2DeviceY(this.oObject.AbsHeight);
			oDCEllipseHeightSlider.Range = new cRange(0, nDimension);
			oDCEllipseHeightSlider.PageSize = (int)VulcanRTFuncs.Functions.Max(1, nDimension / 5);
			oDCEllipseHeightSlider.TickFrequency = (int)VulcanRTFuncs.Functions.Max(1, nDimension / 5);
			oDCEllipseWidthSlider.Position = WelnoRix.Functions.TWIPS2DeviceX(this.oObject.EllipseWidth);
			oDCEllipseWidthEdit.Value = oDCEllipseWidthSlider.Position;
			oDCEllipseHeightSlider.Position = WelnoRix.Functions.TWIPS2DeviceY(this.oObject.EllipseHeight);
			oDCEllipseHeightEdit.Value = oDCEllipseHeightSlider.Position;
			// For ObjType 1, every side button, the rounded checkbox and the ellipse controls are
			// disabled, even if the object is rounded. This leaves All and None as the only ways
			// to set the sides.
			if (this.oObject.ObjType == 1)
			{
				oCCTopBtn.Enabled = false;
				oCCBottomBtn.Enabled = false;
				oCCRightBtn.Enabled = false;
				oCCLeftBtn.Enabled = false;
				oDCRoundedBtn.Enabled = false;
				oDCEllipseWidthSlider.Enabled = false;
				oDCEllipseWidthEdit.Enabled = false;
				oDCEllipseHeightSlider.Enabled = false;
				oDCEllipseHeightEdit.Enabled = false;
			}
			// The entries are added as text, width and style. The first entry has width 0 and
			// style -1, the same pair NoneBtn assigns. It is followed by width 0 with style 0,
			// then widths 20 to 200 in steps of 20 labelled 1 to 10, then four unlabelled entries
			// with width 0 and styles 2, 1, 3 and 4.
			oDCLinesListBox.AddLine(PririZa.Functions.rpLangString(4999u), 0, -1);
			oDCLinesListBox.AddLine(PririZa.Functions.rpLangString(5000u), 0, 0);
			oDCLinesListBox.AddLine("1 " + PririZa.Functions.rpLangString(4997u), 20, 0);
			oDCLinesListBox.AddLine("2 " + PririZa.Functions.rpLangString(4998u), 40, 0);
			oDCLinesListBox.AddLine("3 " + PririZa.Functions.rpLangString(4998u), 60, 0);
			oDCLinesListBox.AddLine("4 " + PririZa.Functions.rpLangString(4998u), 80, 0);
			oDCLinesListBox.AddLine("5 " + PririZa.Functions.rpLangString(4998u), 100, 0);
			oDCLinesListBox.AddLine("6 " + PririZa.Functions.rpLangString(4998u), 120, 0);
			oDCLinesListBox.AddLine("7 " + PririZa.Functions.rpLangString(4998u), 140, 0);
			oDCLinesListBox.AddLine("8 " + PririZa.Functions.rpLangString(4998u), 160, 0);
			oDCLinesListBox.AddLine("9 " + PririZa.Functions.rpLangString(4998u), 180, 0);
			oDCLinesListBox.AddLine("10 " + PririZa.Functions.rpLangString(4998u), 200, 0);
			oDCLinesListBox.AddLine("", 0, 2);
			oDCLinesListBox.AddLine("", 0, 1);
			oDCLinesListBox.AddLine("", 0, 3);
			oDCLinesListBox.AddLine("", 0, 4);
			// Selecting item 0 means a side button pressed before any other choice applies the
			// first list entry.
			oDCLinesListBox.CurrentItemNo = 0;
			// lActive is only enabled after every programmatic control write above, just before
			// the dialog opens.
			lActive = true;
			// The dialog is modal: Result is read only after it closes, and it is 1 only through
			// OK or ApplyAllBtn's EndDialog(1).
			Show(1);
			return this.Result == 1;
		}

		/// <summary>
		/// NoneBtn sets all four sides to thickness 0 and style -1 but leaves their colours as they
		/// are. Unlike AllBtn, it does not read the list box.
		/// </summary>
		public virtual void NoneBtn()
		{
			LeftThickness = 0;
			LeftStyle = -1;
			TopThickness = 0;
			TopStyle = -1;
			RightThickness = 0;
			RightStyle = -1;
			BottomThickness = 0;
			BottomStyle = -1;
			RepaintExample();
		}

		public virtual void LeftBtn()
		{
			LeftThickness = oDCLinesListBox.LineWidth;
			LeftStyle = oDCLinesListBox.LineStyle;
			LeftColor = CurrentColor;
			RepaintExample();
		}

		/// <summary>
		/// For a colour edit, the value is clamped to 0–255 before it is copied to the slider and
		/// used in CurrentColor, so the byte cast there cannot wrap. An ellipse edit is clamped to
		/// between 2 and the object's size in device units. It then sets the slider and stores the
		/// value converted to twips.
		/// </summary>
		public override int OnEditChange(cControlEvent oEvent)
		{
			cControl oControl = (cControl)oEvent.Control;
			if (lActive)
			{
				lActive = false;
				if (oControl == oDCRedEdit)
				{
					if (oDCRedEdit.Value > (__Usual)255)
						oDCRedEdit.Value = 255;
					else if (oDCRedEdit.Value < (__Usual)0)
						oDCRedEdit.Value = 0;
					oDCRedSlider.Position = (int)oDCRedEdit.Value;
					oDCLinesListBox.Color = CurrentColor;
				}
				else if (oControl == oDCGreenEdit)
				{
					if (oDCGreenEdit.Value > (__Usual)255)
						oDCGreenEdit.Value = 255;
					else if (oDCGreenEdit.Value < (__Usual)0)
						oDCGreenEdit.Value = 0;
					oDCGreenSlider.Position = (int)oDCGreenEdit.Value;
					oDCLinesListBox.Color = CurrentColor;
				}
				else if (oControl == oDCBlueEdit)
				{
					if (oDCBlueEdit.Value > (__Usual)255)
						oDCBlueEdit.Value = 255;
					else if (oDCBlueEdit.Value < (__Usual)0)
						oDCBlueEdit.Value = 0;
					oDCBlueSlider.Position = (int)oDCBlueEdit.Value;
					oDCLinesListBox.Color = CurrentColor;
				}
				else if (oControl == oDCEllipseWidthEdit)
				{
					// For example, with an object 180 units wide, typing 1 becomes 2 and typing
					// 500 becomes 180. The size is recomputed from oObject on each edit.
					if (oDCEllipseWidthEdit.Value < (__Usual)2)
						oDCEllipseWidthEdit.Value = 2;
					else if (oDCEllipseWidthEdit.Value > (__Usual)WelnoRix.Functions.TWIPS2DeviceX(oObject.AbsWidth))
						oDCEllipseWidthEdit.Value = WelnoRix.Functions.TWIPS2DeviceX(oObject.AbsWidth);
					oDCEllipseWidthSlider.Position = (int)oDCEllipseWidthEdit.Value;
					EllipseWidth = WelnoRix.Functions.DeviceX2TWIPS(oDCEllipseWidthSlider.Position);
					RepaintExample();
				}
				else if (oControl == oDCEllipseHeightEdit)
				{
					if (oDCEllipseHeightEdit.Value < (__Usual)2)
						oDCEllipseHeightEdit.Value = 2;
					else if (oDCEllipseHeightEdit.Value > (__Usual)WelnoRix.Functions.TWIPS2DeviceY(oObject.AbsHeight))
						oDCEllipseHeightEdit.Value = WelnoRix.Functions.TWIPS2DeviceY(oObject.AbsHeight);
					oDCEllipseHeightSlider.Position = (int)oDCEllipseHeightEdit.Value;
					EllipseHeight = WelnoRix.Functions.DeviceY2TWIPS(oDCEllipseHeightSlider.Position);
					RepaintExample();
				}
				lActive = true;
			}
			return base.OnEditChange(oEvent);
		}

		/// <summary>
		/// The current field values are pushed into the clone, then the shadow is overridden to -2
		/// while "hide shadow" is checked, or restored to the saved style otherwise. The preview
		/// redraws last, so it shows both changes.
		/// </summary>
		public virtual void RepaintExample()
		{
			oObject.SetBorder(LeftThickness, LeftStyle, LeftColor, TopThickness, TopStyle, TopColor, RightThickness, RightStyle, RightColor, BottomThickness, BottomStyle, BottomColor, Rounded, EllipseWidth, EllipseHeight);
			if (oDCHideShadowBtn.Checked)
				oObject.ShadowBackStyle = -2;
			else
				oObject.ShadowBackStyle = nSaveBackStyle;
			oDCDOExample.DrawExample();
		}

		public virtual void RightBtn()
		{
			RightThickness = oDCLinesListBox.LineWidth;
			RightStyle = oDCLinesListBox.LineStyle;
			RightColor = CurrentColor;
			RepaintExample();
		}

		/// <summary>
		/// Rounded follows the checkbox directly. Checking it disables the per-side buttons and
		/// enables the ellipse slider and edit pairs; unchecking reverses this. Either way, the
		/// preview repaints at once.
		/// </summary>
		public virtual void RoundedBtn()
		{
			bool lChecked = oDCRoundedBtn.Checked;
			Rounded = lChecked;
			oCCTopBtn.Enabled = !lChecked;
			oCCBottomBtn.Enabled = !lChecked;
			oCCLeftBtn.Enabled = !lChecked;
			oCCRightBtn.Enabled = !lChecked;
			oDCEllipseWidthSlider.Enabled = lChecked;
			oDCEllipseWidthEdit.Enabled = lChecked;
			oDCEllipseHeightSlider.Enabled = lChecked;
			oDCEllipseHeightEdit.Enabled = lChecked;
			RepaintExample();
		}

		public virtual void TopBtn()
		{
			TopThickness = oDCLinesListBox.LineWidth;
			TopStyle = oDCLinesListBox.LineStyle;
			TopColor = CurrentColor;
			RepaintExample();
		}
	}
}
#pragma warning restore 1591
