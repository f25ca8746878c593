/*
 * Wires a return-material form so that some fields show or hide depending on the chosen
 * transaction. On attach, it finds the lookup whose automation name is 退料类型 and subscribes to its
 * selection change. Each change then shows or collapses four fields, matched by automation name,
 * according to the selected Transaction's Name.
 */
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.LayoutControl;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Wpf.Controls;
using System.Windows;
using System.Windows.Automation;

namespace CYVIVO.Wpf.MES.WIP.RepairCollections.Behavoirs
{
    public class RepairRetBehavoir : ViewBehavior
    {

        /// <summary>
        /// This looks for a FormPanel inside the view's LayoutControl and hooks only the first
        /// child named 退料类型. The return ends the search once that handler is attached.
        /// </summary>
        protected override void OnAttach()
        {
            var layoutControl = View.Control as LayoutControl;
            var formPanel = layoutControl.GetLogicalChild<FormPanel>();
            foreach (FrameworkElement item in formPanel.Children)
            {
                var currentName = AutomationProperties.GetName(item);
                if (currentName == "退料类型")
                {
                    var combo = item as PagingLookUpControl;
                    combo.SelectedIndexChanged += C_SelectedIndexChanged;
                    return;
                }
            }

        }

        /// <summary>
        /// The handler walks every child of the enclosing FormPanel. For 作业不良退料 it hides 退料仓库 and
        /// shows 补料原因, 责任部门 and 责任人. For 良品退料 it does the reverse. Any other transaction name hides
        /// all four fields.
        /// </summary>
        private void C_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            var control = sender as PagingLookUpControl;
            var transaction = control.SelectedItem as Transaction;
            // When the selection is cleared, the fields keep their current visibility and the
            // event is not marked handled.
            if (transaction == null) return;
            var formPanel = control.GetLogicalParent<FormPanel>();
            foreach (FrameworkElement item in formPanel.Children)
            {
                var currentName = AutomationProperties.GetName(item);
                if (transaction.Name == "作业不良退料")
                {
                    if (currentName == "退料仓库")
                    {
                        SetVisibility(item, false);
                    }
                    if (currentName == "补料原因")
                    {
                        SetVisibility(item, true);
                    }
                    if (currentName == "责任部门")
                    {
                        SetVisibility(item, true);
                    }
                    if (currentName == "责任人")
                    {
                        SetVisibility(item, true);
                    }

                }
                else if (transaction.Name == "良品退料")
                {
                    if (currentName == "退料仓库")
                    {
                        SetVisibility(item, true);
                    }
                    if (currentName == "补料原因")
                    {
                        SetVisibility(item, false);
                    }
                    if (currentName == "责任部门")
                    {
                        SetVisibility(item, false);
                    }
                    if (currentName == "责任人")
                    {
                        SetVisibility(item, false);
                    }
                }
                else
                {
                    if (currentName == "退料仓库")
                    {
                        SetVisibility(item, false);
                    }
                    if (currentName == "补料原因")
                    {
                        SetVisibility(item, false);
                    }
                    if (currentName == "责任部门")
                    {
                        SetVisibility(item, false);
                    }
                    if (currentName == "责任人")
                    {
                        SetVisibility(item, false);
                    }
                }

            }
            // Marking the routed event handled stops it from bubbling to outer elements.
            e.Handled = true;
        }

        /// <summary>
        /// Collapsed removes the field from layout, so the form closes up around it instead of
        /// leaving a blank gap.
        /// </summary>
        private void SetVisibility(FrameworkElement element,bool visibility)
        {
            var control = element as PagingLookUpControl;
            control.Visibility = visibility ? Visibility.Visible : Visibility.Collapsed;
        }
    }

}
