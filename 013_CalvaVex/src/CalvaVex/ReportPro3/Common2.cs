/*
 * Two expression-builder tabs and three dialogs work with database work areas and indexes. The
 * variables tab lists variable names and inserts one into the expression editor on double-click.
 * rpIndexChangeDlg edits a table's index file and tag, checking them against the table's work
 * area. The index file picker checks each chosen file through IndexValidCodeblock, which reads the
 * area number from the AreaContext it shares with the dialog. rpOpenTableDlg passes each chosen
 * file to its validation block to get a driver name. rpFldBrowseDlg shows a field's type, length
 * and decimals with up to 100 of its values.
 */
using System;

using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using CalvaVex.Classmate;
using CalvaVex.ReportPro3;
using Codeblocks;

using static PririZa.Functions;
using static VulcanRTFuncs.Functions;
using static VeltaTro.Functions;

namespace CalvaVex.ReportPro3
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]

	public partial class rpExpBldrVariablesTab : rpExpBldrBaseTab
	{
		/// <summary>
		/// Double-clicking this list copies its current item into the expression editor.
		/// </summary>
		protected cDragDropListBox oDCVariableListBox;

		/// <summary>
		/// aVars is a one-based VO array of rpVariable objects; each contributes only its cName to
		/// the list.
		/// </summary>
		public virtual void InitParams(__Array aVars)
		{
			uint num, i;

			num = ALen(aVars);
			for (i = 1; i <= num; i++)
			{
				rpVariable rpVariable = (rpVariable)__Usual.ToObject(aVars.__GetElement((int)i - 1));
				oDCVariableListBox.AddItem(rpVariable.cName, __Usual._NIL);
			}
			// The assignment enables the list only when at least one variable was added, and only
			// then is the first item selected.
			if (oDCVariableListBox.Enabled = (num > 0U))
			{
				oDCVariableListBox.CurrentItemNo = 0;
			}
		}

		public override int OnControlClick(cControlClickEvent oEvent)
		{
			// The double negation reduces to: a double-click whose control is the variable list.
			if (!(!oEvent.IsDoubleClick ? true : oEvent.Control != oDCVariableListBox))
			{
				oExpBldr.ExpEdit.SelectedText = oDCVariableListBox.CurrentItem;
			}
			return base.OnControlClick(oEvent);
		}
	}
}

namespace Codeblocks
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	internal sealed class IndexValidCodeblock : Codeblock
	{
		/// <summary>
		/// Shared with the dialog that created the block, so nArea is read each time the block is
		/// evaluated, not copied at construction.
		/// </summary>
		private AreaContext context;

		public override __Usual Eval(params __Usual[] _params_)
		{
			IndexValidCodeblock block = this;
			// The block's first argument is the file name the picker proposes.
			return block.ValidateIndex(_BlockArg(_params_, 0));
		}

		private __Usual ValidateIndex(__Usual _param1_)
		{
			return OpenRDDIndexValid((string)_param1_, context.nArea);
		}

		internal IndexValidCodeblock(AreaContext context) : base(1)
		{
			this.context = context;
		}
	}
}

