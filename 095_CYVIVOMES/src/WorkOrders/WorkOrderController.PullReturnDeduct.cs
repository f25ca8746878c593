/*
 * Builds view models for returning pull-issued material and for suite-based deduction, plus a
 * count of finished assemblies. Return rows come from feed-record details matched in memory to
 * their ProductFeedRecord through a dictionary keyed by record id. Deduction rows copy quantities
 * straight from the work order's undeleted BOM lines, and the assembly count reads finished WIP
 * process rows. None of these methods writes data.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.MES.ProductFeedRecords;
using CYVIVO.MES.WIP.Products;
using CYVIVO.MES.WorkOrders.Models;

namespace CYVIVO.MES.WorkOrders
{
    public partial class WorkOrderController
    {
        /// <summary>
        /// 拉式物料退料: 工单(及物料)的投料标签明细, 未退过的标签可退数量 = 投料数量
        /// </summary>
        public virtual EntityList<PullItemReturnViewModel> GetPullItemReturnViewModels(PullItemReturnCriteria criteria)
        {
            var result = new EntityList<PullItemReturnViewModel>();
            // Without a work order id an empty list is returned, so a missing criterion never
            // lists the feed records of all orders.
            if (!criteria.WorkOrderId.HasValue) return result;
            var woId = criteria.WorkOrderId.Value;
            var itemId = criteria.ItemId;
            var records = Query<ProductFeedRecord>().Where(p => p.WorkOrderId == woId)
                .WhereIf(itemId.HasValue, p => p.ComponentId == itemId.Value)
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            if (records.Count == 0) return result;
            var recordDic = records.ToDictionary(p => p.Id);
            var recordIds = recordDic.Keys.ToList();
            // Details are fetched for the collected record ids through SplitContains rather than
            // with one query per record.
            var details = recordIds.SplitContains(ids => Query<FeedRecordDetail>().Where(p => ids.Contains(p.ProductFeedRecordId)).ToList());
            foreach (var detail in details)
            {
                // The lookup cannot miss, because details were queried only for ids taken from
                // this dictionary's keys.
                var record = recordDic[detail.ProductFeedRecordId];
                result.Add(new PullItemReturnViewModel
                {
                    Id = detail.Id,
                    ItemId = record.ComponentId.GetValueOrDefault(),
                    ItemCode = record.ComponentCode,
                    ItemName = record.ComponentName,
                    ItemSpecificationModel = detail.SpecificationModel,
                    ItemLabel = detail.LabelNo,
                    ProductBatch = detail.ProductLot,
                    Qty = detail.Qty,
                    CanReturnQty = detail.HasReturn == true ? 0 : detail.Qty,
                });
            }
            return result;
        }

        /// <summary>
        /// 按套倒扣: 工单的(未删除)Bom 物料及其需求/已倒扣/已备料数量
        /// </summary>
        public virtual EntityList<DeductItemBySuiteViewModel> GetDeductItemBySuiteViewModels(DeductItemBySuiteViewModelCriteria criteria)
        {
            var woId = criteria.WorkOrderId;
            // Only lines with IsDelete false are kept; the code, name and specification filters
            // are substring matches on the linked Item and are skipped when blank.
            var boms = Query<WorkOrderBom>().Where(p => p.WorkOrderId == woId && p.IsDelete == false)
                .WhereIf(!string.IsNullOrEmpty(criteria.ItemCode), p => p.Item.Code.Contains(criteria.ItemCode))
                .WhereIf(!string.IsNullOrEmpty(criteria.ItemName), p => p.Item.Name.Contains(criteria.ItemName))
                .WhereIf(!string.IsNullOrEmpty(criteria.ItemSpecificationModel), p => p.Item.SpecificationModel.Contains(criteria.ItemSpecificationModel))
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            var result = new EntityList<DeductItemBySuiteViewModel>();
            foreach (var bom in boms)
            {
                result.Add(new DeductItemBySuiteViewModel
                {
                    Id = bom.Id,
                    BomId = bom.Id,
                    WorkOrderId = bom.WorkOrderId,
                    ItemId = bom.ItemId,
                    ItemCode = bom.ItemCode,
                    ItemName = bom.ItemName,
                    ItemSpecificationModel = bom.SpecificationModel,
                    ErpKey = bom.ErpKey,
                    RequireQty = bom.RequireQty,
                    SingleQty = bom.SingleQty,
                    DeductedQty = bom.DeductedQty,
                    PreparingMaterialQty = bom.PreparingMaterialQty,
                });
            }
            return result;
        }

        /// <summary>
        /// 工单在该工序已装配完成的产品数（按条码去重）；itemId 为调用方按物料取单机定额所用
        /// </summary>
        public virtual int GetAssemblyProductQty(double workOrderId, double itemId, double processId)
        {
            // Counts distinct barcodes among the finished rows at the process after loading them:
            // barcode A finished twice and B once gives 2. The work order is reached through each
            // row's Version.
            return Query<WipProductProcess>()
                .Where(p => p.Version.WorkOrderId == workOrderId && p.ProcessId == processId && p.State == WipProductProcessState.Finish)
                .Select(p => p.Barcode).ToList<string>().Distinct().Count();
        }
    }
}
