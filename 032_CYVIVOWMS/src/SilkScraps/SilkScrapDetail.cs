/*
 * Defines one line of a scrap document. Each line links to its owning SilkScrap through a
 * Parent-type reference and carries material, scrap material, sending and receiving warehouse,
 * storage location and cost center references, plus plain fields such as line number, state, lot
 * code and quantity. Every reference pairs an id property with a RefEntityProperty registered on
 * it, so the id and the entity are two views of one link. Read-only view properties pull codes and
 * names through those links instead of storing them. SilkScrapDetailConfig maps every property to
 * the SilkScrap_Dtl table.
 */
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using System.Linq.Expressions;
using CYVIVO;
using CYVIVO.ZENNOTIA.BaseData.CostCenters;
using CYVIVO.Warehouses;

namespace CYVIVO.WMS.SilkScraps
{
    [Serializable]
    [ChildEntity]
    [Label("草丝报废单明细")]
    public class SilkScrapDetail : DataEntity
    {
        #region 属性

        /// <summary>
        /// ReferenceType.Parent makes this the link to the owning document, and the getter casts
        /// GetRefId to a non-nullable double, unlike the optional links further down, which use
        /// GetRefNullableId.
        /// </summary>
        [Label("草丝报废")]
        public static readonly IRefIdProperty SilkScrapIdProperty =
            P<SilkScrapDetail>.RegisterRefId<double>(c => c.SilkScrapId, ReferenceType.Parent);

        public double  SilkScrapId
        {
            get => (double)GetRefId(SilkScrapIdProperty);
            set => SetRefId(SilkScrapIdProperty, value);
        }
        /// <summary>
        /// Registered on SilkScrapIdProperty, so setting the entity or the id changes the same
        /// reference, and FactoryCode below is read through this parent.
        /// </summary>
        public static readonly RefEntityProperty<SilkScrap> SilkScrapProperty = P<SilkScrapDetail>.RegisterRef(e => e.SilkScrap, SilkScrapIdProperty);

        public SilkScrap SilkScrap
        {
            get => GetRefEntity(SilkScrapProperty);
            set => SetRefEntity(SilkScrapProperty, value);
        }

        [Label("行号")]
        public static readonly Property<int> LineNoProperty = P<SilkScrapDetail>.Register(e => e.LineNo);
        public int LineNo
        {
            get { return GetProperty(LineNoProperty); }
            set { SetProperty(LineNoProperty, value); }
        }


        /// <summary>
        /// Non-nullable on each line, whereas SilkScrapCriteria declares the same enum as nullable
        /// so that a query can leave it unset.
        /// </summary>
        [Label("订单状态")]
        public static readonly Property<SilkScrapOrderState> SilkScrapOrderStateProperty = P<SilkScrapDetail>.Register(e => e.SilkScrapOrderState);
        public SilkScrapOrderState SilkScrapOrderState
        {
            get { return GetProperty(SilkScrapOrderStateProperty); }
            set { SetProperty(SilkScrapOrderStateProperty, value); }
        }

        /// <summary>
        /// A Normal reference, and its id is a non-nullable double like the parent id; the
        /// ItemCode, ItemName, ItemSpecificationModel and ItemUnitName view properties all read
        /// through this link.
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty =
            P<SilkScrapDetail>.RegisterRefId<double>(c => c.ItemId, ReferenceType.Normal);

        public double  ItemId
        {
            get => (double)GetRefId(ItemIdProperty);
            set => SetRefId(ItemIdProperty, value);
        }

        public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty =
            P<SilkScrapDetail>.RegisterRef(e => e.Item, ItemIdProperty);

        public CYVIVO.Items.Item Item
        {
            get => GetRefEntity(ItemProperty);
            set => SetRefEntity(ItemProperty, value);
        }

        [Label("色母")]
        public static readonly Property<string> ColorMasterBatchProperty = P<SilkScrapDetail>.Register(e => e.ColorMasterBatch);
        public string ColorMasterBatch
        {
            get { return GetProperty(ColorMasterBatchProperty); }
            set { SetProperty(ColorMasterBatchProperty, value); }
        }

        [Label("色母附加值")]
        public static readonly Property<string> ColorMasterBatchAddedValueProperty = P<SilkScrapDetail>.Register(e => e.ColorMasterBatchAddedValue);
        public string ColorMasterBatchAddedValue
        {
            get { return GetProperty(ColorMasterBatchAddedValueProperty); }
            set { SetProperty(ColorMasterBatchAddedValueProperty, value); }
        }

