/*
 * Describes a search over historical supply rows by item code, item name, item type, supply order
 * code and the id of a report. Setting these fields runs no query by itself. When the base
 * Criteria calls Fetch, the whole criteria object goes to HistoryReportService.QuerySupplyDatas,
 * and the list that the service returns is the result.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.Items;

namespace CYVIVO.APS.Kitting.MrpAssignHistoryReports
{
    /// <summary>
    /// 供给物料查询
    /// </summary>
    [Serializable]
    [QueryEntity]
    [CYVIVO.ObjectModel.Label("供给物料查询")]
    public class MrpAssignHistorySupplyCriteria : Criteria
    {
        /// <summary>
        /// 物料编码
        /// </summary>
        [CYVIVO.ObjectModel.Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<MrpAssignHistorySupplyCriteria>.Register(e => e.ItemCode);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }


        /// <summary>
        /// 物料名称
        /// </summary>
        [CYVIVO.ObjectModel.Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<MrpAssignHistorySupplyCriteria>.Register(e => e.ItemName);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }


        /// <summary>
        /// 物料基本类型
        /// </summary>
        [CYVIVO.ObjectModel.Label("物料基本类型")]
        public static readonly Property<ItemType?> ItemTypeProperty = P<MrpAssignHistorySupplyCriteria>.Register(e => e.ItemType);
        /// <summary>
        /// Nullable, so an unset item type can be told apart from any real ItemType value.
        /// </summary>
        public ItemType? ItemType
        {
            get { return GetProperty(ItemTypeProperty); }
            set { SetProperty(ItemTypeProperty, value); }
        }


        /// <summary>
        /// 供给编码
        /// </summary>
        [CYVIVO.ObjectModel.Label("供给编码")]
        public static readonly Property<string> SupplyOrderCodeProperty = P<MrpAssignHistorySupplyCriteria>.Register(e => e.SupplyOrderCode);
        public string SupplyOrderCode
        {
            get { return GetProperty(SupplyOrderCodeProperty); }
            set { SetProperty(SupplyOrderCodeProperty, value); }
        }


        /// <summary>
        /// 报告ID（不显示）
        /// </summary>
        [CYVIVO.ObjectModel.Label("报告ID（不显示）")]
        public static readonly Property<double> ReportIdProperty
            = P<MrpAssignHistorySupplyCriteria>.Register(e => e.ReportId);
        /// <summary>
        /// A plain double, unlike ItemType, so it cannot be null. The label marks it as not
        /// displayed.
        /// </summary>
        public double ReportId
        {
            get { return GetProperty(ReportIdProperty); }
            set { SetProperty(ReportIdProperty, value); }
        }


        protected override EntityList Fetch()
        {
            // The service is resolved from AppRuntime.Service on each call, so the criteria holds
            // no service instance. Passing this gives the service every field above, and its
            // EntityList is returned unchanged.
            return AppRuntime.Service.Resolve<HistoryReportService>().QuerySupplyDatas(this);
        }

    }


}
