/*
 * Declares the query criteria for the allocated-inventory detail report and hands them to the
 * statistics controller to produce the rows. Warehouse, item and storage location are each stored
 * as a nullable id paired with an entity reference registered on that id, so both views read the
 * same underlying value. Lot code and LPN are free-text fields. The query itself runs when the
 * framework calls Fetch, which passes this whole criteria object to the controller.
 */
using CYVIVO.Items;
using CYVIVO.Warehouses;
using System;
using CYVIVO.Domain;
using System.Linq.Expressions;
using CYVIVO.ObjectModel;
using CYVIVO.Services;

namespace CYVIVO.WMS.Statistics.AssignDetailOnhands
{
    [Serializable]
    [QueryEntity]
    [Label("分配库存明细报表查询实体")]
    public class AssignDetailOnhandCriteria : CYVIVO.Domain.Criteria
    {
        /// <summary>
        /// 仓库
        /// </summary>
        [Label("仓库")]
        public static readonly CYVIVO.Domain.IRefIdProperty WarehouseIdProperty = P<AssignDetailOnhandCriteria>.RegisterRefId(e => e.WarehouseId);
        /// <summary>
        /// Nullable so the criterion can be left unset; null means no warehouse has been chosen on
        /// the criteria.
        /// </summary>
        public double? WarehouseId
        {
            get { return GetRefNullableId(WarehouseIdProperty); }
            set { SetRefNullableId(WarehouseIdProperty, value); }
        }
        /// <summary>
        /// Registered against WarehouseIdProperty, so the entity reference and WarehouseId are
        /// backed by the same stored id rather than held as two separate values.
        /// </summary>
        public static readonly CYVIVO.Domain.RefEntityProperty<CYVIVO.Warehouses.Warehouse> WarehouseProperty = P<AssignDetailOnhandCriteria>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        public CYVIVO.Warehouses.Warehouse Warehouse
        {
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly CYVIVO.Domain.IRefIdProperty ItemIdProperty = P<AssignDetailOnhandCriteria>.RegisterRefId(e => e.ItemId);
        /// <summary>
        /// The item criterion follows the same id-plus-entity pairing as the warehouse, with
        /// ItemProperty registered on this id.
        /// </summary>
        public double? ItemId
        {
            get { return GetRefNullableId(ItemIdProperty); }
            set { SetRefNullableId(ItemIdProperty, value); }
        }
        public static readonly CYVIVO.Domain.RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<AssignDetailOnhandCriteria>.RegisterRef(e => e.Item, ItemIdProperty);
        public CYVIVO.Items.Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 库位
        /// </summary>
        [Label("库位")]
        public static readonly CYVIVO.Domain.IRefIdProperty StorageLocationIdProperty = P<AssignDetailOnhandCriteria>.RegisterRefId(e => e.StorageLocationId);
        /// <summary>
        /// Storage location uses the same pattern, with StorageLocationProperty bound to this
        /// nullable id.
        /// </summary>
        public double? StorageLocationId
        {
            get { return GetRefNullableId(StorageLocationIdProperty); }
            set { SetRefNullableId(StorageLocationIdProperty, value); }
        }
        public static readonly CYVIVO.Domain.RefEntityProperty<CYVIVO.Warehouses.StorageLocation> StorageLocationProperty = P<AssignDetailOnhandCriteria>.RegisterRef(e => e.StorageLocation, StorageLocationIdProperty);
        public CYVIVO.Warehouses.StorageLocation StorageLocation
        {
            get { return GetRefEntity(StorageLocationProperty); }
            set { SetRefEntity(StorageLocationProperty, value); }
        }

        /// <summary>
        /// Lot code is a plain string property with no reference entity behind it, so any text may
        /// be entered, including null or empty.
        /// </summary>
        [Label("批次号")]
        public static readonly Domain.Property<string> LotCodeProperty = P<AssignDetailOnhandCriteria>.Register(e => e.LotCode);
        public string LotCode
        {
            get { return GetProperty(LotCodeProperty); }
            set { SetProperty(LotCodeProperty, value); }
        }
        [Label("LPN")]
        public static readonly Domain.Property<string> LpnProperty = P<AssignDetailOnhandCriteria>.Register(e => e.Lpn);
        public string Lpn
        {
            get { return GetProperty(LpnProperty); }
            set { SetProperty(LpnProperty, value); }
        }

        /// <summary>
        /// Resolves StatisticsController from the application service container on each call and
        /// returns whatever list GetAssignDetailOnhands builds from these criteria, unchanged.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<StatisticsController>().GetAssignDetailOnhands(this);
        }
    }
}
