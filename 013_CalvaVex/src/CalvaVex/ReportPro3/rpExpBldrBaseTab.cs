using Vulcan;
using Vulcan.Builders;
using Vulcan.Data;
using Vulcan.VO;
using Vulcan.Windows;
using Vulcan.Xbase;
using static PririZa.Functions;
using static VulcanRTFuncs.Functions;
using static VulcanRTFuncs.MiscExports;
using VulcanRTFuncs;
using CalvaVex.Classmate;
using CalvaVex.Classmate.Func;

namespace CalvaVex.ReportPro3
{
public class rpExpBldrBaseTab : cDialog
{
    protected rpExpBuilderDlg oExpBldr;
}
}
