/*
 * Colours BOM grid cells red while their row's IsHighlightRed flag is true. When attached to a
 * list view, OnAttach gets the DevExpress TableView behind the grid control and adds one
 * expression-based format condition for each of five columns. SetFormatCondition builds each
 * condition, and it changes only the text colour of that column's cell, not the whole row. The
 * confirm and download commands add the same conditions after they clear IsHighlightRed on the
 * rows they handle.
 */
using DevExpress.Xpf.Grid;
using CYVIVO.MES.Programfiles.ViewModels;
using System.Windows;
using System.Windows.Media;
using CYVIVO.Wpf.MES.TaskManagement.Reports.CheckProgramViewModels.Commands;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports.CheckProgramViewModels.Behaviors
{
    public class ProgramBomColorBehaviors : Wpf.ViewBehavior
    {
        protected override void OnAttach()
        {
            // Only list logical views are handled, so any other view type is left without red
            // highlighting.
            if (!(View is Wpf.ListLogicalView)) return;
            var listView = View as Wpf.ListLogicalView;
           
            
            // The list control must be a GridControl whose view is a TableView, or the cast or the
            // later Add calls fail.
            TableView tableView = ((GridControl)listView.Control).View as TableView;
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

        }

        /// <summary>
        /// 设置红色字体
        /// </summary>
        /// <param name="fieldName">字段名</param>
        private FormatCondition SetFormatCondition(string fieldName)
        {
            // The expression is checked for each row, so a cell is red only while that row's
            // IsHighlightRed is true. ApplyToRow false keeps the red text in the named field's
            // column.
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
