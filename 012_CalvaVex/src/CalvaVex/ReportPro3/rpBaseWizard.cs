/*
 * Base for report wizards whose pages sit in a tab control, each page cast to rpwBaseTab. Back and
 * Next move the selection by one, tell the new page it was selected and refresh the buttons
 * through EnableControls. Finish validates the pages in index order and stops at the first
 * failure; otherwise it calls ProduceReport, which is empty and virtual here, and closes with
 * result 1. On close, a linked designer is ended and released when Result is 0, or given focus
 * otherwise. GetTab and SelectTab find a page by class name, and OnDataSourceChanged passes a new
 * data source to every page.
 */
#pragma warning disable 1591

namespace CalvaVex.ReportPro3
{
    using System.Runtime.InteropServices;

    using Vulcan;

using CalvaVex.Classmate;

using static VulcanRTFuncs.Functions;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class rpBaseWizard : rpDialog
        {
	protected cTabControl          oDCTabControl;
	protected cSpeedButton         oCCPreviousBtn;
	protected cSpeedButton         oCCNextBtn;
	protected cPushButton          oCCFinishBtn;
	protected cPushButton          oCCCancelBtn;
	
    /// <summary>
    /// Not assigned here; OnClose uses it only when it is not null, and clears it after ending the
    /// designer.
    /// </summary>
    public rpDesigner oDesigner;

	/// <summary>(oShell): a report wizard, a modal dialog: its pages in a tab control, Back, Next, Finish
	/// and Cancel below; the wizard's InitParams adds the pages and runs it.</summary>
	public rpBaseWizard(params __Usual[] args) : base(_ModalArgs(args, "rpBaseWizard"))
	{
	oDCTabControl  = new cTabControl(_CtlArgs(this, 100, 10, 10, 540, 380));
	oCCPreviousBtn = new cSpeedButton(_CtlArgs(this, 101, 190, 400, 80, 24));
	oCCNextBtn     = new cSpeedButton(_CtlArgs(this, 102, 280, 400, 80, 24));
	oCCFinishBtn   = new cPushButton(_CtlArgs(this, 103, 370, 400, 80, 24));
	oCCCancelBtn   = new cPushButton(_CtlArgs(this, 2, 460, 400, 80, 24));
	// PostInit runs after the buttons exist because it sets their captions.
	PostInit(oParent, __Usual._NIL);
	}

	
	
	/// <summary>
	/// Back is on past the first page and Next before the last: with 4 pages, index 2 enables both,
	/// and index 3 enables only Back. Finish is never touched here.
	/// </summary>
	public virtual void EnableControls()
	{
	int oTab;
	int oLastTab;
	

	oTab     = oDCTabControl.SelectedTab;
	oLastTab = oDCTabControl.TabCount       -1;
	
	this.oCCPreviousBtn.Enabled = oTab > 0;
	this.oCCNextBtn.Enabled     = oTab < oLastTab;

	return;
	}
	
	

	//----------------------------------------------
	//  Events
	
	//----------------------------------------------
	public virtual void FinishBtn()
	{

    // When any page fails Validate, the wizard stays open and no report is produced.
    if (this.ValidateTabs())
    {
	   this.ProduceReport();
	   
       this.EndDialog(1);

    }
	return;
	}


	/// <summary>
	/// Sets the four button captions from language strings and returns the wizard; neither argument
	/// is read.
	/// </summary>
	public override cWindow PostInit(cWindow oParent, __Usual uExtra)
	{
	
	this.oCCPreviousBtn.Caption = PririZa.Functions.rpLangString(4809u);

	this.oCCNextBtn.Caption     = PririZa.Functions.rpLangString(4822u);

	this.oCCFinishBtn.Caption   = PririZa.Functions.rpLangString(4813u);

	this.oCCCancelBtn.Caption   = PririZa.Functions.rpLangString(4002u);
	   
	   
	return (cWindow)this;

	}
	
	
	/// <summary>
	/// Scans pages by index from 0 and returns the first whose class matches symName; null when
	/// none matches or there are no pages.
	/// </summary>
	public virtual cWindow GetTab(__Symbol symName)
	{
	int nTabs;
	int nRun;
    cWindow oTab;

	nTabs = oDCTabControl.TabCount      - 1;

    for (nRun = 0; nRun <= nTabs; nRun++)
    {
	   oTab = oDCTabControl.GetPageFromIndex((uint)nRun);
	   
	   if (IsInstanceOf(oTab, (string)symName))
	   {
	   return oTab;
	   }
	
    }
	
	
	
	return null;           // no page found
    }

	public virtual void NextBtn()
	{
	rpwBaseTab oTab;
	
	
	this.oDCTabControl.SelectedTab = this.oDCTabControl.SelectedTab +1;

	// The new page is cast to rpwBaseTab, told it is selected, and then the buttons are set for
	// its position.
	oTab      = (rpwBaseTab)this.oDCTabControl.SelectedTabPage;

	oTab.OnTabSelected();

    this.EnableControls();
	
	return;
    }

    public override int OnClose(cEvent oEvent)
    {
		if (this.oDesigner != null)
	   {
        // Result 0 marks the designer as not updated, ends it and drops the reference; any other
        // result only returns focus to it. The base close runs in both cases.
        if (this.Result == 0)
        {
           this.oDesigner.lReportUpdated = false;
           this.oDesigner.EndWindow();

           this.oDesigner = null;
        }
        else
        {
           this.oDesigner.SetFocus();
        }
        }
        return base.OnClose(oEvent);

    }

	public virtual void OnDataSourceChanged(rpDataSource oDataSource)
	{
	int nTabs;
	int nRun;
	rpwBaseTab oTab;
	
	nTabs = oDCTabControl.TabCount       - 1;
	for (nRun = 0; nRun <= nTabs; nRun++)
	{
	// Every page is cast to rpwBaseTab, so all pages must derive from it.
	oTab = (rpwBaseTab)oDCTabControl.GetPageFromIndex((uint)nRun);

	   oTab.OnDataSourceChanged(oDataSource);
	
	}
	return;
	}
	
	public override int OnTabControlSelectionChange(cTabControlSelectionChangeEvent oEvent)
	{
	rpwBaseTab oTab;

	// The page is notified only once the change is done, that is when IsChanging is false; while
	// changing, the event only goes to the base.
	if (!oEvent.IsChanging)
	{
	  oTab = (rpwBaseTab)this.oDCTabControl.SelectedTabPage;
	  
	  oTab.OnTabSelected();  

	  this.EnableControls();
	  
	}
	
	return base.OnTabControlSelectionChange(oEvent);
	}
	
	
	public virtual void PreviousBtn()
	{
	rpwBaseTab oTab;

	this.oDCTabControl.SelectedTab = this.oDCTabControl.SelectedTab -1;

	oTab = (rpwBaseTab)this.oDCTabControl.SelectedTabPage;

	oTab.OnTabSelected();

   this.EnableControls();
	
	return;
    }
    
	public virtual void ProduceReport()
	{
    return;
	}	
	
	
	public virtual void SelectTab(__Symbol symName)
	{
	int nTabs;
	int nRun;
    rpwBaseTab oTab;
	
	nTabs = oDCTabControl.TabCount       - 1;

    for (nRun = 0; nRun <= nTabs; nRun++)
    {
	   oTab = (rpwBaseTab)this.oDCTabControl.GetPageFromIndex((uint)nRun);
	   
	   if (IsInstanceOf(oTab, (string)symName))
	   {
	      // An already selected page gets no OnTabSelected call. EnableControls is not called
	      // here, and no match leaves the selection unchanged.
	      if (this.oDCTabControl.SelectedTab != nRun)		// if not already selected
	      {
	         this.oDCTabControl.SelectedTab = nRun;

             oTab.OnTabSelected();
	      }
	
		 return;
	   }
	
    }
	
	return;
    }    


	public virtual bool ValidateTabs()
	{

	int nTabs;
	int nRun;
    rpwBaseTab oTab;
	
	nTabs = this.oDCTabControl.TabCount       - 1;

    // With no pages the loop does not run, and the method returns true.
    for (nRun = 0; nRun <= nTabs; nRun++)
    {
	   oTab = (rpwBaseTab)this.oDCTabControl.GetPageFromIndex((uint)nRun);
	   
	   if (!oTab.Validate())
	   {
	      return false;
	   }
	
    }

    return true;    // all good
    }


}

}
