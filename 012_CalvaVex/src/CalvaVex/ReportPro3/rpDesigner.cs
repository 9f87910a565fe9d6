/*
 * Hosts one report in an MDI child window of the designer shell and routes the window's menu
 * commands, mouse, keyboard, paint, scroll and drag-drop events to the section currently being
 * edited. OnCreate builds the state the rest of the class relies on: the rpReport, the ruler, band
 * and tab bars, the field wizard and an eleven-slot undo array. Destroy tears that state down and
 * deletes the undo files. Edits call ReportUpdated, which marks the report unsaved, restarts an
 * open preview, stores a snapshot through AddUndo and refreshes the menu. Menu_Undo reloads the
 * previous snapshot into a fresh rpReport. Saving picks the XML or binary writer from the file
 * extension.
 */
using CalvaVex.Classmate;
using System;
using System.Collections.Generic;
using System.Linq;
using Vulcan;
using global::CalvaVex.ReportPro3;
using static PririZa.Functions;
using static WelnoRix.Functions;
using static CalvaVex_Classmate_Function.Functions;
using static CalvaVex_Classmate_Gui.Functions;

namespace CalvaVex.ReportPro3
{
    /// <summary>
    /// A designer window in which nSection selects the rpSection of oRpReport that receives input
    /// and paints; the bars and field wizard are child windows this window creates in OnCreate and
    /// ends in Destroy.
    /// </summary>
    public class rpDesigner : CalvaVex.Classmate.cMDIChild
    {
        // Report types
        private const int NEWREPORT_STANDARD = 1;
        private const int NEWREPORT_LABEL = 2;
        private const int NEWREPORT_CROSSTAB = 3;

        // Section and tool identifiers
        private const int SECTION_DETAIL = 7;
        private const int TOOL_NOTHING = 99;

        // Layout and window values
        private const int RULERSIZE = 18;
        /// <summary>
        /// Size of the undo array. The newest slot holds the current state, so up to ten earlier
        /// states can be restored.
        /// </summary>
        private const uint RP_UNDO_MAX = 11u;
        private const int SW_SHOWNORMAL = 1;
        private const int IDC_WAIT = 32514;
        private const int ICON_MEDIUM = 1;
        private const uint WM_CLOSE = 16u;
        private const int DLGC_WANTALLKEYS = 4;
        private const int EVENT_ERROR = 1;
        private const int EVENT_NODEFAULT = 2;
        private const uint IDYES = 6u;
        private const uint IDNO = 7u;
        private const uint IDCANCEL = 2u;
        private const uint SIGN = 4166u;

        // Printer modes
        private const int PRINT_MODE_NONE = 0;
        private const int PRINT_MODE_PREVIEW = 2;
        private const int PRINTPREVIEW = 2;

        // Menu items
        private const uint RP_SAVE = 10009u;
        private const uint RP_PRINT = 10015u;
        private const uint RP_PREVIEW = 10016u;
        private const uint RP_EXPORT = 10017u;
        private const uint RP_UNDO = 10023u;
        private const uint RP_VIEWGRID = 10048u;
        private const uint RP_SNAP = 10049u;
        private const uint RP_VIEWPROOF = 10050u;
        private const uint RP_VIEWFIELDLIST = 10051u;

        // Language strings
        private const uint REPORTDOC = 4645u;
        private const uint REPORTEXT = 4646u;
        private const uint REPORTHAS = 4673u;
        private const uint SAVECHANGES = 4683u;
        private const uint SAVEFILNAM = 4787u;
        private const uint SAVEREPORTAS = 4840u;
        private const uint DESIGNERTITLE = 4842u;
        private const uint REPORTNAM = 4901u;
        private const uint WAITFORPRINT = 5076u;
        private const uint WAITPRINT2 = 5077u;

        /// <summary>
        /// The report being designed. It is created in OnCreate, swapped for a reloaded copy by
        /// Menu_Undo, and closed and cleared in Destroy. Most members use it without a null check,
        /// so they work only between OnCreate and Destroy.
        /// </summary>
        public rpReport    oRpReport = null;

        // Child windows

        public rpRulerBar oRulerBar = null;
        public rpBandBar  oBandBar = null;
        public rpTabBar   oTabBar = null;
    
        // Status informtion

        public bool       lReportUpdated = false;   // Set to true after a change is made to the report

        /// <summary>
        /// 1-based position in oRpReport.aSections, where 0 means no section and Section returns
        /// null. Change it through SectionNo so focus, layout and painting follow the change.
        /// </summary>
        public int        nSection = 0;             // Number of the section being edited
        protected bool    lBkGndMode = false;       // Background design mode (or detail design mode)
        public uint       nWorkTool = 0;            // Work tool really pertaining to current section
        public CalvaVex.Classmate.cMultiLineEdit oEdit = null;  // For in-line editing

        /// <summary>
        /// After OnCreate this array has eleven slots. Slot 10 (zero-based) holds the newest
        /// snapshot, which is the current state; slot 9 is the one Undo returns to, and slot 0 is
        /// the oldest. Unfilled slots are NIL.
        /// </summary>
        protected __Array aUndo = null;            // An array of FileNames for this dlg's rpt undo
        public rpFieldWizardDlg oFieldWizard = null;   // The MDIChild's palette subwindow

        /// <summary>rpDesigner(oShell): a report window in the shell; its report, bars and menu come in OnCreate.</summary>
        public rpDesigner(params __Usual[] args) : base(args)
        {
        }

        // PROPERTIES

        public virtual bool NewLabelReport(string cDataDict)
        { return _NewReport(NEWREPORT_LABEL, cDataDict); }  // Create a new label report

        public virtual rpSection Section
        {
            get
            {
                // Returns null for 0 or for a number past the end, e.g. nSection 4 with three
                // sections; otherwise the 1-based number is turned into the zero-based element
                // index.
                __Array aSections = oRpReport.aSections;
                if (nSection == 0 || (uint)nSection > VulcanRTFuncs.Functions.ALen( aSections ))
                    return null;
                rpSection oSection = (rpSection)__Usual.ToObject(aSections.__GetElement(nSection - 1));
                return oSection;
            }
        }

        public virtual bool BackGroundMode
        {
            set
            {
                rpSection oSection = this.Section;
                if (oSection != null)
                {
                    // Only acts when a section is being edited. Focus is taken from the section
                    // before the mode changes and given back after it, so the section re-enters
                    // focus under the new mode; the menu, work area and band bar are then redrawn
                    // to match.
                    oSection.KillFocus();
                    this.lBkGndMode = value;     // Background design mode?
                    oSection.SetFocus();
                    this.MenuInitialize();
                    this.RepaintWorkArea();
                    this.oBandBar.Repaint();
                    this.ForcePaint();
                }
            }
            get 
            { 
              return this.lBkGndMode;
            }
        }