        [Label("物料批次号")]
        public static readonly Property<string> LotCodeProperty = P<SilkScrapDetail>.Register(e => e.LotCode);
        public string LotCode
        {
            get { return GetProperty(LotCodeProperty); }
            set { SetProperty(LotCodeProperty, value); }
        }

        /// <summary>
        /// A plain decimal with no range check in this class, so zero or negative quantities are
        /// not rejected here.
        /// </summary>
        [Label("报废数")]
        public static readonly Property<decimal> ScrapQtyProperty = P<SilkScrapDetail>.Register(e => e.ScrapQty);
        public decimal ScrapQty
        {
            get { return GetProperty(ScrapQtyProperty); }
            set { SetProperty(ScrapQtyProperty, value); }
        }

        /// <summary>
        /// Unlike ItemId, this id is exposed as double? and read with GetRefNullableId, so a line
        /// may have no scrap material, and ScrapItemName then has no item to read from.
        /// </summary>
        [Label("废丝物料")]
        public static readonly IRefIdProperty ScrapItemIdProperty =
            P<SilkScrapDetail>.RegisterRefId<double>(c => c.ScrapItemId, ReferenceType.Normal);

        public double? ScrapItemId
        {
            get => (double?)GetRefNullableId(ScrapItemIdProperty);
            set => SetRefNullableId(ScrapItemIdProperty, value);
        }

        public static readonly RefEntityProperty<CYVIVO.Items.Item> ScrapItemProperty =
            P<SilkScrapDetail>.RegisterRef(e => e.ScrapItem, ScrapItemIdProperty);

        public CYVIVO.Items.Item ScrapItem
        {
            get => GetRefEntity(ScrapItemProperty);
            set => SetRefEntity(ScrapItemProperty, value);
        }


        /// <summary>
        /// Required, yet typed double? and read through GetRefNullableId, so the value can be empty
        /// until validation flags it; the attribute, not the type, makes it mandatory.
        /// </summary>
        [Label("发货仓库")]
        [Required]
        public static readonly IRefIdProperty WarehouseIdProperty = P<SilkScrapDetail>.RegisterRefId<double>(e => e.WarehouseId);
        public double? WarehouseId
        {
            get => (double?)GetRefNullableId(WarehouseIdProperty);
            set => SetRefNullableId(WarehouseIdProperty, value);
        }

        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<SilkScrapDetail>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        public Warehouse Warehouse
        {
            get => GetRefEntity(WarehouseProperty);
            set => SetRefEntity(WarehouseProperty, value);
        }

        /// <summary>
        /// An optional location: nullable and not marked Required, so a line may name only a
        /// warehouse.
        /// </summary>
        [Label("指定库位")]
        public static readonly IRefIdProperty StorageLocationIdProperty =
            P<SilkScrapDetail>.RegisterRefId<double>(c => c.StorageLocationId, ReferenceType.Normal);

        public double? StorageLocationId
        {
            get => (double?)GetRefNullableId(StorageLocationIdProperty);
            set => SetRefNullableId(StorageLocationIdProperty, value);
        }

        public static readonly RefEntityProperty<StorageLocation> StorageLocationProperty =
            P<SilkScrapDetail>.RegisterRef(e => e.StorageLocation, StorageLocationIdProperty);

        public StorageLocation StorageLocation
        {
            get => GetRefEntity(StorageLocationProperty);
            set => SetRefEntity(StorageLocationProperty, value);
        }

        /// <summary>
        /// Has no Required attribute, so unlike WarehouseId the receiving warehouse may stay null.
        /// </summary>
        [Label("收货仓库")]
        public static readonly IRefIdProperty RecWarehouseIdProperty = P<SilkScrapDetail>.RegisterRefId<double>(e => e.RecWarehouseId);
        public double? RecWarehouseId
        {
            get => (double?)GetRefNullableId(RecWarehouseIdProperty);
            set => SetRefNullableId(RecWarehouseIdProperty, value);
        }
        public static readonly RefEntityProperty<Warehouse> RecWarehouseProperty = P<SilkScrapDetail>.RegisterRef(e => e.RecWarehouse, RecWarehouseIdProperty);
        public Warehouse RecWarehouse
        {
            get => GetRefEntity(RecWarehouseProperty);
            set => SetRefEntity(RecWarehouseProperty, value);
        }


