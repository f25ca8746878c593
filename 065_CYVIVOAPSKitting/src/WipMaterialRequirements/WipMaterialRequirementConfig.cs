/*
 * Maps WipMaterialRequirement to table APS_WIP_MAT_REQ with every registered property as a column,
 * and enables the phantom option.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.APS.Kitting.WipMaterialRequirements
{
    /// <summary>
    /// 在制工单跟踪物料清单配置
    /// </summary>
    internal class WipMaterialRequirementConfig : EntityConfig<WipMaterialRequirement>
    {
        /// <summary>
        /// 实体元数据配置
        /// </summary>
        protected override void ConfigMeta()
        {
            Meta.MapTable("APS_WIP_MAT_REQ").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
