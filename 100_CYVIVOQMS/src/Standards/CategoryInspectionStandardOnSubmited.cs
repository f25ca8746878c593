using CYVIVO.Domain;
using CYVIVO.Core.Caches;
using System.ComponentModel;

namespace CYVIVO.QMS.Standards
{
    /// <summary>
    /// 分类检验标准保存后更新缓存
    /// </summary>
    [DisplayName("分类检验标准保存后更新缓存")]
    [Description("分类检验标准保存后更新缓存")]
    internal class CategoryInspectionStandardOnSubmited : OnSubmitted<CategoryInspectionStandard>
    {
        protected override void Invoke(CategoryInspectionStandard entity, EntitySubmittedEventArgs e)
        {
            // Insert, update and delete clear the cache, so the next read of this category standard
            // reloads the saved row.
            if (e.Action == SubmitAction.Update || e.Action == SubmitAction.Insert || e.Action == SubmitAction.Delete)
            {
                EntityCacheHelper.DeleteCacheEntity<CategoryInspectionStandard>(entity.Id);
            }
        }
    }
}
