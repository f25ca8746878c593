/*
 * After a new batch program is inserted, creates its default detail rows through the program
 * controller and saves them. It does nothing when the program already has details or is flagged
 * IsInit.
 */
using CYVIVO.Domain;
using System.ComponentModel;

namespace CYVIVO.WMS
{
    /// <summary>
    /// 添加缺省十二条物料批次方案明细
    /// </summary>
    [DisplayName("新增物料批次方案后插入指定十二条条明细")]
    [Description("新增物料批次方案后插入指定十二条条明细")]
    public class ItemBatchProgramSubmitted : OnSubmitted<ItemBatchProgram>
    {
        protected override void Invoke(ItemBatchProgram entity, EntitySubmittedEventArgs e)
        {
            // The && binds tighter than ||, so the handler skips any non-insert action, any
            // initial-data program, and any program whose detail list is non-null and non-empty.
            if (e.Action != SubmitAction.Insert || entity.IsInit || entity.ItemBatchProgramDetailList != null && entity.ItemBatchProgramDetailList.Count > 0)
                return;
            var controller = AppRuntime.Service.Resolve<ItemBatchProgramController>();
            var list = controller.CreateDefaultProgramDetail(entity.Id);
            RepositoryFactory.Save(list);
        }
    }
}
