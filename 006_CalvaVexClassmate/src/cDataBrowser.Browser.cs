using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using static VulcanRTFuncs.Functions;
using static VeltaTro.Functions;
using static CalvaVex_Classmate_Gui.Functions;

namespace CalvaVex.Classmate
{
	/// <summary>The part of cDataBrowser that creates the control with its header and option button, gives
	/// the cells' boxes, draws the cached rows through GDI and moves to the cell that a click hits.</summary>
	public partial class cDataBrowser
	{
		private const uint ID_HEADER = 4098u;			// Child ids: 4096 is the cell editor, 4097 the external editor
		private const uint ID_EXTEDITOPTBTN = 4099u;
		private const uint ETO_OPAQUE = 0x0002u;
		private const uint ETO_CLIPPED = 0x0004u;
		private const uint WS_VISIBLE = 0x10000000u;
		private const uint WS_CLIPCHILDREN = 0x02000000u;
		private const uint WS_VSCROLL = 0x00200000u;
		private const uint WS_HSCROLL = 0x00100000u;
		private const uint WS_TABSTOP = 0x00010000u;
		private const int COLOR_WINDOW = 5;
		private const int COLOR_WINDOWTEXT = 8;
		private const uint SWP_NOZORDER = 0x0004u;
		private const uint SWP_NOACTIVATE = 0x0010u;
		private const int ANSI_VAR_FONT = 12;
		private const int HDF_CENTER = 2;
		private const uint HDS_BUTTONS = 0x0002u;

		public unsafe cDataBrowser(cWindow oOwner, uint nId, cPoint oPoint, cDimension oDimension)
			: base(oOwner, nId, oPoint, oDimension, (uint)(WS_CHILD | WS_VISIBLE | WS_BORDER | WS_TABSTOP | WS_VSCROLL | WS_HSCROLL | WS_CLIPCHILDREN))
		{
			aColumns = new __Array();
			aCache = new __Array();
			nLastColumn = -1;
			nLastRow = -1;
			nLastDataRow = -1;
			nEditCol = -1;
			nDataSourceRows = -1;
			lBOF = true;
			lBOFDisplayed = true;

			oTextColor = new cColor(GetSysColor(COLOR_WINDOWTEXT));
			oHiLiteBKColor = new cColor(GetSysColor(COLOR_HIGHLIGHT));
			oHiLiteTextColor = new cColor(GetSysColor(COLOR_HIGHLIGHTTEXT));
			oNFBKColor = new cColor(GetSysColor(COLOR_BTNFACE));
			oNFTextColor = new cColor(GetSysColor(COLOR_BTNTEXT));
			oGridPen = new cPen(new cColor(GetSysColor(COLOR_BTNFACE)));
			oDrawInfo = new cDataBrowserDrawCellInfo();
			oFont = new cFont(ANSI_VAR_FONT);

			nHdrHeight = CalcTextHeight((void*)hWnd, "TEST", oFont) + 6;
			oHdr = new cHeaderControl(this, ID_HEADER, new cPoint(0, 0), new cDimension(CanvasArea.Right, nHdrHeight), "",
									 (uint)(WS_CHILD | WS_VISIBLE | HDS_BUTTONS));
			oHdr.Font = oFont;
			oHdr.Show(SW_SHOWNORMAL);

			oExtEditOptBtn = new cSpeedButton(this, ID_EXTEDITOPTBTN, new cPoint(0, 0), new cDimension(16, 16));
			oExtEditOptBtn.Hide();
			// The option button's icons for the external editors (no art is shipped: blank icons)
			oListIcon = new cIcon(new cResourceID("CMDBLISTICON"));
			oPopupIcon = new cIcon(new cResourceID("CMDBPOPUPICON"));
			oLogicIcon = new cIcon(new cResourceID("CMDBLOGICICON"));
			oSpinnerIcon = new cIcon(new cResourceID("CMDBSPINNERICON"));

			EnableVerticalScrollBar(true);
			EnableHorizontalScrollBar(true);
			Font = oFont;		// Row height, visible rows and the cache
			_InitHorzScrollBar();
		}

		/// <summary>The box of a cell in the control's canvas (row 0 is the first visible row), or NULL_OBJECT.</summary>
		public virtual unsafe cBoundingBox GetCellBoundingBox(int nRow, int nCol)
		{
			_winRECT sRect;

			if (nRow < 0 || nCol < 0 || nCol > nLastColumn || !_GetCellRect(&sRect, nRow, nCol))
			{
				return null;
			}
			return new cBoundingBox(new cPoint(sRect.left, sRect.top),
									new cDimension(sRect.right - sRect.left, sRect.bottom - sRect.top));
		}

