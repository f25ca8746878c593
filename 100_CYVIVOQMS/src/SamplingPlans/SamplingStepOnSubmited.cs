using CYVIVO.Core.Caches;
using CYVIVO.Domain;
using System.ComponentModel;

namespace CYVIVO.QMS.SamplingPlans
{
    /// <summary>
    /// 抽样过程保存后更新缓存
    /// </summary>
    [DisplayName("抽样过程保存后更新缓存")]
    [Description("抽样过程保存后更新缓存")]
    class SamplingStepOnSubmited : OnSubmitted<SamplingStep>
    {
        /// <summary>
        /// Sampling steps follow the same policy: insert, update and delete evict the cached entry.
        /// </summary>
        protected override void Invoke(SamplingStep entity, EntitySubmittedEventArgs e)
        {
            if (e.Action == SubmitAction.Delete || e.Action == SubmitAction.Insert || e.Action == SubmitAction.Update)
            {
                EntityCacheHelper.DeleteCacheEntity<SamplingStep>(entity.Id);
            }
        }
    }
}