        /// <summary>
        /// Saves to the current file with the binary writer, whatever its extension, after sending
        /// an untitled report (file name still the placeholder string) to SaveReportAs. On success
        /// it records the file in the quick file list, notifies the shell, clears the unsaved flag
        /// and refreshes the menu so Save is disabled again. On failure nothing changes and false
        /// is returned.
        /// </summary>
        public virtual bool SaveReport_Replaced()
        {
            if (this.oRpReport.cRptFile == rpLangString( SAVEFILNAM ) )
                return SaveReportAs();

            if (this.oRpReport.WriteRpt2File(oRpReport.cRptFile ) == true)
            {
                SaveQuickFileName(this.oRpReport.cRptFile);

                rpBaseMDIShell oParent = (rpBaseMDIShell)(object)this.oParent;
                oParent.OnReportSave(this.oRpReport.cRptFile);

                // Set the "report has been updated" flag
                this.lReportUpdated = false;

                // Refresh the menu bar item enabling/disabling
                this.MenuInitialize();
                return true;
            }
            else
                return false;
        }

        public virtual void Menu_LabelReportWizard()
        {
            rpBaseMDIShell oParent = (rpBaseMDIShell)(object)this.oParent;
            oParent.LabelReportWizard(this.oRpReport.cDataDict);
        }

        public override string Caption
        {
            set 
            { 
                // A blank caption falls back to the untitled placeholder, and a non-blank report
                // title is appended in braces: file Sales.rpt with title Monthly gives "Sales.rpt
                // {Monthly}". The setter reads oRpReport, so it can only be used once OnCreate has
                // created the report.
                if (String.IsNullOrWhiteSpace(value))
                    value = rpLangString(SAVEFILNAM);
                if (!string.IsNullOrWhiteSpace(oRpReport.cReportTitle ))
                    value = value + " {" + this.oRpReport.cReportTitle + "}";

                base.Caption = value;
            }
        }

        //----------------------------------------------------------------------------------//
         public virtual bool _NewReport( int nReportType, string cDataDict )
        {
            // The placeholder file name marks the new report as untitled, so its first save goes
            // through Save As. A cross tab report gets an rpCrossTabSection as its detail section;
            // standard and label reports get a plain rpSection.
            this.oRpReport.cDataDict = cDataDict;
            this.oRpReport.cRptFile = rpLangString( SAVEFILNAM );

            rpSection oSection = null;
            if (nReportType == NEWREPORT_CROSSTAB)
                oSection = new rpCrossTabSection(this.oRpReport, SECTION_DETAIL, null);
            else
                oSection = new rpSection( this.oRpReport, SECTION_DETAIL, null );
                
            // Create the first (detail) section and add to the report's list of sections.

            VulcanRTFuncs.Functions.AAdd( this.oRpReport.aSections, oSection );
            // Setting SectionNo rather than nSection gives the new section focus, recalculates its
            // bands, repaints and refreshes the field wizard. If the label type is then not
            // selected, false is returned with this section already in the report.
            SectionNo = 1;

            // Get the label size and layout
            if (nReportType == NEWREPORT_LABEL)
                if (oSection.SelectLabelType( this.oParent ) == false)
                    return false;

            // Select the move tool
            oSection.SelectTool( TOOL_NOTHING );
            oSection.CalcBandPosition(); // Force a recalculation of the band pos

            // Set the new pointer and activate the MDIChild
            this.MenuInitialize();
            // Show also connects the report to its data source before the window appears (see the
            // Show override).
            this.Show( SW_SHOWNORMAL );
            this.ForcePaint();
            this.DrawMenuBar();

            // Select the data source
            cPointer oSavePointer = this.Pointer;
            // The wait cursor stays up while the data source is chosen. Both the failure and the
            // success paths put the saved pointer back.
            this.Pointer = new cPointer( (IntPtr)IDC_WAIT );

            // If no source is selected the method returns false, leaving the section in the report
            // and the report not marked connected.
            if (oSection.SelectSource( this, oRpReport.cDataDict, oRpReport.aNames, true) == false)
            {
                this.Pointer = oSavePointer;
                return false;
            }

            // The report is marked connected, and the section's data is prepared, only after a
            // source has been chosen.
            this.oRpReport.lConnected = true;
            oSection.PrepareData(true, this.oRpReport.oPrinter);

            // ReportUpdated makes the new report count as unsaved and stores the first undo
            // snapshot, so Undo stays disabled until a second change fills slot 9.
            ReportUpdated();
            this.oFieldWizard.Refresh();
            this.Pointer = oSavePointer;

            // The result comes from the report's own validity, so a new report can return false
            // even after a source was chosen.
            return this.oRpReport.IsValid;
        }


        //----------------------------------------------------------------------------------//
        public virtual void AddUndo()
        {
            // a change reported more than once (a cut deletes and is reported by the section and the menu)
            // is one step of undo: a report the same as the last one kept is not kept again
            string cNew = TempFile( "UND" );
            // Writes the whole current report to a new temporary file. That file becomes the
            // newest slot unless it matches the file already there.
            oRpReport.WriteRpt2File(cNew);
            // When the contents differ, the oldest file is deleted and ADel at position 1 moves
            // every entry one slot toward index 0, leaving the last slot NIL for the new file.
            // With files A to K in slots 0 to 10, A is deleted, B to K move to slots 0 to 9, and
            // the new file lands in slot 10.
            if (!VulcanRTFuncs.Functions.IsNil(aUndo.__GetElement(10)) && System.IO.File.Exists(cNew) &&
                System.Linq.Enumerable.SequenceEqual(System.IO.File.ReadAllBytes(cNew), System.IO.File.ReadAllBytes((string)aUndo.__GetElement(10))))
            {
                // The duplicate's temporary file is removed, so the only undo files left on disk
                // are those named in aUndo.
                cmDeleteFile(cNew);
                return;
            }
            // Delete the eleventh report
            if (!VulcanRTFuncs.Functions.IsNil(aUndo.__GetElement(0)))
                cmDeleteFile((string)aUndo.__GetElement(0));
    
            // make room for the new report
            VulcanRTFuncs.Functions.ADel( aUndo, 1 );

            // Place the new report
            aUndo.__SetElement(cNew, 10 );
        }

        //--------------------------------------------------------------------------------//
        public virtual int GridHResolution { get { return this.oRpReport.nHGrid; } }

        /// <summary>
        /// UnRegisterReport pairs with RegisterReport in OnCreate. The child windows are ended and
        /// the report closed before every temporary file still named in aUndo is deleted. All
        /// references and flags are then cleared, so the members read as they do before OnCreate.
        /// </summary>
        public override bool Destroy()
        {
            UnRegisterReport(this);

            // If we have a multiline editor, destroy it

            if (this.oEdit != null)
               this.oEdit.EndWindow();

            if (this.oFieldWizard != null)
                this.oFieldWizard.EndDialog(0);

            if (this.oRulerBar != null)
                this.oRulerBar.EndWindow();

            if (this.oBandBar != null)
                this.oBandBar.EndWindow();

            if (this.oTabBar != null)
                this.oTabBar.EndWindow();


            if (this.oRpReport != null)
                this.oRpReport.Close();

            // Slots never filled are NIL and skipped; every other slot names a snapshot written by
            // AddUndo.
            uint nLen = VulcanRTFuncs.Functions.ALen(this.aUndo);
            for (uint i = 1; i <= nLen; i++)
            {
                if (__Usual.__InexactNotEquals(this.aUndo.__GetElement((int)i - 1), __Usual._NIL))
                    cmDeleteFile((string)aUndo.__GetElement((int)i - 1));
            }

            this.oRpReport = null;
            this.oRulerBar = null;
            this.oBandBar = null;
            this.oTabBar = null;
            this.oEdit = null;
            this.aUndo = null;
            this.oFieldWizard = null;

            this.lReportUpdated = false; this.nSection = 0;
            this.lBkGndMode = false;
            this.nWorkTool = 0;

            return base.Destroy();
        }

