/*
 * Code-behind for a work-order assignment view that moves work orders between an available list
 * and a selected list, both held by the AppointTaskViewModel set as DataContext. Each button
 * handler takes the item highlighted in its list box and adds it to or removes it from
 * SelWorkOrderItems. It then asks the view model to lay out the selected list again and to reload
 * the available work orders.
 */
using CYVIVO.Domain.Validation;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using CYVIVO.MetaModel;
using CYVIVO.Wpf.MES.ProductionNotes.MainUIs.ViewModels;
using CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs;
using CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs.ViewModels;
using CYVIVO.Wpf.MES.ProductionNotes.MainUIs;
using System;

namespace CYVIVO.Wpf.MES.ProductionNotes.AppointTasks {
    /// <summary>
    /// AppointTaskForm.xaml 的交互逻辑
    /// </summary>
    public partial class AppointTaskForm : UserControl {
        public AppointTaskForm() {
            InitializeComponent();
        }

        private void btnWo_Click(object sender, RoutedEventArgs e) {
            var viewModel = this.DataContext as AppointTaskViewModel;
            if (viewModel == null) {
                throw new ValidationException("数据异常，请重新打开页面。".L10N());
            }

            var workOrder = this.lbxWo.SelectedItem as AppointWoViewModel;
            if (workOrder != null) {
                viewModel.SelWorkOrderItems.Add(workOrder);

                viewModel.RefreshSelListLayout();

                // isFirstTen is true only when the available list held exactly one item before
                // this reload. With 1 item it passes true; with 5 items it passes false.
                var isFirstTen = viewModel.WorkOrderItems.Count == 1;
                viewModel.GetWorkOrderItems(isFirstTen);
            }
        }

        private void btnSelectedWo_Click(object sender, RoutedEventArgs e) {
            var viewModel = this.DataContext as AppointTaskViewModel;
            if (viewModel == null) {
                throw new ValidationException("数据异常，请重新打开页面。".L10N());
            }

            var workOrder = this.lbxSelectedWo.SelectedItem as AppointWoViewModel;
            if (workOrder != null) {
               
                viewModel.SelWorkOrderItems.Remove(workOrder);

                viewModel.RefreshSelListLayout();

                // Removing always reloads with false, whatever the size of the available list.
                viewModel.GetWorkOrderItems(false);
            }
        }  

    }
}
