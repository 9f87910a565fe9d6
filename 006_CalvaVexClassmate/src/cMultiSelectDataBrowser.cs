/*
 * Adds multi-row selection to a data browser by keeping the selected record numbers in aSelected,
 * in ascending order with no duplicates. The key, mouse and scroll handlers set lSuspendSelect
 * while the base class moves the server. This stops the navigation overrides (Skip, PageUp, GoTop
 * and others) from adding each record they pass. Each handler then picks a plain, toggled (Ctrl)
 * or range (Shift) selection, repaints, and reports the change. Changes are reported through
 * base._FireEvent(0, ...), which goes around this class's own _FireEvent override, because that
 * override swallows event 0.
 */
namespace CalvaVex.Classmate
{
	using System;
	using System.Runtime.InteropServices;
	using Vulcan;

#pragma warning disable 1591

	/// <summary>
	/// The selection is kept as record numbers rather than rows, so it survives scrolling. Every
	/// insert goes through _SelectRecord, which keeps the array sorted so IsSelected can
	/// binary-search it.
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class cMultiSelectDataBrowser : cDataBrowser
	{
		private const uint VK_SHIFT = 0x10;
		private const uint VK_CONTROL = 0x11;

		protected __Array aSelected = new __Array();
		protected bool lSuspendSelect;

		public cMultiSelectDataBrowser(cWindow oOwner, uint nId, cPoint oPoint, cDimension oDimension)
			: base(oOwner, nId, oPoint, oDimension)
		{
		}

		/// <summary>
		/// Binary search over 1-based positions, where nStep is the low bound and nMax the high
		/// bound. Example with {2,5,9} and target 9: mid is 2 (value 5), so the low bound moves to
		/// 3; the next mid is 3 (value 9), so it returns true.
		/// </summary>
		public virtual bool IsSelected(int nTarget)
		{
			int nStep, nPos, nMid, nMax, nCural;
			nStep = 1;
			nMax = (int)VulcanRTFuncs.Functions.ALen(aSelected);
			while (nStep <= nMax)
			{
				nPos = nMax - nStep + 1;
				nMid = nStep + nPos / 2;
				nCural = (int)aSelected.__GetElement(nMid - 1);
				if (nCural == nTarget)
				{
					return true;
				}
				if (nCural > nTarget)
				{
					nMax = nMid - 1;
				}
				else
				{
					nStep = nMid + 1;
				}
			}
			return false;
		}

		/// <summary>
		/// The setter is left empty, so assigning RowSelect has no effect.
		/// </summary>
		public override bool RowSelect
		{
			set
			{
			}
		}

		/// <summary>
		/// Swallows event 0 arriving through the virtual path, so only this class's direct
		/// base._FireEvent calls report selection changes.
		/// </summary>
		public override int _FireEvent(int nEvent, object oEvent)
		{
			if (nEvent == 0)
			{
				return 0;
			}
			return base._FireEvent(nEvent, oEvent);
		}

		/// <summary>
		/// Inserts in sorted order and returns false for record numbers below 1. The scan finds the
		/// first element that is at least nRecNo. If that element equals nRecNo, nothing changes.
		/// Example: {2,5,9} plus 7 finds 9 at position 3, grows the array to 4, shifts 9 to
		/// position 4 and writes 7 at position 3.
		/// </summary>
		public virtual bool _SelectRecord(int nRecNo)
		{
			uint nPos;
			if (nRecNo < 1)
			{
				return false;
			}
			nPos = VulcanRTFuncs.Functions.AScan((__Usual)aSelected, (__Usual)(Codeblock)new _RecNoScanBlock(nRecNo));
			if (nPos != 0)
			{
				if (aSelected.__GetElement((int)nPos - 1) != (__Usual)nRecNo)
				{
					// The array grows before AIns so the last element is shifted into the new slot
					// instead of being pushed off the end.
					VulcanRTFuncs.Functions.ASize(aSelected, VulcanRTFuncs.Functions.ALen(aSelected) + 1);
					VulcanRTFuncs.Functions.AIns(aSelected, nPos);
					aSelected.__SetElement((__Usual)nRecNo, (int)nPos - 1);
				}
			}
			else
			{
				// No element is at least nRecNo, so appending keeps the order.
				VulcanRTFuncs.Functions.AAdd(aSelected, (__Usual)nRecNo);
			}
			return true;
		}

		public virtual void ClearSelection()
		{
			VulcanRTFuncs.Functions.ASize(aSelected, 0);
			Repaint();
			base._FireEvent(0, new cDataBrowserCellSelectionChangeEvent(new __Usual[] { this }));
		}

		/// <summary>
		/// Selects every record from the current one, stepping by nDirection until it reaches
		/// nStopRec or hits Bof or Eof. nSkip adds up the signed steps so the last Skip can return
		/// the server to the record it started on. Returns false only when there is no server.
		/// </summary>
		public virtual bool _SelectUntil(int nStopRec, int nDirection)
		{
			int nSkip, nRecNo;
			if (oServer == null)
			{
				return false;
			}
			nSkip = 0;
			nRecNo = oServer.RecNo;
			_SelectRecord(nRecNo);
			while (true)
			{
				if (nRecNo == nStopRec)
				{
					break;
				}
				oServer.Skip(nDirection);
				if (oServer.Bof || oServer.Eof)
				{
					break;
				}
				nSkip = nSkip + nDirection;
				nRecNo = oServer.RecNo;
				_SelectRecord(nRecNo);
			}
			oServer.Skip(-nSkip);
			return true;
		}

		/// <summary>
		/// When not suspended, the new current record is added to the existing selection, not
		/// swapped in for it. GoTop, GoBottom, PageUp and Skip behave the same way.
		/// </summary>
		public override bool PageDown()
		{
			bool lOk;
			lOk = base.PageDown();
			if (lOk)
			{
				if (!lSuspendSelect)
				{
					_SelectRecord(oServer.RecNo);
					base._FireEvent(0, new cDataBrowserCellSelectionChangeEvent(new __Usual[] { this }));
				}
			}
			return lOk;
		}

		public override bool GoTop()
		{
			bool lOk;
			lOk = base.GoTop();
			if (lOk)
			{
				if (!lSuspendSelect)
				{
					_SelectRecord(oServer.RecNo);
					base._FireEvent(0, new cDataBrowserCellSelectionChangeEvent(new __Usual[] { this }));
				}
			}
			return lOk;
		}

		/// <summary>
		/// Unlike the other navigation overrides, this ignores lSuspendSelect.
		/// </summary>
		public override bool Delete()
		{
			bool lOk;
			lOk = base.Delete();
			if (lOk)
			{
				_SelectRecord(oServer.RecNo);
				base._FireEvent(0, new cDataBrowserCellSelectionChangeEvent(new __Usual[] { this }));
			}
			return lOk;
		}

		/// <summary>
		/// Returns a copy, so callers cannot change the internal array.
		/// </summary>
		public virtual __Array Selected
		{
			get
			{
				return VulcanRTFuncs.Functions.AClone(aSelected);
			}
			set
			{
				if (oServer != null)
				{
					// The incoming array is cloned and sorted, because IsSelected and
					// _SelectRecord depend on ascending order.
					aSelected = VulcanRTFuncs.Functions.ASort((__Usual)VulcanRTFuncs.Functions.AClone(value));
					Repaint();
					base._FireEvent(0, new cDataBrowserCellSelectionChangeEvent(new __Usual[] { this }));
				}
			}
		}

		public override bool GoBottom()
		{
			bool lOk;
			lOk = base.GoBottom();
			if (lOk)
			{
				if (!lSuspendSelect)
				{
					_SelectRecord(oServer.RecNo);
					base._FireEvent(0, new cDataBrowserCellSelectionChangeEvent(new __Usual[] { this }));
				}
			}
			return lOk;
		}

		public override int OnFocusChange(cFocusChangeEvent oEvent)
		{
			if (oServer != null)
			{
				// Repaints only when the selection holds something other than just the current
				// record.
				if (VulcanRTFuncs.Functions.ALen(aSelected) > 1 || (VulcanRTFuncs.Functions.ALen(aSelected) == 1 && aSelected.__GetElement(0) != (__Usual)oServer.RecNo))
				{
					Repaint();
				}
			}
			return base.OnFocusChange(oEvent);
		}

		public override int OnKeyDown(cKeyEvent oEvent)
		{
			int nRes;
			uint uKey;
			bool lUpKey, lDownKey;
			int nCurrRec;
			bool lShiftDown;
			uKey = oEvent.KeyCode;
			// Key codes are split into an upward set and a downward set. Any other key goes
			// straight to the base handler.
			lUpKey = uKey == 38 || uKey == 33 || uKey == 36;
			lDownKey = uKey == 40 || uKey == 34 || uKey == 35;
			if (oServer == null || (!lUpKey && !lDownKey))
			{
				nRes = base.OnKeyDown(oEvent);
			}
			else
			{
				lSuspendSelect = true;
				nCurrRec = oServer.RecNo;
				lShiftDown = CalvaVex_Classmate_Gui.Functions.IsKeyPressed(VK_SHIFT);
				if (!lShiftDown)
				{
					// The full repaint is skipped when the selection is already just the current
					// record, since clearing it changes nothing on screen.
					if (VulcanRTFuncs.Functions.ALen(aSelected) != 1 || aSelected.__GetElement(0) != (__Usual)nCurrRec)
					{
						Repaint();
					}
					VulcanRTFuncs.Functions.ASize(aSelected, 0);
				}
				base.OnKeyDown(oEvent);
				if (lShiftDown && lUpKey)
				{
					// After moving up with Shift held, this walks forward back to the starting
					// record, selecting every record passed over.
					_SelectUntil(nCurrRec, 1);
					Repaint();
				}
				else if (lShiftDown && lDownKey)
				{
					_SelectUntil(nCurrRec, -1);
					Repaint();
				}
				else if (_SelectRecord(oServer.RecNo))
				{
					RepaintBoundingBox(CurrentCellBoundingBox);
				}
				UpdateWindow();
				lSuspendSelect = false;
				// Reported after lSuspendSelect is cleared, even when the key only moved the
				// cursor.
				base._FireEvent(0, new cDataBrowserCellSelectionChangeEvent(new __Usual[] { this }));
				nRes = 0;
			}
			return nRes;
		}

		public override int OnMouseButtonDown(cMouseEvent oEvent)
		{
			int nRetCode, nCurrRow, nCurrRec;
			bool lCtrl, lShift;
			if (oServer == null)
			{
				nRetCode = base.OnMouseButtonDown(oEvent);
			}
			else
			{
				lSuspendSelect = true;
				nCurrRec = oServer.RecNo;
				nCurrRow = nCurrentRow;
				lCtrl = CalvaVex_Classmate_Gui.Functions.IsKeyPressed(VK_CONTROL);
				lShift = CalvaVex_Classmate_Gui.Functions.IsKeyPressed(VK_SHIFT);
				if (!lCtrl && !lShift)
				{
					if (VulcanRTFuncs.Functions.ALen(aSelected) != 1 || aSelected.__GetElement(0) != (__Usual)nCurrRec)
					{
						Repaint();
					}
					VulcanRTFuncs.Functions.ASize(aSelected, 0);
				}
				nRetCode = base.OnMouseButtonDown(oEvent);
				if (lCtrl)
				{
					// With Ctrl held, the clicked record is added or removed and the rest of the
					// selection stays.
					if (ToggleSelection(oServer.RecNo))
					{
						RepaintBoundingBox(CurrentCellBoundingBox);
					}
				}
				else if (lShift)
				{
					// nCurrentRow is compared before and after the click. A click lower down walks
					// backward to the original record, and a click higher up walks forward.
					if (nCurrentRow > nCurrRow)
					{
						if (_SelectUntil(nCurrRec, -1))
						{
							Repaint();
						}
					}
					else if (nCurrentRow < nCurrRow)
					{
						if (_SelectUntil(nCurrRec, 1))
						{
							Repaint();
						}
					}
				}
				else if (_SelectRecord(oServer.RecNo))
				{
					RepaintBoundingBox(CurrentCellBoundingBox);
				}
				UpdateWindow();
				lSuspendSelect = false;
				base._FireEvent(0, new cDataBrowserCellSelectionChangeEvent(new __Usual[] { this }));
			}
			return nRetCode;
		}

		public override int OnScrollBarChange(cScrollBarChangeEvent oEvent)
		{
			int nRetCode, nCurrRec;
			bool lShift;
			// Horizontal scrolls and events of type 8 are passed through with no change to the
			// selection.
			if (oServer == null || !oEvent.IsVerticalScroll || oEvent.Type == 8)
			{
				nRetCode = base.OnScrollBarChange(oEvent);
			}
			else
			{
				lSuspendSelect = true;
				nCurrRec = oServer.RecNo;
				lShift = CalvaVex_Classmate_Gui.Functions.IsKeyPressed(VK_SHIFT);
				// A single selection on the current record is dropped so it follows the scroll. A
				// larger selection is kept.
				if (!lShift && VulcanRTFuncs.Functions.ALen(aSelected) == 1 && aSelected.__GetElement(0) == (__Usual)nCurrRec)
				{
					VulcanRTFuncs.Functions.ASize(aSelected, 0);
				}
				nRetCode = base.OnScrollBarChange(oEvent);
				// With Shift held and records already selected, the scroll adds nothing and fires
				// no event.
				if (!lShift || VulcanRTFuncs.Functions.ALen(aSelected) == 0)
				{
					if (_SelectRecord(oServer.RecNo))
					{
						RepaintBoundingBox(CurrentCellBoundingBox);
					}
					UpdateWindow();
					lSuspendSelect = false;
					base._FireEvent(0, new cDataBrowserCellSelectionChangeEvent(new __Usual[] { this }));
				}
				// Clears the flag on the Shift path too, where the block above was skipped.
				lSuspendSelect = false;
			}
			return nRetCode;
		}

		public override bool PageUp()
		{
			bool lOk;
			lOk = base.PageUp();
			if (lOk)
			{
				if (!lSuspendSelect)
				{
					_SelectRecord(oServer.RecNo);
					base._FireEvent(0, new cDataBrowserCellSelectionChangeEvent(new __Usual[] { this }));
				}
			}
			return lOk;
		}

		public override bool Refresh()
		{
			bool lOk;
			// Clears the selection before the base refresh, then selects only the record that ends
			// up current.
			VulcanRTFuncs.Functions.ASize(aSelected, 0);
			lOk = base.Refresh();
			if (lOk)
			{
				if (oServer != null && _SelectRecord(oServer.RecNo))
				{
					RepaintBoundingBox(CurrentCellBoundingBox);
					base._FireEvent(0, new cDataBrowserCellSelectionChangeEvent(new __Usual[] { this }));
				}
			}
			return lOk;
		}

		/// <summary>
		/// Walks backward to Bof and then forward to Eof, selecting each record, and after each
		/// walk skips back by the counted steps. The backward count starts at -1, so it returns one
		/// step fewer than the number of backward skips taken.
		/// </summary>
		public virtual void SelectAll()
		{
			int nRecNo;
			if (oServer == null)
			{
				return;
			}
			nRecNo = -1;
			while (!oServer.Bof)
			{
				nRecNo = nRecNo + 1;
				_SelectRecord(oServer.RecNo);
				oServer.Skip(-1);
			}
			if (nRecNo > 0)
			{
				oServer.Skip(nRecNo);
			}
			nRecNo = 0;
			while (!oServer.Eof)
			{
				nRecNo = nRecNo + 1;
				_SelectRecord(oServer.RecNo);
				oServer.Skip(1);
			}
			if (nRecNo > 0)
			{
				oServer.Skip(-nRecNo);
			}
			Repaint();
			base._FireEvent(0, new cDataBrowserCellSelectionChangeEvent(new __Usual[] { this }));
		}

		public virtual uint SelectedItems
		{
			get
			{
				return VulcanRTFuncs.Functions.ALen(aSelected);
			}
		}

		/// <summary>
		/// Removal uses an exact match. ADel clears the last slot and ASize then drops it, so the
		/// order is kept. A record that is not found is inserted in sorted order. The event fires
		/// in both cases.
		/// </summary>
		public virtual bool ToggleSelection(int nRecNo)
		{
			uint nPos;
			if (nRecNo < 1)
			{
				return false;
			}
			nPos = VulcanRTFuncs.Functions.AScan((__Usual)aSelected, (__Usual)nRecNo);
			if (nPos != 0)
			{
				VulcanRTFuncs.Functions.ADel(aSelected, nPos);
				VulcanRTFuncs.Functions.ASize(aSelected, VulcanRTFuncs.Functions.ALen(aSelected) - 1);
			}
			else
			{
				_SelectRecord(nRecNo);
			}
			base._FireEvent(0, new cDataBrowserCellSelectionChangeEvent(new __Usual[] { this }));
			return true;
		}

		public override bool Skip(int nSkip)
		{
			bool lSkip;
			lSkip = base.Skip(nSkip);
			if (lSkip)
			{
				if (!lSuspendSelect)
				{
					_SelectRecord(oServer.RecNo);
					base._FireEvent(0, new cDataBrowserCellSelectionChangeEvent(new __Usual[] { this }));
				}
			}
			return lSkip;
		}

		/// <summary>
		/// Scan condition for _SelectRecord: true for the first element at or above nRecNo, which
		/// is the sorted insertion point.
		/// </summary>
		private sealed class _RecNoScanBlock : Codeblock
		{
			private readonly int nRecNo;

			public _RecNoScanBlock(int nRecNo) : base(1)
			{
				this.nRecNo = nRecNo;
			}

			public override __Usual Eval(params __Usual[] args)
			{
				return (int)args[0] >= nRecNo;
			}
		}
	}

#pragma warning restore 1591
}
