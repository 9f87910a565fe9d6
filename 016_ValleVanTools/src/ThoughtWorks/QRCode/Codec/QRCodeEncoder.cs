/*
 * Encodes a text into a QR code picture of a given module scale, version (1-40) and error
 * correction level; the symbol itself is built by the QRCoder package. Throws when the text
 * does not fit into the chosen version.
 */
using System;
using System.Drawing;
using QRCoder;

namespace ThoughtWorks.QRCode.Codec
{
	public class QRCodeEncoder
	{
		public enum ENCODE_MODE { ALPHA_NUMERIC, NUMERIC, BYTE }
		public enum ERROR_CORRECTION { L, M, Q, H }

		private int scale = 4;
		private int version = 7;

		public ENCODE_MODE QRCodeEncodeMode { get; set; }
		public ERROR_CORRECTION QRCodeErrorCorrect { get; set; }

		public int QRCodeScale
		{
			get { return scale; }
			set
			{
				if (value < 1) throw new ArgumentOutOfRangeException("QRCodeScale");
				scale = value;
			}
		}

		public int QRCodeVersion
		{
			get { return version; }
			set
			{
				if (value < 1 || value > 40) throw new ArgumentOutOfRangeException("QRCodeVersion");
				version = value;
			}
		}

		public QRCodeEncoder()
		{
			QRCodeEncodeMode = ENCODE_MODE.BYTE;
			QRCodeErrorCorrect = ERROR_CORRECTION.M;
		}

		public Bitmap Encode(string content)
		{
			QRCodeGenerator.ECCLevel level = (QRCodeGenerator.ECCLevel)Enum.Parse(typeof(QRCodeGenerator.ECCLevel), QRCodeErrorCorrect.ToString());
			using (QRCodeGenerator generator = new QRCodeGenerator())
			using (QRCodeData data = generator.CreateQrCode(content, level, false, false, QRCodeGenerator.EciMode.Default, version))
			{
				int size = data.ModuleMatrix.Count;
				Bitmap image = new Bitmap(size * scale, size * scale);
				using (Graphics g = Graphics.FromImage(image))
				{
					g.Clear(Color.White);
					for (int y = 0; y < size; y++)
						for (int x = 0; x < size; x++)
							if (data.ModuleMatrix[y][x])
								g.FillRectangle(Brushes.Black, x * scale, y * scale, scale, scale);
				}
				return image;
			}
		}
	}
}
