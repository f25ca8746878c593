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
        /// The cached rule is evicted on insert, update and delete.
        /// </summary>
        protected override void Invoke(TransferRule entity, EntitySubmittedEventArgs e)
        {
            if (e.Action == SubmitAction.Delete || e.Action == SubmitAction.Insert || e.Action == SubmitAction.Update)
            {
                EntityCacheHelper.DeleteCacheEntity<TransferRule>(entity.Id);
            }
        }
    }
}
