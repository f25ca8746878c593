namespace CYVIVO.Wpf.QMS.Common.Editors
{
    /// <summary>
    /// 看板的车间与产线设置（DashBoardShopToLineLookupEdit 编辑）：车间 Id，产线 Id 以分号分隔；都为空时不过滤
    /// </summary>
    public class ShopAndLine
    {
        /// <summary>
        /// 车间 Id
        /// </summary>
        public double? Shop { get; set; }

        /// <summary>
        /// 产线 Id，以分号分隔
        /// </summary>
        public string Lines { get; set; }
    }
}
