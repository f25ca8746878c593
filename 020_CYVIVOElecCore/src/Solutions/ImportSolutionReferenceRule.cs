/*
 * Deletion rule that blocks removing a FeedingListImportSolution while a WipResourceEquipment
 * still references it through ProImportSolutionId.
 */
using System.ComponentModel;
using CYVIVO.Core;
using CYVIVO.CSM;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Elec.Core.WipResources;

namespace CYVIVO.Elec.Core.Solutions
{
    /// <summary>
    /// 类描述：【完成】料站表导入方案删除规则
    /// 详细描述：已关联[生产资源设备]的料站表导入方案不能删除
    /// 最后修改时间 2019-01-16
    /// </summary>
    [DisplayName("料站表导入方案删除规则")]
    [Description("关联料站表导入方案不能删除")]
    public class ImportSolutionReferenceRule : NoReferencedRule<FeedingListImportSolution>
    {
        public ImportSolutionReferenceRule()
        {
            // ProImportSolutionIdProperty is the property that is checked for references to the
            // scheme being deleted.
            this.Properties.Add(WipResourceEquipment.ProImportSolutionIdProperty);
            this.MessageBuilder = (o, e) =>
            {
                var dep = o as FeedingListImportSolution;
                // The rejected object is cast to FeedingListImportSolution, and its Name is
                // inserted into the localized message.
                return "料站表导入方案[{0}]已关联生产资源设备，不允许删除".L10nFormat(dep.Name);
            };

        }
    }
}
