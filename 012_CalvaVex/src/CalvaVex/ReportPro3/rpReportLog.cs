/*
 * Two modal report dialogs built on rpDialog. rpReportCfgDlg is filled from an rpReport in
 * InitParams and shown modally. Its getters then read the edited title, comments, print file,
 * 1-of-N flag, clamped grid spacing and encrypted password straight from its controls.
 * rpReportLogDlg takes an encrypted password, shows itself modally and returns true only when a
 * matching password is typed within three attempts. Both dialogs lay out their controls through
 * the shared _At helper, keep passwords in cPassword only in encrypted form, and pass the same
 * PasswordKey to Decrypt and Encrypt.
 */
using CalvaVex.Classmate;
using VulcanRTFuncs;
using Vulcan;
using Vulcan.VO;
using System.Runtime.InteropServices;

namespace CalvaVex.ReportPro3
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class rpReportCfgDlg : rpDialog
	{
		/// <summary>
		/// Used to decrypt the stored password in InitParams and OkBtn and to encrypt the edited
		/// one in Password, so both directions use one key.
		/// </summary>
		private const string PasswordKey = "<password-key>";

		protected cTextControl oDCTitleText;
		protected cSingleLineEdit oDCTitleEdit;
		protected cTextControl oDCCommentsText;
		protected cMultiLineEdit oDCCommentsEdit;
		protected cTextControl oDCPrintToFileText;
		protected cSingleLineEdit oDCPrintToFileEdit;
		protected cCheckBox oDCSupport1ofN;
		protected cGroupBox oDCGridGroup;
		protected cTextControl oDCHorzGridText;
		protected cMaskedEdit oDCHorizontalGridEdit;
		protected cTextControl oDCVertGridText;
		protected cMaskedEdit oDCVerticalGridEdit;
		protected cRadioButton oCCInchesBtn;
		protected cRadioButton oCCPixelsBtn;
		protected cGroupBox oDCPasswordGroup;
		protected cTextControl oDCPasswordText;
		protected cSingleLineEdit oDCPasswordEdit;
		protected cTextControl oDCRetypePasswordText;
		protected cSingleLineEdit oDCRetypePasswordEdit;
		protected cPushButton oCCOkBtn;
		protected cPushButton oCCCancelBtn;
		/// <summary>
		/// True while both grid edits hold device pixels and false while they hold user units. It
		/// is set from the report in InitParams and flipped only in OnControlClick after the values
		/// are converted. HGrid and VGrid read it to choose their conversion.
		/// </summary>
		public bool IsPixels;
		/// <summary>
		/// The report's encrypted password, kept so OkBtn can put the decrypted value back into the
		/// edit after a mismatch.
		/// </summary>
		private string cPassword;

		/// <summary>rpReportCfgDlg(oOwner): the modal dialog of the report's title, comments, print file, grid and password.</summary>
		public rpReportCfgDlg(params __Usual[] args) : base(new __Usual[] { args[0], (__Usual)"rpReportCfgDlg", (__Usual)true })
		{
			// args[0] is passed to the base as the owner, so at least one argument is required.
			// Fields use IDs 100 to 118, and OK and Cancel use 1 and 2. OnSize later moves most of
			// these controls vertically but keeps their X positions.
			oDCTitleText = new cTextControl(_At(this, 100, 10, 10, 440, 20));
			oDCTitleEdit = new cSingleLineEdit(_At(this, 101, 10, 30, 440, 22));
			oDCCommentsText = new cTextControl(_At(this, 102, 10, 60, 440, 20));
			oDCCommentsEdit = new cMultiLineEdit(_At(this, 103, 10, 80, 440, 60));
			oDCPrintToFileText = new cTextControl(_At(this, 104, 10, 150, 440, 20));
			oDCPrintToFileEdit = new cSingleLineEdit(_At(this, 105, 10, 170, 440, 22));
			oDCSupport1ofN = new cCheckBox(_At(this, 106, 10, 200, 440, 20));
			oDCGridGroup = new cGroupBox(_At(this, 107, 10, 225, 215, 80));
			oDCHorzGridText = new cTextControl(_At(this, 108, 20, 245, 80, 20));
			oDCHorizontalGridEdit = new cMaskedEdit(_At(this, 109, 100, 245, 60, 22));
			oDCVertGridText = new cTextControl(_At(this, 110, 20, 270, 80, 20));
			oDCVerticalGridEdit = new cMaskedEdit(_At(this, 111, 100, 270, 60, 22));
			oCCInchesBtn = new cRadioButton(_At(this, 112, 165, 245, 55, 20));
			oCCPixelsBtn = new cRadioButton(_At(this, 113, 165, 270, 55, 20));
			oDCPasswordGroup = new cGroupBox(_At(this, 114, 235, 225, 215, 80));
			oDCPasswordText = new cTextControl(_At(this, 115, 245, 245, 90, 20));
			oDCPasswordEdit = new cSingleLineEdit(_At(this, 116, 335, 245, 105, 22));
			oDCRetypePasswordText = new cTextControl(_At(this, 117, 245, 270, 90, 20));
			oDCRetypePasswordEdit = new cSingleLineEdit(_At(this, 118, 335, 270, 105, 22));
			oCCOkBtn = new cPushButton(_At(this, 1, 290, 315, 75, 24));
			oCCOkBtn.HyperLabel = new __Symbol("OKBTN");
			oCCCancelBtn = new cPushButton(_At(this, 2, 375, 315, 75, 24));
			oCCCancelBtn.HyperLabel = new __Symbol("CANCELBTN");
		}

		// the arguments of a control of oOwner with its ID, origin and size
		internal static __Usual[] _At(cWindow oOwner, int nID, int nX, int nY, int nWidth, int nHeight)
		{
			// Packs the owner, the ID, a cPoint of the origin and a cDimension of the size in the
			// order the control constructors here receive them.
			return new __Usual[] { oOwner, (__Usual)nID, new cPoint(new __Usual[] { (__Usual)nX, (__Usual)nY }), new cDimension(new __Usual[] { (__Usual)nWidth, (__Usual)nHeight }) };
		}

		public virtual int HGrid
		{
			get
			{
				// The edit is converted to twips from pixels or from user units, depending on
				// IsPixels.
				int twips;
				if (IsPixels)
				{
					twips = WelnoRix.Functions.DeviceX2TWIPS((int)oDCHorizontalGridEdit.Value);
				}
				else
				{
					twips = WelnoRix.Functions.User2TWIPS((__VOFloat)oDCHorizontalGridEdit.Value);
				}
				// Clamps to the range 57 to 2880. For example, 5000 becomes 2880, 10 becomes 57,
				// and 720 stays 720.
				twips = (int)VulcanRTFuncs.Functions.Min((__Usual)2880, VulcanRTFuncs.Functions.Max((__Usual)57, (__Usual)twips));
				// The round trip through device pixels snaps the clamped value to a whole
				// horizontal pixel, so the result can differ slightly from the clamped twips.
				return WelnoRix.Functions.DeviceX2TWIPS(WelnoRix.Functions.TWIPS2DeviceX(twips));
			}
		}

		public virtual string PrintFileName
		{
			get
			{
				return ((cTextControl)oDCPrintToFileEdit).TextValue;
			}
		}

		/// <summary>
		/// Copies the report into the controls and sets the captions, then runs the dialog modally.
		/// It returns true only when the dialog ended with result 1, which is the value OkBtn
		/// passes when it accepts.
		/// </summary>
		public virtual bool InitParams(rpReport oRpReport)
		{
			cHelpTopic = "Report Properties";
			cPassword = oRpReport.cPassword;
			IsPixels = oRpReport.lGridPixels;

			this.Caption = PririZa.Functions.rpLangString(4781u);
			oDCTitleText.Caption = PririZa.Functions.rpLangString(4782u);
			oDCCommentsText.Caption = PririZa.Functions.rpLangString(4780u);
			oDCPrintToFileText.Caption = PririZa.Functions.rpLangString(4749u);
			((cTextControl)oDCGridGroup).Caption = PririZa.Functions.rpLangString(4661u);
			oDCHorzGridText.Caption = PririZa.Functions.rpLangString(4675u);
			oDCVertGridText.Caption = PririZa.Functions.rpLangString(4926u);
			((cTextControl)oCCInchesBtn).Caption = WelnoRix.Functions.UnitOfMeasureCaption();
			((cTextControl)oCCPixelsBtn).Caption = PririZa.Functions.rpLangString(4738u);
			((cTextControl)oDCSupport1ofN).Caption = PririZa.Functions.rpLangString(4929u);
			oDCPasswordText.Caption = PririZa.Functions.rpLangString(4990u);
			oDCRetypePasswordText.Caption = PririZa.Functions.rpLangString(4989u);
			((cTextControl)oCCOkBtn).Caption = PririZa.Functions.rpLangString(4005u);
			((cTextControl)oCCCancelBtn).Caption = PririZa.Functions.rpLangString(4002u);

			((cTextControl)oDCTitleEdit).TextValue = oRpReport.cReportTitle;
			((cTextControl)oDCCommentsEdit).TextValue = oRpReport.cReportComments;
			((cTextControl)oDCPrintToFileEdit).TextValue = oRpReport.cPrintFile;

			// The picture must match the unit. "999" holds whole pixels and "999.999" holds
			// decimal user units. OnControlClick swaps the picture together with the value.
			if (IsPixels)
			{
				oDCHorizontalGridEdit.Picture = "999";
				oDCVerticalGridEdit.Picture = "999";
				oDCHorizontalGridEdit.Value = (__Usual)WelnoRix.Functions.TWIPS2DeviceX(oRpReport.nHGrid);
				oDCVerticalGridEdit.Value = (__Usual)WelnoRix.Functions.TWIPS2DeviceY(oRpReport.nVGrid);
			}
			else
			{
				oDCHorizontalGridEdit.Picture = "999.999";
				oDCVerticalGridEdit.Picture = "999.999";
				oDCHorizontalGridEdit.Value = (__Usual)WelnoRix.Functions.TWIPS2User(oRpReport.nHGrid);
				oDCVerticalGridEdit.Value = (__Usual)WelnoRix.Functions.TWIPS2User(oRpReport.nVGrid);
			}

			oCCInchesBtn.Pressed = !oRpReport.lGridPixels;
			oCCPixelsBtn.Pressed = oRpReport.lGridPixels;
			oDCSupport1ofN.Checked = oRpReport.lSupport1ofN;

			((cTextControl)oDCPasswordEdit).TextValue = PririZa.Functions.Decrypt(cPassword, PasswordKey);
			// Cleared so the decrypted prefill does not count as an edit. OkBtn compares with the
			// retype field only when Modified is true.
			oDCPasswordEdit.Modified = false;

			((cDialog)this).Show(1);
			// Show returns when the dialog ends, and Result then holds the value passed to
			// EndDialog.
			return this.Result == 1;
		}

		public override void OkBtn()
		{
			// The retype is checked only if the password edit was changed. Both sides are trimmed,
			// so "abc " and "abc" match. An untouched password passes even with an empty retype
			// field.
			bool mismatch = oDCPasswordEdit.Modified &&
				!(VulcanRTFuncs.Functions.AllTrim(((cTextControl)oDCPasswordEdit).TextValue) == VulcanRTFuncs.Functions.AllTrim(((cTextControl)oDCRetypePasswordEdit).TextValue));

			if (mismatch)
			{
				// On a mismatch the dialog stays open. The original password is restored with
				// Modified reset, and the retype field is emptied.
				PririZa.Functions.ErrorMsg(this, this.Caption, PririZa.Functions.rpLangString(4932u));
				((cTextControl)oDCPasswordEdit).TextValue = PririZa.Functions.Decrypt(cPassword, PasswordKey);
				oDCPasswordEdit.Modified = false;
				((cTextControl)oDCRetypePasswordEdit).TextValue = "";
			}
			else
			{
				// Result 1 makes InitParams return true.
				this.EndDialog(1);
			}
		}

		public override int OnControlClick(cControlClickEvent oEvent)
		{
			cControl control = ((cControlNotifyEvent)oEvent).Control;

			// Clicking the button that is already selected changes nothing because of the IsPixels
			// guards. The values are converted only when the unit actually switches.
			if ((object)control == (object)oCCInchesBtn)
			{
				if (IsPixels)
				{
					// Each value is converted from pixels to user units before the picture is
					// changed, so the number is read while the edit still holds pixels.
					__VOFloat value = WelnoRix.Functions.DeviceX2User((int)oDCHorizontalGridEdit.Value);
					oDCHorizontalGridEdit.Picture = "999.999";
					oDCHorizontalGridEdit.Value = (__Usual)value;
					value = WelnoRix.Functions.DeviceY2User((int)oDCVerticalGridEdit.Value);
					oDCVerticalGridEdit.Picture = "999.999";
					oDCVerticalGridEdit.Value = (__Usual)value;
					IsPixels = false;
				}
			}
			else if ((object)control == (object)oCCPixelsBtn)
			{
				if (!IsPixels)
				{
					// This is the reverse of the inches branch: each value is read as user units,
					// then stored as whole pixels under the "999" picture.
					int pixels = WelnoRix.Functions.User2DeviceX((__VOFloat)oDCHorizontalGridEdit.Value);
					oDCHorizontalGridEdit.Picture = "999";
					oDCHorizontalGridEdit.Value = (__Usual)pixels;
					pixels = WelnoRix.Functions.User2DeviceY((__VOFloat)oDCVerticalGridEdit.Value);
					oDCVerticalGridEdit.Picture = "999";
					oDCVerticalGridEdit.Value = (__Usual)pixels;
					IsPixels = true;
				}
			}
			// The base handler still runs for every click, including the radio buttons.
			return base.OnControlClick(oEvent);
		}

		public virtual string Password
		{
			get
			{
				// An empty edit gives an empty string instead of an encrypted empty value.
				if (VulcanRTFuncs.Functions.Empty((__Usual)((cTextControl)oDCPasswordEdit).TextValue))
				{
					return "";
				}
				// The text is trimmed before encryption, matching the trimmed comparison in OkBtn.
				return PririZa.Functions.Encrypt(VulcanRTFuncs.Functions.AllTrim(((cTextControl)oDCPasswordEdit).TextValue), PasswordKey);
			}
		}

		public virtual string ReportComments
		{
			get
			{
				return ((cTextControl)oDCCommentsEdit).TextValue;
			}
		}

		public virtual bool Support1ofN
		{
			get
			{
				return oDCSupport1ofN.Checked;
			}
		}

		public virtual string ReportTitle
		{
			get
			{
				return ((cTextControl)oDCTitleEdit).TextValue;
			}
		}

		public virtual int VGrid
		{
			get
			{
				int twips;
				if (IsPixels)
				{
					twips = WelnoRix.Functions.DeviceY2TWIPS((int)oDCVerticalGridEdit.Value);
				}
				else
				{
					twips = WelnoRix.Functions.User2TWIPS((__VOFloat)oDCVerticalGridEdit.Value);
				}
				// This works the same way as HGrid but uses the vertical conversions, and it is
				// clamped to the same range of 57 to 2880.
				twips = (int)VulcanRTFuncs.Functions.Min((__Usual)2880, VulcanRTFuncs.Functions.Max((__Usual)57, (__Usual)twips));
				return WelnoRix.Functions.DeviceY2TWIPS(WelnoRix.Functions.TWIPS2DeviceY(twips));
			}
		}

		public override unsafe int OnGetMinMaxInfo(cEvent oEvent)
		{
			// lParam points to the Win32 MINMAXINFO structure, which is why the method is unsafe.
			// Setting ptMinTrackSize stops the user from dragging the dialog smaller than 465 by
			// 380.
			_winMINMAXINFO* info = (_winMINMAXINFO*)oEvent.lParam;
			info->ptMinTrackSize.x = 465;
			info->ptMinTrackSize.y = 380;
			return base.OnGetMinMaxInfo(oEvent);
		}

		public override int OnSize(cSizeEvent oEvent)
		{
			// The layout is rebuilt from the bottom up, and each step reads the position of a
			// control moved just before it, so the order matters. For example, with a canvas
			// bottom of 380 and a 24-high Cancel button, Cancel goes to 351. The 80-high password
			// group then goes to 351 - 80 - 5 = 266, and its first row goes to 286.
			MoveTo(oCCCancelBtn, this.CanvasArea.Bottom - HeightOf(oCCCancelBtn) - 5);
			MoveTo(oCCOkBtn, TopOf(oCCCancelBtn));
			MoveTo(oDCPasswordGroup, TopOf(oCCCancelBtn) - HeightOf(oDCPasswordGroup) - 5);
			MoveTo(oDCPasswordText, TopOf(oDCPasswordGroup) + 20);
			MoveTo(oDCPasswordEdit, TopOf(oDCPasswordText));
			// The second row of each group sits 25 below the first.
			MoveTo(oDCRetypePasswordText, TopOf(oDCPasswordText) + 25);
			MoveTo(oDCRetypePasswordEdit, TopOf(oDCRetypePasswordText));
			// The grid group and its edits and radio buttons share the rows of the password group,
			// so both groups stay aligned.
			MoveTo(oDCGridGroup, TopOf(oDCPasswordGroup));
			MoveTo(oDCHorzGridText, TopOf(oDCPasswordText));
			MoveTo(oDCHorizontalGridEdit, TopOf(oDCPasswordText));
			MoveTo(oDCVertGridText, TopOf(oDCRetypePasswordText));
			MoveTo(oDCVerticalGridEdit, TopOf(oDCRetypePasswordText));
			MoveTo(oCCInchesBtn, TopOf(oDCPasswordText));
			MoveTo(oCCPixelsBtn, TopOf(oDCRetypePasswordText));
			MoveTo(oDCSupport1ofN, TopOf(oDCPasswordGroup) - 25);
			MoveTo(oDCPrintToFileEdit, TopOf(oDCSupport1ofN) - 30);
			// The print label sits 25 above its edit. After that, the comments edit is resized to
			// the canvas width minus 10 and to the gap between its label and this label minus 30,
			// so it takes up any change in dialog height.
			MoveTo(oDCPrintToFileText, TopOf(oDCPrintToFileEdit) - 25);
			((cWindow)oDCCommentsEdit).Size = new cDimension(new __Usual[] {
				(__Usual)(this.CanvasArea.AbsWidth - 10),
				(__Usual)(TopOf(oDCPrintToFileText) - TopOf(oDCCommentsText) - 30) });
			return base.OnSize(oEvent);
		}

		private static int TopOf(cWindow control)
		{
			return control.Origin.Y;
		}

		private static int HeightOf(cWindow control)
		{
			return control.Size.Height;
		}

		private static void MoveTo(cWindow control, int top)
		{
			// Only Y changes, and the current X is kept.
			control.Origin = new cPoint(new __Usual[] { (__Usual)control.Origin.X, (__Usual)top });
		}
	}

	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class rpReportLogDlg : rpDialog
	{
		private const string PasswordKey = "<password-key>";

		protected cTextControl oDCPasswordText;
		protected cSingleLineEdit oDCPassword;
		protected cPushButton oCCOkBtn;
		protected cPushButton oCCCancelBtn;
		private string cPassword;
		/// <summary>
		/// The number of failed attempts, reset in InitParams.
		/// </summary>
		protected uint nTries;

		/// <summary>rpReportLogDlg(oOwner): the modal dialog asking for the password of a report.</summary>
		public rpReportLogDlg(params __Usual[] args) : base(new __Usual[] { args[0], (__Usual)"rpReportLogDlg", (__Usual)true })
		{
			oDCPasswordText = new cTextControl(rpReportCfgDlg._At(this, 100, 10, 12, 90, 20));
			oDCPassword = new cSingleLineEdit(rpReportCfgDlg._At(this, 101, 100, 10, 150, 22));
			oCCOkBtn = new cPushButton(rpReportCfgDlg._At(this, 1, 90, 45, 75, 24));
			oCCOkBtn.HyperLabel = new __Symbol("OKBTN");
			oCCCancelBtn = new cPushButton(rpReportCfgDlg._At(this, 2, 175, 45, 75, 24));
			oCCCancelBtn.HyperLabel = new __Symbol("CANCELBTN");
		}

		public virtual bool InitParams(string cPassword)
		{
			cHelpTopic = "";
			this.Caption = PririZa.Functions.rpLangString(5051u);
			oDCPasswordText.Caption = PririZa.Functions.rpLangString(4930u);
			((cTextControl)oCCOkBtn).Caption = PririZa.Functions.rpLangString(4005u);
			((cTextControl)oCCCancelBtn).Caption = PririZa.Functions.rpLangString(4002u);
			this.cPassword = cPassword;
			nTries = 0u;
			((cDialog)this).Show(1);
			// Result 7 comes only from a correct password in OkBtn. A cancel, or 0 after three
			// failures, gives false.
			return this.Result == 7;
		}

		public override void OkBtn()
		{
			// Both sides are trimmed on the entered text and converted to upper case, so the
			// comparison ignores case and surrounding spaces.
			string entered = VulcanRTFuncs.Functions.Upper(VulcanRTFuncs.Functions.AllTrim(((cTextControl)oDCPassword).TextValue));
			if (entered == VulcanRTFuncs.Functions.Upper(PririZa.Functions.Decrypt(cPassword, PasswordKey)))
			{
				this.EndDialog(7);
			}
			else
			{
				PririZa.Functions.ErrorMsg(this, PririZa.Functions.rpLangString(4203u), PririZa.Functions.rpLangString(5032u));
				nTries = nTries + 1u;
				// Attempts one and two return focus to the edit. The third failure makes nTries 3
				// and closes the dialog with 0.
				if (nTries < 3u)
				{
					((cWindow)oDCPassword).SetFocus();
				}
				else
				{
					this.EndDialog(0);
				}
			}
		}
	}
}
