namespace ValleVan.DatabaseLibrary
{
    /// <summary>
    /// Defines Type of Table
    /// </summary>
    public enum TableTypeEnum
    {
        Base,
        Common,
        Stamm,
        Liefer,
        Rechnung
    }
}
