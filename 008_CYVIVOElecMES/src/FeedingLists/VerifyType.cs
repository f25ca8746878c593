using CYVIVO.ObjectModel;

namespace CYVIVO.Elec.MES.FeedingLists
{
    /// <summary>
    /// 工单投料表校验类型
    /// </summary>
    public enum VerifyType
    {
        /// <summary>
        /// 工单BOM
        /// </summary>
        [Label("工单BOM")]
        WoBom = 5,

        /// <summary>
        /// 产品BOM
        /// </summary>
        [Label("产品BOM")]
        ProductBom = 10,
    }
}
