/*
 * Defines one line of a production feed record as a child entity, and queries for it are described
 * by FeedRecordDetailCriteria. Every value lives in a managed property registered on a static
 * field. Plain values are read and written through GetProperty and SetProperty. References use
 * GetRefId/SetRefId together with GetRefEntity/SetRefEntity. Each reference pairs an id property
 * with an entity property built on it, so the id and the loaded entity describe the same link.
 * Read-only view properties follow those references to show product and notice data without
 * storing it. ItemId and FeedRecordId are plain aliases that read and write ProductId and
 * ProductFeedRecordId.
 */
using System;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.MES.ProductionNotes.Enum;
namespace CYVIVO.MES.ProductFeedRecords
{
    /// <summary>
    /// 投料明细 基对象 (Base Entity)
    /// </summary>
    [Serializable]
    [ChildEntity]
    [ConditionQueryType(typeof(FeedRecordDetailCriteria))]
    [Label("投料明细")]
    public class FeedRecordDetail : DataEntity
    {
        /// <summary>
        /// Each value follows the same pattern: a static Property is registered once for the type
        /// through P&lt;FeedRecordDetail&gt;.Register, and an instance accessor goes through
        /// GetProperty and SetProperty, so the value is held by the managed property store rather
        /// than by a field of the class.
        /// </summary>
        [Label("标签号")]
        public static readonly Property<string> LabelNoProperty = P<FeedRecordDetail>.Register(e => e.LabelNo);
        public string LabelNo
        {
            get { return GetProperty(LabelNoProperty); }
            set { this.SetProperty(LabelNoProperty, value); }
        }
        [Label("业务类型")]
        public static readonly Property<BusinessTypeEnum> BusinessTypeProperty = P<FeedRecordDetail>.Register(e => e.BusinessType);
        public BusinessTypeEnum BusinessType
        {
            get { return GetProperty(BusinessTypeProperty); }
            set { this.SetProperty(BusinessTypeProperty, value); }
        }
        
		/// <summary>
		/// 产品
		/// </summary>
		[Label("产品")]
		public static readonly IRefIdProperty ProductIdProperty = P<FeedRecordDetail>.RegisterRefId(e => e.ProductId);
		/// <summary>
		/// Nullable id of the referenced Item, where null means no product is set. The getter casts
		/// the stored id to Double?, and the Product accessor below resolves the entity from this
		/// same id.
		/// </summary>
		public Double? ProductId
		{
			get { return  (Double?)GetRefId(ProductIdProperty); }
			set {  SetRefId( ProductIdProperty, value); }
		}
		/// <summary>
		/// Entity side of the product reference, registered against ProductIdProperty so that
		/// Product and ProductId are two views of one link; the product view properties further
		/// down read through it.
		/// </summary>
		public static readonly RefEntityProperty<CYVIVO.Items.Item>ProductProperty  = P<FeedRecordDetail>.RegisterRef(e => e.Product,ProductIdProperty);
		
