/*
 * Builds the legend page of the graph wizard, with a visibility check box, five position radio
 * buttons and buttons for border color, background color and font. TabSelected loads the sample
 * graph's oLegend into the controls while lStable is cleared. After that, OnControlClick writes
 * each click back to the legend and repaints. Hiding the legend disables all eight position and
 * style controls, and the same enable rule appears in both TabSelected and OnControlClick, so the
 * two must change together. The color and font buttons open a dialog on the current value and
 * store the result only when the dialog returns true.
 */
using System.Runtime.InteropServices;
using Vulcan;
using CalvaVex.Classmate;
namespace CalvaVex.ReportPro3
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class rpGWLegendDlg : rpGWBaseTab
	{
		private const uint LANG_LEGEND_CAPTION = 4978u;
		private const uint LANG_REPORTS_VISIBLE = 4958u;
		private const uint LANG_REPORTS_POSITION = 4959u;
		private const int CD_INITRESTOREDIR = 1;

		protected cCheckBox oDCVisibleBtn;
		protected cGroupBox oDCSep1;
		protected cRadioButton oCCTopBtn;
		protected cRadioButton oCCLeftBtn;
		protected cRadioButton oCCBestBtn;
		protected cRadioButton oCCRightBtn;
		protected cRadioButton oCCBottomBtn;
		protected cGroupBox oDCSep2;
		protected cPushButton oCCBorderColorBtn;
		protected cPushButton oCCBkGndColorBtn;
		protected cPushButton oCCLegendFontBtn;

		/// <summary>
		/// Controls are created before PostInit, so it can set the check box and group box
		/// captions.
		/// </summary>
		public rpGWLegendDlg(params __Usual[] args) : base(args)
		{
			oDCVisibleBtn = new CalvaVex.Classmate.cCheckBox(rpDialog._CtlArgs(this, 100, 220, 10, 200, 20));
			oDCSep1 = new CalvaVex.Classmate.cGroupBox(rpDialog._CtlArgs(this, 101, 220, 34, 300, 16));
			oCCTopBtn = new CalvaVex.Classmate.cRadioButton(rpDialog._CtlArgs(this, 102, 220, 54, 140, 20));
			oCCLeftBtn = new CalvaVex.Classmate.cRadioButton(rpDialog._CtlArgs(this, 103, 220, 78, 140, 20));
			oCCBestBtn = new CalvaVex.Classmate.cRadioButton(rpDialog._CtlArgs(this, 104, 220, 102, 140, 20));
			oCCRightBtn = new CalvaVex.Classmate.cRadioButton(rpDialog._CtlArgs(this, 105, 220, 126, 140, 20));
			oCCBottomBtn = new CalvaVex.Classmate.cRadioButton(rpDialog._CtlArgs(this, 106, 220, 150, 140, 20));
			oCCBorderColorBtn = new CalvaVex.Classmate.cPushButton(rpDialog._CtlArgs(this, 107, 220, 174, 120, 24));
			oCCBkGndColorBtn = new CalvaVex.Classmate.cPushButton(rpDialog._CtlArgs(this, 108, 220, 202, 120, 24));
			oCCLegendFontBtn = new CalvaVex.Classmate.cPushButton(rpDialog._CtlArgs(this, 109, 220, 230, 120, 24));
			PostInit(oParent, __Usual._NIL);
		}
		public override cWindow PostInit(cWindow oParent, __Usual uExtra)
		{
			cHelpTopic = "Graph Wizard - Legend Tab";
			this.Caption = PririZa.Functions.rpLangString(LANG_LEGEND_CAPTION);
			oDCVisibleBtn.Caption = PririZa.Functions.rpLangString(LANG_REPORTS_VISIBLE);
			oDCSep1.Caption = PririZa.Functions.rpLangString(LANG_REPORTS_POSITION);
			return this;
		}
		/// <summary>
		/// Seeds the dialog with the legend's current back color. If Show returns false, the legend
		/// is left as it was and nothing repaints.
		/// </summary>
		public virtual void BkGndColorBtn()
		{
			rpGraph _oGraph = base.SampleGraph;
			rpGraphLegend _oGraphLegend = _oGraph.oLegend;
			cColorDialog _oColorDialog = new cColorDialog(new __Usual[]{ this });
			_oColorDialog.Color = _oGraphLegend.ColorBack;
			if (_oColorDialog.Show(CD_INITRESTOREDIR))
			{
				_oGraphLegend.ColorBack = _oColorDialog.Color;
				this.RepaintSample();
			}
		}
		/// <summary>
		/// Same flow as BkGndColorBtn, but for ColorOutLine.
		/// </summary>
		public virtual void BorderColorBtn()
		{
			rpGraph _oGraph = base.SampleGraph;
			rpGraphLegend _oGraphLegend = _oGraph.oLegend;
			cColorDialog _oColorDialog = new cColorDialog(new __Usual[]{ this });
			_oColorDialog.Color = _oGraphLegend.ColorOutLine;
			if (_oColorDialog.Show(CD_INITRESTOREDIR))
			{
				_oGraphLegend.ColorOutLine = _oColorDialog.Color;
				this.RepaintSample();
			}
		}
		public virtual void LegendFontBtn()
		{
			rpGraph _oGraph = base.SampleGraph;
			rpGraphColumn _oCol;
			rpGraphAxisX _oGraphAxisX;
			rpGraphFont _oGFnt;
			rpGraphFont _oGFont2;
			// lColumnFont is the inverse of the X-axis tab's rule: it is true when the graph is
			// bar or line and SkipperRotate is set, or is neither and SkipperRotate is clear. For
			// a bar graph with SkipperRotate false it is false, so this button edits the X-axis
			// label font.
			bool lColumnFont = !(((_oGraph.IsTypeBar() || _oGraph.IsTypeLine()) && !_oGraph.SkipperRotate) || (!(_oGraph.IsTypeBar() || _oGraph.IsTypeLine()) && _oGraph.SkipperRotate));
			if (lColumnFont)
			{
				// With no columns there is no title font to edit, so the method returns before any
				// dialog opens.
				if (VulcanRTFuncs.Functions.ALen(_oGraph.aCols) == 0u)
				{
					return;
				}
				_oCol = (rpGraphColumn)__Usual.ToObject(_oGraph.aCols.__GetElement(0));
				_oGFnt = _oCol.oTitleFont;
			}
			else
			{
				_oGraphAxisX = _oGraph.oAxisX;
				_oGFnt = _oGraphAxisX.oLabelFont;
			}
			if (WelnoRix.Functions.GWSetFont(this, _oGFnt))
			{
				if (lColumnFont)
				{
					uint nCount = VulcanRTFuncs.Functions.ALen(_oGraph.aCols);
					// Element nW - 1, for nW from 2, visits every column after the first, and
					// CopyGraphFont is called with that column's title font and the edited font.
					// Three columns visit elements 1 and 2, and one column visits none.
					for (uint nW = 2u; nW <= nCount; nW++)
					{
						_oCol = (rpGraphColumn)__Usual.ToObject(_oGraph.aCols.__GetElement((int)nW - 1));
						_oGFont2 = _oCol.oTitleFont;
						WelnoRix.Functions.CopyGraphFont(_oGFont2, _oGFnt);
					}
				}
				this.RepaintSample();
			}
		}
		public override int OnControlClick(cControlClickEvent oEvent)
		{
			cControl _oControl;
			rpGraph _oGraph;
			rpGraphLegend _oGraphLegend;
			// Clicks arriving while TabSelected fills the controls are ignored, because lStable is
			// false then.
			if (lStable)
			{
				_oControl = oEvent.Control;
				_oGraph = base.SampleGraph;
				_oGraphLegend = _oGraph.oLegend;
				if (_oControl == oDCVisibleBtn)
				{
					// The check box sets Visible and also enables or disables all eight dependent
					// controls before repainting.
					_oGraphLegend.Visible = oDCVisibleBtn.Checked;
					if (oDCVisibleBtn.Checked)
					{
						oCCTopBtn.Enabled = true;
						oCCLeftBtn.Enabled = true;
						oCCBottomBtn.Enabled = true;
						oCCRightBtn.Enabled = true;
						oCCBestBtn.Enabled = true;
						oCCBorderColorBtn.Enabled = true;
						oCCBkGndColorBtn.Enabled = true;
						oCCLegendFontBtn.Enabled = true;
					}
					else
					{
						oCCTopBtn.Enabled = false;
						oCCLeftBtn.Enabled = false;
						oCCBottomBtn.Enabled = false;
						oCCRightBtn.Enabled = false;
						oCCBestBtn.Enabled = false;
						oCCBorderColorBtn.Enabled = false;
						oCCBkGndColorBtn.Enabled = false;
						oCCLegendFontBtn.Enabled = false;
					}
					this.RepaintSample();
				}
				else
				{
					// Each radio branch also requires Pressed, so only a click that leaves the
					// button selected moves the legend. The else chain stops at the first match,
					// so at most one position call runs per click.
					if (_oControl == oCCTopBtn && oCCTopBtn.Pressed)
					{
						_oGraphLegend.OnTop();
						this.RepaintSample();
					}
					else
					{
						if (_oControl == oCCLeftBtn && oCCLeftBtn.Pressed)
						{
							_oGraphLegend.OnLeft();
							this.RepaintSample();
						}
						else
						{
							if (_oControl == oCCBottomBtn && oCCBottomBtn.Pressed)
							{
								_oGraphLegend.OnBottom();
								this.RepaintSample();
							}
							else
							{
								if (_oControl == oCCRightBtn && oCCRightBtn.Pressed)
								{
									_oGraphLegend.OnRight();
									this.RepaintSample();
								}
								else
								{
									if (_oControl == oCCBestBtn && oCCBestBtn.Pressed)
									{
										_oGraphLegend.OnBest();
										this.RepaintSample();
									}
								}
							}
						}
					}
				}
			}
			return base.OnControlClick(oEvent);
		}
		public override unsafe int OnPaint(cEvent oEvent)
		{
			rpGraph _oGraph = base.SampleGraph;
			// Paints SampleGraph the same way as the X-axis tab, between BeginPaint and EndPaint.
			cHDC _oHDC = new cHDC(new __Usual[0]);
			_oHDC.BeginPaint(this);
			_oGraph.Display(_oHDC.hDC, false, 10, 10, 210, 210);
			_oHDC.EndPaint(this);
			return 0;
		}
		public override void TabSelected()
		{
			// lStable is cleared while the controls are set from the legend, so OnControlClick
			// does not write them back.
			lStable = false;
			rpGraph _oGraph = base.SampleGraph;
			rpGraphLegend _oGraphLegend = _oGraph.oLegend;
			oDCVisibleBtn.Checked = _oGraphLegend.Visible;
			// Positions are tested in the order top, left, bottom, right, and Best is pressed when
			// none reports true. For example, if IsOnTop is false and IsOnLeft is true, Left is
			// pressed and the rest of the chain is skipped.
			if (_oGraphLegend.IsOnTop())
			{
				oCCTopBtn.Pressed = true;
			}
			else
			{
				if (_oGraphLegend.IsOnLeft())
				{
					oCCLeftBtn.Pressed = true;
				}
				else
				{
					if (_oGraphLegend.IsOnBottom())
					{
						oCCBottomBtn.Pressed = true;
					}
					else
					{
						if (_oGraphLegend.IsOnRight())
						{
							oCCRightBtn.Pressed = true;
						}
						else
						{
							oCCBestBtn.Pressed = true;
						}
					}
				}
			}
			// The enabled state follows the check box value just taken from Visible, mirroring the
			// block in OnControlClick.
			if (oDCVisibleBtn.Checked)
			{
				oCCTopBtn.Enabled = true;
				oCCLeftBtn.Enabled = true;
				oCCBottomBtn.Enabled = true;
				oCCRightBtn.Enabled = true;
				oCCBestBtn.Enabled = true;
				oCCBorderColorBtn.Enabled = true;
				oCCBkGndColorBtn.Enabled = true;
				oCCLegendFontBtn.Enabled = true;
			}
			else
			{
				oCCTopBtn.Enabled = false;
				oCCLeftBtn.Enabled = false;
				oCCBottomBtn.Enabled = false;
				oCCRightBtn.Enabled = false;
				oCCBestBtn.Enabled = false;
				oCCBorderColorBtn.Enabled = false;
				oCCBkGndColorBtn.Enabled = false;
				oCCLegendFontBtn.Enabled = false;
			}
			lStable = true;
		}
	}
}
