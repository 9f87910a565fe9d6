/*
 * Builds the SQL data source's dialogs and tab pages by creating each control from a numbered
 * constructor call and storing it in the field the dialog's code reads. Each modal dialog passes
 * its own name to _ModalArgs. Each tab page passes its own name and false to its base.
 * rpSQLSelectDlg creates its three tab pages with itself as their parent and hands them to its tab
 * control. Among the dialogs, OK and Cancel buttons take numbers 1 and 2, the standard Windows
 * IDOK and IDCANCEL.
 */
using System;
using CalvaVex.Classmate;
using Vulcan;

// The SQL data source's dialogs have no templates: each makes its controls in its constructor, in the
// plainest layout (a column of controls, OK and Cancel below), only the controls its code uses, as the
// data source dialogs of 013 do. The tab pages are modeless child dialogs of their dialog.
namespace CalvaVex.ReportPro3
{
	public partial class rpSQLTablesDlg
	{
		public rpSQLTablesDlg(params __Usual[] args) : base(_ModalArgs(args, "rpSQLTablesDlg"))
		{
			oDCConnectionText = new cTextControl(_CtlArgs(this, 101, 10, 10, 100, 20));
			oDCConnectionNameText = new cTextControl(_CtlArgs(this, 102, 120, 10, 200, 20));
			oDCTableText = new cTextControl(_CtlArgs(this, 103, 10, 35, 100, 20));
			oDCTablesListBox = new cListBox(_CtlArgs(this, 100, 10, 60, 310, 150));
			// _OkCancel fills both button fields through ref, so oCCOkBtn and oCCCancelBtn are set
			// once the constructor ends.
			_OkCancel(ref oCCOkBtn, ref oCCCancelBtn, 220);
		}

		/// <summary>
		/// These hold the choice after the dialog has closed. They start empty, so a caller that
		/// reads them without a close sees "".
		/// </summary>
		protected string cChosenTable = "";
		protected string cChosenName = "";

		/// <summary>The table chosen is kept as the dialog closes.</summary>
		public override int OnClose(cEvent oEvent)
		{
			// The values are copied before base.OnClose runs, while the dialog is still open.
			cChosenTable = Table;
			cChosenName = TableName;
			return base.OnClose(oEvent);
		}
	}

	public partial class rpSQLSelectDlg
	{
		public rpSQLSelectDlg(params __Usual[] args) : base(_ModalArgs(args, "rpSQLSelectDlg"))
		{
			// The tab control is made before the pages so that it exists when AddTab is called
			// below.
			oDCTabControl = new cTabControl(_CtlArgs(this, 100, 10, 10, 520, 400));
			oTPRPSQLSELECTTAB = new rpSQLSelectTab(this);
			oTPRPSQLPARAMTAB = new rpSQLParamTab(this);
			oTPRPSQLSHOWSQLTAB = new rpSQLShowSQLTab(this);
			// The tabs get empty captions and keep this order: select, parameters, SQL text.
			oDCTabControl.AddTab("", oTPRPSQLSELECTTAB, 0);
			oDCTabControl.AddTab("", oTPRPSQLPARAMTAB, 0);
			oDCTabControl.AddTab("", oTPRPSQLSHOWSQLTAB, 0);
			// The Test button sits on the dialog itself, not on a tab, so it stays visible on
			// every page.
			oCCTestBtn = new cPushButton(_CtlArgs(this, 101, 10, 420, 120, 24));
			oCCOKBtn = new cPushButton(_CtlArgs(this, 1, 360, 420, 80, 24));
			oCCCancelBtn = new cPushButton(_CtlArgs(this, 2, 450, 420, 80, 24));
		}
	}