		public CYVIVO.Items.Item Product
		{
			get {  return  GetRefEntity(ProductProperty); }
			set {   SetRefEntity(ProductProperty, value); }
		}
        [Label("库存批次")]
        public static readonly Property<string> LotNoProperty = P<FeedRecordDetail>.Register(e => e.LotNo);
        public string LotNo
        {
            get { return GetProperty(LotNoProperty); }
            set { this.SetProperty(LotNoProperty, value); }
        }
        [Label("生产批次")]
        public static readonly Property<string> ProductLotProperty = P<FeedRecordDetail>.Register(e => e.ProductLot);
        public string ProductLot
        {
            get { return GetProperty(ProductLotProperty); }
            set { this.SetProperty(ProductLotProperty, value); }
        }
        [Label("数量")]
        public static readonly Property<decimal> QtyProperty = P<FeedRecordDetail>.Register(e => e.Qty);
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { this.SetProperty(QtyProperty, value); }
        }
        /// <summary>
        /// Nullable, so a line can be true, false or not yet recorded.
        /// </summary>
        [Label("已退料")]
        public static readonly Property<bool?> HasReturnProperty = P<FeedRecordDetail>.Register(e => e.HasReturn);
        public bool? HasReturn
        {
            get { return GetProperty(HasReturnProperty); }
            set { this.SetProperty(HasReturnProperty, value); }
        }
        [Label("批次作废")]
        public static readonly Property<string> LotScradProperty = P<FeedRecordDetail>.Register(e => e.LotScrad);
        public string LotScrad
        {
            get { return GetProperty(LotScradProperty); }
            set { this.SetProperty(LotScradProperty, value); }
        }
        [Label("作废时间")]
        public static readonly Property<DateTime?> LotScradTimeProperty = P<FeedRecordDetail>.Register(e => e.LotScradTime);
        public DateTime? LotScradTime
        {
            get { return GetProperty(LotScradTimeProperty); }
            set { this.SetProperty(LotScradTimeProperty, value); }
        }
        /// <summary>
        /// This property, QualityState, MachineCodeShow, ProductionScheme and ProductionSchemeCode
        /// are excluded from columns in FeedRecordDetailConfig, so their values exist only on the
        /// loaded object and are not saved with the row.
        /// </summary>
        [Label("质量状态编码")]
        public static readonly Property<string> QualityStateCodeProperty = P<FeedRecordDetail>.Register(e => e.QualityStateCode);
        public string QualityStateCode
        {
            get { return GetProperty(QualityStateCodeProperty); }
            set { this.SetProperty(QualityStateCodeProperty, value); }
        }
        [Label("质量状态")]
        public static readonly Property<string> QualityStateProperty = P<FeedRecordDetail>.Register(e => e.QualityState);
        public string QualityState
        {
            get { return GetProperty(QualityStateProperty); }
            set { this.SetProperty(QualityStateProperty, value); }
        }
        [Label("色母号")]
        public static readonly Property<string> ColorMasterBatchProperty = P<FeedRecordDetail>.Register(e => e.ColorMasterBatch);
        public string ColorMasterBatch
        {
            get { return GetProperty(ColorMasterBatchProperty); }
            set { this.SetProperty(ColorMasterBatchProperty, value); }
        }
        [Label("机台号")]
        public static readonly Property<string> MachineCodeShowProperty = P<FeedRecordDetail>.Register(e => e.MachineCodeShow);
        public string MachineCodeShow
        {
            get { return GetProperty(MachineCodeShowProperty); }
            set { this.SetProperty(MachineCodeShowProperty, value); }
        }
        [Label("质量状态")]
        public static readonly Property<string> ProductionSchemeProperty = P<FeedRecordDetail>.Register(e => e.ProductionScheme);
        public string ProductionScheme
        {
            get { return GetProperty(ProductionSchemeProperty); }
            set { this.SetProperty(ProductionSchemeProperty, value); }
        }
        [Label("质量状态编码")]
        public static readonly Property<string> ProductionSchemeCodeProperty = P<FeedRecordDetail>.Register(e => e.ProductionSchemeCode);
        public string ProductionSchemeCode
        {
            get { return GetProperty(ProductionSchemeCodeProperty); }
            set { this.SetProperty(ProductionSchemeCodeProperty, value); }
        }
        /// <summary>
        /// Nullable enum, so an unset curvature is null rather than the enum's first member.
        /// </summary>
        [Label("曲度")]
        public static readonly Property<BatchCurvature?> BatchCurvatureProperty = P<FeedRecordDetail>.Register(e => e.BatchCurvature);
        public BatchCurvature? BatchCurvature
        {
            get { return GetProperty(BatchCurvatureProperty); }
            set { this.SetProperty(BatchCurvatureProperty, value); }
        }
        /// <summary>
        /// Plain nullable number, not a registered reference, so no linked entity is loaded from
        /// it.
        /// </summary>
        [Label("报工明细Id")]
        public static readonly Property<Double?> ReportingDetailIdProperty = P<FeedRecordDetail>.Register(e => e.ReportingDetailId);
        public Double? ReportingDetailId
        {
            get { return GetProperty(ReportingDetailIdProperty); }
            set { this.SetProperty(ReportingDetailIdProperty, value); }
        }
        /// <summary>
        /// Nullable, so a line with no theoretical BOM quantity can be told apart from one whose
        /// quantity is zero.
        /// </summary>
        [Label("Bom理论需求数")]
        public static readonly Property<decimal?> TheoryRequireQtyProperty = P<FeedRecordDetail>.Register(e => e.TheoryRequireQty);
        public decimal? TheoryRequireQty
        {
            get { return GetProperty(TheoryRequireQtyProperty); }
            set { this.SetProperty(TheoryRequireQtyProperty, value); }
        }

