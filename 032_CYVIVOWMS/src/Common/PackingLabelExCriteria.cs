/*
 * Holds the filters for searching packing labels: barcode, parent barcode, ASN and order numbers,
 * item code, name and specification, lot and production batch, generate-lot flag, source label,
 * creator, collection flag and creation date range. Each filter is a registered managed property.
 * The constructor sets only the creation date range.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.WMS.Common
{
    /// <summary>
    /// 标签查询条件。<br />
    /// Text filters match by substring, except OrderNo, which matches exactly (see PackingLabelExDao.CriteriaGetPackingLabels).
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("标签查询")]
    public class PackingLabelExCriteria : Criteria
    {
        /// <summary>
        /// A new criteria starts with a creation-date filter of the last 7 days at date precision,
        /// so an untouched search never scans the full label table.
        /// </summary>
        public PackingLabelExCriteria()
        {
            // A fresh DateRange is created before its precision and range type are set. Assigning
            // CreateDate later replaces these settings entirely.
            this.CreateDate = new DateRange();
            this.CreateDate.DateTimePart = DateTimePart.Date;
            this.CreateDate.DateRangeType = DateRangeType.Last7Days;
        }

        /// <summary>
        /// Every filter follows the same pattern: a static Property registered through
        /// P&lt;PackingLabelExCriteria&gt;.Register with a lambda naming the instance property,
        /// plus a Label attribute giving its caption.
        /// </summary>
        [Label("上级条码")]
        public static readonly Property<string> PackageNoProperty = P<PackingLabelExCriteria>.Register(e => e.PackageNo);
        /// <summary>
        /// The accessor keeps no field of its own. Both get and set pass the static
        /// PackageNoProperty, so the two must stay paired when this pattern is copied for a new
        /// filter.
        /// </summary>
        public string PackageNo
        {
            get { return this.GetProperty(PackageNoProperty); }
            set { this.SetProperty(PackageNoProperty, value); }
        }

        [Label("条码")]
        public static readonly Property<string> NoProperty = P<PackingLabelExCriteria>.Register(e => e.No);
        public string No
        {
            get { return this.GetProperty(NoProperty); }
            set { this.SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// AsnNo, ItemCode, ItemName and the string filters below repeat the same accessor pattern
        /// with no extra logic.
        /// </summary>
        [Label("ASN单号")]
        public static readonly Property<string> AsnNoProperty = P<PackingLabelExCriteria>.Register(e => e.AsnNo);
        public string AsnNo
        {
            get { return this.GetProperty(AsnNoProperty); }
            set { this.SetProperty(AsnNoProperty, value); }
        }

        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<PackingLabelExCriteria>.Register(e => e.ItemCode);
        public string ItemCode
        {
            get { return this.GetProperty(ItemCodeProperty); }
            set { this.SetProperty(ItemCodeProperty, value); }
        }

        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<PackingLabelExCriteria>.Register(e => e.ItemName);
        public string ItemName
        {
            get { return this.GetProperty(ItemNameProperty); }
            set { this.SetProperty(ItemNameProperty, value); }
        }

        [Label("规格型号")]
        public static readonly Property<string> SpecificationModelProperty = P<PackingLabelExCriteria>.Register(e => e.SpecificationModel);
        public string SpecificationModel
        {
            get { return this.GetProperty(SpecificationModelProperty); }
            set { this.SetProperty(SpecificationModelProperty, value); }
        }

        [Label("物料批次号")]
        public static readonly Property<string> LotCodeProperty = P<PackingLabelExCriteria>.Register(e => e.LotCode);
        public string LotCode
        {
            get { return this.GetProperty(LotCodeProperty); }
            set { this.SetProperty(LotCodeProperty, value); }
        }

        [Label("生产批次")]
        public static readonly Property<string> ProductBatchProperty = P<PackingLabelExCriteria>.Register(e => e.ProductBatch);
        public string ProductBatch
        {
            get { return this.GetProperty(ProductBatchProperty); }
            set { this.SetProperty(ProductBatchProperty, value); }
        }

        /// <summary>
        /// Held as a string, unlike IsCollect, which uses YesNo.
        /// </summary>
        [Label("生成批次标识")]
        public static readonly Property<string> GenerateLotFlagProperty = P<PackingLabelExCriteria>.Register(e => e.GenerateLotFlag);
        public string GenerateLotFlag
        {
            get { return this.GetProperty(GenerateLotFlagProperty); }
            set { this.SetProperty(GenerateLotFlagProperty, value); }
        }

        /// <summary>
        /// Unlike the text filters, this holds a DateRange object, whose DateTimePart and
        /// DateRangeType the constructor sets.
        /// </summary>
        [Label("创建日期")]
        public static readonly Property<DateRange> CreateDateProperty = P<PackingLabelExCriteria>.Register(e => e.CreateDate);
        public DateRange CreateDate
        {
            get { return this.GetProperty(CreateDateProperty); }
            set { this.SetProperty(CreateDateProperty, value); }
        }

        /// <summary>
        /// Nullable, so an unset creator can be told apart from any id. Ids are doubles, matching
        /// the double label ids the controller passes to UpdatePackingLabels.
        /// </summary>
        [Label("创建人")]
        public static readonly Property<double?> CreateByIdProperty = P<PackingLabelExCriteria>.Register(e => e.CreateById);
        public double? CreateById
        {
            get { return this.GetProperty(CreateByIdProperty); }
            set { this.SetProperty(CreateByIdProperty, value); }
        }

        [Label("单据号")]
        public static readonly Property<string> OrderNoProperty = P<PackingLabelExCriteria>.Register(e => e.OrderNo);
        public string OrderNo
        {
            get { return this.GetProperty(OrderNoProperty); }
            set { this.SetProperty(OrderNoProperty, value); }
        }

        /// <summary>
        /// The source label is held as a label number string, not as an id.
        /// </summary>
        [Label("来源标签")]
        public static readonly Property<string> SourceLabelNoProperty = P<PackingLabelExCriteria>.Register(e => e.SourceLabelNo);
        public string SourceLabelNo
        {
            get { return this.GetProperty(SourceLabelNoProperty); }
            set { this.SetProperty(SourceLabelNoProperty, value); }
        }

        /// <summary>
        /// Nullable, so besides the YesNo values this filter can be left unset.
        /// </summary>
        [Label("是否已采集")]
        public static readonly Property<YesNo?> IsCollectProperty = P<PackingLabelExCriteria>.Register(e => e.IsCollect);
        public YesNo? IsCollect
        {
            get { return this.GetProperty(IsCollectProperty); }
            set { this.SetProperty(IsCollectProperty, value); }
        }
    }
}
