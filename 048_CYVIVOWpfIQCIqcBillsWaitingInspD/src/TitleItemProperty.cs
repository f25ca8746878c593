/*
 * Designer-editable settings for the board title component. Each property reads and writes
 * straight through to one of the control's two labels: boardTitle for the title text, font and
 * colour, and dateTime for the clock's font and colour. Nothing is stored here, so the labels are
 * the only store and every getter reports what its label currently holds. Attributes group all of
 * these properties under a single category for the property grid.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using CYVIVO.Wpf.Common.Diagram;

namespace CYVIVO.Wpf.IQC.IqcBills.WaitingInspDashBoards
{
    public class TitleItemProperty : ComponentProperty<BoardTitleControl>
    {
        [Category("标题设置")]
        [DisplayName("标题内容")]
        [Description("标题内容")]
        public string Content
        {
            // The getter calls ToString on the label content, reading a title that has not been
            // set yet as empty.
            get { return (Item.boardTitle.Content ?? string.Empty).ToString(); }
            // Any string, including null, is written to the label as given.
            set { this.Item.boardTitle.Content = value; }
        }
        [Category("标题设置")]
        [DisplayName("字体类型")]
        [Description("字体类型")]
        public FontFamily FontFamily
        {
            // The title font getters read boardTitle directly, so they reflect changes made to the
            // label by any other code too.
            get { return this.Item.boardTitle.FontFamily; }
            set { this.Item.boardTitle.FontFamily = value; }
        }

        [Category("标题设置")]
        [DisplayName("字体样式")]
        [Description("字体样式")]
        public FontStyle FontStyle
        {
            get { return this.Item.boardTitle.FontStyle; }
            set { this.Item.boardTitle.FontStyle = value; }
        }

        [Category("标题设置")]
        [DisplayName("字体大小")]
        [Description("字体大小")]
        public double FontSize
        {
            get { return this.Item.boardTitle.FontSize; }
            set { this.Item.boardTitle.FontSize = value; }
        }

        [Category("标题设置")]
        [DisplayName("字体粗细")]
        [Description("字体粗细")]
        public FontWeight FontWeight
        {
            get { return this.Item.boardTitle.FontWeight; }
            set { this.Item.boardTitle.FontWeight = value; }
        }

        [Category("标题设置")]
        [DisplayName("字体颜色")]
        [Description("字体颜色")]
        public Brush Foreground
        {
            get { return this.Item.boardTitle.Foreground; }
            // Typed as Brush rather than Color, unlike the grid settings, so any brush kind can be
            // assigned as it is without a wrapping step.
            set { this.Item.boardTitle.Foreground = value; }
        }

        [Category("标题设置")]
        [DisplayName("时间字体类型")]
        [Description("时间字体类型")]
        public FontFamily TimeFontFamily
        {
            // The time properties target the dateTime label, which Timer_Tick rewrites every
            // second. Because only its Content changes on each tick, the styling set here stays in
            // place.
            get { return this.Item.dateTime.FontFamily; }
            set { this.Item.dateTime.FontFamily = value; }
        }

        [Category("标题设置")]
        [DisplayName("时间字体样式")]
        [Description("时间字体样式")]
        public FontStyle TimeFontStyle
        {
            get { return this.Item.dateTime.FontStyle; }
            set { this.Item.dateTime.FontStyle = value; }
        }

        [Category("标题设置")]
        [DisplayName("时间字体大小")]
        [Description("时间字体大小")]
        public double TimeFontSize
        {
            get { return this.Item.dateTime.FontSize; }
            set { this.Item.dateTime.FontSize = value; }
        }

        [Category("标题设置")]
        [DisplayName("时间字体粗细")]
        [Description("时间字体粗细")]
        public FontWeight TimeFontWeight
        {
            get { return this.Item.dateTime.FontWeight; }
            set { this.Item.dateTime.FontWeight = value; }
        }

        [Category("标题设置")]
        [DisplayName("时间字体颜色")]
        [Description("时间字体颜色")]
        public Brush TimeForeground
        {
            get { return this.Item.dateTime.Foreground; }
            // Sets the clock's brush directly. Unlike the title's Content, there is no null
            // handling, so whatever brush value is given is written to the label unchanged.
            set { this.Item.dateTime.Foreground = value; }
        }
    }
}
