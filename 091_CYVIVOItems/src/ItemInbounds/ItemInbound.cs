/*
 * Root entity linking one item to one inbound type. The link is stored as ItemId, and Item is the
 * entity side of the same reference. ItemCode and ItemName are read-only view properties taken
 * from the referenced item's Code and Name. ItemInboundConfig rejects a second record with the
 * same item and inbound type, and ItemInboundController lists the records for one type.
 */
using CYVIVO.Domain;
using System;
using CYVIVO.Items.ItemGroups;
using CYVIVO.Items.ItemInbounds.Enums;
using CYVIVO.Items.Items;
using CYVIVO.Items.Items.Enums;
using CYVIVO.ObjectModel;

namespace CYVIVO.Items.ItemInbounds
{
    /// <summary>
    /// 实体类--物料与入库类型
    /// </summary>
    [RootEntity]
    [CriteriaQuery]
    [Label("物料与入库类型")]
    [DisplayMember(nameof(Id))]
    [Serializable]
    public class ItemInbound : DataEntity
    {

        /// <summary>
        ///  入库类型 Property
        /// </summary>
        [Label("入库类型")]
        public static readonly Property<InboundType> InboundTypeProperty =
            P<ItemInbound>.Register(e => e.InboundType);
        /// <summary>
        /// 入库类型 
        /// </summary>
        public InboundType InboundType
        {
            get { return GetProperty(InboundTypeProperty); }
            set { SetProperty(InboundTypeProperty, value); }
        }

        /// <summary>
        ///  物料 Property
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<ItemInbound>.RegisterRefId(e => e.ItemId);
        /// <summary>
        /// Registered against ItemIdProperty, so Item and ItemId describe the same reference.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<ItemInbound>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 物料
        /// </summary>
        public Double ItemId
        {
            get { return GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        /// <summary>
        /// 物料
        /// </summary>
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 物料编码 
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<String> ItemCodeProperty = P<ItemInbound>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        /// <summary>
        /// 物料编码
        /// </summary>
        public String ItemCode
        {
            // There is no setter because the value comes from Item.Code through the view
            // registration. GetItemInbounds asks for view properties when loading, so this can be
            // read on its results.
            get { return GetProperty(ItemCodeProperty); }
        }

        /// <summary>
        /// 物料名称 
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<String> ItemNameProperty = P<ItemInbound>.RegisterView(e => e.ItemName, p => p.Item.Name);
        /// <summary>
        /// 物料名称
        /// </summary>
        public String ItemName
        {
            // Read-only like ItemCode, and sourced from Item.Name.
            get { return GetProperty(ItemNameProperty); }
        }



    }

}
