using CYVIVO.Domain;
using CYVIVO.Core.Caches;
using System.ComponentModel;

namespace CYVIVO.QMS.Standards
{
    /// <summary>
    /// 物料检验标准保存后更新缓存
    /// </summary>
    [DisplayName("物料检验标准保存后更新缓存")]
    [Description("物料检验标准保存后更新缓存")]
    internal class ItemInspectionStandardOnSubmited : OnSubmitted<ItemInspectionStandard>
    {
        protected override void Invoke(ItemInspectionStandard entity, EntitySubmittedEventArgs e)
        {
            // Insert, update and delete clear the cache, so the next read loads the saved item
            // standard again.
            if (e.Action == SubmitAction.Update || e.Action == SubmitAction.Insert || e.Action == SubmitAction.Delete)
            {
                EntityCacheHelper.DeleteCacheEntity<ItemInspectionStandard>(entity.Id);
            }
        }
    }
}
