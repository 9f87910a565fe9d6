/*
 * Edits a picture object's source and display options on a private clone and shows each change in
 * a preview control. InitParams copies the picture's flags into the radio buttons, check boxes and
 * edit box, shows the dialog and reports whether Result is 1. Clicks, file picks and
 * expression-builder results write into the public Source, Expression, ExpIsFile,
 * RetainAspectRatio and EmbedPicture fields. SetPictureStyle then pushes all of them into the
 * clone and redraws the preview. OnClose destroys the clone.
 */
using Vulcan;
using static VulcanRTFuncs.Functions;
using static PririZa.Functions;
using static WelnoRix.Functions;

using CalvaVex.Classmate;

namespace CalvaVex.ReportPro3
{
public class rpDOPictureStyleDlg : rpDialog
{
	public rpDOPictureStyleDlg(params __Usual[] args) : base(rpDlgLayout.DlgArgs(args, "rpDOPictureStyleDlg", true))
	{
		oDCDOExample = new rpDOExampleControl(rpDlgLayout.Ctl(this, 100, 10, 10, 300, 100));
		oDCSourceGroup = new cGroupBox(rpDlgLayout.Ctl(this, 101, 10, 116, 300, 22));
		oCCFileBtn = new cRadioButton(rpDlgLayout.Ctl(this, 102, 10, 142, 300, 22, 0x50030009u));
		oCCExpFileBtn = new cRadioButton(rpDlgLayout.Ctl(this, 103, 10, 168, 300, 22));
		oCCExpBMPBtn = new cRadioButton(rpDlgLayout.Ctl(this, 104, 10, 194, 300, 22));
		oCCFileNameBtn = new cSpeedButton(rpDlgLayout.Ctl(this, 105, 10, 220, 300, 24));
		oCCExpressionBtn = new cSpeedButton(rpDlgLayout.Ctl(this, 106, 10, 248, 300, 24));
		oDCSourceEdit = new cSingleLineEdit(rpDlgLayout.Ctl(this, 107, 10, 276, 300, 22));
		oDCRetainAspectBtn = new cCheckBox(rpDlgLayout.Ctl(this, 108, 10, 302, 300, 24));
		oDCEmbedPictureBtn = new cCheckBox(rpDlgLayout.Ctl(this, 109, 10, 330, 300, 24));
		oCCApplyAllBtn = new cPushButton(rpDlgLayout.Ctl(this, 110, 10, 358, 300, 24));
		oCCOkBtn = new cPushButton(rpDlgLayout.Ctl(this, 1, 10, 386, 80, 24));
		oCCCancelBtn = new cPushButton(rpDlgLayout.Ctl(this, 2, 100, 386, 80, 24));
	}

protected rpDOExampleControl oDCDOExample;
protected cGroupBox oDCSourceGroup;
protected cRadioButton oCCFileBtn;
protected cRadioButton oCCExpFileBtn;
protected cRadioButton oCCExpBMPBtn;
protected cSpeedButton oCCFileNameBtn;
protected cSpeedButton oCCExpressionBtn;
protected cSingleLineEdit oDCSourceEdit;
protected cCheckBox oDCRetainAspectBtn;
protected cCheckBox oDCEmbedPictureBtn;
protected cPushButton oCCApplyAllBtn;
protected cPushButton oCCOkBtn;
protected cPushButton oCCCancelBtn;

/// <summary>
/// Clone of the picture passed to InitParams. All edits and previews go to it, never to the
/// caller's picture.
/// </summary>
protected rpPicture oObject;
protected rpBaseSection oSection;
/// <summary>
/// Gate for OnControlClick, which ignores clicks while this is false. It stays false until
/// EnableControls or InitParams first sets it.
/// </summary>
protected bool lActive;

/// <summary>
/// These stay NIL until the matching control is used. A NIL Expression makes SourceExp fall back to
/// the clone's lExpression.
/// </summary>
public __Usual Source;
public __Usual Expression;
public __Usual ExpIsFile;
public __Usual RetainAspectRatio;
public __Usual EmbedPicture;

public virtual void EnableControls()
{
	// Cleared while the buttons are swapped so OnControlClick ignores any click raised meanwhile,
	// then set true whatever its earlier value.
	lActive=false;
	// Only the file mode offers the file picker and an enabled embed box. Both expression modes
	// show the expression builder button instead and disable embedding.
	if (oCCFileBtn.Pressed)
	{
		oCCExpressionBtn.Hide();
		oCCFileNameBtn.Show();
		oDCEmbedPictureBtn.Enabled=true;
	}
	else
	{
		oCCFileNameBtn.Hide();
		oCCExpressionBtn.Show();
		oDCEmbedPictureBtn.Enabled=false;
	}
	lActive=true;
}

public virtual void ExpressionBtn()
{
	rpExpBuilderDlg oExpBuilder = new rpExpBuilderDlg(this);
	// The builder is seeded with the edit's current text and the section's tables, fields and
	// variables. Only a true result replaces Source and refreshes the preview.
	if (oExpBuilder.InitParams(rpLangString(4732),oSection,oDCSourceEdit.TextValue,true,false,0,true,oSection.Tables,oSection.Fields,GenFunctions(),oSection.Variables,null,true))
	{
		Source=oExpBuilder.Expression;
		oDCSourceEdit.TextValue=(string) Source;
		SetPictureStyle();
	}
}

public virtual void FileNameBtn()
{
	// Eight description/pattern pairs taken from language strings. The first and the last pair use
	// the same two strings.
	__Array Filters = __Array.__ArrayNew(0);
	AAdd(Filters, new __Array(new __Usual[] {rpLangString(4506),rpLangString(4504)}));
	AAdd(Filters, new __Array(new __Usual[] {rpLangString(4718),rpLangString(4719)}));
	AAdd(Filters, new __Array(new __Usual[] {rpLangString(4722),rpLangString(4723)}));
	AAdd(Filters, new __Array(new __Usual[] {rpLangString(4724),rpLangString(4725)}));
	AAdd(Filters, new __Array(new __Usual[] {rpLangString(4726),rpLangString(4727)}));
	AAdd(Filters, new __Array(new __Usual[] {rpLangString(4728),rpLangString(4729)}));
	AAdd(Filters, new __Array(new __Usual[] {rpLangString(4730),rpLangString(4731)}));
	AAdd(Filters, new __Array(new __Usual[] {rpLangString(4506),rpLangString(4504)}));

	cOpenFileDialog oFileDlg = new cOpenFileDialog(this);
	oFileDlg.Caption = rpLangString(4503);
	oFileDlg.File = oDCSourceEdit.TextValue;
	oFileDlg.Filters = Filters;
	if (oFileDlg.Show())
	{
		Source=oFileDlg.File;
		oDCSourceEdit.TextValue=(string) Source;
		SetPictureStyle();
	}
	else
		if (oFileDlg.Error == 12290)
		{
			oFileDlg.File = "";
			if (oFileDlg.Show())
			{
				Source=oFileDlg.File;
				oDCSourceEdit.TextValue=(string) Source;
				SetPictureStyle();
			}
		}
}

public virtual __Usual SourceExp
{
	get
	{
		// Expression mode is Expression when set, otherwise the clone's lExpression. For example,
		// Source "logo" with Expression NIL and lExpression true compiles "logo" through ExpBlk,
		// while a NIL Source or mode off yields NIL.
		if (IsNil(Source) || ! (IsNil(Expression) ? oObject.lExpression : (bool) Expression))
			return __Usual._NIL;
		else
			return oSection.ExpBlk(null,0,null,0,(string) Source);
	}
}

public override int OnControlClick(cControlClickEvent oEvent)
{
	if (lActive)
	{
		cControl oControl = oEvent.Control;
		// The radio buttons map to Expression/ExpIsFile as follows: oCCFileBtn gives false/false,
		// oCCExpFileBtn true/true and oCCExpBMPBtn true/false.
		if (oControl == oCCFileBtn)
		{
			Expression=false;
			ExpIsFile=false;
		}
		else
			if (oControl == oCCExpFileBtn)
			{
				Expression=true;
				ExpIsFile=true;
			}
			else
				if (oControl == oCCExpBMPBtn)
				{
					Expression=true;
					ExpIsFile=false;
				}
				else
					if (oControl == oDCRetainAspectBtn)
						RetainAspectRatio=oDCRetainAspectBtn.Checked;
					else
						if (oControl == oDCEmbedPictureBtn)
							EmbedPicture=oDCEmbedPictureBtn.Checked;
		// Runs for every click while active, including OK, Cancel and Apply All, so the buttons
		// and the preview are rebuilt from the current fields each time.
		EnableControls();
		SetPictureStyle();
	}
	return base.OnControlClick(oEvent);
}

public bool InitParams(rpPicture oPicture, rpBaseSection oSection)
{
	return this.InitParams(oPicture,oSection,false);
}

public virtual bool InitParams(rpPicture oPicture, rpBaseSection oSection, bool lPoly)
{
	cHelpTopic = "Picture Style";
	Caption = rpLangString(4607);
	oDCSourceGroup.Caption = rpLangString(4736);
	oCCFileBtn.Caption = rpLangString(4735);
	oCCExpFileBtn.Caption = rpLangString(4734);
	oCCExpBMPBtn.Caption =	 rpLangString(4733);
	oDCRetainAspectBtn.Caption = rpLangString(5037);
	oDCEmbedPictureBtn.Caption = rpLangString(4590);
	oCCOkBtn.Caption = rpLangString(4005);
		oCCCancelBtn.Caption = rpLangString(4002);
		oCCApplyAllBtn.Caption = rpLangString(4533);

	this.oObject=(rpPicture) oPicture.Clone();
	this.oSection=oSection;
	oDCDOExample.DrawObject=oObject;
	oCCFileBtn.Pressed=! oObject.lExpression;
	oCCExpFileBtn.Pressed=oObject.lExpression && oObject.lExpIsFile;
	oCCExpBMPBtn.Pressed=oObject.lExpression && ! oObject.lExpIsFile;
	oDCSourceEdit.TextValue=oObject.cSource;
	oDCRetainAspectBtn.Checked=oObject.lRetainAspectRatio;
	oDCEmbedPictureBtn.Checked=oObject.lEmbedPicture;
	if (! lPoly)
		oCCApplyAllBtn.Hide();
	EnableControls();
	lActive= true;
	Show();
	return Result == 1;
}

public override int OnClose(cEvent oEvent)
{
	// The clone belongs to this dialog, so it is released on every close, whether the dialog ended
	// with OK or Cancel.
	if (oObject != null)
		oObject.Destroy();
	return base.OnClose(oEvent);
}

public virtual void SetPictureStyle()
{
	// Passes all five fields plus the compiled SourceExp, NIL ones included, then reassigns the
	// clone to the preview and redraws it.
	oObject.SetPictureStyle(Source,SourceExp,Expression,ExpIsFile,RetainAspectRatio,EmbedPicture);
	oDCDOExample.DrawObject=oObject;
	oDCDOExample.DrawExample();
}
}
} // namespace CalvaVex.ReportPro3
