/*
 * Holds the filter values for a sluggish stock report and hands them, as one object, to a
 * controller that returns the matching rows. Each filter is a static Property registered through
 * P<SluggishStockCriteria>.Register, with a wrapper property that reads and writes it through
 * GetProperty and SetProperty. The value therefore lives in the base class's property store rather
 * than in a backing field. The only behaviour is Fetch, which resolves SluggishStockController
 * from AppRuntime.Service and passes this instance to GetSluggishStock, so whatever the caller set
 * on the properties beforehand is what the query receives.
 */
using System;

using CYVIVO;

using CYVIVO.ObjectModel;

using CYVIVO.Common;
using CYVIVO.Domain;


using CYVIVO.Core;

using CYVIVO.WMS.Common;
using CYVIVO.WMS.Common.Enums;

using CYVIVO.Services;
using CYVIVO.Inventory.Onhands;
namespace CYVIVO.WMS.SluggishStocks
{
    /// <summary>
    /// Serializable lets standard .NET serializers handle instances; QueryEntity and the Label text
    /// mark the class for the CYVIVO framework as a query object with that display name.
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("呆滞品查询报表查询实体")]
    public class SluggishStockCriteria : Criteria
    {
        #region 属性

        /// <summary>
        /// 上级条码
        /// </summary>
        [Label("上级条码")]
        public static readonly Property<String> PackingLabelNoProperty = P<SluggishStockCriteria>.Register<String>(e => e.PackingLabelNo);
        /// <summary>
        /// The wrapper holds no state of its own and only forwards to PackingLabelNoProperty. Every
        /// filter below repeats this pattern, so adding a filter needs both a registered Property
        /// field and a wrapper that uses that same field.
        /// </summary>
        public String PackingLabelNo
        {
            get { return GetProperty(PackingLabelNoProperty); }
            set { SetProperty(PackingLabelNoProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<String> ItemCodeProperty = P<SluggishStockCriteria>.Register<String>(e => e.ItemCode);
        public String ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }
        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<String> ItemNameProperty = P<SluggishStockCriteria>.Register<String>(e => e.ItemName);
        public String ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// 质量状态
        /// </summary>
        [Label("质量状态")]
        public static readonly Property<QualityState?> QualityStateProperty = P<SluggishStockCriteria>.Register<QualityState?>(e => e.QualityState);
        /// <summary>
        /// The enum is nullable so the filter can hold no value at all, whereas a plain enum always
        /// carries one of its members; OnhandState and SNState below take the same nullable form.
        /// </summary>
        public QualityState? QualityState
        {
            get { return GetProperty(QualityStateProperty); }
            set { SetProperty(QualityStateProperty, value); }
        }

        /// <summary>
        /// 库存状态
        /// </summary>
        [Label("库存状态")]
        public static readonly Property<OnhandState?> OnhandStateProperty = P<SluggishStockCriteria>.Register<OnhandState?>(e => e.OnhandState);
        public OnhandState? OnhandState
        {
            get { return GetProperty(OnhandStateProperty); }
            set { SetProperty(OnhandStateProperty, value); }
        }

        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<SNState?> SNStateProperty = P<SluggishStockCriteria>.Register<SNState?>(e => e.SNState);
        public SNState? SNState
        {
            get { return GetProperty(SNStateProperty); }
            set { SetProperty(SNStateProperty, value); }
        }

        /// <summary>
        /// 合同号
        /// </summary>
        [Label("合同号")]
        public static readonly Property<String> ProjectNoProperty = P<SluggishStockCriteria>.Register<String>(e => e.ProjectNo);
        public String ProjectNo
        {
            get { return GetProperty(ProjectNoProperty); }
            set { SetProperty(ProjectNoProperty, value); }
        }

        /// <summary>
        /// 备注合同号
        /// </summary>
        [Label("备注合同号")]
        public static readonly Property<String> RemarkContractNoProperty = P<SluggishStockCriteria>.Register<String>(e => e.RemarkContractNo);
        public String RemarkContractNo
        {
            get { return GetProperty(RemarkContractNoProperty); }
            set { SetProperty(RemarkContractNoProperty, value); }
        }
        /// <summary>
        /// 通知单号
        /// </summary>
        [Label("通知单号")]
        public static readonly Property<String> TaskNoProperty = P<SluggishStockCriteria>.Register<String>(e => e.TaskNo);
        public String TaskNo
        {
            get { return GetProperty(TaskNoProperty); }
            set { SetProperty(TaskNoProperty, value); }
        }
        /// <summary>
        /// 批次
        /// </summary>
        [Label("批次")]
        public static readonly Property<String> LotCodeProperty = P<SluggishStockCriteria>.Register<String>(e => e.LotCode);
        public String LotCode
        {
            get { return GetProperty(LotCodeProperty); }
            set { SetProperty(LotCodeProperty, value); }
        }

        /// <summary>
        /// SAP批次
        /// </summary>
        [Label("SAP批次")]
        public static readonly Property<String> SapBatchProperty = P<SluggishStockCriteria>.Register<String>(e => e.SapBatch);
        public String SapBatch
        {
            get { return GetProperty(SapBatchProperty); }
            set { SetProperty(SapBatchProperty, value); }
        }

        /// <summary>
        /// 卷号
        /// </summary>
        [Label("卷号")]
        public static readonly Property<String> VolumeNoSortieProperty = P<SluggishStockCriteria>.Register<String>(e => e.VolumeNoSortie);
        public String VolumeNoSortie
        {
            get { return GetProperty(VolumeNoSortieProperty); }
            set { SetProperty(VolumeNoSortieProperty, value); }
        }

        /// <summary>
        /// 仓库
        /// </summary>
        [Label("仓库")]
        public static readonly Property<String> WarehouseProperty = P<SluggishStockCriteria>.Register<String>(e => e.Warehouse);
        public String Warehouse
        {
            get { return GetProperty(WarehouseProperty); }
            set { SetProperty(WarehouseProperty, value); }
        }

        /// <summary>
        /// 呆滞日期
        /// </summary>
        [Label("呆滞日期")]
        public static readonly Property<DateRange> SluggishDateProperty = P<SluggishStockCriteria>.Register<DateRange>(e => e.SluggishDate,new PropertyMetadata<DateRange>() { DateTimePart = DateTimePart.DateOnly });
        /// <summary>
        /// This is the only property registered with metadata: DateTimePart.DateOnly marks the
        /// range as holding dates without a time part, while the string and enum filters are
        /// registered without any metadata.
        /// </summary>
        public DateRange SluggishDate
        {
            get { return GetProperty(SluggishDateProperty); }
            set { SetProperty(SluggishDateProperty, value); }
        }
        #endregion
        #region 方法
        /// <summary>
        /// Overrides the Criteria hook that produces the result list, and hands all of the work to
        /// the controller.
        /// </summary>
        protected override EntityList Fetch()
        {
            // The controller is resolved from AppRuntime.Service on every call rather than kept in
            // a field, and it receives this whole instance, so every filter value must be set
            // before Fetch runs.
            return AppRuntime.Service.Resolve<SluggishStockController>().GetSluggishStock(this);
        }
        #endregion
    }
}
