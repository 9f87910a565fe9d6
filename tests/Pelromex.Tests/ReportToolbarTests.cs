using System;
using System.Collections.Generic;
using System.Linq;
using CalvaVex.Classmate;
using CalvaVex.ReportPro3;
using Vulcan;
using Xunit;
using W = VeltaTro.Functions;

// The active report window's toolbar on the frame in place of the shell's; the frame's Report menu greys the
// section's commands that the section's own menu does not offer.
public unsafe partial class DesignerShellTests
{
	const uint TB_GETRECT = 0x0433, ID_ADDSECTION = 10054, ID_DELETESECTION = 10055, ID_TRIGGER = 10038, MF_GRAYED = 1;

	// the one toolbar visible on the frame, with the MDI client below it
	static cToolbar ShownToolbar(rpShellWindow oShell)
	{
		cToolbar[] aShown = Children(oShell.Handle()).OfType<cToolbar>().Where(o => o.IsVisible()).ToArray();
		Assert.Single(aShown);
		Vulcan.VO._winRECT rBar, rClient;
		W.GetWindowRect(aShown[0].Handle(), &rBar);
		W.GetWindowRect(oShell.Handle(4), &rClient);
		Assert.True(rClient.top >= rBar.bottom);
		return aShown[0];
	}

	static List<cWindow> Children(void* hParent)
	{
		var aChildren = new List<cWindow>();
		for (void* h = W.GetWindow(hParent, GW_CHILD); h != null; h = W.GetWindow(h, GW_HWNDNEXT))
		{
			aChildren.Add(CalvaVex_Classmate_Gui.Functions.WindowObjectFromHandle((IntPtr)h));
		}
		return aChildren;
	}

	// the test on a new shell; the report windows left are closed unsaved (the user answers No) at its end
	static void WithShell(Action<rpShellWindow> fTest)
	{
		Environment.SetEnvironmentVariable("WIN32STUB_MESSAGEBOX", "7");
		rpShellWindow oShell = StartShell();
		try
		{
			fTest(oShell);
		}
		finally
		{
			Exit(oShell);
			Environment.SetEnvironmentVariable("WIN32STUB_MESSAGEBOX", null);
		}
	}

	static bool Enabled(rpShellWindow oShell, uint nID)
	{
		return (W.GetMenuState(W.GetMenu(oShell.Handle()), nID, 0) & MF_GRAYED) == 0;
	}

	[Fact]
	public void TheReportWindowsToolbarIsShownOnTheFrameAndItsRectangleButtonDraws()
	{
		WithShell(oShell =>
		{
			rpDesigner oDesign = NewReport(oShell);
			cToolbar oBar = ShownToolbar(oShell);
			Assert.IsType<rpReportToolbar>(oBar);
			Vulcan.VO._winRECT r;
			W.SendMessage(oBar.Handle(), TB_GETRECT, ID_TOOLRECTANGLE, (int)(IntPtr)(&r));
			W.SendMessage(oBar.Handle(), WM_LBUTTONDOWN, 1, ((r.top + 5) << 16) | (r.left + 5));
			W.SendMessage(oBar.Handle(), WM_LBUTTONUP, 0, ((r.top + 5) << 16) | (r.left + 5));
			rpBand oBody = Body(oDesign);
			Drag(oDesign, oDesign.WorkArea.Left + 20, oBody.nDevicePosition + 5, 60, 20);
			Assert.IsType<rpRectangle>(__Usual.ToObject(VulcanRTFuncs.Functions.ATail(oBody.aObjList)));
		});
	}

	[Fact]
	public void TheFramesToolbarFollowsTheActiveReportWindowAndIsTheShellsAgainWhenAllAreClosed()
	{
		WithShell(oShell =>
		{
			rpDesigner oFirst = NewReport(oShell), oSecond = NewReport(oShell);
			Assert.Same(oSecond.ToolBar, ShownToolbar(oShell));
			Command(oShell, ID_CLOSE);               // the second closed: the first is the active one
			Assert.Same(oFirst.ToolBar, ShownToolbar(oShell));
			Command(oShell, ID_CLOSE);
			Assert.Same(oShell.ToolBar, ShownToolbar(oShell));
		});
	}

	[Fact]
	public void TriggerAndDeleteSectionAreGreyedForTheOnlySectionAndEnabledForATriggeredOne()
	{
		WithShell(oShell =>
		{
			rpDesigner oDesign = NewReport(oShell);
			Assert.False(Enabled(oShell, ID_TRIGGER));
			Assert.False(Enabled(oShell, ID_DELETESECTION));
			// Report > Add Section...: a standard section, triggered, over the table, its trigger typed in the builder
			var aDone = new HashSet<IntPtr>();
			Answering(oShell, "WIN32STUB_FILEDIALOG", Table(), (h, oDlg) =>
			{
				void* hTop = (void*)h;
				if (W.IsWindowVisible(hTop) && W.IsWindowEnabled(hTop) && oDlg is rpDialog && aDone.Add(h))
				{
					if (oDlg is rpSectionTypeDlg)
					{
						((cListBox)Children(hTop).First(o => o is cListBox)).CurrentItemValue = 4859;    // standard section
						((cCheckBox)Children(hTop).First(o => o is cCheckBox)).Checked = true;        // triggered
						W.SendMessage(W.GetDlgItem(hTop, 1), 0xF5 /*BM_CLICK*/, 0, 0);
					}
					else if (oDlg is rpDBDriverDlg oDriver)
					{
						oDriver.OkBtn();
					}
					else if (oDlg is rpExpBuilderDlg oBuilder)
					{
						oBuilder.ExpEdit.TextValue = "People.Age > 30";
						oBuilder.OkBtn();
					}
				}
			}, () => Command(oShell, ID_ADDSECTION));
			Assert.NotNull(oDesign.Section.oParSection);
			Assert.True(Enabled(oShell, ID_TRIGGER));
			Assert.True(Enabled(oShell, ID_DELETESECTION));
		});
	}
}
