/*
 * Builds the portal's incremental feed of packing labels, each with the log entries that changed
 * since the same point in time. GetPackingLabelByPortals loads at most one page of
 * DeletePackingLabel rows in UpdateDate order. It then loads their PackingLabelLog rows and groups
 * them into a dictionary keyed by label Id. SetDbPackingLabelData turns each label, and its
 * grouped logs, into DbPackingLabelData objects and appends them to a list the caller supplies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Api;
using CYVIVO.Core.Labels;
using CYVIVO.Domain;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using CYVIVO.ZalreFen.Datas.PackingLabels;

namespace CYVIVO.ZalreFen.Portal.Query
{
    public class PackingLabelQueryController : DomainController
    { 
        /// <summary>
        /// 获取标签列表信息
        /// </summary>
        /// <param name="lastUpateDate">最后更新时间</param>
        /// <returns>标签信息列表</returns>
        [ApiService("获取标签查询列表")]
        [ApiReturn("分页标签查询列表 PagingItemInfo")]
        public virtual List<DbPackingLabelData> GetPackingLabelByPortals(
            [ApiParameter("页数，为空查第一页")] DateTime lastUpateDate)
        {
            List<DbPackingLabelData> dataList = new List<DbPackingLabelData>();
            // Page 1 of size 50000 caps how many labels one call returns. Because the rows are
            // ordered by UpdateDate, the oldest changes come first, and any labels past the cap
            // are left out. The same paging object is reused for each log query below, so each of
            // those queries is also capped at 50000 rows.
            var pagingInfo = new PagingInfo(1, 50000);
            var EL = new EntityList<DeletePackingLabel>();
            // Strict comparison: a label updated exactly at lastUpateDate is not returned.
            EL = this.Query<DeletePackingLabel>().Where(p => p.UpdateDate > lastUpateDate).OrderBy(p=>p.UpdateDate).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            // Logs are filtered by their own UpdateDate as well, so only entries newer than
            // lastUpateDate are included, even for labels returned here. The dictionary key is
            // double because it is built from PackingLabelId.
            Dictionary<double, List<PackingLabelLog>> lodDictionary = EL.Select(p => p.Id).ToList().SplitContains(pIds => this.Query<PackingLabelLog>().Where(p => pIds.Contains(p.PackingLabelId) && p.UpdateDate > lastUpateDate).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty())).GroupBy(p => p.PackingLabelId).ToDictionary(p => p.Key, p => p.ToList());
            SetDbPackingLabelData(dataList, EL, lodDictionary);
            return dataList;
        }

        /// <summary>
        /// Appends to labelInfos without clearing it, one entry per label in the order of labels.
        /// logDic must be keyed by label Id; labels with no key still get an entry, with an empty
        /// LogList.
        /// </summary>
        public virtual void SetDbPackingLabelData(List<DbPackingLabelData>labelInfos,EntityList<DeletePackingLabel>labels, Dictionary<double, List<PackingLabelLog>> logDic)
        {
            foreach (var item in labels)
            {
                var labelData = new DbPackingLabelData()
                {
                    Id = item.Id,
                    IsPhantom = item.IsPhantom,
                    No = item.No,
                    Qty = item.Qty,
                    Lot = item.Lot,
                    ProductionDate = item.ProductionDate,
                    InvalidDate = item.InvalidDate,
                    ProductBatch = item.ProductBatch,
                    PackageNo = item.PackageNo,
                    ItemCode = item.ItemCode,
                    AsnNo = item.AsnNo,
                    OrderNo = item.OrderNo,
                    GenerateDate = item.GenerateDate.GetValueOrDefault(),
                    IsPrinted = item.IsPrinted,
                    PrintTimes = item.PrintTimes,
                    IsScrapped = item.IsScrapped,
                    PrintDate = item.PrintDate,
                    SourceType = item.SourceType,
                    SourceData = item.SourceData,
                    SourceId = item.SourceId,
                    CollectTime = item.CollectTime,
                    Remarks = item.Remarks,
                    SupplierCode = item.SupplierCode,
                    CustomerCode = item.CustomerCode,
                    PackingTypeCode = item.PackingTypeCode,
                    ItemPackageRuleCode = item.ItemPackageRuleCode,
                    IsSequence = item.IsSequence,
                    ItemExtProp = item.ItemExtProp,
                    ItemExtPropName = item.ItemExtPropName,
                    GenerateLotFlag = item.GenerateLotFlag,
                    PurchaseUnit = item.PurchaseUnit,
                    PurchaseQty = item.PurchaseQty,
                    PackedQty = item.PackedQty,
                    IsMixPacking = item.IsMixPacking,
                    InitProjectNo = item.InitProjectNo,
                    InitTaskNo = item.InitTaskNo,
                    SetQty = item.SetQty,
                    XPlateQty = item.XPlateQty,
                    IsTail = item.IsTail,
                    RootId = item.RootId,
                    LabelStatus = item.LabelStatus,
                    ErpKey = item.ErpKey,
                    BatchQty = item.BatchQty,
                    BoxNo = item.BoxNo,
                    BoxQty = item.BoxQty,
                    LotAtt05 = item.LotAtt05,
                    LotAtt06 = item.LotAtt06,
                    LotAtt07 = item.LotAtt07,
                    LotAtt08 = item.LotAtt08,
                    LotAtt09 = item.LotAtt09,
                    LotAtt10 = item.LotAtt10,
                    LotAtt11 = item.LotAtt11,
                    LotAtt12 = item.LotAtt12,
                    AsnCreateTime = item.AsnCreateTime,
                    IsCombine = item.IsCombine,
                    IsCollect = item.IsCollect,
                    DeliveryLineNo = item.DeliveryLineNo,
                    UpdateDate = item.UpdateDate,
                    LogList = new List<DbPackingLabelLogData>(),
                    
                };
                // When the label has logs, the empty list from the initializer is replaced by a
                // new one that is then filled. Labels without logs keep the empty list, never
                // null.
                List<PackingLabelLog> LogInfos;
                if(logDic.TryGetValue(item.Id,out LogInfos))
                {
                    labelData.LogList = new List<DbPackingLabelLogData>();
                    // Log entries keep the order the log query returned them in; no sort is
                    // applied here.
                    foreach (var itemLod in LogInfos)
                    {
                        var logData = new DbPackingLabelLogData()
                        {
                            Id = itemLod.Id,
                            AsnNo = itemLod.AsnNo,
                            LineNo = itemLod.LineNo,
                            PackageNo = itemLod.PackageNo,
                            No = itemLod.No,
                            LotCode = itemLod.LotCode,
                            Qty = itemLod.Qty,
                            IsScrapped = itemLod.IsScrapped,
                            IsSequence = itemLod.IsSequence,
                            ChangeDesc = itemLod.ChangeDesc,
                            ItemCode = itemLod.ItemCode,
                            OperateType = itemLod.OperateType,
                            PackingTypeCode = itemLod.PackingTypeCode,
                            ItemPackageRuleCode = itemLod.ItemPackageRuleCode,
                            ItemExtPropName = itemLod.ItemExtPropName,
                            PackedQty = itemLod.Qty,
                            IsMixPacking = itemLod.IsMixPacking,
                            LabelStatus = itemLod.LabelStatus,
                            IsPrinted = itemLod.IsPrinted,
                            PrintTimes = itemLod.PrintTimes,
                            GenerateLotFlag = itemLod.GenerateLotFlag,
                            InitProjectNo = itemLod.InitProjectNo,
                            InitTaskNo = itemLod.InitTaskNo,
                            OrderNo = itemLod.OrderNo,
                            UpdateDate = itemLod.UpdateDate
                        };
                        labelData.LogList.Add(logData);
                    }
                }
                // Each label is added whether or not it had any log entries.
                labelInfos.Add(labelData);
            }
        }
    }
}