        //------------------------------------------------------------------------------//
        public virtual rpPrinter Printer
        { get { return this.oRpReport.oPrinter; } }

        /// <summary>
        /// The field list is refreshed before it is shown so it matches the current section. Its
        /// visibility is mirrored in the View menu check mark, which OnMDIActivate and
        /// Menu_FieldWizard later read as the remembered state.
        /// </summary>
        public virtual void FieldWizardShow(bool lShow)
        {
            
          // Toggle the window state from visible to not
            if (lShow)
            {
                this.oFieldWizard.Refresh();
                this.oFieldWizard.Show(SW_SHOWNORMAL);
            }
            else
                this.oFieldWizard.Hide();

            // Show the he state of the menu item to correspond
            this.oMenu.CheckItem(RP_VIEWFIELDLIST, lShow, false );
        }

        /// <summary>
        /// Loads into the existing rpReport. Returns false if loading fails, or if a report
        /// password is set and the rpReportLogDlg's InitParams returns false; in that case the
        /// report stays loaded but the rest of the setup is skipped.
        /// </summary>
        public virtual bool LoadReport(string cFile, string cDataDict)
        {
            if (!this.oRpReport._LoadReport(cFile, cDataDict))
                return false;

            // Verify password if necessary

            if (this.oRpReport.cPassword.Length > 0)
            {
                rpReportLogDlg oReportLog = new rpReportLogDlg(this.ShellWindow);
                if (oReportLog.InitParams(this.oRpReport.cPassword) == false)
                    return false;
            }

            // Report has been loaded

            this.AddUndo();
            // The AddUndo just above stores the loaded state as the baseline snapshot, with only
            // slot 10 filled, so Undo stays disabled. lReportUpdated is left false, so Save stays
            // disabled until the first edit.
            this.Caption = this.oRpReport.cRptFile;

            // Set section editor and load the variables

            this.SectionNo = 1;
            rpSection oSection = this.Section;
            // Assumes the loaded report has at least one section, since Section would otherwise be
            // null here.
            oSection.SetFocus();
            oSection.SelectTool( TOOL_NOTHING );

            // Bring up the fields list

            this.MenuInitialize();
            this.oFieldWizard.Refresh();
            return true;
        }


        /// <summary>
        /// Calls UpdateWindow on each bar, on the current section and on the window itself in turn.
        /// It requires a current section.
        /// </summary>
        public virtual void ForcePaint()
        {
            this.oRulerBar.UpdateWindow();
            this.oBandBar.UpdateWindow();
            this.oTabBar.UpdateWindow();
            rpSection oSection = this.Section;
            oSection.UpdateWindow();
            this.UpdateWindow();
        }

        public virtual bool ProofIsOn
        { get { return this.oRpReport.lProofOn; } }

        public virtual bool GridIsOn
        { get { return this.oRpReport.lGridOn; } }

        public override cIDropTarget IDropTarget { get { return this.oIDropTarget; } }

        /// <summary>
        /// Snap is stored on the report, so toggling it counts as a report change: it goes through
        /// ReportUpdated, which also stores an undo snapshot.
        /// </summary>
        public virtual void Menu_ToggleSnap()
        { this.oRpReport.lSnapOn = !this.oRpReport.lSnapOn; 
          this.oMenu.CheckItem(RP_SNAP, this.oRpReport.lSnapOn, false );

          ReportUpdated();
        }

        /// <summary>
        /// Repaints only the area inside the rulers and bars, as computed by WorkArea.
        /// </summary>
        public virtual void RepaintWorkArea()
        { this.RepaintBoundingBox( this.WorkArea ); }

        public virtual int GridVResolution
        { get { return this.oRpReport.nVGrid; } }

        //---------------------------------------------------------------------------------//
        public virtual cBoundingBox WorkArea
        {
            get
            {
                // Removes the band bar on the left, the ruler at the top and the tab bar at the
                // bottom, each RULERSIZE (18) thick, matching the layout set in OnSize; the right
                // edge is kept. A canvas of 0,0,600,400 gives 18,18,600,382.
                cBoundingBox oBox = this.CanvasArea;
                oBox.Left = oBox.Left + RULERSIZE;
                oBox.Top = oBox.Top + RULERSIZE;
                oBox.Bottom = oBox.Bottom - RULERSIZE;
                return oBox;
            }
        }

        public virtual bool IsValid
        { get { return this.oRpReport.IsValid; } }

        //---------------------------------------------------------------------------------//
        public override int OnMDIActivate(cEvent oEvent)
        {
            // Check if we are being activated
            if ((nint)(oEvent.lParam) == this.hWnd )
            {
                // Show the field list if it should be show
                if (this.oMenu.IsChecked(RP_VIEWFIELDLIST, false))
                    this.oFieldWizard.Show(SW_SHOWNORMAL);
            }
            else
            {
                // Hide the field list if this is not the active window
                this.oFieldWizard.Hide();
            }

            // The field wizard is a separate window. It is hidden whenever another child becomes
            // active, and shown again on activation only if the View menu still has it checked.
            return base.OnMDIActivate( oEvent );
        }

        public virtual void Menu_PrintExport()
        {
            // Allpages is set on the shared printer before the export runs. The loop after it
            // visits every section, turning the 1-based i into a zero-based element index.
            this.Printer.Allpages = true;
            this.oRpReport.PrintExport();
            
            // Reset variables for sections without var save (such as the TOTALS)
            for (uint i = 1; i <= VulcanRTFuncs.Functions.ALen(oRpReport.aSections); i++)
            {
                rpSection oSection = (rpSection)__Usual.ToObject(oRpReport.aSections.__GetElement((int)i - 1));
                VariablesReset(oSection.aVars, new __Symbol("REPORT"));
            }
        }

