using System;
using CalvaVex.Classmate;
using Vulcan;

// The dialogs of the data sources have no dialog templates here: each makes its controls in its
// constructor, in the plainest layout (a column of controls, OK and Cancel below), only the controls
// its code uses. A push button's click runs the dialog's method named after the button's field.
namespace CalvaVex.ReportPro3
{
	public partial class rpDialog
	{
		/// <summary>rpDialog(oOwner, [xResourceID], [lModal]): the base of the designer's dialogs.</summary>
		public rpDialog(params __Usual[] args) : base(args)
		{
		}

		/// <summary>The arguments of a modal dialog of the given name owned by the caller's first argument.</summary>
		protected static __Usual[] _ModalArgs(__Usual[] args, string cName)
		{
			return new __Usual[] { args != null && args.Length > 0 ? args[0] : __Usual._NIL, (__Usual)cName, (__Usual)true };
		}

		/// <summary>The arguments of a control of the window: ID, position and size.</summary>
		protected internal static __Usual[] _CtlArgs(cWindow oOwner, int nID, int nX, int nY, int nWidth, int nHeight)
		{
			return new __Usual[] { oOwner, (__Usual)nID, new cPoint(nX, nY), new cDimension(nWidth, nHeight) };
		}

		/// <summary>OK (IDOK) and Cancel (IDCANCEL) buttons side by side at the height given.</summary>
		protected void _OkCancel(ref cPushButton oOk, ref cPushButton oCancel, int nY)
		{
			oOk = new cPushButton(_CtlArgs(this, 1, 10, nY, 80, 24));
			oCancel = new cPushButton(_CtlArgs(this, 2, 100, nY, 80, 24));
		}

		private bool lEnding;    // EndDialog sent the close
		private bool lInClose;   // a close is being handled (its default handling ends the dialog)

		/// <summary>The dialogs read their controls when they close (OnClose, with Result set, as the sort
		/// order and tag dialogs do): ending one (OK, Cancel) closes it while its controls still exist.</summary>
		public override bool EndDialog(int nResult)
		{
			if (lEnding)
			{
				return true;     // the close sent below: the result given to EndDialog stays
			}
			if (lInClose || this.hWnd == IntPtr.Zero)
			{
				return base.EndDialog(nResult);
			}
			lEnding = true;
			this.nResult = nResult;
			this.SendMessage(0x0010u, 0, 0);     // WM_CLOSE
			lEnding = false;
			return base.EndDialog(nResult);
		}

		public override int _Default(cEvent oEvent)
		{
			if (oEvent.uMsg != 0x0010u)
			{
				return base._Default(oEvent);
			}
			lInClose = true;
			try
			{
				return base._Default(oEvent);
			}
			finally
			{
				lInClose = false;
			}
		}

		/// <summary>The controls are made with their IDs in the constructors (there are no templates).</summary>
		protected virtual void InitControls(uint dwResource, int iCtlFirst, int iCtlLast)
		{
		}

		protected void AssignControl(cControl oControl, int nID)
		{
		}
	}

	public partial class rpBaseSectionCFGDlg
	{
		public rpBaseSectionCFGDlg(params __Usual[] args) : base(args)
		{
		}
	}

	public partial class rpDBDriverDlg
	{
		protected __Usual uSelected = __Usual._NIL;

		public rpDBDriverDlg(params __Usual[] args) : base(_ModalArgs(args, "rpDBDriverDlg"))
		{
			oDCRddListBox = new cListBox(_CtlArgs(this, 100, 10, 10, 260, 150));
			_OkCancel(ref oCCOkBtn, ref oCCCancelBtn, 170);
		}

		/// <summary>The data source chosen is kept as the dialog closes (its list goes with its window).</summary>
		public override int OnClose(cEvent oEvent)
		{
			uSelected = oDCRddListBox.CurrentItemValue;
			return base.OnClose(oEvent);
		}
	}

