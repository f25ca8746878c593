/*
 * List-view command that marks the selected BOM program rows as confirmed. CanExecute enables it
 * only when something is selected and none of the selected BOM rows is confirmed yet. Execute
 * sends the rows to ProgramfileController first. It then sets each row's status and flags locally,
 * so the grid shows the change without reloading. Finally it adds the red-text conditions keyed on
 * IsHighlightRed again and shows a success message.
 */
using CYVIVO.MES.Programfiles.ViewModels;
using CYVIVO.Wpf.MES.TaskManagement.Reports.CheckProgramViewModels.Behaviors;
using CYVIVO.Services;
using System.Linq;
using DevExpress.Xpf.Grid;
using System.Windows.Media;
using CYVIVO.MES.Programfiles;
using System.Windows.Forms;


namespace CYVIVO.Wpf.MES.TaskManagement.Reports.CheckProgramViewModels.Commands
{
    [Command(ImageName = "Checkmark", Label = "确认程序", ToolTip = "确认程序", GroupType = CommandGroupType.Data)]
    public class ConfirmProgramCommand : Wpf.Command.ListViewCommand
    {
        public override bool CanExecute(ListLogicalView view)
        {
            // 获取所有选中的 CheckProgramBomViewModel
            var selectedItems = view.SelectedEntities
                .OfType<CheckProgramBomViewModel>()
                .ToList();

            // 确认 判断视图中是否有满足条件的行
            if (view.SelectedEntities.Count > 0 && selectedItems.All(p => p.IsConfirm == false))
            {
                return true;
            }
            return false;
        }

        public override void Execute(ListLogicalView view)
        {
            // 获取所有选中的 CheckProgramBomViewModel
            var selectedItems = view.SelectedEntities
                .OfType<CheckProgramBomViewModel>()
                .ToList();

            // Returns early when no BOM rows are selected, so the controller is not called with an
            // empty list.
            if (!selectedItems.Any()) return;
            //调用controller
            var service = AppRuntime.Service.Resolve<ProgramfileController>();
            // The local flags change only after this call returns. If it throws, the rows keep
            // their old status and highlight.
            service.ConfirmProgram(selectedItems);
            foreach (var selectedItem in selectedItems)
            {
                selectedItem.ConfirmStatus = ConfirmStatus.Confirm;
                // Clearing IsHighlightRed stops the red-text conditions from matching these rows,
                // so their cells go back to normal colour.
                selectedItem.IsHighlightRed = false;
                selectedItem.IsConfirm=true;
            }
            // Same five column conditions as ProgramBomColorBehaviors, built by this class's own
            // copy of SetFormatCondition.
            var tableView = ((GridControl)view.Control).View as TableView;
            var conditionItemCode = SetFormatCondition("ItemCode");
            var conditionItemName = SetFormatCondition("ItemName");
            var conditionSpecificationModel = SetFormatCondition("SpecificationModel");
            var conditionProgramfileName = SetFormatCondition("ProgramfileName");
            var conditionConfirmStatus = SetFormatCondition("ConfirmStatus");
            tableView.FormatConditions.Add(conditionItemCode);
            tableView.FormatConditions.Add(conditionItemName);
            tableView.FormatConditions.Add(conditionSpecificationModel);
            tableView.FormatConditions.Add(conditionProgramfileName);
            tableView.FormatConditions.Add(conditionConfirmStatus);
            ClientRuntime.MessageService.ShowInstantMessage("确认成功".L10N(), "操作提示".L10N());
        }

        /// <summary>
        /// 设置红色字体
        /// </summary>
        /// <param name="fieldName">字段名</param>
        private FormatCondition SetFormatCondition(string fieldName)
        {
            // Matches only cells whose row has IsHighlightRed true and turns their text red,
            // leaving the rest of the row unchanged.
            var condition = new FormatCondition                
            {
                FieldName = fieldName,
                ValueRule = DevExpress.Xpf.Core.ConditionalFormatting.ConditionRule.Expression,
                Expression = "[IsHighlightRed] == true",
                ApplyToRow = false,
                Format = new DevExpress.Xpf.Core.ConditionalFormatting.Format
                {
                    Foreground = Brushes.Red
                }
            };
            return condition;
        }
    }
}
