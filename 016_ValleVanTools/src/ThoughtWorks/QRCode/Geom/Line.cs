/*
 * A line between two points of a QR code image.
 */
namespace ThoughtWorks.QRCode.Geom
{
	public class Line
	{
		public Point P1 { get; set; }
		public Point P2 { get; set; }

		public Line(Point p1, Point p2)
		{
			P1 = p1;
			P2 = p2;
		}
	}
}
