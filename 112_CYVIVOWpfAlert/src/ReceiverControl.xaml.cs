/*
 * User control that edits a Pusher's receivers. A tree lists employee groups with their employees,
 * then employees without a group, and a grid shows the pusher's ReceiverList. Add copies the
 * selected tree node into that list as a Receiver, and Remove deletes the grid's selected row. The
 * list is bound only when the control loads, and both handlers change the pusher's own list
 * directly.
 */
using CYVIVO.Alert;
using CYVIVO.Common.Employees;
using CYVIVO.Domain;
using CYVIVO.Wpf.Windows;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace CYVIVO.Wpf.Alert
{
    public partial class ReceiverControl : UserControl
    {
        private Pusher Pusher { get; set; }
        public EntityList<Receiver> Receivers { get; set; }
        public ReceiverControl(Pusher pusher)
        {

            InitializeComponent();
            Pusher = pusher;
            // Receivers stays unset until Loaded runs, so the grid and the add and remove handlers
            // depend on this event.
            this.Loaded += ReceiverControl_Loaded;
            InitEmployeeTree();
        }

        private void ReceiverControl_Loaded(object sender, RoutedEventArgs e)
        {
            Receivers = Pusher.ReceiverList;
            grid_Receiver.DataContext = Receivers;
        }

        private void InitEmployeeTree()
        {
            var employees = AppRuntime.Service.Resolve<EmployeeController>().GetEmplotees();
            var groups = AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeGroups();
            EntityList<EmployeeTreeInfo> treeInfoList = new EntityList<EmployeeTreeInfo>();
            // fieldId gives every node a unique id in build order, and children point to their
            // group through ParentFieldId. For example, group 0 with two employees gives ids 1 and
            // 2, and the next group gets 3.
            int fieldId = 0;
            foreach (var group in groups)
            {
                var treeRootInfo = new EmployeeTreeInfo()
                {
                    Icon = "Folder",
                    Name = group.Name,
                    Data = group,
                    ReceiverType = ReceiverType.用户组,
                    CurrentFieldId = fieldId++
                };
                treeInfoList.Add(treeRootInfo);
                employees.Where(p => p.EmployeeGroupId == group.Id).ForEach(o =>
                {
                    EmployeeTreeInfo child = new EmployeeTreeInfo
                    {
                        Icon = "Page",
                        Name = o.Name,
                        Data = o,
                        ReceiverType = ReceiverType.用户,
                        ParentFieldId = treeRootInfo.CurrentFieldId,
                        CurrentFieldId = fieldId++
                    };
                    treeInfoList.Add(child);

                });
            }
            // Employees with no group become root nodes with no parent id, placed after all
            // groups.
            employees.Where(p => p.EmployeeGroupId == null).ForEach(o =>
            {
                EmployeeTreeInfo child = new EmployeeTreeInfo
                {
                    Icon = "Page",
                    Name = o.Name,
                    Data = o,
                    ReceiverType = ReceiverType.用户,
                    CurrentFieldId = fieldId++
                };
                treeInfoList.Add(child);

            });
            EmployeeTree.ItemsSource = treeInfoList;
        }
        /// <summary>
        /// The employee or group selected in the tree becomes a receiver; one already in the list
        /// is not added twice.
        /// </summary>
        private void Btn_Add_Click(object sender, RoutedEventArgs e)
        {
            var node = EmployeeTree.SelectedItem as EmployeeTreeInfo;
            if (node?.Data == null) return;
            // The id is stored as a double to match ReceiverId. The duplicate check compares type
            // and id together, so the same id may appear once as a user and once as a group.
            var id = System.Convert.ToDouble(node.Data.Id);
            if (Receivers.Any(p => p.ReceiverType == node.ReceiverType && p.ReceiverId == id)) return;
            Receivers.Add(new Receiver
            {
                ReceiverId = id,
                ReceiverName = node.Name,
                ReceiverCode = (node.Data as Employee)?.Code ?? (node.Data as EmployeeGroup)?.Code,
                ReceiverType = node.ReceiverType
            });
        }

        private void Btn_Remove_Click(object sender, RoutedEventArgs e)
        {
            // With no row selected, Remove does nothing.
            if(grid_Receiver.SelectedItem != null)
            {
                Receivers.Remove(grid_Receiver.SelectedItem as Receiver);
            }
        }
    }
}
