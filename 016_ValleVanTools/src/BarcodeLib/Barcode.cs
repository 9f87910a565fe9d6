/*
 * Draws a barcode of a given type into a picture of a given size, optionally with its text as a
 * label, and saves it; the symbol is drawn by the ZXing.Net package.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using ZXing;

namespace ValleVan.Tools.BarcodeLib
{
    /// <summary>
    /// Each value maps to a ZXing format in Format.
    /// </summary>
    public enum TYPE
    {
        UPCA, UPCE, EAN8, EAN13, Interleaved2of5, Codabar, CODE39, CODE93, CODE128, PDF417, DataMatrix, QRCode
    }

    public class Barcode
    {
        /// <summary>
        /// Holds the last Encode result, which is what SaveImage writes, so Encode has to run
        /// before SaveImage.
        /// </summary>
        private Image encodedImage;

        public bool IncludeLabel { get; set; }

        public Image Encode(TYPE type, string data, int width, int height)
        {
            BarcodeWriter writer = new BarcodeWriter();
            writer.Format = Format(type);
            writer.Options.Width = width;
            writer.Options.Height = height;
            // A pure barcode has no text under it, so the label is drawn only when IncludeLabel is
            // true.
            writer.Options.PureBarcode = !IncludeLabel;
            encodedImage = writer.Write(data);
            return encodedImage;
        }

        public void SaveImage(string filename, SaveTypes fileType)
        {
            // PNG is the default for any SaveTypes value not listed below.
            ImageFormat format = ImageFormat.Png;
            switch (fileType)
            {
                case SaveTypes.JPG: format = ImageFormat.Jpeg; break;
                case SaveTypes.BMP: format = ImageFormat.Bmp; break;
                case SaveTypes.GIF: format = ImageFormat.Gif; break;
                case SaveTypes.TIFF: format = ImageFormat.Tiff; break;
            }
            encodedImage.Save(filename, format);
        }

        private static BarcodeFormat Format(TYPE type)
        {
            switch (type)
            {
                case TYPE.UPCA: return BarcodeFormat.UPC_A;
                case TYPE.UPCE: return BarcodeFormat.UPC_E;
                case TYPE.EAN8: return BarcodeFormat.EAN_8;
                case TYPE.EAN13: return BarcodeFormat.EAN_13;
                case TYPE.Interleaved2of5: return BarcodeFormat.ITF;
                case TYPE.CODE39: return BarcodeFormat.CODE_39;
                case TYPE.CODE93: return BarcodeFormat.CODE_93;
                case TYPE.CODE128: return BarcodeFormat.CODE_128;
                case TYPE.PDF417: return BarcodeFormat.PDF_417;
                case TYPE.DataMatrix: return BarcodeFormat.DATA_MATRIX;
                case TYPE.Codabar: return BarcodeFormat.CODABAR;
                // QRCode and any other value not matched above give a QR code.
                default: return BarcodeFormat.QR_CODE;
            }
        }
    }
}
