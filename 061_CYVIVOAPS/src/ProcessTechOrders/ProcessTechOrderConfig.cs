/*
 * Maps the process tech order entity onto its own table, maps every property, and turns on phantom
 * records so rows are soft-deleted.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.APS.ProcessTechOrders
{
    /// <summary>
    /// 工艺订单映射到自己的表（明细 BOM、资源组、标准工时表为 APS_PROTECH_ORDER_*）；伪删除与明细表一致
    /// </summary>
    internal class ProcessTechOrderConfig : EntityConfig<ProcessTechOrder>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("APS_PROTECH_ORDER").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