        /// <summary>
        /// View property with no setter, whose value is taken from Product.Code through the product
        /// reference, so it follows whatever ProductId points to.
        /// </summary>
        [Label("产品编码")]
        public static readonly Property<string> ProductCodeProperty = P<FeedRecordDetail>.RegisterView(e => e.ProductCode,
            p => p.Product.Code);
        public string ProductCode => GetProperty(ProductCodeProperty);

        [Label("产品名称")]
        public static readonly Property<string> ProductNameProperty = P<FeedRecordDetail>.RegisterView(e => e.ProductName,
            p => p.Product.Name);
        public string ProductName => GetProperty(ProductNameProperty);

        /// <summary>
        /// Goes two references deep, first Product and then its Unit, to reach the unit name.
        /// </summary>
        [Label("产品单位")]
        public static readonly Property<string> ProductUnitProperty = P<FeedRecordDetail>.RegisterView(e => e.ProductUnit,
            p => p.Product.Unit.Name);
        public string ProductUnit => GetProperty(ProductUnitProperty);

        /// <summary>
        /// Goes up through the parent ProductFeedRecord to its ProductionNote and shows that note's
        /// number, so every line shows the notice of the record that owns it.
        /// </summary>
        [Label("通知单号")]
        public static readonly Property<string> ProductNoProperty = P<FeedRecordDetail>.RegisterView(e => e.ProductNo,
            p => p.ProductFeedRecord.ProductionNote.No);
        public string ProductNo => GetProperty(ProductNoProperty);

        [Label("规格型号")]
        public static readonly Property<string> SpecificationModelProperty = P<FeedRecordDetail>.RegisterView(e => e.SpecificationModel,
            p => p.Product.SpecificationModel);
        public string SpecificationModel => GetProperty(SpecificationModelProperty);
        /// <summary>
        /// Registered with ReferenceType.Parent, which makes this the link from the child line to
        /// its owning ProductFeedRecord. Unlike ProductId, it is a non-nullable double, and the
        /// getter casts the stored id to double.
        /// </summary>
        [Label("投料明细信息")]
		public static readonly IRefIdProperty ProductFeedRecordIdProperty = P<FeedRecordDetail>.RegisterRefId(e => e.ProductFeedRecordId, ReferenceType.Parent);
		public double ProductFeedRecordId
		{
			get { return  (double)GetRefId(ProductFeedRecordIdProperty); }
			set {  SetRefId( ProductFeedRecordIdProperty, value); }
		}
		public static readonly RefEntityProperty<CYVIVO.MES.ProductFeedRecords.ProductFeedRecord>ProductFeedRecordProperty  = P<FeedRecordDetail>.RegisterRef(e => e.ProductFeedRecord,ProductFeedRecordIdProperty);
		
		public CYVIVO.MES.ProductFeedRecords.ProductFeedRecord ProductFeedRecord
		{
			get {  return  GetRefEntity(ProductFeedRecordProperty); }
			set {   SetRefEntity(ProductFeedRecordProperty, value); }
		}

        /// <summary>物料（即 ProductId）</summary>
        public double? ItemId { get => ProductId; set => ProductId = value; }

        /// <summary>投料记录（即 ProductFeedRecordId）</summary>
        public double FeedRecordId { get => ProductFeedRecordId; set => ProductFeedRecordId = value; }

        /// <summary>
        /// Nullable date, which is null until a deduction date is recorded.
        /// </summary>
        [Label("扣料日期")]
        public static readonly Property<DateTime?> CostDateProperty = P<FeedRecordDetail>.Register(e => e.CostDate);
        public DateTime? CostDate
        {
            get { return GetProperty(CostDateProperty); }
            set { SetProperty(CostDateProperty, value); }
        }

        /// <summary>
        /// Like ReportingDetailId, both this value and TransactionId are stored as plain nullable
        /// numbers with no reference property attached.
        /// </summary>
        [Label("单据明细")]
        public static readonly Property<double?> SoDetailIdProperty = P<FeedRecordDetail>.Register(e => e.SoDetailId);
        public double? SoDetailId
        {
            get { return GetProperty(SoDetailIdProperty); }
            set { SetProperty(SoDetailIdProperty, value); }
        }

        [Label("事务小类")]
        public static readonly Property<double?> TransactionIdProperty = P<FeedRecordDetail>.Register(e => e.TransactionId);
        public double? TransactionId
        {
            get { return GetProperty(TransactionIdProperty); }
            set { SetProperty(TransactionIdProperty, value); }
        }
    }
}
