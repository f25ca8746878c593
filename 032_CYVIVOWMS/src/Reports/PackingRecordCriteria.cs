/*
 * Holds the search fields for the packing record report. When the query runs, it passes itself to
 * PackingRecordController, which turns the filled fields into query conditions. Each field is a
 * registered managed property: a static Property descriptor plus a wrapper that reads and writes
 * through GetProperty and SetProperty. CreateDate starts as a date-only range covering today.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.WMS.Common;
using System;

namespace CYVIVO.WMS.Reports
{
    [Serializable]
    [LabelAttribute("条码查询实体"), QueryEntity]
    public class PackingRecordCriteria : Criteria
    {


        /// <summary>
        /// Matched as a substring of either the label's PackageNo or its own No, not only the
        /// parent code.
        /// </summary>
        [LabelAttribute("上级条码")]
        public static readonly Property<string> PackageNoProperty = P<PackingRecordCriteria>.Register(e => e.PackageNo);
        public string PackageNo
        { get { return GetProperty(PackageNoProperty); } set { this.SetProperty(PackageNoProperty, value); } }


        [LabelAttribute("条码")]
        public static readonly Property<string> NoProperty = P<PackingRecordCriteria>.Register(e => e.No);
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { this.SetProperty(NoProperty, value); }
        }

        [LabelAttribute("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<PackingRecordCriteria>.Register(e => e.ItemCode);
        public string ItemCode
        { get { return GetProperty(ItemCodeProperty); } set { this.SetProperty(ItemCodeProperty, value); } }

        [LabelAttribute("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<PackingRecordCriteria>.Register(e => e.ItemName);
        public string ItemName
        { get { return GetProperty(ItemNameProperty); } set { this.SetProperty(ItemNameProperty, value); } }


        /// <summary>
        /// ProductBatch and the other text fields add no condition when they are null or empty.
        /// </summary>
        [LabelAttribute("生产批次")]
        public static readonly Property<string> ProductBatchProperty = P<PackingRecordCriteria>.Register(e => e.ProductBatch);
        public string ProductBatch
        { get { return GetProperty(ProductBatchProperty); } set { this.SetProperty(ProductBatchProperty, value); } }



        [LabelAttribute("ASN单号")]
        public static readonly Property<string> AsnNoProperty = P<PackingRecordCriteria>.Register(e => e.AsnNo);
        public string AsnNo
        { get { return GetProperty(AsnNoProperty); } set { this.SetProperty(AsnNoProperty, value); } }


        [LabelAttribute("规格型号")]
        public static readonly Property<string> SpecificationModelProperty = P<PackingRecordCriteria>.Register(e => e.SpecificationModel);
        public string SpecificationModel
        { get { return GetProperty(SpecificationModelProperty); } set { this.SetProperty(SpecificationModelProperty, value); } }


        /// <summary>
        /// Filters the labels' Lot column; the labels have no property named LotCode.
        /// </summary>
        [LabelAttribute("物料批次号")]
        public static readonly Property<string> LotCodeProperty = P<PackingRecordCriteria>.Register(e => e.LotCode);
        public string LotCode
        { get { return GetProperty(LotCodeProperty); } set { this.SetProperty(LotCodeProperty, value); } }



        /// <summary>
        /// The controller reads BeginValue and EndValue from CreateDate, so a new criteria object
        /// always gets a range. That range defaults to today, with only the date part used.
        /// </summary>
        public PackingRecordCriteria()
        {
            this.CreateDate = new DateRange();
            this.CreateDate.DateTimePart = DateTimePart.Date;
            this.CreateDate.DateRangeType = DateRangeType.Today;


        }
        [LabelAttribute("创建时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<PackingRecordCriteria>.Register(e => e.CreateDate);
        public DateRange CreateDate
        {
            get { return base.GetProperty(CreateDateProperty); }
            set { this.SetProperty(CreateDateProperty, value); }
        }


        /// <summary>
        /// Resolves PackingRecordController from the runtime service container and passes this
        /// object in. The report list the controller builds is returned as the fetch result.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<PackingRecordController>().GetPackingRecordReports(this);
        }

    }
}
