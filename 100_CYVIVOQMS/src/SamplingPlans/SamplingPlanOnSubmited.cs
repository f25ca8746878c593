using CYVIVO.Core.Caches;
using CYVIVO.Domain;
using System.ComponentModel;

namespace CYVIVO.QMS.SamplingPlans
{
    /// <summary>
    /// 抽样方案保存后更新缓存
    /// </summary>
    [DisplayName("抽样方案保存后更新缓存")]
    [Description("抽样方案保存后更新缓存")]
    class SamplingPlanOnSubmited : OnSubmitted<SamplingPlan>
    {
        /// <summary>
        /// Insert, update and delete all drop the cached plan.
        /// </summary>
        protected override void Invoke(SamplingPlan entity, EntitySubmittedEventArgs e)
        {
            if (e.Action == SubmitAction.Delete || e.Action == SubmitAction.Insert || e.Action == SubmitAction.Update)
            {
                EntityCacheHelper.DeleteCacheEntity<SamplingPlan>(entity.Id);
            }
        }
    }
}