	public partial class rpDDTableSelectDlg
	{
		public rpDDTableSelectDlg(params __Usual[] args) : base(_ModalArgs(args, "rpDDTableSelectDlg"))
		{
			oDCTableList = new cListBox(_CtlArgs(this, 100, 10, 10, 260, 150));
			_OkCancel(ref oCCOkBtn, ref oCCCancelBtn, 170);
		}
	}

	public partial class rpDDIndexSelectDlg
	{
		public rpDDIndexSelectDlg(params __Usual[] args) : base(_ModalArgs(args, "rpDDIndexSelectDlg"))
		{
			oDCIndexList = new cListBox(_CtlArgs(this, 100, 10, 10, 260, 150));
			_OkCancel(ref oCCOkBtn, ref oCCCancelBtn, 170);
		}
	}

	public partial class rpRDDTagDlg
	{
		public rpRDDTagDlg(params __Usual[] args) : base(_ModalArgs(args, "rpRDDTagDlg"))
		{
			// one tag is chosen: WS_CHILD | WS_VISIBLE | WS_BORDER | LVS_REPORT | LVS_SINGLESEL | LVS_SHOWSELALWAYS
			oDCTagList = new cListView(this, 2009, new cPoint(10, 10), new cDimension(300, 150), "", (__Usual)0x5080000Du);
			_OkCancel(ref oCCOkBtn, ref oCCCancelBtn, 170);
		}
	}

	public partial class rpErrorDlg
	{
		public rpErrorDlg(params __Usual[] args) : base(_ModalArgs(args, "rpErrorDlg"))
		{
			oDCWarningIcon = new cIconControl(_CtlArgs(this, 100, 10, 10, 32, 32));
			oDCErrorMsgText = new cTextControl(_CtlArgs(this, 101, 50, 10, 300, 120));
			oDCSuppressMsgBtn = new cCheckBox(_CtlArgs(this, 102, 50, 140, 300, 20));
			// the only button closes the dialog as Cancel does (IDCANCEL)
			oCCCloseBtn = new cPushButton(_CtlArgs(this, 2, 140, 170, 80, 24));
		}
	}

	public partial class rpSortOrderDlg
	{
		public rpSortOrderDlg(params __Usual[] args) : base(_ModalArgs(args, "rpSortOrderDlg"))
		{
			aOrders = new __Array();
			oDCTableList = new cComboBox(_CtlArgs(this, 100, 10, 10, 200, 150));
			oDCFieldText = new cTextControl(_CtlArgs(this, 101, 10, 40, 200, 20));
			oDCFieldListBox = new cDragDropListBox(_CtlArgs(this, 102, 10, 60, 200, 150));
			oCCAddBtn = new cSpeedButton(_CtlArgs(this, 103, 220, 90, 30, 24));
			oCCRemoveBtn = new cSpeedButton(_CtlArgs(this, 104, 220, 130, 30, 24));
			oDCOrderText = new cTextControl(_CtlArgs(this, 105, 260, 40, 200, 20));
			oDCOrderListBox = new cDragDropListBox(_CtlArgs(this, 106, 260, 60, 200, 150));
			oDCDirectionList = new cComboBox(_CtlArgs(this, 107, 260, 10, 200, 100));
			oDCUnique = new cCheckBox(_CtlArgs(this, 108, 10, 220, 200, 20));
			_OkCancel(ref oCCOkBtn, ref oCCCancelBtn, 250);
		}
	}

	public partial class rpRDDRelationshipDlg
	{
		private const int DBOI_EXPRESSION = 2;   // DBOrderInfo: the key expression of an order
		protected __Usual uRelationType = __Usual._NIL;

		/// <summary>The relation type chosen is kept as the dialog closes (its list goes with its window).</summary>
		public override int OnClose(cEvent oEvent)
		{
			uRelationType = oDCRelTypeCombo.CurrentItemValue;
			return base.OnClose(oEvent);
		}