		/// <summary>The first column that is at least partly visible, or -1.</summary>
		public virtual int FirstVisibleColumnNo
		{
			get
			{
				for (int i = 0; i <= nLastColumn; ++i)
				{
					cBoundingBox oBB = GetCellBoundingBox(0, i);
					if (oBB != null && oBB.Right > 0)
					{
						return i;
					}
				}
				return -1;
			}
		}

		/// <summary>The last column that is at least partly visible, or -1.</summary>
		public virtual int LastVisibleColumnNo
		{
			get
			{
				int nRight = CanvasArea.Right;
				for (int i = nLastColumn; i >= 0; --i)
				{
					cBoundingBox oBB = GetCellBoundingBox(0, i);
					if (oBB != null && oBB.Left < nRight)
					{
						return i;
					}
				}
				return -1;
			}
		}

		/// <summary>Puts the external editor's option button at the right end of the current cell.</summary>
		public virtual unsafe void _ExtEditSetColOptControlPos()
		{
			cBoundingBox oBB;

			if (oExtEditOptBtn == null || lRowSelect || nCurrentColumn > nLastColumn ||
				(oBB = GetCellBoundingBox(nCurrentRow, nCurrentColumn)) == null)
			{
				return;
			}
			SetWindowPos(oExtEditOptBtn.Handle(), null, oBB.Right - oBB.Height, oBB.Top,
						 oBB.Height, oBB.Height, SWP_NOZORDER | SWP_NOACTIVATE);
		}

		public override unsafe int OnPaint(cEvent oEvent)
		{
			_winPAINTSTRUCT sPS;
			void* hDC = BeginPaint((void*)hWnd, &sPS);
			_Draw(hDC);
			EndPaint((void*)hWnd, &sPS);
			return 0;
		}

		/// <summary>Draws the cached rows cell by cell, the grid lines and the empty space below.</summary>
		public virtual unsafe void _Draw(void* hDC)
		{
			_winRECT sRect;
			_winRECT sRest;
			cBoundingBox oCanvasBB = CanvasArea;
			uint nWindowColor = GetSysColor(COLOR_WINDOW);
			void* hOldFont = SelectObject(hDC, (void*)(IntPtr)oFont.Handle());
			int nBottom = nHdrHeight;

			for (int nRow = 0; nRow <= nLastDataRow && nRow <= nLastRow; ++nRow)
			{
				for (int nCol = 0; nCol <= nLastColumn; ++nCol)
				{
					if (!_GetCellRect(&sRect, nRow, nCol) || sRect.right < 0 || sRect.left > oCanvasBB.Right)
					{
						continue;
					}
					bool lCurrent = nRow == nCurrentRow && (lRowSelect || nCol == nCurrentColumn);
					oDrawInfo.DataBrowser = this;
					oDrawInfo.BrowserColumn = (cDataBrowserColumn)aColumns[nCol];
					oDrawInfo.HasFocus = lHaveFocus;
					oDrawInfo.RowNo = nRow;
					oDrawInfo.ColumnNo = nCol;
					oDrawInfo.hDC = hDC;
					oDrawInfo.TextValue = (string)aCache[nRow, nCol];
					oDrawInfo.RecNo = (int)aCache[nRow, nLastColumn + 1];
					oDrawInfo.Deleted = (bool)aCache[nRow, nLastColumn + 2];
					oDrawInfo.TextColor = !lCurrent ? oTextColor : (lHaveFocus ? oHiLiteTextColor : oNFTextColor);
					oDrawInfo.TextBackGroundColor = !lCurrent ? new cColor(nWindowColor) : (lHaveFocus ? oHiLiteBKColor : oNFBKColor);
					oDrawInfo.TextAlignment = (int)oDrawInfo.BrowserColumn.Alignment;
					oDrawInfo.Font = oFont;
					oDrawInfo.Rect = &sRect;
					_DrawCell(oDrawInfo);
				}
				nBottom = nHdrHeight + (nRow + 1) * nRowHeight;
			}

			// The space below the rows and right of the columns
			SetBkColor(hDC, nWindowColor);
			sRest.left = 0;
			sRest.top = nBottom;
			sRest.right = oCanvasBB.Right;
			sRest.bottom = oCanvasBB.Bottom;
			ExtTextOut(hDC, 0, 0, ETO_OPAQUE, &sRest, IntPtr.Zero, 0, null);
			if (nLastColumn >= 0 && _GetCellRect(&sRect, 0, nLastColumn) && sRect.right < oCanvasBB.Right)
			{
				sRest.left = sRect.right;
				sRest.top = nHdrHeight;
				sRest.bottom = nBottom;
				ExtTextOut(hDC, 0, 0, ETO_OPAQUE, &sRest, IntPtr.Zero, 0, null);
			}

			// Grid lines: under each row and right of each column
			void* hOldPen = SelectObject(hDC, (void*)(IntPtr)oGridPen.Handle());
			int nRight = nLastColumn >= 0 && _GetCellRect(&sRect, 0, nLastColumn) ? sRect.right : 0;
			for (int nRow = 0; nRow <= nLastDataRow && nRow <= nLastRow; ++nRow)
			{
				int nY = nHdrHeight + (nRow + 1) * nRowHeight - 1;
				MoveToEx(hDC, 0, nY, null);
				LineTo(hDC, nRight, nY);
			}
			for (int nCol = 0; nCol <= nLastColumn; ++nCol)
			{
				if (_GetCellRect(&sRect, 0, nCol))
				{
					MoveToEx(hDC, sRect.right - 1, nHdrHeight, null);
					LineTo(hDC, sRect.right - 1, nBottom);
				}
			}
			SelectObject(hDC, hOldPen);
			SelectObject(hDC, hOldFont);
		}

