/*
 * Defines a persisted batch scheme that says how lot codes are produced. It holds a code, a name,
 * a remark, a reference to the number rule that generates lot codes, flags for using the
 * production batch code and for merging lots under one ASN, a state, an init flag, and a list of
 * detail rows. Each field is registered once as a static managed-property descriptor. The instance
 * accessors read and write through GetProperty and SetProperty, so values live in the framework's
 * property store and not in backing fields. The config class maps the entity to the
 * Item_Batch_Program table. The controller reads LotNumberRule and IsProductLot when it builds lot
 * codes.
 */
using System;
using CYVIVO.Inventory.Commom;
using CYVIVO.Common.NumberRules;
using System.Linq.Expressions;
using CYVIVO.ManagedProperty;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.Common.Configs;
using CYVIVO.Core.Algorithms;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.ItemBatch.Configs;
using CYVIVO.Domain.Validation;
using CYVIVO.Data.Transaction;
using CYVIVO.EventMessages;
using CYVIVO.ObjectModel;
using CYVIVO.Packages;

namespace CYVIVO.WMS
{
    #region ItemBatchProgram
    /// <summary>物料批次方案
    [Serializable, RootEntity, CriteriaQuery]
    [CYVIVO.Common.Configs.EntityWithConfig(typeof(CYVIVO.WMS.ItemBatch.Configs.BatchProgramCodeConfig))]
    [CYVIVO.Common.Configs.EntityWithConfig(typeof(CYVIVO.WMS.ItemBatch.configs.ItemStockDataBatchProgramConfig))]
    [Label("物料批次方案"), DisplayMember("Code")]
    public class ItemBatchProgram : DataEntity, IStateEntity
    {
        /// <summary>默认批次
        public const string DefaultPre = "Lot";

        /// <summary>标准批次方案
        public const string DefaultProgram = "标准批次方案";

        /// <summary>默认批次方案名称
        public const string DefaultProgramName = "默认批次方案";

        /// <summary>
        /// 编码
        /// </summary>
        [Label("编码")]
        [Required(), NotDuplicate(), MaxLength(80)]
        public static readonly Property<string> CodeProperty = P<ItemBatchProgram>.Register(e => e.Code);

        /// <summary>
        /// 名称
        /// </summary>
        [Label("名称")]
        [Required(), MaxLength(80)]
        public static readonly Property<string> NameProperty = P<ItemBatchProgram>.Register(e => e.Name);

        /// <summary>
        /// 备注
        /// </summary>
        [MaxLength(2000), Label("备注")]
        public static readonly Property<string> RemarkProperty = P<ItemBatchProgram>.Register(e => e.Remark);

        /// <summary>
        /// 批次编码规则
        /// </summary>
        [Label("批次编码规则")]
        public static readonly IRefIdProperty NumberRuleIdProperty = P<ItemBatchProgram>.RegisterRefId(e => e.LotNumberRuleId);
        /// <summary>
        /// The reference is registered against NumberRuleIdProperty, so LotNumberRule and
        /// LotNumberRuleId address the same referenced NumberRule. InsertDefaultProgram assigns the
        /// entity, while GetBatchCode passes the id to GenerateSegment.
        /// </summary>
        public static readonly RefEntityProperty<NumberRule> NumberRuleProperty = P<ItemBatchProgram>.RegisterRef(e => e.LotNumberRule, NumberRuleIdProperty);

        /// <summary>
        /// 按生产批次编码
        /// </summary>
        [Label("按生产批次编码")]
        public static readonly Property<bool> IsProductLotProperty = P<ItemBatchProgram>.Register(e => e.IsProductLot);

        /// <summary>
        /// 同一ASN单下批次整合
        /// </summary>
        [Label("同一ASN单下批次整合")]
        public static readonly Property<bool> IsSameAsnLotProperty = P<ItemBatchProgram>.Register(e => e.IsSameAsnLot);

        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<State> StateProperty = P<ItemBatchProgram>.Register(e => e.State);

