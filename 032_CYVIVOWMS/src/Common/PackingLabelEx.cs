/*
 * Extends the inherited packing label entity with extra lot attributes, two flags, a few
 * descriptive text fields and a read-only value taken from the linked item, all stored in the
 * PACK_LABEL table. Each added value pairs a static descriptor with an accessor that goes through
 * GetProperty and SetProperty, so there are no backing fields. PackingLabelExConfig maps every
 * descriptor to a column, then adjusts a few inherited ones and keeps OrderType out of the table
 * entirely. Two expression-bodied properties, Parent and SourceLabelId, simply return the
 * inherited PackageNo and PackingTypeId and store nothing. The class attributes attach several
 * config types and PackingLabelExCriteria as the query type for this entity.
 */
using CYVIVO;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Packages.ItemLabels;
using System;


namespace CYVIVO.WMS.Common
{
    /// <summary>
    /// 标签查询。<br />
    /// 包装标签表。<br />
    /// </summary>
    [Serializable]
    [RootEntity, EntityWithConfig(typeof(Configs.PackingLabelExPrintConfig)), EntityWithConfig(typeof(Configs.PackingLabelExIsMixConfig)), EntityWithConfig(typeof(Configs.PackingLabelExBtPrintConfig)), EntityWithConfig(typeof(Configs.FinProductLabelBtPrintConfig)), EntityWithConfig(typeof(Configs.PackingLabelExInPrintConfig)), EntityWithConfig(typeof(Configs.PackingLabelExOutPrintConfig)), EntityWithConfig(typeof(Configs.ProductBatchNoConfig)), EntityWithConfig(typeof(Configs.ReturnLabelExBtPrintConfig)),ConditionQueryType(typeof(PackingLabelExCriteria)), Label("标签查询")]
    public partial class PackingLabelEx : PackingLabel
	{
        #region 属性定义
        /// <summary>
        /// 拆分条码。<br />
        /// </summary>
        [Label("拆分条码")]
        public static readonly Property<string> SplitNoProperty = P<PackingLabelEx>.Register(e => e.SplitNo);
        /// <summary>
        /// 拆分条码。<br />
        /// </summary>
        public string SplitNo
        {
            // SplitNo has no length attribute, unlike LotAtt07 to LotAtt10, which carry explicit
            // caps of 80 or 2000.
            get { return GetProperty(SplitNoProperty); }
            set { SetProperty(SplitNoProperty, value); }
        }
        /// <summary>
        /// 批次属性05。<br />
        /// </summary>
        [Label("批次属性05")]
        public static readonly Property<decimal?> LotAtt05Property = P<PackingLabelEx>.Register(e => e.LotAtt05);
		/// <summary>
		/// 注册证号。<br />
		/// </summary>
		[Label("注册证号")]
		public static readonly Property<string> LotAtt06Property = P<PackingLabelEx>.Register(e => e.LotAtt06);
		/// <summary>
		/// 备注。<br />
		/// </summary>
		[Label("备注")]
        [MaxLength(80)]
        public static readonly Property<string> LotAtt07Property = P<PackingLabelEx>.Register(e => e.LotAtt07);
		/// <summary>
		/// 批次属性08。<br />
		/// </summary>
		[Label("批次属性08")]
        [MaxLength(80)]
        public static readonly Property<string> LotAtt08Property = P<PackingLabelEx>.Register(e => e.LotAtt08);
		/// <summary>
		/// 批次属性09。<br />
		/// </summary>
		[Label("批次属性09")]
        [MaxLength(80)]
        public static readonly Property<string> LotAtt09Property = P<PackingLabelEx>.Register(e => e.LotAtt09);
		/// <summary>
		/// 批次属性10。<br />
		/// </summary>
		[Label("批次属性10")]
        [MaxLength(2000)]
        public static readonly Property<string> LotAtt10Property = P<PackingLabelEx>.Register(e => e.LotAtt10);
        /// <summary>
		/// 使用期限。<br />
		/// </summary>
		[Label("使用期限")]
        public static readonly Property<string> LotAtt11Property = P<PackingLabelEx>.Register(e => e.LotAtt11);
        
