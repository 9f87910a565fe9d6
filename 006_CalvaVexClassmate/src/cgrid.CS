using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using VO = global::Vulcan.VO;
using VulcanRTFuncs;
using VeltaTro;
using static VulcanRTFuncs.Functions;
using static VeltaTro.Functions;


using System.Collections.Generic;




namespace CalvaVex.Classmate
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class cGrid : cListView
	{
		protected cSpeedButton oExtEditOptBtn;

		protected cIcon oListIcon;

		protected cIcon oPopupIcon;

		protected cIcon oLogicIcon;

		protected cIcon oSpinnerIcon;

		protected cControl oExtEditControl;

		protected int nExtEditMode;

		protected int nEditRow;

		protected int nEditCol;

		protected int nCurrentColumn;

		protected bool lHaveFocus;

		protected cPen oGridPen;

		protected cColor oTextBKColor;

		protected cColor oHiLiteBKColor;

		protected cColor oHiLiteTextColor;

		protected cColor oNFBKColor;

		protected cColor oNFTextColor;

		protected cGridCellDrawItem oDrawItem;

		protected bool lRowSelect;

		protected __Array aColInfo;

		private static bool lInHere;

		private const uint LVIS_FOCUSED = 0x0001;
		private const uint LVIS_SELECTED = 0x0002;
		private const uint LVS_EX_FULLROWSELECT = 0x0020;

		public virtual __Usual _ExtEditBegin()
		{ 			this.ExtEditBegin();
			return this;
		}
		public override cColor TextBackgroundColor  {		get {
			
			return this.oTextBKColor;
		}
		set {
			
			this.oTextBKColor = value;
			this.Repaint();
		}
		}

		public virtual  void _ExtEditShowColOptControl()
		{ 			if ( this.nCurrentColumn < 0 || this.aColInfo.__GetElement( this.nCurrentColumn ) < (__Usual)1 || this.oEdit!= null ||this.oExtEditControl!= null ||this.RowNo< 0)
			{ 				this.oExtEditOptBtn.Hide();
			}
			else
			{ 				this.oExtEditOptBtn.Show( 5);
			}
		}
		public virtual  void _ExtEditSetColOptControlIcon()
		{ 			if ( this.nCurrentColumn < 0)
			{ 				return;
			}
			switch( (int) this.aColInfo.__GetElement( this.nCurrentColumn ) )
			{ 			case 1:
				this.oExtEditOptBtn.Icon = this.oListIcon;
			break;
			case 2:
				this.oExtEditOptBtn.Icon = this.oLogicIcon;
			break;
			case 3:
				this.oExtEditOptBtn.Icon = this.oPopupIcon;
			break;
			case 4:
				this.oExtEditOptBtn.Icon = this.oSpinnerIcon;
			break;
}
		}
		public virtual  unsafe void _ExtEditSetColOptControlPos()
		{ 			int nRow = this.RowNo;
			int nCol = this.nCurrentColumn;
			cBoundingBox oBox = null;
			if ( nRow >= 0 && nCol >= 0 && !( this.aColInfo.__GetElement( nCol ) < (__Usual)1 ) && this.oEdit == null && this.oExtEditControl == null )
			{ 				oBox = this.GetCellBoundingBox( nRow , nCol );
			}
			if ( oBox == null)
			{ 				return;
			}
			SetWindowPos(((cWindow) this.oExtEditOptBtn).Handle(0u), null , oBox.Right - 10, oBox.Top, 0, 0, 0x0251u);
		}
		public override bool EnsureVisible(uint nItem , bool lPartiallyVisible )
		{ 			if(!this.EditEnd( false ))			{ 				return false;
			}
			return base.EnsureVisible(nItem, lPartiallyVisible);
		}
		public override unsafe int _ProcessNotifyMsg(cControlNotifyEvent oEvent)
		{ 			VO._winLV_DISPINFO* oDispInfo;
			bool lCancel;
			switch( oEvent.NotifyCode )
			{ 			case 0xFFFFFF97u:
				this.EditCell();
				return 0;
			case 0xFFFFFF96u:
				oDispInfo = (VO._winLV_DISPINFO*)(void*) oEvent.lParam;
				lCancel = (void*) oDispInfo->item.pszText == null;
				return this.EditEnd( lCancel ) ? 1 : 0;
			case 0xFFFFFF9Bu:
			case 0xFFFFFFF4u:
				this._ExtEditSetColOptControlPos();
			break;
}
			return base._ProcessNotifyMsg( oEvent);
		}
		public override int AddItem(cListViewItem oListViewItem)
		{ 			if(!this.EditEnd( false ))			{ 				return -1;
			}
			return base.AddItem(oListViewItem);
		}

		public override unsafe void* EditItemLabel(int nItem)
		{ 			this.RowNo = nItem;
			this.ColumnNo = 0;
			this.EditCell();
			return null;
		}

		public virtual int ColumnNo  {		get {
			
			return this.nCurrentColumn;
		}
		set {
			if ( this.EditEnd( false ))
			{ 				this.nCurrentColumn = value;
				this._ExtEditSetColOptControlIcon();
				this._ExtEditSetColOptControlPos();
				this._ExtEditShowColOptControl();
			}
		}
		}

		public virtual cColor NonFocusedBKColor
		{
			get
			{
				return this.oNFBKColor;
			}
			set
			{
                this.oNFBKColor = value ?? new cColor(GetSysColor(15));
			}
		}

		public virtual cBoundingBox CurrentCellBoundingBox  {		get {
			
			return this.GetCellBoundingBox( this.RowNo , this.ColumnNo );
		}
		}

		public override bool DeleteAllColumns()
		{ 			if(!this.EditEnd( true ))			{ 				return false;
			}
			if ( base.DeleteAllColumns())
			{ 				ASize( this.aColInfo, 0u);
				this.nCurrentColumn = -1;
				this._ExtEditShowColOptControl();
				return true;
			}
			return false;
		}
		public override unsafe int Dispatch(cEvent oEvent)
		{ 			VO._winNMHDR* oNMHDR;
			if ( oEvent.uMsg == 0x004eu)
			{ 				oNMHDR = (VO._winNMHDR*)(void*) oEvent.lParam;
				if ( oNMHDR->_code == 0xFFFFFED3u || oNMHDR->_code == 0xFFFFFEBFu)
				{ 					this._ExtEditSetColOptControlPos();
				}
			}
			return base.Dispatch(  oEvent);
		}
		public override bool DeleteAllItems()
		{ 			if ( base.DeleteAllItems())
			{ 				this._ExtEditShowColOptControl();
				return true;
			}
			return false;
		}
		public override bool DeleteColumn(uint nColumn)
		{ 			if(!this.EditEnd( true ))			{ 				return false;
			}
			if ( base.DeleteColumn(  nColumn ))
			{ 				ADel( this.aColInfo, nColumn + 1u);
				ASize( this.aColInfo, ALen( this.aColInfo) - 1u);
				if(!( (uint)this.nCurrentColumn < this.ColumnCount))				{ 					this.ColumnNo = (int)( this.ColumnCount - 1u);
				}

				return true;
			}
			return false;
		}
		public override bool DeleteItem(uint nItem)
		{ 			if(!this.EditEnd( true ))			{ 				return false;
			}
			int nSelItem = this.RowNo;
			if ( base.DeleteItem(  nItem))
			{ 				if ( this.ItemCount > 0)
				{ 					if ( (int)nItem == nSelItem)
					{ 						if(!( nSelItem < this.ItemCount))						{ 							nSelItem = this.ItemCount - 1;
						}
						this.RowNo = nSelItem;
					}
				}
				else
				{ 					this.oExtEditOptBtn.Hide();
				}
				return true;
			}
			return false;
		}
		public override bool Destroy()
		{ if ( this.oExtEditControl!= null)
			{ 				this.oExtEditControl.EndWindow();
			}
			if ( this.oExtEditOptBtn!= null)
			{ 				this.oExtEditOptBtn.EndWindow();
			}
			if ( this.oListIcon!= null)
			{ 				this.oListIcon.Destroy();
			}
			if ( this.oPopupIcon != null)
			{ 				this.oPopupIcon.Destroy();
			}
			if ( this.oLogicIcon!= null)
			{ 				this.oLogicIcon.Destroy();
			}
			if ( this.oSpinnerIcon != null)
			{ 				this.oSpinnerIcon.Destroy();
			}
			this.oExtEditControl = null;
			this.oExtEditOptBtn = null;
			this.oListIcon = null;
			this.oPopupIcon = null;
			this.oLogicIcon = null;
			this.oSpinnerIcon = null;
			return base.Destroy();
		}
		public virtual  bool EditCell()
		{ 			if(!this.EditEnd( false ))			{ 				return false;
			}
			int nRow = this.RowNo;
			int nCol = this.ColumnNo;
			if(!this.EnsureCellVisible( nRow , nCol ))			{ 				return false;
			}
			cBoundingBox oBox;
			if ( ( oBox = this.GetCellBoundingBox( nRow , nCol ) ) == null)
			{ 				return false;
			}
			else
			{ 				// adjust bounding box to accomadate edit cell border...
				oBox.Left = oBox.Left - 1;
				oBox.Top = oBox.Top - 2;
				oBox.Right = oBox.Right + 1;
				oBox.Bottom = oBox.Bottom + 1;
				cGridEdit oCtrl;
				this.oEdit = ( cMaskedEdit) (object) (oCtrl = new cGridEdit(this , 4096u, oBox.Origin, oBox.Size));
				oCtrl.Font = this.oFont;
				oCtrl.TextValue = this.GetCellText( nRow , nCol );
				this.nEditRow = nRow;
				this.nEditCol = nCol;
				this.oExtEditControl = null;
				this.nExtEditMode = 0;
				if ( this._SendLVItemChangeEvent(0xFFFFFF97u, nRow, nCol, "", false) == 0)
				{ 					if ( (object)this.oEdit == (object)oCtrl)
					{ 						this.oExtEditOptBtn.Hide();
						this.oEdit.Show( 1);
						this.oEdit.Selection = new cSelection( 0, -1);
						return true;
					}
				}
				if ( (object)this.oEdit == (object)oCtrl)
				{ 					this.oEdit = null;
					this.oExtEditControl = null;
					this.nExtEditMode = 0;
					this.nEditRow = -1;
					this.nEditCol = -1;
				}
				oCtrl.EndWindow();
			}
			return false;
		}
		public virtual cPen GridPen  {		set {
			
			this.oGridPen = value;
			this.Repaint();
		}
		}
		public virtual  bool EditEnd(bool lCancel)
		{ 			string cEditValue = "";
			cGridEdit oEditCtrl;
			cControl oExtEditCtrl;
			int nExtEditMode;
			int nEditRow;
			int nEditCol;
			cGridListBox oExtEditLB = null;
			if ( lInHere)
				 return true;

			oEditCtrl = ( cGridEdit) (object) this.oEdit;
			oExtEditCtrl = this.oExtEditControl;
			nExtEditMode = this.nExtEditMode;
			nEditRow = this.nEditRow;
			nEditCol = this.nEditCol;
			switch( (nExtEditMode))
			{ 			case 0:
				if ( oEditCtrl == null)
				{ 					return true;
				}
				cEditValue = lCancel?"":oEditCtrl.TextValue;
			break;
			case 1:
				if ( oExtEditCtrl== null)
				{ 					return true;
				}
				oExtEditLB = ( cGridListBox) (object) oExtEditCtrl;
				cEditValue = lCancel?"":oExtEditLB.CurrentItem;
			break;
			case 4:
				if ( oEditCtrl== null)
				{ 					return true;
				}
				cEditValue = lCancel?"":oEditCtrl.TextValue;
			break;
			default:
				return true;
}
			lInHere = true;
			int ret = this._SendLVItemChangeEvent(0xFFFFFF96u, nEditRow, nEditCol, cEditValue, lCancel);
			if ( ret == 1)
			{ 				switch( (nExtEditMode))
				{ 				case 0:
					cEditValue = Transform( oEditCtrl.Value, oEditCtrl.Picture );
				break;
				case 1:
					cEditValue = oExtEditLB.CurrentItem;
				break;
				case 4:
					cEditValue = Transform( oEditCtrl.Value, oEditCtrl.Picture);
				break;
}
				this.SetCellText( (uint)nEditRow,(uint) nEditCol, cEditValue );
			}
			if ( ret == 2 && (object)oExtEditCtrl == (object)this.oExtEditControl && (object)oEditCtrl == (object)this.oEdit )
			{ 				if ( oExtEditCtrl != null)
				{ 					oExtEditCtrl.SetFocus();
				}
				else
if ( oEditCtrl != null)
				{ 					oEditCtrl.SetFocus();
					oEditCtrl.Selection = new cSelection( 0, -1);
				}
			}
			else
			{ 				ret = 0;
				if ( (object)oExtEditCtrl == (object)this.oExtEditControl && (object)oEditCtrl == (object)this.oEdit )
				{ 					this.oEdit = null;
					this.oExtEditControl = null;
					this.nExtEditMode = 0;
					this.nEditRow = -1;
					this.nEditCol = -1;
				}
				cBoundingBox oBox;
				if ( oEditCtrl != null)
				{ 					oBox = oEditCtrl.WindowArea;
					oEditCtrl.EndWindow();
					oBox.Left = oBox.Left - 10;
					oBox.Top = oBox.Top - 10;
					oBox.Right = oBox.Right + 10;
					oBox.Bottom = oBox.Bottom + 10;
					this.RepaintBoundingBox( oBox);
				}
				if ( oExtEditCtrl != null)
				{ 					oBox = oExtEditCtrl.WindowArea;
					oExtEditCtrl.EndWindow();
					oBox.Left = oBox.Left - 10;
					oBox.Top = oBox.Top - 10;
					oBox.Right = oBox.Right + 10;
					oBox.Bottom = oBox.Bottom + 10;
					this.RepaintBoundingBox( oBox);
				}
				this._ExtEditShowColOptControl();
			}
			lInHere = false;
			return ret < 2;
		}

		public override cColor TextColor  {		get {
			
			return this.oTextColor;
		}
		set {
			
			this.oTextColor = value;
			this.Repaint();
		}
		}
		public virtual bool EnsureCellVisible(int nRow , int nCol )
		{ 			if(!this.EditEnd( false ))			{ 				return false;
			}
			bool lRet = base.EnsureVisible((uint)nRow, false);
			if ( lRet)
			{ 				cBoundingBox oBox = this.GetCellBoundingBox( nRow, nCol );
				if ( oBox == null)
				{ 					return false;
				}
				if ( oBox.Left < 0)
				{ 					this.Scroll(new cDimension( oBox.Left,0));
				}
				else
				{ 					cDimension oWndSize = this.CanvasArea.Size;
					if ( oBox.Right > oWndSize.Width)
					{ 						this.Scroll(new cDimension( oBox.Right - oWndSize.Width - 1,0));
					}
				}

			}
			this._ExtEditSetColOptControlPos();
			return lRet;
		}
		public virtual bool EnsureColumnVisible(uint nCol )
		{ 			if(!this.EditEnd( false ))			{ 				return false;
			}
			cBoundingBox oBox;
			if ( ( oBox = this.GetCellBoundingBox( this.RowNo , (int)nCol ) ) == null)
			{ 				return false;
			}
			if ( oBox.Left < 0)
			{ 				this.Scroll(new cDimension( oBox.Left,0));
			}
			else
			{ 				cDimension oWndSize = this.CanvasArea.Size;
				if ( oBox.Right > oWndSize.Width)
				{ 					this.Scroll(new cDimension( oBox.Right - oWndSize.Width - 1,0));
				}
			}
			return true;
		}
		public virtual  unsafe bool ExtEditBegin()
		{ 			if(!this.EditEnd( false ))			{ 				return false;
			}
			if ( (IntPtr)GetFocus()!= this.hWnd)
			{ 				this.SetFocus();
			}
			int nRow = this.RowNo;
			int nCol = this.ColumnNo;
			if(!this.EnsureCellVisible( nRow , nCol ))			{ 				return false;
			}
			cBoundingBox oBox;
			if ( ( oBox = this.GetCellBoundingBox( nRow , nCol ) ) == null)
			{ 				return false;
			}
			else
			{ 				int nExtEditMode = (int)this.aColInfo.__GetElement( nCol );
				if ( nExtEditMode == 1)
				{ 					// List Box
					cGridListBox oCtrl;
					this.oExtEditControl = ( oCtrl = new cGridListBox(this, 4097u, oBox.Origin, oBox.Size));
					oCtrl.Font = this.oFont;
					this.nExtEditMode = nExtEditMode;
					this.nEditRow = nRow;
					this.nEditCol = nCol;
					if ( this._SendLVItemChangeEvent(0xFFFFFF97u, nRow, nCol, "", false) == 0)
					{ 						if ( oCtrl.CurrentItemNo < 0)
						{ 							oCtrl.CurrentItem = this.GetCellText( nRow, nCol );
							if ( oCtrl.CurrentItemNo < 0)
							{ 								oCtrl.CurrentItemNo = 0;
							}
						}
						if ( (object)this.oExtEditControl == (object)oCtrl)
						{ 							this.oExtEditOptBtn.Hide();
							this.oExtEditControl.Show( 1);
							return true;
						}
					}
					if ( (object)this.oExtEditControl == (object)oCtrl)
					{ 						this.oExtEditControl = null;
						this.nExtEditMode = 0;
						this.nEditRow = -1;
						this.nEditCol = -1;
					}
					oCtrl.EndWindow();
				}
else
if ( nExtEditMode == 3 || nExtEditMode == 2 )
				{ 					this.oExtEditControl = null;
					this.nExtEditMode = nExtEditMode;
					this.nEditRow = nRow;
					this.nEditCol = nCol;
					this._SendLVItemChangeEvent(0xFFFFFF97u, nRow, nCol, "", false);
					if ( this.oExtEditControl == null)
					{ 						this.nExtEditMode = 0;
						this.nEditRow = -1;
						this.nEditCol = -1;
					}
					return true;
				}
else
if ( nExtEditMode  == 4)
				{ 					// Numeric Spinner
					cGridEdit oCtrl;
					oBox.Left = oBox.Left - 1;
					oBox.Top = oBox.Top - 2;
					oBox.Right = oBox.Right + 1;
					oBox.Bottom = oBox.Bottom + 1;
					oCtrl = new cGridEdit(this, 4096u, oBox.Origin, oBox.Size);
					oCtrl.Font = this.oFont;
					oCtrl.Picture = "99999999";
					oCtrl.Value = Val( this.GetCellText( nRow, nCol ));
					cVerticalSpinner oSpin;
					(oSpin = new cVerticalSpinner(this, 4097u, __Usual._NIL, __Usual._NIL, __Usual._NIL, 1082130567)).Buddy = oCtrl;
					oSpin.Range = new cRange(-10000, 10000);
					oSpin.Position = (short)oCtrl.Value;
					this.oEdit = ( cMaskedEdit) (object) oCtrl;
					this.oExtEditControl = oSpin;
					this.nExtEditMode = nExtEditMode;
					this.nEditRow = nRow;
					this.nEditCol = nCol;
					if ( this._SendLVItemChangeEvent(0xFFFFFF97u, nRow, nCol, "", false) == 0)
					{ 						if ( (object)this.oEdit == (object)oCtrl)
						{ 							this.oExtEditOptBtn.Hide();
							this.oExtEditControl.Show( 1);
							this.oEdit.Show( 1);
							this.oEdit.Selection = new cSelection( 0, -1);
							return true;
						}
					}
					if ( (object)this.oEdit == (object)oCtrl)
					{ 						this.oEdit = null;
						this.oExtEditControl = null;
						this.nExtEditMode = 0;
						this.nEditRow = -1;
						this.nEditCol = -1;
					}
					oCtrl.EndWindow();
					oSpin.EndWindow();
				}
			}
			return false;
		}
		public virtual cControl ExtEditControl  {		get {
			
			return this.oExtEditControl;
		}
		}
		public virtual int ExtEditMode  {		get {
			
			return this.nExtEditMode;
		}
		}
		public override int OnFocusChange(cFocusChangeEvent oEvent)
		{ 			this.lHaveFocus = oEvent.GotFocus;
			cBoundingBox oBox = this.CurrentCellBoundingBox;
			if ( this.lHaveFocus && oBox == null)
			{ // if grid is empty, no box available :(
				cListViewItem oItem;
				if ( ( oItem = this.GetItem( 0u) ) != null)
				{ 					oItem.Focused = true;
					oItem.Selected = true;
					this.SetItemAttributes( oItem);
					oBox = this.CurrentCellBoundingBox;
				}
			}
			if ( oBox != null)
			{ 				this.RepaintBoundingBox( oBox);
			}
			return base.OnFocusChange( oEvent);
		}
		public override bool Scroll(cDimension oDimension)
		{ 			if(!this.EditEnd( false ))			{ 				return false;
			}
			return base.Scroll(oDimension);
		}

		public virtual cSpeedButton ExtEditOptionButton  {		get {
			
			return this.oExtEditOptBtn;
		}
		}
		public virtual unsafe int RowNo  {		get {
			
			return ListView_GetNextItem( (void*)this.hWnd, -1, 1);
		}
		set {

			if(!this.EditEnd( false ))			{ 			}
			else
			{ 				uint nAttr = LVIS_SELECTED |LVIS_FOCUSED ;
				ListView_SetItemState( (void*)this.hWnd, (uint)value, nAttr, nAttr);
			}
		}
		}
		public override uint ExtendedListViewStyle  {
		set {
		base.ExtendedListViewStyle  =  value;
			this.lRowSelect = (value & LVS_EX_FULLROWSELECT) == LVS_EX_FULLROWSELECT;
		}
		}

		public virtual cColor NonFocusedTextColor
		{
			get
			{
				return this.oNFTextColor;
			}
			set
			{
                this.oNFTextColor = value ?? new cColor(GetSysColor(14));
			}
		}
		public override bool SetColumnAttributes(cListViewColumn oListViewColumn)
		{ 			if ( base.SetColumnAttributes(oListViewColumn )&& (uint)oListViewColumn.ColumnIndex < ALen( this.aColInfo))
			{ 				this.aColInfo.__SetElement( oListViewColumn.ExtEditMode, oListViewColumn.ColumnIndex );
				return true;
			}
			return false;
		}
		public override cListViewColumn GetColumn(uint nColumn)
		{ 			cListViewColumn oCol = base.GetColumn(nColumn);
			if ( oCol!= null)
			{ 				oCol.ExtEditMode = (int)this.aColInfo.__GetElement( (int) nColumn );
			}
			return oCol;
		}

		public virtual cColor HilightedBKColor
		{
			get
			{
				return this.oHiLiteBKColor;
			}
			set
			{
                this.oHiLiteBKColor = value ?? new cColor(GetSysColor(13));
				this.RepaintBoundingBox( this.CurrentCellBoundingBox);
			}
		}
		public virtual bool SetColumnExtEditOption(uint nCol , int nExtEditOption )
		{ 			if ( nCol >= ALen( this.aColInfo) || !this.EditEnd( false ))
			{ 				return false;
			}
			this.aColInfo.__SetElement( nExtEditOption, (int) nCol );
			if ( this.nCurrentColumn == (int)nCol)
			{ 				this._ExtEditSetColOptControlIcon();
				this._ExtEditSetColOptControlPos();
				this._ExtEditShowColOptControl();
			}
			return true;
		}

		public virtual cColor HilightedTextColor
		{
			get
			{
				return this.oHiLiteTextColor;
			}
			set
			{
                this.oHiLiteTextColor = value ?? new cColor(GetSysColor(14));
				this.RepaintBoundingBox( this.CurrentCellBoundingBox);
			}
		}
		public override int InsertColumn(cListViewColumn oListViewColumn)
		{ 			if(!this.EditEnd( false ))			{ 				return -1;
			}
			int nCol = base.InsertColumn(oListViewColumn);
			if ( nCol >= 0)
			{ 				ASize( this.aColInfo, ALen( this.aColInfo) + 1u);
				AIns( this.aColInfo, (uint)(nCol + 1));
				this.aColInfo.__SetElement( (int)oListViewColumn.ExtEditMode, nCol );
			}
			return nCol;
		}
		public override unsafe int OnGetDlgCode(cEvent oEvent)
		{ 			VO._winMSG* pMsg;
			if ( oEvent.lParam != 0)
			{ 				pMsg = (VO._winMSG*)(void*) oEvent.lParam;
				if ( pMsg->message == 0x100u && (uint)pMsg->wParam == 13u)
				{ 					return 0x0004;
				}
			}
			return base.OnGetDlgCode( oEvent );
		}
		public override int OnKeyChar(cKeyEvent oEvent)
		{ 			return 0;
		}
		public override int OnKeyUp(cKeyEvent oEvent)
		{ 			return 0;
		}
		public override int OnMouseButtonDoubleClick(cMouseEvent oEvent)
		{ 			if(!this.EditEnd( false ))			{ 				return 0;
			}
			if ( this.GetItemIndexFromPoint( oEvent.Position ) < 0)
			{ 				return 0;
			}
			else
			{ 				return base.OnMouseButtonDoubleClick( oEvent);
			}
		}
		public override unsafe int OnMouseButtonDown(cMouseEvent oEvent)
		{ 			if ( (IntPtr)GetFocus()!= this.hWnd)
			{ 				this.SetFocus();
			}
			cPoint oPt;
			int nItem = this.GetItemIndexFromPoint( oPt  = oEvent.Position );
			if ( nItem < 0)
			{ 				return base.OnMouseButtonDown(oEvent);
			}
			int nCol = -1;
			int nLeft;
			cPoint oLoc = this.GetItemPosition( (uint)nItem );
			nLeft = oLoc.X;
			int nWidth;
			uint nLastCol; uint i;
			nLastCol = this.ColumnCount - 1u; i=0u;
			while ( i <= nLastCol)
			{ 				nWidth = this.GetColumnWidth( i);
				if ( oPt.X >= nLeft && oPt.X <= nLeft + nWidth )
				{ 					nCol = (int)i;
					break;
				}
				else
{ 					nLeft += nWidth;
				}
			i++;
			}
			if ( nCol < 0)
			{ 				return base.OnMouseButtonDown(oEvent);
			}
			int nRow = this.RowNo;
			if ( nRow == nItem && this.nCurrentColumn == nCol )
			{ 				return base.OnMouseButtonDown(oEvent);
			}
			this.RepaintBoundingBox( this.CurrentCellBoundingBox);
			if ( nRow != nItem)
			{ 				// Not the same row
				this.RowNo = nItem;
			}
			this.ColumnNo = nCol;
			this.RepaintBoundingBox( this.CurrentCellBoundingBox);
			this.UpdateWindow();
			this.EnsureCellVisible(nItem, nCol);
			return base.OnMouseButtonDown( oEvent);
		}

		public override int OnScrollBarChange(cScrollBarChangeEvent oEvent)
		{ 			int uRes; 			if ( !this.EditEnd( false ))
			{ 				return 0;
			}
			uRes = ((cControl)this)._Default( (cEvent)oEvent);
			this._ExtEditSetColOptControlPos();
			return uRes;
		}
		public virtual unsafe void SetCellText(uint nRow , uint nCol , string cText )
		{ 			void* hText = (void*)StringAlloc( cText );
			ListView_SetItemText( (void*)this.hWnd, nRow, (int)nCol, (__Psz) hText);
			MemFree( hText);
		}

		private const uint LVM_GETITEMTEXT = 0x102Du;
		private const uint LVM_GETSUBITEMRECT = 0x1038u;
		private const uint WM_NOTIFY = 0x004Eu;

		[ClipperCallingConvention(new string[] { "oOwner", "xID", "oPoint", "oDimension", "kStyle" })]
		public cGrid(params __Usual[] args) : base(args)
		{
			this.aColInfo = new __Array();
			this.nCurrentColumn = -1;
			this.nEditRow = -1;
			this.nEditCol = -1;
			this.oExtEditOptBtn = new cSpeedButton(this, 4099u, new cPoint(0, 0), new cDimension(16, 16));
			this.oExtEditOptBtn.Hide();
		}

		/// <summary>The box of a cell (row nRow, column nCol) in the grid's canvas, or NULL_OBJECT.</summary>
		public virtual unsafe cBoundingBox GetCellBoundingBox(int nRow, int nCol)
		{
			VO._winRECT sRect;
			if ( nRow < 0 || nCol < 0)
			{ 				return null;
			}
			sRect.top = nCol;
			sRect.left = 0;			// LVIR_BOUNDS
			sRect.right = 0;
			sRect.bottom = 0;
			if ( this.SendMessage( LVM_GETSUBITEMRECT, nRow, (int)(IntPtr)(&sRect)) == 0)
			{ 				return null;
			}
			if ( nCol == 0)
			{ 				// the first column's box is the whole row: cut it to the column
				sRect.right = sRect.left + this.GetColumnWidth( 0u);
			}
			return new cBoundingBox( new cPoint( sRect.left, sRect.top), new cDimension( sRect.right - sRect.left, sRect.bottom - sRect.top));
		}

		/// <summary>The text of a cell.</summary>
		public virtual unsafe string GetCellText(int nRow , int nCol )
		{
			VO._winLV_ITEM sItem = default(VO._winLV_ITEM);
			byte* pBuffer = (byte*)MemAlloc( 1024u);
			sItem.iSubItem = nCol;
			sItem.pszText = pBuffer;
			sItem.cchTextMax = 1024;
			int nLen = this.SendMessage( LVM_GETITEMTEXT, nRow, (int)(IntPtr)(&sItem));
			string cText = Mem2String( pBuffer, (uint)Math.Max( nLen, 0));
			MemFree( pBuffer);
			return cText;
		}

		/// <summary>Tells the owner that a cell edit begins or ends (LVN_BEGINLABELEDIT/LVN_ENDLABELEDIT, as a
		/// list view's label edit): its answer is 0 to go on, 1 to store the edited text, 2 to keep editing.</summary>
		public virtual unsafe int _SendLVItemChangeEvent(uint nCode, int nRow, int nCol, string cText, bool lCancel)
		{
			// the notification lives in low memory: the event reads it through a 32-bit lParam
			VO._winLV_DISPINFO* pInfo = (VO._winLV_DISPINFO*)__WCLowAlloc( (UIntPtr)(uint)sizeof(VO._winLV_DISPINFO));
			void* pText = lCancel ? null : (void*)StringAlloc( cText);
			pInfo->hdr.hwndFrom = (void*)this.hWnd;
			pInfo->hdr.idFrom = (uint)this.ControlID;
			pInfo->hdr._code = nCode;
			pInfo->item.mask = 1u;		// LVIF_TEXT
			pInfo->item.iItem = nRow;
			pInfo->item.iSubItem = nCol;
			pInfo->item.pszText = (byte*)pText;
			int nRet = this.oParent.OnListViewItemChange( new cListViewItemChangeEvent( new cEvent( (void*)this.ParenthWnd, WM_NOTIFY, (uint)this.ControlID, (int)(IntPtr)pInfo, this.oParent)));
			if ( pText != null)
			{ 				MemFree( pText);
			}
			__WCLowFree( pInfo, (UIntPtr)(uint)sizeof(VO._winLV_DISPINFO));
			return nRet;
		}
	}
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class cGridCellDrawItem
	{ 		public cGrid Grid;

		public bool HasFocus;

		public int ColumnNo;

		public int RowNo;

		public unsafe void* hDC;

		public string TextValue;

		public cColor TextBackGroundColor;

		public cColor TextColor;

		public int TextAlignment;

		public cFont Font;

		public unsafe VO._winRECT* Rect;

		public cGridCellDrawItem()
         { 			this.TextValue = "";
		}
	}

}