	public partial class rpSQLSelectTab
	{
		/// <summary>
		/// Only args[0] is used, as the parent, or NIL when no argument is given. Any later
		/// arguments are dropped, and the page's own name and false are always passed to the base.
		/// </summary>
		public rpSQLSelectTab(params __Usual[] args) : base(new __Usual[] { args != null && args.Length > 0 ? args[0] : __Usual._NIL, (__Usual)"rpSQLSelectTab", (__Usual)false })
		{
			oCCSelectBtn = new cPushButton(_CtlArgs(this, 100, 10, 10, 80, 22));
			oDCColEdit = new cMultiLineEdit(_CtlArgs(this, 101, 100, 10, 390, 40));
			oDCCommaStarText = new cTextControl(_CtlArgs(this, 102, 10, 35, 80, 16));
			oDCFromText = new cTextControl(_CtlArgs(this, 103, 10, 60, 80, 22));
			oDCTablesEdit = new cSingleLineEdit(_CtlArgs(this, 104, 100, 60, 390, 22));
			oDCWhereText = new cTextControl(_CtlArgs(this, 105, 10, 90, 80, 22));
			oDCRelEdit = new cMultiLineEdit(_CtlArgs(this, 106, 100, 90, 390, 40));
			oCCFilterBtn = new cPushButton(_CtlArgs(this, 107, 10, 140, 80, 22));
			oDCFilterEdit = new cMultiLineEdit(_CtlArgs(this, 108, 100, 140, 390, 40));
			oCCGroupBtn = new cPushButton(_CtlArgs(this, 109, 10, 190, 80, 22));
			oDCGroupByEdit = new cSingleLineEdit(_CtlArgs(this, 110, 100, 190, 390, 22));
			oCCHavingBtn = new cPushButton(_CtlArgs(this, 111, 10, 220, 80, 22));
			oDCHavingEdit = new cSingleLineEdit(_CtlArgs(this, 112, 100, 220, 390, 22));
			oCCSortBtn = new cPushButton(_CtlArgs(this, 113, 10, 250, 80, 22));
			oDCSortEdit = new cSingleLineEdit(_CtlArgs(this, 114, 100, 250, 390, 22));
			oCCUnionBtn = new cPushButton(_CtlArgs(this, 115, 10, 280, 80, 22));
			oDCUnionEdit = new cMultiLineEdit(_CtlArgs(this, 116, 100, 280, 390, 40));
			oDCDistinctBtn = new cCheckBox(_CtlArgs(this, 117, 10, 330, 150, 22));
			oDCNullAsDefault = new cCheckBox(_CtlArgs(this, 118, 170, 330, 150, 22));
			oDCDelimText = new cTextControl(_CtlArgs(this, 119, 330, 330, 100, 22));
			oDCDelimiterEdit = new cSingleLineEdit(_CtlArgs(this, 120, 440, 330, 50, 22));
		}
	}

	public partial class rpSQLParamTab
	{
		public rpSQLParamTab(params __Usual[] args) : base(new __Usual[] { args != null && args.Length > 0 ? args[0] : __Usual._NIL, (__Usual)"rpSQLParamTab", (__Usual)false })
		{
			oDCParamGrid = new cGrid(_CtlArgs(this, 100, 10, 10, 440, 300));
			oCCAddBtn = new cSpeedButton(_CtlArgs(this, 101, 460, 10, 30, 24));
			oCCDeleteBtn = new cSpeedButton(_CtlArgs(this, 102, 460, 40, 30, 24));
			// PostInit is called after every control of the page exists.
			this.PostInit(this.oParent, __Usual._NIL);
		}
	}

	public partial class rpSQLShowSQLTab
	{
		public rpSQLShowSQLTab(params __Usual[] args) : base(new __Usual[] { args != null && args.Length > 0 ? args[0] : __Usual._NIL, (__Usual)"rpSQLShowSQLTab", (__Usual)false })
		{
			oDCSQLEdit = new cMultiLineEdit(_CtlArgs(this, 100, 10, 10, 480, 340));
			// The page holds only this edit, which shows the statement's text.
			this.PostInit(this.oParent, __Usual._NIL);
		}
	}

	public partial class rpSQLExecWaitDlg
	{
		public rpSQLExecWaitDlg(params __Usual[] args) : base(_ModalArgs(args, "rpSQLExecWaitDlg"))
		{
			oDCMessage = new cTextControl(_CtlArgs(this, 100, 10, 10, 260, 40));
			// The Cancel button has number 2, so it acts as the dialog's cancel.
			oCCCancelBtn = new cPushButton(_CtlArgs(this, 2, 100, 60, 80, 24));
		}
	}

	public partial class rpSQLLoginDlg
	{
		public rpSQLLoginDlg(params __Usual[] args) : base(_ModalArgs(args, "rpSQLLoginDlg"))
		{
			oDCUserIDText = new cTextControl(_CtlArgs(this, 101, 10, 10, 100, 22));
			oDCUserID = new cSingleLineEdit(_CtlArgs(this, 102, 120, 10, 160, 22));
			oDCPasswordText = new cTextControl(_CtlArgs(this, 103, 10, 40, 100, 22));
			oDCPassword = new cSingleLineEdit(_CtlArgs(this, 104, 120, 40, 160, 22));
			_OkCancel(ref oCCOkBtn, ref oCCCancelBtn, 80);
		}
	}

