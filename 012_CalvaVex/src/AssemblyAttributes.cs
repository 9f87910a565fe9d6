// The library's classes are found by name (CreateInstance of a section, an export filter or the preview
// window named in the report or by the printer): a Vulcan class library whose functions are
// WelnoRix.Functions and whose classes may be named without their namespace CalvaVex.ReportPro3.
[assembly: Vulcan.Internal.VulcanClassLibrary("WelnoRix.Functions", "CalvaVex.ReportPro3")]
[assembly: Vulcan.VulcanImplicitNamespace("CalvaVex.ReportPro3")]
