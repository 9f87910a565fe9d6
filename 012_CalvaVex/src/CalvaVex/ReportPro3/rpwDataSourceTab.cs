/*
 * Shows a report section's data source as a tree in a hierarchical list box and keeps that tree in
 * step with the section. _BuildHierarchy and _AddKids turn the data source objects into nested
 * rpSectionCfgItem entries, with each item's attributes and children filled in recursively.
 * AddChild and DeleteChild use the depth-first search in _FindObject to locate the parent entry.
 * After each change they call EnableControls and then OnDataSourceChanged and EnableControls on
 * the wizard, so the other tabs see the new source. A right-click on an entry builds a popup from
 * that object's MenuOptions rows, and Menu_Select dispatches the chosen row.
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

namespace CalvaVex.ReportPro3
{
	/// <summary>
	/// rpwDataSourceTab Class.
	/// 
	/// </summary>

	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class rpwDataSourceTab : rpwBaseTab
	{
		/// <summary>
		/// Standard Windows menu flag values, used in OnContextMenu to build enabled, checked,
		/// string and separator items.
		/// </summary>
		private const uint MF_ENABLED = 0x0000;
		private const uint MF_CHECKED = 0x0008;
		private const uint MFT_STRING = 0x0000;
		private const uint MFT_SEPARATOR = 0x0800;

		protected cSpeedButton oCCSelectBtn;
		protected rpHierarchicalListBox oDCDSListBox;
		protected cTextControl oDCMessage;

		protected rpSectionCfgItem oItem;
		/// <summary>
		/// Holds the MenuOptions rows of the right-clicked entry only while OnContextMenu runs,
		/// which clears it after the popup returns; Menu_Select reads its rows by menu ID.
		/// </summary>
		protected Array aMenuOptions;

		/// <summary>(oWizard): the wizard's page of the section's data source (its tables and their
		/// relations in a hierarchical list), the button that selects the primary table.</summary>
		public rpwDataSourceTab(params Usual[] args) : base(args)
		{
			oCCSelectBtn = new cSpeedButton(_Ctl(100, 10, 10, 30, 24));
			oDCDSListBox = new rpHierarchicalListBox(_Ctl(101, 50, 10, 460, 280));
			oDCMessage = new cTextControl(_Ctl(102, 10, 300, 500, 40));
			PostInit(oParent, Usual._NIL);
		}

		public override void EnableControls()
		{
			// The select button works only while the tree is empty, so a data source is chosen
			// once through the button and is changed afterwards through AddChild and DeleteChild.
			oCCSelectBtn.Enabled = (oDCDSListBox.ItemCount == 0);
		}
		/// <summary>
		/// _AddKids method.   
		/// 
		/// </summary>
		/// <param name="aTarget"></param> Target Array
		/// <param name="oParent"></param> Parent Object
		/// <param name="aKids"></param> Children Object Array
		public virtual void _AddKids(Array aTarget, rpBaseDataSourceItem oParent, Array aKids)
		{
			rpSectionCfgItem oItem;
			uint nKids = ALen(aKids);
			rpBaseDataSourceItem oKid;
			// The loop is 1-based and the array access is 0-based, hence nKid - 1. Each kid gets
			// its own entry, and that entry's aAttribs and aKids are filled by recursion. For
			// example, a kid with two attributes and one child yields one entry with two attribute
			// entries and one kid entry.
			for (uint nKid = 1; nKid <= nKids; nKid++)
			{
				oKid = (rpBaseDataSourceItem)Usual.ToObject(aKids.__GetElement((int)nKid - 1));
				// The parent given to the entry is the data source object, not the parent's
				// configuration entry.
				oItem = new rpSectionCfgItem(DesignerFunctions.DataSourceObjectTitle(oKid), DesignerFunctions.DataSourceBMPRow(oKid), true, true, oParent, oKid);
				AAdd(aTarget, oItem);
				_AddKids(oItem.aAttribs, oKid, oKid.Attributes);
				_AddKids(oItem.aKids, oKid, oKid.Children);
			}
		}
		/// <summary>
		/// _BuildHierarchy method.   
		/// 
		/// </summary>
		/// <returns></returns> Array of Datasource Object
		public virtual Array _BuildHierarchy()
		{
			rpSection oSection = Section;
			// With no section or no data source the result is null rather than an empty array.
			if (oSection == null) return null;
			rpDataSource oDataSource = oSection.oDataSource;
			if (oDataSource == null) return null;
			// The root entry's object is the section itself, not the data source, which is why
			// DeleteChild treats the section as parent to mean top level. Only the data source's
			// children are added beneath it, not its attributes.
			rpSectionCfgItem oItem = new rpSectionCfgItem(DesignerFunctions.DataSourceObjectTitle(oDataSource), DesignerFunctions.DataSourceBMPRow(oDataSource), true, true, (object)null, oSection);
			_AddKids(oItem.aKids, oDataSource, oDataSource.Children);
			return new Array(new Usual[] { oItem });
		}
		/// <summary>
		/// AddChild method.   
		/// 
		/// </summary>
		/// <param name="oParent"></param> Parent Object
		/// <param name="oChild"></param> New Object
		/// <param name="nPosition"></param> Where to insert
		/// <param name="lAttribute"></param> Is it an Attribute Object
		/// <returns></returns> <c>true</c> (TRUE),  <c>false</c> (FALSE)
		/// 
		public override bool AddChild(rpBaseDataSourceItem oParent, rpBaseDataSourceItem oChild, int nPosition, bool lAttribute)
		{
			rpSectionCfgItem oItem;
			rpSectionCfgItem oParentItem;
			bool lIsAttrib = false;
			// A null parent inserts the new entry at top level. Otherwise the parent's entry must
			// already be in the tree, and if it is not, the method returns false before any wizard
			// notification.
			if (oParent == null)
			{
				oItem = new rpSectionCfgItem(DesignerFunctions.DataSourceObjectTitle(oChild), DesignerFunctions.DataSourceBMPRow(oChild), true, true, (object)null, oChild);
				_AddKids(oItem.aAttribs, oChild, oChild.Attributes);
				_AddKids(oItem.aKids, oChild, oChild.Children);
				oDCDSListBox.AddObject(null, oItem, nPosition, false);
			}
			else
			{
				oParentItem = _FindObject(oDCDSListBox.Hierarchy, oParent, ref lIsAttrib);
				if (oParentItem == null)
				{
					return false;
				}
				// The new entry's parent is the data source object held by the parent's entry.
				oItem = new rpSectionCfgItem(DesignerFunctions.DataSourceObjectTitle(oChild), DesignerFunctions.DataSourceBMPRow(oChild), true, true, oParentItem.oChild, oChild);
				_AddKids(oItem.aAttribs, oChild, oChild.Attributes);
				_AddKids(oItem.aKids, oChild, oChild.Children);
				oDCDSListBox.AddObject(oParentItem, oItem, nPosition, lAttribute);
			}
			EnableControls();
			rpSection oSection = Section;
			rpBaseWizard baseWizard = BaseWizard;
			// Section is read without a null check here, so callers must ensure the section
			// exists.
			baseWizard.OnDataSourceChanged(oSection.oDataSource);
			baseWizard.EnableControls();
			return true;
		}
		/// <summary>
		/// _FindObject method.   
		/// 
		/// </summary>
		/// <param name="aArray"></param> Source Array
		/// <param name="oObject"></param> Find Object
		/// <param name="lAttribute"></param> Is it an Atrribute
		/// <returns></returns> <c>rpSectionCfgItem</c> rpSectionCfgItem Object
		public virtual rpSectionCfgItem _FindObject(Array aArray, rpBaseDataSourceItem oObject, ref bool lAttribute)
		{
			uint nItems = ALen(aArray);
			rpSectionCfgItem oItem;
			rpSectionCfgItem oFound = null;
			// Search is depth-first in pre-order: each entry is checked itself, then its attribute
			// subtree, then its kid subtree. lAttribute is set to true before the attribute search
			// and to false before the kid search, so on a match it tells which kind of list held
			// the found entry. For a match at the top level it keeps the value the caller passed
			// in. The result is null if nothing matches, and an empty array leaves lAttribute
			// untouched.
			for (uint nItem = 1; nItem <= nItems; nItem++)
			{
				oItem = (rpSectionCfgItem)Usual.ToObject(aArray.__GetElement((int)nItem - 1));
				if (oItem.oChild == oObject)
				{
					oFound = oItem;
					break;
				}
				else
				{
					lAttribute = true;
					oFound = _FindObject(oItem.aAttribs, oObject, ref lAttribute);
					if (oFound != null)
					{
						break;
					}
					lAttribute = false;
					oFound = _FindObject(oItem.aKids, oObject, ref lAttribute);
					if (oFound != null)
					{
						break;
					}
				}
			}
			return oFound;
		}

		public override void BuildReport(rpDesigner oDesigner, rpReport oReport, rpSection oSection, Array aFlds, uint nFlds, Array aVars, uint nVars)
		{
			// This tab contributes nothing to the layout and only marks the report as connected.
			oReport.lConnected = true;
		}
		public override bool Validate()
		{
			// An empty tree fails validation. The tab is brought forward, the error is shown and
			// the selection dialog is opened at once, but false is returned whatever that dialog
			// yields.
			if (oDCDSListBox.ItemCount == 0)
			{
				ShowSelf();
				RddFunctions.ErrorMsg(this, RddFunctions.rpLangString(4203), RddFunctions.rpLangString(5001));
				SelectBtn();
				return false;
			}
			return true;
		}
		public override bool DeleteChild(rpBaseDataSourceItem oParent, int nPosition, bool lAttribute)
		{
			rpSection oSection;
			rpSectionCfgItem oParentItem;
			bool lIsAttrib = false;
			oSection = Section;
			// The section is the object of the root entry built by _BuildHierarchy, so deleting
			// under it is handled as a top-level deletion.
			if (oParent == oSection)
			{
				oParent = null;
			}
			if (oParent == null)
			{
				if (!(oDCDSListBox.DeleteObject(null, nPosition, false)))
				{
					return false;
				}
			}
			else
			{
				oParentItem = _FindObject(oDCDSListBox.Hierarchy, oParent, ref lIsAttrib);
				if (oParentItem == null)
				{
					return false;
				}
				if (!(oDCDSListBox.DeleteObject(oParentItem, nPosition, lAttribute)))
				{
					return false;
				}
			}
			EnableControls();
			// Once the tree is emptied, the status message set by SelectBtn is cleared.
			if (oDCDSListBox.ItemCount == 0)
			{
				oDCMessage.Caption = "";
			}
			rpBaseWizard baseWizard = BaseWizard;
			baseWizard.OnDataSourceChanged(oSection.oDataSource);
			baseWizard.EnableControls();
			return true;
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { "oMenuEvent" })]
		public virtual void Menu_Select(params Usual[] aArgs)
		{
			Usual uEventObject = default(Usual);
			if (aArgs != null && aArgs.Length > 0)
			{
				uEventObject = aArgs[0];
			}
			cEvent oEvent = (cEvent)Usual.ToObject(uEventObject);
			// The low word of wParam is the menu ID, which OnContextMenu set to the 1-based row
			// index. Subtracting 1 gives the row, whose element 1 is passed to Send as the target
			// and element 2 as the message, with this tab and the designer's Names as arguments.
			int nMenuItemID = LoWord(oEvent.wParam);
			Send(aMenuOptions.__GetElement(new int[] { nMenuItemID - 1, 1 }), aMenuOptions.__GetElement(new int[] { nMenuItemID - 1, 2 }), this, Designer.Names);
		}

		public override unsafe int OnContextMenu(cEvent oEvent)
		{
			// wParam carries the handle of the window that was right-clicked, so only clicks on
			// the tree list produce a menu.
			if ((int)oEvent.wParam == (int)oDCDSListBox.Handle(0))
			{
				if (oDCDSListBox.CurrentItemNo > 0)
				{
					oItem = (rpSectionCfgItem)oDCDSListBox.CurrentObject;
					if (oItem != null)
					{
						aMenuOptions = oItem.oChild.MenuOptions;
						uint nOptions = ALen(aMenuOptions);
						if (nOptions > 0)
						{
							cPopupMenu oMenu = new cPopupMenu(this);
							cMenuItem oMenuItem = new cMenuItem();
							oMenuItem.InvokeOn = this;
							oMenuItem.symCommand = new __Symbol("MENU_SELECT");
							// One menu item object is reconfigured for each row. MenuID is the
							// 1-based row number that Menu_Select maps back.
							for (uint nOption = 1; nOption <= nOptions; nOption++)
							{
								oMenuItem.MenuID = nOption;
								oMenuItem.State = MF_ENABLED;
								// A NIL row becomes a separator. Otherwise element 0 is the
								// caption, and an optional fourth element that is true shows the
								// item as checked.
								if (aMenuOptions.__GetElement((int)nOption - 1) == Usual._NIL)
								{
									oMenuItem.Type = MFT_SEPARATOR;
								}
								else
								{
									oMenuItem.Type = MFT_STRING;
									oMenuItem.Caption = (string)aMenuOptions.__GetElement(new int[] { (int)nOption - 1, 0 });
									if (ALen((Array)aMenuOptions.__GetElement((int)nOption - 1)) > 3 && (bool)aMenuOptions.__GetElement(new int[] { (int)nOption - 1, 3 }))
									{
										oMenuItem.State = MF_CHECKED;
									}
								}
								oMenu.AddItem(oMenuItem);
							}
							oMenu.ShowAsPopup(this, null);
							oMenu.Destroy();
						}
					}
					// The row array and the current entry are dropped once the popup has closed.
					aMenuOptions = null;
					oItem = null;
				}
			}
			return 0;
		}

		public override cWindow PostInit(cWindow oParent, Usual uExtra)
		{
			cHelpTopic = "Report Wizard - Data Source Tab";
			oCCSelectBtn.ToolTipText = RddFunctions.rpLangString(4825);
			// The tree's bitmaps come from the SECTCFGBMP resource in the module that contains
			// DesignerFunctions.
			oDCDSListBox.SetBitmap(new cBitmap(new cResourceID("SECTCFGBMP", Marshal.GetHINSTANCE(typeof(DesignerFunctions).Module)), 32u), 5, 2);
			return this;
		}
		public virtual void SelectBtn()
		{
			rpDesigner oDesigner;
			rpSection oSection;

			oDesigner = Designer;
			oSection = Section;
			// SelectSource opens the choice of a source. Only when it returns true are the tree
			// rebuilt from the section and the message set, but the wizard is notified in either
			// case.
			if (oSection.SelectSource(oParent, oDesigner.oRpReport.cDataDict, oDesigner.Names, false))
			{
				oDCDSListBox.SetHierarchy(_BuildHierarchy());
				oDCMessage.Caption = RddFunctions.rpLangString(4996);
			}
			EnableControls();
			rpBaseWizard baseWizard = BaseWizard;
			baseWizard.OnDataSourceChanged(oSection.oDataSource);
			baseWizard.EnableControls();
		}

	}
}
