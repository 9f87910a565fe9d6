using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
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
		
		// Methods
		public override cWindow PostInit(cWindow oParent, Vulcan.__Usual uExtra)
		{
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
				this.PageNo = Convert.ToInt32(VulcanRTFuncs.Functions.Val(this.oDCPageNoEdit.TextValue));
				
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
