/*
 * Defines the query criteria for packing label logs. It holds text fields for ASN number, parent
 * package code, label code, item code and name, and lot, plus an optional operation type and a
 * creation date range. Fetch hands the whole criteria object to PackingLabelLogService, which
 * builds and runs the query and returns the entity list.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Labels
{
    /// <summary>
    /// 包装标签日志查询
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("包装标签日志查询")]
    public class PackingLabelLogCriteria : Criteria
    {
        /// <summary>
        /// The constructor assigns a new DateRange to CreateDate, so a freshly built criteria
        /// object never has a null range unless a caller later sets one.
        /// </summary>
        public PackingLabelLogCriteria()
        {
            CreateDate = new DateRange();
        }

        /// <summary>
        /// Like the other text fields here, this is a plain stored property, and how it filters is
        /// decided by the service.
        /// </summary>
        [Label("ASN单号")]
        public static readonly Property<string> AsnNoProperty = P<PackingLabelLogCriteria>.Register(e => e.AsnNo);
        /// <summary>
        /// ASN单号
        /// </summary>
        public string AsnNo
        {
            get { return GetProperty(AsnNoProperty); }
            set { SetProperty(AsnNoProperty, value); }
        }

        [Label("父级包装编码")]
        public static readonly Property<string> PackageNoProperty = P<PackingLabelLogCriteria>.Register(e => e.PackageNo);
        /// <summary>
        /// 父级包装编码
        /// </summary>
        public string PackageNo
        {
            get { return GetProperty(PackageNoProperty); }
            set { SetProperty(PackageNoProperty, value); }
        }

        [Label("标签编码")]
        public static readonly Property<string> NoProperty = P<PackingLabelLogCriteria>.Register(e => e.No);
        /// <summary>
        /// 标签编码
        /// </summary>
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// ItemCode and ItemName are stored properties here, while on PackingLabelLog they are view
        /// properties read from the Item, so matching them is left to the service.
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<PackingLabelLogCriteria>.Register(e => e.ItemCode);
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<PackingLabelLogCriteria>.Register(e => e.ItemName);
        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        [Label("批次")]
        public static readonly Property<string> LotCodeProperty = P<PackingLabelLogCriteria>.Register(e => e.LotCode);
        /// <summary>
        /// 批次
        /// </summary>
        public string LotCode
        {
            get { return GetProperty(LotCodeProperty); }
            set { SetProperty(LotCodeProperty, value); }
        }

        /// <summary>
        /// This is nullable so the criteria can hold no operation type, unlike the non-nullable
        /// field on the log entity.
        /// </summary>
        [Label("操作类型")]
        public static readonly Property<OperateType?> OperateTypeProperty = P<PackingLabelLogCriteria>.Register(e => e.OperateType);
        /// <summary>
        /// 操作类型
        /// </summary>
        public OperateType? OperateType
        {
            get { return GetProperty(OperateTypeProperty); }
            set { SetProperty(OperateTypeProperty, value); }
        }

        /// <summary>
        /// This holds a range object rather than a single date, and the constructor fills it.
        /// </summary>
        [Label("创建日期")]
        public static readonly Property<DateRange> CreateDateProperty = P<PackingLabelLogCriteria>.Register(e => e.CreateDate);
        /// <summary>
        /// 创建日期
        /// </summary>
        public DateRange CreateDate
        {
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }

        /// <summary>
        /// Fetch resolves PackingLabelLogService from AppRuntime.Service on each call and passes
        /// this, so every criterion set above reaches the query in one object.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<PackingLabelLogService>().GetPackingLabelLogs(this);
        }
    }
}
