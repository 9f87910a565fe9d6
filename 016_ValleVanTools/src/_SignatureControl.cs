/*
 * Captures a hand-drawn signature by drawing mouse strokes into an off-screen white bitmap and
 * painting that bitmap on each Paint. Mouse-down starts a stroke, moves with a button held add
 * points and draw segments, and mouse-up turns a one-point stroke into a dot. Clear discards the
 * bitmap and strokes, and GetSignature copies the drawing without the border.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace ValleVan.Tools {
    public class _SignatureControl : PictureBox {
        /// <summary>
        /// One list of points per stroke; the constructor creates it through Clear, and every Clear
        /// replaces it.
        /// </summary>
        private List<List<Point>> points = null;
        private Bitmap bufferedBitmap = null;

        /// <summary>
        /// Created lazily at the current client size on first use, so after Clear the next stroke
        /// or paint starts from a fresh blank bitmap.
        /// </summary>
        private Bitmap BufferedBitmap {
            get {
                if (bufferedBitmap == null) {
                    bufferedBitmap = new Bitmap (this.ClientSize.Width, this.ClientSize.Height);
                    Graphics g = Graphics.FromImage (bufferedBitmap);
                    g.Clear (Color.White);
                    g.Dispose ();
                }
                return bufferedBitmap;
            }
        }

        private int lastInvalidate = Environment.TickCount;

        public _SignatureControl() {
            this.Clear ();
            this.Paint += new PaintEventHandler(Signature_Paint);
        }

        private void Signature_Paint(object sender, PaintEventArgs e) {
            DrawSignature(e.Graphics, true); 
        }

        private void DrawSignature(Graphics graphics, bool withBorder) {
            Pen pen = Pens.Black;
            graphics.FillRectangle(Brushes.White, this.ClientRectangle);
            graphics.DrawImage(BufferedBitmap, 0, 0);
            if (withBorder) graphics.DrawRectangle(pen, ClientRectangle);
        }

        protected override void OnMouseMove(MouseEventArgs e) {
            if (e.Button != System.Windows.Forms.MouseButtons.None) {
                // Moves before any mouse-down have no stroke to extend and are ignored.
                if (points.Count > 0) {
                    points[points.Count - 1].Add(new Point(e.X, e.Y));
                    if (points[points.Count - 1].Count > 1) {
                        List<Point> lastList = points[points.Count - 1];
                        if (lastList.Count > 1) {
                            Graphics g=Graphics.FromImage(BufferedBitmap);
                            g.DrawLine(Pens.Black,
                                        lastList[lastList.Count - 2].X, lastList[lastList.Count - 2].Y,
                                        lastList[lastList.Count - 1].X, lastList[lastList.Count - 1].Y);
                            g.Dispose();
                            // Repaints are throttled to gaps above 20 ms: at tick 1015 after a
                            // repaint at 1000 nothing is invalidated, though the segment is
                            // already in the bitmap.
                            if (Environment.TickCount - lastInvalidate > 20) {
                                this.Invalidate();
                                lastInvalidate = Environment.TickCount;
                            }
                        }
                    }
                }
            }

            base.OnMouseMove(e);
        }


        protected override void OnMouseDown(MouseEventArgs e) {
            points.Add(new List<Point>());
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e) {
            if (points.Count > 0) {
                List<Point> lastList = points[points.Count - 1];
                // A click without movement leaves one point, so a 1x1 rectangle is drawn there to
                // show a dot.
                if (lastList.Count == 1) {
                    Graphics g = Graphics.FromImage(BufferedBitmap);
                    g.DrawRectangle(Pens.Black, lastList[0].X, lastList[0].Y, 1, 1);
                    g.Dispose();
                    this.Invalidate(new Rectangle(lastList[0].X, lastList[0].Y, 1, 1));
                }
            }
            base.OnMouseUp(e);
        }

        public Bitmap GetSignature() {
            Bitmap bitmap = new Bitmap(this.ClientSize.Width, this.ClientSize.Height);
            Graphics g = Graphics.FromImage(bitmap);
            DrawSignature(g, false);
            g.Dispose();
            return bitmap;
        }

        public void Clear() {
            if (bufferedBitmap!=null) {
                bufferedBitmap.Dispose ();
                bufferedBitmap = null;
            }
            points = new List<List<Point>>();
            if (this.Visible) this.Refresh();
        }

        /// <summary>
        /// Counts strokes, not individual points, because each entry holds a whole stroke.
        /// </summary>
        public int PointCount {
            get { return points.Count; }
        }
    }
}
