/*
 * Declares one detail row of a replacement rule. A row names a replacement item with a priority, a
 * replacement rate and extended-property values, and is tied to its owning ItemReplace through a
 * parent-type reference. The constructor seeds Prority and ReplaceRate before any caller sets
 * them. ItemReplaceDetailRule and ItemReplaceDetailNotDuplicateRule validate these rows on insert
 * and update. ItemRplaceDetailConfig maps the row to APS_ITEM_REPL_DTL.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using System.Linq.Expressions;
using CYVIVO.Items;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Kitting.ItemReplaces
{
    /// <summary>
    /// 物料替代规则明细 实体类型。
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("物料替代规则明细")]
    public class ItemReplaceDetail : DataEntity
    {
        /// <summary>
        /// A new row starts at Prority 50 and ReplaceRate 1. A rate of 1 already passes
        /// ItemReplaceDetailRule's greater-than-zero check, so a row saved without touching
        /// ReplaceRate is not rejected for its rate.
        /// </summary>
        public ItemReplaceDetail()
        {
            this.Prority = 50;
            this.ReplaceRate = 1;
        }
 
        /// <summary>
        /// 获取/设置 属性值。
        /// </summary>
        [Label("替代优先级")]
        public static readonly Property<int> ProrityProperty = P<ItemReplaceDetail>.Register(e => e.Prority);

        /// <summary>
        /// 替代优先级
        ///</summary>
        public int Prority
        {
            // A plain int with 50 as the constructor default; no rule in these files bounds it.
            get { return GetProperty(ProrityProperty); }
            set { SetProperty(ProrityProperty, value); }
        }
        
        /// <summary>
        /// 获取/设置 属性值。
        /// </summary>
        [Label("替代系数")]
        public static readonly Property<decimal> ReplaceRateProperty = P<ItemReplaceDetail>.Register(e => e.ReplaceRate);

        /// <summary>
        /// 替代系数
        ///</summary>
        public decimal ReplaceRate
        {
            // Must be above zero on insert or update: 0 and -0.5 are rejected, while 0.5 and 1 are
            // accepted.
            get { return GetProperty(ReplaceRateProperty); }
            set { SetProperty(ReplaceRateProperty, value); }
        }

        /// <summary>
        /// 获取/设置 属性值。
        /// </summary>
        [Label("扩展属性")]
        public static readonly Property<string> ItemExtPropProperty = P<ItemReplaceDetail>.Register(e => e.ItemExtProp);
        
        /// <summary>
        /// 扩展属性代码
        ///</summary>
        public string ItemExtProp
        {
            // Kept on the row separately from the parent's ItemExtProp; neither detail rule reads
            // it.
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }
        

        /// <summary>
        /// 获取/设置 属性值。
        /// </summary>
        [Label("扩展属性值")]
        public static readonly Property<string> ItemExtPropNameProperty = P<ItemReplaceDetail>.Register(e => e.ItemExtPropName);
        
        /// <summary>
        /// 扩展属性名称
        ///</summary>
        public string ItemExtPropName
        {
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }
 

        public static readonly IRefIdProperty ItemIdProperty =
            P<ItemReplaceDetail>.RegisterRefId(e => e.ItemId);

        /// <summary>
        /// ItemId 替代物料id
        /// </summary>
        public double ItemId
        {
            // Non-nullable replacement item. ItemReplaceDetailRule rejects it when it equals the
            // parent's ItemId, and the duplicate rule rejects it when it repeats under the same
            // parent.
            get { return GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }

        public static readonly RefEntityProperty<Item> ItemProperty =
            P<ItemReplaceDetail>.RegisterRef(e => e.Item, ItemIdProperty);

        /// <summary>
        /// 获取/设置 引用对象属性值。
        /// </summary>
        public Item Item
        {
            get { return this.GetRefEntity(ItemProperty); }
            set { this.SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// ReferenceType.Parent marks ItemReplace as the owner of this row, matching the Details
        /// list there. The duplicate rule pairs this id with ItemId.
        /// </summary>
        public static readonly IRefIdProperty ItemReplaceIdProperty =
            P<ItemReplaceDetail>.RegisterRefId(e => e.ItemReplaceId, ReferenceType.Parent);

        /// <summary>
        /// ItemReplaceId 物料替代单号
        /// </summary>
        public double ItemReplaceId
        {
            get { return GetRefId(ItemReplaceIdProperty); }
            set { SetRefId(ItemReplaceIdProperty, value); }
        }

        public static readonly RefEntityProperty<ItemReplace> ItemReplaceProperty =
            P<ItemReplaceDetail>.RegisterRef(e => e.ItemReplace, ItemReplaceIdProperty);

        /// <summary>
        /// 获取/设置 引用对象属性值。
        /// </summary>
        public ItemReplace ItemReplace
        {
            get { return this.GetRefEntity(ItemReplaceProperty); }
            set { this.SetRefEntity(ItemReplaceProperty, value); }
        }


        /// <summary>
        /// Read-only; its value comes from the replacement item's Name through the Item reference.
        /// </summary>
        [Label("替代物料名称")]
        public static readonly Property<string> ItemNameProperty = P<ItemReplaceDetail>.RegisterView(e => e.ItemName,
            p => p.Item.Name);

        /// <summary>
        /// 获取/设置 引用名称。
        /// </summary>
        public string ItemName
        {
            get { return this.GetProperty(ItemNameProperty); }
        }

    }

    ///<summary>
    /// 物料替代规则明细 实体配置类，实现实体元数据定义。
    ///</summary>
    internal class ItemRplaceDetailConfig : CYVIVO.MetaModel.EntityConfig<ItemReplaceDetail>
    {
        /// <summary>
        /// Maps every registered detail property to APS_ITEM_REPL_DTL and enables phantoms on its
        /// metadata.
        /// </summary>
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("APS_ITEM_REPL_DTL").MapAllProperties();
            this.Meta.EnablePhantoms();
        }
    }
}
