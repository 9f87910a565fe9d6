namespace CalvaVex.ReportPro3
{
	/// <summary>What rpSQLQuery.AddFields2List hands its AddToListBlock: the list the fields go to.</summary>
	internal sealed class SqlParamBag
	{
		public Vulcan.__Array aList;
	}
}
