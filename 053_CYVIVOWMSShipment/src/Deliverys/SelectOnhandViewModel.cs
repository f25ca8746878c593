/*
 * Row type for picking on-hand stock, queried through SelectOnhandDnCritreia and built on
 * BaseSelectViewModel, with its own VolumeNo slot declared using new.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.Packages.Packages;
using CYVIVO.Items.Items;
using CYVIVO.Warehouses.Warehouses;
using CYVIVO.Inventory.Onhands;

namespace CYVIVO.WMS.Shipment.Deliverys
{
    /// <summary>
    /// 选择库存ViewModel
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(SelectOnhandDnCritreia))]
    [Label("选择库存")]
    public class SelectOnhandViewModel : BaseSelectViewModel
    {
        public SelectOnhandViewModel()
        { }

        /// <summary>
        /// 卷号段
        /// </summary>
        [Label("卷号段")]
        public new static readonly Property<string> VolumeNoProperty = P<SelectOnhandViewModel>.Register(e => e.VolumeNo);
        /// <summary>
        /// 卷号段
        /// </summary>
        public new string VolumeNo
        {
            // Because of new, this VolumeNo and its property hide same-named base members; code
            // holding the row as BaseSelectViewModel reaches the base members instead.
            get { return GetProperty(VolumeNoProperty); }
            set { SetProperty(VolumeNoProperty, value); }
        }
    }
}
