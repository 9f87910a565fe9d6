/*
 * Declares the ReportPro3 expression-builder tab dialog base, holding a reference to its builder
 * dialog.
 */
using Vulcan;
using Vulcan.VO;
using static PririZa.Functions;
using static VulcanRTFuncs.Functions;
using VulcanRTFuncs;
using CalvaVex.Classmate;

namespace CalvaVex.ReportPro3
{
public partial class rpExpBldrBaseTab : cDialog
{
    protected rpExpBuilderDlg oExpBldr;
}
}
