/*
 * Records a pairing between an item and batch and a second, linked item and batch, along with a
 * generated code and an enable state. Each reference is stored as an id property with a reference
 * property registered on top of it. Getter-only view properties read names from the two referenced
 * items and their managers. The controller looks rows up by code, checks a new pairing against
 * existing rows in either order, and searches by item or manager name.
 */
namespace CYVIVO.WMS
{
    using System;
    using CYVIVO.Common.Configs;
    using CYVIVO.Domain;
    using CYVIVO.Domain.ORM;
    using CYVIVO.MetaModel;
    using CYVIVO.ObjectModel;
    using CYVIVO.WMS.SupportItems;
    using CYVIVO.WMS.SupportItems.Configs;

    /// <summary>
    /// Condition queries use SupportItemCriteria, and SupportItemCodeConfig holds the number rule
    /// that the controller reads when it generates Code.
    /// </summary>
    [Serializable]
    [RootEntity, ConditionQueryType(typeof(SupportItemCriteria))]
    [EntityWithConfig(typeof(SupportItemCodeConfig))]
    [Label("配套物料清单")]
    [DisplayMember("Code")]
    public class SupportItem : DataEntity, IStateEntity
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public SupportItem()
        {
            // New rows start enabled, so State already has a value before any caller sets it.
            State = State.Enable;
        }

        /// <summary>
        /// The new modifier hides any inherited member named StateProperty; code that goes through
        /// the base type resolves to that member, not this one.
        /// </summary>
        [Label("状态")]
        public static readonly new Property<State> StateProperty = P<SupportItem>.Register(e => e.State);
        /// <summary>
        /// 状态
        /// </summary>
        public State State
        {
            get { return this.GetProperty(StateProperty); }
            set { this.SetProperty(StateProperty, value); }
        }

        [Label("编码")]
        public static readonly new Property<string> CodeProperty = P<SupportItem>.Register(e => e.Code);
        /// <summary>
        /// 编码
        /// </summary>
        public string Code
        {
            get { return this.GetProperty(CodeProperty); }
            set { this.SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// ItemProperty is registered on this id property, so the id and the Item object describe
        /// the same reference.
        /// </summary>
        [Label("物料编码")]
        public static readonly IRefIdProperty ItemIdProperty = P<SupportItem>.RegisterRefId(e => e.ItemId);
        /// <summary>
        /// 物料编码
        /// </summary>
        public double ItemId
        {
            get { return (double)this.GetRefId(ItemIdProperty); }
            set { this.SetRefId(ItemIdProperty, value); }
        }

        public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<SupportItem>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 物料
        /// </summary>
        public CYVIVO.Items.Item Item
        {
            get { return this.GetRefEntity(ItemProperty); }
            set { this.SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// A pairing needs a batch on the item side, and the duplicate check compares this value
        /// exactly.
        /// </summary>
        [Label("批次号"), Required]
        public static readonly Property<string> BatchCodeProperty = P<SupportItem>.Register(e => e.BatchCode);
        /// <summary>
        /// 批次号
        /// </summary>
        public string BatchCode
        {
            get { return this.GetProperty(BatchCodeProperty); }
            set { this.SetProperty(BatchCodeProperty, value); }
        }

        /// <summary>
        /// The duplicate check also compares the new row's ItemId against this column, so an
        /// existing row can match from either side.
        /// </summary>
        [Label("关联物料编码")]
        public static readonly IRefIdProperty LinkItemIdProperty = P<SupportItem>.RegisterRefId(e => e.LinkItemId);
        /// <summary>
        /// 关联物料编码
        /// </summary>
        public double LinkItemId
        {
            get { return (double)this.GetRefId(LinkItemIdProperty); }
            set { this.SetRefId(LinkItemIdProperty, value); }
        }

        public static readonly RefEntityProperty<CYVIVO.Items.Item> LinkItemProperty = P<SupportItem>.RegisterRef(e => e.LinkItem, LinkItemIdProperty);
        /// <summary>
        /// 关联物料
        /// </summary>
        public CYVIVO.Items.Item LinkItem
        {
            get { return this.GetRefEntity(LinkItemProperty); }
            set { this.SetRefEntity(LinkItemProperty, value); }
        }

        /// <summary>
        /// Required, like BatchCode, on the linked side.
        /// </summary>
        [Label("关联批次"), Required]
        public static readonly Property<string> LinkBatchCodeProperty = P<SupportItem>.Register(e => e.LinkBatchCode);
        /// <summary>
        /// 关联批次
        /// </summary>
        public string LinkBatchCode
        {
            get { return this.GetProperty(LinkBatchCodeProperty); }
            set { this.SetProperty(LinkBatchCodeProperty, value); }
        }

        #region ViewProperties

        /// <summary>
        /// Has only a getter and follows Item.Name; controller queries pass LoadWithViewProperty so
        /// it is filled on the rows they return.
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<SupportItem>.RegisterView(e => e.ItemName, p => p.Item.Name);
        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            get { return this.GetProperty(ItemNameProperty); }
        }

        /// <summary>
        /// Reaches two levels, through Item and then its ItemManager; the controller's manager-name
        /// filter joins items to employees in the same way.
        /// </summary>
        [Label("物料负责人")]
        public static readonly Property<string> ItemManagerNameProperty = P<SupportItem>.RegisterView(e => e.ItemManagerName, p => p.Item.ItemManager.Name);
        /// <summary>
        /// 物料负责人
        /// </summary>
        public string ItemManagerName
        {
            get { return this.GetProperty(ItemManagerNameProperty); }
        }

        /// <summary>
        /// Same as ItemName, but read through LinkItem.
        /// </summary>
        [Label("关联物料名称")]
        public static readonly Property<string> LinkItemNameProperty = P<SupportItem>.RegisterView(e => e.LinkItemName, p => p.LinkItem.Name);
        /// <summary>
        /// 关联物料名称
        /// </summary>
        public string LinkItemName
        {
            get { return this.GetProperty(LinkItemNameProperty); }
        }

        [Label("关联物料负责人")]
        public static readonly Property<string> LinkItemManagerNameProperty = P<SupportItem>.RegisterView(e => e.LinkItemManagerName, p => p.LinkItem.ItemManager.Name);
        /// <summary>
        /// 关联物料负责人
        /// </summary>
        public string LinkItemManagerName
        {
            get { return this.GetProperty(LinkItemManagerNameProperty); }
        }

        /// <summary>
        /// The config excludes this flag from column mapping, so it exists only on the entity and
        /// does not go to the SUPPORT_ITEM table.
        /// </summary>
        [Label("是否新建")]
        public static readonly Property<bool> IsCreateProperty = P<SupportItem>.Register(e => e.IsCreate);
        /// <summary>
        /// 是否新建
        /// </summary>
        public bool IsCreate
        {
            get { return this.GetProperty(IsCreateProperty); }
            set { this.SetProperty(IsCreateProperty, value); }
        }
        #endregion
    }
}
