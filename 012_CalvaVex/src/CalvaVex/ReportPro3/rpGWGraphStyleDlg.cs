/*
 * Picks the sample graph's type with six radio buttons and sets its 3D, filled and rotate options,
 * a background colour for pie graphs, the title and the title font. A type change may first call
 * SwapXAxisAndColFonts, depending on the type being left, and toggling rotate always calls it.
 * TabSelected loads the controls from the graph while lStable is false, and every handler that
 * changes something then calls RepaintSample. The Enabled state of the background colour, rotate
 * and title font controls is set both in TabSelected and in the click and edit handlers, so the
 * two places must stay in step.
 */
#pragma warning disable 1591
using Vulcan;
using CalvaVex.Classmate;
using static VulcanRTFuncs.Functions;
using static PririZa.Functions;
using static WelnoRix.Functions;
namespace CalvaVex.ReportPro3
{
    public class rpGWGraphStyleDlg:rpGWBaseTab
    {
        protected CalvaVex.Classmate.cRadioButton oCCBarBtn;
        protected CalvaVex.Classmate.cRadioButton oCCLineBtn;
        protected CalvaVex.Classmate.cRadioButton PieButton;
        protected CalvaVex.Classmate.cRadioButton oCCHBarBtn;
        protected CalvaVex.Classmate.cRadioButton oCCStackedBtn;
        protected CalvaVex.Classmate.cRadioButton oCCStackedPctBtn;
	  	/// <summary>
	  	/// Declared without being created in the constructor, so it stays null here.
	  	/// </summary>
	  	protected CalvaVex.Classmate.cGroupBox Separator;
        protected CalvaVex.Classmate.cCheckBox oDCThreeDBtn;
        protected CalvaVex.Classmate.cCheckBox oDCFilledBtn;
        protected CalvaVex.Classmate.cCheckBox oDCRotateBtn;
        protected CalvaVex.Classmate.cPushButton oCCBkGndColorBtn;
        protected CalvaVex.Classmate.cTextControl oDCBKGndColorText;
        protected CalvaVex.Classmate.cTextControl oDCTitleText;
        protected CalvaVex.Classmate.cSingleLineEdit oDCTitleEdit;
        protected CalvaVex.Classmate.cPushButton oCCTitleFontBtn;

        public rpGWGraphStyleDlg(params __Usual[] args) : base(args)
        {
            oCCBarBtn = new CalvaVex.Classmate.cRadioButton(rpDialog._CtlArgs(this, 100, 220, 10, 140, 20));
            oCCLineBtn = new CalvaVex.Classmate.cRadioButton(rpDialog._CtlArgs(this, 101, 220, 34, 140, 20));
            PieButton = new CalvaVex.Classmate.cRadioButton(rpDialog._CtlArgs(this, 102, 220, 58, 140, 20));
            oCCHBarBtn = new CalvaVex.Classmate.cRadioButton(rpDialog._CtlArgs(this, 103, 220, 82, 140, 20));
            oCCStackedBtn = new CalvaVex.Classmate.cRadioButton(rpDialog._CtlArgs(this, 104, 220, 106, 140, 20));
            oCCStackedPctBtn = new CalvaVex.Classmate.cRadioButton(rpDialog._CtlArgs(this, 105, 220, 130, 140, 20));
            oDCThreeDBtn = new CalvaVex.Classmate.cCheckBox(rpDialog._CtlArgs(this, 106, 220, 154, 200, 20));
            oDCFilledBtn = new CalvaVex.Classmate.cCheckBox(rpDialog._CtlArgs(this, 107, 220, 178, 200, 20));
            oDCRotateBtn = new CalvaVex.Classmate.cCheckBox(rpDialog._CtlArgs(this, 108, 220, 202, 200, 20));
            oDCBKGndColorText = new CalvaVex.Classmate.cTextControl(rpDialog._CtlArgs(this, 109, 220, 226, 200, 20));
            oCCBkGndColorBtn = new CalvaVex.Classmate.cPushButton(rpDialog._CtlArgs(this, 110, 220, 250, 80, 24));
            oDCTitleText = new CalvaVex.Classmate.cTextControl(rpDialog._CtlArgs(this, 111, 220, 278, 200, 20));
            oDCTitleEdit = new CalvaVex.Classmate.cSingleLineEdit(rpDialog._CtlArgs(this, 112, 220, 302, 250, 22));
            oCCTitleFontBtn = new CalvaVex.Classmate.cPushButton(rpDialog._CtlArgs(this, 113, 220, 328, 80, 24));
            PostInit(oParent, __Usual._NIL);
        }
        public override CalvaVex.Classmate.cWindow PostInit(CalvaVex.Classmate.cWindow oParent, __Usual uExtra) {
            cHelpTopic = @"Graph Wizard - Graph Style Tab" ; 
            this.Caption = rpLangString(4975) ; 
            oDCThreeDBtn.Caption = rpLangString(4953) ; 
            oDCFilledBtn.Caption = rpLangString(4955) ; 
            oDCRotateBtn.Caption = rpLangString(4956) ; 
            oDCBKGndColorText.Caption = rpLangString(4957) ; 
            oDCTitleText.Caption = rpLangString(4948) ; 
            return this ; 
        }

