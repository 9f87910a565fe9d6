/*
 * Pixel source for QR decoding, giving the image dimensions and a pixel value for each coordinate.
 */
using ThoughtWorks.QRCode.Geom;

namespace ThoughtWorks.QRCode.Codec.Data
{
	public interface QRCodeImage
	{
		int Width
		{
			get ;
		}

		int Height
		{
			get ;
		}

		int getPixel(int x, int y);
	}
}
