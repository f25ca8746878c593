using CYVIVO.Core.Caches;
using CYVIVO.Domain;
using System.ComponentModel;

namespace CYVIVO.QMS.SamplingPlans
{
    /// <summary>
    /// 转移规则保存后更新缓存
    /// </summary>
    [DisplayName("转移规则保存后更新缓存")]
    [Description("转移规则保存后更新缓存")]
    class TransferRuleOnSubmited : OnSubmitted<TransferRule>
    {
        /// <summary>
        /// The cached rule is evicted only on insert and delete; an update leaves any cached copy
        /// in place.
        /// </summary>
        protected override void Invoke(TransferRule entity, EntitySubmittedEventArgs e)
        {
            if (e.Action == SubmitAction.Delete || e.Action == SubmitAction.Insert)
            {
                EntityCacheHelper.DeleteCacheEntity<TransferRule>(entity.Id);
            }
        }
    }
}