        /// <summary>
        /// Preloads the colour dialog with ColorBack. The new colour is stored and the sample
        /// repainted only when Show returns true.
        /// </summary>
        public virtual void BkGndColorBtn() {
            rpGraph oGraph = SampleGraph ; 
            cColorDialog oDlg = new cColorDialog(new __Usual[] { this }) ; 
            oDlg.Color = oGraph.ColorBack ; 
            if (oDlg.Show(1)) {
                oGraph.ColorBack = oDlg.Color ; 
                this.RepaintSample() ; 
            }
        }

        public override int OnControlClick(CalvaVex.Classmate.cControlClickEvent oEvent) {
            CalvaVex.Classmate.cControl oCtrl ; 
            
            oCtrl = oEvent.Control ; 
            // Events are ignored while lStable is false, and each radio branch also needs Pressed
            // to be true. The base handler always runs.
            if (lStable) {
                rpGraph oGraph ; 
            
                oGraph = SampleGraph ; 
                if (oCtrl == oCCBarBtn && oCCBarBtn.Pressed) {
                    // Line to bar keeps the fonts; any other type to bar swaps them. Example: pie
                    // to bar swaps, line to bar does not.
                    if (!oGraph.IsTypeLine()) {
                        oGraph.SwapXAxisAndColFonts() ; 
                    }
                    oGraph.TypeBar() ; 
                    
                    oDCRotateBtn.Enabled = true ; 
                    // The background colour button is enabled only for the pie type, in both this
                    // handler and TabSelected.
                    oCCBkGndColorBtn.Enabled = false ; 
                    this.RepaintSample() ; 
                    
                } else if (oCtrl == oCCLineBtn && oCCLineBtn.Pressed) {
                    // The mirror of the bar case: bar to line keeps the fonts, and any other type
                    // to line swaps them.
                    if (!oGraph.IsTypeBar()) {
                        oGraph.SwapXAxisAndColFonts() ; 
                    }
                    oGraph.TypeLine() ; 
                    
                    oDCRotateBtn.Enabled = true ; 
                    oCCBkGndColorBtn.Enabled = false ; 
                    this.RepaintSample() ; 
                    
                } else if (oCtrl == PieButton && PieButton.Pressed) {
                    // Leaving bar or line for pie swaps the fonts; coming from any other type does
                    // not.
                    if (oGraph.IsTypeBar() || oGraph.IsTypeLine()) {
                        oGraph.SwapXAxisAndColFonts() ; 
                    }
                    oGraph.TypePie() ; 
                    
                    oDCRotateBtn.Enabled = true ; 
                    oCCBkGndColorBtn.Enabled = true ; 
                    this.RepaintSample() ; 
                    
                } else if (oCtrl == oCCHBarBtn && oCCHBarBtn.Pressed) {
                    // Horizontal bars cannot be rotated. If rotation was on, its swap is undone
                    // before rotation is forced off.
                    if (oGraph.SkipperRotate) {
                        oGraph.SwapXAxisAndColFonts() ; 
                    }

                    // lStable is cleared around the Checked change so the rotate branch below does
                    // not treat it as a click and swap the fonts a second time.
                    lStable = false ;
                    oDCRotateBtn.Checked = false ;
                    oGraph.SkipperRotate = false ;
                    lStable = true ; 

                    oGraph.TypeBarHorizontal() ; 
                    
                    // Rotate stays disabled for horizontal bars, matching TabSelected.
                    oDCRotateBtn.Enabled = false ; 
                    oCCBkGndColorBtn.Enabled = false ; 
                    this.RepaintSample() ; 
                } else if (oCtrl == oCCStackedBtn && oCCStackedBtn.Pressed) {
                    // Same rule as pie: the swap happens only when leaving bar or line.
                    if (oGraph.IsTypeBar() || oGraph.IsTypeLine()) {
                        oGraph.SwapXAxisAndColFonts() ; 
                    }
                    oGraph.TypeStacked() ; 
                    
                    oDCRotateBtn.Enabled = true ; 
                    oCCBkGndColorBtn.Enabled = false ; 
                    this.RepaintSample() ; 
                    
                } else if (oCtrl == oCCStackedPctBtn && oCCStackedPctBtn.Pressed) {
                    if (oGraph.IsTypeBar() || oGraph.IsTypeLine()) {
                        oGraph.SwapXAxisAndColFonts() ; 
                    }
                    oGraph.TypeStackedPercent() ; 
                    
                    oDCRotateBtn.Enabled = true ; 
                    oCCBkGndColorBtn.Enabled = false ; 
                    this.RepaintSample() ; 
                    
                } else if (oCtrl == oDCThreeDBtn) {
                    // Checkbox branches need no Pressed test; Checked already holds the state
                    // after the click.
                    oGraph.Effect3d = oDCThreeDBtn.Checked ; 
                    this.RepaintSample() ; 
                } else if (oCtrl == oDCFilledBtn) {
                    oGraph.EffectFilled = oDCFilledBtn.Checked ; 
                    this.RepaintSample() ; 
                } else if (oCtrl == oDCRotateBtn) {
                    oGraph.SkipperRotate = oDCRotateBtn.Checked ; 
                    // Each rotation toggle swaps once, so two toggles bring the fonts back to
                    // where they started.
                    oGraph.SwapXAxisAndColFonts() ; 
                    this.RepaintSample() ; 
                }
            }
            return base.OnControlClick( oEvent ) ;
        }
        