		/// <summary>
		/// 批次属性12。<br />
		/// </summary>
		[Label("批次属性12")]
        public static readonly Property<DateTime?> LotAtt12Property = P<PackingLabelEx>.Register(e => e.LotAtt12);

        /// <summary>
        /// ASN制单日期。<br />
        /// </summary>
        [Label("ASN制单日期")]
        public static readonly Property<DateTime?> AsnCreateTimeProperty = P<PackingLabelEx>.Register(e => e.AsnCreateTime);
        /// <summary>
        /// 是否组合版。<br />
        /// </summary>
        [Label("是否组合版")]
        public static readonly Property<bool> IsCombineProperty = P<PackingLabelEx>.Register(e => e.IsCombine);

        /// <summary>
        /// 是否收货。<br />
        /// </summary>
        [Label("是否收货")]
        public static readonly Property<bool> IsCollectProperty = P<PackingLabelEx>.Register(e => e.IsCollect);


        /// <summary>
        /// 获取或设置数据。<br />
        /// 批次属性05。<br />
        /// </summary>
        public decimal? LotAtt05
        {
            // LotAtt05 is a nullable decimal while most other lot attributes here are strings, so
            // null, not zero, means no value.
            get { return base.GetProperty(LotAtt05Property); }
            set { this.SetProperty(LotAtt05Property, value); }
        }

        /// <summary>
        /// 获取或设置数据。<br />
        /// 注册证号。<br />
        /// </summary>
        public string LotAtt06
        {
            // LotAtt06 carries no MaxLength attribute, so unlike LotAtt07 to LotAtt09 it has no
            // explicit 80-character cap.
            get { return base.GetProperty(LotAtt06Property); }
            set { this.SetProperty(LotAtt06Property, value); }
        }

        /// <summary>
        /// 获取或设置数据。<br />
        /// 备注。<br />
        /// </summary>
        public string LotAtt07
        {
            // The 80-character limit is an attribute on LotAtt07Property; this setter does no
            // length check of its own.
            get { return base.GetProperty(LotAtt07Property); }
            set { this.SetProperty(LotAtt07Property, value); }
        }

        /// <summary>
        /// 获取或设置数据。<br />
        /// 批次属性08。<br />
        /// </summary>
        public string LotAtt08
        {
            // LotAtt08 shares the 80-character cap of LotAtt07 and LotAtt09.
            get { return base.GetProperty(LotAtt08Property); }
            set { this.SetProperty(LotAtt08Property, value); }
        }

        /// <summary>
        /// 获取或设置数据。<br />
        /// 批次属性09。<br />
        /// </summary>
        public string LotAtt09
        {
            get { return base.GetProperty(LotAtt09Property); }
            set { this.SetProperty(LotAtt09Property, value); }
        }

        /// <summary>
        /// 获取或设置数据。<br />
        /// 批次属性10。<br />
        /// </summary>
        public string LotAtt10
        {
            // LotAtt10 allows 2000 characters, the same cap FSerialNote has, and far above the 80
            // of LotAtt07 to LotAtt09.
            get { return base.GetProperty(LotAtt10Property); }
            set { this.SetProperty(LotAtt10Property, value); }
        }


        /// <summary>
		/// 获取或设置数据。<br />
		/// 使用期限。<br />
		/// </summary>
        public string LotAtt11
        {
            // Although the label names a usage period, the value is held as text, not a date or
            // number, so any format passes through unchanged.
            get { return base.GetProperty(LotAtt11Property); }
            set { this.SetProperty(LotAtt11Property, value); }
        }

