/*
 * Wraps the Win32 tab control and keeps aPages in step with its tabs, so that only the page of the
 * selected tab is visible. User selection changes pass through _ProcessNotifyMsg. It records the
 * old index on TCN_SELCHANGING, and on TCN_SELCHANGE it hides the old page, shows the new one via
 * _FocusPage and tells the parent. Changes made through SelectedTab call _FocusPage directly. Tab
 * items are written with _SetItem, and showing or hiding the control carries the selected page
 * along.
 */
using System;
using System.Collections.Generic;
using Vulcan;
using Vulcan.VO;
using RT = VulcanRTFuncs.Functions;
using Win32 = VeltaTro.Functions;

namespace CalvaVex.Classmate
{
	public partial class cTabControl : cTextControl
	{
		private const int GWL_STYLE = -16;
		private const int TCS_MULTILINE = 0x0200;
		private const int SW_SHOWNORMAL = 1;

		private const uint TCN_SELCHANGE = unchecked((uint)-551);
		private const uint TCN_SELCHANGING = unchecked((uint)-552);
		private const uint TCIF_TEXT = 0x0001;
		private const uint TCIF_IMAGE = 0x0002;
		private const int SW_HIDE = 0;

		/// <summary>
		/// Index selected before the latest change, used to find the page to hide.
		/// </summary>
		protected int nOldIndex;
		protected cImageList oImageList;
		/// <summary>The page window of each tab, in tab order.</summary>
		protected List<cWindow> aPages = new List<cWindow>();

		/// <summary>oOwner, nID, oPoint, oDimension, cText, kStyle, kExStyle</summary>
		public cTabControl(params __Usual[] args) : base(args)
		{
		}

		protected override string _ClassName
		{
			get { return "SysTabControl32"; }
		}

		protected override uint _DefaultStyle
		{
			get { return 0x50010000u; }   // WS_CHILD | WS_VISIBLE | WS_TABSTOP
		}

		/// <exclude />
		public override int _ProcessNotifyMsg(cControlNotifyEvent oEvent)
		{
			uint nCode = oEvent.NotifyCode;
			if (nCode == TCN_SELCHANGING)
			{
				nOldIndex = SelectedTab;
				return 0;
			}
			if (nCode == TCN_SELCHANGE)
			{
				cWindow oOldPage = GetPageFromIndex((uint)nOldIndex);
				if (oOldPage != null && oOldPage != SelectedTabPage)
				{
					oOldPage.Hide();
				}
				_FocusPage();
				return oParent.OnTabControlSelectionChange(new cTabControlSelectionChangeEvent(new __Usual[] { oEvent }));
			}
			return base._ProcessNotifyMsg(oEvent);
		}

		/// <summary>Shows the page of the selected tab and hides the others.</summary>
		protected virtual void _FocusPage()
		{
			cWindow oPage = SelectedTabPage;
			foreach (cWindow oOther in aPages)
			{
				if (oOther != null && oOther != oPage)
				{
					oOther.Hide();
				}
			}
			if (oPage != null)
			{
				oPage.Show(SW_SHOWNORMAL);
			}
			nOldIndex = SelectedTab;
		}

		protected virtual unsafe int _SetItem(uint uMsg, int nTab, string cCaption, int nImage)
		{
			// The item and caption live in unmanaged memory only for the synchronous SendMessage
			// and are freed afterwards.
			_winTC_ITEM* pItem = (_winTC_ITEM*)RT.MemAlloc((uint)sizeof(_winTC_ITEM));
			void* pText = (void*)RT.StringAlloc(cCaption + "\0");
			// The image flag is set only when nImage >= 0, so SetTabCaption's -1 changes the text
			// and leaves the image alone.
			pItem->mask = TCIF_TEXT | (nImage >= 0 ? TCIF_IMAGE : 0u);
			pItem->pszText = (byte*)pText;
			pItem->cchTextMax = cCaption.Length;
			pItem->iImage = nImage;
			int nRet = SendMessage(uMsg, nTab, (int)(IntPtr)pItem);
			RT.MemFree(pText);
			RT.MemFree(pItem);
			return nRet;
		}

		/// <summary>Inserts a tab showing oPage before tab nTab; returns its index.</summary>
		public virtual int InsertTab(uint nTab, string cCaption, cWindow oPage, int nImage)
		{
			int nIndex = _SetItem(0x1307 /*TCM_INSERTITEMA*/, (int)nTab, cCaption, nImage);
			if (nIndex >= 0)
			{
				// The control returns the index it actually used, or -1 on failure; Min keeps the
				// list insert in bounds when that index exceeds the page count.
				aPages.Insert(Math.Min(nIndex, aPages.Count), oPage);
				// A page that is not on the selected tab starts hidden; otherwise _FocusPage shows
				// it and hides the rest.
				if (oPage != null && nIndex != SelectedTab)
				{
					oPage.Hide();
				}
				else if (oPage != null)
				{
					_FocusPage();
				}
			}
			return nIndex;
		}

		public virtual void SetTabCaption(int nTab, string cCaption)
		{
			_SetItem(0x1306 /*TCM_SETITEMA*/, nTab, cCaption, -1);
		}

		public virtual cWindow GetPageFromIndex(uint nTab)
		{
			// The uint cast turns -1 (no selection) into a huge value, so SelectedTabPage then
			// gets null rather than an exception.
			return nTab < (uint)aPages.Count ? aPages[(int)nTab] : null;
		}

		/// <summary>Removes every tab; lDestroyPages: the page windows are destroyed as well.</summary>
		public virtual unsafe void DeleteAllTabs(bool lDestroyPages)
		{
			if (lDestroyPages)
			{
				foreach (cWindow oPage in aPages)
				{
					if (oPage != null)
					{
						oPage.Destroy();
					}
				}
			}
			aPages.Clear();
			// The page list is cleared even when there is no window handle yet.
			if (hWnd != IntPtr.Zero)
			{
				Win32.TabCtrl_DeleteAllItems((void*)hWnd);
			}
		}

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
			// Passing false leaves the page windows alive.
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

				// Without TCS_MULTILINE all tabs sit on one row.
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
				// Setting the selection this way raises no TCN_SELCHANGE, so the pages are
				// switched here and the parent gets no selection-change event.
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
				// The page is shown normally whatever nShowState the control itself got.
				oPage.Show(SW_SHOWNORMAL);
			}
			return true;
		}
	}
}
