/*
 * Defines the delivery-plan entity, stored in WMS_PICKUP_PLAN, holding a plan number, a referenced
 * item and supplier, delivery and arrival dates, delivered and received quantities, and ERP sync
 * and plan status. Every value is read and written through GetProperty/SetProperty or the
 * reference accessors against static registered properties, with no backing fields in the class.
 * Each reference id is paired with a RefEntityProperty registered against it, and getter-only view
 * properties read names through those references. PickupPlanConfig maps all registered properties
 * to the table and enables phantoms and inventory-organization handling, while class attributes
 * attach the criteria type and number config.
 */
using CYVIVO.Common.Configs;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Receipt.Pickup.Configs;
using System;

namespace CYVIVO.WMS.Receipt.Pickup
{
    /// <summary>
    /// 送货计划
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("送货计划")]
    [ConditionQueryType(typeof(PickupPlanCriteria))]
    [DisplayMember(nameof(No))]
    [EntityWithConfig(typeof(PickupPlanNoGenerationConfig))]
    public class PickupPlan : DataEntity
    {
        /// <summary>
        /// Plan number; DisplayMember names this property, so it is the text used when a plan is
        /// displayed, and the class is tied to PickupPlanNoGenerationConfig by attribute.
        /// </summary>
        [Label("计划编号")]
        public static readonly Property<string> NoProperty = P<PickupPlan>.Register(e => e.No);
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<PickupPlan>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        /// <summary>
        /// The id is held as a double cast from GetRefId; ItemProperty below is registered against
        /// this id property, so the id and the Item entity describe the same reference.
        /// </summary>
        public double ItemId
        {
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        public static readonly RefEntityProperty<Item> ItemProperty = P<PickupPlan>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        [Label("供应商")]
        public static readonly IRefIdProperty SupplierIdProperty = P<PickupPlan>.RegisterRefId(e => e.SupplierId, ReferenceType.Normal);
        /// <summary>
        /// Same id/entity pairing as the item reference, with SupplierProperty registered against
        /// this id property.
        /// </summary>
        public double SupplierId
        {
            get { return (double)GetRefId(SupplierIdProperty); }
            set { SetRefId(SupplierIdProperty, value); }
        }
        public static readonly RefEntityProperty<Supplier> SupplierProperty = P<PickupPlan>.RegisterRef(e => e.Supplier, SupplierIdProperty);
        public Supplier Supplier
        {
            get { return GetRefEntity(SupplierProperty); }
            set { SetRefEntity(SupplierProperty, value); }
        }

        [Label("送货日期")]
        public static readonly Property<DateTime?> DeliveryDateProperty = P<PickupPlan>.Register(e => e.DeliveryDate);
        public DateTime? DeliveryDate
        {
            get { return GetProperty(DeliveryDateProperty); }
            set { SetProperty(DeliveryDateProperty, value); }
        }

        /// <summary>
        /// Unlike the nullable DeliveryDate, ArriveDate is a non-nullable DateTime, so an unset
        /// arrival date reads as DateTime's default value rather than null.
        /// </summary>
        [Label("到货日期")]
        public static readonly Property<DateTime> ArriveDateProperty = P<PickupPlan>.Register(e => e.ArriveDate);
        public DateTime ArriveDate
        {
            get { return GetProperty(ArriveDateProperty); }
            set { SetProperty(ArriveDateProperty, value); }
        }

        [Label("送货数量")]
        public static readonly Property<decimal> DeliveryQtyProperty = P<PickupPlan>.Register(e => e.DeliveryQty);
        public decimal DeliveryQty
        {
            get { return GetProperty(DeliveryQtyProperty); }
            set { SetProperty(DeliveryQtyProperty, value); }
        }

        [Label("Erp同步状态")]
        public static readonly Property<ErpSyncStatus> ErpSyncStatusProperty = P<PickupPlan>.Register(e => e.ErpSyncStatus);
        public ErpSyncStatus ErpSyncStatus
        {
            get { return GetProperty(ErpSyncStatusProperty); }
            set { SetProperty(ErpSyncStatusProperty, value); }
        }

        [Label("计划完成")]
        public static readonly Property<PickupPlanStatus> StatusProperty = P<PickupPlan>.Register(e => e.Status);
        public PickupPlanStatus Status
        {
            get { return GetProperty(StatusProperty); }
            set { SetProperty(StatusProperty, value); }
        }

        /// <summary>
        /// Getter-only view property: RegisterView takes its value along the lambda path through
        /// the Item reference, here the item's Name.
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<PickupPlan>.RegisterView(e => e.ItemName, p => p.Item.Name);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }

        [Label("规格型号")]
        public static readonly Property<string> ItemSpecificationModelProperty = P<PickupPlan>.RegisterView(e => e.ItemSpecificationModel, p => p.Item.SpecificationModel);
        public string ItemSpecificationModel
        {
            get { return GetProperty(ItemSpecificationModelProperty); }
        }

        [Label("供应商名称")]
        public static readonly Property<string> SupplierNameProperty = P<PickupPlan>.RegisterView(e => e.SupplierName, p => p.Supplier.Name);
        public string SupplierName
        {
            get { return GetProperty(SupplierNameProperty); }
        }

        /// <summary>
        /// Follows two references, supplier then FEvtatroCgxd, so it stays empty when either link is
        /// missing.
        /// </summary>
        [Label("采购执行")]
        public static readonly Property<string> BuyExecutorProperty = P<PickupPlan>.RegisterView(e => e.BuyExecutor, p => p.Supplier.FEvtatroCgxd.Name);
        public string BuyExecutor
        {
            get { return GetProperty(BuyExecutorProperty); }
        }

        /// <summary>
        /// ERP internal code, kept as a string and separate from the entity's own Id.
        /// </summary>
        [Label("Erp内码")]
        public static readonly Property<string> FIdProperty = P<PickupPlan>.Register(e => e.FId);
        public string FId
        {
            get { return GetProperty(FIdProperty); }
            set { SetProperty(FIdProperty, value); }
        }

        /// <summary>
        /// Nullable, unlike DeliveryQty, so a plan with no received quantity set reads as null
        /// rather than 0.
        /// </summary>
        [Label("已收数量")]
        public static readonly Property<decimal?> ReciptQtyProperty = P<PickupPlan>.Register(e => e.ReciptQty);
        public decimal? ReciptQty
        {
            get { return GetProperty(ReciptQtyProperty); }
            set { SetProperty(ReciptQtyProperty, value); }
        }
    }
    public class PickupPlanConfig : EntityConfig<PickupPlan>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("WMS_PICKUP_PLAN").MapAllProperties();
            this.Meta.EnablePhantoms();
            this.Meta.EnableInvOrg();
        }
        /// <summary>
        /// Adds no rules of its own; only the base class's validations apply.
        /// </summary>
        protected override void AddValidations(IValidationDeclarer rules)
        {
            base.AddValidations(rules);
        }
    }
}
