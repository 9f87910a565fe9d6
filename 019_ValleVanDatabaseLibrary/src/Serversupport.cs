// The namespace that the DRT library's DRT_AusEin and DRT_Lager import; nothing of it is used, so it
// holds only this type, which makes the namespace exist for them.
namespace ValleVan.DatabaseLibrary.Serversupport
{
    internal static class Namespace
    {
    }
}
