/*
 * Print server subclass that adds nothing to its base and has only an empty constructor.
 */
namespace CalvaVex.ReportPro3
{
	public class rpaDummyPrintServer : rpAPrintServer
	{
		public rpaDummyPrintServer()
		{
		}
	}
}
