/*
 * Shows a modal wizard that edits one graph through seven pages held in a single tab control, with
 * Back, Next, Finish and Cancel buttons below. InitParams takes the designer and the graph,
 * decides which section the graph should use, draws the graph once, shows the dialog and returns
 * true only when it ended with result 1. Tab clicks, NextBtn and PrevBtn all call TabExiting on
 * the page being left and TabSelected on the page being entered. This lets each page write its
 * edits back and then reload its controls. OnClose then destroys a section the graph no longer
 * needs, based on the result and on the lUseCurrent and lWasDefined flags.
 */
#pragma warning disable 1591
using Vulcan;
using CalvaVex.Classmate;
using static VulcanRTFuncs.Functions;
using static VeltaTro.Functions;
using static PririZa.Functions;
namespace CalvaVex.ReportPro3
{
    public class GraphWizardDialog:rpDialog
    {
        protected CalvaVex.Classmate.cTabControl oDCTabControl;
        protected rpGWDatasourceDlg oTPRPGWDATASOURCEDLG;
        protected GraphColumnsTab ColsTab;
        protected rpGWGraphStyleDlg StyleTab;
        protected GraphWizardXAxisTab XAxisTab;
        protected GraphWizardYAxisTab YAxisTab;
        protected rpGWLegendDlg LegendTab;
        protected rpGWFrameDlg FrameTab;
        protected CalvaVex.Classmate.cSpeedButton oCCPrevBtn;
        protected CalvaVex.Classmate.cSpeedButton NextButton;
        protected CalvaVex.Classmate.cPushButton oCCOKBtn;
        protected CalvaVex.Classmate.cPushButton oCCCancelBtn;
        public rpDesigner oDesigner;
        public rpGraph oSample;
        public rpBaseSection oCurrentSection;
        public rpBaseSection oDefinedSection;
        /// <summary>
        /// When true, ActiveSection returns the designer's current section instead of the section
        /// the graph already had.
        /// </summary>
        public bool lUseCurrent;
        /// <summary>
        /// Records whether the graph had its own section when InitParams ran. On cancel, OnClose
        /// keeps such a section and destroys one that was not there at the start.
        /// </summary>
        public bool lWasDefined;        