        /// <summary>
		/// 获取或设置数据。<br />
		/// 批次属性12。<br />
		/// </summary>
        public DateTime? LotAtt12
        {
            // LotAtt12 is the only date-typed lot attribute; null means no date was set.
            get { return base.GetProperty(LotAtt12Property); }
            set { this.SetProperty(LotAtt12Property, value); }
        }

        /// <summary>
        /// 获取或设置数据。<br />
        /// ASN制单日期。<br />
        /// </summary>
        public DateTime? AsnCreateTime
        {
            // AsnCreateTime is nullable, so labels with no ASN date can store null instead of a
            // placeholder date.
            get { return base.GetProperty(AsnCreateTimeProperty); }
            set { this.SetProperty(AsnCreateTimeProperty, value); }
        }
        /// <summary>
        /// 获取或设置数据。<br />
        /// 是否组合版。<br />
        /// </summary>
        public bool IsCombine
        {
            // IsCombine is a non-nullable bool, so there is no unknown state separate from false.
            get { return GetProperty(IsCombineProperty); }
            set { this.SetProperty(IsCombineProperty, value); }
        }

        /// <summary>
        /// 获取或设置数据。<br />
        /// 是否收货。<br />
        /// </summary>
        public bool IsCollect
        {
            // IsCollect, like IsCombine, is a plain bool with no third state.
            get { return GetProperty(IsCollectProperty); }
            set { this.SetProperty(IsCollectProperty, value); }
        }
        
        /// <summary>
        /// 送货明细行号。<br />
        /// </summary>
        [Label("送货明细行号")]
        public static readonly Property<string> DeliveryLineNoProperty = P<PackingLabelEx>.Register(e => e.DeliveryLineNo);

        /// <summary>
        /// 获取或设置数据。<br />
        /// 送货明细行号。<br />
        /// </summary>
        public string DeliveryLineNo
        {
            // DeliveryLineNo is text, not a number, so text ordering applies: "10" sorts before
            // "9".
            get { return GetProperty(DeliveryLineNoProperty); }
            set { this.SetProperty(DeliveryLineNoProperty, value); }
        }

        /// <summary>
        /// 包装单位名称。<br />
        /// </summary>
        [Label("包装单位")]
        public static readonly Property<string> NewPackingTypeNameProperty = P<PackingLabelEx>.Register(e => e.NewPackingTypeName);
        /// <summary>
        /// NewPackingTypeName is a plain stored string; nothing here fills it from a packing type,
        /// so it holds only what was last assigned.
        /// </summary>
        public string NewPackingTypeName
        {
            get { return GetProperty(NewPackingTypeNameProperty); }
            set { SetProperty(NewPackingTypeNameProperty, value); }
        }

        /// <summary>
        /// 物料名称。<br />
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> NewItemNameProperty = P<PackingLabelEx>.Register(e => e.NewItemName);
        /// <summary>
        /// NewItemName is likewise set directly and is not derived from the item in this class.
        /// </summary>
        public string NewItemName
        {
            get { return GetProperty(NewItemNameProperty); }
            set { SetProperty(NewItemNameProperty, value); }
        }

        /// <summary>
        /// 物料规格。<br />
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> NewItemSpecificationModelProperty = P<PackingLabelEx>.Register(e => e.NewItemSpecificationModel);
        /// <summary>
        /// NewItemSpecificationModel is a stored string set directly, with no link to item data
        /// here.
        /// </summary>
        public string NewItemSpecificationModel
        {
            get { return GetProperty(NewItemSpecificationModelProperty); }
            set { SetProperty(NewItemSpecificationModelProperty, value); }
        }

