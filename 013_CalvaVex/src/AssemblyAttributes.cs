// The library's classes are found by name (CreateInstance of a report's data source and tables, by the
// class names that .rpt/.rptx files hold): a Vulcan class library whose functions are PririZa.Functions
// and whose classes may be named without their namespace CalvaVex.ReportPro3.
[assembly: Vulcan.Internal.VulcanClassLibrary("PririZa.Functions", "CalvaVex.ReportPro3")]
[assembly: Vulcan.VulcanImplicitNamespace("CalvaVex.ReportPro3")]