		public rpRDDRelationshipDlg(params __Usual[] args) : base(_ModalArgs(args, "rpRDDRelationshipDlg"))
		{
			oDCParentGroup = new cGroupBox(_CtlArgs(this, 100, 10, 10, 380, 50));
			oDCParentRelText = new cTextControl(_CtlArgs(this, 101, 20, 30, 320, 20));
			oCCChangeParentBtn = new cSpeedButton(_CtlArgs(this, 102, 350, 28, 30, 24));
			oDCChildGroup = new cGroupBox(_CtlArgs(this, 103, 10, 70, 380, 50));
			oDCChildRelText = new cTextControl(_CtlArgs(this, 104, 20, 90, 320, 20));
			oCCChangeChildBtn = new cSpeedButton(_CtlArgs(this, 105, 350, 88, 30, 24));
			oDCRelTypeText = new cTextControl(_CtlArgs(this, 106, 10, 132, 120, 20));
			oDCRelTypeCombo = new cComboBox(_CtlArgs(this, 107, 140, 130, 250, 100));
			oDCIndexGroup = new cGroupBox(_CtlArgs(this, 108, 10, 160, 380, 50));
			oDCIndexText = new cTextControl(_CtlArgs(this, 109, 20, 180, 280, 20));
			oCCChangeIndexBtn = new cSpeedButton(_CtlArgs(this, 110, 310, 178, 30, 24));
			oCCClearBtn = new cSpeedButton(_CtlArgs(this, 111, 350, 178, 30, 24));
			oDCTagGroup = new cGroupBox(_CtlArgs(this, 112, 10, 220, 380, 50));
			oDCTagText = new cTextControl(_CtlArgs(this, 113, 20, 240, 320, 20));
			oCCChangeTagBtn = new cSpeedButton(_CtlArgs(this, 114, 350, 238, 30, 24));
			_OkCancel(ref oCCOkBtn, ref oCCCancelBtn, 280);
		}
	}

	public partial class rpIndexChangeDlg
	{
		public rpIndexChangeDlg(params __Usual[] args) : base(_ModalArgs(args, "rpIndexChangeDlg"))
		{
			oDCIndexGroupBox = new cGroupBox(_CtlArgs(this, 100, 10, 10, 300, 50));
			oDCIndexNameEdit = new cSingleLineEdit(_CtlArgs(this, 101, 20, 30, 240, 22));
			oCCIndexNameBtn = new cSpeedButton(_CtlArgs(this, 102, 270, 29, 30, 24));
			oDCTagGroupBox = new cGroupBox(_CtlArgs(this, 103, 10, 70, 300, 50));
			oDCTagNameEdit = new cSingleLineEdit(_CtlArgs(this, 104, 20, 90, 240, 22));
			oCCTagNameBtn = new cSpeedButton(_CtlArgs(this, 105, 270, 89, 30, 24));
			_OkCancel(ref oCCOkBtn, ref oCCCancelBtn, 130);
		}
	}

	public partial class rpFldBrowseDlg
	{
		public rpFldBrowseDlg(params __Usual[] args) : base(_ModalArgs(args, "rpFldBrowseDlg"))
		{
			oDCInfo = new cTextControl(_CtlArgs(this, 100, 10, 10, 300, 20));
			oDCDataListBox = new cListBox(_CtlArgs(this, 101, 10, 35, 300, 200));
			oCCCloseBtn = new cPushButton(_CtlArgs(this, 2, 120, 245, 80, 24));
		}
	}

	public partial class rpOpenTableDlg
	{
		public rpOpenTableDlg(params __Usual[] args) : base(args)
		{
		}
	}

	public partial class rpDatePicker
	{
		public rpDatePicker(params __Usual[] args) : base(_ModalArgs(args, "rpDatePicker"))
		{
			oDCCalendar = new CalvaVex.Classmate.cMonthCalendar(_CtlArgs(this, 100, 10, 10, 230, 160));
			oCCOKBtn = new CalvaVex.Classmate.cPushButton(_CtlArgs(this, 1, 10, 180, 80, 24));
			oCCCancelBtn = new CalvaVex.Classmate.cPushButton(_CtlArgs(this, 2, 100, 180, 80, 24));
		}
	}