	public partial class rpSQLRelationshipDlg
	{
		public rpSQLRelationshipDlg(params __Usual[] args) : base(_ModalArgs(args, "rpSQLRelationshipDlg"))
		{
			// The field arrays and expression strings start empty before any control is made, so
			// the dialog never reads a null array or string.
			aParentFlds = new __Array();
			aChildFlds = new __Array();
			cParentExp = "";
			cChildExp = "";
			cRelExp = "";
			oDCParentText = new cTextControl(_CtlArgs(this, 101, 10, 10, 200, 20));
			oDCChildText = new cTextControl(_CtlArgs(this, 102, 290, 10, 200, 20));
			oDCParentCombo = new cComboBox(_CtlArgs(this, 103, 10, 35, 200, 150));
			oDCChildCombo = new cComboBox(_CtlArgs(this, 104, 290, 35, 200, 150));
			oDCParentListBox = new cListBox(_CtlArgs(this, 105, 10, 65, 200, 120));
			oDCOpListBox = new cListBox(_CtlArgs(this, 106, 220, 65, 60, 120));
			oDCChildListBox = new cListBox(_CtlArgs(this, 107, 290, 65, 200, 120));
			// aOps and aText run in parallel: entry i of one goes with entry i of the other. The
			// order must also match the field assignments below.
			string[] aOps = { "LT", "LTE", "E", "NE", "GTE", "GT" };
			string[] aText = { "<", "<=", "=", "<>", ">=", ">" };
			cSpeedButton[] aBtns = new cSpeedButton[aOps.Length];
			for (int i = 0; i < aOps.Length; i++)
			{
				// Button i gets number 110 + i and x position 10 + i * 40. For example, i = 5
				// (">") gives number 115 at x 210.
				aBtns[i] = new cSpeedButton(_CtlArgs(this, 110 + i, 10 + i * 40, 195, 36, 24));
				aBtns[i].Caption = aText[i];
				// The hyper label is the operator name plus "Btn", for example LTBtn, the same
				// name as the field oCCLTBtn it is stored in.
				aBtns[i].HyperLabel = new __Symbol(aOps[i] + "Btn");
			}
			// The buttons go to their fields by index, so reordering aOps without changing these
			// lines would give the fields the wrong buttons.
			oCCLTBtn = aBtns[0]; oCCLTEBtn = aBtns[1]; oCCEBtn = aBtns[2];
			oCCNEBtn = aBtns[3]; oCCGTEBtn = aBtns[4]; oCCGTBtn = aBtns[5];
			oCCAddBtn = new cPushButton(_CtlArgs(this, 120, 260, 195, 80, 24));
			oCCDeleteBtn = new cPushButton(_CtlArgs(this, 121, 350, 195, 80, 24));
			oDCJoinGroup = new cGroupBox(_CtlArgs(this, 122, 10, 225, 480, 60));
			// The four join kinds, in order, are inner, left outer, outer and right outer. They
			// sit inside the group box above.
			oCCInnerBtn = new cRadioButton(_CtlArgs(this, 123, 20, 245, 110, 22));
			oCCLOuterBtn = new cRadioButton(_CtlArgs(this, 124, 135, 245, 110, 22));
			oCCOuterBtn = new cRadioButton(_CtlArgs(this, 125, 250, 245, 110, 22));
			oCCROuterBtn = new cRadioButton(_CtlArgs(this, 126, 365, 245, 110, 22));
			oCCOKBtn = new cPushButton(_CtlArgs(this, 1, 10, 295, 80, 24));
			oCCCancelBtn = new cPushButton(_CtlArgs(this, 2, 100, 295, 80, 24));
		}
	}

	/// <summary>The animated wait cursor's frames (art missing: the system wait cursor).</summary>
	public class WaitCursorPointer1 : cPointer
	{
		/// <summary>
		/// Each of the four frame classes passes the same value to cPointer, so all four frames
		/// show the same cursor.
		/// </summary>
		public WaitCursorPointer1() : base((__Usual)(IntPtr)32514) { }
	}

	public class WaitCursorPointer2 : cPointer
	{
		public WaitCursorPointer2() : base((__Usual)(IntPtr)32514) { }
	}

	public class WaitCursorPointer3 : cPointer
	{
		public WaitCursorPointer3() : base((__Usual)(IntPtr)32514) { }
	}

	public class WaitCursorPointer4 : cPointer
	{
		public WaitCursorPointer4() : base((__Usual)(IntPtr)32514) { }
	}
}
