namespace CalvaVex.Classmate
{
	using System;
	using System.Collections.Generic;
	using System.Runtime.InteropServices;
	using Vulcan;

	/// <summary>The print preview: one or two cPreviewPage showing the pages the printer records for it, a tool
	/// bar whose buttons come here (OnToolbar*), paging (first, previous, next, last, by number) and zoom.</summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public unsafe class cPreviewControl : cCustomControl
	{
		protected cPrinter oPrinter;
		protected cToolbar oToolBar;
		protected List<cPreviewPage> aPages;
		protected int nPendingFetch;

		/// <summary>cPreviewControl(oOwner, nID, [oPoint], [oDimension], [kStyle], [kExStyle], oPrinter, [uToolBar]):
		/// uToolBar is the tool bar to use, the class of the one to create, or NIL for a cPreviewToolBar.</summary>
		public cPreviewControl(params __Usual[] args) : base(_ControlArgs(args))
		{
			oPrinter = args.Length > 6 ? __Usual.ToObject(args[6]) as cPrinter : null;
			object oBar = args.Length > 7 ? __Usual.ToObject(args[7]) : null;
			if (oBar is cToolbar)
			{
				oToolBar = (cToolbar)oBar;
			}
			else if (args.Length > 7 && VulcanRTFuncs.Functions.IsSymbol(args[7]))
			{
				oToolBar = (cToolbar)VulcanRTFuncs.Functions.CreateInstance(new __Usual[] { args[7], new __Usual((object)this) });
			}
			else
			{
				oToolBar = new cPreviewToolBar(new __Usual[] { new __Usual((object)this) });
			}
			aPages = new List<cPreviewPage>();
			aPages.Add(new cPreviewPage(new __Usual[] { new __Usual((object)this), new __Usual((object)oPrinter) }));
			if (oPrinter != null && oPrinter.PreviewPageCount > 1)
			{
				aPages.Add(new cPreviewPage(new __Usual[] { new __Usual((object)this), new __Usual((object)oPrinter) }));
			}
			this.SetTimer(250);
			nPendingFetch = 1;      // page 1 is asked for from the timer, once the caller has returned to the message loop
		}

		private static __Usual[] _ControlArgs(__Usual[] args)
		{
			__Usual[] aArgs = new __Usual[Math.Min(args == null ? 0 : args.Length, 6)];
			if (aArgs.Length > 0)
			{
				Array.Copy(args, aArgs, aArgs.Length);
			}
			return aArgs;
		}

		/// <summary>The number of the first page shown.</summary>
		public virtual int FirstPageNo
		{
			get
			{
				return aPages.Count > 0 && aPages[0].HasPage ? aPages[0].PageNo : 0;
			}
		}

		/// <summary>The number of the last page shown.</summary>
		public virtual int LastPageNoShown
		{
			get
			{
				for (int i = aPages.Count - 1; i >= 0; i--)
				{
					if (aPages[i].HasPage)
					{
						return aPages[i].PageNo;
					}
				}
				return 0;
			}
		}

		/// <summary>Shows the pages from nStartAt on (as many as there are page views); past the document's
		/// end the last pages are shown.</summary>
		public virtual void GetMetaPages(int nStartAt)
		{
			if (oPrinter == null)
			{
				return;
			}
			int nCount = aPages.Count;
			if (nStartAt < 1)
			{
				nStartAt = 1;
			}
			if (oPrinter._GetMetaPage(nStartAt + nCount - 1) == null)
			{
				int nLast = oPrinter._PreviewLastPage;
				if (nLast > 0 && nStartAt + nCount - 1 > nLast)
				{
					nStartAt = Math.Max(1, nLast - nCount + 1);
				}
			}
			for (int i = 0; i < nCount; i++)
			{
				aPages[i].GetMetaPage(nStartAt + i);
			}
			foreach (cPreviewPage oPage in aPages)
			{
				oPage.CalcPageSize();
				oPage.Repaint();
			}
			this.EnableToolBarButtons();
		}

		public override void AlignControls()
		{
			base.AlignControls();
			if (oToolBar != null && oToolBar.Owner == this) oToolBar._AutoAlign(CanvasArea);   // this class's own field, which the base does not see
			this.CalcPageSizes();
		}

		/// <summary>Lays the page views out side by side under the tool bar.</summary>
		public virtual void CalcPageSizes()
		{
			if (aPages == null || aPages.Count == 0)
			{
				return;
			}
			cBoundingBox oArea = this.CanvasArea;
			int nTop = oArea.Top;
			if (oToolBar != null && oToolBar.Owner == this)
			{
				nTop += oToolBar.Size.Height;
			}
			int nWidth = (oArea.Right - oArea.Left) / aPages.Count;
			for (int i = 0; i < aPages.Count; i++)
			{
				aPages[i].Origin = new cPoint(new __Usual[] { (__Usual)(oArea.Left + i * nWidth), (__Usual)nTop });
				aPages[i].Size = new cDimension(new __Usual[] { (__Usual)nWidth, (__Usual)Math.Max(0, oArea.Bottom - nTop) });
				aPages[i].CalcPageSize();
			}
		}

		public virtual void EnableToolBarButtons()
		{
			if (oToolBar == null)
			{
				return;
			}
			int nFirst = this.FirstPageNo;
			int nLastShown = this.LastPageNoShown;
			int nLast = oPrinter == null ? 0 : oPrinter._PreviewLastPage;
			oToolBar.EnableItem(10002u, nFirst > 1);
			oToolBar.EnableItem(10003u, nFirst > 1);
			oToolBar.EnableItem(10004u, nLast < 0 || nLastShown < nLast);
			oToolBar.EnableItem(10005u, nLast < 0 || nLastShown < nLast);
			oToolBar.CheckItem(10007u, aPages.Count == 1);
			oToolBar.CheckItem(10008u, aPages.Count == 2);
			if (oToolBar is cPreviewToolBar)
			{
				((cPreviewToolBar)oToolBar).SetPageNo(nFirst > 0 ? nFirst : -1, nLastShown);
			}
		}

		public virtual void OnToolbarFirstPage()
		{
			this.GetMetaPages(1);
		}

		public virtual void OnToolbarPrevPage()
		{
			this.GetMetaPages(this.FirstPageNo - aPages.Count);
		}

		public virtual void OnToolbarNextPage()
		{
			this.GetMetaPages(this.LastPageNoShown + 1);
		}

		public virtual void OnToolbarLastPage()
		{
			if (oPrinter == null)
			{
				return;
			}
			while (oPrinter._RecordPage())
			{
			}
			this.GetMetaPages(Math.Max(1, oPrinter._PreviewLastPage - aPages.Count + 1));
		}

		public virtual void OnToolbarGotoPage()
		{
			cPrintGoPageDialog oDlg = new cPrintGoPageDialog(new __Usual[] { new __Usual((object)this), new __Usual((object)oPrinter) });
			oDlg.Show(1);
			if (oDlg.Result == 1)
			{
				this.GetMetaPages(oDlg.PageNo);
			}
		}

		public virtual void OnToolbarSinglePage()
		{
			while (aPages.Count > 1)
			{
				cPreviewPage oPage = aPages[aPages.Count - 1];
				aPages.RemoveAt(aPages.Count - 1);
				oPage.Hide();
				oPage.EndWindow();
			}
			this.CalcPageSizes();
			this.GetMetaPages(this.FirstPageNo);
		}

		public virtual void OnToolbarDoublePage()
		{
			if (aPages.Count < 2)
			{
				aPages.Add(new cPreviewPage(new __Usual[] { new __Usual((object)this), new __Usual((object)oPrinter) }));
			}
			this.CalcPageSizes();
			this.GetMetaPages(this.FirstPageNo);
		}

		public virtual void OnToolbarSplitbarLock()
		{
			this.CalcPageSizes();
		}

		public virtual void OnToolbarPrint()
		{
			if (oPrinter != null && !oPrinter._PreviewEnd(cPrinter.PM_PRINT) && oPrinter.Error == (int)cPrinter.PE_BUSY)
			{
				nPendingFetch = -1;
			}
		}

		public virtual void OnToolbarExport()
		{
			if (oPrinter != null)
			{
				oPrinter._PreviewEnd(cPrinter.PM_EXPORT);
			}
		}

		public virtual void OnToolbarClose()
		{
			if (oPrinter != null)
			{
				oPrinter.Terminate();
			}
		}

		/// <summary>Starts the preview again from page 1 (after the document changed).</summary>
		public virtual void RestartPreview()
		{
			if (oPrinter != null && oPrinter._PreviewEnd(cPrinter.PM_PREVIEW))
			{
				this.GetMetaPages(1);
			}
		}

		public override int OnTimer(cEvent oEvent)
		{
			if (nPendingFetch == -1)
			{
				nPendingFetch = 0;
				this.OnToolbarPrint();
			}
			else if (nPendingFetch > 0)
			{
				nPendingFetch = 0;
				this.GetMetaPages(1);
			}
			return base.OnTimer(oEvent);
		}

		/// <summary>Ends the preview; false while the printer is busy with a page.</summary>
		public virtual bool Terminate()
		{
			if (oPrinter == null)
			{
				return true;
			}
			if (oPrinter.Busy)
			{
				return false;
			}
			this.KillTimer();
			foreach (cPreviewPage oPage in aPages)
			{
				oPage.ReleaseMetaPage();
			}
			cPrinter oOld = oPrinter;
			oPrinter = null;
			return oOld._WindowClosed();
		}
	}
}
