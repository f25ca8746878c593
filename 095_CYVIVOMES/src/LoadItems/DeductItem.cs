/*
 * Defines a root entity that records an item deducted against a work order. The item is held both
 * as an id and as a reference on that id, and its code is exposed through a read-only view
 * property. An extension property string, a replacement number and an optional receipt id complete
 * the row, and the config maps all properties to the entity's table.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.MES.LoadItems
{
    /// <summary>
    /// 扣料清单（装载扣减的物料，退料生成收货单时回写收货单）
    /// </summary>
    [Serializable, RootEntity]
    [Label("扣料清单")]
    public class DeductItem : DataEntity
    {
        /// <summary>
        /// A plain required double, not a reference like ItemId, so no work order entity is
        /// reachable from this row.
        /// </summary>
        [Label("工单")]
        public static readonly Property<double> WorkOrderIdProperty = P<DeductItem>.Register(e => e.WorkOrderId);
        public double WorkOrderId
        {
            get { return GetProperty(WorkOrderIdProperty); }
            set { SetProperty(WorkOrderIdProperty, value); }
        }

        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<DeductItem>.RegisterRefId(e => e.ItemId);
        public double ItemId
        {
            get { return GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        /// <summary>
        /// Registered on ItemIdProperty, so Item and ItemId describe the same link.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<DeductItem>.RegisterRef(e => e.Item, ItemIdProperty);
        public CYVIVO.Items.Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// Registered as a view over Item.Code with only a getter, so it changes only when Item or
        /// ItemId changes.
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<DeductItem>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
        }

        [Label("扩展属性")]
        public static readonly Property<string> ItemExtPropProperty = P<DeductItem>.Register(e => e.ItemExtProp);
        public string ItemExtProp
        {
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }

        [Label("替代号")]
        public static readonly Property<string> ReplaceNoProperty = P<DeductItem>.Register(e => e.ReplaceNo);
        public string ReplaceNo
        {
            get { return GetProperty(ReplaceNoProperty); }
            set { SetProperty(ReplaceNoProperty, value); }
        }

        /// <summary>
        /// Nullable, so a row can exist with no receipt id stored.
        /// </summary>
        [Label("退料收货单")]
        public static readonly Property<double?> AsnIdProperty = P<DeductItem>.Register(e => e.AsnId);
        public double? AsnId
        {
            get { return GetProperty(AsnIdProperty); }
            set { SetProperty(AsnIdProperty, value); }
        }
    }

    internal class DeductItemConfig : EntityConfig<DeductItem>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable().MapAllProperties();
        }
    }
}
