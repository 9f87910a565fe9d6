/*
 * Shows a report archive file as one or more side-by-side page windows, separated by vertical
 * split bars, inside the control's canvas. LoadRPA validates the file and reads its page count and
 * title. GetMetaPages fills the windows with consecutive pages from a clamped start. CalcPageSizes
 * lays the windows and bars across the canvas, and EnableToolBarButtons syncs the toolbar with the
 * file and the visible range. Print and export pass the file to an rpAPrintServer through the
 * shared rpPrinter and pump messages until the printer window closes. aPages keeps at least one
 * window, and aSplitBars holds one bar fewer than aPages.
 */
using Vulcan;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using CalvaVex.Classmate;

namespace CalvaVex.ReportPro3
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public partial class rpArchiveViewerControl : cCustomControl
    {
        /// <summary>rpArchiveViewerControl(oOwner, nID, [oPoint], [oDimension], [kStyle], [kExStyle], [oToolBar]).</summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oOwner", "nID", "oPoint", "oDimension", "kStyle", "kExStyle", "oToolBar" })]
        public rpArchiveViewerControl(params __Usual[] args) : base(_ControlArgs(args))
        {
            // An empty cFileName means no archive is loaded; EnableToolBarButtons then disables
            // everything but open and close.
            cFileName = "";
            cRptTitle = "";
            aPages = new Vulcan.__Array(new __Usual[0]);
            aSplitBars = new Vulcan.__Array(new __Usual[0]);
            // The seventh constructor argument is the toolbar. _ControlArgs strips it from the
            // arguments handed to the base control.
            oRPAToolbar = args != null && args.Length > 6 ? __Usual.ToObject(args[6]) as cToolbar : null;
            oPrinter = new rpPrinter(new __Usual[] { __Usual.op_Implicit(this) });
            // The first page window exists from construction on, so code that reads element 0 or
            // the tail of aPages never sees an empty array.
            VulcanRTFuncs.Functions.AAdd(aPages, __Usual.op_Implicit(new rpAViewerPage(new __Usual[] { __Usual.op_Implicit(this) })));
        }

        private static __Usual[] _ControlArgs(__Usual[] args)
        {
            // Copies at most the first six arguments; null gives an empty array. For example,
            // seven arguments become six, and three stay three.
            __Usual[] aArgs = new __Usual[System.Math.Min(args == null ? 0 : args.Length, 6)];
            if (aArgs.Length > 0)
            {
                System.Array.Copy(args, aArgs, aArgs.Length);
            }
            return aArgs;
        }

        /// <summary>Opens a report archive (.RPA, see rpExportRPA) and shows its first page; an empty name asks
        /// for the file.</summary>
        public virtual bool LoadRPA(string cFile)
        {
            // With no name given, the user picks the file; cancelling or picking nothing returns
            // false and leaves the current archive shown.
            if (VulcanRTFuncs.Functions.Empty((__Usual)cFile))
            {
                cOpenFileDialog oOD = new cOpenFileDialog(__Usual.op_Implicit((object)this));
                oOD.Filters = new __Array(new __Usual[] { new __Array(new __Usual[] { PririZa.Functions.rpLangString(4324U), "*.RPA" }) });
                if (!oOD.Show(1) || VulcanRTFuncs.Functions.Empty((__Usual)oOD.File))
                {
                    return false;
                }
                cFile = oOD.File;
            }
            int nPages;
            string cTitle;
            // If either the validation or the header read fails, the fields below stay unchanged,
            // so the previous archive remains usable.
            if (!WelnoRix.Functions.ValidReportArchiveFile(cFile, true) || !rpExportRPA.ReadInfo(cFile, out nPages, out cTitle))
            {
                return false;
            }
            cFileName = cFile;
            cRptTitle = cTitle;
            nLastPageNo = nPages;
            nCompression = 0;
            // Shows from page 1 in however many windows are open; GetMetaPages also refreshes the
            // toolbar.
            this.GetMetaPages(1);
            this.CalcPageSizes();
            return true;
        }

        protected cToolbar oRPAToolbar;
        protected rpPrinter oPrinter;

        protected unsafe void* pIStorage;

        public string cFileName;
        protected string cRptTitle;
        protected int nLastPageNo;
        protected int nCompression;
        protected Vulcan.__Array aPages;
        protected Vulcan.__Array aSplitBars;

        public override void AlignControls()
        {
            // Page windows and bars are re-laid out whenever the control's own area changes.
            base.AlignControls();
            this.CalcPageSizes();
            return;
        }

        public virtual void GetMetaPages(int nStartAt)
        {
            int pageCount = (int)VulcanRTFuncs.Functions.ALen(aPages);
            // The start is pulled back so that the last window does not pass the archive's end.
            // With two windows and 5 pages, a start of 5 becomes 4, showing pages 4 and 5.
            if ((nStartAt + pageCount) - 1 > nLastPageNo)
            {
                nStartAt = nLastPageNo - pageCount + 1;
            }
            // A start below 1, as from previous-page while on page 2 with two windows (2 - 2 = 0),
            // becomes 1.
            if (nStartAt < 1)
            {
                nStartAt = 1;
            }
            // All windows get their page first; sizing and repainting follow in a second pass.
            for (int index = 1; index <= pageCount; index++)
            {
                rpAViewerPage page = (rpAViewerPage)aPages.__GetElement(index - 1).ToObject();
                page.GetMetaPage(nStartAt + index - 1);
            }
            for (int index = 1; index <= pageCount; index++)
            {
                rpAViewerPage page = (rpAViewerPage)aPages.__GetElement(index - 1).ToObject();
                page.CalcPageSize();
                page.Enabled = true;
                page.Repaint();
                page.UpdateWindow();
            }
            this.EnableToolBarButtons();
            return;
        }

        public virtual void CalcPageSizes()
        {
            cBoundingBox canvasArea = this.CanvasArea;
            uint pageCount = VulcanRTFuncs.Functions.ALen(aPages);
            if (pageCount > 1)
            {
                // Pages are auto-sized when there is no toolbar or when item 10009 is checked.
                // Otherwise each page ends where its split bar currently stands.
                bool autoSize = (oRPAToolbar == null) || oRPAToolbar.IsChecked(10009u);
                // area is a clone, so the canvas box itself is never moved while area walks from
                // left to right.
                cBoundingBox area = (cBoundingBox)canvasArea.Clone();
                // Equal share per window: a canvas 1000 wide with two windows gives 500 each.
                int step = (int)((uint)canvasArea.Width / pageCount);
                pageCount--;
                uint index;
                rpAViewerPage page;
                for (index = 1; index <= pageCount; index++)
                {
                    cVerticalSplitBar splitBar = (cVerticalSplitBar)aSplitBars.__GetElement((int)index - 1).ToObject();
                    page = (rpAViewerPage)aPages.__GetElement((int)index - 1).ToObject();
                    cPoint origin = splitBar.Origin;
                    cDimension barSize = splitBar.Size;
                    if (autoSize)
                    {
                        // Half the bar width is taken off the page. With a bar 6 wide, page 1
                        // spans 497, the bar 6 more, and page 2 starts at left + 503.
                        area.Right = area.Left + step - (barSize.Width / 2);
                    }
                    else
                    {
                        area.Right = origin.X;
                    }
                    page.WindowArea = area;
                    page.Repaint();
                    page.UpdateWindow();
                    area.Left = area.Right;
                    area.Right = area.Left + barSize.Width;
                    splitBar.WindowArea = area;
                    splitBar.UpdateWindow();
                    area.Left = area.Right;
                }
                // After the loop, index equals the original window count, so this is the last
                // window, which takes everything up to the canvas's right edge.
                page = (rpAViewerPage)aPages.__GetElement((int)index - 1).ToObject();
                area.Right = canvasArea.Right;
                page.WindowArea = area;
                page.Repaint();
                page.UpdateWindow();
            }
            else if (pageCount == 1)
            {
                rpAViewerPage page = (rpAViewerPage)aPages.__GetElement(0).ToObject();
                page.WindowArea = canvasArea;
                page.Repaint();
                page.UpdateWindow();
            }
            return;
        }

        public virtual int LastPageNo
        {
            get
            {
                return nLastPageNo;
            }
        }

        public virtual void EnableToolBarButtons()
        {
            // The toolbar must be an rpAViewerToolBar or null, because this explicit cast throws
            // on any other cToolbar.
            rpAViewerToolBar toolBar = (rpAViewerToolBar)oRPAToolbar;
            if (toolBar == null)
            {
                return;
            }
            if (VulcanRTFuncs.Functions.Empty((__Usual)cFileName))
            {
                toolBar.EnableItem(10001u, false);
                toolBar.EnableItem(5000u, false);
                toolBar.EnableItem(10002u, false);
                toolBar.EnableItem(10003u, false);
                toolBar.EnableItem(10004u, false);
                toolBar.EnableItem(10005u, false);
                toolBar.EnableItem(10006u, false);
                toolBar.EnableItem(10007u, false);
                toolBar.EnableItem(10008u, false);
                toolBar.EnableItem(10009u, false);
            }
            else
            {
                toolBar.EnableItem(10001u, true);
                toolBar.EnableItem(5000u, true);
                rpAViewerPage page = (rpAViewerPage)aPages.__GetElement(0).ToObject();
                int firstPageNo = page.nPageNo;
                page = (rpAViewerPage)VulcanRTFuncs.Functions.ATail(aPages).ToObject();
                int lastShownPageNo = page.nPageNo;
                // First and previous are enabled only when a page before the first shown one
                // exists.
                if (firstPageNo > 1)
                {
                    toolBar.EnableItem(10002u, true);
                    toolBar.EnableItem(10003u, true);
                }
                else
                {
                    toolBar.EnableItem(10002u, false);
                    toolBar.EnableItem(10003u, false);
                }
                // Next and last are enabled only while the last shown page is before the archive's
                // end; showing pages 4 and 5 of 5 disables them.
                if (lastShownPageNo < nLastPageNo)
                {
                    toolBar.EnableItem(10004u, true);
                    toolBar.EnableItem(10005u, true);
                }
                else
                {
                    toolBar.EnableItem(10004u, false);
                    toolBar.EnableItem(10005u, false);
                }
                toolBar.EnableItem(10006u, true);
                toolBar.EnableItem(10007u, true);
                toolBar.EnableItem(10008u, true);
                // With one window, single is checked and the lock item is checked and disabled.
                // With two windows, double is checked and the lock is enabled, and its check state
                // is left as the user set it.
                if (VulcanRTFuncs.Functions.ALen(aPages) < 2u)
                {
                    toolBar.CheckItem(10007u, true);
                    toolBar.CheckItem(10008u, false);
                    toolBar.CheckItem(10009u, true);
                    toolBar.EnableItem(10009u, false);
                }
                else
                {
                    toolBar.CheckItem(10007u, false);
                    toolBar.CheckItem(10008u, true);
                    toolBar.EnableItem(10009u, true);
                }
                toolBar.SetPageNo(firstPageNo, lastShownPageNo);
            }
            return;
        }

        public virtual void OnToolbarDoublePage()
        {
            // Every window but the first and every bar are closed, so the method always ends with
            // exactly two windows and one bar, even when it is called while two are already shown.
            uint count = VulcanRTFuncs.Functions.ALen(aPages);
            for (uint index = 2; index <= count; index++)
            {
                rpAViewerPage oldPage = (rpAViewerPage)aPages.__GetElement((int)index - 1).ToObject();
                oldPage.Hide();
                oldPage.EndWindow();
            }
            VulcanRTFuncs.Functions.ASize(aPages, 1u);
            count = VulcanRTFuncs.Functions.ALen(aSplitBars);
            for (uint index = 1; index <= count; index++)
            {
                cVerticalSplitBar oldSplitBar = (cVerticalSplitBar)aSplitBars.__GetElement((int)index - 1).ToObject();
                oldSplitBar.Hide();
                oldSplitBar.EndWindow();
            }
            VulcanRTFuncs.Functions.ASize(aSplitBars, 0u);
            rpAViewerPage page = new rpAViewerPage(__Usual.op_Implicit((object)this));
            VulcanRTFuncs.Functions.AAdd(aPages, __Usual.op_Implicit((object)page));
            cVerticalSplitBar splitBar = new cVerticalSplitBar(__Usual.op_Implicit((object)this), 100);
            int hasToolbar;
            if (oRPAToolbar != null)
            {
                hasToolbar = 1;
            }
            else
            {
                hasToolbar = 0;
            }
            int enableBar;
            // The new bar can be dragged only when a toolbar exists and auto-size (10009) is
            // unchecked.
            if (hasToolbar != 0)
            {
                if (!oRPAToolbar.IsChecked(10009u))
                {
                    enableBar = 1;
                }
                else
                {
                    enableBar = 0;
                }
            }
            else
            {
                enableBar = 0;
            }
            splitBar.Enabled = enableBar != 0;
            VulcanRTFuncs.Functions.AAdd(aSplitBars, __Usual.op_Implicit((object)splitBar));
            page = (rpAViewerPage)aPages.__GetElement(0).ToObject();
            // Reloads from the first window's page, so the new second window gets the following
            // page; the start is clamped if that page would pass the end.
            this.GetMetaPages(page.nPageNo);
            this.CalcPageSizes();
            this.EnableToolBarButtons();
            return;
        }

        public override int OnSplitBarChange(cSplitBarChangeEvent oEvent)
        {
            // Layout is recomputed only once a drag has finished, not on every move; in
            // non-auto-size mode the pages then end at the bar's new position.
            if (!oEvent.IsChanging)
            {
                this.CalcPageSizes();
            }
            return base.OnSplitBarChange(oEvent);
        }

        public virtual void OnToolbarGotoPage()
        {
            rpPrintGoPageDlg dialog = new rpPrintGoPageDlg(__Usual.op_Implicit((object)this));
            dialog.Show(1);
            if (dialog.Result == 1)
            {
                // Only an accepted dialog moves the view, and GetMetaPages clamps the chosen page
                // into range.
                this.GetMetaPages(dialog.PageNo);
            }
            return;
        }

        public virtual void OnToolbarClose()
        {
            // Closes the parent window that hosts this control, not only the control.
            oParent.EndWindow();
            return;
        }

        public virtual void OnToolbarExport()
        {
            rpAPrintServer printServer = new rpAPrintServer();
            // The server is attached before PrintExport and detached only after _WaitForPrinter.
            // Destroy and detaching also run when InitParams fails.
            oPrinter.PrintServer = printServer;
            if (printServer.InitParams(this, oPrinter, cRptTitle))
            {
                oPrinter.PrintExport();
                this._WaitForPrinter();
            }
            printServer.Destroy();
            oPrinter.PrintServer = null;
            return;
        }

        public virtual void OnToolbarFirstPage()
        {
            this.GetMetaPages(1);
            return;
        }

        public virtual void OnToolbarLastPage()
        {
            this.GetMetaPages(nLastPageNo);
            return;
        }

        public virtual void OnToolbarNextPage()
        {
            rpAViewerPage page = (rpAViewerPage)VulcanRTFuncs.Functions.ATail(aPages).ToObject();
            // GetMetaPages clamps the start, so on the archive's last pages this does not move:
            // with pages 4 and 5 of 5 shown, 6 becomes 4.
            this.GetMetaPages(page.nPageNo + 1);
            return;
        }

        public virtual void OnToolbarOpen()
        {
            this.LoadRPA("");
            return;
        }

        public virtual void OnToolbarPrevPage()
        {
            int pageCount = (int)VulcanRTFuncs.Functions.ALen(aPages);
            int pageNo = 0;
            rpAViewerPage page = (rpAViewerPage)aPages.__GetElement(0).ToObject();
            // The view goes back by the number of windows: with pages 5 and 6 shown, the new start
            // is 3.
            pageNo = page.nPageNo - pageCount;
            this.GetMetaPages(pageNo);
            return;
        }

        public virtual void OnToolbarPrint()
        {
            rpAPrintServer printServer = new rpAPrintServer();
            oPrinter.PrintServer = printServer;
            // Printing happens only if the user confirms the print dialog. Cleanup runs either
            // way.
            if ((printServer.InitParams(this, oPrinter, cRptTitle)) && (oPrinter.ShowPrintDlg()))
            {
                oPrinter.Print();
                this._WaitForPrinter();
            }
            printServer.Destroy();
            oPrinter.PrintServer = null;
            return;
        }

        public virtual void OnToolbarSinglePage()
        {
            // Removes the same windows and bars as double-page but adds none back. The remaining
            // window keeps its page, so no pages are reloaded.
            uint count = VulcanRTFuncs.Functions.ALen(aPages);
            for (uint index = 2; index <= count; index++)
            {
                rpAViewerPage page = (rpAViewerPage)aPages.__GetElement((int)index - 1).ToObject();
                page.Hide();
                page.EndWindow();
            }
            VulcanRTFuncs.Functions.ASize(aPages, 1u);
            count = VulcanRTFuncs.Functions.ALen(aSplitBars);
            for (uint index = 1; index <= count; index++)
            {
                cVerticalSplitBar splitBar = (cVerticalSplitBar)aSplitBars.__GetElement((int)index - 1).ToObject();
                splitBar.Hide();
                splitBar.EndWindow();
            }
            VulcanRTFuncs.Functions.ASize(aSplitBars, 0u);
            this.CalcPageSizes();
            this.EnableToolBarButtons();
            return;
        }

        public virtual void OnToolbarSplitbarLock()
        {
            // Reads the lock item's check state, which Menu_PageAutoSize flips before calling
            // here. Bars are draggable only while it is unchecked.
            bool locked = (oRPAToolbar == null) || oRPAToolbar.IsChecked(10009u);
            uint count = VulcanRTFuncs.Functions.ALen(aSplitBars);
            for (uint index = 1; index <= count; index++)
            {
                cVerticalSplitBar splitBar = (cVerticalSplitBar)aSplitBars.__GetElement((int)index - 1).ToObject();
                splitBar.Enabled = !locked;
            }
            this.CalcPageSizes();
            return;
        }

        /// <summary>The printer prints (or exports) from its window's timer: its messages are handled until that
        /// window ends, so that the print server stays while the pages are printed.</summary>
        protected virtual void _WaitForPrinter()
        {
            // Polls every 10 ms and handles pending events in between, so the printer's window
            // timer can run until PrintWindow is gone.
            while (oPrinter.PrintWindow != null)
            {
                CalvaVex_Classmate_Gui.Functions.GetAppObject().ExecWhileEvents();
                System.Threading.Thread.Sleep(10);
            }
        }

        public virtual rpPrinter Printer
        {
            get
            {
                return oPrinter;
            }
        }


    }
}
