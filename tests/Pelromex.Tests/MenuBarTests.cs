/*
 * Drives the shell through frame menu commands and checks their effects: a tool command makes the
 * next drag add a rectangle while the frame shows the designer's menu, then the shell's menu after
 * close; Window > Tile Horizontal lays out two report windows. Each test starts its own shell and
 * exits it in finally, even when an assertion fails.
 */
using System;
using System.Linq;
using CalvaVex.ReportPro3;
using Vulcan;
using Xunit;
using W = VeltaTro.Functions;

// The active report window's menu on the frame's menu bar, clicked there: a drawing tool, Window > Tile Horizontal.
public unsafe partial class DesignerShellTests
{
	const uint WM_MOUSEMOVE = 0x0200, WM_LBUTTONUP = 0x0202, ID_TOOLRECTANGLE = 10041, ID_TILEHORIZONTAL = 10061;

	[Fact]
	public void AToolPickedFromTheFramesMenuDrawsAnObjectInTheReportWindow()
	{
		rpShellWindow oShell = StartShell();
		try
		{
			rpDesigner oDesign = NewReport(oShell);
			// While a report window is active, the frame's menu bar holds the designer's menu
			// handle, not the shell's.
			Assert.True(W.GetMenu(oShell.Handle()) == oDesign.Menu.Handle());
			Command(oShell, ID_TOOLRECTANGLE);
			Assert.True(oDesign.Menu.IsChecked(ID_TOOLRECTANGLE, false));
			rpBand oBody = Body(oDesign);
			Drag(oDesign, oDesign.WorkArea.Left + 20, oBody.nDevicePosition + 5, 60, 20);
			Assert.IsType<rpRectangle>(__Usual.ToObject(VulcanRTFuncs.Functions.ATail(oBody.aObjList)));
			// Cleared once the rectangle is drawn, so the report counts as unchanged when File >
			// Close follows.
			oDesign.lReportUpdated = false;
			Command(oShell, 10008);                  // File > Close: the frame shows the shell's own menu again
			Assert.True(W.GetMenu(oShell.Handle()) == oShell.Menu.Handle());
		}
		finally
		{
			Exit(oShell);
		}
	}

	[Fact]
	public void WindowTileHorizontalStacksTheReportWindowsUnderTheToolbar()
	{
		rpShellWindow oShell = StartShell();
		try
		{
			rpDesigner oFirst = NewReport(oShell), oSecond = NewReport(oShell);
			oFirst.lReportUpdated = oSecond.lReportUpdated = false;
			Command(oShell, ID_TILEHORIZONTAL);
			Vulcan.VO._winRECT r1, r2, rBar;
			W.GetWindowRect(oFirst.Handle(), &r1);
			W.GetWindowRect(oSecond.Handle(), &r2);
			W.GetWindowRect(oShell.ToolBar.Handle(), &rBar);
			Assert.True(r1.left == r2.left && r1.right == r2.right);
			// Either order passes: one window's bottom sits at or above the other's top.
			Assert.True(r1.bottom <= r2.top || r2.bottom <= r1.top);
			Assert.True(Math.Min(r1.top, r2.top) >= rBar.bottom);
		}
		finally
		{
			Exit(oShell);
		}
	}
}
