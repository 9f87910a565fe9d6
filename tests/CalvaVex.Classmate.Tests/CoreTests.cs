using System;
using System.Collections.Generic;
using System.Threading;
using CalvaVex.Classmate;
using Vulcan;
using Xunit;
using W = VeltaTro.Functions;

// Applications started through CmStart (an SDI and an MDI shell with toolbar, status bar and two children),
// their message loop,
// menu commands and accelerators, closing; a modal dialog's loop. The loops run on a thread of their own
// (a loop that never ends fails the test instead of hanging it); the input is posted as the messages a
// user's mouse and keyboard send, before the loop starts.
public unsafe class CoreTests
{
	const uint WM_CLOSE = 0x0010, WM_COMMAND = 0x0111, WM_KEYDOWN = 0x0100, WM_KEYUP = 0x0101, WM_TIMER = 0x0113;
	const uint VK_F5 = 0x74, ID_HELLO = 101, BN_CLICKED = 0;

	public static readonly List<string> Log = new List<string>();

	static void RunLoop(ThreadStart fLoop)
	{
		Exception oError = null;
		var oThread = new Thread(() => { try { fLoop(); } catch (Exception e) { oError = e; } });
		oThread.Start();
		Assert.True(oThread.Join(20000), "the message loop did not end");
		if (oError != null)
		{
			throw new Exception("the loop failed", oError);
		}
	}

	static cMenu HelloMenu(cWindow oOwner)
	{
		var oMenu = new cMenu(oOwner);
		var oItem = new cMenuItem();
		oItem.MenuID = ID_HELLO; oItem.Caption = "&Hello\tF5"; oItem.symCommand = new __Symbol("MENU_HELLO");
		oMenu.AddItem(oItem);
		return oMenu;
	}

	static cAccelerator HelloKeys()
	{
		var oAccel = new cAccelerator();
		oAccel.AddAccelerator(ID_HELLO, VK_F5, false, false, false);
		return oAccel;
	}

	// the user chooses the menu item, presses its key, closes the window (refused), closes it again
	static void PostUserInput(void* hWnd)
	{
		W.PostMessage(hWnd, WM_COMMAND, ID_HELLO, 0);
		W.PostMessage(hWnd, WM_KEYDOWN, VK_F5, 0);
		W.PostMessage(hWnd, WM_KEYUP, VK_F5, 0);
		W.PostMessage(hWnd, WM_CLOSE, 0, 0);
		W.PostMessage(hWnd, WM_CLOSE, 0, 0);
	}

	public class CoreSDIShell : cSDI
	{
		bool lAsked;

		public CoreSDIShell()
		{
			Caption = "Core SDI";
			Menu = HelloMenu(this);
			Accelerator = HelloKeys();
		}

		public virtual void Menu_Hello() { Log.Add("SDI Menu_Hello"); }

		public override int OnClose(cEvent oEvent)
		{
			Log.Add("SDI QueryClose");
			if (!lAsked)
			{
				lAsked = true;       // the user says "not yet"
				return 0;
			}
			return base.OnClose(oEvent);
		}

		public override int OnDestroy(cEvent oEvent)
		{
			Log.Add("SDI destroyed");
			return base.OnDestroy(oEvent);
		}
	}

	public class CoreSDIApp : cApp
	{
		public override __Usual Start()
		{
			var oShell = new CoreSDIShell();
			oShell.Show(1);
			Assert.True(oShell.IsVisible());
			Assert.NotEqual(IntPtr.Zero, (IntPtr)W.GetMenu(oShell.Handle()));
			PostUserInput(oShell.Handle());
			Exec();
			Log.Add("SDI loop ended");
			return __Usual._NIL;
		}
	}

	[Fact]
	public void SdiAppStartedByNameRunsMenuCommandAndAcceleratorAndEndsAfterQueryClose()
	{
		Log.Clear();
		RunLoop(() => CalvaVex_Classmate_Gui.Functions.CmStart("CoreTests+CoreSDIApp"));
		Assert.Equal(new[] { "SDI Menu_Hello", "SDI Menu_Hello", "SDI QueryClose", "SDI QueryClose", "SDI destroyed", "SDI loop ended" }, Log.ToArray());
	}

	public class CoreMDIShell : cMDIShell
	{
		public CoreMDIShell() : base(new __Usual[0])
		{
			Caption = "Core MDI";
			Menu = HelloMenu(this);
			Accelerator = HelloKeys();
		}

		public virtual void Menu_Hello() { Log.Add("MDI Menu_Hello"); }

		public override int OnClose(cEvent oEvent)
		{
			Log.Add("MDI QueryClose " + VulcanRTFuncs.Functions.ALen(MDIChildren));
			return base.OnClose(oEvent);
		}
	}