        /// <summary>
        /// Recomputes every enable and check state from current data, so it is safe to call after
        /// any change. Undo is enabled only when slot 9 of aUndo is filled, that is, when a
        /// snapshot older than the current one exists.
        /// </summary>
        public virtual void MenuInitialize()
        {
            // Undo is enabled if we have any undo's remaining on our list
            this.oMenu.EnableItem(RP_UNDO, (this.aUndo!= null && (this.aUndo.__GetElement(9) != __Usual._NIL)), false);

            // File/Save is enabled if we have have unsaved changes
            this.oMenu.EnableItem(RP_SAVE, this.lReportUpdated, false );

            // File/Printer is disabled if we are in print mode
            rpPrinter oPrinter = this.Printer;
            // Preview and Export need a valid printer as well as no run in progress, while Print
            // checks only that the mode is none.
            this.oMenu.EnableItem( RP_PREVIEW, (oPrinter.IsValid && oPrinter.Mode == PRINT_MODE_NONE), false );
            this.oMenu.EnableItem( RP_EXPORT, (oPrinter.IsValid && oPrinter.Mode == PRINT_MODE_NONE), false );
            this.oMenu.EnableItem( RP_PRINT, (oPrinter.Mode == PRINT_MODE_NONE), false );

            // View
            this.oMenu.CheckItem( RP_VIEWGRID, this.oRpReport.lGridOn, false );
            this.oMenu.CheckItem( RP_SNAP, this.oRpReport.lSnapOn, false );
            this.oMenu.CheckItem( RP_VIEWPROOF, this.oRpReport.lProofOn, false );

            // Design Menu
            rpSection oSection = this.Section;
            // With no section selected, the section-specific items keep whatever state they last
            // had.
            if ( oSection != null )
            {
                oSection.MenuInitialize( true, true );

                // Add/Delete Section, Page Header and Footer, Print When, Trigger, Page Setup, Columns: as the section's own menu offers them
                __Array aOptions = oSection.MenuOptions;
                // For each of the seven menu IDs, the item's command symbol is looked up. The item
                // is enabled only when some non-NIL entry of the section's MenuOptions carries the
                // same command name; an item the section does not list is disabled.
                foreach (uint nID in new uint[] { 10054, 10055, 10056, 10037, 10038, 10057, 10058 })
                {
                    string cCommand = this.oMenu.GetItemAttributes( nID, false ).symCommand.ToString();
                    bool lOffered = false;
                    for (int i = 0; i < (int)VulcanRTFuncs.Functions.ALen( aOptions ); i++)
                        lOffered = lOffered || (aOptions[i] != __Usual._NIL && ((__Symbol)aOptions[i, 2]).ToString() == cCommand);
                    this.oMenu.EnableItem( nID, lOffered, false );
                }
            }

            // Tell the OS to redraw our menu
            this.DrawMenuBar();
        }


        public virtual __Array Names { get { return this.oRpReport.aNames; } }

        //------------------------------------------------------------------------------//
        public virtual bool NewCrossTabReport(string cDataDict)
        { return _NewReport(NEWREPORT_CROSSTAB, cDataDict); }

        public virtual bool NewReport(string cDataDict)
        { return _NewReport(NEWREPORT_STANDARD, cDataDict); }  // Create a new standard report

        //-----------------------------------------------------------------------------------//
        public virtual bool QueryCanClose()
        {
            // Only an unsaved report asks anything. This child is made the active one first, so
            // the question appears over the report it concerns.
            if (this.lReportUpdated == true)
            {
                cMDIShell oWindow = ShellWindow; 
                oWindow.SetActiveMDIChild(this);
              
                // Yes followed by a failed or cancelled save, or Cancel, keeps the window open. No
                // clears the unsaved flag and allows closing. Yes with a successful save falls
                // through to true.
                uint nResult = YesNoCancel(this, rpLangString(DESIGNERTITLE), rpLangString(REPORTNAM) + ": " + 
                        this.oRpReport.cRptFile + rpLangString(REPORTHAS) + "\r" + rpLangString(SAVECHANGES));

                // return false if cancel button, or yes but not saved
                if (nResult == IDYES && this.SaveReport() == false)
                    return false;
                else if (nResult == IDNO)
                    this.lReportUpdated = false;
                else if (nResult == IDCANCEL)
                    return false;
            }
            
            return true;
        }

        /// <summary>
        /// The three bars are repainted unconditionally, the section only if one is selected, and
        /// then the window itself.
        /// </summary>
        public override bool Repaint()
        {
            this.oRulerBar.Repaint();
            this.oBandBar.Repaint();
            this.oTabBar.Repaint();
            rpSection oSection = this.Section;
            if (oSection != null)
                oSection.Repaint();

            return base.Repaint();
        }

        public virtual void Menu_NewCrossTabReport()
        {
            rpBaseMDIShell oParent = (rpBaseMDIShell)(object)this.oParent;
            oParent.NewCrossTabReport( this.oRpReport.cDataDict );
        }

        /// <summary>
        /// Central change hook, called after edits and setting changes. Each call marks the report
        /// unsaved, restarts an open preview so it shows the change, stores an undo snapshot
        /// through AddUndo and refreshes the menu so Save and Undo reflect the change.
        /// </summary>
        public virtual void ReportUpdated()
        {
            this.lReportUpdated = true;
            rpPrinter oPrinter = Printer;

            // Restart the preview window
            if ( oPrinter.Mode == PRINT_MODE_PREVIEW )
            {
                rpPrintPreviewMDIChild oPreview = (rpPrintPreviewMDIChild)(object)oPrinter.PrintWindow;
                oPreview.RestartPreview();
            }

            this.AddUndo();

            // Refresh the menu bar item enabling/disabling
            this.MenuInitialize();
        }

        public virtual void Menu_HelpAbout()
        {
            rpBaseMDIShell oParent = (rpBaseMDIShell)(object)this.oParent;
            oParent.HelpAbout();
        }

        /// <summary>
        /// Save As that offers only the default report filter and writes with the binary writer
        /// whatever extension is chosen. Returns false when the dialog is cancelled, the name is
        /// blank or the write fails.
        /// </summary>
        public virtual bool SaveReportAs_Replaced()
        {
            bool lSaveOK = false;
            string cReport = "";

            // Create a report file
            CalvaVex.Classmate.cSaveFileDialog oDialog  = new cSaveFileDialog( this.ShellWindow );

            oDialog.Caption = rpLangString( SAVEREPORTAS );
            oDialog.InitialDirectory = DefaultReportPath();
            oDialog.DefaultExtension = rpLangString( REPORTEXT );
            oDialog.Filters = new __Array ( new object [] {
                  new __Array( new object [] { rpLangString( REPORTDOC ) , "*" + rpLangString( REPORTEXT ) } )});
   
            // The assignment inside the condition captures the chosen name, so cReport stays empty
            // and nothing is written when the dialog is cancelled.
            if (oDialog.Show(SW_SHOWNORMAL) && !string.IsNullOrWhiteSpace(cReport = oDialog.File))
            {
                // If Report file does not have an extension, we will add the default
                if ( string.IsNullOrWhiteSpace( cmParseExt(cReport) ))
                    cReport = cReport.Trim() + rpLangString( REPORTEXT );
    
                // Now write the new report file
                lSaveOK = this.oRpReport.WriteRpt2File( cReport );
                if (lSaveOK)
                {
                    this.oRpReport.cRptFile = cReport;
                    this.Caption = cReport;
                    this.lReportUpdated = false;

                    // Update Quick File Menu
                    SaveQuickFileName( cReport );

                    rpBaseMDIShell oParent = (rpBaseMDIShell)(object)this.oParent;
                    oParent.OnReportSave(cReport);
            
                    // Refresh the menu bar item enabling/disabling
                    this.MenuInitialize();
                }
            }
            return lSaveOK;

        }
    
        public virtual unsafe int SectionNo
        {
            get
            {
                return this.nSection;
            }
            set
            {
                __Array aSections = Sections;
                // nSection still holds the old number here, so the previous section loses focus
                // before the new number is stored. A value of 0 only removes focus and does
                // nothing else.
                if (nSection > 0)
                {
                    rpSection oOldSection = (rpSection)__Usual.ToObject(aSections.__GetElement(nSection - 1));
                    oOldSection.KillFocus();
                }

                // Now do some changes to the designer
                this.nSection = value;

                // The new number is used as a 1-based position into the current report's sections,
                // so callers must pass a number within that list.
                if (nSection > 0)
                {
                    rpSection oSection = (rpSection)__Usual.ToObject(aSections.__GetElement(nSection - 1));
                    oSection.SetFocus();

                    oSection.CalcBandPosition();
                    this.MenuInitialize();
                    this.Repaint();
                    this.ForcePaint();

                    // The menu bar belongs to the parent shell window, so it is redrawn through
                    // the parent's handle.
                    VeltaTro.Functions.DrawMenuBar(oParent.Handle());

                    // Now update the field list window
                    this.oFieldWizard.Refresh();
                }
            }
        }

