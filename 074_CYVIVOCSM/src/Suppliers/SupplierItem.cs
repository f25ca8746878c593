/*
 * Defines the row that records which item a supplier can supply and under which purchase supply
 * mode, and maps that row to a table. The row is a child of Supplier through a parent-type
 * reference and points at an Item through a normal reference. Two read-only view properties expose
 * the item's Code and Name. SupplierController reads these rows to list a supplier's items, to
 * fetch rows for several suppliers, and to find the items a supplier delivers under VMI.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.CSM.Suppliers
{
    /// <summary>
    /// 供应商与物料关系：供应商可供应的物料及其采购供应模式
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("供应商与物料关系")]
    public class SupplierItem : DataEntity
    {
        #region 属性

        /// <summary>
        /// ReferenceType.Parent makes the supplier the owner of this row. Supplier.ItemList is the
        /// list side of this link.
        /// </summary>
        [Label("供应商")]
        public static readonly IRefIdProperty SupplierIdProperty = P<SupplierItem>.RegisterRefId(e => e.SupplierId, ReferenceType.Parent);
        public double SupplierId
        {
            get { return (double)GetRefId(SupplierIdProperty); }
            set { SetRefId(SupplierIdProperty, value); }
        }

        public static readonly RefEntityProperty<Supplier> SupplierProperty = P<SupplierItem>.RegisterRef(e => e.Supplier, SupplierIdProperty);
        /// <summary>
        /// 供应商
        /// </summary>
        public Supplier Supplier
        {
            get { return GetRefEntity(SupplierProperty); }
            set { SetRefEntity(SupplierProperty, value); }
        }

        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<SupplierItem>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        public double ItemId
        {
            // Required item reference: the getter unboxes GetRefId to a non-nullable double.
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }

        public static readonly RefEntityProperty<Item> ItemProperty = P<SupplierItem>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 物料
        /// </summary>
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// Follows the path Item.Code and has only a getter; change ItemId or Item to change it.
        /// ItemName below works the same way with Item.Name.
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<SupplierItem>.RegisterView<string>(e => e.ItemCode, p => p.Item.Code);
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
        }

        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<SupplierItem>.RegisterView<string>(e => e.ItemName, p => p.Item.Name);
        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }

        /// <summary>
        /// GetVMIItem keeps only rows whose value is VMI (2).
        /// </summary>
        [Label("采购供应模式")]
        public static readonly Property<PurchaseSupplyType> PurchaseSupplyTypeProperty = P<SupplierItem>.Register(e => e.PurchaseSupplyType);
        /// <summary>
        /// 采购供应模式
        /// </summary>
        public PurchaseSupplyType PurchaseSupplyType
        {
            get { return GetProperty(PurchaseSupplyTypeProperty); }
            set { SetProperty(PurchaseSupplyTypeProperty, value); }
        }

        #endregion
    }

    /// <summary>
    /// 采购供应模式
    /// </summary>
    public enum PurchaseSupplyType
    {
        /// <summary>
        /// 普通采购
        /// </summary>
        [Label("普通采购")]
        Normal = 0,
        /// <summary>
        /// 供应商寄售（收货时按供应商预约）
        /// </summary>
        [Label("供应商寄售")]
        SupplierBooking = 1,
        /// <summary>
        /// VMI采购
        /// </summary>
        [Label("VMI采购")]
        VMI = 2,
    }

    internal class SupplierItemConfig : EntityConfig<SupplierItem>
    {
        protected override void ConfigMeta()
        {
            // Maps to table CSM_SUPPLIER_ITEM. No index is declared here on SupplierId or ItemId,
            // the columns that GetSupplierItem and GetItemList filter on.
            Meta.MapTable("CSM_SUPPLIER_ITEM").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
