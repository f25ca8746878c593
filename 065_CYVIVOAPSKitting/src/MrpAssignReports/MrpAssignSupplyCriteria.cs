/*
 * Holds the filters for querying MrpAssignSupply rows, namely item code, name and type, supply
 * order code and report id. Fetch hands this object to MrpAssignReportService, which returns the
 * matching list.
 */
using System;
using System.Linq.Expressions;

using CYVIVO;
using CYVIVO.Items;

using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Kitting.MrpAssignReports
{
    /// <summary>
    /// 供给物料查询
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("供给物料查询")]
    public class MrpAssignSupplyCriteria : Criteria
    {
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<MrpAssignSupplyCriteria>.Register(e => e.ItemCode);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { this.SetProperty(ItemCodeProperty, value); }
        }
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<MrpAssignSupplyCriteria>.Register(e => e.ItemName);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { this.SetProperty(ItemNameProperty, value); }
        }
        /// <summary>
        /// Nullable, unlike ReportId, so the item type filter can be left unset.
        /// </summary>
        [Label("物料基本类型")]
        public static readonly Property<ItemType?> ItemTypeProperty = P<MrpAssignSupplyCriteria>.Register(e => e.ItemType);
        public ItemType? ItemType
        {
            get { return GetProperty(ItemTypeProperty); }
            set { this.SetProperty(ItemTypeProperty, value); }
        }
        [Label("供给编码")]
        public static readonly Property<string> SupplyOrderCodeProperty = P<MrpAssignSupplyCriteria>.Register(e => e.SupplyOrderCode);
        public string SupplyOrderCode
        {
            get { return GetProperty(SupplyOrderCodeProperty); }
            set { this.SetProperty(SupplyOrderCodeProperty, value); }
        }
        /// <summary>
        /// Non-nullable double, so an unset report id cannot be told apart from a set one by its
        /// type; the label marks it as not shown.
        /// </summary>
        [Label("报告ID（不显示）")]
        public static readonly Property<double> ReportIdProperty = P<MrpAssignSupplyCriteria>.Register(e => e.ReportId);
        public double ReportId
        {
            get { return GetProperty(ReportIdProperty); }
            set { this.SetProperty(ReportIdProperty, value); }
        }
        /// <summary>
        /// Does no filtering itself: on each call it resolves MrpAssignReportService from
        /// AppRuntime.Service and passes this criteria object with false to QuerySupplyDatas,
        /// returning that call's EntityList.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<Services.MrpAssignReportService>().QuerySupplyDatas(this, false);
        }
    }
}
