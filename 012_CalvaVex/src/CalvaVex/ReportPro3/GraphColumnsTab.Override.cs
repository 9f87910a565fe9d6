using Vulcan;
using CalvaVex.Classmate;
namespace CalvaVex.ReportPro3
{
	public partial class GraphColumnsTab : rpGWBaseTab {
	}
}
