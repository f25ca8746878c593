/*
 * Loads two saved MRP report snapshots by id, splits their analysis rows, production advice and
 * purchase advice into one list per report, and indexes item info by item id. CompareData then
 * creates a new version-compare record and runs the analysis, production-advice and
 * purchase-advice comparisons in a fixed order. LoadData must run first, because every comparison
 * reads the ids and per-report lists it sets. Sales-order comparison groups each report's rows
 * into a three-level tree and flags the rows whose groups exist in both reports with IsCompared.
 */
using CYVIVO.APS.Common;
using CYVIVO.APS.Common.Tools;
using CYVIVO.APS.Kitting.MrpAssignHistoryReports;
using CYVIVO.APS.Kitting.MrpAssignHistoryReports.ViewModels;
using CYVIVO.APS.Kitting.MrpAssignReports;
using CYVIVO.Core.Common.Controllers;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Kitting.MrpVersionCompares
{
    /// <summary>
    /// 用途:处理MRP版本之间的对比
    /// </summary>
    public partial class CompareMrpReportHandle
    {
        protected MrpVersionCompareDao _VersionCompareDao { get; set; }
        protected HistoryReportDao _HistoryReportDao { get; set; }
        protected CommonController _CommonController { get; set; }
        protected const string ChangeKey = "->";

        /// <summary>
        /// The first id becomes the compare record's PreReportId and the second becomes
        /// NextReportId.
        /// </summary>
        protected double ReportId1 { get; set; }
        protected double ReportId2 { get; set; }
        protected List<MrpHisallAnalysisModel> SourceList1 { get; set; }
        protected List<MrpHisallAnalysisModel> SourceList2 { get; set; }
        /// <summary>
        /// Key levels are sales order code, then supplied item key (item id and ext prop), then
        /// demand item key (demand item id and detail ext prop). CompareSoAnalysis fills this.
        /// </summary>
        protected Dictionary<string, Dictionary<string, Dictionary<string, List<MrpHisallAnalysisModel>>>> DicSoSource1 { get; set; }
        protected Dictionary<string, Dictionary<string, Dictionary<string, List<MrpHisallAnalysisModel>>>> DicSoSource2 { get; set; }
        protected Dictionary<string, Dictionary<string, Dictionary<string, List<MrpHisallAnalysisModel>>>> DicPoSource1 { get; set; }
        protected Dictionary<string, Dictionary<string, Dictionary<string, List<MrpHisallAnalysisModel>>>> DicPoSource2 { get; set; }
        protected Dictionary<string, Dictionary<string, Dictionary<string, List<MrpHisallAnalysisModel>>>> DicWoSource1 { get; set; }
        protected Dictionary<string, Dictionary<string, Dictionary<string, List<MrpHisallAnalysisModel>>>> DicWoSource2 { get; set; }
        /// <summary>
        /// Same shape as the other source trees, except that the innermost key is a DateTime
        /// instead of an item key.
        /// </summary>
        protected Dictionary<string, Dictionary<string, Dictionary<DateTime, List<MrpHisallAnalysisModel>>>> DicStockSource1 { get; set; }
        protected Dictionary<string, Dictionary<string, Dictionary<DateTime, List<MrpHisallAnalysisModel>>>> DicStockSource2 { get; set; }
        protected List<ProductHistoryAdviceModel> ProductAdviceList1 { get; set; }
        protected List<ProductHistoryAdviceModel> ProductAdviceList2 { get; set; }
        protected List<PurchaseHistoryAdviceModel> PurchaseAdviceList1 { get; set; }
        protected List<PurchaseHistoryAdviceModel> PurchaseAdviceList2 { get; set; }
        /// <summary>
        /// Built with ToDictionary on ItemId, so the rows returned for both reports together must
        /// not repeat an ItemId, or an ArgumentException is thrown.
        /// </summary>
        protected Dictionary<double, ItemInfo> DicItemInfo { get; set; }
        /// <summary>
        /// These three category lists are passed to GetAssignQty to total supplied quantity for
        /// stock, on-way and in-process sources separately.
        /// </summary>
        protected readonly List<SupplySourceType> _StockTypes = new List<SupplySourceType>() { SupplySourceType.RealTimeStock, SupplySourceType.OnlineInventory };
        protected readonly List<SupplySourceType> _OnWayTypes = new List<SupplySourceType>() { SupplySourceType.OnWayPurchaseOrder, SupplySourceType.OnWayPurchaseRequest, SupplySourceType.OnWayWillTest, SupplySourceType.OnWayWillInStock };
        protected readonly List<SupplySourceType> _InProcessTypes = new List<SupplySourceType>() { SupplySourceType.ProductOrder, SupplySourceType.ProductPlan, SupplySourceType.ProductSchedule, SupplySourceType.WipOrder };
        protected QuickGenerateIdHelper GenerateIdHelper { get; set; }
        protected MrpVersionCompare NewVersionCompare { get; set; }
        protected EntityList<MrpVersionCompareDetail> MrpVersionCompareDetailList { get; set; }
        protected EntityList<ProductAdviceCompare> ProductAdviceCompareList { get; set; }
        protected EntityList<PurchaseAdviceCompare> PurchaseAdviceCompareList { get; set; }
        /// <summary>
        /// Only the compare DAO is injected. The history DAO and common controller are resolved
        /// from AppRuntime.Service, and the three result lists start empty.
        /// </summary>
        public CompareMrpReportHandle(MrpVersionCompareDao versionCompareDao)
        {
            _VersionCompareDao = versionCompareDao;
            _HistoryReportDao = AppRuntime.Service.Resolve<HistoryReportDao>();
            _CommonController = AppRuntime.Service.Resolve<CommonController>();
            MrpVersionCompareDetailList = new EntityList<MrpVersionCompareDetail>();
            ProductAdviceCompareList = new EntityList<ProductAdviceCompare>();
            PurchaseAdviceCompareList = new EntityList<PurchaseAdviceCompare>();
            GenerateIdHelper = new QuickGenerateIdHelper();
        }
        /// <summary>
        /// Stores the ids before the duplicate check, so the ids are already overwritten even when
        /// the check throws.
        /// </summary>
        public virtual void LoadData(double reportId1, double reportId2)
        {
            ReportId1 = reportId1;
            ReportId2 = reportId2;
            // Rejects a pair that already has a stored comparison before any report data is
            // queried.
            if (_VersionCompareDao.IsExistsMrpVersionCompare(reportId1, reportId2))
            {
                throw new ValidationException("勾选的版本已经存在对比的版本信息！".L10N());
            }

            // Each kind of data is fetched once for both ids and then split by ReportId. Rows for
            // any other id are dropped.
            var reportIds = new List<double>() { ReportId1, ReportId2 };
            var mrpAnalysisModels = _HistoryReportDao.GetMrpHisallAnalysisModels(reportIds);
            SourceList1 = mrpAnalysisModels.Where(p => p.ReportId == ReportId1).ToList();
            SourceList2 = mrpAnalysisModels.Where(p => p.ReportId == ReportId2).ToList();
            var productAdviceModels = _HistoryReportDao.GetProductHistoryAdviceModels(reportIds);
            ProductAdviceList1 = productAdviceModels.Where(p => p.ReportId == ReportId1).ToList();
            ProductAdviceList2 = productAdviceModels.Where(p => p.ReportId == ReportId2).ToList();
            var purchaseAdviceModels = _HistoryReportDao.GetPurchaseHistoryAdviceModels(reportIds);
            PurchaseAdviceList1 = purchaseAdviceModels.Where(p => p.ReportId == ReportId1).ToList();
            PurchaseAdviceList2 = purchaseAdviceModels.Where(p => p.ReportId == ReportId2).ToList();
            DicItemInfo = _HistoryReportDao.GetItemInfoByReportId(reportIds).ToDictionary(p => p.ItemId);
        }
        /// <summary>
        /// Each call creates a new record with a fresh id, so repeated calls do not reuse the
        /// previous NewVersionCompare.
        /// </summary>
        public virtual void CompareData()
        {
            NewVersionCompare = new MrpVersionCompare();
            NewVersionCompare.GenerateId();

            NewVersionCompare.PreReportId = ReportId1;
            NewVersionCompare.NextReportId = ReportId2;

            CompareAllAnalysis();
            CompareProductAdvice();
            ComparePurchaseAdvice();
        }
        protected virtual void CompareAllAnalysis()
        {
            CompareSoAnalysis();
            CompareWoAnalysis();
            ComparePoAnalysis();
            CompareStockPlanAnalysis();
            CompareProAnalysis();
            CompareNewAnalysis();
        }
        /// <summary>
        /// For example, item 1001 with ext prop "A" gives "1001|A". A null or empty ext prop gives
        /// "1001|".
        /// </summary>
        protected string CreateItemKey(double itemId, string itemExtProp)
        {
            return $"{itemId}|{itemExtProp}";
        }
        /// <summary>
        /// GroupBy keeps null codes as a group, but ToDictionary rejects a null key, so every
        /// sales-order row needs a SaleOrderCode.
        /// </summary>
        protected virtual void CompareSoAnalysis()
        {
            DicSoSource1 = SourceList1.Where(p => p.DemandSourceType == DemandSourceType.SaleOrder)
              .GroupBy(p => p.SaleOrderCode)
              .ToDictionary(p => p.Key, p => p.GroupBy(a => CreateItemKey(a.ItemId, a.ItemExtProp)).ToDictionary(a => a.Key, a => a.GroupBy(b => CreateItemKey(b.DemandItemId, b.DetailItemExtProp)).ToDictionary(b => b.Key, b => b.ToList())));

            DicSoSource2 = SourceList2.Where(p => p.DemandSourceType == DemandSourceType.SaleOrder)
                .GroupBy(p => p.SaleOrderCode)
                .ToDictionary(p => p.Key, p => p.GroupBy(a => CreateItemKey(a.ItemId, a.ItemExtProp)).ToDictionary(a => a.Key, a => a.GroupBy(b => CreateItemKey(b.DemandItemId, b.DetailItemExtProp)).ToDictionary(b => b.Key, b => b.ToList())));
            // Only report 1's tree is walked here. Groups that exist only in report 2 are not
            // visited and stay unflagged by this method.
            foreach (var itemSO in DicSoSource1)
            {
                foreach (var itemKey in itemSO.Value)
                {
                    foreach (var itemDemand in itemKey.Value)
                    {
                        var analysisList1 = itemDemand.Value.ToList();
                        // A match requires the same order code, supplied item key and demand item
                        // key in report 2. A miss at any level skips the group.
                        if (DicSoSource2.TryGetValue(itemSO.Key, out var xvSO)
                            && xvSO.TryGetValue(itemKey.Key, out var xvKey)
                            && xvKey.TryGetValue(itemDemand.Key, out var xvDemand))
                        {
                            // The rows on both sides are flagged before the pair is handed on for
                            // version creation.
                            xvDemand.ForEach(p => p.IsCompared = true);
                            analysisList1.ForEach(p => p.IsCompared = true);
                            CreateSOAnalysisVersion(analysisList1, xvDemand, false);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Sums SupplyDemandQty over rows whose non-null SupplySourceType is in supplyTypes. For
        /// example, rows RealTimeStock 5, OnlineInventory 3 and ProductOrder 7 with _StockTypes
        /// give 8. No match gives 0.
        /// </summary>
        private decimal GetAssignQty(List<MrpHisallAnalysisModel> analysisList, List<SupplySourceType> supplyTypes)
        {
            var list = analysisList.Where(p => p.SupplySourceType != null && supplyTypes.Contains(p.SupplySourceType.Value)).ToList();
            return list.Any() ? list.Sum(p => p.SupplyDemandQty) : 0;
        }
    }
}
