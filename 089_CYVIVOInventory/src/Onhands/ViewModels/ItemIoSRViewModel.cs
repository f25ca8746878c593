/*
 * Describes one row of the item receive, issue and balance detail report: item identity and unit,
 * four quantities, and the warehouse, location, ERP sub-warehouse and lot the row belongs to.
 * Every property pairs a static descriptor registered through P<ItemIoSRViewModel> with an
 * accessor that only reads or writes the instance's property store, so the type performs no
 * calculation or validation. The ConditionQueryType attribute names ItemIoSRViewModelCriteria as
 * the condition type linked to this view model.
 */
using System;
using System.ComponentModel.DataAnnotations;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Inventory.Onhands.ViewModels
{
    /// <summary>
    /// 物料收发存明细报表
    /// </summary>
    [Serializable, RootEntity]
    [CYVIVO.MetaModel.ConditionQueryType(typeof(ItemIoSRViewModelCriteria))]
    public class ItemIoSRViewModel : CYVIVO.Domain.ViewModel
    {
        #region "PropertyDefine"

        /// <summary>
        /// Each descriptor is registered once from the lambda naming its property, and the accessor
        /// below is keyed by that descriptor; a property whose descriptor is missing or registered
        /// under another lambda would not map to this field.
        /// </summary>
        [Label("物料编码")]
        public static readonly CYVIVO.Domain.Property<String> ItemCodeProperty = P<ItemIoSRViewModel>.Register(e => e.ItemCode);
        /// <summary>
        /// 物料编码
        /// </summary>
        public  String ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        [Label("物料名称")]
        public static readonly CYVIVO.Domain.Property<String> ItemNameProperty = P<ItemIoSRViewModel>.Register(e => e.ItemName);
        /// <summary>
        /// 物料名称
        /// </summary>
        public  String ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        [Label("物料规格")]
        public static readonly CYVIVO.Domain.Property<String> SpecificationsProperty = P<ItemIoSRViewModel>.Register(e => e.Specifications);
        /// <summary>
        /// 物料规格
        /// </summary>
        public  String Specifications
        {
            get { return GetProperty(SpecificationsProperty); }
            set { SetProperty(SpecificationsProperty, value); }
        }

        /// <summary>
        /// The unit is carried as a display string, not as a reference, so the quantities on this
        /// row carry no unit conversion here.
        /// </summary>
        [Label("库存单位")]
        public static readonly CYVIVO.Domain.Property<String> UnitNameProperty = P<ItemIoSRViewModel>.Register(e => e.UnitName);
        /// <summary>
        /// 库存单位
        /// </summary>
        public  String UnitName
        {
            get { return GetProperty(UnitNameProperty); }
            set { SetProperty(UnitNameProperty, value); }
        }

        /// <summary>
        /// All four quantities are nullable decimals, so a row can hold no value, which is distinct
        /// from a stored 0.
        /// </summary>
        [Label("期初")]
        public static readonly CYVIVO.Domain.Property<Decimal?> OpeningInvQtyProperty = P<ItemIoSRViewModel>.Register(e => e.OpeningInvQty);
        /// <summary>
        /// 期初
        /// </summary>
        public  Decimal? OpeningInvQty
        {
            get { return GetProperty(OpeningInvQtyProperty); }
            set { SetProperty(OpeningInvQtyProperty, value); }
        }

        /// <summary>
        /// The setter stores the value as given; nothing here checks its sign or range.
        /// </summary>
        [Label("收入")]
        public static readonly CYVIVO.Domain.Property<Decimal?> ReceiveQtyProperty = P<ItemIoSRViewModel>.Register(e => e.ReceiveQty);
        /// <summary>
        /// 收入
        /// </summary>
        public  Decimal? ReceiveQty
        {
            get { return GetProperty(ReceiveQtyProperty); }
            set { SetProperty(ReceiveQtyProperty, value); }
        }

        /// <summary>
        /// Stored exactly as supplied, like the receive quantity.
        /// </summary>
        [Label("发出")]
        public static readonly CYVIVO.Domain.Property<Decimal?> ShipmentQtyProperty = P<ItemIoSRViewModel>.Register(e => e.ShipmentQty);
        /// <summary>
        /// 发出
        /// </summary>
        public  Decimal? ShipmentQty
        {
            get { return GetProperty(ShipmentQtyProperty); }
            set { SetProperty(ShipmentQtyProperty, value); }
        }

        /// <summary>
        /// Not derived here from the other three quantities: with opening 10, receive 5 and
        /// shipment 3, the row holds whatever balance was set, whether 12 or not, so the code that
        /// fills the row owns that consistency.
        /// </summary>
        [Label("结存")]
        public static readonly CYVIVO.Domain.Property<Decimal?> BalanceQtyProperty = P<ItemIoSRViewModel>.Register(e => e.BalanceQty);
        /// <summary>
        /// 结存
        /// </summary>
        public  Decimal? BalanceQty
        {
            get { return GetProperty(BalanceQtyProperty); }
            set { SetProperty(BalanceQtyProperty, value); }
        }

        /// <summary>
        /// Warehouse code and name are both plain strings copied into the row, unlike the
        /// criteria's reference properties, so no warehouse entity is loaded through this type.
        /// </summary>
        [Label("仓库编码")]
        public static readonly CYVIVO.Domain.Property<String> WarehouseCodeProperty = P<ItemIoSRViewModel>.Register(e => e.WarehouseCode);
        /// <summary>
        /// 仓库编码
        /// </summary>
        public  String WarehouseCode
        {
            get { return GetProperty(WarehouseCodeProperty); }
            set { SetProperty(WarehouseCodeProperty, value); }
        }

        [Label("仓库名称")]
        public static readonly CYVIVO.Domain.Property<String> WarehouseNameProperty = P<ItemIoSRViewModel>.Register(e => e.WarehouseName);
        /// <summary>
        /// 仓库名称
        /// </summary>
        public  String WarehouseName
        {
            get { return GetProperty(WarehouseNameProperty); }
            set { SetProperty(WarehouseNameProperty, value); }
        }

        /// <summary>
        /// Location code and name follow the same string-only pattern as the warehouse columns.
        /// </summary>
        [Label("库位编码")]
        public static readonly CYVIVO.Domain.Property<String> LocationCodeProperty = P<ItemIoSRViewModel>.Register(e => e.LocationCode);
        /// <summary>
        /// 库位编码
        /// </summary>
        public  String LocationCode
        {
            get { return GetProperty(LocationCodeProperty); }
            set { SetProperty(LocationCodeProperty, value); }
        }

        [Label("库位名称")]
        public static readonly CYVIVO.Domain.Property<String> LocationNameProperty = P<ItemIoSRViewModel>.Register(e => e.LocationName);
        /// <summary>
        /// 库位名称
        /// </summary>
        public  String LocationName
        {
            get { return GetProperty(LocationNameProperty); }
            set { SetProperty(LocationNameProperty, value); }
        }

        /// <summary>
        /// Only the sub-warehouse name is kept, while the criteria filters on the sub-warehouse id
        /// and entity.
        /// </summary>
        [Label("ERP子库")]
        public static readonly CYVIVO.Domain.Property<String> ErpWarehouseNameProperty = P<ItemIoSRViewModel>.Register(e => e.ErpWarehouseName);
        /// <summary>
        /// ERP子库
        /// </summary>
        public  String ErpWarehouseName
        {
            get { return GetProperty(ErpWarehouseNameProperty); }
            set { SetProperty(ErpWarehouseNameProperty, value); }
        }

        /// <summary>
        /// Lot code and production lot are strings matching the string filters of the same names on
        /// the criteria.
        /// </summary>
        [Label("批次号")]
        public static readonly CYVIVO.Domain.Property<String> LotCodeProperty = P<ItemIoSRViewModel>.Register(e => e.LotCode);
        /// <summary>
        /// 批次号
        /// </summary>
        public  String LotCode
        {
            get { return GetProperty(LotCodeProperty); }
            set { SetProperty(LotCodeProperty, value); }
        }

        /// <summary>
        /// Last column of the row; like the others it is read back exactly as it was set.
        /// </summary>
        [Label("生产批次")]
        public static readonly CYVIVO.Domain.Property<String> ProductionLotProperty = P<ItemIoSRViewModel>.Register(e => e.ProductionLot);
        /// <summary>
        /// 生产批次
        /// </summary>
        public  String ProductionLot
        {
            get { return GetProperty(ProductionLotProperty); }
            set { SetProperty(ProductionLotProperty, value); }
        }

        #endregion
    }
}
