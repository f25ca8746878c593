/*
 * Declares the duplicate check for work-order process BOM rows. A row is checked on its work
 * order, item, routing process and work step, and the error message names the row's item and
 * process.
 */
using CYVIVO.Core.Items;
using CYVIVO.Core.Processs;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.MES.WorkOrders
{
    /// <summary>
    /// 工序BOM验证规则
    /// </summary>
    [System.ComponentModel.DisplayName(@"工序BOM验证规则")]
    [System.ComponentModel.Description(@"工序BOM的物料 和 工序 不能重复")]
    public class WorkOrderProcessBomNotDuplicateRule : NotDuplicateRule<WorkOrderProcessBom>
    {
        public WorkOrderProcessBomNotDuplicateRule()
        {
            Properties.Add(WorkOrderProcessBom.WorkOrderIdProperty);
            Properties.Add(WorkOrderProcessBom.ItemIdProperty);
            Properties.Add(WorkOrderProcessBom.RoutingProcessIdProperty);
            Properties.Add(WorkOrderProcessBom.WorkStepIdProperty);
            MessageBuilder = p =>
            {
                var bom = p as WorkOrderProcessBom;
                // The message reads the Item and Process references of the row that broke the
                // rule; {0} is filled with the item name and {1} with the process name.
                return @"工序BOM的物料{0} 和 工序{1} 不能重复".L10nFormat(bom.Item.Name, bom.Process.Name);
            };
        }
    }
}
