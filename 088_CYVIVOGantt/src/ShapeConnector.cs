/*
 * Draws dependency arrows between two Gantt shapes as routes made only of horizontal and vertical
 * segments. The Path property picks the rectangles to join and hands them to CreateGraphicsPath.
 * For a TaskPlanBlock that is its content rectangle; for any other shape it is the bounds.
 * CreateGraphicsPath chooses an anchor point on each rectangle and passes the pair to
 * CreateLinePath, which builds a straight or three-segment route. No geometry is cached: Path,
 * RectangLe and DrawConnector each rebuild the path from the shapes' current rectangles, so a
 * connector follows its shapes after they move without any update call.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

namespace CYVIVO.Gantt
{
    [Serializable]
    public class ShapeConnector
    {
        /// <summary>
        /// When no pen is given, builds a 1-pixel solid pen in the given color with a filled 5.5 by
        /// 5.5 arrow cap at the end and a diamond anchor at the start, so the arrow points at To. A
        /// supplied pen is used as it is, and color is then ignored.
        /// </summary>
        public ShapeConnector(ShapeBase from, ShapeBase to, Color color, Pen connectorPen = null)
        {
            this.From = from;
            this.To = to;
            if (connectorPen == null)
            {
                SolidBrush solidBrush = new SolidBrush(color);
                connectorPen = new Pen(solidBrush);
                connectorPen.DashStyle = DashStyle.Solid;
                connectorPen.Width = 1f;
                connectorPen.CustomEndCap = new AdjustableArrowCap(5.5f, 5.5f, true);
                connectorPen.StartCap = LineCap.DiamondAnchor;
            }
            ConnectorPen = connectorPen;
        }

        /// <summary>
        /// Kept private, so the look is set only through the constructor; DrawConnector is its only
        /// reader.
        /// </summary>
        private Pen ConnectorPen { get; set; }

        public ShapeBase From { get; private set; }

        public ShapeBase To { get; private set; }

        /// <summary>
        /// Returns a new GraphicsPath on every read, or null when either end is missing.
        /// </summary>
        public GraphicsPath Path
        {
            get
            {
                if (From == null || To == null) return null;

                // Task plan blocks are joined at their content rectangle rather than their full
                // bounds, so the arrow touches the drawn bar; any other shape uses Bounds.
                var fromRect = From is TaskPlanBlock ? (From as TaskPlanBlock).ContentRect : From.Bounds;
                var toRect = To is TaskPlanBlock ? (To as TaskPlanBlock).ContentRect : To.Bounds;
                // Always requests style 1 with zero offsets, so only the default branch of
                // CreateGraphicsPath is reached from here.
                var p = CreateGraphicsPath(fromRect.Location, toRect.Location, fromRect.Size, toRect.Size, lineStyle: 1);
                return p;
            }
        }

        /// <summary>
        /// Bounding box of the current path's points, or Rectangle.Empty when there is no path.
        /// </summary>
        public Rectangle RectangLe
        {
            get
            {
                GraphicsPath path = Path;
                if (path == null) return Rectangle.Empty;
                float fromLeft = path.PathPoints.Min(x => x.X);
                float fromRight = path.PathPoints.Max(x => x.X);
                float fromTop = path.PathPoints.Min(x => x.Y);
                float fromBottom = path.PathPoints.Max(x => x.Y);
                // The int casts truncate the float coordinates, and the box covers path points
                // only, not the pen width or the caps.
                return new Rectangle((int)fromLeft, (int)fromTop, (int)(fromRight - fromLeft), (int)(fromBottom - fromTop));
            }
        }

        /// <summary>
        /// Draws nothing when either end shape is null.
        /// </summary>
        public void DrawConnector(Graphics g)
        {
            GraphicsPath path = Path;
            if (path == null) return;
            g.DrawPath(ConnectorPen, path);
        }

        /// <summary>
        /// Routes from p1 to p2 with horizontal and vertical segments only; lineStyle 0 leaves p1
        /// vertically, and any other value leaves it horizontally.
        /// </summary>
        private GraphicsPath CreateLinePath(Point p1, Point p2, int lineStyle = 0)
        {
            GraphicsPath path = new GraphicsPath();
            // Points that already share a column or row need no bends, so a single segment is
            // added whatever the style.
            if (p1.X == p2.X || p1.Y == p2.Y)
                path.AddLine(p1, p2);
            else
            {
                switch (lineStyle)
                {
                    // Vertical-first route: up or down from p1 to 20 pixels short of p2's row,
                    // across to p2's column, then the last 20 pixels vertically into p2. Example:
                    // p1 (50,10) and p2 (200,100) give bends at (50,80) and (200,80).
                    case 0:
                        {
                            Point midPoint;
                            if (p1.Y < p2.Y)
                            {
                                midPoint = new Point(p1.X, p2.Y - 20);
                            }
                            else
                            {
                                midPoint = new Point(p1.X, p2.Y + 20);
                            }
                            path.AddLine(p1, midPoint);

                            Point midPoint2 = new Point(p2.X, midPoint.Y);
                            path.AddLine(midPoint, midPoint2);
                            path.AddLine(midPoint2, p2);
                        }
                        break;
                    // Horizontal-first route that keeps a 20-pixel horizontal lead-in at p2, so
                    // the end cap enters the target sideways. Example: p1 (100,10) and p2 (200,50)
                    // give bends at (180,10) and (180,50), then a 20-pixel run to (200,50).
                    default:
                        {
                            Point midPoint;
                            if (p1.X < p2.X)
                            {
                                // With a gap of 20 pixels or less, the first bend sits in p2's
                                // column, which leaves the last segment with zero length.
                                if (p2.X - p1.X > 20) { midPoint = new Point(p2.X - 20, p1.Y); }
                                else
                                { midPoint = new Point(p2.X, p1.Y); }
                            }
                            else
                            {
                                if (p1.X - p2.X > 20) { midPoint = new Point(p2.X + 20, p1.Y); }
                                else { midPoint = new Point(p2.X, p1.Y); }
                            }
                            path.AddLine(p1, midPoint);

                            Point midPoint2 = new Point(midPoint.X, p2.Y);
                            path.AddLine(midPoint, midPoint2);
                            path.AddLine(midPoint2, p2);
                        }
                        break;
                }
            }
            return path;
        }

        /// <summary>
        /// Picks the two anchor points from the rectangles' relative layout; leftX and topY shift
        /// every anchor by the same amount.
        /// </summary>
        private GraphicsPath CreateGraphicsPath(Point sourceLocation, Point targetLocation,
                                                Size sourceSize, Size targetSize,
                                                int leftX = 0, int topY = 0, int lineStyle = 0)
        {
            GraphicsPath path;
            Point sourcePoint = new Point();
            Point targetPoint = new Point();
            switch (lineStyle)
            {
                case 0:
                    {
                        // Style 0 first checks for vertical separation. A source wholly below the
                        // target joins its top centre to the target's bottom centre. A source
                        // wholly above joins its bottom centre to the target's top centre. Both
                        // routes go vertically first.
                        if (sourceLocation.Y > targetLocation.Y + targetSize.Height)
                        {
                            sourcePoint.X = sourceLocation.X + leftX + sourceSize.Width / 2;
                            sourcePoint.Y = sourceLocation.Y + topY;
                            targetPoint.X = targetLocation.X + leftX + targetSize.Width / 2;
                            targetPoint.Y = targetLocation.Y + topY + targetSize.Height;
                            path = CreateLinePath(sourcePoint, targetPoint, lineStyle);
                        }
                        else if (sourceLocation.Y + sourceSize.Height < targetLocation.Y)
                        {
                            sourcePoint.X = sourceLocation.X + leftX + sourceSize.Width / 2;
                            sourcePoint.Y = sourceLocation.Y + topY + sourceSize.Height;
                            targetPoint.X = targetLocation.X + leftX + targetSize.Width / 2;
                            targetPoint.Y = targetLocation.Y + topY;
                            path = CreateLinePath(sourcePoint, targetPoint, lineStyle);
                        }
                        else
                        {
                            // The rows overlap, so the boxes are joined side to side through their
                            // facing edge midpoints, and the route is forced to go horizontally
                            // first.
                            if (sourceLocation.X < targetLocation.X)
                            {
                                sourcePoint.X = sourceLocation.X + leftX + sourceSize.Width;
                                sourcePoint.Y = sourceLocation.Y + topY + sourceSize.Height / 2;
                                targetPoint.X = targetLocation.X + leftX;
                                targetPoint.Y = targetLocation.Y + topY + targetSize.Height / 2;
                            }
                            else
                            {
                                sourcePoint.X = sourceLocation.X + leftX;
                                sourcePoint.Y = sourceLocation.Y + topY + sourceSize.Height / 2;
                                targetPoint.X = targetLocation.X + leftX + targetSize.Width;
                                targetPoint.Y = targetLocation.Y + topY + targetSize.Height / 2;
                            }
                            path = CreateLinePath(sourcePoint, targetPoint, lineStyle: 1);
                        }
                    }
                    break;
                default:
                    {
                        // Style 1 first checks for horizontal separation. A source wholly left of
                        // the target joins its right midpoint to the target's left midpoint, and
                        // one wholly right joins its left midpoint to the target's right midpoint.
                        // Example: source (0,0,100,20) and target (150,40,80,20) give anchors
                        // (100,10) and (150,50).
                        if (sourceLocation.X + sourceSize.Width < targetLocation.X)
                        {
                            sourcePoint.X = sourceLocation.X + leftX + sourceSize.Width;
                            sourcePoint.Y = sourceLocation.Y + topY + sourceSize.Height / 2;
                            targetPoint.X = targetLocation.X + leftX;
                            targetPoint.Y = targetLocation.Y + topY + targetSize.Height / 2;
                        }
                        else if (sourceLocation.X > targetLocation.X + targetSize.Width)
                        {
                            sourcePoint.X = sourceLocation.X + leftX;
                            sourcePoint.Y = sourceLocation.Y + topY + sourceSize.Height / 2;
                            targetPoint.X = targetLocation.X + leftX + targetSize.Width;
                            targetPoint.Y = targetLocation.Y + topY + targetSize.Height / 2;
                        }
                        else
                        {
                            // The columns overlap and the source starts left of the target. Both
                            // anchors sit on the target's left edge: one at the source's top or
                            // bottom edge, the other at the target's facing edge. Sharing an X,
                            // they make CreateLinePath draw one vertical line.
                            if (sourceLocation.X < targetLocation.X)
                            {
                                sourcePoint.X = targetLocation.X + leftX;
                                if (sourceLocation.Y > targetLocation.Y)
                                    sourcePoint.Y = sourceLocation.Y + topY;
                                else
                                    sourcePoint.Y = sourceLocation.Y + topY + sourceSize.Height;

                                targetPoint.X = targetLocation.X + leftX;
                                if (sourceLocation.Y > targetLocation.Y)
                                    targetPoint.Y = targetLocation.Y + topY + targetSize.Height;
                                else
                                    targetPoint.Y = targetLocation.Y + topY;
                            }
                            else
                            {
                                // The source starts inside the target's column span, giving one
                                // vertical line at the source's left edge. It runs from the
                                // source's top to the target's bottom when the source is lower,
                                // otherwise from its bottom to the target's top.
                                if (sourceLocation.X < targetLocation.X + targetSize.Width)
                                {
                                    if (sourceLocation.Y > targetLocation.Y)
                                    {
                                        sourcePoint.X = sourceLocation.X + leftX;
                                        sourcePoint.Y = sourceLocation.Y + topY;
                                        targetPoint.X = sourceLocation.X + leftX;
                                        targetPoint.Y = targetLocation.Y + topY + targetSize.Height;
                                    }
                                    else
                                    {
                                        sourcePoint.X = sourceLocation.X + leftX;
                                        sourcePoint.Y = sourceLocation.Y + topY + sourceSize.Height;
                                        targetPoint.X = sourceLocation.X + leftX;
                                        targetPoint.Y = targetLocation.Y + topY;
                                    }
                                }
                                else
                                {
                                    // Reached only when the source's left edge equals the target's
                                    // right edge; the two left-edge midpoints are joined.
                                    sourcePoint.X = sourceLocation.X + leftX;
                                    sourcePoint.Y = sourceLocation.Y + topY + sourceSize.Height / 2;
                                    targetPoint.X = targetLocation.X + leftX;
                                    targetPoint.Y = targetLocation.Y + topY + targetSize.Height / 2;
                                }
                            }
                        }
                        path = CreateLinePath(sourcePoint, targetPoint, lineStyle: 1);
                    }
                    break;
            }

            return path;
        }
    }
}
