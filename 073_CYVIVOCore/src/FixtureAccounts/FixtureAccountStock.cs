/*
 * Keeps the quantity of one fixture ledger entry held in a given warehouse and storage location,
 * split into total, pass, NG and scrap amounts. Each row belongs to a parent FixtureAccount
 * through FixtureAccountId, and the warehouse and location references are optional. Every
 * reference is declared twice: once as an id property, and once as an entity property registered
 * on that id. All values are read and written through the property store inherited from
 * DataEntity, not through fields. FixtureAccountStockConfig maps the whole entity onto one table.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Core.FixtureAccounts
{
    /// <summary>
    /// 工治具台账库存：台账在仓库、储位的数量（合格/不合格/报废）
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("工治具台账库存")]
    public class FixtureAccountStock : DataEntity
    {
        /// <summary>
        /// ReferenceType.Parent makes FixtureAccount the owner of this row, which agrees with the
        /// ChildEntity attribute on the class.
        /// </summary>
        [Label("工治具台账")]
        public static readonly IRefIdProperty FixtureAccountIdProperty = P<FixtureAccountStock>.RegisterRefId(e => e.FixtureAccountId, ReferenceType.Parent);
        public double FixtureAccountId
        {
            // The parent id is a non-nullable double. The warehouse and location ids below are
            // double? and stay null when no place is set.
            get { return (double)GetRefId(FixtureAccountIdProperty); }
            set { SetRefId(FixtureAccountIdProperty, value); }
        }
        /// <summary>
        /// This is registered against FixtureAccountIdProperty, so this entity property and the id
        /// above describe the same reference.
        /// </summary>
        public static readonly RefEntityProperty<FixtureAccount> FixtureAccountProperty = P<FixtureAccountStock>.RegisterRef(e => e.FixtureAccount, FixtureAccountIdProperty);
        public FixtureAccount FixtureAccount
        {
            get { return GetRefEntity(FixtureAccountProperty); }
            set { SetRefEntity(FixtureAccountProperty, value); }
        }

        [Label("仓库")]
        public static readonly IRefIdProperty FixtureWarehouseIdProperty = P<FixtureAccountStock>.RegisterRefId(e => e.FixtureWarehouseId, ReferenceType.Normal);
        public double? FixtureWarehouseId
        {
            get { return GetRefNullableId(FixtureWarehouseIdProperty); }
            set { SetRefNullableId(FixtureWarehouseIdProperty, value); }
        }
        public static readonly RefEntityProperty<CYVIVO.Core.Warehouses.Warehouse> FixtureWarehouseProperty = P<FixtureAccountStock>.RegisterRef(e => e.FixtureWarehouse, FixtureWarehouseIdProperty);
        public CYVIVO.Core.Warehouses.Warehouse FixtureWarehouse
        {
            get { return GetRefEntity(FixtureWarehouseProperty); }
            set { SetRefEntity(FixtureWarehouseProperty, value); }
        }

        [Label("储位")]
        public static readonly IRefIdProperty FixtureStorageLocationIdProperty = P<FixtureAccountStock>.RegisterRefId(e => e.FixtureStorageLocationId, ReferenceType.Normal);
        public double? FixtureStorageLocationId
        {
            get { return GetRefNullableId(FixtureStorageLocationIdProperty); }
            set { SetRefNullableId(FixtureStorageLocationIdProperty, value); }
        }
        public static readonly RefEntityProperty<CYVIVO.Warehouses.StorageLocation> FixtureStorageLocationProperty = P<FixtureAccountStock>.RegisterRef(e => e.FixtureStorageLocation, FixtureStorageLocationIdProperty);
        public CYVIVO.Warehouses.StorageLocation FixtureStorageLocation
        {
            get { return GetRefEntity(FixtureStorageLocationProperty); }
            set { SetRefEntity(FixtureStorageLocationProperty, value); }
        }

        /// <summary>
        /// The four quantities are decimals stored independently. Nothing in this class derives
        /// TotalQty from the others or checks that pass, NG and scrap add up to it.
        /// </summary>
        [Label("总数量")]
        public static readonly Property<decimal> TotalQtyProperty = P<FixtureAccountStock>.Register(e => e.TotalQty);
        public decimal TotalQty
        {
            get { return GetProperty(TotalQtyProperty); }
            set { SetProperty(TotalQtyProperty, value); }
        }

        [Label("合格数量")]
        public static readonly Property<decimal> PassQtyProperty = P<FixtureAccountStock>.Register(e => e.PassQty);
        public decimal PassQty
        {
            get { return GetProperty(PassQtyProperty); }
            set { SetProperty(PassQtyProperty, value); }
        }

        [Label("不合格数量")]
        public static readonly Property<decimal> NgQtyProperty = P<FixtureAccountStock>.Register(e => e.NgQty);
        public decimal NgQty
        {
            get { return GetProperty(NgQtyProperty); }
            set { SetProperty(NgQtyProperty, value); }
        }

        [Label("报废数量")]
        public static readonly Property<decimal> ScrapQtyProperty = P<FixtureAccountStock>.Register(e => e.ScrapQty);
        public decimal ScrapQty
        {
            get { return GetProperty(ScrapQtyProperty); }
            set { SetProperty(ScrapQtyProperty, value); }
        }
    }

    internal class FixtureAccountStockConfig : EntityConfig<FixtureAccountStock>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps each property registered above onto EMS_FIXTURE_ACC_STOCK, so
            // adding another registered Property needs no change to this method.
            Meta.MapTable("EMS_FIXTURE_ACC_STOCK").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
