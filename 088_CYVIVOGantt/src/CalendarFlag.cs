/*
 * Draws one calendar cell's time bands: a shaded acceptable range, a shaded current range with
 * optional text at its left edge, and a 2-pixel line along the bottom for the order range. Each
 * range is an independent left/width pair in drawing coordinates, and a range is painted only
 * while its width is positive. Draw paints in a fixed order, so the current band lies over the
 * acceptable band and the order line over both. Vertically only the clip's height is used: bands
 * run from y=1 with height clip.Height-2, so a clip 20 high gives bands 18 high and a line at
 * y=19. Brushes and the font are created on first use and then kept in fields for later draws.
 */
using System.Drawing;

namespace CYVIVO.Gantt
{
    public class CalendarFlag
    {
        private Brush _textBrush;
        private Brush _acceptBrush;
        private Brush _currentBrush;
        private Font _textFont;

        public CalendarRange CurrentRange { get; } = new CalendarRange();
        public CalendarRange AcceptableRange { get; } = new CalendarRange();
        /// <summary>
        /// Unlike the other two ranges, this one has no update method here and is set through its
        /// own Left and Width.
        /// </summary>
        public CalendarRange OrderRange { get; } = new CalendarRange();
        public string Text { get; set; }

        public void UpdateCurrent(int left, int width)
        {
            CurrentRange.Left = left;
            CurrentRange.Width = width;
        }

        public void UpdateAcceptable(int left, int width)
        {
            AcceptableRange.Left = left;
            AcceptableRange.Width = width;
        }

        public void Draw(Graphics g,Rectangle clip)
        {
            if (AcceptableRange.Width>0)
            {
                // The acceptable band is painted first so the current band drawn next covers it
                // where they overlap.
                g.FillRectangle(AcceptBrush, AcceptableRange.Left, 1, AcceptableRange.Width, clip.Height-2);
            }
            if (CurrentRange.Width > 0)
            {
                g.FillRectangle(CurrentBrush, CurrentRange.Left, 1, CurrentRange.Width, clip.Height-2);
                if (Text != null)
                    g.DrawString(Text, TextFont, TextBrush, CurrentRange.Left, 0);
            }
            if (OrderRange.Width >0)
            {
                Pen p = new Pen(Brushes.Orange, 2);
                g.DrawLine(p, OrderRange.Left, clip.Height-1, OrderRange.Left + OrderRange.Width, clip.Height-1);
            }

        }

        private Brush TextBrush
        {
            get
            {
                // Lazily creates the brush once and reuses it on every later call; the same
                // pattern is used for the other brushes and the font.
                return  _textBrush??(_textBrush=new SolidBrush(ColorTranslator.FromHtml("#455cd6")));
            }
        }
        private Brush AcceptBrush
        {
            get
            {
                return _acceptBrush ?? (_acceptBrush = new SolidBrush(ColorTranslator.FromHtml("#7Fbdd9fe")));
            }
        }
        private Brush CurrentBrush
        {
            get
            {
                return _currentBrush??(_currentBrush=new SolidBrush(ColorTranslator.FromHtml("#7F8d9ef9")));
            }
        }
        private Font TextFont
        {
            get { return _textFont ?? (_textFont = new Font("宋体", 8)); }
        }
    }

    public class CalendarRange
	{
		public int Left { get; set; }
		public int Width { get; set; }
	}
}
