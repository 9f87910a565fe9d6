/*
 * Edits an object's left, top, width and height, shown either in user units or in device units,
 * and keeps the results in twips. InitParams reads the unit choice from RpWin.INI in the work
 * directory, fills the masked edits from the bounding box through ObjCoord2Edit, shows the dialog
 * and reports whether Result is 1. Typing converts values back through Edit2ObjCoord into the
 * public Left, Top, Width and Height, and any box left unchanged keeps its field NIL. The unit
 * choice is written back to the INI file only on a close with Result 1.
 */
using System;

using Vulcan;
using static VulcanRTFuncs.Functions;
using static PririZa.Functions;
using static WelnoRix.Functions;

using CalvaVex.Classmate;

namespace CalvaVex.ReportPro3
{
public class rpDOPositionDlg : rpDialog
{
	public rpDOPositionDlg(params __Usual[] args) : base(rpDlgLayout.DlgArgs(args, "rpDOPositionDlg", true))
	{
		oDCLeftText = new cTextControl(rpDlgLayout.Ctl(this, 100, 10, 10, 300, 22));
		oDCLeftEdit = new cMaskedEdit(rpDlgLayout.Ctl(this, 101, 10, 36, 300, 22));
		oDCTopText = new cTextControl(rpDlgLayout.Ctl(this, 102, 10, 62, 300, 22));
		oDCTopEdit = new cMaskedEdit(rpDlgLayout.Ctl(this, 103, 10, 88, 300, 22));
		oDCWidthText = new cTextControl(rpDlgLayout.Ctl(this, 104, 10, 114, 300, 22));
		oDCWidthEdit = new cMaskedEdit(rpDlgLayout.Ctl(this, 105, 10, 140, 300, 22));
		oDCHeightText = new cTextControl(rpDlgLayout.Ctl(this, 106, 10, 166, 300, 22));
		oDCHeightEdit = new cMaskedEdit(rpDlgLayout.Ctl(this, 107, 10, 192, 300, 22));
		oCCObjectCoords = new cRadioButton(rpDlgLayout.Ctl(this, 108, 10, 218, 300, 22, 0x50030009u));
		oCCHumanCoords = new cRadioButton(rpDlgLayout.Ctl(this, 109, 10, 244, 300, 22));
		oDCGroupBox1 = new cGroupBox(rpDlgLayout.Ctl(this, 110, 10, 270, 300, 22));
		oDCGroupBox2 = new cGroupBox(rpDlgLayout.Ctl(this, 111, 10, 296, 300, 22));
		oCCOkBtn = new cPushButton(rpDlgLayout.Ctl(this, 1, 10, 322, 80, 24));
		oCCCancelBtn = new cPushButton(rpDlgLayout.Ctl(this, 2, 100, 322, 80, 24));
	}

protected cTextControl oDCLeftText;
protected cMaskedEdit oDCLeftEdit;
protected cTextControl oDCTopText;
protected cMaskedEdit oDCTopEdit;
protected cTextControl oDCWidthText;
protected cMaskedEdit oDCWidthEdit;
protected cTextControl oDCHeightText;
protected cMaskedEdit oDCHeightEdit;
protected cRadioButton oCCObjectCoords;
protected cRadioButton oCCHumanCoords;
protected cPushButton oCCOkBtn;
protected cPushButton oCCCancelBtn;
protected cGroupBox oDCGroupBox1;
protected cGroupBox oDCGroupBox2;

public __Usual Left;
public __Usual Top;
public __Usual Width;
public __Usual Height;

protected bool lActive;
/// <summary>
/// The unit mode the edits currently hold. Edit2ObjCoord reads it, while ObjCoord2Edit reads the
/// radio button instead.
/// </summary>
protected bool lHumanCoords;

public virtual int Edit2ObjCoord(cMaskedEdit oEdit, bool lHorizontal)
{
	// User units are read as a float. Device units are read as an int and converted with X or Y
	// scaling according to lHorizontal.
	if (lHumanCoords)
		return User2TWIPS((__VOFloat) oEdit.Value);
	else
		if (lHorizontal)
			return DeviceX2TWIPS((int) oEdit.Value);
		else
			return DeviceY2TWIPS((int) oEdit.Value);
}

public override int OnEditChange(cControlEvent oEvent)
{
	if (lActive)
	{
		// Cleared during handling so that a change event raised while the value is stored is not
		// processed again.
		lActive=false;
		cControl oControl=(cControl) (object) oEvent.Control;
		if (oControl == oDCLeftEdit)
			Left=Edit2ObjCoord((cMaskedEdit) oControl,true);
		else
			if (oControl == oDCTopEdit)
				Top=Edit2ObjCoord((cMaskedEdit) oControl,false);
			else
				if (oControl == oDCWidthEdit)
					Width=Edit2ObjCoord((cMaskedEdit) oControl,true);
				else
					if (oControl == oDCHeightEdit)
						Height=Edit2ObjCoord((cMaskedEdit) oControl,false);
		lActive=true;
	}
	return base.OnEditChange(oEvent);
}

public virtual bool InitParams(cBoundingBox oBB)
{
	cHelpTopic = "Object Size/Position";
	cIniFile oIni=new cIniFile(WorkDir()+"RpWin.INI");
	// Defaults to true when the INI file holds no value.
	lHumanCoords=oIni.GetLogic("Environment","HumanCoordinates",true);
	Caption = rpLangString(4745);
	oDCGroupBox1.Caption="";
	oDCGroupBox2.Caption="";
	oDCLeftText.Caption = rpLangString(4741);
	oDCTopText.Caption = rpLangString(4743);
	oDCWidthText.Caption = rpLangString(4744);
	oDCHeightText.Caption = rpLangString(4740);
	// nUnitOfMeasure 1 picks one caption string for the user-units button, and any other value
	// picks another.
	if (nUnitOfMeasure == 1)
		oCCHumanCoords.Caption = rpLangString(4541);
	else
		oCCHumanCoords.Caption = rpLangString(4682);
	oCCObjectCoords.Caption = rpLangString(4742);
	oCCOkBtn.Caption = rpLangString(4005);
	oCCCancelBtn.Caption = rpLangString(4002);
	oCCHumanCoords.Pressed=lHumanCoords;
	oCCObjectCoords.Pressed=! lHumanCoords;
	ObjCoord2Edit(oDCLeftEdit,oBB.AbsLeft,true);
	ObjCoord2Edit(oDCTopEdit,oBB.AbsTop,false);
	ObjCoord2Edit(oDCWidthEdit,oBB.AbsWidth,true);
	ObjCoord2Edit(oDCHeightEdit,oBB.AbsHeight,false);
	lActive=true;
	Show();
	return Result == 1;
}

public virtual void ObjCoord2Edit(cMaskedEdit oEdit, int nValue, bool lHorizontal)
{
	if (oCCHumanCoords.Pressed)
	{
		// User units allow three decimals. Device units are whole numbers of up to four digits.
		oEdit.Picture = "999.999";
		oEdit.Value  = TWIPS2User(nValue);
	}
	else
		if (lHorizontal)
		{
			oEdit.Picture = "9999";
			oEdit.Value =TWIPS2DeviceX(nValue);
		}
		else
		{
			oEdit.Picture = "9999";
			oEdit.Value =TWIPS2DeviceY(nValue);
		}
}

public override int OnClose(cEvent oEvent)
{
	// A cancelled dialog leaves the stored unit mode unchanged.
	if (Result == 1)
	{
		cIniFile oIni=new cIniFile(WorkDir()+"RpWin.INI");
		oIni.WriteString("Environment","HumanCoordinates", ((bool) lHumanCoords) ? "TRUE": "FALSE");
	}
	return base.OnClose(oEvent);
}

public override int OnControlClick(cControlClickEvent oEvent)
{
	cControl oControl=oEvent.Control;
	if (lActive && (oControl == oCCHumanCoords || oControl == oCCObjectCoords))
	{
		// Each value is read in the old mode, because lHumanCoords is updated only after all four
		// edits are rewritten in the newly pressed mode. For example, switching to device units
		// takes the left edit through User2TWIPS, then TWIPS2DeviceX. lActive stays false so these
		// rewrites skip OnEditChange and the public fields.
		lActive=false;
		ObjCoord2Edit(oDCLeftEdit,Edit2ObjCoord(oDCLeftEdit,true),true);
		ObjCoord2Edit(oDCTopEdit,Edit2ObjCoord(oDCTopEdit,false),false);
		ObjCoord2Edit(oDCWidthEdit,Edit2ObjCoord(oDCWidthEdit,true),true);
		ObjCoord2Edit(oDCHeightEdit,Edit2ObjCoord(oDCHeightEdit,false),false);
		lHumanCoords=oCCHumanCoords.Pressed;
		lActive=true;
	}
	return base.OnControlClick(oEvent);
}
}
} // namespace CalvaVex.ReportPro3
