/*
 * Names the places a table can belong to. AdsController.GetTableName uses the member name as a
 * table-name prefix.
 */
namespace ValleVan.DatabaseLibrary
{
    public enum TableLocationEnum
    {
        Base,
        Common,
        Mandant,
        Local,
        MandantLocal,
        Log,
        Debug
    }
}