        public virtual void Menu_ObjectInspector()
        { 
            rpObjInspectDlg oDlg = new rpObjInspectDlg( this );
            oDlg.InitParams();
        }

        /// <summary>
        /// Grid visibility is stored on the report, so toggling it repaints the work area and also
        /// goes through ReportUpdated, creating an undo step.
        /// </summary>
        public virtual void Menu_ToggleGrid()
        { this.oRpReport.lGridOn = !this.oRpReport.lGridOn; 
          this.oMenu.CheckItem(RP_VIEWGRID, this.oRpReport.lGridOn, false );

          this.RepaintWorkArea();
          this.ReportUpdated();
        }

        public virtual __Array Sections { get { return this.oRpReport.aSections; } }

        public override int OnIDropTarget_DragEnter(CalvaVex.Classmate.cDropTargetEvent oEvent)
        { 
            // Drag and drop events go straight to the current section. A section must be selected
            // while a drag is over the window.
            rpSection oSection = this.Section;
            return oSection.OnIDropTarget_DragEnter( oEvent ); 
        }

        /// <summary>
        /// The menu check mark is the toggle state: when it is unchecked the field list is shown,
        /// and when it is checked the list is hidden.
        /// </summary>
        public virtual void Menu_FieldWizard() { this.FieldWizardShow( !this.oMenu.IsChecked( RP_VIEWFIELDLIST, false ) ); }

        /// <summary>
        /// Connects the report to its data source each time the window is shown. This step is
        /// skipped before OnCreate has created the report.
        /// </summary>
        public override bool Show(int nShowState)
        { 
          if ( this.oRpReport != null )
                this.oRpReport.Connect2Source();
           
          return base.Show(nShowState); 
        }

        public virtual bool SnapIsOn { get { return this.oRpReport.lSnapOn; } }

        public virtual void Menu_ConfigureReportPro()
        {
            rpBaseMDIShell oParent = (rpBaseMDIShell)(object)this.oParent;
            oParent.ConfigureReportPro();
        }

        public virtual void Menu_ConfigureReport()
        { 
          rpReportCfgDlg oDlg = new rpReportCfgDlg( this.ShellWindow );
          
          // Settings are copied back only when InitParams returns true. The caption is rebuilt
          // because the report title is part of it, and ReportUpdated records the change for Save
          // and Undo.
          if (oDlg.InitParams( this.oRpReport ))
          {
            // Save the new settings
            oRpReport.cReportTitle = oDlg.ReportTitle;
            oRpReport.cReportComments = oDlg.ReportComments;
            oRpReport.cPrintFile = oDlg.PrintFileName;
            oRpReport.cPassword = oDlg.Password;
            oRpReport.nHGrid = oDlg.HGrid;
            oRpReport.nVGrid = oDlg.VGrid;
            oRpReport.lGridPixels = oDlg.IsPixels;
            oRpReport.lSupport1ofN = oDlg.Support1ofN;

            this.Caption = oRpReport.cRptFile;
            this.Repaint();
            this.ReportUpdated();
          }
        }

        public virtual void Menu_CrossTabReportWizard()
        {
            rpBaseMDIShell oParent = (rpBaseMDIShell)(object)this.oParent;
            oParent.CrossTabReportWizard( this.oRpReport.cDataDict );
        }

        public virtual void Menu_FileClose() { EndWindow(); }

        /// <summary>
        /// Ends the parent shell, not just this child window.
        /// </summary>
        public virtual void Menu_FileExit() { this.oParent.EndWindow(); }

        public virtual void Menu_Undo()
        { 
            // Load the tenth report file and drop the eleventh
            if (this.aUndo.__GetElement(9) == __Usual._NIL)
                return;

            rpPrinter oPrinter = this.oRpReport.oPrinter;
            if (oPrinter.Busy)
            {
                // We can't modify the report while it's printing
                InfoMsg(this, rpLangString(WAITFORPRINT), rpLangString(WAITPRINT2));
                return;
            }

            cPointer oSavePointer = this.Pointer;
            this.Pointer = new cPointer( (IntPtr)IDC_WAIT );

            // The current report is kept aside while a new rpReport loads slot 9 with the same
            // data dictionary. Redrawing is suspended so the half-built state is not painted.
            rpReport oSaveReport = this.oRpReport;
            int nSaveSection = this.SectionNo;
            this.SuspendRedraw(true);
            this.oRpReport = new rpReport(this);

            // On success, slot 10 (the state being undone) is deleted, and AIns at position 1
            // shifts every slot one step up, dropping slot 10 and leaving slot 0 NIL. Slot 9 thus
            // becomes slot 10, the new current state, so repeated undos walk back through what
            // were slots 8, 7 and so on.
            if  (this.oRpReport._LoadReport( (string)aUndo.__GetElement(9), oSaveReport.cDataDict))
            {
                cmDeleteFile( (string)aUndo.__GetElement(10) );
                VulcanRTFuncs.Functions.AIns(aUndo, 1);
                // The shared printer moves to the new report and is detached from the old one
                // before that is closed. The file name is carried over so a later Save writes to
                // the same file as before.
                oPrinter.PrintServer = this.oRpReport;

                this.oRpReport.oPrinter = oPrinter;
                this.oRpReport.cRptFile = oSaveReport.cRptFile;
                oSaveReport.oPrinter = null;

                this.oRpReport.Connect2Source();
                oSaveReport.Close();
                this.SuspendRedraw(false);

                // nSection is cleared directly so the SectionNo setter does not call KillFocus on
                // a section of the restored report by the old number. The number is then clamped
                // to the new section count, e.g. section 4 with three restored sections gives 3.
                this.nSection = 0;
                this.SectionNo = (int)VulcanRTFuncs.Functions.Min( nSaveSection, 
                                                                   VulcanRTFuncs.Functions.ALen(this.oRpReport.aSections));
                // Undo counts as an unsaved change but adds no snapshot, because ReportUpdated is
                // not called.
                this.lReportUpdated = true;
                this.Repaint();
                this.ForcePaint();
                this.Pointer = oSavePointer;

                this.MenuInitialize();
                
                // If our parent is a preview print window, restart it
                if ( oPrinter.Mode == PRINT_MODE_PREVIEW )
                {
                    rpPrintPreviewMDIChild oPreview = (rpPrintPreviewMDIChild)(object)oPrinter.PrintWindow;
                    oPreview.RestartPreview();
                }
            } 
            else 
            {
                // Restore the report object
                this.oRpReport.Close();
                // After a failed load the new report is closed and the original put back, so aUndo
                // is left unchanged.
                this.oRpReport = oSaveReport;

                this.SuspendRedraw(false);
                this.Pointer = oSavePointer;
                this.Repaint();
                this.ForcePaint();
            }
        }

