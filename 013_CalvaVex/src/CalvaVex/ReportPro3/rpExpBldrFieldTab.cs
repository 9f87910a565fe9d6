/*
 * Expression-builder tab that lists fields, filtered by a table combo, and inserts a field name
 * into the expression on double-click. InitParams stores the table and field arrays, then fills
 * both lists. A change of table clears the field list and refills it by name prefix. Each field
 * row carries its rpRDDField object, which the browse button uses to open a value preview.
 */
using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using CalvaVex.Classmate;

namespace CalvaVex.ReportPro3
{
	using static PririZa.Functions;
	using static VulcanRTFuncs.Functions;

	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]

	public partial class rpExpBldrFieldTab : rpExpBldrBaseTab
	{
		protected cDragDropListBox oDCFieldListBox;

		protected cSpeedButton oCCBrowseBtn;

		protected cComboBox oDCTableListBox;

		/// <summary>
		/// Arrays of rpRDDTable and rpRDDField objects; InitParams must set them before either fill
		/// method runs.
		/// </summary>
		protected __Array aTables;

		protected __Array aFlds;

		public virtual void BrowseBtn()
		{
			rpRDDField rpRDDField;

			if (oDCFieldListBox.CurrentItemNo >= 0)
			{
				rpRDDField = (rpRDDField)__Usual.ToObject(oDCFieldListBox.CurrentItemValue);
				// A different cursor is shown while the browser is fetched and the dialog is open;
				// the cursor set at 430 is shown again afterwards.
				Pointer = new cPointer((__Usual)(IntPtr)32514);
				rpRDDFieldBrowser browser = rpRDDField.Browser;

				// A field without a browser gets an info message instead of the preview dialog.
				if (browser == null)
				{
					InfoMsg(this, rpLangString(4204), rpLangString(4205));
				}
				else
				{
					_ = new rpFldBrowseDlg(this)
						.InitParams(rpRDDField.cAbsName, browser);
				}
				Pointer = new cPointer((__Usual)(IntPtr)32512);
			}
		}

		public virtual void IniDataSetListBox()
		{
			uint num, i;

			num = ALen(aTables);
			for (i = 1U; i <= num; i++)
			{
				rpRDDTable rpRDDTable = (rpRDDTable)__Usual.ToObject(aTables.__GetElement((int)i - 1));
				oDCTableListBox.AddItem(rpRDDTable.cAbsName, __Usual._NIL);
			}
			// This last entry is the combo text that IniFldListBox treats as "list all fields".
			oDCTableListBox.AddItem(rpLangString(4042), __Usual._NIL);
			oDCTableListBox.CurrentItemNo = 0;
		}

		public override cWindow PostInit(cWindow oParent, __Usual uExtra)
		{
			oCCBrowseBtn.ToolTipText = rpLangString(4657);
			return this;
		}

		public virtual void IniFldListBox(string cTable)
		{
			uint num, i, num2 = 0U;

			num = ALen(aFlds);

			rpRDDField rpRDDField;
			// Any other table name acts as a prefix filter: "CUSTOMER" becomes "CUSTOMER." (9
			// characters), which matches "CUSTOMER.NAME".
			if (cTable == rpLangString(4042))
			{
				for (i = 1U; i <= num; i++)
				{
					rpRDDField = (rpRDDField)__Usual.ToObject(aFlds.__GetElement((int)i - 1));
					oDCFieldListBox.AddItem(rpRDDField.cAbsName, rpRDDField);
				}
			}
			else
			{
				cTable += ".";
				num2 = (uint)cTable.Length;
				for (i = 1U; i <= num; i++)
				{
					rpRDDField = (rpRDDField)__Usual.ToObject(aFlds.__GetElement((int)i - 1));
					if (cTable == Left(rpRDDField.cAbsName, num2))
					{
						oDCFieldListBox.AddItem(rpRDDField.cAbsName, rpRDDField);
					}
				}
			}
			oDCFieldListBox.CurrentItemNo = 0;
		}

		public override int OnListBoxSelect(cControlEvent oEvent)
		{
			if (oEvent.Control == oDCTableListBox)
			{
				oDCFieldListBox.Clear();
				// The combo text is trimmed before use, because the prefix match in IniFldListBox
				// compares exact characters.
				IniFldListBox(AllTrim(oDCTableListBox.CurrentItem));
			}
			return base.OnListBoxSelect(oEvent);
		}

		public virtual void InitParams(__Array aTables, __Array aFlds)
		{
			this.aTables = aTables;
			this.aFlds = aFlds;
			IniDataSetListBox();
			IniFldListBox(rpLangString(4042));
		}

		public override int OnControlClick(cControlClickEvent oEvent)
		{
			if (!(!oEvent.IsDoubleClick ? true : oEvent.Control != oDCFieldListBox))
			{
				oExpBldr.ExpEdit.SelectedText = oDCFieldListBox.CurrentItem;
			}
			return base.OnControlClick(oEvent);
		}
	}
}
