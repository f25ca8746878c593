/*
 * Base geometry for chart shapes: a bounding rectangle, a remembered initial location, a color, a
 * tag and a parent link. Assigning Bounds or calling MoveTo also records the new location as
 * InitLocation, whereas SetSize, SetWidth, SetHeight and Offset edit the rectangle directly and
 * leave InitLocation alone. Offset measures from InitLocation, so repeated offsets do not add up.
 * CreatePath builds rounded-rectangle outlines for subclasses to fill or stroke.
 */
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace CYVIVO.Gantt
{
    public class ShapeBase
    {
        /// <summary>
        /// The backing field is edited in place by the size and offset methods so that InitLocation
        /// is not reset by them.
        /// </summary>
        private Rectangle bounds = Rectangle.Empty;

        public ShapeBase()
        {
        }

        public ShapeBase(int width, int height, Point p) : this()
        {
            this.Bounds = new Rectangle(new Point(p.X, p.Y), new Size(width, height));
            BackColor = Color.Empty;
        }

        public object Tag { get; set; }

        public int Width { get { return this.Bounds.Width; } }

        public int Height { get { return this.Bounds.Height; } }

        /// <summary>
        /// Anchor for Offset; updated by the Bounds setter, MoveTo and SetInitLocation.
        /// </summary>
        public Point InitLocation { get; protected set; }

        /// <summary>
        /// 绘制位置
        /// </summary>
        public Rectangle Bounds
        {
            get
            { return bounds; }
            protected set
            {
                // Setting Bounds replaces the anchor too, so a shape offset afterwards moves
                // relative to this new location.
                bounds = value;
                this.InitLocation = value.Location;
            }
        }

        public Color BackColor { get; set; }

        protected int X { get { return Bounds.Location.X; } }

        protected int Y { get { return Bounds.Location.Y; } }

        public ShapeBase Parent { get; set; }

        public void SetSize(Size size)
        {
            bounds.Size = size;
        }

        public virtual void SetWidth(int width)
        {
            // Widths below 1 become 1, so a zero-length block still occupies one pixel.
            bounds.Width = width > 0 ? width : 1;
        }

        public virtual void SetHeight(int height)
        {
            // Same clamp as SetWidth: zero or negative heights become 1.
            if (height <= 0)
                height = 1;

            bounds.Height = height;
        }

        /// <summary>
        /// 从初始位置进行偏移
        /// </summary>
        /// <param name="offsetX"></param>
        /// <param name="offsetY"></param>
        public virtual void Offset(int offsetX, int offsetY)
        {
            // A shape whose bounds equal Rectangle.Empty, with zero location and size, is left
            // where it is.
            if (bounds == Rectangle.Empty)
                return;

            // Computed from InitLocation, not the current spot: with InitLocation (10,5), calling
            // Offset(3,0) twice leaves the shape at (13,5).
            bounds.Location = new Point(this.InitLocation.X + offsetX, this.InitLocation.Y + offsetY);
        }

        public virtual void MoveTo(Point location)
        {
            // Goes through the Bounds setter, so the destination becomes the new InitLocation.
            Bounds = new Rectangle(new Point(location.X, location.Y), new Size(this.Width, this.Height));
        }

        public virtual void SetInitLocation(int x, int y)
        {
            // Moves the anchor without moving the shape; the next Offset takes effect from this
            // point.
            this.InitLocation = new Point(x, y);
        }

        /// <summary>
        /// 创建GraphicsPath
        /// </summary>
        /// <param name="rect">对应控件的Rectangle</param>
        /// <param name="radius">圆角大小</param>
        /// <param name="correction">修正值（使边框合适）</param>
        /// <returns></returns>
        protected GraphicsPath CreatePath(Rectangle rect, int radius, bool correction = false, RoundStyle style = RoundStyle.All)
        {
            GraphicsPath gp = new GraphicsPath() { FillMode = FillMode.Alternate };

            // Radius 0 gives a plain rectangle whatever the style.
            if (radius == 0)
            {
                gp.AddRectangle(rect);
                return gp;
            }

            // Correction pulls the right and bottom edges in by one pixel so an outline stroked
            // along the path does not spill past rect.
            int c = correction ? 1 : 0;

            switch (style)
            {
                case RoundStyle.None:
                    gp.AddRectangle(rect);
                    break;
                case RoundStyle.All:
                    // AddArc takes a bounding box, so radius is the corner ellipse's width and
                    // height; each 90-degree sweep draws one corner, starting from the left side
                    // (180) for the top-left.
                    gp.AddArc(rect.X, rect.Y, radius, radius, 180, 90);
                    gp.AddArc(rect.Right - radius - c, rect.Y, radius, radius, 270, 90);
                    gp.AddArc(rect.Right - radius - c, rect.Bottom - radius - c, radius, radius, 0, 90);
                    gp.AddArc(rect.X, rect.Bottom - radius - c, radius, radius, 90, 90);
                    break;
                case RoundStyle.Left:
                    gp.AddArc(rect.X, rect.Y, radius, radius, 180, 90);
                    // One-sided styles round two corners and draw the opposite side as a straight
                    // line; CloseFigure adds the remaining straight edges.
                    gp.AddLine(rect.Right - c, rect.Y, rect.Right - c, rect.Bottom - c);
                    gp.AddArc(rect.X, rect.Bottom - radius - c, radius, radius, 90, 90);
                    break;
                case RoundStyle.Right:
                    gp.AddArc(rect.Right - radius - c, rect.Y, radius, radius, 270, 90);
                    gp.AddArc(rect.Right - radius - c, rect.Bottom - radius - c, radius, radius, 0, 90);
                    gp.AddLine(rect.X, rect.Bottom - c, rect.X, rect.Y);
                    break;
                case RoundStyle.Top:
                    gp.AddArc(rect.X, rect.Y, radius, radius, 180, 90);
                    gp.AddArc(rect.Right - radius - c, rect.Y, radius, radius, 270, 90);
                    gp.AddLine(rect.Right - c, rect.Bottom - c, rect.X, rect.Bottom - c);
                    break;
                case RoundStyle.Bottom:
                    gp.AddArc(rect.Right - radius - c, rect.Bottom - radius - c, radius, radius, 0, 90);
                    gp.AddArc(rect.X, rect.Bottom - radius - c, radius, radius, 90, 90);
                    gp.AddLine(rect.X, rect.Y, rect.Right - c, rect.Y);
                    break;
            }

            gp.CloseFigure();

            return gp;
        }

        public virtual void Clear()
        {
            // Only detaches the shape from its parent; bounds and anchor are kept.
            this.Parent = null;
        }
    }
}
