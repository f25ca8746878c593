/*
 * Plain block placed at the origin that fills its bounds with BackColor and outlines them in
 * silver, drawing no title.
 */
using System.Drawing;

namespace CYVIVO.Gantt
{
    public class RectangleBlock : ShapeBlock
    {
        public RectangleBlock(int width, int height, Color backColor)
        {
            Bounds = new Rectangle(new Point(0, 0), new Size(width, height));
            BackColor = backColor;
        }

        public override void DrawChart(Graphics g)
        {
            g.FillRectangle(new SolidBrush(BackColor), Bounds);
            g.DrawRectangle(new Pen(new SolidBrush(Color.Silver)), Bounds);
        }
    }
}
