/*
 * Maps FmeaRangePlan to table FMEA_RP with every registered property as a column, and enables
 * phantoms for the entity.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.FMEA.Standards;
namespace CYVIVO.FMEA.FmeaRangePlans
{
    /// <summary>
    /// 元模型定义
    /// </summary>
    internal class FmeaRangePlanConfig : EntityConfig<FmeaRangePlan>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("FMEA_RP").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