        /// <summary>
        /// 单据类型。<br />
        /// </summary>
        [Label("单据类型")]
        public static readonly Property<CYVIVO.Core.Enums.OrderType?> OrderTypeProperty = P<PackingLabelEx>.Register(e => e.OrderType);
        /// <summary>
        /// 获取或设置数据。<br />
        /// 单据类型。<br />
        /// 不做映射，用于条码生成接收MO类型
        /// </summary>
        public CYVIVO.Core.Enums.OrderType? OrderType
        {
            // OrderType is excluded from column mapping in PackingLabelExConfig, so it is not
            // written to PACK_LABEL and an entity loaded from the table will not carry it.
            get { return GetProperty(OrderTypeProperty); }
            set { SetProperty(OrderTypeProperty, value); }
        } 
        /// <summary>
        /// 序列号备注。<br />
        /// </summary>
        [Label("序列号备注")]
        [MaxLength(2000)]
        public static readonly Property<string> FSerialNoteProperty = P<PackingLabelEx>.Register(e => e.FSerialNote);
        /// <summary>
        /// FSerialNote allows up to 2000 characters through its descriptor's MaxLength attribute.
        /// </summary>
        public string FSerialNote
        {
            get { return GetProperty(FSerialNoteProperty); }
            set { SetProperty(FSerialNoteProperty, value); }
        }

        /// <summary>
        /// 客户。<br />
        /// </summary>
        [Label("客户")]
        public static readonly Property<string> FKHProperty = P<PackingLabelEx>.Register(e => e.FKH);
        /// <summary>
        /// FKH is a plain string with no length attribute.
        /// </summary>
        public string FKH
        {
            get { return GetProperty(FKHProperty); }
            set { SetProperty(FKHProperty, value); }
        }

        /// <summary>
        /// 物料适用机型
        /// </summary>
        [Label("适用机型")]
        public static readonly Property<string> ItemSuitModelProperty = P<PackingLabelEx>.RegisterView(e => e.ItemSuitModel, p => p.Item.SuitModel);
        /// <summary>
        /// ItemSuitModel is registered as a view of Item.SuitModel and has only a getter, so it
        /// follows the linked item and cannot be assigned on this entity.
        /// </summary>
        public string ItemSuitModel
        {
            get { return GetProperty(ItemSuitModelProperty); }
        }

        /// <summary>
        /// 上级条码（即 PackageNo）
        /// </summary>
        public string Parent => PackageNo;

        /// <summary>
        /// 来源标签类型Id（即 PackingTypeId，解绑时按它分组）
        /// </summary>
        public double? SourceLabelId => PackingTypeId;
        #endregion
    }

    #region 扩展方法

    /// <summary>
    /// The generic base binds this metadata to PackingLabelEx, and the table name is shared with
    /// the inherited label mapping.
    /// </summary>
    internal class PackingLabelExConfig : EntityConfig<PackingLabelEx>
    {
        /// <summary>
        /// The blanket MapAllProperties call runs first, and the following per-property calls then
        /// override its defaults, so adding an exception means appending a line after it.
        /// </summary>
        protected override void ConfigMeta()
        {
            // 映射数据表，把所有的属性映射到表的字段。
            this.Meta.MapTable("PACK_LABEL").MapAllProperties();
            // Remarks is inherited, and its column length is widened to 4000 here.
            this.Meta.Property(PackingLabelEx.RemarksProperty).ColumnMeta.HasLength(4000);
            // ItemId keeps its column but is marked IgnoreFK, the same treatment ItemPackageRuleId
            // gets below.
            this.Meta.Property(PackingLabelEx.ItemIdProperty).ColumnMeta.IgnoreFK();
            // Only AsnNo gets an explicit index among the adjusted columns.
            this.Meta.Property(PackingLabelEx.AsnNoProperty).ColumnMeta.HasIndex();
            // This call is the reason OrderType never reaches the table even though
            // MapAllProperties runs above it.
            this.Meta.Property(PackingLabelEx.OrderTypeProperty).DontMapColumn();
            this.Meta.Property(PackingLabelEx.ItemPackageRuleIdProperty).ColumnMeta.IgnoreFK();
            // The same two switches close PackingLabelAssignLogConfig, set after all column
            // adjustments.
            this.Meta.EnablePhantoms();
            this.Meta.DisableDataSync();
        }
    }

    #endregion 扩展
}
