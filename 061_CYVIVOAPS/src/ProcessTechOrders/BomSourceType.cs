using System.ComponentModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.ProcessTechOrders
{
    /// <summary>
    /// BOM来源类型
    /// </summary>
    public enum BomSourceType
    {
        /// <summary>
        /// 生产订单BOM
        /// </summary>
        [Label("生产订单BOM")]
        ProductionOrderBom = 0,
        /// <summary>
        /// 产品BOM
        /// </summary>
        [Category("产品BOM")]
        [Label("产品BOM")]
        ProductBom = 1,
    }
}
