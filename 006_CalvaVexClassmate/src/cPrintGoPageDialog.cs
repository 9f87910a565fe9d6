/*
 * Asks for a page number in a dialog with a label, a masked edit box and OK and Cancel buttons.
 * The constructor builds the controls, and PostInit then sets their texts from the language string
 * table. OkBtn reads the entry into the public PageNo, limited to 1 through 64000, and ends the
 * dialog with 1. An empty entry or Cancel ends it with 0 and leaves PageNo as it was.
 */
using System;
using System.Runtime.InteropServices;
using Vulcan;
using CalvaVex.Classmate;

namespace CalvaVex.Classmate
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class cPrintGoPageDialog : cDialog
	{
		
		// Fields
		protected cTextControl oDCFixedText;
		protected cMaskedEdit oDCPageNoEdit;
		protected cPushButton oCCOkBtn;
		protected cPushButton oCCCancelBtn;
		public int PageNo;
		
		/// <summary>cPrintGoPageDialog(oOwner, [uExtra]): the modal dialog asking for the number of the page to show.</summary>
		public cPrintGoPageDialog(params Vulcan.__Usual[] args) : base(new Vulcan.__Usual[] { args != null && args.Length > 0 ? args[0] : Vulcan.__Usual._NIL, (Vulcan.__Usual)"cPrintGoPageDialog", (Vulcan.__Usual)true })
		{
			// The optional second argument is passed on to PostInit.
			Vulcan.__Usual uExtra = args != null && args.Length > 1 ? args[1] : Vulcan.__Usual._NIL;
			this.oDCFixedText = new cTextControl(new Vulcan.__Usual[] { new __Usual((object)this), (Vulcan.__Usual)100, (Vulcan.__Usual)new cPoint(new Vulcan.__Usual[] { (Vulcan.__Usual)10, (Vulcan.__Usual)12 }), (Vulcan.__Usual)new cDimension(new Vulcan.__Usual[] { (Vulcan.__Usual)90, (Vulcan.__Usual)20 }) });
			this.oDCPageNoEdit = new cMaskedEdit(new Vulcan.__Usual[] { new __Usual((object)this), (Vulcan.__Usual)101, (Vulcan.__Usual)new cPoint(new Vulcan.__Usual[] { (Vulcan.__Usual)105, (Vulcan.__Usual)10 }), (Vulcan.__Usual)new cDimension(new Vulcan.__Usual[] { (Vulcan.__Usual)60, (Vulcan.__Usual)22 }) });
			this.oCCOkBtn = new cPushButton(new Vulcan.__Usual[] { new __Usual((object)this), (Vulcan.__Usual)1, (Vulcan.__Usual)new cPoint(new Vulcan.__Usual[] { (Vulcan.__Usual)10, (Vulcan.__Usual)45 }), (Vulcan.__Usual)new cDimension(new Vulcan.__Usual[] { (Vulcan.__Usual)75, (Vulcan.__Usual)24 }) });
			this.oCCOkBtn.HyperLabel = new Vulcan.__Symbol("OkBtn");
			this.oCCCancelBtn = new cPushButton(new Vulcan.__Usual[] { new __Usual((object)this), (Vulcan.__Usual)2, (Vulcan.__Usual)new cPoint(new Vulcan.__Usual[] { (Vulcan.__Usual)95, (Vulcan.__Usual)45 }), (Vulcan.__Usual)new cDimension(new Vulcan.__Usual[] { (Vulcan.__Usual)75, (Vulcan.__Usual)24 }) });
			this.oCCCancelBtn.HyperLabel = new Vulcan.__Symbol("CancelBtn");
			// PostInit runs last because it sets captions on the controls created above.
			this.PostInit(this.oParent, uExtra);
		}
		
		// Methods
		public override cWindow PostInit(cWindow oParent, Vulcan.__Usual uExtra)
		{
			// Each caption is looked up in the language string table by number.
			this.Caption = CalvaVex_Classmate_Gui.Functions.LanguageString(1038);
			
			this.oDCFixedText.Caption = CalvaVex_Classmate_Gui.Functions.LanguageString(1039);
			
			this.oCCOkBtn.Caption = CalvaVex_Classmate_Gui.Functions.LanguageString(1037);
			
			this.oCCCancelBtn.Caption = CalvaVex_Classmate_Gui.Functions.LanguageString(1000);
			
			
			return this;
		}
		
		public virtual Vulcan.__Usual CancelBtn()
		{
			this.EndDialog(0);
			
			return Vulcan.__Usual._NIL;
		}
		
		public virtual Vulcan.__Usual OkBtn()
		{
			if (VulcanRTFuncs.Functions.Empty(this.oDCPageNoEdit.TextValue) == false)
			{
				// The entry is read as a number and limited to the valid range; for example, 0
				// gives 1 and 70000 gives 64000.
				this.PageNo = Convert.ToInt32((double)VulcanRTFuncs.Functions.Val(this.oDCPageNoEdit.TextValue));
				
				if (this.PageNo < 1)
				{
					this.PageNo = 1;
				}
				else
				{
					if (this.PageNo > 64000)
					{
						this.PageNo = 64000;
					}
				}
				
				// Result 1 means PageNo holds the requested page; result 0 leaves it unchanged.
				this.EndDialog(1);
			}
			else
			{
				this.EndDialog(0);
			}
			
			return Vulcan.__Usual._NIL;
		}
	}
}
