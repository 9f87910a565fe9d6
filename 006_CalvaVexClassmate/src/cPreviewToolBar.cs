namespace CalvaVex.Classmate
{
	using System.Runtime.InteropServices;
	using Vulcan;
	using Vulcan.Internal;

	/// <summary>The tool bar of a print preview: its buttons send the preview control's OnToolbar* commands
	/// (close, print, export, first/previous/next/last page, go to page, one or two pages); oPgText shows the
	/// numbers of the pages shown.</summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class cPreviewToolBar : cToolbar
	{
		protected cTextControl oPgText;

		/// <summary>cPreviewToolBar(oOwner): the tool bar with the items of AddToolbarItems.</summary>
		[ClipperCallingConvention(new string[] { "oOwner", "nID", "oPoint", "oDimension", "cText", "kStyle" })]
		public cPreviewToolBar(params __Usual[] args) : base(args)
		{
			this.AddToolbarItems();
		}

		public virtual void AddToolbarItems()
		{
			object[,] aItems = {
				{ 5001, "ONTOOLBARCLOSE", "Close", TBSTYLE_BUTTON }, { 0, "", "", TBSTYLE_SEP },
				{ 10001, "ONTOOLBARPRINT", "Print", TBSTYLE_BUTTON }, { 5000, "ONTOOLBAREXPORT", "Export", TBSTYLE_BUTTON }, { 0, "", "", TBSTYLE_SEP },
				{ 10002, "ONTOOLBARFIRSTPAGE", "First page", TBSTYLE_BUTTON }, { 10003, "ONTOOLBARPREVPAGE", "Previous page", TBSTYLE_BUTTON },
				{ 10004, "ONTOOLBARNEXTPAGE", "Next page", TBSTYLE_BUTTON }, { 10005, "ONTOOLBARLASTPAGE", "Last page", TBSTYLE_BUTTON }, { 0, "", "", TBSTYLE_SEP },
				{ 10006, "ONTOOLBARGOTOPAGE", "Go to page", TBSTYLE_BUTTON }, { 0, "", "", TBSTYLE_SEP },
				{ 10007, "ONTOOLBARSINGLEPAGE", "One page", TBSTYLE_CHECKGROUP }, { 10008, "ONTOOLBARDOUBLEPAGE", "Two pages", TBSTYLE_CHECKGROUP },
			};
			cToolBarItem oItem = new cToolBarItem();
			for (int i = 0; i < aItems.GetLength(0); i++)
			{
				oItem.MenuID = (int)aItems[i, 0];
				oItem.symCommand = new __Symbol((string)aItems[i, 1]);
				oItem.ToolTip = (string)aItems[i, 2];
				oItem.ButtonStyle = (int)aItems[i, 3];
				oItem.ButtonState = oItem.MenuID == 10007 ? TBSTATE_ENABLED | TBSTATE_CHECKED : TBSTATE_ENABLED;
				oItem.ImageIndex = i;
				this.AddItem(oItem);
			}
			this.oPgText = new cTextControl(new __Usual[] { new __Usual((object)this), (__Usual)100, __Usual._NIL, __Usual._NIL, __Usual._NIL, (__Usual)0x5400010C, (__Usual)0x00020000u });
		}

		/// <summary>Shows the numbers of the pages shown; a negative first page: none.</summary>
		public virtual void SetPageNo(int nFirstPage, int nLastPage)
		{
			if (this.oPgText == null)
			{
				return;
			}
			if (nFirstPage < 0)
			{
				this.oPgText.TextValue = "";
			}
			else if (nLastPage == nFirstPage)
			{
				this.oPgText.TextValue = "Page " + nFirstPage.ToString();
			}
			else
			{
				this.oPgText.TextValue = "Pages " + nFirstPage.ToString() + " - " + nLastPage.ToString();
			}
		}
	}

	/// <summary>The icon of the print preview windows (a blank placeholder: no art ships with the library).</summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class cPreviewIcon : cIcon
	{
		public cPreviewIcon(params __Usual[] args) : base(new __Usual[] { (__Usual)"CPREVIEWICON" })
		{
		}
	}
}