        public virtual void Menu_HelpIndex() 
        {
            rpBaseMDIShell oParent = (rpBaseMDIShell)(object)this.oParent;
            oParent.HelpIndex();
        }

        /// <summary>
        /// Only a confirmed printer setup counts as a report change.
        /// </summary>
        public virtual void Menu_PrinterSetup()
        { 
          if (this.oRpReport.ShowPrinterSetupDlg( PRINTPREVIEW ))
          {
            // The printer has changed, flag the report as updated...
            this.ReportUpdated();
          }
        }

        public virtual void Menu_HelpUsingHelp()
        {
            rpBaseMDIShell oParent = (rpBaseMDIShell)(object)this.oParent;
            oParent.HelpUsingHelp();
        }
        public virtual void Menu_Print()
        {
            // Prints only when the print dialog returns true, then resets each section's REPORT
            // variables as export and preview do.
            if (this.oRpReport.ShowPrintDlg(PRINTPREVIEW))
            {
                oRpReport.Print();
               
                // Reset variables for sections without var save (such as the TOTALS)
                for (uint i = 1; i <= VulcanRTFuncs.Functions.ALen(oRpReport.aSections); i++)
                {
                    rpSection oSection = (rpSection)__Usual.ToObject(oRpReport.aSections.__GetElement((int)i - 1));
                    VariablesReset(oSection.aVars, new __Symbol("REPORT"));
                }
            }
        }
        
        public virtual void Menu_WindowTileHorizontal() { this.ShellWindow.TileChildWindows( 1 ); }

        public virtual void Menu_NewLabelReport()
        {
            rpBaseMDIShell oParent = (rpBaseMDIShell)(object)this.oParent;
            oParent.NewLabelReport( this.oRpReport.cDataDict );
        }

        /// <summary>
        /// Creating and opening reports is handled by the shell, which receives this report's data
        /// dictionary.
        /// </summary>
        public virtual void Menu_NewReport()
        {
            rpBaseMDIShell oParent = (rpBaseMDIShell)(object)this.oParent;
            oParent.NewReport( this.oRpReport.cDataDict );
        }

        public virtual void Menu_OpenReport()
        {
            rpBaseMDIShell oParent = (rpBaseMDIShell)(object)this.oParent;
            oParent.OpenReport( this.oRpReport.cDataDict );
        }

        public virtual void Menu_PrintPreview()
        { 
          // Preview starts without a dialog. The REPORT variables are then reset just as after
          // printing or exporting.
          this.oRpReport.Preview();
          
          // Reset variables for sections without var save (such as the TOTALS)
          for (uint i = 1; i <= VulcanRTFuncs.Functions.ALen(oRpReport.aSections); i++)
          {
              rpSection oSection = (rpSection)__Usual.ToObject(oRpReport.aSections.__GetElement((int)i - 1));
              VariablesReset(oSection.aVars, new __Symbol("REPORT"));
          }
        }

        /// <summary>
        /// Proof mode is stored on the report like grid and snap, so toggling it is recorded as an
        /// edit with its own undo snapshot.
        /// </summary>
        public virtual void Menu_ProofMode()
        { this.oRpReport.lProofOn = !this.oRpReport.lProofOn; 
          this.oMenu.CheckItem(RP_VIEWPROOF, this.oRpReport.lProofOn, false );

          // Repaint the bands (to show/hide) proof mode
          this.RepaintWorkArea();
          this.ReportUpdated();
        }

        public virtual void Menu_WindowTile() { this.ShellWindow.TileChildWindows( 0 ); }

        public virtual void Menu_Save() { SaveReport(); }

        public virtual void Menu_SaveAs() { SaveReportAs(); }

        public virtual void Menu_SectionCFG()
        { 
          rpSectionCfgDlg oDlg = new rpSectionCfgDlg( this.ShellWindow );
          // The dialog's result decides only whether ReportUpdated runs. The data preparation and
          // expression validation below run every time.
          bool lChanged = oDlg.InitParams(this);

          this.ForcePaint();
          cPointer oSavePointer = Pointer;
          this.Pointer = new cPointer( (IntPtr)IDC_WAIT );
          SetReportProErrorSuppression( false );

          // Set up any special datasources here such as .CDX
          __Array aSections = this.oRpReport.aSections;
          // Every section, not just the current one, has its data prepared again before the
          // report's expressions are validated.
          for ( uint i = 1; i <= VulcanRTFuncs.Functions.ALen(aSections); i++ )
          {
              rpSection oSection = (rpSection)__Usual.ToObject(aSections.__GetElement((int)i - 1));
              oSection.PrepareData( true, this.oRpReport.oPrinter );
          }
          this.oRpReport.ValidateExpressions();
          if (lChanged)
              this.ReportUpdated();
          this.oFieldWizard.Refresh();
          this.Pointer = oSavePointer;
        }

        public virtual void Menu_StandardReportWizard()
        {
            rpBaseMDIShell oParent = (rpBaseMDIShell)(object)this.oParent;
            oParent.StandardReportWizard(this.oRpReport.cDataDict);
        }

        public virtual void Menu_WindowCascade() { this.ShellWindow.CascadeChildWindows( 0 ); }

        //----------------------------------------------------------------------------------//
        public override int OnClose(cEvent oEvent)
        {
            // A close during a print run is deferred. The run is told to terminate, the
            // application's exec-while loop is told to end, a WM_CLOSE is posted to retry, and
            // EVENT_NODEFAULT stops this close.
            cPrinter oPrinter = this.Printer;
            if ( oPrinter.Busy )
            {
                // Tell the printer to stop and post message to eventually terminate
                // When it's OK to close
                oPrinter.Terminate();
                
                // postpone closure until printer has terminated
                cApp oApp = GetAppObject();
                oApp.TerminateExecWhileEvents();
                this.PostMessage( WM_CLOSE, 0, 0 );
                return EVENT_NODEFAULT;
            }
        
            // EVENT_ERROR keeps the window open when the user cancels or the save fails.
            if (this.QueryCanClose() == false)
                return EVENT_ERROR;

            // Hide the window to remove confusion while destroying toolbar.
            this.Hide();

            return base.OnClose(oEvent);
       }

        //------------------------------------------------------------------------------//
        public override int OnCommand(cEvent oEvent)
        {
            // A menu command of the section's (the tools, Edit, its settings) goes to the section being
            // edited, with this window as the owner of its dialogs
            rpSection oSection = this.Section;
            // In a WM_COMMAND message a nonzero lParam marks a control notification, so only menu
            // and accelerator commands (lParam 0) are looked up, by the low word of wParam.
            cMenuItem oItem = oEvent.lParam != 0 || this.oMenu == null ? null : this.oMenu.GetItemAttributes( VulcanRTFuncs.Functions.LoWord( oEvent.wParam ), false );
            // The command symbol is used as a method name. When the section has that method, the
            // event is reported handled with 0 and the base class never sees it.
            if (oSection != null && oItem != null && VulcanRTFuncs.Functions.IsMethod( oSection, oItem.symCommand.ToString() ))
            {
                VulcanRTFuncs.Functions.Send( new __Usual( oSection ), oItem.symCommand, this );
                return 0;
            }
            return base.OnCommand( oEvent );
        }

