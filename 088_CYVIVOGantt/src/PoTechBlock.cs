/*
 * Draws one step bar inside a PoBlock. A current step gets a hatched highlight first. Then comes a
 * nearly opaque filled path with a border, its title text, and optional lock and flag images
 * beside it. The title layout built in the constructor is reused on every draw.
 */
using CYVIVO.APS.Common.AdvancePlans;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace CYVIVO.Gantt
{
    /// <summary>
    /// 工序明细区域
    /// </summary>
    public class PoTechBlock : ApTaskBlock
    {
        public PoTechBlock(int width, int height, System.Drawing.Color backColor, Color? borderColor, string text, Color? fontColor, System.Drawing.Font textFont = null) : base(width, height, backColor, borderColor, text, fontColor, textFont)
        {
            // Titles are left-aligned and centred vertically. LineLimit keeps only the lines that
            // fit completely inside the bar.
            this.TitleSf = new StringFormat();
            this.TitleSf.Alignment = StringAlignment.Near;
            this.TitleSf.LineAlignment = StringAlignment.Center;
            this.TitleSf.FormatFlags = StringFormatFlags.LineLimit;
            DayWidth = width;
        }

        /// <summary>
        /// 柱子宽度
        /// </summary>
        private int DayWidth { get; set; }

        /// <summary>
        /// 父块
        /// </summary>
        public PoBlock ParentBlock { get; set; }

        /// <summary>
        /// 标题格式化对象
        /// </summary>
        private StringFormat TitleSf { get; set; }

        /// <summary>
        /// isMouseOver is ignored, so hover draws the same as a plain draw.
        /// </summary>
        public override void DrawChart(Graphics g, bool isMouseOver)
        {
            DrawChart(g);
        }

        public override void DrawChart(Graphics g)
        {
            if (DrawTaskBlockBefore != null && DrawTaskBlockBefore(g, Tag, this) == true) return;//绘画之前的回调方法(如果返回true 则不走下面的逻辑)

            // The current block gets a dark font colour and a translucent hatch band that reaches
            // 4 px above and below the bar. The band is drawn before the bar, so it shows only
            // around the bar's edges.
            if (IsCurrent)
            {
                //绘画背景
                FontColor = ColorTranslator.FromHtml("#013F4B");
                var rectangle = new Rectangle(Bounds.Location, Bounds.Size);
                rectangle.Inflate(0, IsCurrent ? 4 : 3);
                using (var brush = new HatchBrush(HatchStyle.LightUpwardDiagonal, Color.White, Color.FromArgb(80, IsCurrent ? BackColor : Color.Gray)))
                {
                    g.FillRectangle(brush, rectangle);
                }
            }

            GraphicsPath path = CreatePath(Bounds, 6);
            // Alpha 250 makes the fill only slightly see-through over the highlight.
            g.FillPath(new SolidBrush(Color.FromArgb(250, BackColor)), path);
            g.DrawPath(new Pen(BorderColor), path);

            DrawString(g, Title, Bounds);

            //如果锁定 会有图片角标显示
            if (IsLock)
            {
                var img = ResourceImage.ImgLock;
                // The lock icon sits 2 px left of the bar, centred vertically on it.
                g.DrawImage(img, new Rectangle(Bounds.X - img.Width - 2, Bounds.Y + (Bounds.Height - img.Height) / 2, img.Width, img.Height));
            }

            if (this.FlagImg != null)
            {
                var flagX = Bounds.Right + 2;
                var flagY = Bounds.Y + (Bounds.Height - FlagImg.Height) / 2;

                var rec = new Rectangle(flagX, flagY, FlagImg.Width, FlagImg.Height);
                g.DrawImage(this.FlagImg, rec);
            }
        }

        private void DrawString(Graphics g, string content, Rectangle rec)
        {
            // Text starts 2 px inside the left edge. rec is a copy, so Bounds is unchanged.
            rec.Offset(2, 0);
            g.DrawString(content, TitleFont, new SolidBrush(FontColor), rec, TitleSf);
        }

        public override void Clear()
        {
            base.Clear();
        }
    }
}
