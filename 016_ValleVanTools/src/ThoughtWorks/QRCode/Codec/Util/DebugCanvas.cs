/*
 * Debug output target that prints text lines and draws points, crosses, lines, polygons and
 * boolean matrices. Every shape except the matrix takes an integer colour.
 */
using System;

using ThoughtWorks.QRCode.Geom;

namespace ThoughtWorks.QRCode.Codec.Util
{
	public interface DebugCanvas
	{
		void  println(System.String str);
		void  drawPoint(Point point, int color);
		void  drawCross(Point point, int color);
		void  drawPoints(Point[] points, int color);
		void  drawLine(Line line, int color);
		void  drawLines(Line[] lines, int color);
		void  drawPolygon(Point[] points, int color);
		void  drawMatrix(bool[][] matrix);
	}
}