        /// <summary>(oOwner): the graph wizard, a modal dialog: its pages in a tab control, Back, Next,
        /// Finish and Cancel below. InitParams runs it on a graph.</summary>
        public GraphWizardDialog(params __Usual[] args) : base(_ModalArgs(args, "GraphWizardDialog"))
        {
            oDCTabControl = new CalvaVex.Classmate.cTabControl(_CtlArgs(this, 100, 10, 10, 540, 320));
            oTPRPGWDATASOURCEDLG = new rpGWDatasourceDlg(this);
            ColsTab = new GraphColumnsTab(this);
            StyleTab = new rpGWGraphStyleDlg(this);
            XAxisTab = new GraphWizardXAxisTab(this);
            YAxisTab = new GraphWizardYAxisTab(this);
            LegendTab = new rpGWLegendDlg(this);
            FrameTab = new rpGWFrameDlg(this);
            // This order fixes the tab indexes 0 to 6. PostInit captions the tabs by those indexes
            // and NextBtn/PrevBtn step through them, so reorder all of them together.
            foreach (cWindow oPage in new cWindow[] { oTPRPGWDATASOURCEDLG, ColsTab, StyleTab, XAxisTab, YAxisTab, LegendTab, FrameTab })
            {
                // Captions start empty and are filled in by PostInit once each page has its own
                // caption.
                oDCTabControl.AddTab("", oPage, -1);
            }
            oCCPrevBtn = new CalvaVex.Classmate.cSpeedButton(_CtlArgs(this, 101, 190, 340, 80, 24));
            NextButton = new CalvaVex.Classmate.cSpeedButton(_CtlArgs(this, 102, 280, 340, 80, 24));
            NextButton.HyperLabel = new __Symbol("NextBtn");
            oCCOKBtn = new CalvaVex.Classmate.cPushButton(_CtlArgs(this, 103, 370, 340, 80, 24));
            oCCCancelBtn = new CalvaVex.Classmate.cPushButton(_CtlArgs(this, 104, 460, 340, 80, 24));
            // Runs last because it sets captions on the controls created above.
            PostInit(oParent, __Usual._NIL);
        }
        /// <summary>
        /// Casts whichever section is chosen; the result is null when that section is null.
        /// </summary>
        public virtual rpSection ActiveSection{
			get{
				if (lUseCurrent) {
                   return (rpSection) oCurrentSection;
                } 
                else {
                   return (rpSection) oDefinedSection;
                }
            }
        }
        public override int OnTabControlSelectionChange(cTabControlSelectionChangeEvent oEvent) {
			rpGWBaseTab oDlg ;
			// The cast throws for a page that is not an rpGWBaseTab; a null page is skipped.
			oDlg = (rpGWBaseTab)(object) oDCTabControl.SelectedTabPage ;
			if (oDlg != null) {
				// While IsChanging is true the selected page is still the old one, so it gets
				// TabExiting; after the change the new page gets TabSelected.
				if (oEvent.IsChanging) {
					oDlg.TabExiting() ;
				} else {
					oDlg.TabSelected() ;
				}
			}
			return base.OnTabControlSelectionChange( oEvent ) ;
        }
        /// <summary>
        /// TabExiting still runs so the page can store its state. Result 0 then makes InitParams
        /// return false and sends OnClose down its cancel branch.
        /// </summary>
        public override void CancelBtn() {
			rpGWBaseTab oDlg ;
			oDlg = (rpGWBaseTab)(object) oDCTabControl.SelectedTabPage ;
			if (oDlg != null) {
				oDlg.TabExiting() ;
			}
			this.EndDialog(0) ;
	    }
        