	public class CoreMDIChild : cMDIChild
	{
		public CoreMDIChild(cMDIShell oShell, string cCaption) : base((__Usual)oShell)
		{
			Caption = cCaption;
		}

		public override int OnClose(cEvent oEvent)
		{
			Log.Add("close " + Caption);
			return base.OnClose(oEvent);
		}
	}

	public class CoreMDIApp : cApp
	{
		public override __Usual Start()
		{
			var oShell = new CoreMDIShell();
			oShell.ToolBar = new cToolbar(oShell);
			oShell.StatusBar = new cStatusBar(oShell);
			oShell.Show(1);
			Assert.True(oShell.ToolBar.IsVisible());
			Assert.True(oShell.CanvasArea.Top >= oShell.ToolBar.Size.Height);
			var oFirst = new CoreMDIChild(oShell, "first");
			var oSecond = new CoreMDIChild(oShell, "second");
			Assert.Equal(2u, VulcanRTFuncs.Functions.ALen(oShell.MDIChildren));
			Assert.Same(oSecond, oShell.GetActiveMDIChild());
			oShell.SetActiveMDIChild(oFirst);
			Assert.Same(oFirst, oShell.GetActiveMDIChild());
			PostUserInput(oShell.Handle());
			Exec();
			Log.Add("MDI loop ended");
			return __Usual._NIL;
		}
	}

	[Fact]
	public void MdiAppWithTwoChildrenRunsMenuCommandAndAcceleratorAndClosingClosesChildrenAndEndsLoop()
	{
		Log.Clear();
		RunLoop(() => CalvaVex_Classmate_Gui.Functions.CmStart(new __Symbol("COREMDIAPP")));
		Assert.Equal(new[] { "MDI Menu_Hello", "MDI Menu_Hello", "MDI QueryClose 2", "close first", "close second", "MDI loop ended" }, Log.ToArray());
	}

	// the MDI client's rules: tiling shares the client between the children, cascading steps them, and
	// when the active child closes the other one becomes active
	[Fact]
	public void MdiClientTilesCascadesAndActivatesTheNextChildWhenTheActiveOneCloses()
	{
		var oShell = new cMDIShell();
		var oFirst = new cMDIChild(oShell);
		var oSecond = new cMDIChild(oShell);
		cBoundingBox oClient = oShell.CanvasArea;
		oShell.TileChildWindows(0);
		Assert.Equal(oFirst.Size.Width + oSecond.Size.Width, oClient.Right - oClient.Left);
		Assert.Equal(oClient.Bottom - oClient.Top, oSecond.Size.Height);
		Assert.Equal(oFirst.Size.Width, oSecond.Origin.X);
		oShell.CascadeChildWindows(0);
		Assert.Equal(24, oSecond.Origin.X - oFirst.Origin.X);
		Assert.Same(oSecond, oShell.GetActiveMDIChild());
		oSecond.EndWindow();
		Assert.Same(oFirst, oShell.GetActiveMDIChild());
		Assert.Equal(1u, VulcanRTFuncs.Functions.ALen(oShell.MDIChildren));
	}

	public class CoreDialog : cDialog
	{
		protected cPushButton oCCOkBtn;
		protected cPushButton oCCCancelBtn;

		public CoreDialog(cWindow oOwner) : base((__Usual)oOwner, (__Usual)"CoreDialog", (__Usual)true)
		{
			oCCOkBtn = new cPushButton(this, 1, new cPoint(10, 10), new cDimension(80, 24), "OK");
			oCCCancelBtn = new cPushButton(this, 2, new cPoint(100, 10), new cDimension(80, 24), "Cancel");
		}

		public virtual void OkBtn() { EndDialog(1); }
		public virtual void CancelBtn() { EndDialog(0); }

		public void* ButtonHandle(bool lOk) { return (lOk ? oCCOkBtn : oCCCancelBtn).Handle(); }
	}

	// the user clicks a button of a modal dialog: the click comes to the dialog as BN_CLICKED
	static int RunDialog(bool lOk)
	{
		int nResult = -1;
		RunLoop(() =>
		{
			var oOwner = new cSDI();
			var oDialog = new CoreDialog(oOwner);
			W.PostMessage(oDialog.Handle(), WM_COMMAND, (uint)(lOk ? 1 : 2) | (BN_CLICKED << 16), (int)(IntPtr)oDialog.ButtonHandle(lOk));
			oDialog.Show();
			nResult = oDialog.Result;
			Assert.Equal(IntPtr.Zero, (IntPtr)oDialog.Handle());
			Assert.True(oOwner.Enabled);
		});
		return nResult;
	}

	[Fact]
	public void ModalDialogsOkAndCancelEndTheModalLoopWithTheirResult()
	{
		Assert.Equal(1, RunDialog(true));
		Assert.Equal(0, RunDialog(false));
	}
}
