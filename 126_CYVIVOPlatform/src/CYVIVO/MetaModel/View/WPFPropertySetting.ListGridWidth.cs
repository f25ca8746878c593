/*
 * ListGridWidth is an alias for Width: both read and write the same value.
 */
namespace CYVIVO.MetaModel.View
{
    public partial class WPFPropertySetting
    {
        /// <summary>列表中的列宽（即 Width，列表设置 ListSetting 中用）</summary>
        public double? ListGridWidth
        {
            get => this.Width;
            set => this.Width = value;
        }
    }
}