        //------------------------------------------------------------------------------//
        public override int OnControlFocusChange(cControlFocusChangeEvent oEvent)
        { 
          // The section sees the focus change first; the base class still handles it afterward.
          rpSection oSection = this.Section;
          if (oSection != null)
              oSection.OnControlFocusChange(oEvent);

          return base.OnControlFocusChange(oEvent);
        }

        //----------------------------------------------------------------------------------//
        public override int OnCreate(cEvent oEvent)
        {
            int nResult;
    
            SetReportProState(SIGN);
            SetReportProErrorSuppression(false);

            // Registered here and unregistered at the start of Destroy.
            RegisterReport(this);

            // Instantiate a new report object
            this.oRpReport = new rpReport(this);
            // The report must exist before Caption is set below, because the Caption setter reads
            // its title.
            this.oRpReport.cRptFile = rpLangString( SAVEFILNAM );

            // Setup the printer's preview window
            rpPrinter oPrinter = this.Printer;
            // Print preview windows are created from this class name. They are the
            // rpPrintPreviewMDIChild windows that ReportUpdated and Menu_Undo restart.
            oPrinter.PreviewWindowClass = VulcanRTFuncs.Functions.String2Symbol("CalvaVex.ReportPro3.rpPrintPreviewMDIChild"); 
    
            this.lReportUpdated = false;
            this.Caption = rpLangString( SAVEFILNAM );

            this.Menu = new rpReportMenu( this );
            this.ToolBar = new rpReportToolbar( this );
    
            this.Accelerator = new rpReportMenuAccelerator();

            // Put custom icon on report designer

            this.SetIcon( ICON_MEDIUM, new RPWINICON() );

            // Instantiate and initialize the rulers etc...
            this.oRulerBar = new rpRulerBar( this );
            // OnSize lays out the bars only once oRulerBar is set, so size events arriving before
            // this point skip the layout.
            this.oBandBar = new rpBandBar( this );
            this.oTabBar = new rpTabBar(this);
        
            // Setup the standard horizontal and vertical scrollbars
            this.EnableHorizontalScrollBar(true);
            this.EnableVerticalScrollBar(true);
            this.oWinHorScrollBar.PageSize = 2;
            this.oWinVerScrollBar.PageSize = 2;
            
            // Set up the undo array
            this.aUndo = new __Array( new object[] { } );
            // ASize fills the array with eleven NIL slots, which is the empty state that AddUndo
            // and MenuInitialize test for.
            VulcanRTFuncs.Functions.ASize( this.aUndo, RP_UNDO_MAX );

            // Set up the field wizard/filter objects
            this.oFieldWizard = new rpFieldWizardDlg( this );
            this.oFieldWizard.InitParams();

            // Register ourselves as capable of handling drag/drop data transfers
            this.EnableDragDrop( true );

            // The base OnCreate runs last, after all of the members above have been set up.
            nResult = base.OnCreate(oEvent);

            return nResult;
        }

        //---------------------------------------------------------------------------------//
        public override int OnIDropTarget_DragOver(CalvaVex.Classmate.cDropTargetEvent oEvent)
        { 
            rpSection oSection = this.Section;
            return oSection.OnIDropTarget_DragOver( oEvent ); 
        }

        //---------------------------------------------------------------------------------//
        public override int OnEraseBackground(cEvent oEvent)
        {
            // A minimized window gets the default erase. Otherwise the current section erases the
            // background, and with no section 1 is returned, which tells Windows the erase was
            // handled.
            if (this.IsIconic())
                return base.OnEraseBackground(oEvent);

            rpSection oSection = this.Section;
            if (oSection != null)
                return oSection.OnEraseBackground(oEvent);

            return 1;
        }

        //----------------------------------------------------------------------------------//
        public override int OnGetDlgCode(cEvent oEvent)
        {
            // Asks the dialog manager for every key, so arrow, Tab and Enter keys reach OnKeyDown
            // instead of being used for dialog navigation.
            return DLGC_WANTALLKEYS;
        }

        //----------------------------------------------------------------------------------//
        public override int OnHelp(cEvent oEvent)
        {
          // The help file path is the directory returned by WorkDir followed by rp300.HLP.
          HelpShowTopic(this, VulcanRTFuncs.Functions.WorkDir() + "rp300.HLP", "Design Interface");
          return 0;
        }

        //---------------------------------------------------------------------------------//
        public override int OnKeyDown(cKeyEvent oEvent)
        {
            rpSection oSection = this.Section;
            // Keys go to the section before the base class, so a section must be selected.
            oSection.OnKeyDown( oEvent );
    
            return base.OnKeyDown(oEvent);
        }

        //---------------------------------------------------------------------------------//
        public override int OnIDropTarget_DragLeave()
        { 
            rpSection oSection = this.Section;
            return oSection.OnIDropTarget_DragLeave(); 
        }

        //---------------------------------------------------------------------------------//
        public override int OnIDropTarget_Drop(CalvaVex.Classmate.cDropTargetEvent oEvent)
        {  
            rpSection oSection = this.Section;
            return oSection.OnIDropTarget_Drop( oEvent ); 
        }

        //---------------------------------------------------------------------------------//
        public override int OnKeyUp(cKeyEvent oEvent)
        {
            rpSection oSection = this.Section;
            oSection.OnKeyUp( oEvent );
    
            return base.OnKeyUp(oEvent);
        }

        //----------------------------------------------------------------------------------//
        public override int OnMenuInit(cMenuInitEvent oEvent)
        {
            // Only this window's own menu triggers a refresh of the enable and check states.
            if (oEvent.Menu == this.oMenu)
                this.MenuInitialize();

            return base.OnMenuInit( oEvent );
        }
    
        //----------------------------------------------------------------------------------//
        public override unsafe int OnMenuSelect(cMenuSelectEvent oEvent)
        {
            // The MDIchild's file menu is being displayed - make sure the Quick File List
            // is updated.

            if (oEvent.lParam == (nint)(this.oMenu.hFileMenu) && (VulcanRTFuncs.Functions.LoWord(oEvent.wParam) == 13))
                UpdateQuickFileMenu(oMenu, 13, (cMDIShell)(object)oParent);

            return base.OnMenuSelect( oEvent );
        }
    
        //---------------------------------------------------------------------------------//
        public override int OnMouseButtonDoubleClick(cMouseEvent oEvent)
        {
            rpSection oSection = this.Section;
            if (oSection != null)
                oSection.OnMouseButtonDoubleClick( oEvent );

            return base.OnMouseButtonDoubleClick(oEvent);
        }

        //----------------------------------------------------------------------------------//
        public override int OnMouseButtonDown(cMouseEvent oEvent)
        {
            // MouseTrap is set before the section sees the press, and cleared only after the
            // section handles the release in OnMouseButtonUp, so it spans the whole press, drag
            // and release.
            this.MouseTrap = true;
            rpSection oSection = this.Section;
            if (oSection != null)
                oSection.OnMouseButtonDown( oEvent );

            return base.OnMouseButtonDown(oEvent);
        }


        //---------------------------------------------------------------------------------//
        public override int OnMouseButtonUp(cMouseEvent oEvent)
        {
            rpSection oSection = this.Section;
            // The release is passed on without a null check, so a section must be selected.
            oSection.OnMouseButtonUp( oEvent );
            this.MouseTrap = false;

            return base.OnMouseButtonUp(oEvent);
        }

