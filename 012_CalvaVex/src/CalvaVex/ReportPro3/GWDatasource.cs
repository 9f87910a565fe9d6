/*
 * Implements the graph wizard's data-source tab and a floating field list that supplies columns to
 * the columns tab. The tab lets the user either use the current section or define a separate one.
 * A defined section is stored on the shared wizard object oGW as oDefinedSection. Its data-source
 * tree is mirrored into a hierarchical list box of rpGWSectionCfgItem nodes: AddKids builds the
 * nodes recursively, FindObject searches them, and AddChild and DeleteChild keep the tree in step.
 * TabExiting re-prepares the section and refetches the sample graph when anything changed. The
 * field list evaluates a chosen field and passes a numeric expression and a title to its parent
 * tab.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using CalvaVex.Classmate;
 
 
using Vulcan;
namespace CalvaVex.ReportPro3
{
/// <summary>
/// Tab page whose state is split between its own flags lStable and lChanged and the wizard object
/// oGW, which keeps lUseCurrent and oDefinedSection across tab switches.
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class rpGWDatasourceDlg : rpGWBaseTab
{
	protected cTextControl oDCDatasourceText;

	protected cRadioButton oCCSectionDSBtn;

	protected cRadioButton oCCDefineDSBtn;

	protected rpHierarchicalListBox oDCDSListBox;

	/// <summary>
	/// Node under the mouse while OnContextMenu builds its popup; it is cleared again when that
	/// method finishes.
	/// </summary>
	protected rpGWSectionCfgItem oItem;

	/// <summary>
	/// Option rows of that node while the popup is built. Row i becomes menu ID i, and Menu_Select
	/// reads elements 1 and 2 of the chosen row.
	/// </summary>
	protected __Array aMenuOptions;

	public rpGWDatasourceDlg(params __Usual[] args) : base(args)
	{
		// Controls use IDs 100 to 103 and are stacked at x 220. PostInit runs afterwards because
		// it sets captions and a bitmap on these controls.
		oDCDatasourceText = new cTextControl(rpDialog._CtlArgs(this, 100, 220, 10, 300, 20));
		oCCSectionDSBtn = new cRadioButton(rpDialog._CtlArgs(this, 101, 220, 35, 300, 20));
		oCCDefineDSBtn = new cRadioButton(rpDialog._CtlArgs(this, 102, 220, 60, 300, 20));
		oDCDSListBox = new rpHierarchicalListBox(rpDialog._CtlArgs(this, 103, 220, 85, 300, 180));
		PostInit(oParent, __Usual._NIL);
	}

	/// <summary>
	/// Mirrors a new data-source item into the list box. With no parent, the node goes in at top
	/// level. Otherwise, FindObject locates the parent's node by reference and the new node is
	/// inserted under it. Returns false if the parent is not in the tree, though lChanged is
	/// already set by then.
	/// </summary>
	public override bool AddChild(rpBaseDataSourceItem oParent, rpBaseDataSourceItem oChild, System.Int32 nPosition, bool lAttribute)
	{
		this.lChanged = true;
		bool lRetVal;
		if (oParent == null)
		{
			rpGWSectionCfgItem oTemp;
			// The node's attribute and child lists are filled recursively before insertion, so the
			// whole subtree appears at once.
			oTemp = new rpGWSectionCfgItem(WelnoRix.Functions.DataSourceObjectTitle(oChild), WelnoRix.Functions.DataSourceBMPRow(oChild), true, true, (rpBaseDataSourceItem)null, oChild);
			this.AddKids(oTemp.aAttribs, oChild, oChild.Attributes);
			this.AddKids(oTemp.aKids, oChild, oChild.Children);
			this.oDCDSListBox.AddObject(null, oTemp, nPosition, false);
			lRetVal = true;
		}
		else
		{
			rpGWSectionCfgItem oParentTemp;
			bool lAtt = false;
			oParentTemp = this.FindObject(this.oDCDSListBox.Hierarchy, oParent, ref lAtt);
			if (oParentTemp == null)
			{
				lRetVal = false;
			}
			else
			{
				rpGWSectionCfgItem oTemp;
				// The new node's parent reference is the found node's data-source item, not the
				// node itself.
				oTemp = new rpGWSectionCfgItem(WelnoRix.Functions.DataSourceObjectTitle(oChild), WelnoRix.Functions.DataSourceBMPRow(oChild), true, true, oParentTemp.oChild, oChild);
				this.AddKids(oTemp.aAttribs, oChild, oChild.Attributes);
				this.AddKids(oTemp.aKids, oChild, oChild.Children);
				this.oDCDSListBox.AddObject(oParentTemp, oTemp, nPosition, lAttribute);
				lRetVal = true;
			}
		}
		return lRetVal;
	}

	/// <summary>
	/// (rpGWDatsourceDlg) Control notification event.    [SDK internal]
	/// </summary>
	/// <param name="oEvent">Control notification event<br/>
	///   (cControlNotifyEvent) Control notification event.</param>
	public override System.Int32 OnControlClick(cControlClickEvent oEvent)
	{
		System.Int32 iRetVal;
		// Local variables:
		cControl oControl;
		// executable code
		oControl = ((cControlNotifyEvent)oEvent).Control;
		// lStable is cleared while this handler changes radio buttons and the list, so any click
		// notification arriving meanwhile skips this block. The base handler still runs either
		// way.
		if (this.lStable)
		{
			this.lStable = false;
			// Choosing the current section empties and disables the list and tells the wizard to
			// use that section.
			if (((object)oControl == (object)this.oCCSectionDSBtn) && (this.oCCSectionDSBtn.Pressed))
			{
				this.oDCDSListBox.Clear();
				this.oDCDSListBox.Enabled = false;
				this.oGW.lUseCurrent = true;
				this.lChanged = true;
			}
			else if (((object)oControl == (object)this.oCCDefineDSBtn) && (this.oCCDefineDSBtn.Pressed))
			{
				// do we have the section already defined?
				if (this.oGW.oDefinedSection == null)
				{
					// A new section is copied from the current one, and the user then picks its
					// source. On cancel, it is destroyed and the radio buttons revert to the
					// current-section choice.
					rpDesigner oDesigner;
					rpBaseSection oSect;
					oDesigner = this.DesignWindow;
					oSect = new rpBaseSection(this.oGW.oCurrentSection);
					// define the section
					if ((oSect.SelectSource(this, oDesigner.oRpReport.cDataDict, this.Names, true)))
					{
						this.oGW.oDefinedSection = oSect;
						this.oGW.lUseCurrent = false;
						this.oDCDSListBox.SetHierarchy(this.BuildHierarchy());
						this.oDCDSListBox.Enabled = true;
					}
					else
					{
						oSect.Destroy(this.Names);
						this.oGW.lUseCurrent = true;
						this.oDCDSListBox.Clear();
						this.oDCDSListBox.Enabled = false;
						this.oCCSectionDSBtn.Pressed = true;
						this.oCCDefineDSBtn.Pressed = false;
					}
				}
				else
				{
					// An already defined section is reused without asking the user again.
					this.oGW.lUseCurrent = false;
					this.oDCDSListBox.SetHierarchy(this.BuildHierarchy());
					this.oDCDSListBox.Enabled = true;
				}
				this.lChanged = true;
			}
			this.lStable = true;
		}
		iRetVal = base.OnControlClick(oEvent);
		return iRetVal;
	}

	/// <summary>
	/// Depth-first walk over aKids, using a 1-based loop over the 0-based array. Each item gets a
	/// node appended to aTarget. The walk then recurses into that item's Attributes and Children,
	/// so aTarget ends up holding the full subtree. An empty aKids adds nothing.
	/// </summary>
	public virtual void AddKids(__Array aTarget, rpBaseDataSourceItem oParent, __Array aKids)
	{
		System.UInt32 nLen;
		System.UInt32 i;
		rpBaseDataSourceItem oKid;
		rpGWSectionCfgItem oItem;
		nLen = VulcanRTFuncs.Functions.ALen(aKids);
		for (i = (System.UInt32) 1; i <= nLen; i++)
		{
			oKid = (rpBaseDataSourceItem)__Usual.ToObject(aKids.__GetElement((int)i - 1));
			oItem = new rpGWSectionCfgItem(WelnoRix.Functions.DataSourceObjectTitle(oKid), WelnoRix.Functions.DataSourceBMPRow(oKid), true, true, oParent, oKid);
			VulcanRTFuncs.Functions.AAdd(aTarget, oItem);
			this.AddKids(oItem.aAttribs, oKid, oKid.Attributes);
			this.AddKids(oItem.aKids, oKid, oKid.Children);
		}
	}

	/// <summary>
	/// Deleting the defined section itself, matched by reference with oParent, falls back to the
	/// current section and destroys the defined one. Otherwise the parent's node is located and the
	/// child at nPosition is removed from the list box. Returns false without setting lChanged if
	/// the parent is not found or the deletion fails.
	/// </summary>
	public override bool DeleteChild(rpBaseDataSourceItem oParent, System.Int32 nPosition, bool lAttribute)
	{
		// Local variables:
		rpBaseSection oSection;
		rpGWSectionCfgItem oItem;
		bool lAtt = false;
		// executable code
		oSection = this.oGW.oDefinedSection;
		if ((object)oSection == (object)oParent)
		{
			this.oCCSectionDSBtn.Pressed = true;
			this.oCCDefineDSBtn.Pressed = false;
			this.oDCDSListBox.Clear();
			this.oDCDSListBox.Enabled = false;
			this.oGW.lUseCurrent = true;
			this.oGW.oDefinedSection = null;
			oSection.Destroy(this.Names);
		}
		else
		{
			oItem = this.FindObject(this.oDCDSListBox.Hierarchy, oParent, ref lAtt);
			if (oItem == null)
			{
				return false;
			}
			if (!(this.oDCDSListBox.DeleteObject(oItem, nPosition, lAttribute)))
			{
				return false;
			}
		}
		this.lChanged = true;
		return true;
	}

	/// <summary>
	/// Returns a one-element array holding a root node for the defined section's data source, or an
	/// empty array when no section is defined. The root's oChild is the section itself, which is
	/// how DeleteChild recognises a deletion of the section.
	/// </summary>
	public virtual __Array BuildHierarchy()
	{
		__Array aRetVal;
		if (this.oGW.oDefinedSection != null)
		{
			rpBaseSection oSection;
			rpDataSource oSource;
			rpGWSectionCfgItem oItem;
			oSection = this.oGW.oDefinedSection;
			oSource = oSection.oDataSource;
			oItem = new rpGWSectionCfgItem(WelnoRix.Functions.DataSourceObjectTitle(oSource), WelnoRix.Functions.DataSourceBMPRow(oSource), true, true, (rpBaseDataSourceItem)null, oSection);
			// We don't want to add the attributes here
			this.AddKids(oItem.aKids, oSource, oSource.Children);
			aRetVal = new __Array(new __Usual[] { __Usual.op_Implicit((object)oItem) });
		}
		else
		{
			aRetVal = new __Array(new __Usual[0]);
		}
		return aRetVal;
	}

	/// <summary>
	/// The first argument is the menu event, and the low word of its wParam is the 1-based menu ID
	/// assigned in OnContextMenu. Picking the third item, for example, sends elements 1 and 2 of
	/// row 2 together with this dialog and Names.
	/// </summary>
	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "oMenuEvent" })]
	public virtual void Menu_Select(params __Usual[] n)
	{
		__Usual uArg = default(__Usual);
		if (n != null && n.Length > 0)
		{
			uArg = n[0];
		}
		cEvent oMenuEvent;
		int nNum;
		oMenuEvent = (cEvent)__Usual.ToObject(uArg);
		nNum = VulcanRTFuncs.Functions.LoWord(oMenuEvent.wParam);
		VulcanRTFuncs.Functions.Send(new __Usual[] { this.aMenuOptions.__GetElement(new int[] { nNum - 1, 1 }), this.aMenuOptions.__GetElement(new int[] { nNum - 1, 2 }), this, this.Names });
	}

	/// <summary>
	/// Depth-first search by reference for the node whose oChild is oObject. At each node,
	/// attributes are searched before kids. lAttribute is set to true before the attribute search
	/// and false before the kid search, so on a match it tells whether the list holding the match
	/// was an attribute list. Returns null when nothing matches.
	/// </summary>
	public virtual rpGWSectionCfgItem FindObject(__Array aArray, rpBaseDataSourceItem oObject, ref bool lAttribute)
	{
		rpGWSectionCfgItem oRetVal = default(rpGWSectionCfgItem);
		System.UInt32 nLen;
		System.UInt32 i;
		rpGWSectionCfgItem oTemp;
		nLen = VulcanRTFuncs.Functions.ALen(aArray);
		for (i = (System.UInt32) 1; i <= nLen; i++)
		{
			oTemp = (rpGWSectionCfgItem)__Usual.ToObject(aArray.__GetElement((int)i - 1));
			if ((object)oTemp.oChild == (object)oObject)
			{
				oRetVal = oTemp;
				break;
			}
			else
			{
				lAttribute = true;
				oRetVal = this.FindObject(oTemp.aAttribs, oObject, ref lAttribute);
				if (oRetVal != null)
				{
					break;
				}
				lAttribute = false;
				oRetVal = this.FindObject(oTemp.aKids, oObject, ref lAttribute);
				if (oRetVal != null)
				{
					break;
				}
			}
		}
		return oRetVal;
	}

	/// <summary>
	/// (rpGWDatasourceDlg) Context (RIGHT) Mouse click event.   [SDK internal]
	/// </summary>
	/// <param name="oEvent">Control</param>
	public override unsafe System.Int32 OnContextMenu(cEvent oEvent)
	{
		rpGWSectionCfgItem oWhat;
		System.UInt32 nCount;
		System.UInt32 i;
		cPopupMenu oMenu;
		cMenuItem oMenuItem;
		System.Int32 iRetVal;
		// The popup is built only when wParam matches the list box handle; other context clicks
		// are ignored.
		if (new System.IntPtr((int)oEvent.wParam) == (System.IntPtr)this.oDCDSListBox.Handle(0)) // mouse? : in listbox?
		{
			oWhat = (rpGWSectionCfgItem)(object)this.oDCDSListBox.CurrentObject;
			this.oItem = oWhat;
			if (oWhat != null)
			{
				this.aMenuOptions = this.oItem.oChild.MenuOptions;
				nCount = VulcanRTFuncs.Functions.ALen(this.aMenuOptions);
				if (nCount != 0)
				{
					oMenu = new cPopupMenu(this);
					oMenuItem = new cMenuItem() {
						InvokeOn = this,
						symCommand = new __Symbol("MENU_SELECT")
					};
					// add every option as a menu item
					for (i = (System.UInt32) 1; i <= nCount; i++)
					{
						oMenuItem.MenuID = i;
						oMenuItem.State = 0u;
						if (this.aMenuOptions.__GetElement((int)i - 1) == __Usual._NIL)
						{
							oMenuItem.Type = 2048u;
						}
						else
						{
							oMenuItem.Type = 0u;
							oMenuItem.Caption = (string)this.aMenuOptions.__GetElement(new int[] { (int)i - 1, 0 });
							if ((VulcanRTFuncs.Functions.ALen((__Array)this.aMenuOptions.__GetElement((int)i - 1)) > 3) && ((bool)this.aMenuOptions.__GetElement(new int[] { (int)i - 1, 3 })))
							{
								oMenuItem.State = 8u;
							}
						}
						oMenu.AddItem(oMenuItem);
					}
					// now show the menu
					oMenu.ShowAsPopup(this, null);
					oMenu.Destroy();
				}
			}
			// cleaning up
			this.aMenuOptions = null;
			this.oItem = null;
		}
		iRetVal = 0;
		return iRetVal;
	}

	/// <summary>
	/// (rpGWDatsourceDlg) Window post-initialization method.    [SDK internal]
	/// </summary>
	/// <param name="oParent">Parent window for this object<br/>
	///   (cWindow) (me) Parent object</param>
	/// <param name="uExtra">Extra information<br/>
	///    Any Clipper type</param>
	public override cWindow PostInit(cWindow oParent, __Usual uExtra)
	{
		cWindow RetVal;
		this.cHelpTopic = "Graph Wizard - Data Source Tab";
		this.Caption = PririZa.Functions.rpLangString(4933);
		this.oDCDatasourceText.Caption = PririZa.Functions.rpLangString(4938);
		this.oCCSectionDSBtn.Caption = PririZa.Functions.rpLangString(4939);
		this.oCCDefineDSBtn.Caption = PririZa.Functions.rpLangString(4940);
		this.oDCDSListBox.SetBitmap(new cBitmap(new cResourceID("SECTCFGBMP", Marshal.GetHINSTANCE(typeof(WelnoRix.Functions).Module)), 32u), 5, 2);
		RetVal = this;
		return RetVal;
	}

	/// <summary>
	/// Rebuilds the list from oGW, so a section defined or removed elsewhere shows up here.
	/// </summary>
	public override void Refresh()
	{
		// make sure that the datasource change is reflected
		this.oDCDSListBox.SetHierarchy(this.BuildHierarchy());
	}

	/// <summary>
	/// (rpGWDatsourceDlg) We are leaving this tab, better save whatever.    [SDK internal]
	/// </summary>
	public override void TabExiting()
	{
		// Local variables:
		rpReport oReport;
		rpPrinter oPrinter;
		rpBaseSection oSection;
		if (this.lChanged)
		{
			if (!this.oGW.lUseCurrent)
			{
				oSection = this.oGW.oDefinedSection;
				if (oSection != null)
				{
					// Reinitialize the section, fields might be differnt
					oReport = this.Report;
					oPrinter = oReport.Printer;
					oSection.PrepareData(true, oPrinter);
				}
			}
			// make sure that the ood changes are them reflected in the sample graph
			rpGraph oTemp;
			rpBaseSection oSectionTemp;
			__Array aFields;
			__Array aVariables;
			System.UInt32 nFields;
			System.UInt32 nVariables;
			oTemp = this.SampleGraph;
			oSectionTemp = this.ActiveSection;
			aFields = oSectionTemp.Fields;
			nFields = VulcanRTFuncs.Functions.ALen(aFields);
			aVariables = oSectionTemp.Variables;
			nVariables = VulcanRTFuncs.Functions.ALen(aVariables);
			oTemp.InitExpressionsEx(oSectionTemp, aFields, nFields, aVariables, nVariables, 0);
			oTemp.Zap();
			oTemp.Fetch();
		}
	}

	/// <summary>
	/// (rpGWDatsourceDlg) We are entering this tab, better initialize.    [SDK internal]
	/// </summary>
	public override void TabSelected()
	{
		this.lStable = false;
		this.lChanged = false;
		if (this.oGW.lUseCurrent)
		{
			this.oCCSectionDSBtn.Pressed = true;
			this.oDCDSListBox.Clear();
			this.oDCDSListBox.Enabled = false;
		}
		else
		{
			this.oCCDefineDSBtn.Pressed = true;
			this.oDCDSListBox.SetHierarchy(this.BuildHierarchy());
			this.oDCDSListBox.Enabled = true;
		}
		this.lStable = true;
	}
}


/// <summary>
/// Modeless field list owned by a GraphColumnsTab. Picking a field turns it into a chart column.
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class rpGWFieldListDlg : rpDialog
{
	protected cDragDropListBox oDCFldsListBox;

	protected cTextControl oDCTitleText;

	protected cSingleLineEdit oDCTitleEdit;

	protected cPushButton oCCAddBtn;

	/// <summary>(oColumnsTab): the field list beside the columns tab, a modeless dialog that the tab
	/// shows and hides.</summary>
	public rpGWFieldListDlg(params __Usual[] args) : base(new __Usual[] { args != null && args.Length > 0 ? args[0] : __Usual._NIL, (__Usual)"rpGWFieldListDlg", (__Usual)false })
	{
		// Only the first argument, the parent, goes to the base constructor, together with the
		// resource name and false.
		oDCFldsListBox = new cDragDropListBox(_CtlArgs(this, 100, 5, 5, 200, 200));
		oDCTitleText = new cTextControl(_CtlArgs(this, 101, 5, 210, 200, 20));
		oDCTitleEdit = new cSingleLineEdit(_CtlArgs(this, 102, 5, 234, 200, 22));
		oCCAddBtn = new cPushButton(_CtlArgs(this, 103, 65, 262, 80, 24));
		PostInit(oParent, __Usual._NIL);
	}

	/// <summary>
	/// Evaluates the selected field through the active section's expression compiler and adds a
	/// column only for a usable result. Numeric and date values are used as they are. Strings are
	/// wrapped in Val(), logicals in iif(...,1,0), and the wrapped expression is accepted only if
	/// it evaluates to a numeric type. For example, a logical field Paid becomes iif(Paid,1,0).
	/// Nothing happens when no field is selected.
	/// </summary>
	public virtual void AddBtn()
	{
		System.String cField;
		// check whether a field is selected
		cField = this.oDCFldsListBox.CurrentItem;
		if ((!(VulcanRTFuncs.Functions.Empty(cField))))
		{
			// get references to necessary stuff
			GraphColumnsTab oParent;
			GraphWizardDialog oMain;
			rpBaseSection oSection;
			// get the expression
			__Usual ueRes;
			// Assumes this dialog's parent is a GraphColumnsTab whose own parent is the
			// GraphWizardDialog; any other owner would fail these casts.
			oParent = (GraphColumnsTab)(object)this.oParent;
			oMain = (GraphWizardDialog)(object)this.oParent.oParent;
			oSection = oMain.ActiveSection;
			ueRes = oSection.ExpBlk(null, (System.UInt32) 0, null, (System.UInt32) 0, cField);
			ueRes = PririZa.Functions.ExecuteCodeBlock(ueRes);
			// float, long or date
			if (VulcanRTFuncs.Functions.UsualType(ueRes) == 3 || VulcanRTFuncs.Functions.UsualType(ueRes) == 1 || VulcanRTFuncs.Functions.UsualType(ueRes) == 2)
			{
				oParent.AddColumn(cField, this.oDCTitleEdit.TextValue);
			}
			// string
			else if (VulcanRTFuncs.Functions.UsualType(ueRes) == 7)
			{
				cField = "Val(" + cField + ")";
				ueRes = oSection.ExpBlk(null, (System.UInt32) 0, null, (System.UInt32) 0, cField);
				ueRes = PririZa.Functions.ExecuteCodeBlock(ueRes);
				if (VulcanRTFuncs.Functions.UsualType(ueRes) == 3 || VulcanRTFuncs.Functions.UsualType(ueRes) == 1)
				{
					oParent.AddColumn(cField, this.oDCTitleEdit.TextValue);
				}
			}
			// logic
			else if (VulcanRTFuncs.Functions.UsualType(ueRes) == 8)
			{
				cField = "iif(" + cField + ",1,0)";
				ueRes = oSection.ExpBlk(null, (System.UInt32) 0, null, (System.UInt32) 0, cField);
				ueRes = PririZa.Functions.ExecuteCodeBlock(ueRes);
				if (VulcanRTFuncs.Functions.UsualType(ueRes) == 3 || VulcanRTFuncs.Functions.UsualType(ueRes) == 1)
				{
					oParent.AddColumn(cField, this.oDCTitleEdit.TextValue);
				}
			}
		}
	}

	/// <summary>
	/// (rpGWFieldListDlg) Window post-initialization method.    [SDK internal]
	/// </summary>
	/// <param name="oParent">Parent window for this object<br/>
	///   (cWindow) (me) Parent object</param>
	/// <param name="uExtra">Extra information<br/>
	///    Any Clipper type</param>
	public override cWindow PostInit(cWindow oParent, __Usual uExtra)
	{
		cWindow RetVal;
		this.cHelpTopic = "";
		this.Caption = PririZa.Functions.rpLangString(4949);
		this.oDCTitleText.Caption = PririZa.Functions.rpLangString(4948);
		this.oCCAddBtn.Caption = PririZa.Functions.rpLangString(4532);
		RetVal = this;
		return RetVal;
	}

	/// <summary>
	/// (rpGWFieldListDlg) This method initializes the field list.   [SDK internal]
	/// </summary>
	/// <param name="oSection">Section to initialize from</param>
	public virtual void InitFieldList(rpBaseSection oSection)
	{
		// Local variables:
		__Array aFields;
		System.UInt32 nLen;
		System.UInt32 i;
		rpRDDField oField;
		this.oDCFldsListBox.Clear();
		if (oSection == null)
		{
			return;
		}
		aFields = oSection.Fields;
		nLen = VulcanRTFuncs.Functions.ALen(aFields);
		for (i = (System.UInt32) 1; i <= nLen; i++)
		{
			oField = (rpRDDField)__Usual.ToObject(aFields.__GetElement((int)i - 1));
			this.oDCFldsListBox.AddItem(oField.cAbsName, __Usual._NIL);
		}
		this.oDCFldsListBox.CurrentItemNo = 0;
	}

	/// <summary>
	/// (rpGWFieldListDlg) Control notification event.    [SDK internal]
	/// </summary>
	/// <param name="oEvent">Control notification event</param>
	public override System.Int32 OnControlClick(cControlClickEvent oEvent)
	{
		// A left double-click on the field list acts like the Add button.
		if ((oEvent.IsDoubleClick) && oEvent.IsLeftButton && ((object)((cControlNotifyEvent)oEvent).Control == (object)this.oDCFldsListBox))
		{
			this.AddBtn();
		}
		return base.OnControlClick(oEvent);
	}

	/// <summary>
	/// (rpGWFieldListDlg) Change field in edit control.    [SDK internal]
	/// </summary>
	/// <param name="oEvent">(cControlEvent) Control event.</param>
	public override System.Int32 OnListBoxSelect(cControlEvent oEvent)
	{
		// Selecting a field prefills the title with the field name, which the user may then edit
		// before adding.
		this.oDCTitleEdit.TextValue = this.oDCFldsListBox.CurrentItem;
		return base.OnListBoxSelect(oEvent);
	}

	/// <summary>
	/// (rpGWFieldListDlg) Changed position/size of window.    [SDK internal]
	/// </summary>
	/// <param name="oEvent">(cSizeEvent) This event is generated after the window has been<br/>
	///   re-sized.</param>
	public override System.Int32 OnSize(cSizeEvent oEvent)
	{
		// Local variables:
		cBoundingBox oBox;
		System.Int32 iWidth;
		System.Int32 iHeight;
		cDimension oDim;
		cPoint oPoint;
		oBox = this.CanvasArea;
		iWidth = (oBox.Width - 10);
		iHeight = (oBox.Height - 5);
		// resize and reposition children
		oDim = this.oCCAddBtn.Size;
		iHeight = (iHeight - oDim.Height);
		oPoint = new cPoint(((iWidth - oDim.Width) / 2 + 5), iHeight);
		this.oCCAddBtn.Origin = oPoint;
		oDim = this.oDCTitleEdit.Size;
		iHeight = (iHeight - (oDim.Height + 4));
		oPoint = new cPoint(5, iHeight);
		this.oDCTitleEdit.Origin = oPoint;
		this.oDCTitleEdit.Size = new cDimension(iWidth, oDim.Height);
		oDim = this.oDCTitleText.Size;
		iHeight = (iHeight - (oDim.Height + 4));
		oPoint = new cPoint(5, iHeight);
		this.oDCTitleText.Origin = oPoint;
		this.oDCTitleText.Size = new cDimension(iWidth, oDim.Height);
		this.oDCFldsListBox.Origin = new cPoint(5, 5);
		this.oDCFldsListBox.Size = new cDimension(iWidth, iHeight - 9);
		return base.OnSize(oEvent);
	}

	/// <summary>
	/// (rpGWFieldListDlg) System Command event handler.     [SDK internal]
	/// </summary>
	/// <param name="oEvent">Current event<br/>
	///   (cEvent) Current event.</param>
	public override System.Int32 OnSysCommand(cEvent oEvent)
	{
		// Local variables:
		System.UInt32 dwParam;
		GraphColumnsTab oParent;
		dwParam = oEvent.wParam;
		// test if close box was pressed
		if ((dwParam & 65520) == 61536) // Close Box?
		{
			// Just hide us

			oParent = (GraphColumnsTab)(object)this.oParent;
			oParent.HideFieldList();
			return 1;
		}
		// use inherited implementation
		return base.OnSysCommand(oEvent);
	}
}
 
}
