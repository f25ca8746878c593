/*
 * Designer-editable settings for the waiting-inspection grid. The colour and font properties write
 * straight through to the owning grid's displayGrid. The alert colours, alert hour thresholds,
 * inspection-group filter and scroll interval are plain values that InspBillDataGrid reads when it
 * runs. Attributes give each property its category, display name and description, and give
 * InspGroup and ScrollItv custom editors.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using CYVIVO.Wpf.Common.Diagram;
using CYVIVO.Wpf.QMS.Common.Editors;

namespace CYVIVO.Wpf.IQC.IqcBills.WaitingInspDashBoards
{
    /// <summary>
    /// InspBillGridProperty
    /// </summary>
    public class InspBillGridProperty : ComponentProperty<InspBillDataGrid>
    {
        /// <summary>
        /// These backing fields let the getters return the assigned colour, since the grid keeps
        /// only a brush built from it.
        /// </summary>
        private Color _backColor;
        private Color _forceColor;

        [Category("表格设置")]
        [DisplayName("背景色设置")]
        [Description("背景色设置")]
        public Color BackColor
        {
            get { return _backColor; }
            set
            {
                _backColor = value;
                Item.displayGrid.Background = new SolidColorBrush(_backColor);
            }
        }

        [Category("表格设置")]
        [DisplayName("前景色设置")]
        [Description("前景色设置")]
        public Color ForceColor
        {
            get { return _forceColor; }
            set
            {
                _forceColor = value;
                Item.displayGrid.Foreground = new SolidColorBrush(_forceColor);
            }
        }

        [Category("表格设置")]
        [DisplayName("字体类型")]
        [Description("字体类型")]
        public FontFamily FontFamily
        {
            // The font properties have no backing field, so the grid is their only store and the
            // getters report its current values.
            get { return Item.displayGrid.FontFamily; }
            set { this.Item.displayGrid.FontFamily = value; }
        }

        [Category("表格设置")]
        [DisplayName("时间字体样式")]
        [Description("时间字体样式")]
        public FontStyle TimeFontStyle
        {
            get { return this.Item.displayGrid.FontStyle; }
            set { this.Item.displayGrid.FontStyle = value; }
        }

        [Category("表格设置")]
        [DisplayName("字体大小")]
        [Description("字体大小")]
        public double FontSize
        {
            get { return this.Item.displayGrid.FontSize; }
            set { this.Item.displayGrid.FontSize = value; }
        }

        [Category("表格设置")]
        [DisplayName("是否加粗")]
        [Description("是否加粗")]
        public FontWeight FontWeight
        {
            get { return Item.displayGrid.FontWeight; }
            set { this.Item.displayGrid.FontWeight = value; }
        }

        [Category("表格设置")]
        [DisplayName("超时预警颜色")]
        [Description("超时预警颜色")]
        public Color YellowAlert { get; set; }

        [Category("表格设置")]
        [DisplayName("严重超时预警颜色")]
        [Description("严重超时预警颜色")]
        public Color RedAlert { get; set; }

        [Category("数据过滤")]
        [DisplayName("检验组")]
        [Description("检验组")]
        [PropertyEditor(typeof(DashInspBoardLookupEdit))]
        public string InspGroup { get; set; }

        [Category("表格设置")]
        [DisplayName("超时时间界限(小时)")]
        [Description("超时时间界限(小时)")]
        public double YellowAlertTime { get; set; } = 2;

        [Category("表格设置")]
        [DisplayName("严重超时时间界限(小时)")]
        [Description("严重超时时间界限(小时)")]
        public double RedAlertTime { get; set; } = 4;

        [Category("表格设置")]
        [DisplayName("滚动间隔时间")]
        [Description("滚动间隔时间")]
        [PropertyEditor(typeof(DashBoardTimeIntervalEdit))]
        public TimeInterval ScrollItv { get; set; } = new TimeInterval { TimePart = TimePart.H, TimeValue = 1 };
    }
}
