/*
 * Holds process-wide drawing settings for the Gantt chart: the title string format, the fonts, the
 * block style and the progress bar height. TitleSf stays null until Init runs, and the BlockStyle
 * setter writes to it, so Init must be called before BlockStyle is assigned.
 */
using CYVIVO.APS.Common.Schedulings;
using System.Drawing;

namespace CYVIVO.Gantt {

    public static class GanttParameter {

        public static void Init() {

            TitleSf = new StringFormat() {
                Alignment = StringAlignment.Near,
                LineAlignment = StringAlignment.Center,
                FormatFlags = StringFormatFlags.LineLimit
            };

            // Init replaces both fonts with new instances even though the property initialisers
            // already created them.
            CaHearMonthFont = new Font("宋体", 10.5f);
            SchedulingDefualtFont = new Font("宋体", 9);
        }

        public static StringFormat TitleSf { get; set; }

        private static BlockStyle _blockStyle = BlockStyle.绿单行;

        public static BlockStyle BlockStyle {
            get => _blockStyle;
            set {
                _blockStyle = value;

                // 蓝多行 lets titles wrap, laying out only whole lines, and uses a 3 px progress bar;
                // every other style keeps titles on one line with a 5 px bar.
                if (value == BlockStyle.蓝多行) {
                    TitleSf.FormatFlags = StringFormatFlags.LineLimit;
                    ProgressRectHeight = 3;
                } else {
                    TitleSf.FormatFlags = StringFormatFlags.NoWrap;
                    ProgressRectHeight = 5;
                }
            }
        }

        public static int TaskBackColorAlpha { get; set; } = 255;

        /// <summary>
        /// 进度条蓝绿样式高度
        /// </summary>
        public static int ProgressRectHeight { get; set; } = 5;

        /// <summary>
        /// 甘特图日期头部层级都是60
        /// </summary>
        public static int LineHearGroupWidth { get; set; } = 60;

        public static Font CaHearMonthFont { get; set; } = new Font("宋体", 10.5f);

        public static Font SchedulingDefualtFont { get; set; } = new Font("宋体", 9);


    }
}
