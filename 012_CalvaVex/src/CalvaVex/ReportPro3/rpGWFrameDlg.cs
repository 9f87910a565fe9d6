/*
 * Edits the three walls of the sample graph and its rotation. For the left, back and floor walls
 * there is a 3D checkbox, a grid checkbox and a colour button each, and a spinner sets AngleZToX.
 * TabSelected copies the graph's values into the controls while lStable is false. Afterwards the
 * click, spinner and colour handlers write each change straight into the graph and call
 * RepaintSample, so the preview on the left side of the page follows every edit. For a pie graph
 * TabSelected still loads the values but disables every wall and rotation control.
 */
#pragma warning disable 1591
using Vulcan;
using CalvaVex.Classmate;
using static PririZa.Functions;
namespace CalvaVex.ReportPro3
{
    public class rpGWFrameDlg:rpGWBaseTab
    {
        /// <summary>
        /// Left controls map to the SideZY properties, Back to SideXY and Floor to SideZX.
        /// </summary>
        protected CalvaVex.Classmate.cGroupBox LeftGroupBox;
        protected CalvaVex.Classmate.cCheckBox oDCLeft3DBtn;
        protected CalvaVex.Classmate.cCheckBox oDCLeftGridBtn;
        protected CalvaVex.Classmate.cPushButton oCCLeftColorBtn;
        protected CalvaVex.Classmate.cGroupBox BackGroupBox;
        protected CalvaVex.Classmate.cCheckBox oDCBack3DBtn;
        protected CalvaVex.Classmate.cCheckBox oDCBackGridBtn;
        protected CalvaVex.Classmate.cPushButton oCCBackColorBtn;
        protected CalvaVex.Classmate.cGroupBox FloorGroupBox;
        protected CalvaVex.Classmate.cCheckBox oDCFloor3DBtn;
        protected CalvaVex.Classmate.cCheckBox oDCFloorGridBtn;
        protected CalvaVex.Classmate.cPushButton oCCFloorColorBtn;
        protected CalvaVex.Classmate.cTextControl oDCRotationText;
        protected CalvaVex.Classmate.cSingleLineEdit oDCRotationEdit;
        protected CalvaVex.Classmate.cVerticalSpinner oDCRotationSpinner;

        public rpGWFrameDlg(params __Usual[] args) : base(args)
        {
            // Every control starts at x 220, which leaves the area from 10 to 210 free for the
            // sample that OnPaint draws.
            LeftGroupBox = new CalvaVex.Classmate.cGroupBox(rpDialog._CtlArgs(this, 100, 220, 10, 300, 16));
            oDCLeft3DBtn = new CalvaVex.Classmate.cCheckBox(rpDialog._CtlArgs(this, 101, 220, 30, 140, 18));
            oDCLeftGridBtn = new CalvaVex.Classmate.cCheckBox(rpDialog._CtlArgs(this, 102, 220, 52, 140, 18));
            oCCLeftColorBtn = new CalvaVex.Classmate.cPushButton(rpDialog._CtlArgs(this, 103, 220, 74, 80, 22));
            BackGroupBox = new CalvaVex.Classmate.cGroupBox(rpDialog._CtlArgs(this, 104, 220, 100, 300, 16));
            oDCBack3DBtn = new CalvaVex.Classmate.cCheckBox(rpDialog._CtlArgs(this, 105, 220, 120, 140, 18));
            oDCBackGridBtn = new CalvaVex.Classmate.cCheckBox(rpDialog._CtlArgs(this, 106, 220, 142, 140, 18));
            oCCBackColorBtn = new CalvaVex.Classmate.cPushButton(rpDialog._CtlArgs(this, 107, 220, 164, 80, 22));
            FloorGroupBox = new CalvaVex.Classmate.cGroupBox(rpDialog._CtlArgs(this, 108, 220, 190, 300, 16));
            oDCFloor3DBtn = new CalvaVex.Classmate.cCheckBox(rpDialog._CtlArgs(this, 109, 220, 210, 140, 18));
            oDCFloorGridBtn = new CalvaVex.Classmate.cCheckBox(rpDialog._CtlArgs(this, 110, 220, 232, 140, 18));
            oCCFloorColorBtn = new CalvaVex.Classmate.cPushButton(rpDialog._CtlArgs(this, 111, 220, 254, 80, 22));
            oDCRotationText = new CalvaVex.Classmate.cTextControl(rpDialog._CtlArgs(this, 112, 220, 280, 150, 18));
            oDCRotationEdit = new CalvaVex.Classmate.cSingleLineEdit(rpDialog._CtlArgs(this, 113, 220, 302, 60, 20));
            oDCRotationSpinner = new CalvaVex.Classmate.cVerticalSpinner(rpDialog._CtlArgs(this, 114, 220, 326, 20, 20));
            PostInit(oParent, __Usual._NIL);
        }

