/*
 * Maps WipWo to table APS_WIP_WO with every registered property as a column, and enables the
 * phantom option for the entity.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.APS.Kitting.WipMaterialRequirements
{
    /// <summary>
    /// 在制工单实体配置
    /// </summary>
    internal class WipWoConfig : EntityConfig<WipWo>
    {
        /// <summary>
        /// 实体元数据配置
        /// </summary>
        protected override void ConfigMeta()
        {
            Meta.MapTable("APS_WIP_WO").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
