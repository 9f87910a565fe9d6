/*
 * Direction of a delivery row; LfsArtServer.Richtung maps the stored booking types onto it.
 */
using ValleVan.DatabaseLibrary;
using System.Data.SqlClient;
using System.Data.Common;

namespace ValleVan.DRTLib.Database
{
    public enum RichtungEnum
    {
        Eingang = 0,
        Ausgang = 1,
        Unknown = 2
    }
}
