using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;

namespace CYVIVO.APS.Scheduling.PlanTasks
{
    /// <summary>
    /// 测试使用-PlanTaskPlanAssistVM实体配置
    /// </summary>
    internal class TestTaskPlanViewModelEntityConfig : EntityConfig<TestTaskPlanViewModel>
    {
        /// <summary>
        /// 配置元数据
        /// </summary>
        protected override void ConfigMeta()
        {
            // 映射到数据表
            this.Meta.MapTable("APS_TEST_PLAN_VM").MapAllProperties();
            // 禁止幻影功能
            this.Meta.DisablePhantoms();
            // 禁止数据订阅，提高性能。如果实体经常批量修改数据，建议禁止数据订阅提高性能。
            this.Meta.DisableDataSync();
        }
    }
}