        public override int OnSysCommand(cEvent oEvent) {
            const uint SC_CLOSE = 0xF060 ;
            uint wParam = oEvent.wParam ;
            // The low four bits of a system command value are used by Windows itself, so they are
            // masked off before comparing with SC_CLOSE.
            wParam &= 0xFFF0u ; 
            if (wParam == SC_CLOSE) {
                // Cancel is hidden once the graph has columns; in that case the close box acts as
                // Finish. Returning 1 marks the command as handled.
                if (oCCCancelBtn.IsVisible()) {
                    this.CancelBtn() ; 
                } else {
                    this.OkBtn() ; 
                }
                return 1 ; 
            } else {
                return base.OnSysCommand( oEvent ) ; 
            }
        }
	    public virtual unsafe bool InitParams(rpDesigner oDesigner, rpGraph oGraph) {
			void* hDC ;
			this.oDesigner = oDesigner ;
			oSample = oGraph ;
			// Stays true for the whole wizard; OnClose sets it back to false.
			oSample.lInDesign = true ;
			oCurrentSection = this.oDesigner.Section ;
			oDefinedSection = oGraph.oSection ;
			// Example: a graph with no section works on the designer's current section, and
			// lWasDefined is false so a cancel discards any section set up meanwhile.
			if (oDefinedSection == null) {
				lUseCurrent = true ;
				lWasDefined = false ;
			} else {
				lUseCurrent = false ;
				lWasDefined = true ;
			}
			// Fills the first page's controls before the dialog appears.
			oTPRPGWDATASOURCEDLG.TabSelected() ;
			if (ALen( oSample.aCols ) != 0) {
				oCCCancelBtn.Hide() ;
			}
			// The drawing routine is called through a device context obtained from the OS,
			// so that it belongs to this window and not to the complete screen.
			// Therefore, we get the hDC, call Display and release the hDC.
			hDC = GetDC((void*) hWnd) ;
			oGraph.Display( hDC, false, 10, 10, 210, 210 ) ;			
			ReleaseDC((void*) hWnd , hDC) ;
			// Shows the dialog modally. Result then holds the EndDialog code: 1 from OkBtn, 0 from
			// CancelBtn.
			base.Show(1) ;
			return this.Result == 1 ;
        }
        public override void OkBtn() {
			rpGWBaseTab oDlg ;
			oDlg = (rpGWBaseTab)(object) oDCTabControl.SelectedTabPage ;
			if (oDlg != null) {
				oDlg.TabExiting() ;
			}
			this.EndDialog( 1 ) ;
        }
        public virtual __Usual NextBtn() {
			rpGWBaseTab oDlg ;
			int nTab ;
			oDlg = (rpGWBaseTab)(object) oDCTabControl.SelectedTabPage ;
			if (oDlg != null) {
				oDlg.TabExiting() ;
			}
			nTab = oDCTabControl.SelectedTab ;
			// Example: with 7 tabs, from index 6 no move happens, but the same page still gets
			// TabExiting and then TabSelected, so it is reloaded.
			if (nTab < oDCTabControl.TabCount - 1) {
				oDCTabControl.SelectedTab = nTab + 1 ;
			}
			oDlg = (rpGWBaseTab)(object) oDCTabControl.SelectedTabPage ;
			if (oDlg != null) {
				oDlg.TabSelected() ;
			}
			return __Usual._NIL ;
        }
        public override int OnClose( cEvent oEvent ) {
	        oSample.lInDesign = false ;
			if (oDefinedSection != null) {
				// Finish while using the current section destroys the graph's own section. Cancel
				// destroys it only when the graph had none at the start.
				if (nResult == 1) {
					if (lUseCurrent) {
						oDefinedSection.Destroy( oDesigner.Names ) ;
						oDefinedSection = null ;
					}
				} else {
					if (!lWasDefined) {
						oDefinedSection.Destroy( oDesigner.Names ) ;
						oDefinedSection = null ;
					}
				}
			}
			return base.OnClose(oEvent);
        }
        public override cWindow PostInit(cWindow oParent, __Usual uExtra) {
			cHelpTopic = @"Graph Wizard" ;
			this.Caption = rpLangString( 4936 ) ;
			// Indexes 0 to 6 follow the AddTab order in the constructor.
			oDCTabControl.SetTabCaption( 0, oTPRPGWDATASOURCEDLG.Caption) ;
			oDCTabControl.SetTabCaption( 1, ColsTab.Caption) ;
			oDCTabControl.SetTabCaption( 2, StyleTab.Caption) ;
			oDCTabControl.SetTabCaption( 3, XAxisTab.Caption) ;
			oDCTabControl.SetTabCaption( 4, YAxisTab.Caption) ;
			oDCTabControl.SetTabCaption( 5, LegendTab.Caption) ;
			oDCTabControl.SetTabCaption( 6, FrameTab.Caption) ;
			oCCCancelBtn.Caption = rpLangString( 4002 ) ;
			oCCPrevBtn.Caption = rpLangString( 4941 ) ;
			NextButton.Caption = rpLangString( 4942 ) ;
			oCCOKBtn.Caption = rpLangString( 4943 ) ;
			return this ;
        }
        public virtual __Usual PrevBtn() {
			rpGWBaseTab oDlg ;
			int nTab ;
			nTab = oDCTabControl.SelectedTab ;
			// On the first page this returns early, without the TabExiting call that NextBtn
			// makes.
			if (nTab <= 0) {
				return __Usual._NIL ;
			}
			oDlg = (rpGWBaseTab)(object) oDCTabControl.SelectedTabPage ;
			if (oDlg != null) {
				oDlg.TabExiting() ;
			}
			oDCTabControl.SelectedTab = nTab - 1 ;
			oDlg = (rpGWBaseTab)(object) oDCTabControl.SelectedTabPage ;
			if (oDlg != null) {
				oDlg.TabSelected() ;
			}
			return __Usual._NIL ;
        }
        /// <summary>
        /// Always returns the graph's own section, even while ActiveSection is returning the
        /// current one.
        /// </summary>
        public virtual rpBaseSection Section {
			get{
				return oDefinedSection ;
			}
        }
    }
}
#pragma warning restore 1591
