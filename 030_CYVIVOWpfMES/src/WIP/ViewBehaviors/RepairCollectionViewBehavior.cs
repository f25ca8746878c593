/*
 * Detail-view behavior for repair collection records that shows only the tab page matching the
 * record's operation and keeps it in step as the operation changes. On attach it adds two handlers
 * to the view's current-item change. One sets command and page visibility straight away and hooks
 * RewkWml_PropertyChanged. The other hooks VM_PropertyChanged, removing it first. When
 * RepairCollectionOperate changes, SetPageVisible works out again which tabs of the layout's
 * DXTabControl are visible and selects the first one shown.
 */
using DevExpress.Xpf.Core;
using CYVIVO.MES.WIP.RepairCollections;
using CYVIVO.Wpf.MES.WIP;
using CYVIVO.Wpf.MES.WIP.RepairCollections;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Animation;


namespace CYVIVO.Wpf.MES.WIP.ViewBehaviors
{
    public class RepairCollectionViewBehavior : ViewBehavior
    {
        /// <summary>
        /// Called when [attach].
        /// </summary>
        protected override void OnAttach()
        {
            View.CurrentChanged += (o, e) =>
            {
                var current = View.Current as RepairCollectionViewModel;
                // A current item that is not a repair collection, including null, leaves
                // visibility unchanged.
                if (current == null) return;
                SetCommandVisible(current);
                SetPageVisible(current);
                current.PropertyChanged += RewkWml_PropertyChanged;
            };
            View.CurrentChanged += View_CurrentChanged;
        }

        private void View_CurrentChanged(object sender, EventArgs e)
        {
            var current = View.Current as RepairCollectionViewModel;
            if (current != null)
            {
                // Removing the handler before adding it keeps at most one VM_PropertyChanged
                // subscription on a model that becomes current again.
                current.PropertyChanged -= VM_PropertyChanged;
                current.PropertyChanged += VM_PropertyChanged;
            }
        }

        private void RewkWml_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "RepairCollectionOperate")
            {
                var current = sender as RepairCollectionViewModel;
                SetCommandVisible(current);
            }
        }
        private void SetCommandVisible(RepairCollectionViewModel rewkWml)
        {
            var c = rewkWml.RepairCollectionOperate;
        }

        private void VM_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == RepairCollectionViewModel.RepairCollectionOperateProperty.Name)
            {
                // The cast assumes the behavior is attached to a DetailLogicalView. The current
                // item is read again from the view rather than taken from sender.
                var view = View as DetailLogicalView;
                var current = view.Current as RepairCollectionViewModel;
                SetPageVisible(current);
            }
        }


        /// <summary>
        /// Unbound shows only the unbind tab and Binding shows only the binding-record tab. Any
        /// other operation leaves the list empty, so every tab is collapsed. Tabs are matched by
        /// exact header text.
        /// </summary>
        private void SetPageVisible(RepairCollectionViewModel current)
        {
            var detailView = View as DetailLogicalView;

            List<string> visibleTabItems = new List<string>();
            if (current.RepairCollectionOperate == CYVIVO.MES.WIP.RepairCollections.RepairCollectionOperate.Unbound)
            {
                visibleTabItems.Add("关键件解绑");
            }
            else if (current.RepairCollectionOperate == CYVIVO.MES.WIP.RepairCollections.RepairCollectionOperate.Binding)
            {
                visibleTabItems.Add("关键件绑定采集记录");
            }
            var dXTabControl = detailView.LayoutControl.GetLogicalChild<DevExpress.Xpf.Core.DXTabControl>();
            var dXTabItems = dXTabControl.Items;
            // 隐藏FormLayout中，tabbar的TabItem
            List<DevExpress.Xpf.Core.DXTabItem> tabHideList = new List<DevExpress.Xpf.Core.DXTabItem>();

            for (int i = 0; i < dXTabItems.Count; i++)
            {
                var item = dXTabItems[i] as DevExpress.Xpf.Core.DXTabItem;

                // Example: with Binding, the tab headed 关键件绑定采集记录 stays visible and every other
                // header is collapsed.
                if (!visibleTabItems.Contains(item.Header.ToString()))
                {
                    item.Visibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    item.Visibility = System.Windows.Visibility.Visible;
                }
            }

            // 使用FirstOrDefault方法获取第一个可见项，如果没有找到则返回null 
            DXTabItem firstVisibleItem = dXTabControl.Items.Cast<DXTabItem>().FirstOrDefault(item => item.Visibility == System.Windows.Visibility.Visible);
            // When no tab is visible, the current selection is left as it was.
            if (firstVisibleItem != null)
            {
                // 使用SelectedItem属性选中符合条件的项
                dXTabControl.SelectedItem = firstVisibleItem;
            }
        }
    }
}
