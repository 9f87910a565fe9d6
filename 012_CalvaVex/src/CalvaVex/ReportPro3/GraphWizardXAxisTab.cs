/*
 * Builds the X-axis page of the graph wizard, with a label-every spinner, title and heading edits
 * and three font buttons, all working on the shared SampleGraph. TabSelected copies the graph's
 * oAxisX settings into the controls while lStable is cleared. After that, OnSpinnerChange and
 * OnEditChange write each change straight back to oAxisX and repaint the sample. The font buttons
 * pass the matching font object to GWSetFont and repaint only when it returns true. OnPaint draws
 * SampleGraph, so the preview shows whatever the handlers have stored.
 */
using System.Runtime.InteropServices;
using Vulcan;
using CalvaVex.Classmate;
namespace CalvaVex.ReportPro3
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class GraphWizardXAxisTab : rpGWBaseTab
	{
		/// <summary>
		/// Keys passed to rpLangString in PostInit for the tab caption and the three static labels.
		/// </summary>
		private const uint LANG_XAXIS_CAPTION = 4976u;
		private const uint LANG_REPORTS_LABELEVERY = 4960u;
		private const uint LANG_REPORTS_TITLE = 4948u;
		private const uint LANG_REPORTS_XHEADINGS = 4961u;

		protected cTextControl oDCLabelEveryText;
		protected cSingleLineEdit oDCLabelEveryEdit;
		protected cVerticalSpinner oDCLabelEverySpinner;
		protected cPushButton oCCLabelFontBtn;
		protected cGroupBox oDCSep1;
		protected cTextControl oDCTitleText;
		protected cSingleLineEdit oDCTitleEdit;
		protected cPushButton oCCTitleFontBtn;
		protected cTextControl oDCHeaderText;
		protected cSingleLineEdit oDCHeaderEdit;
		protected cPushButton oCCHeaderFontBtn;

		/// <summary>
		/// Creates the controls first and then calls PostInit, which assigns their captions, so
		/// every captioned control must exist before that call.
		/// </summary>
		public GraphWizardXAxisTab(params __Usual[] args) : base(args)
		{
			oDCLabelEveryText = new CalvaVex.Classmate.cTextControl(rpDialog._CtlArgs(this, 100, 220, 10, 200, 20));
			oDCLabelEverySpinner = new CalvaVex.Classmate.cVerticalSpinner(rpDialog._CtlArgs(this, 101, 220, 34, 20, 22));
			oCCLabelFontBtn = new CalvaVex.Classmate.cPushButton(rpDialog._CtlArgs(this, 102, 220, 60, 80, 24));
			oDCTitleText = new CalvaVex.Classmate.cTextControl(rpDialog._CtlArgs(this, 103, 220, 88, 200, 20));
			oDCTitleEdit = new CalvaVex.Classmate.cSingleLineEdit(rpDialog._CtlArgs(this, 104, 220, 112, 250, 22));
			oCCTitleFontBtn = new CalvaVex.Classmate.cPushButton(rpDialog._CtlArgs(this, 105, 220, 138, 80, 24));
			oDCHeaderText = new CalvaVex.Classmate.cTextControl(rpDialog._CtlArgs(this, 106, 220, 166, 200, 20));
			oDCHeaderEdit = new CalvaVex.Classmate.cSingleLineEdit(rpDialog._CtlArgs(this, 107, 220, 190, 250, 22));
			oCCHeaderFontBtn = new CalvaVex.Classmate.cPushButton(rpDialog._CtlArgs(this, 108, 220, 216, 80, 24));
			PostInit(oParent, __Usual._NIL);
		}
		public override cWindow PostInit(cWindow oParent, __Usual uExtra)
		{
			cHelpTopic = "Graph Wizard - X-Axis Tab";
			this.Caption = PririZa.Functions.rpLangString(LANG_XAXIS_CAPTION);
			oDCLabelEveryText.Caption = PririZa.Functions.rpLangString(LANG_REPORTS_LABELEVERY);
			oDCTitleText.Caption = PririZa.Functions.rpLangString(LANG_REPORTS_TITLE);
			oDCHeaderText.Caption = PririZa.Functions.rpLangString(LANG_REPORTS_XHEADINGS);
			return this;
		}
		/// <summary>
		/// Edits the X-axis heading font in place through GWSetFont and repaints only when it
		/// returns true.
		/// </summary>
		public virtual void HeaderFontBtn()
		{
			rpGraph _oGraph = base.SampleGraph;
			rpGraphAxisX _oGraphAxisX = _oGraph.oAxisX;
			if (WelnoRix.Functions.GWSetFont(this, _oGraphAxisX.oHeaderFont))
			{
				this.RepaintSample();
			}
		}
		/// <summary>
		/// lColumnFont is true when "bar or line" and SkipperRotate differ. A bar graph with
		/// SkipperRotate false, or a graph that is neither bar nor line with SkipperRotate true,
		/// edits the first column's title font. Any other case edits the X-axis label font.
		/// </summary>
		public virtual void LabelFontBtn()
		{
			rpGraph _oGraph = base.SampleGraph;
			rpGraphColumn _oCol;
			rpGraphAxisX _oGraphAxisX;
			rpGraphFont _oGFnt;
			rpGraphFont _oGFont2;
			bool lColumnFont = ((_oGraph.IsTypeBar() || _oGraph.IsTypeLine()) && !_oGraph.SkipperRotate) || (!(_oGraph.IsTypeBar() || _oGraph.IsTypeLine()) && _oGraph.SkipperRotate);
			if (lColumnFont)
			{
				_oCol = (rpGraphColumn)__Usual.ToObject(_oGraph.aCols.__GetElement(0));
				_oGFnt = _oCol.oTitleFont;
				if (VulcanRTFuncs.Functions.ALen(_oGraph.aCols) == 0u)
				{
					return;
				}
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
					// nW counts from 2 and element nW - 1 is read, so the first column, already
					// edited, is skipped. With three columns, elements 1 and 2 get the name,
					// styles and color. With zero or one column, the loop does not run.
					for (uint nW = 2u; nW <= nCount; nW++)
					{
						_oCol = (rpGraphColumn)__Usual.ToObject(_oGraph.aCols.__GetElement((int)nW - 1));
						_oGFont2 = _oCol.oTitleFont;
						_oGFont2.Name = _oGFnt.Name;
						_oGFont2.Bold = _oGFnt.Bold;
						_oGFont2.Italic = _oGFnt.Italic;
						_oGFont2.Underline = _oGFnt.Underline;
						_oGFont2.Color = _oGFnt.Color;
					}
				}
				this.RepaintSample();
			}
		}
		public override int OnSpinnerChange(cSpinnerChangeEvent oEvent)
		{
			// lStable is false while TabSelected fills the controls, so spinner events raised then
			// do not write back. Otherwise the position becomes the label interval.
			if (lStable)
			{
				rpGraph _oGraph = base.SampleGraph;
				rpGraphAxisX _oGraphAxisX = _oGraph.oAxisX;
				_oGraphAxisX.LabelEvery = (int)oDCLabelEverySpinner.Position;
				this.RepaintSample();
			}
			return base.OnSpinnerChange(oEvent);
		}
		public override void TabSelected()
		{
			// Clears lStable so change events raised while the controls are filled are ignored by
			// the handlers. It is set again at the end.
			lStable = false;
			rpGraph _oGraph = base.SampleGraph;
			rpGraphAxisX _oGraphAxisX = _oGraph.oAxisX;
			// LabelEvery is narrowed to short for the spinner and widened back to int in
			// OnSpinnerChange.
			oDCLabelEverySpinner.Position = (short)_oGraphAxisX.LabelEvery;
			oDCTitleEdit.TextValue = _oGraphAxisX.Title;
			oDCHeaderEdit.TextValue = _oGraphAxisX.Header;
			// The label font button is disabled when there are no columns. The title and heading
			// font buttons are enabled only for non-empty text, the same rule OnEditChange applies
			// while typing.
			if (VulcanRTFuncs.Functions.ALen(_oGraph.aCols) == 0u)
			{
				oCCLabelFontBtn.Enabled = false;
			}
			else
			{
				oCCLabelFontBtn.Enabled = true;
			}
			if (VulcanRTFuncs.Functions.Empty(oDCTitleEdit.TextValue))
			{
				oCCTitleFontBtn.Enabled = false;
			}
			else
			{
				oCCTitleFontBtn.Enabled = true;
			}
			if (VulcanRTFuncs.Functions.Empty(oDCHeaderEdit.TextValue))
			{
				oCCHeaderFontBtn.Enabled = false;
			}
			else
			{
				oCCHeaderFontBtn.Enabled = true;
			}
			lStable = true;
		}
		public override int OnEditChange(cControlEvent oEvent)
		{
			cControl _oControl;
			rpGraph _oGraph;
			rpGraphAxisX _oGraphAxisX;
			if (lStable)
			{
				_oControl = (cControl)oEvent.Control;
				_oGraph = base.SampleGraph;
				_oGraphAxisX = _oGraph.oAxisX;
				// Only the title and heading edits are handled. The text is stored at once, and
				// its font button is enabled or disabled by whether the text is empty, before a
				// repaint.
				if (_oControl == oDCTitleEdit)
				{
					_oGraphAxisX.Title = oDCTitleEdit.TextValue;
					if (VulcanRTFuncs.Functions.Empty(oDCTitleEdit.TextValue))
					{
						oCCTitleFontBtn.Enabled = false;
					}
					else
					{
						oCCTitleFontBtn.Enabled = true;
					}
					this.RepaintSample();
				}
				else
				{
					if (_oControl == oDCHeaderEdit)
					{
						_oGraphAxisX.Header = oDCHeaderEdit.TextValue;
						if (VulcanRTFuncs.Functions.Empty(oDCHeaderEdit.TextValue))
						{
							oCCHeaderFontBtn.Enabled = false;
						}
						else
						{
							oCCHeaderFontBtn.Enabled = true;
						}
						this.RepaintSample();
					}
				}
			}
			return base.OnEditChange(oEvent);
		}
		public override unsafe int OnPaint(cEvent oEvent)
		{
			rpGraph _oGraph = base.SampleGraph;
			// Draws SampleGraph into the page's device context between BeginPaint and EndPaint,
			// with 10, 10, 210, 210 as its placement, and returns 0.
			cHDC _oHDC = new cHDC(new __Usual[0]);
			_oHDC.BeginPaint(this);
			_oGraph.Display(_oHDC.hDC, false, 10, 10, 210, 210);
			_oHDC.EndPaint(this);
			return 0;
		}
		/// <summary>
		/// Same flow as HeaderFontBtn, but for the X-axis title font.
		/// </summary>
		public virtual void TitleFontBtn()
		{
			rpGraph _oGraph = base.SampleGraph;
			rpGraphAxisX _oGraphAxisX = _oGraph.oAxisX;
			if (WelnoRix.Functions.GWSetFont(this, _oGraphAxisX.oTitleFont))
			{
				this.RepaintSample();
			}
		}
	}
}