        /// <summary>
        /// Same preview drawing as the frame page, in the 10,10 to 210,210 rectangle, returning 0
        /// without calling the base handler.
        /// </summary>
        public override unsafe int OnPaint(cEvent oEvent) { 
            rpGraph oGraph ; 
        
            oGraph = SampleGraph ; 
            cHDC oPS = new cHDC(new __Usual[0]) ; 

            oPS.BeginPaint( this ) ;
            oGraph.Display(oPS.hDC, false, 10, 10, 210, 210) ; 
            oPS.EndPaint( this ) ; 
            return 0 ; 
        }

        public override int OnEditChange(cControlEvent oEvent) { 
            if (lStable) {
                CalvaVex.Classmate.cControl oCtrl ; 
                
                oCtrl = (cControl) oEvent.Control ; 
                if (oCtrl == oDCTitleEdit) {
                    rpGraph oGraph ; 
                    oGraph = SampleGraph ; 
                    // The title is stored and repainted on each edit change, that is, on every
                    // keystroke.
                    oGraph.Title = oDCTitleEdit.TextValue ; 
                    // The font button is enabled only when the title is not Empty, so there is no
                    // font to set for a missing title.
                    if (Empty( oDCTitleEdit.TextValue )) {
                        oCCTitleFontBtn.Enabled = false ; 
                    } else {
                        oCCTitleFontBtn.Enabled = true ; 
                    }
                    this.RepaintSample() ; 
                }
            }
            return base.OnEditChange( oEvent ) ;
        }
    
        public override void TabSelected() { 
            rpGraph oGraph ; 
            
            lStable = false ; 
            oGraph = SampleGraph ; 
            // If the type matches none of the six tests, no radio button is pressed and the
            // Enabled states keep their previous values.
            if (oGraph.IsTypeBar()) {
                oCCBarBtn.Pressed = true ; 
                
                oCCBkGndColorBtn.Enabled = false ; 
                oDCRotateBtn.Enabled = true ; 
            } else if (oGraph.IsTypeLine()) {
                oCCLineBtn.Pressed = true ; 
                
                oCCBkGndColorBtn.Enabled = false ; 
                oDCRotateBtn.Enabled = true ; 
            } else if (oGraph.IsTypePie()) {
                PieButton.Pressed = true ; 
                
                oCCBkGndColorBtn.Enabled = true ; 
                oDCRotateBtn.Enabled = true ; 
            } else if (oGraph.IsTypeBarHorizontal()) {
                oCCHBarBtn.Pressed = true ; 
                
                oCCBkGndColorBtn.Enabled = false ; 
                oDCRotateBtn.Enabled = false ; 
            } else if (oGraph.IsTypeStacked()) {
                oCCStackedBtn.Pressed = true ; 
                
                oCCBkGndColorBtn.Enabled = false ; 
                oDCRotateBtn.Enabled = true ; 
            } else if (oGraph.IsTypeStackedPercent()) {
                oCCStackedPctBtn.Pressed = true ; 
                
                oCCBkGndColorBtn.Enabled = false ; 
                oDCRotateBtn.Enabled = true ; 
            }
            oDCThreeDBtn.Checked = oGraph.Effect3d ; 
            oDCFilledBtn.Checked = oGraph.EffectFilled ; 
            oDCRotateBtn.Checked = oGraph.SkipperRotate ; 
            // Loading the title here raises no write-back, because lStable is still false.
            oDCTitleEdit.TextValue = oGraph.Title ; 
            if (Empty( oDCTitleEdit.TextValue )) {
                oCCTitleFontBtn.Enabled = false ; 
            } else {
                oCCTitleFontBtn.Enabled = true ; 
            }
            lStable = true ; 
        }
    
        /// <summary>
        /// The sample is repainted only when GWSetFont returns true for the title font.
        /// </summary>
        public virtual void TitleFontBtn() { 
            rpGraph oGraph = SampleGraph ; 
            if (GWSetFont( this, oGraph.oTitleFont )) {
                this.RepaintSample() ; 
            }
        }
    }
}
#pragma warning restore 1591