        public override CalvaVex.Classmate.cWindow PostInit(CalvaVex.Classmate.cWindow oParent, __Usual uExtra) {
            cHelpTopic = @"Graph Wizard - Frame Tab" ; 
            this.Caption = rpLangString(4979) ; 
            LeftGroupBox.Caption = rpLangString(4950) ; 
            oDCLeft3DBtn.Caption = rpLangString(4953) ; 
            oDCLeftGridBtn.Caption = rpLangString(4973) ; 
            BackGroupBox.Caption = rpLangString(4951) ; 
            // The same caption string is used for all three 3D checkboxes and, below, for all
            // three grid checkboxes.
            oDCBack3DBtn.Caption = rpLangString(4953) ; 
            oDCBackGridBtn.Caption = rpLangString(4973) ; 
            FloorGroupBox.Caption = rpLangString(4952) ; 
            oDCFloor3DBtn.Caption = rpLangString(4953) ; 
            oDCFloorGridBtn.Caption = rpLangString(4973) ; 
            oDCRotationText.Caption = rpLangString(4954) ; 
            return this ; 
        }

        /// <summary>
        /// Preloads the colour dialog with the back wall's current fill. Only when Show returns
        /// true is the new colour stored and the sample repainted; otherwise the graph is left
        /// unchanged.
        /// </summary>
        public virtual void BackColorBtn() {
            rpGraph oGraph = SampleGraph ; 
            cColorDialog oDlg = new cColorDialog(new __Usual[] { this }) ; 
            oDlg.Color = oGraph.SideXYColorFill ; 
            if (oDlg.Show(1)) {
                oGraph.SideXYColorFill = oDlg.Color ; 
                this.RepaintSample() ; 
            }
        }

        /// <summary>
        /// Same pattern as BackColorBtn, for the floor fill SideZXColorFill.
        /// </summary>
        public virtual void FloorColorBtn() {
            rpGraph oGraph = SampleGraph ; 
            cColorDialog oDlg = new cColorDialog(new __Usual[] { this }) ; 
            oDlg.Color = oGraph.SideZXColorFill ; 
            if (oDlg.Show(1)) {
                oGraph.SideZXColorFill = oDlg.Color ; 
                this.RepaintSample() ; 
            }
        }

        /// <summary>
        /// Same pattern again, for the left wall fill SideZYColorFill.
        /// </summary>
        public virtual void LeftColorBtn() {
            rpGraph oGraph = SampleGraph ; 
            cColorDialog oDlg = new cColorDialog(new __Usual[] { this }) ; 
            oDlg.Color = oGraph.SideZYColorFill ; 
            if (oDlg.Show(1)) {
                oGraph.SideZYColorFill = oDlg.Color ; 
                this.RepaintSample() ; 
            }
        }