        /// <summary>
        /// Marked required; the getter reads through GetRefNullableId while the setter uses
        /// SetRefId.
        /// </summary>
        [Label("成本中心")]
        [Required]
        public static readonly IRefIdProperty CostCenterIdProperty = P<SilkScrapDetail>.RegisterRefId<double>(e => e.CostCenterId);
        public double? CostCenterId
        {
            // Reads the id through the nullable variant, so an unset cost center returns null.
            get => (double?)base.GetRefNullableId(CostCenterIdProperty);
            set => base.SetRefId(CostCenterIdProperty, value);
        }
        public static readonly RefEntityProperty<CostCenter> CostCenterProperty = P<SilkScrapDetail>.RegisterRef(e => e.CostCenter, CostCenterIdProperty);
        public CostCenter CostCenter
        {
            get => GetRefEntity(CostCenterProperty);
            set => SetRefEntity(CostCenterProperty, value);
        }

        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<SilkScrapDetail>.Register(e => e.Remark);
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }


        [Label("架次")]
        public static readonly Property<string> VolumeNoSortieProperty = P<SilkScrapDetail>.Register(e => e.VolumeNoSortie);
        public string VolumeNoSortie
        {
            get { return GetProperty(VolumeNoSortieProperty); }
            set { SetProperty(VolumeNoSortieProperty, value); }
        }



        /// <summary>
        /// RegisterView binds this property to the path Item.Code, so it has only a getter and
        /// always mirrors the referenced item instead of holding its own value.
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty =
            P<SilkScrapDetail>.RegisterView(c => c.ItemCode, p => p.Item.Code);
        public string ItemCode
        {
            get
            {
                return GetProperty(ItemCodeProperty);
            }
        }

        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty =
            P<SilkScrapDetail>.RegisterView(c => c.ItemName, p => p.Item.Name);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }

        [Label("物料规格")]
        public static readonly Property<string> ItemSpecificationModelProperty =
            P<SilkScrapDetail>.RegisterView(c => c.ItemSpecificationModel, p => p.Item.SpecificationModel);
        public string ItemSpecificationModel
        {
            get { return GetProperty(ItemSpecificationModelProperty); }
        }

        /// <summary>
        /// Two hops, Item and then its Unit, so the value depends on both references resolving.
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> ItemUnitNameProperty =
            P<SilkScrapDetail>.RegisterView(c => c.ItemUnitName, p => p.Item.Unit.Name);
        public string ItemUnitName
        {
            get { return GetProperty(ItemUnitNameProperty); }
        }

        /// <summary>
        /// Reaches the factory through the parent SilkScrap rather than through any of the line's
        /// own references.
        /// </summary>
        [Label("工厂")]
        public static readonly Property<string> FactoryCodeProperty = P<SilkScrapDetail>.RegisterView(e => e.FactoryCode, p => p.SilkScrap.Factory.Code);
        public string FactoryCode
        {
            get { return GetProperty(FactoryCodeProperty); }
        }


        /// <summary>
        /// Reads through the nullable ScrapItem link, so it follows whatever ScrapItemId currently
        /// points to.
        /// </summary>
        [Label("废丝物料名称")]
        public static readonly Property<string> ScrapItemNameProperty =
            P<SilkScrapDetail>.RegisterView(c => c.ScrapItemName, p => p.ScrapItem.Name);
        public string ScrapItemName
        {
            get { return GetProperty(ScrapItemNameProperty); }
        }


        #endregion
    }
    /// <summary>
    /// Supplies the persistence metadata for SilkScrapDetail to the framework.
    /// </summary>
    internal class SilkScrapDetailConfig : EntityConfig<SilkScrapDetail>
    {
        protected override void ConfigMeta()
        {
            // Binds the entity to the SilkScrap_Dtl table and then maps all of its registered
            // properties in one call.
            var mapTable = Meta.MapTable("SilkScrap_Dtl");
            mapTable.MapAllProperties();
            // Runs on the same Meta after the table mapping, so it applies to the entity that has
            // just been mapped.
            EntityMetaPhantomExtension.EnablePhantoms(Meta);
        }

    }
}
