using Win32 = VeltaTro.Functions;

namespace CalvaVex.Classmate
{
	public partial class cTabControl : cTextControl
	{
		private const int GWL_STYLE = -16;
		private const int TCS_MULTILINE = 0x0200;
		private const int SW_SHOWNORMAL = 1;

		protected int nOldIndex;
		protected cImageList oImageList;

		public virtual int AddTab(string cCaption, cWindow oPage, int nImage)
		{
			int iCount = TabCount;
			return InsertTab((uint)iCount, cCaption, oPage, nImage);
		}

		public virtual unsafe cImageList ImageList
		{
			get
			{
				return oImageList;
			}
			set
			{
				oImageList = value;
				if (oImageList == null)
				{
					Win32.TabCtrl_SetImageList((void*)hWnd, null);
				}
				else
				{
					Win32.TabCtrl_SetImageList((void*)hWnd, oImageList.Handle());
				}
			}
		}

		public override bool Destroy()
		{
			DeleteAllTabs(false);
			oImageList = null;
			return base.Destroy();
		}

		public override bool Hide()
		{
			base.Hide();
			cWindow oPage = SelectedTabPage;
			if (oPage != null)
			{
				oPage.Hide();
			}
			return true;
		}

		public virtual unsafe void PadTabs(ushort nWidth, ushort nHeight)
		{
			Win32.TabCtrl_SetPadding((void*)hWnd, nWidth, nHeight);
		}

		public virtual unsafe int RowCount
		{
			get
			{
				int iStyle = Win32.GetWindowLong((void*)hWnd, GWL_STYLE);
				int iRet;

				if ((iStyle & TCS_MULTILINE) == TCS_MULTILINE)
				{
					iRet = Win32.TabCtrl_GetRowCount((void*)hWnd);
				}
				else
				{
					iRet = 1;
				}
				return iRet;
			}
		}

		public virtual unsafe int SelectedTab
		{
			get
			{
				int iRet = Win32.TabCtrl_GetCurSel((void*)hWnd);
				return iRet;
			}
			set
			{
				Win32.TabCtrl_SetCurSel((void*)hWnd, (uint)value);
				_FocusPage();
			}
		}

		public virtual unsafe cWindow SelectedTabPage
		{
			get
			{
				return GetPageFromIndex((uint)Win32.TabCtrl_GetCurSel((void*)hWnd));
			}
		}

		public virtual unsafe int TabCount
		{
			get
			{
				return Win32.TabCtrl_GetItemCount((void*)hWnd);
			}
		}

		public override bool Show(int nShowState)
		{
			base.Show(nShowState);
			cWindow oPage = SelectedTabPage;
			if (oPage != null)
			{
				oPage.Show(SW_SHOWNORMAL);
			}
			return true;
		}
	}
}
