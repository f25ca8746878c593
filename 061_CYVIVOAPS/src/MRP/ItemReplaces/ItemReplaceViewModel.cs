/*
 * Defines the entity filled from the item replacement view, with one instance for each pairing of
 * a process tech order BOM line and a replacement detail. Each value is declared twice: as a
 * static Property descriptor registered through P<ItemReplaceViewModel>.Register, and as an
 * instance property whose getter and setter pass that descriptor to GetProperty and SetProperty,
 * so values live in the managed property store rather than in fields. The key type is double, like
 * the IDs it carries. ProductId, FactoryId, CustomerId, MaxQuantity and MaxItemCount are nullable,
 * while the detail-derived ReplaceItemId, Prority and ReplaceRate are not.
 */
using System;
using CYVIVO.ManagedProperty;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Items;
using CYVIVO.APS.Kitting.ItemReplaces;

namespace CYVIVO.APS.MRP.ItemReplaces
{
    /// <summary>
    /// APS物料替代VIEW
    /// Entity Type: RootEntity
    /// </summary>
    [Serializable]
    [RootEntityAttribute]
    public class ItemReplaceViewModel : Entity<double>
    {

        /// <summary>
        /// 制程工艺单ID
        /// </summary>
        [Label("物料ID")]
        public static readonly Property<double> ProcessTechOrderIdProperty = P<ItemReplaceViewModel>.Register(e => e.ProcessTechOrderId);

        /// <summary>
        /// 物料ID
        /// </summary>
        [Label("物料ID")]
        public static readonly Property<double> ItemIdProperty = P<ItemReplaceViewModel>.Register(e => e.ItemId);

        /// <summary>
        /// 产品ID ProductId 来源于制程工艺单的物料ID
        /// </summary>
        [Label("产品ID ProductId 来源于制程工艺单的物料ID")]
        public static readonly Property<double?> ProductIdProperty = P<ItemReplaceViewModel>.Register(e => e.ProductId);

        /// <summary>
        /// 工厂ID
        /// </summary>
        [Label("工厂ID")]
        public static readonly Property<double?> FactoryIdProperty = P<ItemReplaceViewModel>.Register(e => e.FactoryId);

        /// <summary>
        /// 客户名称
        /// </summary>
        [Label("客户名称")]
        public static readonly Property<double?> CustomerIdProperty = P<ItemReplaceViewModel>.Register(e => e.CustomerId);

        /// <summary>
        /// 最大替代数量
        /// </summary>
        [Label("最大替代数量")]
        public static readonly Property<decimal?> MaxQuantityProperty = P<ItemReplaceViewModel>.Register(e => e.MaxQuantity);

        /// <summary>
        /// 替代物料款数
        /// </summary>
        [Label("替代物料款数")]
        public static readonly Property<int?> MaxItemCountProperty = P<ItemReplaceViewModel>.Register(e => e.MaxItemCount);

        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<State> StateProperty = P<ItemReplaceViewModel>.Register(e => e.State);

        /// <summary>
        /// 替代物料
        /// </summary>
        public static readonly Property<double> ReplaceItemIdProperty = P<ItemReplaceViewModel>.Register(e => e.ReplaceItemId);

        /// <summary>
        /// 替代优先级
        /// </summary>
        [Label("替代优先级")]
        public static readonly Property<int> ProrityProperty = P<ItemReplaceViewModel>.Register(e => e.Prority);

        /// <summary>
        /// 替代系数
        /// </summary>
        [Label("替代系数")]
        public static readonly Property<decimal> ReplaceRateProperty = P<ItemReplaceViewModel>.Register(e => e.ReplaceRate);

        /// <summary>
        /// 组合替代
        /// </summary>
        [Label("组合替代号")]
        public static readonly Property<string> GroupCodeProperty = P<ItemReplaceViewModel>.Register(e => e.GroupCode);

        /// <summary>
        /// 制程工艺单ID
        /// </summary>
        public double ProcessTechOrderId
        {
            // Comes from the BOM line's ProcessTechOrderId, not from the replacement header, and
            // ReplaceController filters view rows on this value.
            get { return GetProperty(ProcessTechOrderIdProperty); }
            set { SetProperty(ProcessTechOrderIdProperty, value); }
        }

        /// <summary>
        /// 物料ID
        /// </summary>
        public double ItemId
        {
            // The header's item, the one being replaced; it is also the key that joined the header
            // to BOM lines.
            get { return GetProperty(ItemIdProperty); }
            set { SetProperty(ItemIdProperty, value); }
        }

        /// <summary>
        /// 产品ID ProductId 来源于制程工艺单的物料ID
        /// </summary>
        public double? ProductId
        {
            // Taken from the replacement header's ProductId, so it can be null when the header has
            // none.
            get { return GetProperty(ProductIdProperty); }
            set { SetProperty(ProductIdProperty, value); }
        }

        /// <summary>
        /// 工厂ID
        /// </summary>
        public double? FactoryId
        {
            // Filled from the header's PlantId through the Factory_Id column.
            get { return GetProperty(FactoryIdProperty); }
            set { SetProperty(FactoryIdProperty, value); }
        }

        /// <summary>
        /// 客户名称
        /// </summary>
        public double? CustomerId
        {
            // Holds the header's numeric CustomerId value, not text.
            get { return GetProperty(CustomerIdProperty); }
            set { SetProperty(CustomerIdProperty, value); }
        }

        /// <summary>
        /// 最大替代数量
        /// </summary>
        public decimal? MaxQuantity
        {
            // A header-level value, so every row produced for the same header carries the same
            // MaxQuantity.
            get { return GetProperty(MaxQuantityProperty); }
            set { SetProperty(MaxQuantityProperty, value); }
        }

        /// <summary>
        /// 替代物料款数
        /// </summary>
        public int? MaxItemCount
        {
            // Like MaxQuantity, repeated unchanged across all rows for one header.
            get { return GetProperty(MaxItemCountProperty); }
            set { SetProperty(MaxItemCountProperty, value); }
        }

        /// <summary>
        /// 状态
        /// </summary>
        public State State
        {
            // The header's State; details carry no state of their own in this view.
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        /// <summary>
        /// 替代物料
        /// </summary>
        public double ReplaceItemId
        {
            // The detail's ItemId, the substitute item, which differs from ItemId, the item being
            // replaced.
            get { return GetProperty(ReplaceItemIdProperty); }
            set { SetProperty(ReplaceItemIdProperty, value); }
        }

        /// <summary>
        /// 替代优先级
        /// </summary>
        public int Prority
        {
            // Read from the detail's Prority field, so each substitute item has its own value.
            get { return GetProperty(ProrityProperty); }
            set { SetProperty(ProrityProperty, value); }
        }

        /// <summary>
        /// 替代系数
        /// </summary>
        public decimal ReplaceRate
        {
            // Read from the detail's ReplaceRate field as a non-nullable decimal.
            get { return GetProperty(ReplaceRateProperty); }
            set { SetProperty(ReplaceRateProperty, value); }
        }

        /// <summary>
        /// 组合替代
        /// </summary>
        public string GroupCode
        {
            // The view always supplies an empty string here, so any other value can only come from
            // a set in code.
            get { return GetProperty(GroupCodeProperty); }
            set { SetProperty(GroupCodeProperty, value); }
        }

    }
}
