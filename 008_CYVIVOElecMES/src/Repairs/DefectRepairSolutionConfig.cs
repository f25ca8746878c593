/*
 * Stores DefectRepairSolution in table ELEC_DEF_REPAIR_SOLU with every property mapped and phantom
 * support enabled, the same setup as PointRepairParam.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.Elec.MES.Repairs
{
	/// <summary>
	/// 缺陷对应维修方案 实体元数据配置类
	/// </summary>
    internal class DefectRepairSolutionConfig : EntityConfig<DefectRepairSolution>
    {
        #region Methods

        /// <summary>
        /// 配置实体元数据
        /// </summary>
        protected override void ConfigMeta()
        {
            Meta.MapTable("ELEC_DEF_REPAIR_SOLU").MapAllProperties();

            Meta.EnablePhantoms();
        }

        #endregion
    }
}
