/*
 * Links the current user row to an employee chosen from a popup list. GenerateSelectionUI builds a
 * read-only employee list with its command bar hidden and runs its query. PopupSelectionWindow
 * shows that list as a dialog: double-clicking closes it with result 0, and the Closing handler
 * then calls Complete to link the chosen employee. The user list reloads when the dialog returns
 * 0.
 */
using CYVIVO.View.Workbench;
using CYVIVO.Common.Employees;
using CYVIVO.MetaModel;
using CYVIVO.MetaModel.View;
using CYVIVO.Rbac.Users;
using CYVIVO.Wpf.Command;
using System;

namespace CYVIVO.Wpf.Rbac.Users.Commands
{
    /// <summary>
    /// 关联员工
    /// </summary>
    [Command(ImageName = "LinkVariant", Label = "关联员工", ToolTip = "当前行用户关联员工", GroupType = CommandGroupType.Import, Hierarchy = "关联员工")]
    public class LinkEmployeeCommand : ListViewCommand
    {
        public override bool CanExecute(ListLogicalView view)
        {
            // The command is unavailable with no current row or with unsaved changes in the list,
            // and also when the user already has an EmployeeId.
            if (view.Current == null || view.Data.IsDirty) return false;
            User user = view.Current.CastTo<User>();
            return !user.EmployeeId.HasValue;
        }

        public override void Execute(ListLogicalView view)
        {
            var ui = GenerateSelectionUI();
            var result = this.PopupSelectionWindow(ui, view.Current.CastTo<User>());
            if(result == 0)
            {
                view.DataLoader.ReloadDataAsync();
            }
            
        }
        protected ControlResult GenerateSelectionUI()
        {
            var ui = new SearchTemplate()
            {
                EntityType = typeof(Employee),
                ViewGroup = "ListView",

            }.CreateUI();

            var listView = ui.MainView as ListLogicalView;
            // Hiding the command bar leaves the dialog with nothing but selection.
            if (listView.CommandsContainer != null)
            {
                listView.CommandsContainer.Visibility = System.Windows.Visibility.Collapsed;
            }
            listView.IsReadOnly = ReadOnlyStatus.ReadOnly;

            var queryView = ui.MainView.QueryView;
            if (queryView != null)
            {
                // Runs the query up front so the employee list is filled when the dialog opens.
                queryView.TryExecuteQuery();
            }
            return ui;
        }

        /// <summary>
        /// Returns the dialog's result code. Execute treats 0 as a successful link.
        /// </summary>
        protected int PopupSelectionWindow(ControlResult ui, User currentUser)
        {
            return ClientRuntime.Workbench.ShowDialog(ui, w =>
            {
                w.Title = this.Meta.Label.L10N();
                var listView = ui.MainView as ListLogicalView;
                // A double-click closes the dialog with result 0, which the Closing handler treats
                // as a confirmed choice.
                listView.Control.MouseDoubleClick += (o, e) => { w.Close(0); };

                w.Closing += (s, e) =>
                {
                    // The link is attempted only for result 0 with at least one selected row. Any
                    // other close just dismisses the dialog.
                    if (w.Result == 0 && listView.SelectedEntities.Count > 0)
                    {
                        try
                        {
                            this.Complete(listView, currentUser);
                        }
                        catch (Exception ex)
                        {
                            ex.Alert();
                            // When linking fails, the error is shown and the close is cancelled,
                            // so the operator can pick another employee.
                            e.Cancel = true;
                        }
                    }
                };
            });
        }

        protected void Complete(LogicalView view, User currentUser)
        {
            // Uses the employee list's current row, not its selection set.
            Employee employee = view.Current as Employee;
            AppRuntime.Service.Resolve<UserController>().LinkEmployee(currentUser.Id, employee.Id);
        
            // This reloads the employee list in the dialog; Execute reloads the user list
            // afterwards.
            view.DataLoader.ReloadDataAsync();
        }

    }

}
