/*
 * Holds the filters for picking on-hand stock and, when fetched, passes itself to
 * InvReservationController.GetSelectOnhandDnViewModels. That call returns flattened view-model
 * rows rather than entities. Each value is a registered managed property. WarehouseId is a
 * reference id paired with the Warehouse entity property.
 */
using CYVIVO.Common.Employees;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.Warehouses;
using System;

namespace CYVIVO.WMS.InvReservations
{
    [Serializable]
    [QueryEntity]
    [Label("交货单选择库存查询视图")]
    public class SelectOnhandDnCritreia : Criteria
    {
        /// <summary>
        /// Matched as a substring of the on-hand row's ProjectNo.
        /// </summary>
        [Label("项目号")]
        public static readonly Property<string> ProjectNoProperty = P<SelectOnhandDnCritreia>.Register(e => e.ProjectNo);
        /// <summary>
        /// 项目号
        /// </summary>
        public string ProjectNo
        {
            get { return this.GetProperty(ProjectNoProperty); }
            set { this.SetProperty(ProjectNoProperty, value); }
        }

        /// <summary>
        /// The controller filters by warehouse only when this id is above zero, so null or 0 means
        /// any warehouse.
        /// </summary>
        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<SelectOnhandDnCritreia>.RegisterRefId<double>(e => e.WarehouseId);
        /// <summary>
        /// 仓库Id
        /// </summary>
        public double? WarehouseId
        {
            get { return (double?)this.GetRefId(WarehouseIdProperty); }
            set { this.SetRefId(WarehouseIdProperty, value); }
        }
        /// <summary>
        /// 仓库
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<SelectOnhandDnCritreia>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        public Warehouse Warehouse
        {
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }

        /// <summary>
        /// Matched as a substring of the joined item's code.
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<SelectOnhandDnCritreia>.Register(e => e.ItemCode);
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            get { return this.GetProperty(ItemCodeProperty); }
            set { this.SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// Matched as a substring of the on-hand row's LotCode.
        /// </summary>
        [Label("批次号")]
        public static readonly Property<string> LotCodeProperty = P<SelectOnhandDnCritreia>.Register(e => e.LotCode);
        /// <summary>
        /// 批次
        /// </summary>
        public string LotCode
        {
            get { return this.GetProperty(LotCodeProperty); }
            set { this.SetProperty(LotCodeProperty, value); }
        }

        /// <summary>
        /// Matched as a substring of the on-hand row's StorerCode.
        /// </summary>
        [Label("货主")]
        public static readonly Property<string> StorerCodeProperty = P<SelectOnhandDnCritreia>.Register(e => e.StorerCode);
        /// <summary>
        /// 货主
        /// </summary>
        public string StorerCode
        {
            get { return this.GetProperty(StorerCodeProperty); }
            set { this.SetProperty(StorerCodeProperty, value); }
        }
        /// <summary>
        /// Matched as a substring of the lot's LotAtt07 attribute.
        /// </summary>
        [Label("卷号段")]
        public static readonly Property<string> VolumeNoProperty = P<SelectOnhandDnCritreia>.Register(e => e.VolumeNo);
        /// <summary>
        /// 卷號段
        /// </summary>
        public string VolumeNo
        {
            get { return this.GetProperty(VolumeNoProperty); }
            set { this.SetProperty(VolumeNoProperty, value); }
        }

        /// <summary>
        /// Delegates to the controller, whose result also carries the total count used for paging.
        /// </summary>
        protected override EntityList Fetch()
        {
            var service = AppRuntime.Service.Resolve<InvReservationController>();
            return service.GetSelectOnhandDnViewModels(this);
        }
    }
}
