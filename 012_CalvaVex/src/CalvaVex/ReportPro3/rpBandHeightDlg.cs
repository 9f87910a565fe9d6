/*
 * Modal dialog that edits a band height shown in user units and stored in TWIPS. InitParams sets
 * the captions, loads the converted height, keeps the limit and shows the dialog, returning true
 * only if Result is 1 afterwards. OkBtn checks the edited value against that limit before closing
 * with 1. BandHeight converts the edit's current value back to TWIPS.
 */
#pragma warning disable 1591

namespace CalvaVex.ReportPro3
{
    using System.Runtime.InteropServices;

    using Vulcan;

using CalvaVex.Classmate;

using static WelnoRix.Functions;

//---------------------------------------------------------


[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]                                 
public class rpBandHeightDlg : rpDialog
{
	public rpBandHeightDlg(params __Usual[] args) : base(rpDlgLayout.DlgArgs(args, "rpBandHeightDlg", true))
	{
		oDCSizeText = new cTextControl(rpDlgLayout.Ctl(this, 100, 10, 10, 300, 22));
		oDCSizeEdit = new cMaskedEdit(rpDlgLayout.Ctl(this, 101, 10, 36, 300, 22));
		oCCOkBtn = new cPushButton(rpDlgLayout.Ctl(this, 1, 10, 62, 80, 24));
		oCCCancelBtn = new cPushButton(rpDlgLayout.Ctl(this, 2, 100, 62, 80, 24));
	}

	protected cTextControl         oDCSizeText;
	protected cMaskedEdit          oDCSizeEdit;
	protected cPushButton          oCCOkBtn;
	protected cPushButton          oCCCancelBtn;

	/// <summary>
	/// Upper limit in TWIPS, set by InitParams and checked by OkBtn; it stays 0 until InitParams
	/// runs.
	/// </summary>
	protected int                  nMaxSize;
	
    public virtual int BandHeight
	{
        get
        {
			// The edit's value is cast to __VOFloat before User2TWIPS, so the edit has to hold a
			// number.
			return User2TWIPS((__VOFloat)oDCSizeEdit.Value);
		}
	}
	
	
	
	public virtual bool InitParams(string cCaption, int nHeightTWIPS, int nMaxSize)
	{
        this.Caption = cCaption;

        this.oDCSizeText.Caption = PririZa.Functions.rpLangString(4991u);
        this.oCCOkBtn.Caption    = PririZa.Functions.rpLangString(4005u);
        this.oCCCancelBtn.Caption= PririZa.Functions.rpLangString(4002u);

		// Shown in user units; OkBtn and BandHeight turn it back into TWIPS with User2TWIPS.
		this.oDCSizeEdit.Value   = TWIPS2User(nHeightTWIPS);

		this.nMaxSize = nMaxSize;

        this.Show(1);

	// OkBtn sets Result to 1 through EndDialog(1), so only that path makes InitParams return true.
	return (this.Result == 1);
	}

	//----------------------------------------------
	//  Events
	
	//----------------------------------------------
	
	public override void OkBtn()
	{

		// A value equal to the limit is accepted: with nMaxSize 1440, a converted 1440 closes the
		// dialog and 1441 shows the error.
		if (User2TWIPS((__VOFloat)oDCSizeEdit.Value) > this.nMaxSize)
		{
			// The dialog stays open for a correction, and the message gives the limit converted
			// back to user units through Float2Str.
			PririZa.Functions.ErrorMsg(this, PririZa.Functions.rpLangString(4203u), PririZa.Functions.rpLangString(4530u) + CalvaVex_Classmate_Function.Functions.Float2Str(TWIPS2User(this.nMaxSize),10u,3u));
		}		
		else
		{
	      this.EndDialog(1);
		}
	
    return;
	}
	
}

}
