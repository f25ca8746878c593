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
        /// Same eviction policy as transfer rules: insert and delete drop the cached plan, and
        /// updates do not.
        /// </summary>
        protected override void Invoke(SamplingPlan entity, EntitySubmittedEventArgs e)
        {
            if (e.Action == SubmitAction.Delete || e.Action == SubmitAction.Insert)
            {
                EntityCacheHelper.DeleteCacheEntity<SamplingPlan>(entity.Id);
            }
        }
    }
}
