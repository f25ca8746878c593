/*
 * Records one item code conversion: a quantity of one item taken out on a shipping order and a
 * quantity of another item taken in on an Asn. Each side stores a tight reference to its order, an
 * item reference and a decimal quantity. Read-only view properties follow those references to show
 * item names, specification models and order numbers. ItemChangeHistoryConfig maps the entity to
 * ITEM_CHANGE_HIS.
 */
using System;
using CYVIVO;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.ObjectModel.Validation;
using CYVIVO.Domain;
using CYVIVO.Log;
using CYVIVO.MetaModel;
using System.Linq.Expressions;
using CYVIVO.Core;
using CYVIVO.WMS.Receipt.OtherReceipt;
using CYVIVO.WMS.Receipt;
using CYVIVO.Items;
using CYVIVO.WMS.Shipment;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 物料代码转换记录
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(ItemChangeHistoryCriteria))]
    [Label("物料代码转换记录")]
    public class ItemChangeHistory : DataEntity
    {
        #region 基础属性

        /// <summary>
        /// 发运单ID
        /// </summary>
        [Label("发运单")]
        public static readonly IRefIdProperty ShippingOrderIdProperty = P<ItemChangeHistory>.RegisterRefId(e => e.ShippingOrderId, ReferenceType.Tight);

        /// <summary>
        /// Unlike the nullable ids on Asn, all four ids here are plain double values read by
        /// casting GetRefId. All four references are registered as Tight.
        /// </summary>
        public double ShippingOrderId
        {
            get { return (double)GetRefId(ShippingOrderIdProperty); }
            set { SetRefId(ShippingOrderIdProperty, value); }
        }
        /// <summary>
        /// Built on ShippingOrderIdProperty, so ShippingOrder and ShippingOrderId describe one
        /// reference. The same pairing is repeated for OutItem, Asn and InItem.
        /// </summary>
        public static readonly RefEntityProperty<ShippingOrder> ShippingOrderProperty = P<ItemChangeHistory>.RegisterRef(e => e.ShippingOrder, ShippingOrderIdProperty);
        public ShippingOrder ShippingOrder
        {
            get { return GetRefEntity(ShippingOrderProperty); }
            set { SetRefEntity(ShippingOrderProperty, value); }
        }

        /// <summary>
        /// 转出物料ID
        /// </summary>
        [Label("转出物料")]
        public static readonly IRefIdProperty OutItemIdProperty = P<ItemChangeHistory>.RegisterRefId(e => e.OutItemId, ReferenceType.Tight);

        public double OutItemId
        {
            get { return (double)GetRefId(OutItemIdProperty); }
            set { SetRefId(OutItemIdProperty, value); }
        }
        public static readonly RefEntityProperty<Item> OutItemProperty = P<ItemChangeHistory>.RegisterRef(e => e.OutItem, OutItemIdProperty);
        public Item OutItem
        {
            get { return GetRefEntity(OutItemProperty); }
            set { SetRefEntity(OutItemProperty, value); }
        }

        /// <summary>
        /// 转出数量
        /// </summary>
        [Label("转出数量")]
        public static readonly Property<decimal> OutQtyProperty = P<ItemChangeHistory>.Register(e => e.OutQty);

        /// <summary>
        /// Quantity removed under OutItem, stored separately from InQty. Nothing in this entity
        /// ties the two together, so a row can hold, for example, 10 out and 5 in.
        /// </summary>
        public decimal OutQty
        {
            get { return GetProperty(OutQtyProperty); }

            set { SetProperty(OutQtyProperty, value); }
        }

        /// <summary>
        /// 到货单ID
        /// </summary>
        [Label("入库单")]
        public static readonly IRefIdProperty AsnIdProperty = P<ItemChangeHistory>.RegisterRefId(e => e.AsnId, ReferenceType.Tight);

        public double AsnId
        {
            get { return (double)GetRefId(AsnIdProperty); }
            set { SetRefId(AsnIdProperty, value); }
        }
        /// <summary>
        /// The receiving side points at the Asn root entity, and AsnNo below reads its No through
        /// this reference.
        /// </summary>
        public static readonly RefEntityProperty<Asn> AsnProperty = P<ItemChangeHistory>.RegisterRef(e => e.Asn, AsnIdProperty);
        public Asn Asn
        {
            get { return GetRefEntity(AsnProperty); }
            set { SetRefEntity(AsnProperty, value); }
        }

        /// <summary>
        /// 转入物料ID
        /// </summary>
        [Label("转入物料")]
        public static readonly IRefIdProperty InItemIdProperty = P<ItemChangeHistory>.RegisterRefId(e => e.InItemId, ReferenceType.Tight);

        public double InItemId
        {
            get { return (double)GetRefId(InItemIdProperty); }
            set { SetRefId(InItemIdProperty, value); }
        }
        public static readonly RefEntityProperty<Item> InItemProperty = P<ItemChangeHistory>.RegisterRef(e => e.InItem, InItemIdProperty);
        public Item InItem
        {
            get { return GetRefEntity(InItemProperty); }
            set { SetRefEntity(InItemProperty, value); }
        }

        /// <summary>
        /// 转入数量
        /// </summary>
        [Label("转入数量")]
        public static readonly Property<decimal> InQtyProperty = P<ItemChangeHistory>.Register(e => e.InQty);

        public decimal InQty
        {
            get { return GetProperty(InQtyProperty); }

            set { SetProperty(InQtyProperty, value); }
        }
        /// <summary>
        /// 转出物料名称
        /// </summary>
        [Label("转出物料名称")]
        public static readonly Property<string> OutItemNameProperty =
            P<ItemChangeHistory>.RegisterView(e => e.OutItemName, p => p.OutItem.Name);
        /// <summary>
        /// View properties like this one have only a getter. RegisterView derives the value from
        /// the path OutItem.Name, so it is read through the OutItem reference and cannot be set on
        /// the history row.
        /// </summary>
        public string OutItemName
        {
            get { return GetProperty(OutItemNameProperty); }
        }
        /// <summary>
        /// 转出物料规格型号
        /// </summary>
        [Label("转出物料规格型号")]
        public static readonly Property<string> OutItemModelNameProperty =
            P<ItemChangeHistory>.RegisterView(e => e.OutItemModelName, p => p.OutItem.SpecificationModel);
        /// <summary>
        /// Reads SpecificationModel from the outgoing item.
        /// </summary>
        public string OutItemModelName
        {
            get { return GetProperty(OutItemModelNameProperty); }
        }
        /// <summary>
        /// 转出单号
        /// </summary>
        [Label("转出单号")]
        public static readonly Property<string> ShippingOrderNoProperty =
            P<ItemChangeHistory>.RegisterView(e => e.ShippingOrderNo, p => p.ShippingOrder.No);
        /// <summary>
        /// Number of the shipping order the item left on, read through ShippingOrder.
        /// </summary>
        public string ShippingOrderNo
        {
            get { return GetProperty(ShippingOrderNoProperty); }
        }

        /// <summary>
        /// 转入物料名称
        /// </summary>
        [Label("转入物料名称")]
        public static readonly Property<string> InItemNameProperty =
            P<ItemChangeHistory>.RegisterView(e => e.InItemName, p => p.InItem.Name);
        /// <summary>
        /// The incoming side mirrors the outgoing views: InItemName, InItemModelName and AsnNo read
        /// through InItem and Asn.
        /// </summary>
        public string InItemName
        {
            get { return GetProperty(InItemNameProperty); }
        }
        /// <summary>
        /// 转入物料规格型号
        /// </summary>
        [Label("转入物料规格型号")]
        public static readonly Property<string> InItemModelNameProperty =
            P<ItemChangeHistory>.RegisterView(e => e.InItemModelName, p => p.InItem.SpecificationModel);
        public string InItemModelName
        {
            get { return GetProperty(InItemModelNameProperty); }
        }
        /// <summary>
        /// 转入单号
        /// </summary>
        [Label("转入单号")]
        public static readonly Property<string> AsnNoProperty =
            P<ItemChangeHistory>.RegisterView(e => e.AsnNo, p => p.Asn.No);
        public string AsnNo
        {
            get { return GetProperty(AsnNoProperty); }
        }
        #endregion

        #region 构造函数

        /// <summary>
        /// Sets nothing, so every property starts at its registered default.
        /// </summary>
        public ItemChangeHistory() { }

        #endregion
    }

    internal class ItemChangeHistoryConfig : EntityConfig<ItemChangeHistory>
    {
        protected override void ConfigMeta()
        {
            #region 映射成列

            // Maps all registered properties with no column lengths, exclusions or indexes, unlike
            // AsnConfig.
            Meta.MapTable("ITEM_CHANGE_HIS").MapAllProperties();

            #endregion

            this.Meta.EnablePhantoms();
        }
    }
}
