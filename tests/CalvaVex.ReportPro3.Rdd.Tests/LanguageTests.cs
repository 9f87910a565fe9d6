using System.IO;
using Xunit;
using Rdd = PririZa.Functions;

// The language strings: the language file beside the program (CalvaVex.ReportPro3.Language.DLL, as
// rpDataSourceDLLInit names it by default) is loaded by SetRPLangDLL and read by rpLangString.
public class LanguageTests
{
	[Fact]
	public void LanguageFileGivesTheStringOfAnIdAndEmptyForAnIdItLacks()
	{
		string cDir = Path.GetDirectoryName(typeof(Rdd).Assembly.Location);
		try
		{
			Assert.True(Rdd.SetRPLangDLL(Path.Combine(cDir, "CalvaVex.ReportPro3.Language.DLL")));
			Assert.Equal("&OK", Rdd.rpLangString(4005));
			Assert.Equal("Invalid seek expression: ", Rdd.rpLangString(4029));
			Assert.Equal("", Rdd.rpLangString(9999));
		}
		finally
		{
			Rdd.SetRPLangDLL("");
		}
		Assert.Equal("", Rdd.rpLangString(4005));
	}
}