namespace CalvaVex.ReportPro3
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]

	public partial class rpIndexChangeDlg : rpDialog
	{
		/// <summary>
		/// Index and Tag expose the two edit fields' raw text to the caller after the dialog
		/// closes.
		/// </summary>
		protected cGroupBox oDCIndexGroupBox;

		protected cSpeedButton oCCIndexNameBtn;

		protected cSingleLineEdit oDCIndexNameEdit;

		protected cGroupBox oDCTagGroupBox;

		protected cSpeedButton oCCTagNameBtn;

		protected cSingleLineEdit oDCTagNameEdit;

		protected cPushButton oCCOkBtn;

		protected cPushButton oCCCancelBtn;

		protected rpRDDTable oTable;

		public virtual string Index
		{
			get
			{
				return oDCIndexNameEdit.TextValue;
			}
		}

		public virtual string Tag
		{
			get
			{
				return oDCTagNameEdit.TextValue;
			}
		}

		/// <summary>
		/// Returns true only when the index name is non-empty, names an existing file and
		/// OpenRDDIndexValid accepts it for the table's area. In every other case the tag is
		/// cleared and the tag button disabled. A non-empty tag is kept only if OrdName finds it in
		/// that area, and is otherwise blanked.
		/// </summary>
		public virtual bool ValidIndex()
		{
			bool result;
			uint nArea;
			string cTagNeu = "";
			string cNtx = "";
			result = false;
			nArea = (uint)oTable.nArea;
			cNtx = oDCIndexNameEdit.TextValue;
			if (Empty(cNtx))
			{
				oDCTagNameEdit.TextValue = "";
				oCCTagNameBtn.Enabled = false;
			}
			else if (File(cNtx) && OpenRDDIndexValid(cNtx, nArea))
			{
				cTagNeu = oDCTagNameEdit.TextValue;
				if (!Empty(cTagNeu))
				{
					// OrdName works on the current work area, so the table's area is pushed for
					// the lookup and the previous one restored right after.
					__pushWorkarea(nArea);
					string cOrder = OrdName(cTagNeu);   // the tag typed or chosen, if the index holds it
					__popWorkarea();

					if (Empty(cOrder))
					{
						oDCTagNameEdit.TextValue = "";
					}
					else
					{
						__pushWorkarea(nArea);
						cOrder = OrdName(cTagNeu);
						__popWorkarea();
						oDCTagNameEdit.TextValue = cOrder;
					}
				}
				result = true;
			}
			else
			{
				oDCTagNameEdit.TextValue = "";
				oCCTagNameBtn.Enabled = false;
			}
			return result;
		}

		/// <summary>
		/// Opens a file picker filtered on the driver's last three letters, e.g. driver "DBFCDX"
		/// gives filter "*.CDX", plus an all-files filter.
		/// </summary>
		public virtual void IndexNameBtn()
		{
			AreaContext indexInfo = new AreaContext();
			string cType = "";
			indexInfo.nArea = (uint)oTable.nArea;
			cType = Upper(Right(oTable.cDriver, 3));
			cOpenFileDialog oDlg = new cOpenFileDialog(this);
			oDlg.Caption = rpLangString(4680) + " " + oTable.cAbsName;
			oDlg.InitialDirectory = DefaultDataPath();
			oDlg.Filters = new __Array(new __Usual[]
			{
				(__Usual)new __Array(new __Usual[]
				{
					cType + " " + rpLangString(4649),
					"*." + cType
				}),
				(__Usual)new __Array(new __Usual[]
				{
					rpLangString(4053),
					"*.*"
				})
			});
			// The picker evaluates this block on the chosen file, and the block checks it against
			// the area stored in indexInfo.
			oDlg.CBValid = new IndexValidCodeblock(indexInfo);
			if (oDlg.Show(1))
			{
				oDCIndexNameEdit.TextValue = oDlg.File;
				__pushWorkarea(indexInfo.nArea);
				// After a pick, the tag field is filled with the area's first order name,
				// Proper-cased.
				string cOrder = OrdName(1);
				__popWorkarea();
				if (IsNil(cOrder))
				{
					oDCTagNameEdit.TextValue = "";
				}
				else
				{
					__pushWorkarea(indexInfo.nArea);
					cOrder = OrdName(1);
					__popWorkarea();
					oDCTagNameEdit.TextValue = Proper(cOrder);
				}
				// InStr checks whether the three-letter suffix occurs in "CDX,MDX", so a "CDX"
				// driver enables tags and an "NTX" one does not.
				oCCTagNameBtn.Enabled = InStr(Upper(Right(oTable.cDriver, 3)), "CDX,MDX");
			}
		}

		/// <summary>
		/// Fills the dialog from the table's current index and tag, shows it modally, and returns
		/// true only if it closed with result 1, which OkBtn sets.
		/// </summary>
		public virtual bool InitParams(rpRDDTable oTable)
		{
			cHelpTopic = "Select Index";
			this.oTable = oTable;
			Caption = rpLangString(4677);
			oDCIndexGroupBox.Caption = rpLangString(4679);
			oDCTagGroupBox.Caption = rpLangString(4681);
			oCCOkBtn.Caption = rpLangString(4005);
			oCCCancelBtn.Caption = rpLangString(4002);
			oDCIndexNameEdit.TextValue = this.oTable.cNtx;
			oDCTagNameEdit.TextValue = (!Empty(this.oTable.cNtxTag) ? this.oTable.cNtxTag : "");
			if (Empty(this.oTable.cNtx))
			{
				oDCTagNameEdit.TextValue = "";
				oCCTagNameBtn.Enabled = false;
			}
			else if (InStr(Upper(Right(this.oTable.cDriver, 3)), "CDX,MDX"))
			{
				oCCTagNameBtn.Enabled = true;
			}
			else
			{
				oCCTagNameBtn.Enabled = false;
			}
			oDCIndexNameEdit.SetFocus();
			Show(1);
			return Result == 1;
		}

		public override void OkBtn()
		{
			// An empty index name is accepted without validation; a non-empty one must pass
			// ValidIndex before the dialog closes.
			if (Empty(oDCIndexNameEdit.TextValue) || ValidIndex())
			{
				EndDialog(1);
			}
		}

		/// <summary>
		/// Each edit of the index name re-derives the tag button's state with the same driver rule
		/// as InitParams; an emptied name also clears the tag.
		/// </summary>
		public override int OnEditChange(cControlEvent oEvent)
		{
			if (oEvent.Control == oDCIndexNameEdit)
			{
				if (Empty(oDCIndexNameEdit.TextValue))
				{
					oDCTagNameEdit.TextValue = "";
					oCCTagNameBtn.Enabled = false;
				}
				else if (InStr(Upper(Right(oTable.cDriver, 3)), "CDX,MDX"))
				{
					oCCTagNameBtn.Enabled = true;
				}
				else
				{
					oCCTagNameBtn.Enabled = false;
				}
			}
			return base.OnEditChange(oEvent);
		}

		public virtual void TagNameBtn()
		{
			// The tag chooser opens only for a valid index, so rpRDDTagDlg always receives a name
			// that ValidIndex accepted.
			if (ValidIndex())
			{
				rpRDDTagDlg dlg = new rpRDDTagDlg(this);
				if (dlg.InitParams(oTable.nArea, oDCIndexNameEdit.TextValue, oDCTagNameEdit.TextValue, true))
				{
					oDCTagNameEdit.TextValue = Proper(dlg.Tag);
				}
			}
		}
	}

	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]

	public partial class rpOpenTableDlg : cOpenFileDialog
	{
		protected string cDriver;

		public virtual string Driver
		{
			get
			{
				return cDriver;
			}
			set
			{
				cDriver = value;
			}
		}

		/// <summary>
		/// lParam is read as a pointer to an OFNOTIFY structure, and its header code selects the
		/// case.
		/// </summary>
		public override unsafe int OnNotify(cControlNotifyEvent oEvent)
		{
			_winOFNOTIFY* pOfnNotify;

			string Text = "";
			pOfnNotify = (_winOFNOTIFY*)(void*)oEvent.lParam;
			if (pOfnNotify->hdr._code == 4294966695U)
			{
				// For this code the picker's parent window is centered and the notification is
				// consumed with 0.
				CalvaVex_Classmate_Gui.Functions.CenterWindow(VeltaTro.Functions.GetParent(oEvent.hWnd), null);
				return 0;
			}
			if (pOfnNotify->hdr._code == 4294966690U && !IsNil(bValid))
			{
				Text = Psz2String(pOfnNotify->lpOFN->lpstrFile);
				// The block gets the chosen file and the current driver and returns the driver to
				// use, which replaces cDriver.
				cDriver = (string)Eval(bValid, Text, cDriver);
				if (Empty(cDriver))
				{
					// On an empty driver the handler stores 1 at offset 0 of the window and
					// returns 1 instead of passing the notification on to _Default.
					SetWindowLong((void*)(IntPtr)hWnd, 0, 1);
					return 1;
				}
			}
			return _Default(oEvent);
		}
	}

	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]

	public partial class rpFldBrowseDlg : rpDialog
	{
		protected cTextControl oDCInfo;

		protected cListBox oDCDataListBox;

		protected cPushButton oCCCloseBtn;

		public virtual bool InitParams(string cCaption, rpRDDFieldBrowser oBrowser)
		{
			uint i;
			string cData = "";
			Caption = cCaption;
			oCCCloseBtn.Caption = rpLangString(4004);
			cData = oBrowser.Type;
			cData += ",  " + rpLangString(4178) + " = " + LTrim(Str(oBrowser.Length, 20, 0));
			cData += ",  " + rpLangString(4179) + " = " + LTrim(Str(oBrowser.Decimals, 10, 0));
			oDCInfo.TextValue = cData;
			// i is incremented before the test, so at most 100 values are added; the loop stops
			// earlier at EOF.
			i = 0;
			do
			{
				i++;
				if (i > 100 || oBrowser.EOF)
				{
					break;
				}
				cData = oBrowser.GetData();
				// Empty values appear as "<nil>" so that no list row is blank.
				if (Empty(cData))
				{
					cData = "<nil>";
				}
				oDCDataListBox.AddItem(cData, __Usual._NIL);
				oBrowser.Skip();
			} while (true);
			// The browser is closed before the modal Show, so it is not used again once the rows
			// are listed.
			oBrowser.Close();
			Show(1);
			return Result == 1;
		}
	}
}

namespace Codeblocks
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	internal sealed class IndexValidCodeblockAlt : Codeblock
	{
		/// <summary>
		/// Same as IndexValidCodeblock, except that the area number comes from a WorkAreaContext.
		/// </summary>
		private WorkAreaContext context;

		public override __Usual Eval(params __Usual[] _params_)
		{
			IndexValidCodeblockAlt block = this;
			return block.ValidateIndex(_BlockArg(_params_, 0));
		}

		private __Usual ValidateIndex(__Usual _param1_)
		{
			return OpenRDDIndexValid((string)_param1_, context.nArea);
		}

		internal IndexValidCodeblockAlt(WorkAreaContext context) : base(1)
		{
			this.context = context;
		}
	}
}
