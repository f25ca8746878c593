/*
 * Holds stock serial-number records that have been marked as slow-moving, together with the report
 * fields shown for them. Some properties are stored values with getters and setters: the
 * serial-number and reason references, dates, days, prices, remark and quality state. Most others
 * are read-only view properties that follow the PackingLabelSn reference into its PackingLabel,
 * Item, Warehouse and StorageLocation, so they have no setters. SluggishStockConfig maps the
 * entity to WMS_Sluggish_Stock, then adjusts individual properties: a remark length, a quality
 * default, and six settable fields that get no column at all.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Common.Enums;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Core;

namespace CYVIVO.WMS.SluggishStocks
{
	/// <summary>
	/// 呆滞品查询
	/// </summary>
	[Serializable, RootEntity, ConditionQueryType(typeof(SluggishStockCriteria))]
	[Label("呆滞品查询报表")]
	public class SluggishStock : DataEntity
	{
		#region 属性

		#region 引用序列号ID属性

		/// <summary>
		/// 引用序列号ID属性
		/// </summary>
		[Label("序列号")]
		public static readonly IRefIdProperty PackingLabelSnIdProperty = P<SluggishStock>.RegisterRefId(e => e.PackingLabelSnId);

		/// <summary>
		/// 引用序列号ID
		/// </summary>
		public double PackingLabelSnId
		{
			// The serial-number reference uses the non-nullable GetRefId/SetRefId pair, and the
			// getter unboxes to double. A stock row is therefore treated as always pointing at a
			// serial number. The reason reference below differs: it uses the nullable pair.
			get { return (double)GetRefId(PackingLabelSnIdProperty); }
			set { SetRefId(PackingLabelSnIdProperty, value); }
		}

		/// <summary>
		/// 引用序列号属性
		/// </summary>
		public static readonly RefEntityProperty<PackingLabelSn> PackingLabelSnProperty = P<SluggishStock>.RegisterRef(e => e.PackingLabelSn, PackingLabelSnIdProperty);

		/// <summary>
		/// 引用序列号
		/// </summary>
		public PackingLabelSn PackingLabelSn
		{
			// PackingLabelSnProperty was registered with PackingLabelSnIdProperty, so the entity
			// and the id describe one reference. Every RegisterView path in this class starts from
			// this reference.
			get { return GetRefEntity(PackingLabelSnProperty); }
			set { SetRefEntity(PackingLabelSnProperty, value); }
		}

		#endregion

		#region 引用呆滞原因

		/// <summary>
		/// 引用呆滞原因属性
		/// </summary>
		[Label("呆滞原因")]
		public static readonly IRefIdProperty SluggishReasonIdProperty = P<SluggishStock>.RegisterRefId(e => e.SluggishReasonId);

		/// <summary>
		/// 引用呆滞原因ID
		/// </summary>
		public double? SluggishReasonId
		{
			// Nullable id. Null means the row has no slow-moving reason assigned, and it is read
			// and written through GetRefNullableId and SetRefNullableId rather than the
			// required-reference pair.
			get { return (double?)GetRefNullableId(SluggishReasonIdProperty); }
			set { SetRefNullableId(SluggishReasonIdProperty, value); }
		}

		/// <summary>
		/// 引用呆滞原因属性
		/// </summary>
		public static readonly RefEntityProperty<SluggishReason> SluggishReasonProperty = P<SluggishStock>.RegisterRef(e => e.SluggishReason, SluggishReasonIdProperty);

		/// <summary>
		/// 引用呆滞原因
		/// </summary>
		public SluggishReason SluggishReason
		{
			// Resolves the reason entity through SluggishReasonIdProperty, the id it was
			// registered with. Code that reads it must allow for rows whose reason id is null.
			get { return GetRefEntity(SluggishReasonProperty); }
			set { SetRefEntity(SluggishReasonProperty, value); }
		}

		#endregion

		/// <summary>
		/// 呆滞时间属性
		/// </summary>
		[Label("呆滞时间")]
		public static readonly Property<DateTime> SluggishDateProperty = P<SluggishStock>.Register(e => e.SluggishDate);

		/// <summary>
		/// 冻结时间属性
		/// </summary>
		[Label("冻结时间")]
		public static readonly Property<DateTime?> FreezeDateProperty = P<SluggishStock>.Register(e => e.FreezeDate);

		/// <summary>
		/// 呆滞库龄属性
		/// </summary>
		[Label("呆滞库龄")]
		public static readonly Property<int?> SluggishDaysProperty = P<SluggishStock>.Register(e => e.SluggishDays);

		/// <summary>
		/// 呆滞客户属性
		/// </summary>
		[Label("呆滞客户")]
		public static readonly Property<string> SluggishCustomProperty = P<SluggishStock>.Register(e => e.SluggishCustom);

		/// <summary>
		/// 呆滞奖励属性
		/// </summary>
		[Label("呆滞奖励")]
		public static readonly Property<bool> SluggishReWardProperty = P<SluggishStock>.Register(e => e.SluggishReWard);

		/// <summary>
		/// 初始价格属性
		/// </summary>
		[Label("初始价格")]
		public static readonly Property<decimal?> PriceInitProperty = P<SluggishStock>.Register(e => e.PriceInit);

		/// <summary>
		/// 销售价格属性
		/// </summary>
		[Label("销售价格")]
		public static readonly Property<decimal?> PriceSaleProperty = P<SluggishStock>.Register(e => e.PriceSale);

		/// <summary>
		/// 备注属性
		/// </summary>
		[Label("备注")]
		public static readonly Property<string> RemarkProperty = P<SluggishStock>.Register(e => e.Remark);

		/// <summary>
		/// 质量状态
		/// </summary>
		[Label("质量状态")]
		public static readonly Property<QualityState> QualityStateProperty = P<SluggishStock>.Register(e => e.QualityState);


		/// <summary>
		/// 上级条码属性
		/// </summary>
		[Label("上级条码")]
		public static readonly Property<string> PackingLabelNoProperty = P<SluggishStock>.RegisterView(e => e.PackingLabelNo, 
			p => p.PackingLabelSn.PackingLabel.PackageNo);

		/// <summary>
		/// 条码属性
		/// </summary>
		[Label("条码")]
		public static readonly Property<string> SnProperty = P<SluggishStock>.RegisterView(e => e.Sn,
			p => p.PackingLabelSn.Sn);

		/// <summary>
		/// 状态属性
		/// </summary>
		[Label("状态")]
		public static readonly Property<SNState> SNStateProperty = P<SluggishStock>.RegisterView(e => e.SNState,
			p => p.PackingLabelSn.SNState);

		/// <summary>
		/// 物料编码属性
		/// </summary>
		[Label("物料编码")]
		public static readonly Property<string> ItemCodeProperty = P<SluggishStock>.RegisterView(e => e.ItemCode,
			p => p.PackingLabelSn.Item.Code);

		/// <summary>
		/// 物料名称属性
		/// </summary>
		[Label("物料名称")]
		public static readonly Property<string> ItemNameProperty = P<SluggishStock>.RegisterView(e => e.ItemName,
			p => p.PackingLabelSn.Item.Name);

		/// <summary>
		/// 仓库属性
		/// </summary>
		[Label("仓库")]
		public static readonly Property<string> WarehouseCodeProperty = P<SluggishStock>.RegisterView(e => e.WarehouseCode,
			p => p.PackingLabelSn.Warehouse.Code);

		/// <summary>
		/// 库位属性
		/// </summary>
		[Label("库位")]
		public static readonly Property<string> StorageLocationCodeProperty = P<SluggishStock>.RegisterView(e => e.StorageLocationCode,
			p => p.PackingLabelSn.StorageLocation.Code);

		/// <summary>
		/// 批次属性
		/// </summary>
		[Label("批次")]
		public static readonly Property<string> LotCodeProperty = P<SluggishStock>.RegisterView(e => e.LotCode,
			p => p.PackingLabelSn.PackingLabel.Lot);

		/// <summary>
		/// SAP批次属性
		/// </summary>
		[Label("SAP批次")]
		public static readonly Property<string> SapBatchProperty = P<SluggishStock>.Register(e => e.SapBatch);

		/// <summary>
		/// 数量属性
		/// </summary>
		[Label("数量")]
		public static readonly Property<decimal> QtyProperty = P<SluggishStock>.RegisterView(e => e.Qty,
			p => p.PackingLabelSn.PackingLabel.Qty);

		/// <summary>
		/// 库存状态属性
		/// </summary>
		[Label("库存状态")]
		public static readonly Property<OnhandState> OnhandStateProperty = P<SluggishStock>.RegisterView(e => e.OnhandState,
			p => p.PackingLabelSn.OnhandState);

        /// <summary>
        /// 合同号属性
        /// </summary>
        [Label("合同号")]
        public static readonly Property<string> ProjectNoProperty = P<SluggishStock>.RegisterView(e => e.ProjectNo,
            p => p.PackingLabelSn.ProjectNo);


        /// <summary>
        /// 通知单号属性
        /// </summary>
        [Label("通知单号")]
        public static readonly Property<string> TaskNoProperty = P<SluggishStock>.RegisterView(e => e.TaskNo,
            p => p.PackingLabelSn.TaskNo);

        /// <summary>
        /// 卷号属性
        /// </summary>
        [Label("卷号")]
        public static readonly Property<string> VolumeNoSortieProperty = P<SluggishStock>.RegisterView(e => e.VolumeNoSortie,
            p => p.PackingLabelSn.PackingLabel.VolumeNoSortie);

        /// <summary>
        /// 设计卷长属性
        /// </summary>
        [Label("设计卷长")]
        public static readonly Property<decimal?> VolumeLongDesignProperty = P<SluggishStock>.RegisterView(e => e.VolumeLongDesign,
            p => p.PackingLabelSn.PackingLabel.VolumeLongDesign);

        /// <summary>
        /// 设计幅宽属性
        /// </summary>
        [Label("设计幅宽")]
        public static readonly Property<decimal?> DesignWidthProperty = P<SluggishStock>.RegisterView(e => e.DesignWidth,
            p => p.PackingLabelSn.PackingLabel.DesignWidth);

        /// <summary>
        /// 入库卷长属性
        /// </summary>
        [Label("入库卷长")]
        public static readonly Property<decimal?> ProductionVolumeLongProperty = P<SluggishStock>.RegisterView(e => e.ProductionVolumeLong,
            p => p.PackingLabelSn.PackingLabel.ProductionVolumeLong);

        /// <summary>
        /// 入库幅宽属性
        /// </summary>
        [Label("入库幅宽")]
        public static readonly Property<decimal?> ProductionWidthProperty = P<SluggishStock>.RegisterView(e => e.ProductionWidth,
            p => p.PackingLabelSn.PackingLabel.ProductionWidth);

        /// <summary>
        /// 实际卷长属性
        /// </summary>
        [Label("实际卷长")]
        public static readonly Property<string> ActualVolumeLongProperty = P<SluggishStock>.RegisterView(e => e.ActualVolumeLong,
            p => p.PackingLabelSn.PackingLabel.ActualVolumeLong);

        /// <summary>
        /// 实际幅宽属性
        /// </summary>
        [Label("实际幅宽")]
        public static readonly Property<decimal?> ActualWidthProperty = P<SluggishStock>.RegisterView(e => e.ActualWidth,
            p => p.PackingLabelSn.PackingLabel.ActualWidth);

        /// <summary>
        /// 织距属性
        /// </summary>
        [Label("织距")]
        public static readonly Property<string> StitchRateProperty = P<SluggishStock>.RegisterView(e => e.StitchRate,
            p => p.PackingLabelSn.Item.StitchRate);

        /// <summary>
        /// 行距属性
        /// </summary>
        [Label("行距")]
        public static readonly Property<string> GaugeProperty = P<SluggishStock>.RegisterView(e => e.Gauge,
            p => p.PackingLabelSn.Item.Gauge);

        /// <summary>
        /// 颜色属性
        /// </summary>
        [Label("颜色")]
        public static readonly Property<string> ColorProperty = P<SluggishStock>.RegisterView(e => e.Color,
            p => p.PackingLabelSn.Item.Color);

        /// <summary>
        /// 备注合同号属性
        /// </summary>
        [Label("备注合同号")]
        public static readonly Property<string> RemarkContractNoProperty = P<SluggishStock>.RegisterView(e => e.RemarkContractNo,
            p => p.PackingLabelSn.PackingLabel.RemarkContractNo);

        /// <summary>
		/// 客户名称属性
		/// </summary>
		[Label("最终客户名称")]
        public static readonly Property<string> CustomerNameProperty = P<SluggishStock>.Register(e => e.CustomerName);

        /// <summary>
        /// 助理属性
        /// </summary>
        [Label("助理")]
        public static readonly Property<string> AssistantProperty = P<SluggishStock>.Register(e => e.Assistant);

        /// <summary>
		/// 销售办事处属性
		/// </summary>
		[Label("销售办事处")]
        public static readonly Property<string> BranchProperty = P<SluggishStock>.Register(e => e.Branch);

        /// <summary>
		/// 销售办事处描述属性
		/// </summary>
		[Label("销售办事处描述")]
        public static readonly Property<string> BranchDescProperty = P<SluggishStock>.Register(e => e.BranchDesc);

        /// <summary>
        /// 呆滞日期属性
        /// </summary>
        [Label("呆滞日期")]
        public static readonly Property<string> SluggishDateStrProperty = P<SluggishStock>.Register(e => e.SluggishDateStr);

        #endregion

        #region 属性访问
        /// <summary>
        /// 呆滞时间
        /// </summary>
        public DateTime SluggishDate
		{
			// Non-nullable DateTime, unlike FreezeDate. Nothing in this class keeps it in step
			// with SluggishDateStr, which is a separate string property that is not stored.
			get { return GetProperty(SluggishDateProperty); }
			set { SetProperty(SluggishDateProperty, value); }
		}

		/// <summary>
		/// 冻结时间
		/// </summary>
		public DateTime? FreezeDate
		{
			// Nullable. A null value leaves the freeze time unset, while SluggishDate always
			// carries a value.
			get { return GetProperty(FreezeDateProperty); }
			set { SetProperty(FreezeDateProperty, value); }
		}

		/// <summary>
		/// 呆滞库龄
		/// </summary>
		public int? SluggishDays
		{
			// A stored nullable count. This class does not derive it from SluggishDate; it holds
			// whatever value was set.
			get { return GetProperty(SluggishDaysProperty); }
			set { SetProperty(SluggishDaysProperty, value); }
		}

		/// <summary>
		/// 呆滞客户
		/// </summary>
		public string SluggishCustom
		{
			get { return GetProperty(SluggishCustomProperty); }
			set { SetProperty(SluggishCustomProperty, value); }
		}

		/// <summary>
		/// 呆滞奖励
		/// </summary>
		public bool SluggishReWard
		{
			// Plain bool, so an unset row reads as false rather than null.
			get { return GetProperty(SluggishReWardProperty); }
			set { SetProperty(SluggishReWardProperty, value); }
		}

		/// <summary>
		/// 初始价格
		/// </summary>
		public decimal? PriceInit
		{
			// Nullable decimal. Null means no initial price was recorded, which is different from
			// a price of zero.
			get { return GetProperty(PriceInitProperty); }
			set { SetProperty(PriceInitProperty, value); }
		}

		/// <summary>
		/// 销售价格
		/// </summary>
		public decimal? PriceSale
		{
			// Nullable like PriceInit. No code here relates the sale price to the initial price.
			get { return GetProperty(PriceSaleProperty); }
			set { SetProperty(PriceSaleProperty, value); }
		}

		/// <summary>
		/// 备注
		/// </summary>
		public string Remark
		{
			// The column for this value is limited to 1000 characters by HasLength(1000) in
			// SluggishStockConfig.
			get { return GetProperty(RemarkProperty); }
			set { SetProperty(RemarkProperty, value); }
		}

		/// <summary>
		/// 质量状态
		/// </summary>
		public QualityState QualityState
		{
			// Stored column whose default in the column metadata is QualityState.Ok, set in
			// SluggishStockConfig.
			get { return GetProperty(QualityStateProperty); }
			set { SetProperty(QualityStateProperty, value); }
		}

		/// <summary>
		/// 上级条码
		/// </summary>
		public string PackingLabelNo
		{
			// Read-only view value taken from PackingLabelSn.PackingLabel.PackageNo. There is no
			// setter because the value belongs to the package label, not to this row.
			get { return GetProperty(PackingLabelNoProperty); }
		}

		/// <summary>
		/// 序列号
		/// </summary>
		public string Sn
		{
			// View of PackingLabelSn.Sn, the serial number's own code. It changes only when the
			// referenced serial number does.
			get { return GetProperty(SnProperty); }
		}

		/// <summary>
		/// 序列号状态
		/// </summary>
		public SNState SNState
		{
			// View of the serial number's SNState. It reflects the current state of the referenced
			// serial, not a state kept on this row.
			get { return GetProperty(SNStateProperty); }
		}

		/// <summary>
		/// 物料编码
		/// </summary>
		public string ItemCode
		{
			// Read through two references, PackingLabelSn then Item, to the item code.
			get { return GetProperty(ItemCodeProperty); }
		}

		/// <summary>
		/// 物料名称
		/// </summary>
		public string ItemName
		{
			// Same path as ItemCode, ending at Item.Name.
			get { return GetProperty(ItemNameProperty); }
		}

		/// <summary>
		/// 仓库
		/// </summary>
		public string WarehouseCode
		{
			// Follows PackingLabelSn to its Warehouse and returns that warehouse's code.
			get { return GetProperty(WarehouseCodeProperty); }
		}

		/// <summary>
		/// 库位
		/// </summary>
		public string StorageLocationCode
		{
			// Follows PackingLabelSn to its StorageLocation and returns that location's code.
			get { return GetProperty(StorageLocationCodeProperty); }
		}

		/// <summary>
		/// 批次
		/// </summary>
		public string LotCode
		{
			// Taken from PackingLabel.Lot, the package label's lot. It is not a column of this
			// row, and it is separate from SapBatch.
			get { return GetProperty(LotCodeProperty); }
		}


		/// <summary>
		/// SAP批次
		/// </summary>
		public string SapBatch
		{
			// Registered with Register rather than RegisterView, so it has a setter.
			// SluggishStockConfig marks it DontMapColumn, so the value exists only on the object
			// and is neither loaded from nor saved to WMS_Sluggish_Stock.
			get { return GetProperty(SapBatchProperty); }
			set { SetProperty(SapBatchProperty, value); }
		}

		/// <summary>
		/// 库存数量
		/// </summary>
		public decimal Qty
		{
			// The quantity comes from PackingLabel.Qty, the whole package label the serial belongs
			// to. Two rows whose serials share one label therefore show the same Qty.
			get { return GetProperty(QtyProperty); }
		}

		/// <summary>
		/// 库存状态
		/// </summary>
		public OnhandState OnhandState
		{
			// Stock state read from the referenced serial number, PackingLabelSn.OnhandState.
			get { return GetProperty(OnhandStateProperty); }
		}

		/// <summary>
		/// 合同号
		/// </summary>
		public string ProjectNo
		{
			// Contract number read directly from PackingLabelSn.ProjectNo, not from the package
			// label. Contrast RemarkContractNo, which comes from the label.
			get { return GetProperty(ProjectNoProperty); }
		}

		/// <summary>
		/// 通知单号
		/// </summary>
		public string TaskNo
		{
			// Notice number read from PackingLabelSn.TaskNo.
			get { return GetProperty(TaskNoProperty); }
		}

        /// <summary>
        /// 卷号
        /// </summary>
        public string VolumeNoSortie
        {
            // Roll number taken from the package label's VolumeNoSortie.
            get { return GetProperty(VolumeNoSortieProperty); }
        }

        /// <summary>
        /// 设计卷长
        /// </summary>
        public decimal? VolumeLongDesign
        {
            // Design length is nullable decimal because PackingLabel.VolumeLongDesign is. Each
            // view property's type follows the type of its source member.
            get { return GetProperty(VolumeLongDesignProperty); }
        }

        /// <summary>
        /// 设计幅宽
        /// </summary>
        public decimal? DesignWidth
        {
            get { return GetProperty(DesignWidthProperty); }
        }

        /// <summary>
        /// 入库卷长
        /// </summary>
        public decimal? ProductionVolumeLong
        {
            // Nullable decimal from PackingLabel.ProductionVolumeLong. It sits alongside
            // VolumeLongDesign and ActualVolumeLong, which describe the same roll.
            get { return GetProperty(ProductionVolumeLongProperty); }
        }

        /// <summary>
        /// 入库幅宽
        /// </summary>
        public decimal? ProductionWidth
        {
            get { return GetProperty(ProductionWidthProperty); }
        }

        /// <summary>
        /// 实际卷长
        /// </summary>
        public string ActualVolumeLong
        {
            // Unlike the other length and width views, this one is a string, matching
            // PackingLabel.ActualVolumeLong. Code must not read it as a number without parsing.
            get { return GetProperty(ActualVolumeLongProperty); }
        }

        /// <summary>
        /// 实际幅宽
        /// </summary>
        public decimal? ActualWidth
        {
            // Nullable decimal from PackingLabel.ActualWidth, even though the matching actual
            // length is a string.
            get { return GetProperty(ActualWidthProperty); }
        }

        /// <summary>
        /// 织距
        /// </summary>
        public string StitchRate
        {
            // Taken from the item, not the label, so every row with the same item shows the same
            // value.
            get { return GetProperty(StitchRateProperty); }
        }

        /// <summary>
        /// 行距
        /// </summary>
        public string Gauge
        {
            // Item-level value from PackingLabelSn.Item.Gauge. Like StitchRate, it is a string.
            get { return GetProperty(GaugeProperty); }
        }

        /// <summary>
        /// 颜色
        /// </summary>
        public string Color
        {
            // Item-level colour from PackingLabelSn.Item.Color.
            get { return GetProperty(ColorProperty); }
        }

        /// <summary>
        /// 备注合同号
        /// </summary>
        public string RemarkContractNo
        {
            // Read from PackingLabel.RemarkContractNo. This is a different source from ProjectNo,
            // which comes from the serial number.
            get { return GetProperty(RemarkContractNoProperty); }
        }

        /// <summary>
		/// 客户名称
		/// </summary>
		public string CustomerName
        {
            // Settable but unmapped (DontMapColumn). A value set here stays on the object only; it
            // is not loaded from WMS_Sluggish_Stock and is not saved to it.
            get { return GetProperty(CustomerNameProperty); }
            set { SetProperty(CustomerNameProperty, value); }
        }

        /// <summary>
        /// 助理
        /// </summary>
        public string Assistant
        {
            // Unmapped like CustomerName, so it lives only on the object.
            get { return GetProperty(AssistantProperty); }
            set { SetProperty(AssistantProperty, value); }
        }

        /// <summary>
		/// 销售办事处
		/// </summary>
		public string Branch
        {
            // Unmapped, and paired with BranchDesc, which is also unmapped. Nothing here keeps the
            // two consistent.
            get { return GetProperty(BranchProperty); }
            set { SetProperty(BranchProperty, value); }
        }

        /// <summary>
		/// 销售办事处描述
		/// </summary>
		public string BranchDesc
        {
            // Unmapped description that goes with Branch.
            get { return GetProperty(BranchDescProperty); }
            set { SetProperty(BranchDescProperty, value); }
        }

        /// <summary>
        /// 呆滞日期
        /// </summary>
        public string SluggishDateStr
        {
            // Unmapped string separate from the stored SluggishDate. It can differ from
            // SluggishDate or be null, since no code here derives one from the other.
            get { return GetProperty(SluggishDateStrProperty); }
            set { SetProperty(SluggishDateStrProperty, value); }
        }

        #endregion
    }

    /// <summary>
    /// Metadata configuration for SluggishStock. It decides which properties become columns of
    /// WMS_Sluggish_Stock and sets per-column rules.
    /// </summary>
    internal class SluggishStockConfig : EntityConfig<SluggishStock>
    {
		/// <summary>
		/// Starts with a blanket mapping of all properties, then overrides single properties. The
		/// overrides refer to properties that MapAllProperties has just mapped, so they come after
		/// it.
		/// </summary>
		protected override void ConfigMeta()
		{
			// Maps every registered property to the table. The calls below then narrow that
			// mapping.
			Meta.MapTable("WMS_Sluggish_Stock").MapAllProperties();
			// Limits the remark column to 1000 characters.
			Meta.Property(SluggishStock.RemarkProperty).ColumnMeta.HasLength(1000);
			// Sets the column default for quality state to Ok.
			Meta.Property(SluggishStock.QualityStateProperty).ColumnMeta.DefaultValue = QualityState.Ok;

			// These six settable properties get no column: CustomerName, Assistant, Branch,
			// SapBatch, SluggishDateStr and BranchDesc. To store one of them, remove its line
			// here.
			Meta.Property(SluggishStock.CustomerNameProperty).DontMapColumn();
            Meta.Property(SluggishStock.AssistantProperty).DontMapColumn();
            Meta.Property(SluggishStock.BranchProperty).DontMapColumn();
            Meta.Property(SluggishStock.SapBatchProperty).DontMapColumn();
            Meta.Property(SluggishStock.SluggishDateStrProperty).DontMapColumn();
            Meta.Property(SluggishStock.BranchDescProperty).DontMapColumn();

            // Turns on the framework's phantom support for this entity. It comes after the column
            // mappings.
            Meta.EnablePhantoms();
        }
    }
}
