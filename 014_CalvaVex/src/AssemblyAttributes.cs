// The SQL data source is a Vulcan class library: CreateInstance finds its classes (rpSQLQuery) by name and
// its functions (SQLC, SQLD, ...) are BrariRo.Functions.
[assembly: Vulcan.Internal.VulcanClassLibrary("BrariRo.Functions", "CalvaVex.ReportPro3")]
[assembly: Vulcan.VulcanImplicitNamespace("CalvaVex.ReportPro3")]
