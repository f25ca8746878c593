using CYVIVO.ObjectModel;

namespace CYVIVO.EventMessages.Sap
{
    /// <summary>
    /// 冲销类型
    /// </summary>
    public enum UnPostingType
    {
        /// <summary>
        /// 成本中心领料冲销接口
        /// </summary>
        [Label("成本中心领料冲销接口")]
        CostCenter = 0,

        /// <summary>
        /// 工单投料冲销接口
        /// </summary>
        [Label("工单投料冲销接口")]
        WorkFeed = 1
    }
}