        /// <summary>
        /// 是否初始化
        /// </summary>
        [Label("是否初始化")]
        public static readonly Property<bool> IsInitProperty = P<ItemBatchProgram>.Register(e => e.IsInit);

        /// <summary>
        /// Child rows describing the scheme's batch attributes, linked back through
        /// ItemBatchProgramId. InsertDefaultProgram seeds twelve of them for the default scheme.
        /// </summary>
        public static readonly ListProperty<EntityList<ItemBatchProgramDetail>> ItemBatchProgramDetailListProperty = P<ItemBatchProgram>.RegisterList(e => e.ItemBatchProgramDetailList);

        #region constructor

        /// <summary>
        /// ctor
        /// </summary>
        public ItemBatchProgram()
        {
            // Every newly constructed scheme starts enabled, including the default one that
            // InsertDefaultProgram saves without setting State.
            State = State.Enable;
        }
        #endregion
        /// <summary>
        /// 编码(Code)
        /// </summary>		
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, (object)value); }
        }

        /// <summary>
        /// 名称(Name)
        /// </summary>		
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, (object)value); }
        }

        /// <summary>
        /// 备注(Remark)
        /// </summary>		
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, (object)value); }
        }

        /// <summary>
        /// 批次编码规则Id
        /// </summary>
        public double LotNumberRuleId
        {
            // The stored reference id is unboxed to double, matching the double ids used by every
            // query in the controller.
            get { return (double)GetRefId(NumberRuleIdProperty); }
            set { SetRefId(NumberRuleIdProperty, value); }
        }

        /// <summary>
        /// 批次编码规则
        /// </summary>
        public NumberRule LotNumberRule
        {
            get { return GetRefEntity(NumberRuleProperty); }
            set { SetRefEntity(NumberRuleProperty, value); }
        }

        /// <summary>
        /// 按生产批次编码
        /// </summary>
        public bool IsProductLot
        {
            get { return GetProperty(IsProductLotProperty); }
            set { SetProperty(IsProductLotProperty, value); }
        }

        /// <summary>
        /// 同一ASN单下批次整合
        /// </summary>
        public bool IsSameAsnLot
        {
            get { return GetProperty(IsSameAsnLotProperty); }
            set { SetProperty(IsSameAsnLotProperty, value); }
        }

        /// <summary>
        /// 状态(State)
        /// </summary>		
        public State State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, (object)value); }
        }
        /// <summary>
        /// 是否初始化(IsInit)
        /// </summary>		
        public bool IsInit
        {
            get { return GetProperty(IsInitProperty); }
            set { SetProperty(IsInitProperty, value); }
        }

        /// <summary>
        /// Loaded lazily on first access through GetLazyList, so reading this property may trigger
        /// a query. There is no setter; callers add rows to the returned list or save rows that
        /// carry the scheme id.
        /// </summary>
        public EntityList<ItemBatchProgramDetail> ItemBatchProgramDetailList { get { return GetLazyList(ItemBatchProgramDetailListProperty); } }

    }
    #endregion

    #region ItemBatchProgramConfig
    /// <summary>
    /// Supplies table mapping for the entity; the framework picks it up by its
    /// EntityConfig&lt;ItemBatchProgram&gt; base type.
    /// </summary>
    class ItemBatchProgramConfig : EntityConfig<ItemBatchProgram>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("Item_Batch_Program").MapAllProperties();
            // The Remark column allows 4000 characters, while the MaxLength attribute validates at
            // 2000, so the stored column is wider than what validation lets through.
            Meta.Property(ItemBatchProgram.RemarkProperty).ColumnMeta.HasLength(4000);
            // Name gets a 240-character column against an 80-character validation limit; the
            // remaining mapped columns keep the lengths from MapAllProperties.
            Meta.Property(ItemBatchProgram.NameProperty).ColumnMeta.HasLength(240);
            Meta.EnablePhantoms();
        }
    }

    #endregion
}