        //---------------------------------------------------------------------------------//
        public override int OnMouseMove(cMouseEvent oEvent)
        {
            rpSection oSection = this.Section;
            if (oSection != null)
                oSection.OnMouseMove( oEvent );

            return base.OnMouseMove(oEvent);
        }

        //-----------------------------------------------------------------------------//
        public override int OnPaint(cEvent oEvent)
        {
            if (this.IsIconic())
                return base.OnPaint(oEvent);

            rpSection oSection = this.Section;
            // The section paints the window, and 0 is returned without calling the base paint.
            oSection.OnPaint(oEvent);
            return 0;
        }
    
        //----------------------------------------------------------------------------------//
        public override void OnReportEnd(object oReport)
        {
            // Re-enables Preview, Print and Export when a report run ends, provided the menu still
            // exists.
            if (this.oMenu != null)
            {
                this.oMenu.EnableItem( RP_PREVIEW, true, false );
                this.oMenu.EnableItem( RP_PRINT, true, false );
                this.oMenu.EnableItem( RP_EXPORT, true, false );
            }
        }

        //----------------------------------------------------------------------------------//
        public override void OnReportStart(object oReport)
        {
            // Gray out the Preview, Print, Export buttons while we are printing (for now)
            this.oMenu.EnableItem( RP_PREVIEW, false, false );
            this.oMenu.EnableItem( RP_PRINT, false, false );
            this.oMenu.EnableItem( RP_EXPORT, false, false );
        }

        //------------------------------------------------------------------------------------//
        public override int OnScrollBarChange(cScrollBarChangeEvent oEvent)
        {
            rpSection oSection = this.Section;
            // Scroll changes are handled entirely by the section, whose result is returned.
            return oSection.OnScrollBarChange( oEvent );
        }

        //------------------------------------------------------------------------------//
        public override int OnSize(cSizeEvent oEvent)
        {
            // We do this trickery since toolbars dock themselves to the sides..
            if (this.oRulerBar != null)
            {
                // Size and place the ruler bars
                cBoundingBox oBox = this.CanvasArea;
                cBoundingBox oSize = new cBoundingBox();

                // Lays out three strips RULERSIZE thick: the ruler across the top, the band bar
                // down the left between them, and the tab bar across the bottom. A canvas of
                // 0,0,600,400 gives ruler 0,0,600,18, band bar 0,18,18,382 and tab bar
                // 0,382,600,400.
                oSize.Set( oBox.Left, oBox.Top, oBox.Right, oBox.Top + RULERSIZE );
                this.oRulerBar.WindowArea = oSize;
        
                oSize.Set( oBox.Left, oBox.Top + RULERSIZE, oBox.Left + RULERSIZE, oBox.Bottom - RULERSIZE );
                this.oBandBar.WindowArea = oSize;

                oSize.Set(oBox.Left, oBox.Bottom - RULERSIZE, oBox.Right, oBox.Bottom);
                this.oTabBar.WindowArea = oSize;  

                rpSection oSection = this.Section;
                // The section receives the size event after the bars have been placed.
                if (oSection != null)
                    oSection.OnSize(oEvent);
            }
            return base.OnSize(oEvent);
        }

        //--------------------------------------------//
        // These were overloaded in the old rpDocWin.prg
        //--------------------------------------------//
        public virtual bool SaveReport()
        {
            bool lSaveOK = true;
            // An untitled report, still named with the placeholder string, is saved through the
            // Save As dialog instead.
            if (oRpReport.cRptFile == rpLangString( SAVEFILNAM ) )
               return SaveReportAs();

            // The last five characters, upper-cased, choose the writer. Sales.rptx gives .RPTX and
            // is written as XML; Sales.rpt gives S.RPT and goes to the binary writer.
            if (VulcanRTFuncs.Functions.Upper(VulcanRTFuncs.Functions.Right(this.oRpReport.cRptFile, 5u)) == ".RPTX")
                lSaveOK = this.oRpReport.WriteRpt2Xml(this.oRpReport.cRptFile );
            else
                lSaveOK = this.oRpReport.WriteRpt2File(this.oRpReport.cRptFile );

            if (lSaveOK == true )
            {
                // On success, the quick file list and the shell are updated and the unsaved flag
                // is cleared, so MenuInitialize disables Save.
                SaveQuickFileName(this.oRpReport.cRptFile);

                rpBaseMDIShell oParent = (rpBaseMDIShell)(object)this.oParent;
                oParent.OnReportSave(oRpReport.cRptFile);
        
                // Set the "report has been updated" flag
                this.lReportUpdated = false;

                // Refresh the menu bar item enabling/disabling
                this.MenuInitialize();

                // Report has been saved
                return true;
            }

            // There was an error in saving
            return (false);
        }

        public virtual bool SaveReportAs()
        {
            bool lSaveOK = true;
            bool lRetVal;
            string cReport = "";

            lSaveOK = false;
            // Create a report file
            cSaveFileDialog oDialog = new cSaveFileDialog(this.ShellWindow );
    
            oDialog.Caption = rpLangString(SAVEREPORTAS );
            oDialog.InitialDirectory = DefaultReportPath();
            oDialog.DefaultExtension = rpLangString(REPORTEXT );
            // Two filters are offered: the default report extension and .rptx.
            oDialog.Filters = new __Array( new object[] {
                  new __Array( new object [] { rpLangString(REPORTDOC), "*" + rpLangString(REPORTEXT) }),
                  new __Array( new object [] { rpLangString(REPORTDOC) + " (rptx)" , "*.rptx" } ) } );

            string cExtension = "";

            // cReport receives the chosen name inside the condition. A cancelled dialog or a blank
            // name skips the save, and false is returned.
            if (oDialog.Show(SW_SHOWNORMAL) == true && !String.IsNullOrWhiteSpace(cReport = oDialog.File))
            {
                cExtension =  cmParseExt(cReport);

                // Report file does not have an extension, we will add the default
                if (String.IsNullOrWhiteSpace(cExtension))
                {
                    // A name with no extension gets the default report extension appended, so it
                    // is then written with the binary writer.
                    cReport = cReport.Trim() + rpLangString(REPORTEXT);
                    cExtension = rpLangString(REPORTEXT );
                }

                // The same five-character .RPTX test as in SaveReport sends .rptx names to the XML
                // writer.
                if (VulcanRTFuncs.Functions.Upper(VulcanRTFuncs.Functions.Right(cReport, 5u)) != ".RPTX")
                    lSaveOK = this.oRpReport.WriteRpt2File(cReport);
                else
                    lSaveOK = this.oRpReport.WriteRpt2Xml(cReport);

                if (lSaveOK == true)
                {
                    // Only after a successful write does the report take the new name, which also
                    // becomes the caption.
                    this.oRpReport.cRptFile = cReport;
                    this.Caption = cReport;
                    this.lReportUpdated = false;

                    // Update Quick File Menu
                    SaveQuickFileName(cReport);
        
                    rpBaseMDIShell oParent = (rpBaseMDIShell)(object)this.oParent;
                    oParent.OnReportSave(this.oRpReport.cRptFile);
        
                    // Refresh the menu bar item enabling/disabling
                    this.MenuInitialize();
                }
            }
            lRetVal = lSaveOK;
            return lRetVal;

        }

    }
}