        /// <summary>
        /// Controls are matched by reference. Clicks are ignored while lStable is false, so state
        /// set by TabSelected is not written back as a user edit. The base handler runs in every
        /// case.
        /// </summary>
        public override int OnControlClick(CalvaVex.Classmate.cControlClickEvent oEvent) {
            CalvaVex.Classmate.cControl oCtrl ; 
            
            oCtrl = oEvent.Control ; 
            
            if (lStable) {
                rpGraph oGraph ; 
                
                oGraph = SampleGraph ; 
            
                if (oCtrl == oDCLeft3DBtn) {
                    // Checked is read after the click, so it holds the new state.
                    oGraph.SideZYEffect3d = oDCLeft3DBtn.Checked ; 
                    this.RepaintSample() ; 
                } else if (oCtrl == oDCLeftGridBtn) {
                    oGraph.SideZYGrid = oDCLeftGridBtn.Checked ; 
                    this.RepaintSample() ; 
                } else if (oCtrl == oDCBack3DBtn) {
                    oGraph.SideXYEffect3d = oDCBack3DBtn.Checked ; 
                    this.RepaintSample() ; 
                } else if (oCtrl == oDCBackGridBtn) {
                    oGraph.SideXYGrid = oDCBackGridBtn.Checked ; 
                    this.RepaintSample() ; 
                } else if (oCtrl == oDCFloor3DBtn) {
                    oGraph.SideZXEffect3d = oDCFloor3DBtn.Checked ; 
                    this.RepaintSample() ; 
                } else if (oCtrl == oDCFloorGridBtn) {
                    oGraph.SideZXGrid = oDCFloorGridBtn.Checked ; 
                    this.RepaintSample() ; 
                }
            }
            return base.OnControlClick( oEvent ) ;
        }
        
        /// <summary>
        /// Draws the graph into the same 10,10 to 210,210 rectangle that InitParams uses. It
        /// returns 0 without calling the base handler.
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
        
        /// <summary>
        /// Position is widened to int here, while TabSelected narrows AngleZToX to short. Angles
        /// outside the short range therefore do not round-trip; an angle of 40 loads as 40 and
        /// writes back as 40.
        /// </summary>
        public override int OnSpinnerChange(cSpinnerChangeEvent oEvent) { 
            if (lStable) {
                rpGraph oGraph ; 
            
                oGraph = SampleGraph ; 
                oGraph.AngleZToX = (int) oDCRotationSpinner.Position ; 
                this.RepaintSample() ; 
            }
            return base.OnSpinnerChange( oEvent ) ; 
        }

        /// <summary>
        /// lStable is cleared first so the control assignments below do not trigger writes into the
        /// graph.
        /// </summary>
        public override void TabSelected() { 
            rpGraph oGraph ; 
            
            lStable = false ; 
            oGraph = SampleGraph ; 
            oDCLeft3DBtn.Checked = oGraph.SideZYEffect3d ; 
            oDCLeftGridBtn.Checked = oGraph.SideZYGrid ; 
            oDCBack3DBtn.Checked = oGraph.SideXYEffect3d ; 
            oDCBackGridBtn.Checked = oGraph.SideXYGrid ; 
            oDCFloor3DBtn.Checked = oGraph.SideZXEffect3d ; 
            oDCFloorGridBtn.Checked = oGraph.SideZXGrid ; 
            // The spinner is loaded from the graph. The edit beside it is never written or read
            // here.
            oDCRotationSpinner.Position = (short) oGraph.AngleZToX ; 
            // A pie graph disables all eleven wall and rotation controls. Their values were
            // already loaded above, so they show the graph's settings greyed out.
            if (oGraph.IsTypePie()) {
                oDCLeft3DBtn.Enabled = false ; 
                oCCLeftColorBtn.Enabled = false ; 
                oDCLeftGridBtn.Enabled = false ; 
                oDCBack3DBtn.Enabled = false ; 
                oDCBackGridBtn.Enabled = false ; 
                oCCBackColorBtn.Enabled = false ; 
                oDCFloor3DBtn.Enabled = false ; 
                oDCFloorGridBtn.Enabled = false ; 
                oCCFloorColorBtn.Enabled = false ; 
                oDCRotationEdit.Enabled = false ; 
                oDCRotationSpinner.Enabled = false ; 
            } else {
                oDCLeft3DBtn.Enabled = true ; 
                oCCLeftColorBtn.Enabled = true ; 
                oDCLeftGridBtn.Enabled = true ; 
                oDCBack3DBtn.Enabled = true ; 
                oDCBackGridBtn.Enabled = true ; 
                oCCBackColorBtn.Enabled = true ; 
                oDCFloor3DBtn.Enabled = true ; 
                oDCFloorGridBtn.Enabled = true ; 
                oCCFloorColorBtn.Enabled = true ; 
                oDCRotationEdit.Enabled = true ; 
                oDCRotationSpinner.Enabled = true ; 
            }
            // From here on, user changes are written into the graph again.
            lStable = true ; 
        }
    }
}
#pragma warning restore 1591
