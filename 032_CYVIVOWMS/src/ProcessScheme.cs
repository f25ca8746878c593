/*
 * Root entity for a processing scheme. It holds a code, name, default flag, scheme type and state,
 * plus a reference to one item. Read-only view properties expose item fields (code, name, extend
 * flag, specification, unit name) through the item reference. Two writable text fields hold item
 * extension property data. Child ProcessSchemeDetail rows hang off it as a lazily loaded list.
 * Every accessor reads or writes through the matching static registered property field.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Common;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Common.Configs;
using CYVIVO.Items;
using CYVIVO.Warehouses;
using CYVIVO.Inventory.Commom;
using CommonConfigs = CYVIVO.Common.Configs.CommonConfigs;

namespace CYVIVO.WMS
{
    /// <summary>
    /// 加工配置方案
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember("Code")]
    [Label(@"加工方案")]
    [CriteriaQuery]
    [CYVIVO.Common.Configs.EntityWithConfig(typeof(CommonConfigs.NoConfig))]
    public class ProcessScheme : DataEntity
    {
        #region 属性

        #region Code

        /// <summary>
        /// 获取或设置 方案编码
        /// </summary>
        [Label(@"方案编码")]
        [Required]
        [NotDuplicate]
        [MaxLength(80)]
        public string Code
        {
            // Required and marked NotDuplicate with no parent scope, unlike the batch detail code,
            // which is unique only within its program.
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }


        /// <summary>
        /// Code 属性定义
        /// </summary>
        public static readonly Property<string> CodeProperty = P<ProcessScheme>.Register(e => e.Code);

        #endregion

        #region Name

        /// <summary>
        /// 获取或设置 方案名称
        /// </summary>
        [Label(@"方案名称")]
        [Required]
        [NotDuplicate]
        [MaxLength(240)]
        public string Name
        {
            // Name is also marked NotDuplicate, so two schemes with different codes still cannot
            // share a name.
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }


        /// <summary>
        /// Name 属性定义
        /// </summary>
        public static readonly Property<string> NameProperty = P<ProcessScheme>.Register(e => e.Name);

        #endregion

        #region IsDefault

        /// <summary>
        /// 获取或设置 是否默认
        /// </summary>
        [Label(@"是否默认")]
        public bool IsDefault
        {
            // Plain per-scheme bool. This entity does nothing to limit how many schemes have it
            // set.
            get { return GetProperty(IsDefaultProperty); }
            set { SetProperty(IsDefaultProperty, value); }
        }


        /// <summary>
        /// IsDefault 属性定义
        /// </summary>
        public static readonly Property<bool> IsDefaultProperty = P<ProcessScheme>.Register(e => e.IsDefault);

        #endregion


        #region ProcessSchemeDetailList

        /// <summary>
        /// 获取或设置 加工方案明细
        /// </summary>
        public EntityList<ProcessSchemeDetail> ProcessSchemeDetailList
        {
            get
            {
                // Loaded on first access. With no setter, callers change the contents of the
                // returned list rather than replacing the list itself.
                return GetLazyList(ProcessSchemeDetailListProperty);
            }
        }

        /// <summary>
        /// ProcessSchemeDetailListProperty 属性定义
        /// </summary>
        public static readonly ListProperty<EntityList<ProcessSchemeDetail>> ProcessSchemeDetailListProperty = P<ProcessScheme>.RegisterList(e => e.ProcessSchemeDetailList);
        #endregion


        #region Item

        /// <summary>
        /// 获取或设置 物料编码
        /// </summary>
        [Label(@"物料编码")]
        public double ItemId
        {
            // Non-nullable id with a Normal reference, so the scheme points at an item without
            // owning it, unlike the Parent link on batch details.
            get { return this.GetRefId(ItemIdProperty); }
            set { this.SetRefId(ItemIdProperty, value); }
        }

        /// <summary>
        /// ItemId 属性定义
        /// </summary>
        public static readonly IRefIdProperty ItemIdProperty = P<ProcessScheme>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);

        /// <summary>
        /// 获取或设置 物料编码引用
        /// </summary>
        public Item Item
        {
            // Entity form of ItemId, registered against ItemIdProperty so both describe the same
            // item.
            get { return this.GetRefEntity(ItemProperty); }
            set { this.SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// Item 属性定义
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<ProcessScheme>.RegisterRef(e => e.Item, ItemIdProperty);
        #endregion

        #region ItemCode
        /// <summary>
        /// Item.Code 的快捷方式视图属性。获取设置 物料编码
        /// </summary>
        [Label(@"物料编码")]
        public string ItemCode
        {
            // Has no setter because the value comes from the view path Item.Code. To change it,
            // change ItemId or Item.
            get { return this.GetProperty(ItemCodeProperty); }
        }
		  /// <summary>
        /// ItemCode 属性定义
        /// </summary>
        public static readonly Property<string> ItemCodeProperty = P<ProcessScheme>.RegisterView(e => e.ItemCode,p => p.Item.Code);
        #endregion

        #region ItemName
        /// <summary>
        /// Item.Name 的快捷方式视图属性。获取设置 物料名称
        /// </summary>
        [Label(@"物料名称")]
        public string ItemName
        {
            // Read-only view of Item.Name that follows whichever item the scheme references.
            get { return this.GetProperty(ItemNameProperty); }
        }
		  /// <summary>
        /// ItemName 属性定义
        /// </summary>
        public static readonly Property<string> ItemNameProperty = P<ProcessScheme>.RegisterView(e => e.ItemName, p => p.Item.Name);
        #endregion

        #region ItemEnableExtend
        /// <summary>
        /// Item.EnableExtendProperty 的快捷方式视图属性。获取设置 物料是否扩展
        /// </summary>
        [Label(@"物料是否扩展")]
        public bool ItemEnableExtend
        {
            // Read-only view registered against the referenced item, so it has no setter.
            get { return this.GetProperty(ItemEnableExtendProperty); }
        }
		  /// <summary>
        /// ItemEnableExtend 属性定义
        /// </summary>
        public static readonly Property<bool> ItemEnableExtendProperty = P<ProcessScheme>.RegisterView(e => e.ItemEnableExtend, p => p.Item.EnableExtendProperty);
        #endregion

        #region ItemExtPropName
        /// <summary>
        /// 获取设置 物料扩展属性
        /// </summary>
        [Label(@"物料扩展属性")]
        [MaxLength(500)]
        public string ItemExtPropName
        {
            // A stored, writable field rather than a view, allowing up to 500 characters. The
            // separate ItemExtProp field is limited to 120.
            get { return this.GetProperty(ItemExtPropNameProperty); }
            set { this.SetProperty(ItemExtPropNameProperty, value); }
        }
        /// <summary>
        /// ItemExtPropName 属性定义
        /// </summary>
        public static readonly Property<string> ItemExtPropNameProperty = P<ProcessScheme>.Register(e => e.ItemExtPropName);
        #endregion

        #region ItemExtProp
        /// <summary>
        /// 获取设置 物料扩展属性
        /// </summary>
        [Label(@"物料扩展属性")]
        [MaxLength(120)]
        public string ItemExtProp
        {
            // Stored alongside ItemExtPropName but with a shorter 120-character limit.
            get { return this.GetProperty(ItemExtPropProperty); }
            set { this.SetProperty(ItemExtPropProperty, value); }
        }
        /// <summary>
        /// ItemExtProp 属性定义
        /// </summary>
        public static readonly Property<string> ItemExtPropProperty = P<ProcessScheme>.Register(e => e.ItemExtProp);
        #endregion

        #region SchemeType

        /// <summary>
        /// 获取或设置 方案类型
        /// </summary>
        [Label(@"方案类型")]
        [Required]
        public SchemeType SchemeType
        {
            // Required, so a scheme must carry a SchemeType value before validation passes.
            get { return GetProperty(SchemeTypeProperty); }
            set { SetProperty(SchemeTypeProperty, value); }
        }


        /// <summary>
        /// SchemeType 属性定义
        /// </summary>
        public static readonly Property<SchemeType> SchemeTypeProperty = P<ProcessScheme>.Register(e => e.SchemeType);

        #endregion


        #region ItemSpecificationModel
        /// <summary>
        /// Item.SpecificationModel 的快捷方式视图属性。获取设置 规格型号
        /// </summary>
        [Label(@"规格型号")]
        public string ItemSpecificationModel
        {
            // Read-only view of Item.SpecificationModel that needs no separate save.
            get { return this.GetProperty(ItemSpecificationModelProperty); }
        }
		  /// <summary>
        /// ItemSpecificationModel 属性定义
        /// </summary>
        public static readonly Property<string> ItemSpecificationModelProperty = P<ProcessScheme>.RegisterView(e => e.ItemSpecificationModel, p => p.Item.SpecificationModel);
        #endregion

        #region ItemUnitName
        /// <summary>
        /// Item.Unit.Name 的快捷方式视图属性。获取设置 单位
        /// </summary>
        [Label(@"单位")]
        public string ItemUnitName
        {
            // Reads through two references, Item and then Unit, so its value depends on both the
            // item and that item's unit.
            get { return this.GetProperty(ItemUnitNameProperty); }
        }
		  /// <summary>
        /// ItemUnitName 属性定义
        /// </summary>
        public static readonly Property<string> ItemUnitNameProperty = P<ProcessScheme>.RegisterView(e => e.ItemUnitName, p => p.Item.Unit.Name);
        #endregion

        #region State

        /// <summary>
        /// 获取设置 方案状态
        /// </summary>
        [Label(@"方案状态")]
        public State State
        {
            // Stored as a State enum value, with no Required attribute.
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        /// <summary>
        /// State 属性定义
        /// </summary>
        public static readonly Property<State> StateProperty = P<ProcessScheme>.Register(e => e.State);
        #endregion
        #endregion
    }
}
