/*
 * Source of an exception bill, numbered 0 to 2: outbound inspection, grass-silk receiving
 * inspection or backing-glue patrol.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.QMS.Interface
{
    /// <summary>
    /// 异常单来源
    /// </summary>
    [Label("异常单来源")]
    public enum ExceptionSourceType
    {
        [Label("出库检验")]
        OutboundBill,   // 出库检验单
        [Label("草丝入库检验")]
        GrassSilkBill,   // 草丝入库检验单
        [Label("背胶巡检")]
        GluePatrolInsp,   // 背胶巡检
    }
}