		/// <summary>Draws one cell: its background, and its text aligned as the column says.</summary>
		public virtual unsafe void _DrawCell(cDataBrowserDrawCellInfo oInfo)
		{
			_winRECT* pRect = oInfo.Rect;
			_winSIZE sSize;
			string cText = oInfo.TextValue;
			IntPtr pszText = Marshal.StringToHGlobalAnsi(cText);
			int nX;

			SetTextColor(oInfo.hDC, oInfo.TextColor.ColorRef);
			SetBkColor(oInfo.hDC, oInfo.TextBackGroundColor.ColorRef);
			GetTextExtentPoint32(oInfo.hDC, pszText, cText.Length, &sSize);
			if (oInfo.TextAlignment == HDF_RIGHT)
			{
				nX = pRect->right - 3 - sSize.cx;
			}
			else if (oInfo.TextAlignment == HDF_CENTER)
			{
				nX = (pRect->left + pRect->right - sSize.cx) / 2;
			}
			else
			{
				nX = pRect->left + 2;
			}
			ExtTextOut(oInfo.hDC, nX, pRect->top + (pRect->bottom - pRect->top - sSize.cy) / 2,
					   ETO_OPAQUE | ETO_CLIPPED, pRect, pszText, (uint)cText.Length, null);
			Marshal.FreeHGlobal(pszText);
		}

		/// <summary>A column was resized or moved in the header: the cells follow it.</summary>
		public override int OnHeaderControlItemChange(cHeaderControlItemChangeEvent oEvent)
		{
			Repaint();
			_InitHorzScrollBar();
			_ExtEditSetColOptControlPos();
			return 0;
		}

		/// <summary>A click makes the cell under the mouse the current one.</summary>
		public override int OnMouseButtonDown(cMouseEvent oEvent)
		{
			int nRet = base.OnMouseButtonDown(oEvent);
			int nRow, nCol;

			if (_CellFromPoint(oEvent.Position, out nRow, out nCol))
			{
				if (nRow != nCurrentRow)
				{
					Skip(nRow - nCurrentRow);
				}
				if (!lRowSelect && nCol != nCurrentColumn)
				{
					ColumnNo = nCol;
				}
			}
			return nRet;
		}

		/// <summary>A double click on a cell edits it (with the column's external editor where it has one).</summary>
		public override int OnMouseButtonDoubleClick(cMouseEvent oEvent)
		{
			int nRow, nCol;

			if (_CellFromPoint(oEvent.Position, out nRow, out nCol) && nRow == nCurrentRow && nCol == nCurrentColumn)
			{
				if (((cDataBrowserColumn)aColumns[nCol]).ExtEditMode > EXTEDIT_NONE)
				{
					ExtEditBegin();
				}
				else
				{
					EditBegin();
				}
			}
			return 0;
		}

		/// <summary>The row and column of the data cell that holds a point of the canvas.</summary>
		public virtual unsafe bool _CellFromPoint(cPoint oPoint, out int nRow, out int nCol)
		{
			_winRECT sRect;

			nRow = -1;
			nCol = -1;
			if (oPoint.Y < nHdrHeight || nRowHeight <= 0)
			{
				return false;
			}
			nRow = (oPoint.Y - nHdrHeight) / nRowHeight;
			if (nRow > nLastDataRow || nRow > nLastRow)
			{
				return false;
			}
			for (int i = 0; i <= nLastColumn; ++i)
			{
				if (_GetCellRect(&sRect, nRow, i) && oPoint.X >= sRect.left && oPoint.X < sRect.right)
				{
					nCol = i;
					return true;
				}
			}
			return false;
		}
	}
}
