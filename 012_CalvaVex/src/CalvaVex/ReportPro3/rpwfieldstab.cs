/*
 * Lets the user pick which fields a report section shows. A combo box filters the available fields
 * by table, and buttons, double-clicks and drag and drop move fields into a selected list. Each
 * selected entry stores a two-element array made of the field object and its heading text. The
 * heading edit box reads and writes element 1 of the current entry. When the data source changes,
 * OnDataSourceChanged reloads the tables and fields and re-binds each selected entry to the new
 * field with the same absolute name, dropping entries that have none. BuildReport asks the style
 * tab whether to lay the fields out as a table or as a form.
 */
using System;
using System.Runtime.InteropServices;

using Vulcan;
using static VulcanRTFuncs.Functions;

using CalvaVex.Classmate;

using Array = Vulcan.__Array;
using Usual = Vulcan.__Usual;
using DesignerFunctions = WelnoRix.Functions;
using RddFunctions = PririZa.Functions;
using ClassmateFunctions = CalvaVex_Classmate_Function.Functions;

namespace CalvaVex.ReportPro3
{
	/// <summary>
	/// rpwFieldsTab Class.
	/// 
	/// </summary>

	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public partial class rpwFieldsTab : rpwBaseTab
	{
		/// <summary>
		/// Standard Windows cursor IDs for the arrow and the hourglass; BAND_CONTENT_AREA is the
		/// band type that FindBands treats as the body.
		/// </summary>
		private const int IDC_ARROW = 32512;
		private const int IDC_WAIT = 32514;
		private const int BAND_CONTENT_AREA = 500;

		protected cTextControl oDCAvailableText;
		protected cSpeedButton oCCSelectBtn;
		protected cSpeedButton oCCSelectAllBtn;
		protected cSpeedButton oCCRemoveBtn;
		protected cSpeedButton oCCRemoveAllBtn;
		protected cTextControl oDCSelectedText;
		protected cDragDropListBox oDCFieldList;
		protected cDragDropListBox oDCSelectedList;
		protected cSpeedButton oCCBrowseBtn;
		protected cTextControl oDCHeadingText;
		protected cSingleLineEdit oDCHeadingEdit;
		protected cComboBox oDCTableList;

		/// <summary>(oWizard): the wizard's page of the fields that the report shows: the available fields
		/// of a table on the left, the selected ones (with their headings) on the right.</summary>
		public rpwFieldsTab(params Usual[] args) : base(args)
		{
			oDCTableList = new cComboBox(_Ctl(100, 10, 10, 200, 150));
			oDCAvailableText = new cTextControl(_Ctl(101, 10, 40, 200, 20));
			oDCFieldList = new cDragDropListBox(new Usual[] { this, 102, new cPoint(10, 60), new cDimension(200, 220), "", 0x50A10801u });   // the list box style with LBS_EXTENDEDSEL
			oCCSelectBtn = new cSpeedButton(_Ctl(103, 220, 80, 30, 24));
			oCCSelectAllBtn = new cSpeedButton(_Ctl(104, 220, 110, 30, 24));
			oCCRemoveBtn = new cSpeedButton(_Ctl(105, 220, 150, 30, 24));
			oCCRemoveAllBtn = new cSpeedButton(_Ctl(106, 220, 180, 30, 24));
			oCCBrowseBtn = new cSpeedButton(_Ctl(107, 220, 230, 30, 24));
			oDCSelectedText = new cTextControl(_Ctl(108, 260, 40, 250, 20));
			oDCSelectedList = new cDragDropListBox(_Ctl(109, 260, 60, 250, 220));
			oDCHeadingText = new cTextControl(_Ctl(110, 10, 290, 200, 20));
			oDCHeadingEdit = new cSingleLineEdit(_Ctl(111, 220, 290, 290, 22));
			PostInit(oParent, Usual._NIL);
		}

		public virtual void RemoveBtn()
		{
			int nCurrentItemNo;
			// Returns at once when nothing is current in the selected list.
			nCurrentItemNo = oDCSelectedList.CurrentItemNo;
			if (nCurrentItemNo < 0)
			{
				return;
			}

			oDCSelectedList.DeleteItem((uint)nCurrentItemNo);
			// Keeps the selection at the same index, or at the new last entry if the removed one
			// was last. For example, removing index 2 of three entries gives min(2, 1) = 1.
			// Removing the only entry gives min(0, -1) = -1, which clears the heading.
			nCurrentItemNo = (int)Min(nCurrentItemNo, oDCSelectedList.ItemCount - 1);
			if (nCurrentItemNo < 0)
			{
				oDCHeadingEdit.TextValue = "";
			}
			else
			{
				oDCSelectedList.CurrentItemNo = nCurrentItemNo;
				Array aFld = (Array)oDCSelectedList.CurrentItemValue;
				oDCHeadingEdit.TextValue = (string)aFld.__GetElement(1);
			}

			EnableControls();
		}
		/// <summary>
		/// AddFieldsToSelectedLB method.   
		/// 
		/// </summary>
		/// <param name="aItems"></param> Array of Selected Fields
		/// <returns></returns> <c>true</c> if fields were added
		public virtual bool AddFieldsToSelectedLB(Array aItems)
		{
			rpRDDField oFld = null;
			uint nItems = ALen(aItems);
			// An empty input returns false and leaves the lists unchanged.
			if (nItems < 1)
			{
				return false;
			}
			// Every item is appended without a duplicate check. The entry's value starts with the
			// absolute name as its heading.
			for (uint nItem = 1; nItem <= nItems; nItem++)
			{
				oFld = (rpRDDField)Usual.ToObject(aItems.__GetElement((int)nItem - 1));
				oDCSelectedList.AddItem(oFld.cAbsName, new Array(new Usual[] { oFld, oFld.cAbsName }));
			}
			// The last appended entry becomes current, and its heading is shown.
			oDCSelectedList.CurrentItemNo = oDCSelectedList.ItemCount - 1;
			oDCHeadingEdit.TextValue = oFld.cAbsName;
			EnableControls();
			return true;
		}
		/// <summary>
		/// BrowseBtn method.   
		/// 
		/// </summary>
		public virtual void BrowseBtn()
		{
			Array aItems;
			aItems = oDCFieldList.SelectedItems;
			if (ALen(aItems) == 0)
			{
				return;
			}
			rpRDDField oFld;
			// Only the first selected field is browsed. The wait cursor is shown until the arrow
			// cursor is restored below.
			oFld = (rpRDDField)Usual.ToObject(oDCFieldList.GetItemValue((uint)aItems.__GetElement(0)));
			Pointer = new cPointer(new IntPtr(IDC_WAIT));
			rpRDDFieldBrowser oBrowser = oFld.Browser;
			if (oBrowser == null)
			{
				// Fields without a browser get an information message instead of the dialog.
				RddFunctions.InfoMsg(this, RddFunctions.rpLangString(4204), RddFunctions.rpLangString(4205));
			}
			else
			{
				rpFldBrowseDlg oDlg = new rpFldBrowseDlg(this);
				oDlg.InitParams(oFld.cAbsName, oBrowser);
			}
			Pointer = new cPointer(new IntPtr(IDC_ARROW));
		}
		/// <summary>
		/// EnableControls method.   
		/// 
		/// </summary>
		public override void EnableControls()
		{
			bool lEnable;

			// Select needs at least one highlighted field, while select all needs only a non-empty
			// list.
			lEnable = (oDCFieldList.ItemCount > 0) && (oDCFieldList.SelectedItemCount > 0);
			oCCSelectBtn.Enabled = lEnable;
			oCCSelectAllBtn.Enabled = (oDCFieldList.ItemCount > 0);

			lEnable = (oDCSelectedList.ItemCount > 0) && (oDCSelectedList.SelectedItemCount > 0);
			oCCRemoveBtn.Enabled = lEnable;
			oCCRemoveAllBtn.Enabled = (oDCSelectedList.ItemCount > 0);
			// The heading can be edited only while a selected entry is highlighted.
			oDCHeadingEdit.Enabled = lEnable;
		}
		/// <summary>
		/// SelectBtn method.   
		/// 
		/// </summary>
		public virtual void SelectBtn()
		{
			Array aItems;

			aItems = oDCFieldList.SelectedItemsValue;
			if (AddFieldsToSelectedLB(aItems))
			{
				aItems = oDCFieldList.SelectedItems;
				// When exactly one field was added and it was not the last, the highlight moves to
				// the next field, so repeated clicks add consecutive fields. For example,
				// highlighting index 3 of 10 moves it to index 4.
				if ((ALen(aItems) == 1) && aItems.__GetElement(0) < (oDCFieldList.ItemCount - 1))
				{
					aItems.__SetElement(aItems.__GetElement(0) + 1, 0);
					oDCFieldList.ClearSelection();
					oDCFieldList.SelectedItems = aItems;
				}
			}
		}
		public override void BuildReport(rpDesigner oDesigner, rpReport oReport, rpSection oSection, Array aFlds, uint nFlds, Array aVars, uint nVars)
		{
			// The style tab is looked up by its symbol, and its TableView flag chooses between the
			// table layout and the form layout.
			rpwStyleTab oStyleTab = (rpwStyleTab)GetTab(new __Symbol("RPWSTYLETAB"));
			if (oStyleTab.TableView)
			{
				AddFieldsToReportTable(oDesigner, oReport, oSection, aFlds, nFlds, aVars, nVars, oStyleTab);
			}
			else
			{
				AddFieldsToReportForm(oDesigner, oReport, oSection, aFlds, nFlds, aVars, nVars, oStyleTab);
			}
		}
		/// <summary>
		/// FindBands method.   
		/// 
		/// </summary>
		/// <param name="oSection"></param> rpSection
		/// <param name="oHeaderBand"></param> Page Header Band
		/// <param name="oHeadingBand"></param> Header Band
		/// <param name="oBodyBand"></param> Body Band
		public virtual void FindBands(rpSection oSection, ref rpBand oHeaderBand, ref rpBand oHeadingBand, ref rpBand oBodyBand)
		{
			// All three outputs are reset first, so any band that is not found stays null.
			oHeaderBand = null;
			oHeadingBand = null;
			oBodyBand = null;
			Array aBands;
			uint nBands;
			rpBand oBand;
			aBands = oSection.aBands;
			nBands = ALen(aBands);
			for (uint nBand = 1; nBand <= nBands; nBand++)
			{
				oBand = (rpBand)Usual.ToObject(aBands.__GetElement((int)nBand - 1));
				// A band of type -1 fills both the header and the heading. A later group header
				// overwrites the heading, so the last group header before the body wins. The scan
				// stops at the first content band.
				if (oBand.nBandType == -1)
				{
					oHeaderBand = oBand;
					oHeadingBand = oBand;
				}
				else
				{
					if (oBand.IsGroupHeaderType)
					{
						oHeadingBand = oBand;
					}
					else
					{
						if (oBand.nBandType == BAND_CONTENT_AREA)
						{
							oBodyBand = oBand;
							break;
						}
					}
				}
			}
		}
		/// <summary>
		/// OnDataSourceChanged method.   
		/// 
		/// </summary>
		/// <param name="oDataSource"></param> rpDataSource
		public override void OnDataSourceChanged(rpDataSource oDataSource)
		{
			rpSection oSection;
			Array aTableNames;
			Array aFlds;
			string cTable = "";
			uint iTable;

			oSection = Section;
			aTableNames = oSection.TableNames;
			aFlds = oSection.Fields;
			cTable = "";
			// The current table filter is kept only if its name is still among the section's
			// tables. If the backwards search runs out, iTable ends at 0 and the filter falls back
			// to the empty name.
			if (oDCTableList.CurrentItemNo > 0)
			{
				cTable = oDCTableList.CurrentItem;
				for (iTable = ALen(aTableNames); iTable >= 1; iTable--)
				{
					if ((Usual)cTable == aTableNames.__GetElement((int)iTable - 1))
					{
						break;
					}
				}
				if (iTable == 0)
				{
					cTable = "";
				}
			}
			DesignerFunctions.LoadFieldsInListBox(aFlds, oDCFieldList, cTable);
			DesignerFunctions.LoadTablesInComboBox(aTableNames, oDCTableList, cTable);

			uint iAllFld;
			uint nAllFlds = ALen(aFlds);
			Array itm;
			rpRDDField oFld;
			rpRDDField oFldNew;
			// The selected list is walked backwards so that deleting an entry does not shift
			// entries still to be visited. Each entry gets the new field object with the same
			// absolute name and keeps its heading. Entries with no match are deleted.
			for (iTable = (uint)oDCSelectedList.ItemCount; iTable >= 1; iTable--)
			{
				itm = (Array)oDCSelectedList.GetItemValue(iTable - 1);
				oFld = (rpRDDField)Usual.ToObject(itm.__GetElement(0));
				for (iAllFld = nAllFlds; iAllFld >= 1; iAllFld--)
				{
					oFldNew = (rpRDDField)Usual.ToObject(aFlds.__GetElement((int)iAllFld - 1));
					if (oFldNew.cAbsName == oFld.cAbsName)
					{
						itm.__SetElement(oFldNew, 0);
						break;
					}
				}
				if (iAllFld == 0)
				{
					oDCSelectedList.DeleteItem(iTable - 1);
				}
			}
			// With no entries or no current entry the heading is cleared. Otherwise it shows the
			// current entry's stored heading.
			if ((oDCSelectedList.ItemCount == 0) || (oDCSelectedList.CurrentItemNo < 0))
			{
				oDCHeadingEdit.TextValue = "";
			}
			else
			{
				itm = (Array)oDCSelectedList.CurrentItemValue;
				oDCHeadingEdit.TextValue = (string)itm.__GetElement(1);
			}
			EnableControls();
		}
		/// <summary>
		/// OnControlClick method.   
		/// 
		/// </summary>
		/// <param name="oEvent"></param> Control Event
		/// <returns></returns> Result of the base handler
		public override int OnControlClick(cControlClickEvent oEvent)
		{
			if (oEvent.IsLeftButton && oEvent.IsDoubleClick)
			{
				cControl oControl;
				oControl = oEvent.Control;
				// A left double-click on the field list adds the highlighted fields, and one on
				// the selected list removes the current entry.
				if (oControl == oDCFieldList)
				{
					AddFieldsToSelectedLB(oDCFieldList.SelectedItemsValue);
				}
				else
				{
					if (oControl == oDCSelectedList)
					{
						RemoveBtn();
					}
				}
			}
			return base.OnControlClick(oEvent);
		}
		/// <summary>
		/// OnEditChange method.   
		/// 
		/// </summary>
		/// <param name="oEvent"></param> Control Event
		/// <returns></returns> Result of the base handler
		public override int OnEditChange(cControlEvent oEvent)
		{
			cControl oControl = (cControl)oEvent.Control;
			if (oControl == oDCHeadingEdit)
			{
				Array itm;
				// Each keystroke stores the right-trimmed text as the current entry's heading, in
				// place in that entry's array.
				if (oDCSelectedList.ItemCount > 0)
				{
					itm = (Array)oDCSelectedList.CurrentItemValue;
					itm.__SetElement(RTrim(oDCHeadingEdit.TextValue), 1);
				}
			}
			return base.OnEditChange(oEvent);
		}
		/// <summary>
		/// SelectAllBtn method.   
		/// 
		/// </summary>
		public virtual void SelectAllBtn()
		{
			rpRDDField oFld = null;
			int itm, nItems;
			string cAbsName = "";
			nItems = oDCFieldList.ItemCount;
			for (itm = 1; itm <= nItems; itm++)
			{
				cAbsName = oDCFieldList.GetItemText(itm - 1);
				// A field whose text already appears exactly in the selected list is skipped, so
				// select all never duplicates. Starting the search at -1 covers the whole list.
				if (oDCSelectedList.FindStringExact(cAbsName, -1) < 0)
				{
					oFld = (rpRDDField)Usual.ToObject(oDCFieldList.GetItemValue((uint)(itm - 1)));
					oDCSelectedList.AddItem(cAbsName, new Array(new Usual[] { oFld, oFld.cAbsName }));
				}
			}
			// oFld is set only when at least one field was added, so if every field was already
			// selected the current entry and heading stay as they were.
			if (oFld != null)
			{
				oDCSelectedList.CurrentItemNo = oDCSelectedList.ItemCount - 1;
				oDCHeadingEdit.TextValue = oFld.cAbsName;
			}
			EnableControls();
		}
		/// <summary>
		/// OnIDropTarget_DragLeave method.   
		/// 
		/// </summary>
		/// <returns></returns> Always <c>0</c>
		public override int OnIDropTarget_DragLeave()
		{
			if (lGoodDrag)
			{
				// Passing -1 removes the insert arrow that was drawn during a drag.
				oDCSelectedList.DrawInsertArrow(-1);
			}
			return 0;
		}
		/// <summary>
		/// OnListBoxSelect method.   
		/// 
		/// </summary>
		/// <param name="oEvent"></param> Control Event
		/// <returns></returns> Result of the base handler
		public override int OnListBoxSelect(cControlEvent oEvent)
		{
			cControl oControl = (cControl)oEvent.Control;
			if (oControl == oDCTableList)
			{
				rpSection oSection = Section;
				// Choosing a table reloads the field list filtered by that table's value.
				DesignerFunctions.LoadFieldsInListBox(oSection.Fields, oDCFieldList, (string)oDCTableList.CurrentItemValue);
			}
			else
			{
				if (oControl == oDCSelectedList)
				{
					Array itm = (Array)oDCSelectedList.CurrentItemValue;
					oDCHeadingEdit.TextValue = (string)itm.__GetElement(1);
				}
			}
			EnableControls();
			return base.OnListBoxSelect(oEvent);
		}
		/// <summary>
		/// OnTabSelected method.   
		/// 
		/// </summary>
		public override void OnTabSelected()
		{
			EnableControls();
		}
		/// <summary>
		/// PostInit method.   
		/// 
		/// </summary>
		/// <param name="oParent"></param> Parent Object
		/// <param name="uExtra"></param> Extra Arg
		/// <returns></returns> This window
		public override cWindow PostInit(cWindow oParent, Usual uExtra)
		{
			cHelpTopic = "Report Wizard - Fields Tab";
			oDCAvailableText.Caption = RddFunctions.rpLangString(4659);
			oDCSelectedText.Caption = RddFunctions.rpLangString(4660);
			oCCSelectBtn.ToolTipText = RddFunctions.rpLangString(5021);
			oCCSelectAllBtn.ToolTipText = RddFunctions.rpLangString(5022);
			oCCRemoveBtn.ToolTipText = RddFunctions.rpLangString(5023);
			oCCRemoveAllBtn.ToolTipText = RddFunctions.rpLangString(5024);
			oCCBrowseBtn.ToolTipText = RddFunctions.rpLangString(4657);
			oDCHeadingText.Caption = RddFunctions.rpLangString(4817);
			// The clipboard format registered under this name is stored in nCBFormat before drag
			// and drop is enabled.
			nCBFormat = (int)ClassmateFunctions.cmRegisterClipboardFormat("RPWFIELDSTABFORMAT");
			EnableDragDrop(true);
			return this;
		}
		/// <summary>
		/// RemoveAllBtn method.   
		/// 
		/// </summary>
		public virtual void RemoveAllBtn()
		{
			// Empties the selection completely and clears the heading.
			oDCSelectedList.Clear();
			oDCHeadingEdit.TextValue = "";
			EnableControls();

		}

	}
}
