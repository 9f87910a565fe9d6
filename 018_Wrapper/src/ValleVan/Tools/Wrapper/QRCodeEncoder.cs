/*
 * Renders text as a QR code image file through the ThoughtWorks.QRCode encoder and reports most
 * failures as negative ErrorCodes values instead of exceptions. EncodeToFile uses one given
 * version; TryEncodeToFile calls it with rising versions while encoding throws. CompressString and
 * DecompressString are an independent inverse pair that turn text into Base64 of a length prefix
 * plus GZip data and back. Nothing is shared between calls; each encode builds its own encoder.
 */
#region Usings
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Runtime.Serialization.Formatters.Binary;
#endregion

namespace ValleVan.Tools.Wrapper
{
	/// <summary>
    /// creating a QR-Code picture containing a given text
	/// </summary>
	public class QRCodeEncoder
	{
		public QRCodeEncoder()
		{

		}

        /// <summary>
        /// Returned as int: 0 for success, otherwise a negative value from -3001 to -3005.
        /// </summary>
        public enum ErrorCodes : int
        {
            NO_Error = 0,
            MissingFilename = -3001,
            MissingText = -3002,
            ScaleError = -3003,
            VersionError = -3004,
            SavingError = -3005
        }

        public int EncodeToFile(string filename, string text, int scale, int version, string correctionLevel)
        {
            // Only the empty string is rejected here; a null filename or text is not equal to
            // string.Empty and passes.
            if(filename == string.Empty)
                return (int)ErrorCodes.MissingFilename;

            if(text == string.Empty)
                return (int)ErrorCodes.MissingText;

            ThoughtWorks.QRCode.Codec.QRCodeEncoder enc = new ThoughtWorks.QRCode.Codec.QRCodeEncoder();
            enc.QRCodeEncodeMode = ThoughtWorks.QRCode.Codec.QRCodeEncoder.ENCODE_MODE.BYTE;

            Image img;
            try
            {
                // Any exception the library's setter raises for this value is reported as
                // ScaleError instead of propagating.
                enc.QRCodeScale = scale;
            }
            catch (Exception ex)
            {
                return (int)ErrorCodes.ScaleError;
            }

            try
            {
                enc.QRCodeVersion = version;
            }
            catch (Exception ex)
            {
                return (int)ErrorCodes.VersionError;
            }

            // Matching is case-sensitive, so "l", null or any unknown level falls back to M.
            switch (correctionLevel)
            {
                case "L": 
                    enc.QRCodeErrorCorrect = ThoughtWorks.QRCode.Codec.QRCodeEncoder.ERROR_CORRECTION.L;
                    break;
                case "M":
                    enc.QRCodeErrorCorrect = ThoughtWorks.QRCode.Codec.QRCodeEncoder.ERROR_CORRECTION.M;
                    break;
                case "Q":
                    enc.QRCodeErrorCorrect = ThoughtWorks.QRCode.Codec.QRCodeEncoder.ERROR_CORRECTION.Q;
                    break;
                case "H":
                    enc.QRCodeErrorCorrect = ThoughtWorks.QRCode.Codec.QRCodeEncoder.ERROR_CORRECTION.H;
                    break;
                default:
                    enc.QRCodeErrorCorrect = ThoughtWorks.QRCode.Codec.QRCodeEncoder.ERROR_CORRECTION.M;
                    break;
            }
            // Exceptions from Encode are not caught here; TryEncodeToFile relies on that to move
            // on to the next version.
            img = enc.Encode(text);

            // If Encode returns null, nothing is saved and NO_Error is still returned.
            if (img != null)
            {
                try
                {
                    img.Save(filename);
                }
                catch (Exception ex)
                {
                    return (int)ErrorCodes.SavingError;
                }
                finally
                {
                    // Runs after both a successful and a failed save, so the image is always
                    // released once created.
                    img.Dispose();
                }
            }

            return (int)ErrorCodes.NO_Error;
        }

        public int TryEncodeToFile(string filename, string text, int scale)
        {
            if (filename == string.Empty)
                return (int)ErrorCodes.MissingFilename;

            if (text == string.Empty)
                return (int)ErrorCodes.MissingText;

            // Only an exception from EncodeToFile advances the version; any returned error code,
            // including VersionError from the setter, ends the loop at once. E.g. if versions 1
            // and 2 throw and 3 succeeds, the result is 0; if versions 1 to 40 all throw, version
            // reaches 41 and the initial VersionError is returned.
            int version = 1;
            int result = (int)ErrorCodes.VersionError;
            while (true)
            {
                try
                {
                    result = EncodeToFile(filename, text, scale, version, "M");
                    if (result != (int)ErrorCodes.NO_Error)
                        break;
                }
                catch (Exception ex)
                {
                    version++;
                }
                if (result == (int)ErrorCodes.NO_Error)
                    break;
                if (version == 41)
                    break;
            }

            return result;
        }

        /// <summary>
        /// Output is Base64 of a 4-byte length (uncompressed UTF-8 byte count, in BitConverter's
        /// byte order) followed by the GZip data; e.g. "abc" yields a prefix holding 3.
        /// </summary>
        public string CompressString(string text)
        {
            byte[] uncompressedBytes = System.Text.Encoding.UTF8.GetBytes(text);

            MemoryStream ms = new MemoryStream();
            byte[] compressed;

            // leaveOpen is true so `ms` survives disposal of the GZip stream, and that disposal
            // writes the final compressed block, so it must finish before `ms` is read.
            using (GZipStream compressionStream = new GZipStream(ms, CompressionMode.Compress, true))
            {
                compressionStream.Write(uncompressedBytes, 0, uncompressedBytes.Length);
            }
            // Rewinds to the start so the whole compressed content is read back.
            ms.Position = 0;

            compressed = new byte[ms.Length];
            ms.Read(compressed, 0, compressed.Length);

            //
            // add length information
            //
            byte[] compressedResult = new byte[compressed.Length + 4];
            System.Buffer.BlockCopy(compressed, 0, compressedResult, 4, compressed.Length);
            System.Buffer.BlockCopy(BitConverter.GetBytes(uncompressedBytes.Length), 0, compressedResult, 0, 4);
            
            //
            // convert bytes to readable text
            //
            return Convert.ToBase64String(compressedResult);
        }

        public string DecompressString(string compressedString)
        {
            byte[] srcBytes = Convert.FromBase64String(compressedString);

            using (MemoryStream ms = new MemoryStream())
            {
                //
                // read out length
                //
                int dataLength = BitConverter.ToInt32(srcBytes, 0);
                ms.Write(srcBytes, 4, srcBytes.Length - 4);

                byte[] uncompressedBytes = new byte[dataLength];
                ms.Position = 0;

                using (GZipStream compressionStream = new GZipStream(ms, CompressionMode.Decompress))
                {
                    int offset = 0;
                    int read;
                    // A single Read may return fewer bytes than asked, so reading repeats until
                    // the expected length is filled or the stream ends, leaving any unfilled tail
                    // as zero bytes.
                    while (offset < uncompressedBytes.Length && (read = compressionStream.Read(uncompressedBytes, offset, uncompressedBytes.Length - offset)) > 0)
                        offset += read;
                }
                return System.Text.Encoding.UTF8.GetString(uncompressedBytes);
            }
        }





    }
}