	public partial class rpExpBuilderDlg
	{
		public rpExpBuilderDlg(params __Usual[] args) : base(_ModalArgs(args, "rpExpBuilderDlg"))
		{
			oDCTabControl = new cTabControl(_CtlArgs(this, 100, 10, 10, 460, 200));
			oDCExpEditBox = new cMultiLineEdit(_CtlArgs(this, 101, 10, 250, 460, 80));
			string[] aOps = { "EQ", "LT", "GT", "PL", "MN", "MT", "DV", "OP", "CP", "And", "Or", "Not" };
			string[] aText = { "=", "<", ">", "+", "-", "*", "/", "(", ")", ".AND.", ".OR.", ".NOT." };
			cSpeedButton[] aBtns = new cSpeedButton[aOps.Length];
			for (int i = 0; i < aOps.Length; i++)
			{
				aBtns[i] = new cSpeedButton(_CtlArgs(this, 110 + i, 10 + i * 38, 218, 36, 24));
				aBtns[i].Caption = aText[i];
				aBtns[i].HyperLabel = new __Symbol(aOps[i] + "Btn");
			}
			oCCEQBtn = aBtns[0]; oCCLTBtn = aBtns[1]; oCCGTBtn = aBtns[2]; oCCPLBtn = aBtns[3];
			oCCMNBtn = aBtns[4]; oCCMTBtn = aBtns[5]; oCCDVBtn = aBtns[6]; oCCOPBtn = aBtns[7];
			oCCCPBtn = aBtns[8]; oCCAndBtn = aBtns[9]; oCCOrBtn = aBtns[10]; oCCNotBtn = aBtns[11];
			oCCTestBtn = new cPushButton(_CtlArgs(this, 102, 10, 340, 80, 24));
			oCCClearBtn = new cPushButton(_CtlArgs(this, 103, 100, 340, 80, 24));
			oCCOkBtn = new cPushButton(_CtlArgs(this, 1, 300, 340, 80, 24));
			oCCCancelBtn = new cPushButton(_CtlArgs(this, 2, 390, 340, 80, 24));
		}
	}

	public partial class rpExpBldrBaseTab
	{
		/// <summary>A page of the expression builder's tab control (a modeless child dialog of the builder).</summary>
		public rpExpBldrBaseTab(params __Usual[] args) : base(new __Usual[] { args != null && args.Length > 0 ? args[0] : __Usual._NIL, (__Usual)"rpExpBldrTab", (__Usual)false })
		{
			oExpBldr = this.oParent as rpExpBuilderDlg;
		}
	}

	public partial class rpExpBldrFieldTab
	{
		public rpExpBldrFieldTab(params __Usual[] args) : base(args)
		{
			oDCTableListBox = new cComboBox(rpDialog._CtlArgs(this, 100, 10, 10, 250, 150));
			oDCFieldListBox = new cDragDropListBox(rpDialog._CtlArgs(this, 101, 10, 40, 250, 140));
			oCCBrowseBtn = new cSpeedButton(rpDialog._CtlArgs(this, 102, 270, 40, 30, 24));
		}
	}

	public partial class rpExpBldrFunctionTab
	{
		public rpExpBldrFunctionTab(params __Usual[] args) : base(args)
		{
			oDCFunctionListBox = new cDragDropListBox(rpDialog._CtlArgs(this, 100, 10, 10, 300, 170));
		}
	}

	public partial class rpExpBldrVariablesTab
	{
		public rpExpBldrVariablesTab(params __Usual[] args) : base(args)
		{
			oDCVariableListBox = new cDragDropListBox(rpDialog._CtlArgs(this, 100, 10, 10, 300, 170));
		}
	}

	public partial class rpExpBldrParamsTab
	{
		public rpExpBldrParamsTab(params __Usual[] args) : base(args)
		{
			oDCParamListBox = new cDragDropListBox(rpDialog._CtlArgs(this, 100, 10, 10, 300, 170));
		}
	}
}
