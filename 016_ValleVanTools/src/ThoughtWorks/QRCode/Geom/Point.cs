/*
 * A pixel position in a QR code image.
 */
namespace ThoughtWorks.QRCode.Geom
{
	public class Point
	{
		public int X { get; set; }
		public int Y { get; set; }

		public Point(int x, int y)
		{
			X = x;
			Y = y;
		}
	}
}
