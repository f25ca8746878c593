/*
 * Defines the TailBox root entity purely as registered properties: each value has a static
 * descriptor built through P<TailBox>, and the instance accessor reads and writes through
 * GetProperty/SetProperty rather than a backing field. References to the packing plan, packing
 * requirement bill, item and customer each come as a pair, an id property plus an entity property
 * registered against that id. View properties have only getters and are registered with a path
 * into a referenced entity, such as Item.Code. TailBoxConfig maps the stored properties to
 * TAIL_BOX and leaves IsCheck without a column.
 */
using CYVIVO.Common.Configs;
using CYVIVO.WMS.Shipment.TailBoxs.Configs;
using CYVIVO.Core.Configs;
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.LES;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.ShipPlan.DeliveryPlans;
using CYVIVO.WMS.Shipment.InterPackingPlans;
using CYVIVO.WMS.Shipment.PackingRequireBills;
using System;

namespace CYVIVO.WMS.Shipment.TailBoxs
{
    /// <summary>
    /// 尾箱处理
    /// </summary>
    [Serializable]
    [RootEntity]
    [EntityWithConfig(typeof(TailBoxNoConfig))]
    [CYVIVO.MetaModel.ConditionQueryType(typeof(TailBoxCriteria))]
    [Label("尾箱处理")]
    public class TailBox : DataEntity
    {
        /// <summary>
        /// Bill number of this record, kept as a plain string with no format or uniqueness checked
        /// in this class.
        /// </summary>
        [Label("尾箱处理单号")]
        public static readonly Property<string> NoProperty = P<TailBox>.Register(e => e.No);
        public string No
        {
            get { return this.GetProperty(NoProperty); }
            set { this.SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// Stored decimal with no range check here, so zero or negative values are accepted as
        /// assigned.
        /// </summary>
        [Label("尾箱装箱")]
        public static readonly Property<decimal> QtyProperty = P<TailBox>.Register(e => e.Qty);
        public decimal Qty
        {
            get { return this.GetProperty(QtyProperty); }
            set { this.SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// The id is registered with a double key but exposed through the nullable accessors, so a
        /// tail box may have no packing plan; the getter casts the untyped id back to double?.
        /// </summary>
        [Label("装箱计划单")]
        public static readonly IRefIdProperty InterPackingPlanIdProperty = P<TailBox>.RegisterRefId<double>
            (e => e.InterPackingPlanId);
        public double? InterPackingPlanId
        {
            get { return (double?)this.GetRefNullableId(InterPackingPlanIdProperty); }
            set { this.SetRefNullableId(InterPackingPlanIdProperty, value); }
        }

        /// <summary>
        /// Registered against InterPackingPlanIdProperty, so this entity reference and the id above
        /// describe the same link.
        /// </summary>
        public static readonly RefEntityProperty<WMS.Shipment.InterPackingPlans.InterPackingPlan> InterPackingPlanProperty = P<TailBox>.RegisterRef<WMS.Shipment.InterPackingPlans.InterPackingPlan>
            (e => e.InterPackingPlan, InterPackingPlanIdProperty);
        public WMS.Shipment.InterPackingPlans.InterPackingPlan InterPackingPlan
        {
            get { return this.GetRefEntity(InterPackingPlanProperty); }
            set { this.SetRefEntity(InterPackingPlanProperty, value); }
        }

        /// <summary>
        /// Stored separately from the InterPackingPlan reference; nothing in this class copies the
        /// plan's number into it, so the two can differ if only one is set.
        /// </summary>
        [Label("装箱计划单号")]
        public static readonly Property<string> InterPackingPlanNoProperty = P<TailBox>.Register(e => e.InterPackingPlanNo);
        public string InterPackingPlanNo
        {
            get { return this.GetProperty(InterPackingPlanNoProperty); }
            set { this.SetProperty(InterPackingPlanNoProperty, value); }
        }

        /// <summary>
        /// FullQty, PackQty and NotPackQty are three independent stored decimals; if a caller sets
        /// FullQty to 10 and PackQty to 6, NotPackQty keeps whatever was last assigned rather than
        /// becoming 4.
        /// </summary>
        [Label("尾箱总数")]
        public static readonly Property<decimal> FullQtyProperty = P<TailBox>.Register(e => e.FullQty);
        public decimal FullQty
        {
            get { return this.GetProperty(FullQtyProperty); }
            set { this.SetProperty(FullQtyProperty, value); }
        }

        /// <summary>
        /// Set directly by callers; no code here derives it from Qty or checks it against FullQty.
        /// </summary>
        [Label("尾箱已装数")]
        public static readonly Property<decimal> PackQtyProperty = P<TailBox>.Register(e => e.PackQty);
        public decimal PackQty
        {
            get { return this.GetProperty(PackQtyProperty); }
            set { this.SetProperty(PackQtyProperty, value); }
        }

        /// <summary>
        /// Not computed from the two quantities above, so a caller that changes either must also
        /// set this value itself.
        /// </summary>
        [Label("尾箱未装数")]
        public static readonly Property<decimal> NotPackQtyProperty = P<TailBox>.Register(e => e.NotPackQty);
        public decimal NotPackQty
        {
            get { return this.GetProperty(NotPackQtyProperty); }
            set { this.SetProperty(NotPackQtyProperty, value); }
        }

        /// <summary>
        /// Stored copy of the requirement bill number; the read-only PackRequireBillNoView below
        /// reads the same number through the PackingRequireBill reference instead.
        /// </summary>
        [Label("装箱需求单号")]
        public static readonly Property<string> PackingRequireBillNoProperty = P<TailBox>.Register(e => e.PackingRequireBillNo);
        public string PackingRequireBillNo
        {
            get { return this.GetProperty(PackingRequireBillNoProperty); }
            set { this.SetProperty(PackingRequireBillNoProperty, value); }
        }

        /// <summary>
        /// Nullable like the packing plan id, so a tail box can exist without a linked packing
        /// requirement bill.
        /// </summary>
        [Label("国际装箱需求单")]
        public static readonly IRefIdProperty PackingRequireBillIdProperty = P<TailBox>.RegisterRefId<double>
            (e => e.PackingRequireBillId);
        public double? PackingRequireBillId
        {
            get { return (double?)this.GetRefNullableId(PackingRequireBillIdProperty); }
            set { this.SetRefNullableId(PackingRequireBillIdProperty, value); }
        }

        public static readonly RefEntityProperty<WMS.Shipment.PackingRequireBills.PackingRequireBill> PackingRequireBillProperty = P<TailBox>.RegisterRef<WMS.Shipment.PackingRequireBills.PackingRequireBill>
            (e => e.PackingRequireBill, PackingRequireBillIdProperty);
        public WMS.Shipment.PackingRequireBills.PackingRequireBill PackingRequireBill
        {
            get { return this.GetRefEntity(PackingRequireBillProperty); }
            set { this.SetRefEntity(PackingRequireBillProperty, value); }
        }

        /// <summary>
        /// Unlike the other references, ItemId is non-nullable: it uses GetRefId/SetRefId and a
        /// plain double, so every tail box is expected to carry an item id.
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<TailBox>.RegisterRefId<double>
            (e => e.ItemId);
        public double ItemId
        {
            get { return (double)this.GetRefId(ItemIdProperty); }
            set { this.SetRefId(ItemIdProperty, value); }
        }

        /// <summary>
        /// Registered against ItemIdProperty; the ItemCode, ItemName, SpecificationModel and
        /// ItemWeight views below all read through this reference.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<TailBox>.RegisterRef<CYVIVO.Items.Item>
            (e => e.Item, ItemIdProperty);
        public CYVIVO.Items.Item Item
        {
            get { return this.GetRefEntity(ItemProperty); }
            set { this.SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// Free-text BOM version stored on the tail box itself, not read from Item.
        /// </summary>
        [Label("BOM版本")]
        public static readonly Property<string> BomNumberProperty = P<TailBox>.Register(e => e.BomNumber);
        public string BomNumber
        {
            get { return this.GetProperty(BomNumberProperty); }
            set { this.SetProperty(BomNumberProperty, value); }
        }

        /// <summary>
        /// Nullable customer id; when it is null, the CustomerCode and CustomerName views below
        /// have no customer to read from.
        /// </summary>
        [Label("客户")]
        public static readonly IRefIdProperty CustomerIdProperty = P<TailBox>.RegisterRefId<double>
            (e => e.CustomerId);
        public double? CustomerId
        {
            get { return (double?)this.GetRefNullableId(CustomerIdProperty); }
            set { this.SetRefNullableId(CustomerIdProperty, value); }
        }

        public static readonly RefEntityProperty<CSM.Customers.Customer> CustomerProperty = P<TailBox>.RegisterRef<CSM.Customers.Customer>
            (e => e.Customer, CustomerIdProperty);
        public CSM.Customers.Customer Customer
        {
            get { return this.GetRefEntity(CustomerProperty); }
            set { this.SetRefEntity(CustomerProperty, value); }
        }

        /// <summary>
        /// Nullable enum, so a record can carry no product type at all, separate from any default
        /// enum member.
        /// </summary>
        [Label("产品类型")]
        public static readonly Property<ProductType?> ProductTypeProperty = P<TailBox>.Register(e => e.ProductType);
        public ProductType? ProductType
        {
            get { return this.GetProperty(ProductTypeProperty); }
            set { this.SetProperty(ProductTypeProperty, value); }
        }

        /// <summary>
        /// Read-only view whose value is registered as PackingRequireBill.No; it has no setter, so
        /// it changes only when the referenced bill changes.
        /// </summary>
        [Label("装箱需求单号")]
        public static readonly Property<string> PackRequireBillNoViewProperty = P<TailBox>.RegisterView(e => e.PackRequireBillNoView, p => p.PackingRequireBill.No);
        public string PackRequireBillNoView
        {
            get { return this.GetProperty(PackRequireBillNoViewProperty); }
        }

        /// <summary>
        /// Read-only view over Item.Code, following the ItemId reference.
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<TailBox>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        public string ItemCode
        {
            get { return this.GetProperty(ItemCodeProperty); }
        }

        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<TailBox>.RegisterView(e => e.ItemName, p => p.Item.Name);
        public string ItemName
        {
            get { return this.GetProperty(ItemNameProperty); }
        }

        /// <summary>
        /// Read-only view over Item.SpecificationModel; there is no stored copy on TailBox.
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> SpecificationModelProperty = P<TailBox>.RegisterView(e => e.SpecificationModel, p => p.Item.SpecificationModel);
        public string SpecificationModel
        {
            get { return this.GetProperty(SpecificationModelProperty); }
        }

        /// <summary>
        /// Declared decimal? to match Item.Weight, so a missing weight reads as null rather than
        /// zero.
        /// </summary>
        [Label("物料净重")]
        public static readonly Property<decimal?> ItemWeightProperty = P<TailBox>.RegisterView(e => e.ItemWeight, p => p.Item.Weight);
        public decimal? ItemWeight
        {
            get { return this.GetProperty(ItemWeightProperty); }
        }

        /// <summary>
        /// Read-only view over Customer.Code through the nullable CustomerId reference.
        /// </summary>
        [Label("客户编码")]
        public static readonly Property<string> CustomerCodeProperty = P<TailBox>.RegisterView(e => e.CustomerCode, p => p.Customer.Code);
        public string CustomerCode
        {
            get { return this.GetProperty(CustomerCodeProperty); }
        }

        /// <summary>
        /// Read-only view over Customer.Name, reached through the same customer reference as
        /// CustomerCode.
        /// </summary>
        [Label("客户名称")]
        public static readonly Property<string> CustomerNameProperty = P<TailBox>.RegisterView(e => e.CustomerName, p => p.Customer.Name);
        public string CustomerName
        {
            get { return this.GetProperty(CustomerNameProperty); }
        }

        /// <summary>
        /// TailBoxConfig marks this property DontMapColumn, so it has no column in TAIL_BOX and a
        /// value set here has nowhere in the table to be saved.
        /// </summary>
        [Label("是否选中")]
        public static readonly Property<bool> IsCheckProperty = P<TailBox>.Register(e => e.IsCheck);
        public bool IsCheck
        {
            get { return this.GetProperty(IsCheckProperty); }
            set { this.SetProperty(IsCheckProperty, value); }
        }
    }
}
