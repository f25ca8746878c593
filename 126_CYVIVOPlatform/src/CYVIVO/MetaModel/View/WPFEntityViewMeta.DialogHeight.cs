namespace CYVIVO.MetaModel.View
{
    public partial class WPFEntityViewMeta
    {
        /// <summary>
        /// 显示明细视图的对话框的高度；为空时按明细属性的行数计算（113 的 DialogHelper.GetHeight）
        /// </summary>
        public double? DialogHeight { get; set; }
    }
}
