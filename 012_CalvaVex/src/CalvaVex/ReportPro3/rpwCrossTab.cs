/*
 * Builds the cross-tab page of the report wizard. Three groups of controls collect a column
 * expression, a row expression and a summary function with its expression, and each group has its
 * own display picture. PostInit sets the captions, fills the function combo with values 1 to 5 and
 * selects 2. EnableControls then disables the function expression while 2 is chosen. The
 * expression buttons and the combo refill the matching picture by evaluating the chosen
 * expression. Validate checks that each expression compiles before BuildReport copies the texts
 * and the compiled blocks into the section's cross-tab data source.
 */
using System.Runtime.InteropServices;
using CalvaVex.Classmate;
using Vulcan;
using static VulcanRTFuncs.Functions;
using static PririZa.Functions;
#pragma warning disable RCS1036
#pragma warning disable RCS1007
#pragma warning disable RCS1218
#pragma warning disable RCS1110
#pragma warning disable RCS1163
namespace CalvaVex.ReportPro3
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class rpwCrossTab : rpwBaseTab
	{
		/// <summary>
		/// Column group: a data expression and a display expression, each edited directly or
		/// through its builder button, plus a picture edit for the displayed value.
		/// </summary>
		protected cGroupBox oDCColumnGroup;

		protected cTextControl oDCColDataText;
		protected cSingleLineEdit oDCColDataExpEdit;
		protected cSpeedButton oCCColDataExpBtn;

		protected cTextControl oDCColDisplayText;
		protected cSingleLineEdit oDCColDisplayExpEdit;
		protected cSpeedButton oCCColDisplayExpBtn;

		protected cTextControl oDCColDisplayPictureText;
		protected cSingleLineEdit oDCColDisplayPictureEdit;

		/// <summary>
		/// Row group: mirrors the column group control for control, so any change to one group
		/// usually needs the same change in the other.
		/// </summary>
		protected cGroupBox oDCRowGroup;

		protected cTextControl oDCRowDataText;
		protected cSingleLineEdit oDCRowDataExpEdit;
		protected cSpeedButton oCCRowDataExpBtn;

		protected cTextControl oDCRowDisplayText;
		protected cSingleLineEdit oDCRowDisplayExpEdit;
		protected cSpeedButton oCCRowDisplayExpBtn;

		protected cTextControl oDCRowDisplayPictureText;
		protected cSingleLineEdit oDCRowDisplayPictureEdit;

		/// <summary>
		/// Function group: a combo of five numbered choices, an expression whose result is
		/// summarised, and a picture for the result; the expression edit and button are disabled
		/// while choice 2 is selected.
		/// </summary>
		protected cGroupBox oDCFunctionGroup;

		protected cTextControl oDCFunctionText;
		protected cComboBox oDCFunctionCombo;

		protected cTextControl oDCFunctionDataText;
		protected cSingleLineEdit oDCFunctionExpEdit;
		protected cSpeedButton oCCFunctionExpBtn;

		protected cTextControl oDCFunctionPictureText;
		protected cSingleLineEdit oDCFunctionPictureEdit;

		/// <summary>(oWizard): the cross-tab wizard's page of the column, row and function expressions.</summary>
		public rpwCrossTab(params __Usual[] args) : base(args)
		{
			// The first argument runs 100–108 for the column group, 110–118 for the row group and
			// 120–127 for the function group, and the group boxes sit at the same left edge, 110
			// units apart vertically.
			oDCColumnGroup = new cGroupBox(_Ctl(100, 10, 10, 500, 100));
			oDCColDataText = new cTextControl(_Ctl(101, 20, 30, 100, 20));
			oDCColDataExpEdit = new cSingleLineEdit(_Ctl(102, 130, 30, 330, 20));
			oCCColDataExpBtn = new cSpeedButton(_Ctl(103, 470, 30, 30, 20));
			oDCColDisplayText = new cTextControl(_Ctl(104, 20, 55, 100, 20));
			oDCColDisplayExpEdit = new cSingleLineEdit(_Ctl(105, 130, 55, 330, 20));
			oCCColDisplayExpBtn = new cSpeedButton(_Ctl(106, 470, 55, 30, 20));
			oDCColDisplayPictureText = new cTextControl(_Ctl(107, 20, 80, 100, 20));
			oDCColDisplayPictureEdit = new cSingleLineEdit(_Ctl(108, 130, 80, 200, 20));
			oDCRowGroup = new cGroupBox(_Ctl(110, 10, 120, 500, 100));
			oDCRowDataText = new cTextControl(_Ctl(111, 20, 140, 100, 20));
			oDCRowDataExpEdit = new cSingleLineEdit(_Ctl(112, 130, 140, 330, 20));
			oCCRowDataExpBtn = new cSpeedButton(_Ctl(113, 470, 140, 30, 20));
			oDCRowDisplayText = new cTextControl(_Ctl(114, 20, 165, 100, 20));
			oDCRowDisplayExpEdit = new cSingleLineEdit(_Ctl(115, 130, 165, 330, 20));
			oCCRowDisplayExpBtn = new cSpeedButton(_Ctl(116, 470, 165, 30, 20));
			oDCRowDisplayPictureText = new cTextControl(_Ctl(117, 20, 190, 100, 20));
			oDCRowDisplayPictureEdit = new cSingleLineEdit(_Ctl(118, 130, 190, 200, 20));
			oDCFunctionGroup = new cGroupBox(_Ctl(120, 10, 230, 500, 100));
			oDCFunctionText = new cTextControl(_Ctl(121, 20, 250, 100, 20));
			oDCFunctionCombo = new cComboBox(_Ctl(122, 130, 250, 200, 120));
			oDCFunctionDataText = new cTextControl(_Ctl(123, 20, 275, 100, 20));
			oDCFunctionExpEdit = new cSingleLineEdit(_Ctl(124, 130, 275, 330, 20));
			oCCFunctionExpBtn = new cSpeedButton(_Ctl(125, 470, 275, 30, 20));
			oDCFunctionPictureText = new cTextControl(_Ctl(126, 20, 300, 100, 20));
			oDCFunctionPictureEdit = new cSingleLineEdit(_Ctl(127, 130, 300, 200, 20));
			// Captions, combo items and default values are set only in PostInit, so the page is
			// not usable until this call has run.
			PostInit(oParent, __Usual._NIL);
		}

		public override void EnableControls()
		{
			// Choice 2 needs no expression, so the edit and its builder button are disabled; the
			// picture edit stays enabled for every choice.
			bool lEnable = oDCFunctionCombo.CurrentItemValue != 2;
			oDCFunctionExpEdit.Enabled = lEnable;
			oCCFunctionExpBtn.Enabled = lEnable;
		}

		public override cWindow PostInit(cWindow oParent, __Usual uExtra)
		{
			cHelpTopic = "Report Wizard - Cross-Tab Tab";

			this.Caption = rpLangString(4543);

			oDCColumnGroup.Caption = rpLangString(4547);

			oDCColDataText.Caption = rpLangString(5039);

			oDCColDisplayText.Caption = rpLangString(5040);

			oDCColDisplayPictureText.Caption = rpLangString(5041);

			oDCRowGroup.Caption = rpLangString(4551);

			oDCRowDataText.Caption = rpLangString(5039);

			oDCRowDisplayText.Caption = rpLangString(5040);

			oDCRowDisplayPictureText.Caption = rpLangString(5041);

			oDCFunctionGroup.Caption = rpLangString(4556);

			oDCFunctionText.Caption = rpLangString(4555);

			oDCFunctionDataText.Caption = rpLangString(5039);

			oDCFunctionPictureText.Caption = rpLangString(5041);

			// Each entry pairs a display string with the value read back through CurrentItemValue;
			// Validate, EnableControls and OnListBoxSelect rely on these numbers 1 to 5 staying in
			// this order.
			oDCFunctionCombo.FillUsing(new __Array(new __Usual[] {
				new __Array(new __Usual[] { rpLangString(4009), 1 }),
				new __Array(new __Usual[] { rpLangString(4010), 2 }),
				new __Array(new __Usual[] { rpLangString(4011), 3 }),
				new __Array(new __Usual[] { rpLangString(4012), 4 }),
				new __Array(new __Usual[] { rpLangString(4013), 5 })
			}));

			// Starting on 2 means the function expression begins disabled, so only the column and
			// row expressions are required until another choice is made.
			oDCFunctionCombo.CurrentItemValue = 2;

			// Choice 2 yields a number, so the picture is seeded from numeric zero rather than
			// from an expression.
			oDCFunctionPictureEdit.TextValue = GetDefaultPictureForUsual(0);

			// Must follow the combo default so the function expression controls start in the state
			// that matches choice 2.
			this.EnableControls();

			return this;
		}

		public override void BuildReport(rpDesigner oDesigner, rpReport oReport, rpSection oSection, __Array aFlds, uint nFlds, __Array aVars, uint nVars)
		{
			rpDataSourceCT oDCV;

			// This is a hard cast, so a section whose data source is not an rpDataSourceCT throws
			// here rather than being skipped.
			oDCV = (rpDataSourceCT)oSection.oDataSource;

			// Each expression is stored twice: as text and as a block compiled against the field
			// and variable lists handed in by the caller, which can differ from the section's own
			// lists used in Validate.
			oDCV.cColDataExp = oDCColDataExpEdit.TextValue;
			oDCV.bColDataBlk = oSection.ExpBlk(aFlds, nFlds, aVars, nVars, oDCV.cColDataExp);

			oDCV.cColDisplayExp = oDCColDisplayExpEdit.TextValue;
			oDCV.bColDisplayBlk = oSection.ExpBlk(aFlds, nFlds, aVars, nVars, oDCV.cColDisplayExp);
			oDCV.cColDisplayPicture = oDCColDisplayPictureEdit.TextValue;

			oDCV.cRowDataExp = oDCRowDataExpEdit.TextValue;
			oDCV.bRowDataBlk = oSection.ExpBlk(aFlds, nFlds, aVars, nVars, oDCV.cRowDataExp);

			oDCV.cRowDisplayExp = oDCRowDisplayExpEdit.TextValue;
			oDCV.bRowDisplayBlk = oSection.ExpBlk(aFlds, nFlds, aVars, nVars, oDCV.cRowDisplayExp);

			oDCV.cRowDisplayPicture = oDCRowDisplayPictureEdit.TextValue;

			// When choice 2 is selected the disabled function expression is still copied and
			// compiled below, so its stored text may be empty.
			oDCV.nFunction = (uint)oDCFunctionCombo.CurrentItemValue;

			oDCV.cFunctionDataExp = oDCFunctionExpEdit.TextValue;
			oDCV.bFunctionDataBlk = oSection.ExpBlk(aFlds, nFlds, aVars, nVars, oDCV.cFunctionDataExp);

			oDCV.cFunctionDisplayPicture = oDCFunctionPictureEdit.TextValue;
		}

		public override bool Validate()
		{
			rpSection oSection;
			__Array aFlds, aVars;
			uint nFc, nVc;
			string cExp;
			__Usual bExp = default;
			string cType;

			// The section's own field and variable lists are used here, with their lengths taken
			// by ALen, so an expression passes only if it compiles against them.
			oSection = this.Section;

			aFlds = oSection.Fields;
			nFc = ALen(aFlds);
			aVars = oSection.Variables;
			nVc = ALen(aVars);

			// Checks run column data, column display, row data, row display, then function; the
			// first failure shows its message, focuses that edit and stops, leaving later edits
			// unchecked.
			cExp = oDCColDataExpEdit.TextValue;
			if (Empty(cExp) || IsNil(oSection.ExpBlk(aFlds, nFc, aVars, nVc, cExp)))
			{
				this.ShowSelf();
				ErrorMsg(this, rpLangString(4543), rpLangString(4546));
				oDCColDataExpEdit.SetFocus();
				return false;
			}

			cExp = oDCColDisplayExpEdit.TextValue;
			if (Empty(cExp) || IsNil(oSection.ExpBlk(aFlds, nFc, aVars, nVc, cExp)))
			{
				this.ShowSelf();
				ErrorMsg(this, rpLangString(4543), rpLangString(5043));
				oDCColDisplayExpEdit.SetFocus();
				return false;
			}

			cExp = oDCRowDataExpEdit.TextValue;
			if (Empty(cExp) || IsNil(oSection.ExpBlk(aFlds, nFc, aVars, nVc, cExp)))
			{
				this.ShowSelf();
				ErrorMsg(this, rpLangString(4543), rpLangString(4550));
				oDCRowDataExpEdit.SetFocus();
				return false;
			}

			cExp = oDCRowDisplayExpEdit.TextValue;
			if (Empty(cExp) || IsNil(oSection.ExpBlk(aFlds, nFc, aVars, nVc, cExp)))
			{
				this.ShowSelf();
				ErrorMsg(this, rpLangString(4543), rpLangString(5042));
				oDCRowDisplayExpEdit.SetFocus();
				return false;
			}

			// The function expression is checked only when it is enabled, that is for every choice
			// except 2.
			if (oDCFunctionCombo.CurrentItemValue != 2)
			{
				cExp = oDCFunctionExpEdit.TextValue;
				if (Empty(cExp) || IsNil(bExp = oSection.ExpBlk(aFlds, nFc, aVars, nVc, cExp)))
				{
					ErrorMsg(this, rpLangString(4543), rpLangString(4554));
					oDCFunctionExpEdit.SetFocus();
					return false;
				}

				// The compiled block is actually run to learn its result type, so the expression
				// is evaluated once during validation.
				cType = ValType(ExecuteCodeBlock(bExp));

				// Check for numeric types
				if (oDCFunctionCombo.CurrentItemValue == 1 ||
					oDCFunctionCombo.CurrentItemValue == 5)
				{
					// Choices 1 and 5 accept only a numeric result: a character expression gives
					// "C" and fails with message 5048.
					if (cType != "N")
					{
						ErrorMsg(this, rpLangString(4543), rpLangString(5048));
						oDCFunctionExpEdit.SetFocus();
						return false;
					}
				}
				else if (At2(cType, "C,D,N") == 0)
				{
					ErrorMsg(this, rpLangString(4543), rpLangString(5045));
					oDCFunctionExpEdit.SetFocus();
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Handlers for the five builder buttons share one shape: open rpExpBuilderDlg seeded with
		/// the current text and the section's tables, fields and variables, then on a true result
		/// write the expression back and derive a picture by evaluating it.
		/// </summary>
		public virtual void ColDataExpBtn()
		{
			rpSection oSection;
			rpExpBuilderDlg oDlg;
			__Usual bExp;

			oSection = this.Section;

			oDlg = new rpExpBuilderDlg(new __Usual[] { this });
			if (oDlg.InitParams(rpLangString(4545),
				oSection,                       // oSection
				oDCColDataExpEdit.TextValue,    // cExp
				true,                           // Fields?
				false,                          // Functions?
				0,                              // First Function Idx
				true,                           // Variables?
				oSection.Tables,                // aTabs
				oSection.Fields,                // aFlds
				GenFunctions(),                 // aFuncs
				oSection.Variables,             // aVars
				null,
				true))
			{
				oDCColDataExpEdit.TextValue = oDlg.Expression;

				// First time around, enter this in display text automatically
				// base it off of the data text as well.

				if (Empty(oDCColDisplayExpEdit.TextValue))
				{
					oDCColDisplayExpEdit.TextValue = oDlg.Expression;
					// The blocks built for the picture pass null lists with zero counts, unlike
					// Validate and BuildReport, which pass real field and variable lists.
					bExp = oSection.ExpBlk(null, 0, null, 0, oDlg.Expression);
					oDCColDisplayPictureEdit.TextValue = GetDefaultPictureForUsual(ExecuteCodeBlock(bExp));
				}
			}
		}

		public virtual void ColDisplayExpBtn()
		{
			rpSection oSection;
			rpExpBuilderDlg oDlg;
			__Usual bExp;

			oSection = this.Section;

			oDlg = new rpExpBuilderDlg(new __Usual[] { this });
			if (oDlg.InitParams(rpLangString(5047),
				oSection,                       // oSection
				oDCColDisplayExpEdit.TextValue, // cExp
				true,                           // Fields?
				false,                          // Functions?
				0,                              // First Function Idx
				true,                           // Variables?
				oSection.Tables,                // aTabs
				oSection.Fields,                // aFlds
				GenFunctions(),                 // aFuncs
				oSection.Variables,             // aVars
				null,
				true))
			{
				oDCColDisplayExpEdit.TextValue = oDlg.Expression;

				// Unlike the data button, this always replaces the column display picture, so a
				// hand-edited picture is lost whenever the builder returns an expression.
				bExp = oSection.ExpBlk(null, 0, null, 0, oDlg.Expression);
				oDCColDisplayPictureEdit.TextValue = GetDefaultPictureForUsual(ExecuteCodeBlock(bExp));
			}
		}

		public virtual void FunctionExpBtn()
		{
			rpSection oSection;
			rpExpBuilderDlg oDlg;
			__Usual bExp;
			__Usual uRes;

			oSection = this.Section;

			oDlg = new rpExpBuilderDlg(new __Usual[] { this });
			if (oDlg.InitParams(rpLangString(4553),
				oSection,                       // oSection
				oDCFunctionExpEdit.TextValue,   // cExp
				true,                           // Fields?
				false,                          // Functions?
				14,                             // First Function Idx
				true,                           // Variables?
				oSection.Tables,                // aTabs
				oSection.Fields,                // aFlds
				GenFunctions(),                 // aFuncs
				oSection.Variables,             // aVars
				null,
				true))
			{
				oDCFunctionExpEdit.TextValue = oDlg.Expression;

				bExp = oSection.ExpBlk(null, 0, null, 0, oDlg.Expression);

				// The result is kept only for its type and value, which GetDefaultPictureForUsual
				// turns into the function picture.
				uRes = ExecuteCodeBlock(bExp);

				oDCFunctionPictureEdit.TextValue = GetDefaultPictureForUsual(uRes);
			}
		}

		/// <summary>
		/// Runs for any list box selection on the page without checking which control raised it,
		/// then passes the event on to the base class.
		/// </summary>
		public override int OnListBoxSelect(cControlEvent oEvent)
		{
			__Usual bExp, uVal;
			rpBaseSection oSection;

			if (oDCFunctionCombo.CurrentItemValue == 2) // Count
			{
				oDCFunctionPictureEdit.TextValue = GetDefaultPictureForUsual(0);
			}
			else
			{
				oSection = this.Section;
				// If the current expression does not compile, the block is NIL and the old picture
				// is kept rather than cleared.
				bExp = oSection.ExpBlk(null, 0, null, 0, oDCFunctionExpEdit.TextValue);
				if (!IsNil(bExp))
				{
					uVal = ExecuteCodeBlock(bExp);
					oDCFunctionPictureEdit.TextValue = GetDefaultPictureForUsual(uVal);
				}
			}

			// Called after the picture update so that switching to or from choice 2 disables or
			// enables the expression edit and button.
			this.EnableControls();
			return base.OnListBoxSelect(oEvent);
		}

		public virtual void RowDataExpBtn()
		{
			rpSection oSection;
			rpExpBuilderDlg oDlg;
			__Usual bExp;

			oSection = this.Section;

			oDlg = new rpExpBuilderDlg(new __Usual[] { this });
			if (oDlg.InitParams(rpLangString(4549),
				oSection,                       // oSection
				oDCRowDataExpEdit.TextValue,    // cExp
				true,                           // Fields?
				false,                          // Functions?
				0,                              // First Function Idx
				true,                           // Variables?
				oSection.Tables,                // aTabs
				oSection.Fields,                // aFlds
				GenFunctions(),                 // aFuncs
				oSection.Variables,             // aVars
				null,
				true))
			{
				oDCRowDataExpEdit.TextValue = oDlg.Expression;

				// First time around, enter this in display text automatically
				// base it off of the data text as well.

				if (Empty(oDCRowDisplayExpEdit.TextValue))
				{
					oDCRowDisplayExpEdit.TextValue = oDlg.Expression;
					bExp = oSection.ExpBlk(null, 0, null, 0, oDlg.Expression);
					oDCRowDisplayPictureEdit.TextValue = GetDefaultPictureForUsual(ExecuteCodeBlock(bExp));
				}
			}
		}

		public virtual void RowDisplayExpBtn()
		{
			rpSection oSection;
			rpExpBuilderDlg oDlg;
			__Usual bExp;

			oSection = this.Section;

			oDlg = new rpExpBuilderDlg(new __Usual[] { this });
			if (oDlg.InitParams(rpLangString(5046),
				oSection,                       // oSection
				oDCRowDisplayExpEdit.TextValue, // cExp
				true,                           // Fields?
				false,                          // Functions?
				0,                              // First Function Idx
				true,                           // Variables?
				oSection.Tables,                // aTabs
				oSection.Fields,                // aFlds
				GenFunctions(),                 // aFuncs
				oSection.Variables,             // aVars
				null,
				true))
			{
				oDCRowDisplayExpEdit.TextValue = oDlg.Expression;

				// Like the column display button, this always overwrites the row display picture
				// with one derived from the new expression's value.
				bExp = oSection.ExpBlk(null, 0, null, 0, oDlg.Expression);
				oDCRowDisplayPictureEdit.TextValue = GetDefaultPictureForUsual(ExecuteCodeBlock(bExp));
			}
		}
	}
}
