/*
 * Maps PlanTaskDetailBomSupply to its table with all properties mapped, and switches off the
 * phantom and data sync features for this entity.
 */
namespace CYVIVO.APS.Scheduling.PlanTasks
{
    using CYVIVO.Domain;
    using CYVIVO.MetaModel;
    /// <summary>
    /// 计划明细BOM供给
    ///<para>对应数据表：APS_PLAN_TASK_DTL_BOM_SUP</para>
    /// </summary>
    internal class PlanTaskDetailBomSupplyConfig : EntityConfig<PlanTaskDetailBomSupply>
    {
        /// <summary>
        /// 配置元数据
        /// </summary>
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("APS_PLAN_TASK_DTL_BOM_SUP").MapAllProperties(); //设置实体数据库表
            Meta.DisablePhantoms();                       //禁用幻影功能
            Meta.DisableDataSync();                       //禁用数据同步功能
        }
    }
}
