/*
 * Shows or hides the tabs of the repair detail view to match the view model's scan mode. When the
 * view's current object changes, the behavior subscribes to that view model's property changes.
 * Each later ScanMode change collapses every tab whose header is not listed for that mode and then
 * selects the first tab left visible.
 */
using DevExpress.Xpf.Core;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.WorkOrders;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace CYVIVO.Wpf.MES.WIP.Repairs.Behaviors
{
    public class EvtatroRepairBehavior : ViewBehavior
    {
        protected override void OnAttach()
        {
            base.View.CurrentChanged += View_CurrentChanged;
        }

        private void View_CurrentChanged(object sender, EventArgs e)
        {
            var vm = base.View.Current as EvtatroRepairViewModel;
            if (vm != null)
            {
                // Removing the handler before adding it keeps a repeated CurrentChanged for the
                // same view model from attaching it twice, which would run the tab update twice
                // per change.
                vm.PropertyChanged -= VM_PropertyChanged;
                vm.PropertyChanged += VM_PropertyChanged;
            }
        }

        private void VM_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == EvtatroRepairViewModel.ScanModeProperty.Name)
            {
                DetailLogicalView view = base.View as DetailLogicalView;
                EvtatroRepairViewModel model = view.Current as EvtatroRepairViewModel;
                var showNames = new List<String>();
                // SelectWorkStation shows only the replacement-record tab. Every other mode shows
                // the repair record, repair task and repair serial-number tabs.
                if(model.ScanMode == EvtatroRepairScanMode.SelectWorkStation)
                {
                    showNames.Add("置换记录");
                }
                else
                {
                    showNames.Add("维修记录");
                    showNames.Add("维修任务");
                    showNames.Add("维修序列号");
                }

                DXTabControl tabControl = view.LayoutControl.GetLogicalChild<DXTabControl>();
                var tabs = tabControl.Items;
                for (int i = 0; i < tabs.Count; i++)
                {
                    DXTabItem item = tabs[i] as DXTabItem;
                    // Matching compares the header text exactly, so a tab whose header differs in
                    // any way is hidden in every mode.
                    if (!showNames.Contains(item.Header.ToString()))
                    {
                        item.Visibility = Visibility.Collapsed;
                    }else
                    {
                        item.Visibility = Visibility.Visible;

                    }
                }
                //获取第一个可见的
                DXTabItem firstTab = tabControl.Items.Cast<DXTabItem>().FirstOrDefault(item => item.Visibility == Visibility.Visible);
                // If no header matched, every tab is collapsed and the selection is left
                // unchanged.
                if(firstTab!=null)
                {
                    tabControl.SelectedItem = firstTab;
                }
             }
        }
    }
}
