/*
 * A panel that lists the view model's WipKeyItems. Each item has a button, and clicking it toggles
 * that item's unbind mark, but only while the view model is in Unbound mode. The clicked item is
 * read from the button's Tag, so the item template has to put a LoadItemLog there.
 */
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using CYVIVO.Common;
using CYVIVO.Common.Catalogs;
using CYVIVO.Common.Resources;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Inventory.Transactions;
using CYVIVO.LES;
using CYVIVO.LES.RetreatItemManage;
using CYVIVO.MES;
using CYVIVO.MES.WIP.RepairCollections;
using CYVIVO.Resources.WipResources;
using CYVIVO.Wpf.Common;
using CYVIVO.Wpf.Common.Prints;
using CYVIVO.Wpf.MES.WIP.RepairCollections;
using CYVIVO.Wpf.MES.WIP.RepairCollections.Behavoirs;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace CYVIVO.Wpf.MES.WIP.RepairCollections
{
    /// <summary>
    /// RepairCollectionKeyItemControl.xaml 的交互逻辑
    /// </summary>
    public partial class RepairCollectionKeyItemControl : UserControl
    {
        private RepairCollectionViewModel _model;
        public RepairCollectionKeyItemControl(RepairCollectionViewModel model)
        {
            InitializeComponent();

            this.ctlKeyItem.ItemsSource = model.WipKeyItems;
            // The reference is kept so the click handler can check the current operation mode at
            // click time, not at construction.
            this._model = model;
        }

        private void BtnKeyItem_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // In any other mode a click does nothing, so items can only be marked for unbinding
            // during an unbind operation.
            if (_model.RepairCollectionOperate == RepairCollectionOperate.Unbound)
            {
                var btn = sender as SimpleButton;
                var item = btn.Tag as CYVIVO.MES.LoadItems.LoadItemLog;

                // This flips the flag: a marked item becomes unmarked and an unmarked one becomes
                // marked, so a second click undoes the first.
                if (item.IsUnbound)
                    item.IsUnbound = false;
                else
                    item.IsUnbound = true;
            }
        }
    }
}
