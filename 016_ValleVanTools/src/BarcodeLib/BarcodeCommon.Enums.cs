/*
 * Enumerations that choose the barcode alignment, where its label sits, and the image format for
 * saving.
 */
namespace ValleVan.Tools.BarcodeLib
{
    public enum AlignmentPositions
    {
        CENTER, LEFT, RIGHT
    }

    public enum LabelPositions
    {
        TOPLEFT, TOPCENTER, TOPRIGHT,
        BOTTOMLEFT, BOTTOMCENTER, BOTTOMRIGHT
    }

    public enum SaveTypes
    {
        JPG, BMP, PNG, GIF, TIFF, UNSPECIFIED
    }
}
