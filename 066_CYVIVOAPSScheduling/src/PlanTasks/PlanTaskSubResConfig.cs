/*
 * Maps PlanTaskSubRes to its table, turns off phantom and data sync handling, and adds a plain
 * index on PlanTaskId, the column that ties each row to its plan task.
 */
namespace CYVIVO.APS.Scheduling.PlanTasks
{
    using Domain;
    using MetaModel;
    /// <summary>
    /// 计划副资源列表
    ///<para>对应数据表：APS_PLAN_TASK_SR</para>
    /// </summary>
    internal class PlanTaskSubResConfig : EntityConfig<PlanTaskSubRes>
    {
        /// <summary>
        /// 配置元数据
        /// </summary>
        protected override void ConfigMeta()
        {
            Meta.MapTable("APS_PLAN_TASK_SR").MapAllProperties(); //设置实体数据库表
            Meta.DisablePhantoms();                       //禁用幻影功能
            Meta.DisableDataSync();                       //禁用数据同步功能

            Meta.Property(PlanTaskSubRes.PlanTaskIdProperty).ColumnMeta.HasIndex(); //创建普通索引
        }
    }
}
