/*
 * Shows a scrollable grid of records from an IDataServer, keeping one screenful of rows in aCache
 * as display strings plus each row's record number and delete flag. Navigation (Skip, PageUp,
 * PageDown, GoTop, GoBottom, Refresh) moves the server cursor, reloads or rotates cache rows, and
 * leaves the cursor on the record of the current row. It then updates the BOF/EOF flags and scroll
 * bars, repaints, and notifies the parent through _FireEvent. Editing runs from EditBegin or
 * ExtEditBegin, which create an editor and ask the parent whether to proceed, to EditEnd, which
 * asks the parent whether to save, writes through SetColumnData and tears the editor down. Most
 * state-changing calls first call EditEnd and give up when it returns false. Columns are held
 * twice, as descriptors in aColumns and as items in the header control oHdr, and the two lists are
 * kept index-aligned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Vulcan;
using Vulcan.VO;
using static VulcanRTFuncs.Functions;
using static VeltaTro.Functions;
using static CalvaVex_Classmate_Gui.Functions;

namespace CalvaVex.Classmate
{
	/// <summary>DataBrowser control class.<br/>
	/// </summary>
	public partial class cDataBrowser : cCustomControl
	{
		// Event numbers passed to _FireEvent
		private const int EVENT_CELLSELECTIONCHANGE = 0;
		private const int EVENT_CELLEDIT = 1;
		private const int EVENT_ROWAPPEND = 2;
		private const int EVENT_ROWDELETE = 3;
		private const int EVENT_COLUMNCLICK = 4;
		private const int EVENT_KEYDOWN = 5;
		
		/// <summary>
		/// Results the parent's cell edit handler returns. EditBegin and ExtEditBegin proceed only
		/// on EVENT_PROCEED; EditEnd saves on EVENT_SAVE, refocuses on EVENT_KEEPEDITING and
		/// discards the edit on any other value.
		/// </summary>
		private const int EVENT_PROCEED = 0;		// Cell edit begin: go ahead with the editor
		private const int EVENT_SAVE = 1;			// Cell edit end: store the edited value
		private const int EVENT_KEEPEDITING = 2;	// Cell edit end: give the focus back to the editor
		
		// External editor modes
		private const int EXTEDIT_NONE = 0;
		/// <summary>
		/// Values 1 to 4 name the external editor a column asks for. EXTEDIT_NONE (zero) means the
		/// column gets no option button, because _ExtEditShowColOptControl shows it only for modes
		/// above zero.
		/// </summary>
		private const int EXTEDIT_LIST = 1;
		private const int EXTEDIT_LOGIC = 2;
		private const int EXTEDIT_POPUP = 3;
		private const int EXTEDIT_SPIN = 4;
		
		/// <summary>
		/// Divides pixels per inch to give the horizontal scroll step. At 96 pixels per inch each
		/// step is 24 pixels, so page scrolling (one inch) moves four steps.
		/// </summary>
		private const int SCROLL_RATE = 4;		// Horizontal scroll increments per inch
		
		// Usual types
		private const int TYPE_LONG = 1;
		private const int TYPE_DATE = 2;
		private const int TYPE_FLOAT = 3;
		private const int TYPE_STRING = 7;
		private const int TYPE_LOGIC = 8;
		
		// List view label edit notifications
		private const uint NOTIFY_BEGINLABELEDIT = 0xFFFFFF97;
		private const uint NOTIFY_ENDLABELEDIT = 0xFFFFFF96;
		
		/// <summary>
		/// Static, so it is shared by every browser instance: while one browser is inside EditEnd,
		/// EditEnd on any browser returns true at once.
		/// </summary>
		private static bool lInEditEnd;			// Guards EditEnd against recursive calls
		
		protected cHeaderControl oHdr;				// Header control
		protected cSpeedButton oExtEditOptBtn;			// External editor option button
		protected cIcon oListIcon;					// List icon
		protected cIcon oPopupIcon;				// Popup icon
		protected cIcon oLogicIcon;				// Logic icon
		protected cIcon oSpinnerIcon;				// Spinner icon
		/// <summary>
		/// Set for the inline editor and also for the text box of a spin editor; when both this and
		/// oExtEditControl are null no edit is in progress.
		/// </summary>
		protected cGridEdit oEdit;				// Cell edit control, or NIL
		protected cControl oExtEditControl;			// External edit control, or NULL_OBJECT
		/// <summary>
		/// For popup and logic modes this can be set while oExtEditControl is still null, during
		/// the parent's edit event; ExtEditBegin resets it if the parent created no control.
		/// </summary>
		protected int nExtEditMode;				// Mode of current external editor
		protected int nEditCol;					// Column currently being edited
		protected int nHdrHeight;					// Height of header control in Pixels
		protected int nHorzScroll;				// Current horizontal scroll amount in Pixels
		
		protected IDataServer oServer;				// The external server object that provides the data we display
		// If this value is NIL, then there is no data source
		
		protected __Array aCache;					// Array of cached data and I.D strings
		
		//	Note:  Each row in the cache includes all column data (converted to a string),
		//		the record number and the delete status.
		
		protected bool lNeedCacheInit;			// Whether the cache needs to be initialized
		
		protected int nRowHeight;			// Height of rows in Pixels
		
		/// <summary>
		/// Index within the visible window, not a record number. Navigation methods leave the
		/// server cursor on the record shown in this row.
		/// </summary>
		protected int nCurrentRow;			// The current row --- 0 is the first visible row
		protected int nLastRow;				// Last data row	( zero relative )
		
		/// <summary>
		/// Below nLastRow when the data ran out before the window was full, and -1 when no row is
		/// loaded.
		/// </summary>
		protected int nLastDataRow;			// The last row in the cache that has valid data
		
		protected int nCurrentColumn;		// The current column --- 0 is the first column
		protected int nLastColumn;			// Last data column	( zero relative )
		
		protected __Array aColumns;			// Array of cDataBrowserColumn objects
		
		/// <summary>
		/// True when the current row holds the first record; the end-of-file flag below is the
		/// matching state for the last record.
		/// </summary>
		protected bool lBOF;				// Whether we are at the beginning-of-file
		protected bool lEOF;				// Whether we are at the end-of-file
		
		/// <summary>
		/// True when the first record sits in cache row 0, whether or not it is the current row.
		/// _RefreshCache derives lBOF from this and nCurrentRow == 0.
		/// </summary>
		protected bool lBOFDisplayed;		// Whether we have displayed the BOF row
		protected bool lEOFDisplayed;		// Whether we have displayed the EOF row
		
		protected cColor oTextColor;			// Text color of control
		protected cColor oHiLiteBKColor;		// Hilighted background color	( when focus )
		protected cColor oHiLiteTextColor;	// Hilighted text color		( when focus )
		
		protected cColor oNFBKColor;			// Non-focused Hilighted background color
		protected cColor oNFTextColor;		// Non-focused Hilighted text color
		
		protected cFont oFont;
		
		protected cPen oGridPen;
		
		protected cDataBrowserDrawCellInfo oDrawInfo;	// Holds info about cell being drawn
		
		protected bool lRowSelect;				// Whether we do entire row style selection
		
		public bool EnableVScrollBarTracking;	// Enables row-based tracking for the vertical scroll bar
		
		/// <summary>
		/// Written by _GetVertScrollRange; positive only when tracking is enabled and the server
		/// reports two or more rows. Thumb tracking and scroll position arithmetic run only while
		/// it is positive.
		/// </summary>
		protected int nDataSourceRows;			// Number of rows in data source --- -1 = unknown
		
		
		/// <summary>
		/// Position of the current row in the visible window (0 is the top row), not the record
		/// number; use RecNo for that.
		/// </summary>
		public virtual int CurrentRowNo
		{
			get
			{
				return nCurrentRow;
			}
		}
		
		
		
		public virtual cPen GridPen
		{
			get
			{
				return oGridPen;
			}
			set
			{
				oGridPen = value;
				Repaint();
			}
		}
		
		
		/// <summary>
		/// The result of ExtEditBegin is discarded; the caller always gets this browser back as a
		/// __Usual.
		/// </summary>
		public virtual __Usual _ExtEditBegin()
		{
			__Usual result = this;
			ExtEditBegin();
			return result;
		}
		
		
		/// <summary>
		/// The button shows only with cell (not row) selection, a current cell inside the visible
		/// grid, a column whose ExtEditMode is above zero and no editor of any kind active.
		/// </summary>
		public virtual void _ExtEditShowColOptControl()	// Makes the option button visisble if necessary
		{
			cDataBrowserColumn oDataCol;
			
			if (lRowSelect ||
				nCurrentRow > nLastRow ||
				nCurrentColumn > nLastColumn)
			{
				oExtEditOptBtn.Hide();
				return;
			}
			
			oDataCol = (cDataBrowserColumn)aColumns[nCurrentColumn];
			if (oDataCol.ExtEditMode > 0 &&
				oEdit == null && oExtEditControl == null)
			{
				oExtEditOptBtn.Show(SW_SHOW);
				return;
			}
			
			oExtEditOptBtn.Hide();
		}

		
		/// <summary>
		/// Reads the delete flag cached for the current row when the row was loaded, not the live
		/// server flag. Returns false when there are no columns or rows.
		/// </summary>
		public virtual bool Deleted
		{
			get
			{
				if (nLastColumn < 0 ||
					nLastRow < 0 || nCurrentRow < 0)
				{
					return false;
				}
						
				return (bool)aCache[nCurrentRow,nLastColumn+2];
			}
		}
		
		
		/// <summary>
		/// Each cache row has nLastColumn+3 slots: column texts at 0..nLastColumn, the record
		/// number at nLastColumn+1 and the delete flag at nLastColumn+2. With nLastRow 9 and
		/// nLastColumn 2 the array is 10 by 5. With no rows or columns the array is emptied and
		/// lNeedCacheInit keeps its value, so a later load retries the build.
		/// </summary>
		public virtual void _InitCache()
		{
			if (nLastRow >= 0 && nLastColumn >= 0)
			{
				aCache = ArrayNew(nLastRow+1, nLastColumn+2+1); 
				// Add two ---- one for the record number and one for the delete status
				
				lNeedCacheInit = false;
			}
			else
			{
				ASize(aCache, 0);
			}
		}
		
		
		public virtual cControl ExtEditControl
		{
			get
			{
				return oExtEditControl;
			}
		}
		
		
		/// <summary>
		/// Modes outside 1 to 4, including EXTEDIT_NONE, leave the button's current icon in place.
		/// </summary>
		public virtual void _ExtEditSetColOptControlIcon()
		{
			int nMode;
			
			if (lRowSelect ||
				nCurrentRow > nLastRow ||
				nCurrentColumn > nLastColumn)
			{
				return;
			}
			
			var oDataCol = (cDataBrowserColumn)aColumns[nCurrentColumn];
			nMode = oDataCol.ExtEditMode;
			
			if (nMode == EXTEDIT_LIST)
			{
				oExtEditOptBtn.Icon = oListIcon;
			}
			else if (nMode == EXTEDIT_LOGIC)
			{
				oExtEditOptBtn.Icon = oLogicIcon;
			}
			else if (nMode == EXTEDIT_POPUP)
			{
				oExtEditOptBtn.Icon = oPopupIcon;
			}
			else if (nMode == EXTEDIT_SPIN)
			{
				oExtEditOptBtn.Icon = oSpinnerIcon;
			}
		}
		
		
		/// <summary>
		/// RowCount is stored before Abs is taken, and is read only when tracking is enabled.
		/// Without tracking, or with fewer than two rows, the range is 0..4 and nDataSourceRows is
		/// -1, which makes _InitVertScrollBar park the thumb at 2. A RowCount of -150 gives
		/// nDataSourceRows 150 and range 0..149.
		/// </summary>
		public virtual void _GetVertScrollRange()
		{
			if (!EnableVScrollBarTracking ||
				Abs(nDataSourceRows = oServer.RowCount) < 2)
			{
				nDataSourceRows = -1;
				oWinVerScrollBar.Range = new cRange(0,4);
			}
			else
			{
				nDataSourceRows = (int)Abs(nDataSourceRows);
				oWinVerScrollBar.Range = new cRange(0,nDataSourceRows-1);
			}
		}
		
		
		/// <summary>
		/// Routes each event number to the matching parent handler and returns its result. For
		/// append, delete, column click and key down a nonzero result lets the browser carry on;
		/// for cell edit it is one of the EVENT_PROCEED/SAVE/KEEPEDITING codes. Unknown event
		/// numbers give 0.
		/// </summary>
		public virtual int _FireEvent(int nEvent, object oEvent)
		{
			if (nEvent == EVENT_CELLSELECTIONCHANGE)
			{
				return oParent.OnDataBrowserCellSelectionChange((cDataBrowserCellSelectionChangeEvent)oEvent);
			}
			else if (nEvent == EVENT_CELLEDIT)
			{
				return oParent.OnDataBrowserCellEdit((cDataBrowserCellEditEvent)oEvent);
			}
			else if (nEvent == EVENT_ROWAPPEND)
			{
				return oParent.OnDataBrowserRowAppend((cDataBrowserAppendEvent)oEvent);
			}
			else if (nEvent == EVENT_ROWDELETE)
			{
				return oParent.OnDataBrowserRowDelete((cDataBrowserDeleteEvent)oEvent);
			}
			else if (nEvent == EVENT_COLUMNCLICK)
			{
				return oParent.OnDataBrowserColumnClick((cHeaderControlItemClickEvent)oEvent);
			}
			else if (nEvent == EVENT_KEYDOWN)
			{
				return oParent.OnDataBrowserKeyDown((cDataBrowserKeyEvent)oEvent);
			}
			
			return 0;
		}

		
		/// <summary>
		/// Horizontal extent comes from the header item shifted by the pan amount; vertical extent
		/// from the row index. With header height 20 and row height 18, row 3 spans top 74 to
		/// bottom 92. Returns false, with the rectangle left as the header left it, when the header
		/// has no such item.
		/// </summary>
		public virtual unsafe bool _GetCellRect(_winRECT * sRect, int nRow, int nCol)
		{
			if (!oHdr.GetItemRect(nCol, sRect))
			{
				return false;
			}
			
			sRect->left -= nHorzScroll;
			sRect->right -= nHorzScroll;
			
			sRect->top = nHdrHeight+nRow*nRowHeight;
			sRect->bottom = sRect->top+nRowHeight;
			
			return true;
		}
		
		
		/// <summary>
		/// Hides the bar when there are no columns or they fit the canvas. Otherwise the range
		/// counts scroll steps of overflow: columns ending at 1000 on a 600-pixel canvas with
		/// 24-pixel steps give 400/24 = 16.67, rounded to 17, so range 0..17.
		/// </summary>
		public virtual void _InitHorzScrollBar()
		{
			cBoundingBox oBB;
			cBoundingBox oCanvasBB;
			float nScrollWidth;
			int nVScrolls;
			int nHScroll;
			
			if (nLastColumn < 0)
			{
				oWinHorScrollBar.Enabled = false;
				oWinHorScrollBar.Hide();
				return;
			}
			
			oBB = oHdr.GetItemBoundingBox(nLastColumn);		// Full width of data source columns
			oCanvasBB = CanvasArea;					// Width of this control
			if (oBB.Right <= oCanvasBB.Right)
			{
				oWinHorScrollBar.Enabled = false;
				oWinHorScrollBar.Hide();
				return;
			}
			
			nScrollWidth = CalcHPixelsPerInch()/SCROLL_RATE;	// Width of each scroll increment
													// We scroll in quarter-inch increments for efficieny
																// ( and speed )
															
			nVScrolls = (int)Round((float)(oBB.Right-oCanvasBB.Right)/nScrollWidth , 0);		//	So this is where we'll be from
													// our left scroll position	( scroll bar range )
			
			nVScrolls = (int)Max(1, nVScrolls);			
			
			// Rounds the current pan to the nearest step. A partial pan that rounds to 0 is shown
			// as step 1, and one that rounds to the maximum while columns still overflow is shown
			// as max-1, so the thumb sits at an end only when the view really is at that edge.
			nHScroll = (int)Round((float)nHorzScroll/nScrollWidth , 0);
			
			if (nHScroll == 0 && nHorzScroll > 0)
			{
				nHScroll = 1;
			}
			else
			{
				if (nHScroll == nVScrolls && nHorzScroll + oCanvasBB.Right < oBB.Right)
				{
					nHScroll = nVScrolls - 1;
				}
			}
			
			oWinHorScrollBar.Show(SW_SHOWNORMAL);
			oWinHorScrollBar.Enabled = true;
			oWinHorScrollBar.Range = new cRange(0,nVScrolls);
			oWinHorScrollBar.Position = nHScroll;
		}
		
		
		public virtual int RowHeight
		{
			get
			{
				return nRowHeight;
			}
			set
			{
				// Zero or negative heights are ignored, as is any change while an edit refuses to
				// end.
				if (value <= 0 || !EditEnd(false))
				{
					return;
				}
				
				nRowHeight = value;
			
				cBoundingBox oBB;
				
				oBB = CanvasArea;
				// Counts whole rows that fit below the header: canvas height 200, header 20 and
				// row height 18 give 180/18 = 10 rows, so nLastRow 9. Max keeps at least one row
				// when the canvas is smaller than header plus row.
				nLastRow = (oBB.Height-nHdrHeight)/nRowHeight-1;
				nLastRow = (int)Max(0, nLastRow);
				
				if (nCurrentRow > nLastRow)
				{
					nCurrentRow = nLastRow;
				}
			
				// The cache size depends on nLastRow, so it is rebuilt before Refresh reloads its
				// contents.
				_InitCache();
				
				Refresh();
			}
		}
		
		
		/// <summary>
		/// nColumn is zero-based. Removes the header item first and touches aColumns only if that
		/// succeeds, so the two lists stay aligned.
		/// </summary>
		public virtual bool DeleteColumn(uint nColumn)
		{
			if (nColumn > (uint)nLastColumn || !EditEnd(true))
			{
				return false;
			}
			
			if (!oHdr.DeleteItem((int)nColumn))
			{
				return false;
			}
			
			// ADel takes a one-based index and leaves a vacant last slot, which ASize then trims.
			ADel(aColumns, nColumn+1);
			ASize(aColumns, ALen(aColumns)-1);
			
			--nLastColumn;
			
			// The cache width depends on nLastColumn, so it is rebuilt on the next row load rather
			// than here.
			lNeedCacheInit = true;
			
			_InitHorzScrollBar();
			_ExtEditSetColOptControlPos();
			
			Repaint();
			
			return true;
		}
		
		
		/// <summary>
		/// At BOF the thumb goes to the top and the bar is disabled if EOF also holds, meaning
		/// every record fits. At EOF it goes to the maximum. When the row count is unknown and
		/// neither end is reached it is set to 2, the middle of the 0..4 range, so both directions
		/// stay available. With a known count in the middle nothing changes and callers keep the
		/// position.
		/// </summary>
		public virtual void _InitVertScrollBar()
		{
			if (lBOF)
			{
				oWinVerScrollBar.Position = 0;
				oWinVerScrollBar.Enabled = !lEOF;
			}
			else if (lEOF)
			{
				oWinVerScrollBar.Position = oWinVerScrollBar.Range.Max;
				oWinVerScrollBar.Enabled = true;
			}
			else if (nDataSourceRows < 0)
			{
				oWinVerScrollBar.Position = 2;
				oWinVerScrollBar.Enabled = true;
			}
		}
		
		
		/// <summary>
		/// Copies the server's current record into cache row nRow (zero-based) without moving the
		/// cursor. Each column's field is formatted with AsString when its picture is empty and
		/// with Transform otherwise, and the two trailing slots take the record number and delete
		/// flag.
		/// </summary>
		public virtual void _LoadCacheRow(int nRow)
		{
			int i;
			cDataBrowserColumn oDataCol;
			__Usual xValue;
			string cPicture = "";
			
			if (lNeedCacheInit)
			{
				_InitCache();
			}
			
			++nRow;
			
			for (i = nLastColumn+1; i >= 1; --i)
			{
				oDataCol = (cDataBrowserColumn)aColumns[i - 1];
				xValue = oServer.FieldGet(oDataCol.ServerCol);
				cPicture = oDataCol.Picture;
				if (cPicture == "")
				{
					aCache[nRow - 1,i - 1] = AsString(xValue);
				}
				else
				{
					aCache[nRow - 1,i - 1] = Transform(xValue, cPicture);
				}
			}
			
			aCache[nRow - 1,nLastColumn+1] = oServer.RecNo;
			aCache[nRow - 1,nLastColumn+2] = oServer.Deleted;
		}
		
		
		/// <summary>
		/// Fills rows from row 0 downward starting at the server's current record. If EOF is
		/// reached the cursor is put on the last record, lEOF is set and the index of the last
		/// loaded row is returned: with nLastRow 9 and four records left, rows 0..3 load and 3
		/// comes back. A full block returns nLastRow+1 with the cursor on the record after row
		/// nLastRow.
		/// </summary>
		public virtual int _LoadNextCacheBlock()
		{
			int i;
			
			if (lNeedCacheInit)
			{
				_InitCache();
			}
			
			nLastDataRow = -1;
			lEOF = false;
			lEOFDisplayed = false;
			
			for (i = -1; ++i <= nLastRow; )
			{
				_LoadCacheRow(i);
				nLastDataRow = i;
				
				oServer.Skip(1);
				if (oServer.Eof)
				{
					oServer.GoBottom();
					
					lEOF = true;
					lEOFDisplayed = true;
					
					return i;			// Zero-relative highest number of row read
				}
				
				// Cleared only after a forward step succeeds, so a block whose first record is
				// also the last leaves lBOF as it was.
				lBOF = false;
			}
			
			// The row count is re-read only after a full block.
			_GetVertScrollRange();
			
			return i;
		}
		
		public override int OnKeyChar(cKeyEvent oEvent)
		{
			return 0;
		}
		
		
		/// <summary>
		/// Reads the live field of the record under the server cursor, not the cached text. Returns
		/// false when there is no server or the column is out of range.
		/// </summary>
		public virtual __Usual GetColumnData(uint nBrowserColumn)
		{
			cDataBrowserColumn oDataCol;
			
			if (oServer == null || nBrowserColumn > nLastColumn)
			{
				return false;
			}
			
			oDataCol = (cDataBrowserColumn)aColumns[(int)nBrowserColumn];
			return oServer.FieldGet(oDataCol.ServerCol);
		}
		
		
		public virtual bool GoBottom()
		{
			if (oServer == null || !EditEnd(false))
			{
				return false;
			}
			
			oServer.GoBottom();
			// Backs up one window's worth from the last record. With 100 records and nLastRow 9
			// this reaches record 90 and the Skip(1) below moves to 91, so rows 0..9 show 91..100.
			// Reaching BOF means every record fits, so loading starts at the top.
			oServer.Skip(-(nLastRow+1));
			
			if (oServer.Bof)
			{
				oServer.GoTop();
				lBOFDisplayed = true;
			}
			else
			{
				oServer.Skip(1);
					
				lBOF = false;
				lBOFDisplayed = false;
			}
			
			_LoadNextCacheBlock();
			
			// Loading left the cursor at the bottom already; it is reset here and the current row
			// is set to the last loaded row to match.
			oServer.GoBottom();
			
			lEOF = true;
			lEOFDisplayed = true;
			
			nCurrentRow = nLastDataRow;
			
			_InitVertScrollBar();

			Repaint();
			UpdateWindow();
			
			_ExtEditSetColOptControlPos();
			
			_FireEvent(EVENT_CELLSELECTIONCHANGE,
						new cDataBrowserCellSelectionChangeEvent(this));
			
			return true;
		}
		
		/// <summary>
		/// Fills rows from nLastRow upward, moving the cursor backward. If BOF is reached after
		/// loading row i, the cursor goes to the top and -(nLastRow-i) is returned: with nLastRow 9
		/// and three records, rows 9, 8, 7 load and -2 comes back, rows 0..6 keep old data and
		/// nLastDataRow stays -1. A full block returns nLastRow with the cursor on the record
		/// before row 0.
		/// </summary>
		public virtual int _LoadPriorCacheBlock()
		{
			int i;
			
			if (lNeedCacheInit)
			{
				_InitCache();
			}
			
			nLastDataRow = -1;
			lBOF = false;
			lBOFDisplayed = false;
			
			for (i = nLastRow + 1; --i >= 0; )
			{
				_LoadCacheRow(i);
			
				oServer.Skip(-1);
				if (oServer.Bof)
				{
					oServer.GoTop();

					lBOF = true;
					lBOFDisplayed = true;
				
					return -(nLastRow-i);
				}
				
				lEOF = false;
			}
			
			// Only a full backward block sets nLastDataRow; callers of a short block reload
			// forward.
			nLastDataRow = nLastRow;
			
			_GetVertScrollRange();
			
			return nLastRow;
		}

		
		/// <summary>
		/// A begin-label-edit notification starts the browser's own editor and is not passed to the
		/// base class. An end-label-edit notification ends the edit, as a cancel when the item text
		/// pointer is null, and then goes to the base handler.
		/// </summary>
		public override unsafe int _ProcessNotifyMsg(cControlNotifyEvent oEvent)
		{
			uint nNotifyCode;
			_winLV_DISPINFO* pDispInfo;
			
			nNotifyCode = (uint)oEvent.NotifyCode;
			if (nNotifyCode == NOTIFY_BEGINLABELEDIT)
			{
				EditBegin();
				return 0;
			}
			
			if (nNotifyCode == NOTIFY_ENDLABELEDIT)
			{
				pDispInfo = (_winLV_DISPINFO*)oEvent.lParam;
				EditEnd( (bool)(pDispInfo->item.pszText == null) );
			}
			
			return base._ProcessNotifyMsg(oEvent);
		}
		
		/// <summary>
		/// Rebuilds the window around the server's current record, keeping it at the same row when
		/// possible. Does nothing without a server, rows or columns.
		/// </summary>
		public virtual void _RefreshCache()
		{
			int i;
			
			if (oServer == null || nLastRow < 0 || nLastColumn < 0)
			{
				return;
			}

			// Backs up nCurrentRow+1 records and steps forward one below, a net of nCurrentRow, so
			// loading starts at the record shown in row 0. Hitting BOF after i steps means only i
			// records precede the current one, so the current row becomes i.
			i = 0;
			lBOF = false;
			lBOFDisplayed = false;
			while (i <= nCurrentRow)
			{
				oServer.Skip(-1);
				if (oServer.Bof)
				{
					oServer.GoTop();
					nCurrentRow = i;

					lBOF = true;
					lBOFDisplayed = true;
					
					break;
				}

				++i;
			}
			
			if (!lBOF)
			{
				oServer.Skip(1);
			}

			// i is the index of the last row loaded, or nLastRow+1 when the block was full.
			i = _LoadNextCacheBlock();
			
			// A short forward block with the first record not shown means the window started too
			// low. The window is refilled backward from the last record so the data ends in the
			// last row.
			if (nLastDataRow < nLastRow && !lBOFDisplayed)
			{
				// Fewer records than rows: the backward load left the cursor at the top, so rows
				// are reloaded from the top and the current row shifts up by the rows that gained
				// data, then the cursor is moved back onto it.
				if (_LoadPriorCacheBlock() < 0)
				{
					_LoadNextCacheBlock();
					nCurrentRow -= (i-nLastDataRow);
					
					oServer.Skip(-(nLastDataRow-nCurrentRow));
				}
				else
				{
					// Full backward block: the data moved down by nLastRow-i rows. With nLastRow
					// 9, i 2 and current row 2 the current row becomes 9, and skipping 10 from the
					// record before row 0 lands on it.
					nCurrentRow += nLastRow-i;
					oServer.Skip(nCurrentRow+1);
				}
			}
			else
			{
				// After a full forward block the cursor is nLastRow+1-nCurrentRow records past the
				// current row, and after a short one it is on the last record; this moves it back
				// to the current row.
				if (nCurrentRow-i < 0)
				{
					oServer.Skip(nCurrentRow-i);
				}
			}
			
			if (nCurrentRow > nLastDataRow)
			{
				nCurrentRow = nLastDataRow;
			}
			
			// The flags are recomputed for the final current row, since the loads above set them
			// for the block edges.
			lBOF = (nCurrentRow == 0 && lBOFDisplayed);
			lEOF = (nCurrentRow == nLastDataRow && lEOFDisplayed);
		}

		
		/// <summary>
		/// Returns the header index of the new column, or -1 when there is no server, an edit will
		/// not end or the header rejects the item.
		/// </summary>
		public virtual unsafe int AddColumn(cDataBrowserColumn oColumn)
		{
			
			if (oServer == null || !EditEnd(false))
			{
				return -1;
			}
			
			int nWidthInChars;
			
			// The browser keeps its own copy, so later changes to the caller's descriptor do not
			// reach the grid.
			oColumn = oColumn.Clone();
			oColumn.Position = -1;
			
			// A negative size asks for automatic width: the larger of the caption plus "AA" in the
			// header font and field width + 2 letter A's (at most 50) in the grid font. A field of
			// width 10 is measured as 12 A's.
			if (oColumn.Size < 0)
			{
				nWidthInChars = (int)Min(50, oServer.FieldWidth(oColumn.ServerCol)+2);
			
				oColumn.Size = (int)CalcTextWidth((void*)hWnd, oColumn.Caption + "AA",
												  oHdr.Font);
			
				oColumn.Size = (int)
					Max(oColumn.Size,
						CalcTextWidth((void*)hWnd, Replicate("A", (uint)nWidthInChars),
									   oFont));
			
			}
			
			int nN = oHdr.AddItem(oColumn);
			
			// aColumns grows only when the header accepted the item, and nLastColumn is taken from
			// its length, which keeps both lists index-aligned.
			if (nN > -1)
			{
				AAdd(aColumns, (__Usual)oColumn);
				nLastColumn = (int)(ALen(aColumns)-1);
				
				lNeedCacheInit = true;
			
				_InitHorzScrollBar();
				Repaint();
			
				_ExtEditSetColOptControlIcon();
				_ExtEditSetColOptControlPos();
				_ExtEditShowColOptControl();
			}
			return nN;
		}
		
		/// <summary>
		/// Returns the descriptor held in aColumns itself, or null past the last column.
		/// </summary>
		public virtual cDataBrowserColumn GetColumn(uint nColumn)
		{
			if (nColumn > nLastColumn)
			{
				return null;
			}
			
			return (cDataBrowserColumn)aColumns[(int)nColumn];
		}
		
		
		/// <summary>
		/// Loading moves the cursor down the block, so it is reset to the first record to match
		/// current row 0.
		/// </summary>
		public virtual bool GoTop()
		{
			if (oServer == null || !EditEnd(false))
			{
				return false;
			}
			
			oServer.GoTop();
			_LoadNextCacheBlock();
			oServer.GoTop();
			
			lBOF = true;
			lBOFDisplayed = true;
			
			// Replaces the flag set by loading: the current row 0 is the end only when a single
			// record was loaded.
			lEOF = (nLastDataRow == 0);
			
			nCurrentRow = (int)0;
			
			_InitVertScrollBar();
			
			Repaint();
			UpdateWindow();
			
			_ExtEditSetColOptControlPos();
			
			_FireEvent(EVENT_CELLSELECTIONCHANGE,
						new cDataBrowserCellSelectionChangeEvent(this));
			
			return true;
		}
		
		
		/// <summary>
		/// Not available in row-select mode. The parent's append handler must return nonzero; after
		/// the record is appended and unlocked, Refresh rebuilds the window around it as the
		/// current record.
		/// </summary>
		public virtual bool Append()
		{
			
			if (oServer == null || lRowSelect || !EditEnd(false))
			{
				return false;
			}
			
			if (_FireEvent(EVENT_ROWAPPEND,
							new cDataBrowserAppendEvent(this))!=0)
			{
				if (oServer.Append(true))
				{
					oServer.Unlock();
					oServer.Skip(0);
					
					Refresh();
				
					return true;
				}
			}
			return false;
		}
		
		
		/// <summary>
		/// Replaces all columns with one per server field, in field order, then shows the first
		/// record. Returns false without a server or when an edit will not end.
		/// </summary>
		public virtual bool AutoLayout()
		{
			int i, nF;
			cDataBrowserColumn oDataCol;
			
			if (oServer == null || !EditEnd(false))
			{
				return false;
			}
			
			SuspendRedraw(true);
			
			DeleteAllColumns();
			
			nF = (int)oServer.FCount;
			
			// One descriptor is reused for every field; this works because AddColumn stores a
			// clone.
			oDataCol = new cDataBrowserColumn();
			
			for (i = 0; ++i <= nF; )
			{
				oDataCol.Caption = Proper(oServer.FieldName((uint)i));
				oDataCol.DataType = oServer.FieldTypeUsual((uint)i);
				oDataCol.Size = -1;
				oDataCol.Position = -1;
				oDataCol.ServerCol = (uint)i;
				oDataCol.Picture = "";
				oDataCol.ExtEditMode = EXTEDIT_NONE;
				
				if (oDataCol.DataType == TYPE_LONG || oDataCol.DataType == TYPE_FLOAT)
				{
					oDataCol.Alignment = (uint)HDF_RIGHT;
				}
				else
				{
					oDataCol.Alignment = (uint)HDF_LEFT;
				}
				
				AddColumn(oDataCol);
			}

			SuspendRedraw(false);

			oHdr.Repaint();
			
			GoTop();
			
			return true;
		}
		
		
		public virtual cSpeedButton ExtEditOptionButton
		{
			get
			{
				return oExtEditOptBtn;
			}
		}
		
		
		public virtual bool BOF
		{
			get
			{
				return lBOF;
			}
		}
		
		
		public virtual bool BOFDisplayed
		{
			get
			{
				return lBOFDisplayed;
			}
		}
		
		
		/// <summary>
		/// In row-select mode the box is widened to the whole row, from the left edge of the
		/// scrolled content out to 32000 pixels. Can be null when the header has no rectangle for
		/// the cell, and the widening is skipped then.
		/// </summary>
		public virtual cBoundingBox CurrentCellBoundingBox
		{
			get
			{
				cBoundingBox oBB;
				
				oBB = GetCellBoundingBox(nCurrentRow, nCurrentColumn);
				if (lRowSelect && oBB != null)
				{
					oBB.Left = -nHorzScroll;
					oBB.Right = 32000 - nHorzScroll;
				}
				return oBB;
			}
		}
		
		
		/// <summary>
		/// Setting the font sizes rows to the text height plus 2 through RowHeight, which also ends
		/// edits and resizes the cache. If RowHeight rejects the change the font is still replaced.
		/// </summary>
		public virtual unsafe cFont Font
		{
			get
			{
				return oFont;
			}
			set
			{
				oFont = value;
				RowHeight = CalcTextHeight((void*)hWnd, "TEST", oFont) + 2;
			}
		}

		
		/// <summary>
		/// Any pending edit is cancelled, not saved. The parent's delete handler must return
		/// nonzero and the record must lock; returns true only when the server reports the delete
		/// succeeded.
		/// </summary>
		public virtual bool Delete()
		{
			
			if (oServer == null || !EditEnd(true))
			{
				return false;
			}
			
			if (_FireEvent(EVENT_ROWDELETE,
							new cDataBrowserDeleteEvent(this))!=0)
			{
				int i, nDataRow;
				
				if (oServer.RLock())
				{
					bool lDeleted;
				
					lDeleted = oServer.Delete();
					oServer.Unlock();
					
					if (lDeleted)
					{
						// The cursor is moved off and back so it lands on a valid record:
						// forward-then-back at the top, back-then-forward elsewhere, with GoTop or
						// GoBottom when that runs off an end.
						if (lBOF)
						{
							oServer.Skip(1);
							oServer.Skip(-1);
							if (oServer.Bof)
							{
								oServer.GoTop();
							}
						}
						else
						{
							oServer.Skip(-1);
							oServer.Skip(1);
							if (oServer.Eof)
							{
								oServer.GoBottom();
							}
						}
						
						lEOF = false;
						lEOFDisplayed = false;
						// Rows from the current one down are reloaded; i counts successful forward
						// steps so Skip(-i) below returns the cursor to the current row's record.
						nLastDataRow = nCurrentRow-1;
						i = 0;
						
						for (nDataRow = nCurrentRow; nDataRow <= nLastRow; ++nDataRow)
						{
							_LoadCacheRow(nDataRow);
							
							oServer.Skip(1);
							if (oServer.Eof)
							{
								oServer.GoBottom();
								lEOF = true;
								lEOFDisplayed = true;
								break;
							}
							else
							{
								nLastDataRow = nDataRow;
								++i;
							}
						}
						
						if (i > 0)
						{
							oServer.Skip(-i);
						}
						
						// When the data ran out the window is rebuilt around the current record so
						// rows above can fill the gap; otherwise the current row is only clamped
						// to the last loaded row.
						if (lEOF)
						{
							_RefreshCache();
						}
						else if (nCurrentRow > nLastDataRow)
						{
							nCurrentRow = nLastDataRow;
							
							_GetVertScrollRange();
						}
														
						
						_InitVertScrollBar();
						
						Repaint();
						UpdateWindow();
						
						_ExtEditSetColOptControlPos();
						
						_FireEvent(EVENT_CELLSELECTIONCHANGE,
								new cDataBrowserCellSelectionChangeEvent(this));
						
						return true;
					}
				}
			}
			
			return false;
		}
		
		
		/// <summary>
		/// Returns true when no edit is active or the edit was closed, whether saved or discarded,
		/// and false when the parent asked to keep editing. lCancel is passed to the parent in the
		/// edit event; the parent's result decides what happens.
		/// </summary>
		public virtual bool EditEnd(bool lCancel)
		{
			int i;
			
			// No recursive calls
			
			if (lInEditEnd ||
			    oEdit == null && oExtEditControl == null)
			{
				return true;
			}

			lInEditEnd = true;
			
			try
			{
				// Save this to guard against shared library VO/C sharper style
				
				cGridEdit oEditTemp = oEdit;
				// The parent's handler, and SetColumnData's Refresh, run while these fields can be
				// replaced, so local copies keep track of the editor this call is closing.
				cControl oExtTemp = oExtEditControl;
				
				// Save this as well
				
				int nModeTemp = nExtEditMode;
				int nColumnTemp = nEditCol;
				
				// The parent chooses the outcome from the same edit event used to begin the edit,
				// with the end flag set.
				i = _FireEvent(EVENT_CELLEDIT,
							new cDataBrowserCellEditEvent(this, false, lCancel));
				
				if (i == EVENT_SAVE)
				{
					__Usual cValue = __Usual._NIL;
					// The saved value comes from the control matching the mode: the grid edit's
					// value for plain and spin edits, the list box's item value (or item text when
					// that is NIL) for list edits. Other modes write NIL.
					if (nModeTemp == EXTEDIT_NONE)		// If simple controls
					{
						if (oEditTemp != null)
						{
							cValue = oEditTemp.Value;
						}
					}
					else if (nModeTemp == EXTEDIT_LIST)
					{
						if (oExtTemp != null)
						{
							cGridListBox oGridList = (cGridListBox)oExtTemp;
							cValue = oGridList.CurrentItemValue;
							if (IsNil(cValue))
							{
								cValue = oGridList.CurrentItem;
							}
						}
					}
					else if (nModeTemp == EXTEDIT_SPIN)
					{
						if (oEditTemp != null)
						{
							cValue = oEditTemp.Value;
						}
					}
					SetColumnData((uint)nColumnTemp, cValue);
				}
				// Keeping the edit applies only when the parent did not switch editors; the
				// external control gets focus first, otherwise the text box gets focus with all
				// text selected.
				if (i == EVENT_KEEPEDITING &&
					oExtEditControl == oExtTemp && oEdit == oEditTemp)
				{
					if (oExtTemp != null)
					{
						oExtTemp.SetFocus();
					}
					else
					{
						oEditTemp.SetFocus();
					
						oEditTemp.Selection = new cSelection(0,-1);
					}
				
					return false;
				}
				
				i = 0;
				// The fields are cleared only if they still hold the editor being closed, so a new
				// edit started by the parent survives.
				if (oExtEditControl == oExtTemp && oEdit == oEditTemp)
				{
					oEdit = null;
					oExtEditControl = null;
					nExtEditMode = EXTEDIT_NONE;
				
					nEditCol = -1;
				}
				
					
				if (oEditTemp != null)
				{
					cBoundingBox oBB = oEditTemp.WindowArea;
					oEditTemp.EndWindow();
				
					// The repaint box is grown 10 pixels each way to cover the border left by the
					// destroyed editor window.
					oBB.Left -= 10;
					oBB.Top -= 10;
					oBB.Right += 10;
					oBB.Bottom += 10;
				
					RepaintBoundingBox(oBB);
				}
				
				if (oExtTemp != null)
				{
					cBoundingBox oBB = oExtTemp.WindowArea;
					oExtTemp.EndWindow();
				
					oBB.Left -= 10;
					oBB.Top -= 10;
					oBB.Right += 10;
					oBB.Bottom += 10;
				
					RepaintBoundingBox(oBB);
				}

				_ExtEditSetColOptControlPos();
				_ExtEditShowColOptControl();
			
				return (i < 2);
			}
			finally
			{
				lInEditEnd = false;
			}
		}
		
		
		public virtual uint ColumnCount
		{
			get
			{
				return (uint)(nLastColumn+1);
			}
		}
		
		
		/// <summary>
		/// Setting is ignored in row-select mode, for the current column, past the last column or
		/// while an edit will not end.
		/// </summary>
		public virtual int ColumnNo
		{
			get
			{
				return nCurrentColumn;
			}
			set
			{
				if (lRowSelect || !EditEnd(false))
				{
					return;
				}
				
				if (nCurrentColumn == value || value > nLastColumn)
				{
					return;
				}
			
				// The old cell is repainted while nCurrentColumn is -1, so it is redrawn with no
				// column current.
				cBoundingBox oBB = CurrentCellBoundingBox;
				nCurrentColumn = -1;
				RepaintBoundingBox( oBB );
				
				UpdateWindow();
				
				nCurrentColumn = value;
				
				oBB = CurrentCellBoundingBox;
				cBoundingBox oCanvasBB = CanvasArea;
				
				// Chooses a pan that brings the new cell into view. A cell from 500 to 900 on a
				// 600-pixel canvas pans 300. If the left edge would then fall off the canvas, the
				// pan is the cell's left instead: a cell starting at -50 pans -50.
				int nPan = 0;
				if (oBB.Right > oCanvasBB.Right)
				{
					nPan = oBB.Right-oCanvasBB.Right;
				}
				if (oBB.Left-nPan < oCanvasBB.Left)
				{
					nPan = oBB.Left;
				}
				
				if (nPan == 0)
				{
					RepaintBoundingBox( oBB );
				}
				else
				{
					Pan(nPan);
				}
				
				_ExtEditSetColOptControlIcon();
				_ExtEditSetColOptControlPos();
				_ExtEditShowColOptControl();
							
				_FireEvent(EVENT_CELLSELECTIONCHANGE,
							new cDataBrowserCellSelectionChangeEvent(this));
			}
		}

		
		public virtual cColor NonFocusedBKColor
		{
			get
			{
				return oNFBKColor;
			}
			set
			{
				if (value == null)
				{
					value = new cColor(GetSysColor(COLOR_BTNFACE));
				}
				
				oNFBKColor = value;
				
				if (!lHaveFocus)
				{
					RepaintBoundingBox(CurrentCellBoundingBox);
				}
			}
		}
		
	
		/// <summary>
		/// Returns false only when an edit will not end. Resets columns, selection column and pan,
		/// and stretches the empty header across the canvas.
		/// </summary>
		public virtual bool DeleteAllColumns()
		{
			if (!EditEnd(true))
			{
				return false;
			}
			
			nLastColumn = -1;
			nCurrentColumn = 0;
			nHorzScroll = 0;
			
			lNeedCacheInit = true;
			
			ASize(aColumns, 0);
			ASize(aCache, 0);
			
			oHdr.DeleteAllItems();
			
			cBoundingBox oBB = CanvasArea;
			
			{
				oHdr.WindowArea = new cBoundingBox(
					new cPoint(0, 0),
					new cDimension(oBB.Right, nHdrHeight)
				);
			}
			
			_InitHorzScrollBar();
			_ExtEditShowColOptControl();
			
			Repaint();
			UpdateWindow();
			
			return true;
		}
		
		
		/// <summary>
		/// Returns cached text; rows past the last loaded row and columns past the last give an
		/// empty string.
		/// </summary>
		public virtual string GetCellText(uint nRow, uint nCol)
		{
			if (nRow > nLastDataRow || nCol > nLastColumn)
			{
				return "";
			}
			return (string)aCache[(int)nRow,(int)nCol];
		}
		
		
		/// <summary>
		/// Toggles the header's drag-and-drop style bit; aColumns is not reordered here.
		/// </summary>
		public virtual bool EnableColumnPositionChange
		{
			set
			{
				if (oHdr != null)
				{
					uint nStyle;
				
				
					nStyle = oHdr.WindowStyle;
					if (value)
					{
						nStyle |= (uint)HDS_DRAGDROP;
					}
					else
					{
						nStyle &= ~(uint)HDS_DRAGDROP;
					}
				
					oHdr.WindowStyle = nStyle;
				}
			}
		}
		
		
		/// <summary>
		/// Ends child windows and destroys icons before dropping references, then lets the base
		/// class destroy the control.
		/// </summary>
		public override bool Destroy()
		{
			if (oEdit != null)
			{
				oEdit.EndWindow();
			}
			
			if (oExtEditControl != null)
			{
				oExtEditControl.EndWindow();
			}
			
			if (oExtEditOptBtn != null)
			{
				oExtEditOptBtn.EndWindow();
			}
			
			if (oListIcon != null)
			{
				oListIcon.Destroy();
			}
			
			if (oPopupIcon != null)
			{
				oPopupIcon.Destroy();
			}
			
			if (oLogicIcon != null)
			{
				oLogicIcon.Destroy();
			}
			
			if (oSpinnerIcon != null)
			{
				oSpinnerIcon.Destroy();
			}
			
			if (oHdr != null)
			{
				oHdr.EndWindow();
			}
			
			oEdit = null;
			oExtEditControl = null;
			oExtEditOptBtn = null;
			
			oListIcon = null;
			oPopupIcon = null;
			oLogicIcon = null;
			oSpinnerIcon = null;
		
			oHdr = null;

			oServer = null;
			
			ASize(aCache, 0);
			
			ASize(aColumns, 0);
			
			oTextColor = null;
			
			oHiLiteBKColor = null;
			oHiLiteTextColor = null;
			
			oNFBKColor = null;
			oNFTextColor = null;
			
			oFont = null;
			
			oGridPen = null;
			
			oDrawInfo = null;
			
			return base.Destroy();
		}
		
		
		public virtual cGridEdit Edit
		{
			get
			{
				return oEdit;
			}
		}

		
		/// <summary>
		/// Starts inline editing of the current cell in cell-select mode. Returns false on an
		/// invalid cell, when an earlier edit will not end, or when the parent does not return
		/// EVENT_PROCEED or replaces the editor.
		/// </summary>
		public virtual bool EditBegin()
		{
			int i;
			cDataBrowserColumn oDataCol;
			cBoundingBox oBB;
			cGridEdit oGridEdit;
			__Usual xValue;
			string cPicture = "";
			
			if (lRowSelect || nCurrentRow > nLastRow ||
				nCurrentRow < 0 || nCurrentColumn > nLastColumn)
			{
				return false;
			}
			
			if (!EditEnd(false))
			{
				return false;
			}
			
			oDataCol = (cDataBrowserColumn)aColumns[nCurrentColumn];
			
			// The editor box is widened 1 pixel and heightened 2 pixels on each side.
			oBB = CurrentCellBoundingBox;			// Current cell box
			oBB.Left -= 1;					// The expanded cell box for
			oBB.Top -= 2;					// the editor
			oBB.Right += 1;
			oBB.Bottom += 2;
			
			oGridEdit = new cGridEdit(this,
									  4096u,
								      oBB.Origin,oBB.Size);
			
			oGridEdit.Font = oFont;
			
			xValue = oServer.FieldGet(oDataCol.ServerCol);
			// Without a column picture one is built from the value's type; types not listed get
			// none.
			if (oDataCol.Picture == "")
			{
				i = (int)UsualType(xValue);
				if (i == TYPE_DATE)
				{
					// The system date format becomes a digit mask: "MM/DD/YYYY" turns into
					// "99/99/9999".
					cPicture = GetDateFormat();
					cPicture = StrTran(cPicture,"MM","99") ;
					cPicture = StrTran(cPicture,"YY","99") ;
					cPicture = StrTran(cPicture,"DD","99") ;
					oGridEdit.Picture = cPicture ;
				}
				else if (i == TYPE_FLOAT || i == TYPE_LONG)
				{
					// Counts the decimals in the current value's text using the decimal separator.
					// "12.50" has the separator at position 3, so 5-3 = 2 decimals.
					cPicture = AsString(xValue);
				
					int nDecPos;
					nDecPos = (int)At2(Chr(SetDecimalSep()), cPicture);			// If there's a decimal POS.
				
					if (nDecPos > 0)
					{
						nDecPos = cPicture.Length - nDecPos;
					}
					// A field width of 8 with 2 decimals gives "########", and Stuff at position 6
					// replaces one character to give "#####.##".
					cPicture = Replicate("#", (uint)oServer.FieldWidth(oDataCol.ServerCol));
				
					if (nDecPos > 0)
					{
						cPicture = Stuff(cPicture, (uint)(cPicture.Length-nDecPos), 1, ".");
					}
				
					oGridEdit.Picture = cPicture;
				}
				else if (i == TYPE_LOGIC)
				{
					oGridEdit.Picture = "L";
				}
				else if (i == TYPE_STRING)
				{
					oGridEdit.TextLimit = (int)oServer.FieldWidth(oDataCol.ServerCol);
				}
			}
			else
			{
				oGridEdit.Picture = oDataCol.Picture;
			}
			
			oGridEdit.Value = oServer.FieldGet(oDataCol.ServerCol);
			oGridEdit.Selection = new cSelection(0,-1);
			
			oEdit = oGridEdit;
			nEditCol = nCurrentColumn;
			
			oExtEditControl = null;
			nExtEditMode = EXTEDIT_NONE;
			
			// The editor is published in oEdit before the event so the parent can read or replace
			// it; it is shown only if the parent returns EVENT_PROCEED and leaves it in place.
			if (_FireEvent(EVENT_CELLEDIT,
						   new cDataBrowserCellEditEvent(this,true,false,oGridEdit))
				== EVENT_PROCEED)
			{
				if (oEdit == oGridEdit)
				{
					oExtEditOptBtn.Hide();
					
					oGridEdit.Show(SW_SHOWNORMAL);
				
					return true;
				}
			}
			
			// State is cleared only if it still refers to this editor; the window is ended in
			// every failure case.
			if (oEdit == oGridEdit)
			{
				oEdit = null;
				nEditCol = -1;
				
				oExtEditControl = null;
				nExtEditMode = EXTEDIT_NONE;
			}
			
			oGridEdit.EndWindow();
			
			return false;
		}
		
		
		public virtual int ExtEditMode
		{
			get
			{
				return nExtEditMode;
			}
		}
		
		
		/// <summary>
		/// Starts the column's external editor for the current cell. The browser takes focus first,
		/// and one edit event object is shared by the mode branches.
		/// </summary>
		public virtual unsafe bool ExtEditBegin()
		{
			int nColumn;
			int nRow;
			cGridListBox oGridList;
			cGridEdit oGridEdit;
			cVerticalSpinner oSpin;
			cDataBrowserColumn oDataCol;
			cBoundingBox oBB;
			__Usual xValue;
			
			if (lRowSelect || nCurrentRow > nLastRow ||
				nCurrentRow < 0 || nCurrentColumn > nLastColumn)
			{
				return false;
			}
			
			if (!EditEnd(false))
			{
				return false;
			}
			
			if ((IntPtr)GetFocus() != hWnd)
			{
				SetFocus();
			}
			
			nRow = nCurrentRow;
			nColumn = nCurrentColumn;
			
			if ((oBB = GetCellBoundingBox(nRow, nColumn)) == null)
			{
				return false;
			}
			
			oDataCol = (cDataBrowserColumn)aColumns[nCurrentColumn];
			
			int nMode = oDataCol.ExtEditMode;
			var oEvent = new cDataBrowserCellEditEvent(this, true, false);
			
			// The list box is created before the event so the parent can fill it. If the parent
			// selected nothing, the item matching the cell text is chosen, else the first item.
			if (nMode == EXTEDIT_LIST)
			{
				oGridList = new cGridListBox(this,
											 4097u,
										     oBB.Origin,oBB.Size);
				
				oGridList.Font = oFont;
				
				oExtEditControl = oGridList;
				nExtEditMode = (int)nMode;
				nEditCol = nColumn;
				
				if (_FireEvent(EVENT_CELLEDIT, oEvent) == EVENT_PROCEED)
				{
					if (oGridList.CurrentItemNo < 0)
					{
						if (oDataCol.Picture == "")
						{
							oGridList.CurrentItem = AsString(oServer.FieldGet(oDataCol.ServerCol));
						}
						else
						{
							oGridList.CurrentItem = Transform(oServer.FieldGet(oDataCol.ServerCol),oDataCol.Picture);
						}
						
						if (oGridList.CurrentItemNo < 0)
						{
							oGridList.CurrentItemNo = 0;
						}
					}
					
					if (oExtEditControl == oGridList)
					{
						oExtEditOptBtn.Hide();
					
						oExtEditControl.Show(SW_SHOWNORMAL);
						
						return true;
					}
				}
				
				if (oExtEditControl == oGridList)
				{
					oExtEditControl = null;
					nExtEditMode = EXTEDIT_NONE;
					
					nEditCol = -1;
				}
				
				oGridList.EndWindow();
				
				return false;
			}
			
			// The parent does all the work in its handler; unless it sets oExtEditControl the edit
			// state is reset. Returns true whatever the parent answered.
			if (nMode == EXTEDIT_POPUP)
			{
				oExtEditControl = null;
				nExtEditMode = (int)nMode;
				nEditCol = nColumn;
				
				_FireEvent(EVENT_CELLEDIT, oEvent);
				
				if (oExtEditControl == null)
				{
					nExtEditMode = EXTEDIT_NONE;
					nEditCol = -1;
				}
				
				return true;
			}
			
			// Toggles a logical field straight away when the parent proceeds; values of other
			// types are left unchanged.
			if (nMode == EXTEDIT_LOGIC)
			{
				oExtEditControl = null;
				nExtEditMode = (int)nMode;
				nEditCol = nColumn;
				
				if (_FireEvent(EVENT_CELLEDIT, oEvent) == EVENT_PROCEED)
				{
					xValue = oServer.FieldGet(oDataCol.ServerCol);
					if (UsualType(xValue) == TYPE_LOGIC)
					{
						SetColumnData((uint)nColumn, !xValue);
					}
				}
				
				if (oExtEditControl == null)
				{
					nExtEditMode = EXTEDIT_NONE;
					nEditCol = -1;
				}
				
				return true;
			}
			
			// A grid edit with a vertical spinner as its buddy; the spinner's range is -10000 to
			// 10000 and it starts at the edit's numeric value cast to short.
			if (nMode == EXTEDIT_SPIN)
			{
				oBB.Left -= 1;					// The expanded cell box for
				oBB.Top -= 2;					// the editor
				oBB.Right += 1;
				oBB.Bottom += 1;
			
				oGridEdit = new cGridEdit(this,
										  4096u,
									      oBB.Origin,oBB.Size);
			
				oGridEdit.Font = oFont;
				oGridEdit.Picture = oDataCol.Picture;			// Use data editor picture
				oGridEdit.Value = oServer.FieldGet(oDataCol.ServerCol);
			
				oSpin = new cVerticalSpinner(this,
							  				 4097u,
											 __Usual._NIL,__Usual._NIL,__Usual._NIL,
											 WS_CHILD | WS_BORDER | UDS_NOTHOUSANDS |
												 UDS_ALIGNRIGHT | UDS_SETBUDDYINT | UDS_WRAP);
				
				oSpin.Buddy = oGridEdit;
				oSpin.Range = new cRange(-10000,10000);
				oSpin.Position = (short)oGridEdit.NumericValue;
				
				oEdit = oGridEdit;
				oExtEditControl = oSpin;
				nExtEditMode = (int)nMode;
				nEditCol = nColumn;
			
				if (_FireEvent(EVENT_CELLEDIT, oEvent) == EVENT_PROCEED)
				{
					if (oEdit == oGridEdit)
					{
						oExtEditOptBtn.Hide();
					
						oExtEditControl.Show(SW_SHOWNORMAL);
						oEdit.Show(SW_SHOWNORMAL);
						
						oEdit.Selection = new cSelection(0,-1);
					
						return true;
					}
				}
				
				// If the parent refused or swapped the editor, state is cleared when still ours
				// and both windows are ended.
				if (oEdit == oGridEdit)
				{
					oEdit = null;
					oExtEditControl = null;
					nExtEditMode = EXTEDIT_NONE;
					
					nEditCol = -1;
				}
				
				oGridEdit.EndWindow();
				oSpin .EndWindow();
				
				return false;
			}
			
			return false;
		}
		
		
		public virtual bool EOF
		{
			get
			{
				return lEOF;
			}
		}
		
		
		public virtual bool EOFDisplayed
		{
			get
			{
				return lEOFDisplayed;
			}
		}
		
		
		public virtual cColor NonFocusedTextColor
		{
			get
			{
				return oNFTextColor;
			}
			set
			{
				if (value == null)
				{
					value = new cColor(GetSysColor(COLOR_BTNTEXT));
				}
				
				oNFTextColor = value;
				
				if (!lHaveFocus)
				{
					RepaintBoundingBox(CurrentCellBoundingBox);
				}
			}
		}
		
		
		public virtual int GetColumnWidth(uint nColumn)
		{
			return oHdr.GetItemWidth((int)nColumn);
		}

		
		public virtual cHeaderControl HeaderControl
		{
			get
			{
				return oHdr;
			}
		}
		
		
		/// <summary>
		/// Resizes the header and stores the height used for row positions; nLastRow is not
		/// recomputed here.
		/// </summary>
		public virtual int HeaderHeight
		{
			set
			{
				oHdr.Size = new cDimension(oHdr.Size.Width, value);
				nHdrHeight = value;
			}
		}

		
		public virtual cColor HilightedBKColor
		{
			get
			{
				return oHiLiteBKColor;
			}
			set
			{
				if (value == null)
				{
					value = new cColor(GetSysColor(COLOR_HIGHLIGHT));
				}
				
				oHiLiteBKColor = value;
				
				if (lHaveFocus)
				{
					RepaintBoundingBox(CurrentCellBoundingBox);
				}
			}
		}
		
		
		public virtual cColor HilightedTextColor
		{
			get
			{
				return oHiLiteTextColor;
			}
			set
			{
				if (value == null)
				{
					value = new cColor(GetSysColor(COLOR_HIGHLIGHTTEXT));
				}
				
				oHiLiteTextColor = value;
				
				if (lHaveFocus)
				{
					RepaintBoundingBox(CurrentCellBoundingBox);
				}
			}
		}
		
		
		/// <summary>
		/// Returning 1 reports the background as erased, so no separate erase pass runs.
		/// </summary>
		public override int OnEraseBackground(cEvent oEvent)
		{
			return 1;
		}
		
		
		/// <summary>
		/// Asks the dialog manager for Enter key-down messages, and otherwise for characters and
		/// arrow keys, so they reach this control instead of moving dialog focus.
		/// </summary>
		public override unsafe int OnGetDlgCode(cEvent oEvent)
		{
			_winMSG * psMsg;
			
			if (oEvent.lParam != 0)
			{
				psMsg = (_winMSG *)oEvent.lParam;
				if (psMsg->message == WM_KEYDOWN && psMsg->wParam == VK_RETURN)
				{
					return DLGC_WANTMESSAGE;
				}
			}
			
			return DLGC_WANTCHARS|DLGC_WANTARROWS;
		}
		
		
		/// <summary>
		/// When the parent's handler returns nonzero, a double-click on a divider sizes that column
		/// to the larger of its caption plus "AA" and field width + 2 A's, capped at 128 here.
		/// </summary>
		public override unsafe int OnHeaderControlItemClick(cHeaderControlItemClickEvent oEvent)
		{
			int nColumn = default;
			int nWidth;
			cDataBrowserColumn oDataCol;
			string cString = "";
			int i;
			
			if (!EditEnd(false))
			{
				return 0;
			}
			
			if (_FireEvent(EVENT_COLUMNCLICK, oEvent)!=0)
			{
				if (oEvent.DividerDoubleClick &&
					(nColumn = oEvent.ItemIndex) >= 0 && nColumn <= nLastColumn)
				{
					oDataCol = (cDataBrowserColumn)aColumns[nColumn];
				
					nWidth = (int)CalcTextWidth((void*)hWnd, oDataCol.Caption+"AA",
												oHdr.Font);
				
					if (oServer != null)
					{
						i = (int)Min(128, oServer.FieldWidth(oDataCol.ServerCol)+2);
					
						cString = Replicate("A", (uint)i);
					
						nWidth = (int)Max(nWidth, CalcTextWidth((void*)hWnd, cString, oFont));
					}
				
					oHdr.SetItemSize((uint)nColumn, nWidth);
					Repaint();
					
					_ExtEditSetColOptControlPos();
				}
			}
			return 0;
		}
		
		
		public override int OnKeyDown(cKeyEvent oEvent)
		{
			uint nCode;
			int i;
			cBoundingBox oBB,oCanvasBB;
			
			// The parent's key handler must return nonzero for the default key action to run.
			if (_FireEvent(EVENT_KEYDOWN,
							new cDataBrowserKeyEvent(oEvent, this))!=0)
			{
				nCode = oEvent.KeyCode;
				if (nCode == VK_RIGHT)
				{
					// In row-select mode Right pans instead of changing column: if the last
					// visible column is cut off, its right edge is brought into view, otherwise
					// the next column is, and no further.
					if (lRowSelect)
					{
						i = LastVisibleColumnNo;
						
						if (i <= nLastColumn && i > -1)
						{
							oCanvasBB = CanvasArea;
							
							oBB = GetCellBoundingBox(0,i);
							if (oBB.Right > oCanvasBB.Right)
							{
								Pan(oBB.Right - oCanvasBB.Right);
							}
							else if (i < nLastColumn)
							{
								oBB = GetCellBoundingBox(0,i+1);		// One more
								
								if (oBB.Right > oCanvasBB.Right)
								{
									Pan(oBB.Right - oCanvasBB.Right);	// but no farther
								}
							}
						}
					}
					else if (nCurrentColumn < nLastColumn)				// If not rowselect
					{													// then per uHilite
						ColumnNo = nCurrentColumn+1;
					}
				}
				else if (nCode == VK_LEFT)
				{
					if (lRowSelect)
					{
						i = FirstVisibleColumnNo;
						
						if (i >= 0)
						{
							oBB = GetCellBoundingBox(0, i);
							
							if (oBB.Left < 0)
							{
								Pan(oBB.Left);		// All the way to the left
							}
							else if (i > 0)
							{
								oBB = GetCellBoundingBox(0,i-1);
								
								if (oBB.Left < 0)
								{
									Pan(oBB.Left);	// No farther
								}
							}
						}
					}
					else if (nCurrentColumn > 0)		// If not rowselect
					{
						ColumnNo = nCurrentColumn-1;
					}
				}
				else if (nCode == VK_DOWN)
				{
					Skip(1);
				}
				else if (nCode == VK_UP)
				{
					Skip(-1);
				}
				else if (nCode == VK_PRIOR)
				{
					if (IsKeyPressed(VK_CONTROL))
					{
						GoTop();
					}
					else
					{
						PageUp();
					}
				}
				else if (nCode == VK_NEXT)
				{
					if (IsKeyPressed(VK_CONTROL))
					{
						GoBottom();
					}
					else
					{
						PageDown();
					}
				}
				else if (nCode == VK_HOME)
				{
					if (lRowSelect)		// If entire row selecte
					{							// then per uHilite
						GoTop();
					}
					else
					{
						if (IsKeyPressed(VK_CONTROL))
						{
							GoTop();
						}
						if (nCurrentColumn > 0)
						{
							ColumnNo = 0;
						}
					}
				}
				else if (nCode == VK_END)
				{
					if (lRowSelect)		// If entire row selected
					{							// then per uHilite
						GoBottom();
					}
					else
					{
						if (IsKeyPressed(VK_CONTROL))
						{
							GoBottom();
						}
						if (nCurrentColumn < nLastColumn)
						{
							ColumnNo = nLastColumn;
						}
					}
				}
			}
			
			return 0;
		}
		
		
		public override int OnKeyUp(cKeyEvent oEvent)
		{
			return 0;
		}
		
		
		/// <summary>
		/// Returns 0 in all cases; does nothing while an edit will not end.
		/// </summary>
		public override int OnScrollBarChange(cScrollBarChangeEvent oEvent)
		{
			
			if (!EditEnd(false))
			{
				return 0;
			}
			
			int nType = oEvent.Type;
			
			if (oEvent.IsVerticalScroll)				// If vertical scrolling
			{
				if (nType == SB_LINEUP)
				{
					Skip(-1);
				}
				else if (nType == SB_PAGEUP)
				{
					PageUp();
				}
				else if (nType == SB_LINEDOWN)
				{
					Skip( 1);
				}
				else if (nType == SB_PAGEDOWN)
				{
					PageDown();
				}
				else if (nType == SB_THUMBTRACK)
				{
					// With an unknown row count the range is 0..4, so only the two ends act. With
					// a known count, jumps under two windows use Skip; with nLastRow 9 a jump of
					// 15 does, while 50 moves the cursor directly and rebuilds the cache.
					cRange oRange = oWinVerScrollBar.Range;		// Thumb tracking
					if (oEvent.ToPosition == oRange.Min)
					{
						if (!lBOF)
						{
							GoTop();
						}
					}
					else if (oEvent.ToPosition == oRange.Max)
					{
						if (!lEOF)
						{
							GoBottom();
						}
					}
					else if (nDataSourceRows > 0)
					{
						int nSkip;
						
						nSkip = oEvent.ToPosition-oWinVerScrollBar.Position;
						
						if ((nSkip > 0 && !lEOF) || (nSkip < 0 && !lBOF))
						{
							if (Abs(nSkip) < 2*nLastRow)
							{
								Skip(nSkip);
							}
							else
							{
								oServer.Skip(nSkip);
								_RefreshCache();
								Repaint();
							}
						}
						
						oWinVerScrollBar.Position = oEvent.ToPosition;
					}
				}
				else if (nType == SB_THUMBPOSITION)
				{
					// Thumb release resets the thumb to match the BOF/EOF state and re-announces
					// the current cell.
					_InitVertScrollBar();
				
					// Send another scroll bar change event again, because
					// the previous code seems to have nulled out the control in the
					// event object that had been set to point to us.
				
					_FireEvent(EVENT_CELLSELECTIONCHANGE,
								new cDataBrowserCellSelectionChangeEvent(this));
				}
				
				return 0;
			}
			
			// Else horizontal scrolling
			
			if (nType == SB_LINEUP)
			{
				Pan(-CalcHPixelsPerInch()/SCROLL_RATE);
			}
			else if (nType == SB_PAGEUP)
			{
				Pan(-CalcHPixelsPerInch());
			}
			else if (nType == SB_LINEDOWN)
			{
				Pan( CalcHPixelsPerInch()/SCROLL_RATE);
			}
			else if (nType == SB_PAGEDOWN)
			{
				Pan( CalcHPixelsPerInch());
			}
			else if (nType == SB_THUMBTRACK)
			{
				int nPan;
				
				// Pans to the step under the thumb: position 5 with 24-pixel steps is 120 pixels,
				// so from a pan of 48 it moves 72.
				nPan = (oEvent.ToPosition*(CalcHPixelsPerInch()/SCROLL_RATE))-nHorzScroll;
				Pan(nPan);
			}
			
			return 0;
		}
		
		
		/// <summary>
		/// Returns false without a server, at EOF or when an edit will not end.
		/// </summary>
		public virtual bool PageDown()
		{
			if (oServer == null)
			{
				return false;
			}
			
			if (lEOF || !EditEnd(false))
			{
				return false;
			}
				
			// The first press moves to the last visible row; the window scrolls only once the
			// current row is already there.
			if (nCurrentRow < nLastRow)
			{
				Skip(nLastRow-nCurrentRow);
			}
			else
			{
				// Loading starts with the record after the last shown row.
				oServer.Skip(1);
				_LoadNextCacheBlock();
				
				// A short block is replaced by a backward fill from the last record, so the window
				// ends with the last record in the last row.
				if (nLastDataRow < nLastRow)
				{
					_LoadPriorCacheBlock();
					oServer.GoBottom();
					
					lEOF = true;
					lEOFDisplayed = true;
				}
				else if (!lEOF)
				{
					// After a full block the cursor is one past row nLastRow; stepping back puts
					// it on the new current row.
					oServer.Skip(-1);
				
					if (nDataSourceRows > 0)
					{
						oWinVerScrollBar.Position = oWinVerScrollBar.Position+nLastRow+1;
					}
				}
				
				lBOFDisplayed = false;
				nCurrentRow = nLastDataRow;
				
				_InitVertScrollBar();
			
				Repaint();
				UpdateWindow();
			
				_ExtEditSetColOptControlPos();
				
				// Send another scroll bar change event again, because
				// the previous code seems to have nulled out the control in the
				// event object that had been set to point to us.
				
				_FireEvent(EVENT_CELLSELECTIONCHANGE,
							new cDataBrowserCellSelectionChangeEvent(this));
			}
					
			return true;
		}
		
		/// <summary>
		/// Returns false without a server, at BOF or when an edit will not end.
		/// </summary>
		public virtual bool PageUp()
		{
			if (oServer == null)
			{
				return false;
			}
			
			if (lBOF || !EditEnd(false))
			{
				return false;
			}
				
			// The first press moves to the top visible row; the window scrolls only once the
			// current row is already row 0.
			if (nCurrentRow > 0)
			{
				Skip(-nCurrentRow);
			}
			else
			{
				oServer.Skip(-1);
				// A result of zero or less means the top was reached before the window filled, so
				// the first page is loaded instead.
				if (_LoadPriorCacheBlock() <= 0)
				{
					GoTop();
				}
				else
				{
					// After a full block the cursor is on the record before row 0; stepping
					// forward puts it on current row 0.
					if (!lBOF)
					{
						oServer.Skip(1);
					}
				
					lEOFDisplayed = false;
				
					if (nDataSourceRows > 0)
					{
						oWinVerScrollBar.Position -= nLastRow+1;
					}
				
					_InitVertScrollBar();
				
					Repaint();
					UpdateWindow();
				
					_ExtEditSetColOptControlPos();
			
					// Send another scroll bar change event again, because
					// the previous code seems to have nulled out the control in the
					// event object that had been set to point to us.
				
					_FireEvent(EVENT_CELLSELECTIONCHANGE,
							new cDataBrowserCellSelectionChangeEvent(this));
				}
			}
			return true;
		}
		
		
		// Panning amount or 0 if no panning occurred
		
		public virtual int Pan(int nPixels)
		{
			// Positive pixels pan right. The return value is old pan minus new pan, so it is
			// negative when panning right, and 0 when nothing moved or an edit will not end.
			float nCons;
			int nMax;
			cBoundingBox oBB;
			cBoundingBox oCanvasBB;
			int nHOffset;
			int nHScroll;
				
			if (nLastColumn < 0)
			{
				return 0;
			}
				
			oBB = oHdr.GetItemBoundingBox(nLastColumn);		// Full width of data source columns
			oCanvasBB = CanvasArea;					// Width of this control
			
			nCons = CalcHPixelsPerInch()/SCROLL_RATE;
			
			// Within half a step of either end the pan snaps to it. With 24-pixel steps,
			// 1000-pixel columns and a 600-pixel canvas, a pan from 380 by +24 passes 988 and
			// snaps to 400.
			nMax = nHorzScroll + nPixels;
			if (nPixels > 0 &&
				nMax + oCanvasBB.Right > oBB.Right - (int)(nCons/(float)2))
			{
				nMax = oBB.Right - oCanvasBB.Right;
			}
			else if (nPixels < 0 && nMax < (int)(nCons/(float)2))
			{
				nMax = 0;
			}
			
			nHOffset = nHorzScroll - nMax;		// Amount of pan
			if (nHOffset == 0)
			{
				return 0;
			}
					
			// The edit is ended only once a real move is known, so clamped no-op pans leave it
			// open.
			if (!EditEnd(false))
			{
				return 0;
			}
			
			// The header window starts at -nMax and is widened by nMax so its columns line up with
			// the shifted cells.
			oHdr.WindowArea = new cBoundingBox(
				new cPoint(-nMax, 0),
				new cDimension(oCanvasBB.Right + nMax, nHdrHeight)
			);
			
			// Shifts smaller than the canvas scroll the existing pixels below the header and
			// repaint only the current cell; larger ones repaint everything.
			if (Abs(nHOffset) < oCanvasBB.Right)
			{
				oExtEditOptBtn.Hide();
				UpdateWindow();
				
				nHorzScroll = nMax;
				oCanvasBB.Top += (int)nHdrHeight;
				ScrollDC(nHOffset, 0, oCanvasBB);
				RepaintBoundingBox(CurrentCellBoundingBox);
			}
			else
			{
				nHorzScroll = nMax;
				Repaint();
			}
			
			UpdateWindow();
			
			// Thumb position follows the same rounding rules as _InitHorzScrollBar.
			nHScroll = (int)Round((float)nHorzScroll/nCons , 0);
			
			cRange oRange = oWinHorScrollBar.Range;
			if (nHScroll == 0 && nHorzScroll > 0)
			{
				nHScroll = 1;
			}
			else if (nHScroll == oRange.Max &&
					 nHorzScroll + oCanvasBB.Right < oBB.Right)
			{
				nHScroll = oRange.Max-1;
			}
			
			oWinHorScrollBar.Position = nHScroll;
				
			_ExtEditSetColOptControlPos();
			_ExtEditShowColOptControl();
			
			return nHOffset;					// Amount of pan
		}
		
		
		/// <summary>
		/// The cached record number of the current row, or -1 with no columns or rows.
		/// </summary>
		public virtual int RecNo
		{
			get
			{
				if (nLastColumn < 0 || nLastRow < 0 || nCurrentRow < 0)
				{
					return -1;
				}
					
				return (int)aCache[nCurrentRow,nLastColumn+1];
			}
		}
		
		
		/// <summary>
		/// Rebuilds the window around the server's current record. Fires the selection event only
		/// when there is a server with rows and columns.
		/// </summary>
		public virtual bool Refresh()
		{
			if (!EditEnd(false))
			{
				return false;
			}
			
			_RefreshCache();
			
			_InitVertScrollBar();
			
			Repaint();
			UpdateWindow();
			
			_ExtEditSetColOptControlPos();
			_ExtEditShowColOptControl();
			
			if (oServer != null && nLastRow >= 0 && nLastColumn >= 0)
			{
				_FireEvent(EVENT_CELLSELECTIONCHANGE,
							new cDataBrowserCellSelectionChangeEvent(this));
			}
			
			return true;
		}
		
		
		public virtual bool RowSelect
		{
			get
			{
				return lRowSelect;
			}
			set
			{
				// The result of EditEnd is not checked, so the mode changes even when the parent
				// keeps an edit open.
				EditEnd(false);
				
				lRowSelect = value;
				
				if (IsVisible())
				{
					Repaint();
				}
				
				_ExtEditSetColOptControlPos();
				_ExtEditShowColOptControl();
			}
		}
		
		
		/// <summary>
		/// Setting a server clears all columns, so columns are added afterwards. The cursor goes to
		/// the top, but rows are loaded only by a later GoTop, Refresh or AutoLayout.
		/// </summary>
		public virtual IDataServer Server
		{
			get
			{
				return oServer;
			}
			set
			{
				DeleteAllColumns();
				oServer = value;
				lBOF = true;
				lBOFDisplayed = true;
				lEOF = false;
				lEOFDisplayed = false;
				nCurrentRow = 0;
				if (oServer == null)
				{
					return;
				}
				
				oServer.GoTop();
			}
		}
		
		/// <summary>
		/// Writes the value to the current record under a lock, then refreshes the window. Returns
		/// false without writing when there is no server, the column is out of range or the lock
		/// fails.
		/// </summary>
		public virtual bool SetColumnData(uint nBrowserColumn, __Usual xValue)
		{
			
			cDataBrowserColumn oDataCol;
			
			if (oServer == null || nBrowserColumn > nLastColumn)
			{
				return false;
			}
			
			oDataCol = (cDataBrowserColumn)aColumns[(int)nBrowserColumn];
			
			if (oServer.RLock())
			{
				oServer.FieldPut(oDataCol.ServerCol,xValue);
				oServer.Unlock();
				
				oServer.Skip(0);
				
				Refresh();
				
				return true;
			}

			return false;
		}

		
		/// <summary>
		/// The column index is bounded by the length of aColumns.
		/// </summary>
		public virtual bool SetColumnExtEditOption(uint nCol, int nExtEditOption)
		{
			if (nCol >= ALen(aColumns) || !EditEnd(false))
			{
				return false;
			}
			
			var oDataCol = (cDataBrowserColumn)aColumns[(int)nCol];
			
			oDataCol.ExtEditMode = nExtEditOption;
			
			if (nCurrentColumn == (int)nCol)
			{
				_ExtEditSetColOptControlIcon();
				_ExtEditSetColOptControlPos();
				_ExtEditShowColOptControl();
			}
			
			return true;
		}

		
		/// <summary>
		/// Moves the current row by nSkip records, scrolling the window as needed. Returns false
		/// without a server or rows, when already at the end in that direction, or when an edit
		/// will not end.
		/// </summary>
		public virtual bool Skip(int nSkip)
		{
			int i, nOverwrite;
			cBoundingBox oBB;
			__Array aRow;
			int nScrolls;
			int nBegin;
			int nEnd;
			
			if (oServer == null || nLastRow < 0 ||
				nSkip < 0 && lBOF ||
				nSkip > 0 && lEOF ||
				!EditEnd(false))
			{
				return false;
			}
				
			nScrolls = nSkip;
			
			// The old cell is repainted while nCurrentRow is -1 so it loses its highlight before
			// the move.
			oBB = CurrentCellBoundingBox;
			
			i = nCurrentRow;
			oExtEditOptBtn.Hide();
			nCurrentRow = -1;
			RepaintBoundingBox(oBB);
			UpdateWindow();
			nCurrentRow = i;
			
			nOverwrite = 0;
			
			nBegin = 0;
			nEnd = nLastRow + 1;
			
			if (nSkip > 0 && !lEOF)
			{
				while (nSkip > 0)
				{
					oServer.Skip(1);
					if (oServer.Eof)
					{
						oServer.GoBottom();
						lEOF = true;
						lEOFDisplayed = true;
						break;
					}
					
					lBOF = false;
			
					++nCurrentRow;
					// Moving past the last row rotates the cache: row 0's array is removed, reused
					// as the last row and reloaded, and nOverwrite goes down by one per rotated
					// row.
					if (nCurrentRow > nLastRow)
					{
						--nOverwrite;
		
						nCurrentRow = nLastRow;
						lBOFDisplayed = false;
					
						aRow = (__Array)aCache[0];
					
						ADel(aCache, 1);
						aCache[nEnd - 1] = aRow;
						_LoadCacheRow(nLastRow);

						nLastDataRow = nCurrentRow;
					}
					else if (nCurrentRow > nLastDataRow)
					{
						_LoadCacheRow(nCurrentRow);

						nLastDataRow = nCurrentRow;
					}
				
					--nSkip;
				}
				
				// Peeks one record ahead so EOF is flagged as soon as the current row holds the
				// last record.
				if (!lEOF && nCurrentRow == nLastDataRow)
				{
					oServer.Skip(1);
					if (oServer.Eof)
					{
						oServer.GoBottom();
						lEOF = true;
						lEOFDisplayed = true;
					}
					else
					{
						oServer.Skip(-1);
					}
				}
			}
			else if (nSkip < 0 && !lBOF)
			{
				while (nSkip < 0)
				{
					oServer.Skip(-1);
					// BOF below row 0 ends the move at the top. BOF while the current row is not 0
					// means the window was misaligned, so GoTop reloads it.
					if (oServer.Bof)
					{
						if (nCurrentRow == 0)
						{
							oServer.GoTop();
							lBOF = true;
							lBOFDisplayed = true;
							break;
						}
						GoTop();
						return true;
					}
					lEOF = false;
					
					--nCurrentRow;
					if (nCurrentRow < 0)
					{
						++nOverwrite;
					
						lEOFDisplayed = false;
						nCurrentRow = 0;
					
						// AIns shifts rows down and drops the last one; its array is reused as the
						// new row 0.
						aRow = (__Array)aCache[nEnd - 1];
					
						AIns(aCache, 1);
						aCache[0] = aRow;
						_LoadCacheRow(0);
					}
				
					++nSkip;
				}
				if (!lBOF && nCurrentRow == 0)
				{
					oServer.Skip(-1);
					if (oServer.Bof)
					{
						oServer.GoTop();
						lBOF = true;
						lBOFDisplayed = true;
					}
					else
					{
						oServer.Skip(1);
					}
				}
			}
			
			// No rotation repaints only the current cell. Rotations of nLastRow or more repaint
			// everything. Otherwise the rows area is scrolled by nOverwrite rows: with row height
			// 18, two forward rotations scroll 36 pixels up.
			if (nOverwrite == 0)
			{
				RepaintBoundingBox(CurrentCellBoundingBox);
				UpdateWindow();
			}
			else if (Abs(nOverwrite) >= nLastRow)
			{
				Repaint();
				UpdateWindow();
			}
			else
			{
				oBB = CanvasArea;
				
				oBB.Top = nHdrHeight;
				oBB.Bottom = oBB.Top + (nLastRow+1)*nRowHeight;
				
				ScrollDC(0, nOverwrite*nRowHeight, oBB);
				
				oBB = CurrentCellBoundingBox;
				oBB.Left = 0;		// Full canvas left
				oBB.Right = 32000;	// Full canvas right
				RepaintBoundingBox(oBB);	// Repaint current cell
				
				UpdateWindow();
			}
			
			// With a known row count the thumb moves by the requested count nScrolls.
			if (nDataSourceRows > 0)
			{
				oWinVerScrollBar.Position = oWinVerScrollBar.Position + nScrolls;
			}
			
			_InitVertScrollBar();
				
			_ExtEditSetColOptControlPos();
			_ExtEditShowColOptControl();
			
			_FireEvent(EVENT_CELLSELECTIONCHANGE,
							new cDataBrowserCellSelectionChangeEvent(this));
			
			return true;
		}

		
		public virtual cColor TextColor
		{
			get
			{
				return oTextColor;
			}
			set
			{
				oTextColor = value;
				Repaint();
			}
		}

		
		/// <summary>
		/// The number of rows that fit on the canvas, whether or not they hold data.
		/// </summary>
		public virtual int VisibleRows
		{
			get
			{
				return nLastRow+1;
			}
		}
	}
}
