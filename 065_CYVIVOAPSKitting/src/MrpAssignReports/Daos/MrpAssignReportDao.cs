/*
 * Builds the database reads and writes behind MRP assignment reports. It returns filtered, paged
 * lists of reports, demands, supplies, overall-analysis rows and prior assignments, along with
 * detail and callback rows for one report. Each criteria-driven query adds a Where clause only for
 * the criteria fields that are set. It joins Item or MrpAssignProject only when a filter needs
 * their columns, then applies the caller's ordering and paging and eager-loads view properties.
 * The write methods delete prior assignments and unfix relations together in one transaction
 * scope, and switch demand and supply sources from product advice to product order in batches.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.APS.Common;
using CYVIVO.APS.Kitting.AlgorithmTemplates.CallBackEvents;
using CYVIVO.APS.Kitting.KittingProjects;
using CYVIVO.APS.Kitting.MrpAssignProjects;
using CYVIVO.APS.Kitting.MrpAssignReports.ViewModels;
using CYVIVO.APS.Kitting.MrpPriorAssigns;
using CYVIVO.Core.Common.Dao;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Items;

namespace CYVIVO.APS.Kitting.MrpAssignReports.Daos
{
    /// <summary>
    /// The parameterless Query() inherited from BaseDao reads MrpAssignReport rows, while
    /// DB.Query&lt;T&gt; and Query&lt;T&gt; reach the related entities; every method here is
    /// virtual.
    /// </summary>
    public class MrpAssignReportDao : BaseDao<MrpAssignReport>
    {
        /// <summary>
        /// Filters reports by project code and name (substring match) and by assign time, then
        /// returns the requested page in the caller's order.
        /// </summary>
        public virtual EntityList QueryDatas(MrpAssignReportCriteria criteria)
        {
            var q = Query();
            if (!criteria.MrpCode.IsNullOrEmpty() || !criteria.MrpName.IsNullOrEmpty())
            {
                // The project join is added only when a code or name filter needs it, so an
                // unfiltered query reads the report rows alone.
                q.Join<MrpAssignProject>((re, pr) => re.MrpAssignProjectId == pr.Id);
                if (!criteria.MrpCode.IsNullOrEmpty())
                    q.Where<MrpAssignProject>((re, pr) => pr.Code.Contains(criteria.MrpCode));
                if (!criteria.MrpName.IsNullOrEmpty())
                    q.Where<MrpAssignProject>((re, pr) => pr.Name.Contains(criteria.MrpName));
            }
            // Both time bounds are inclusive and each can be left open; unlike RequireDelivery in
            // the other queries, AssignTime itself is read without a null check.
            if (criteria.AssignTime.BeginValue.HasValue)
                q.Where(p => p.AssignTime >= criteria.AssignTime.BeginValue);
            if (criteria.AssignTime.EndValue.HasValue)
                q.Where(p => p.AssignTime <= criteria.AssignTime.EndValue);

            var load = new EagerLoadOptions();

            // Ordering is applied before ToList receives the paging info, so each page is cut from
            // the ordered result.
            return q.OrderBy(criteria.OrderInfoList).ToList(criteria.PagingInfo, load.LoadWithViewProperty());
        }
        /// <summary>
        /// Returns one page of the demands that belong to criteria.ReportId; the report filter is
        /// unconditional, and every other filter is optional.
        /// </summary>
        public virtual EntityList QueryDemandDatas(MrpAssignDemandCriteria criteria)
        {
            var q = DB.Query<MrpAssignDemand>();
            q.OrderBy(criteria.OrderInfoList);
            q.Where(p => p.MrpAssignReportId == criteria.ReportId);
            if (!criteria.SaleOrderCode.IsNullOrEmpty())
                q.Where(p => p.SaleOrderCode.Contains(criteria.SaleOrderCode));
            if (!criteria.ProductOrderCode.IsNullOrEmpty())
                q.Where(p => p.ProductOrderCode.Contains(criteria.ProductOrderCode));
            // A single Item join serves all three item filters and is made only if at least one of
            // them is set.
            if (!criteria.ItemCode.IsNullOrEmpty() || !criteria.ItemName.IsNullOrEmpty() || criteria.ItemType.HasValue)
            {
                q.Join<Item>((re, it) => re.ItemId == it.Id);
                if (!criteria.ItemCode.IsNullOrEmpty())
                    q.Where<Item>((re, it) => it.Code.Contains(criteria.ItemCode));
                if (!criteria.ItemName.IsNullOrEmpty())
                    q.Where<Item>((re, it) => it.Name.Contains(criteria.ItemName));
                if (criteria.ItemType.HasValue)
                    q.Where<Item>((re, it) => it.Type == criteria.ItemType.Value);
            }
            if (criteria.DemandSourceType.HasValue)
                q.Where(p => p.DemandSourceType == criteria.DemandSourceType);

            // The RequireDelivery range object may itself be null, and then no date filter is
            // applied.
            if (criteria.RequireDelivery != null)
            {
                if (criteria.RequireDelivery.BeginValue.HasValue)
                    q.Where(p => p.RequireDelivery >= criteria.RequireDelivery.BeginValue);
                if (criteria.RequireDelivery.EndValue.HasValue)
                    q.Where(p => p.RequireDelivery <= criteria.RequireDelivery.EndValue);
            }

            var load = new EagerLoadOptions();
            var l = q.ToList(criteria.PagingInfo, load.LoadWithViewProperty());
            return l;
        }
        /// <summary>
        /// Returns one page of one report's supplies; passing loadWithItem as true also eager-loads
        /// each supply's Item reference on top of the view properties.
        /// </summary>
        public virtual EntityList QuerySupplyDatas(MrpAssignSupplyCriteria criteria,bool loadWithItem = false)
        {
            var q = DB.Query<MrpAssignSupply>();
            q.OrderBy(criteria.OrderInfoList);
            q.Where(p => p.MrpAssignReportId == criteria.ReportId);
            if (!criteria.ItemCode.IsNullOrEmpty() || !criteria.ItemName.IsNullOrEmpty() || criteria.ItemType.HasValue)
            {
                q.Join<Item>((re, it) => re.ItemId == it.Id);
                if (!criteria.ItemCode.IsNullOrEmpty())
                    q.Where<Item>((re, it) => it.Code.Contains(criteria.ItemCode));
                if (!criteria.ItemName.IsNullOrEmpty())
                    q.Where<Item>((re, it) => it.Name.Contains(criteria.ItemName));
                if (criteria.ItemType.HasValue)
                    q.Where<Item>((re, it) => it.Type == criteria.ItemType.Value);

            }
            // The supply order code filter is a substring match on MrpAssignSupply's own column
            // and needs no join.
            if (!criteria.SupplyOrderCode.IsNullOrEmpty())
                q.Where(p => p.SupplyOrderCode.Contains(criteria.SupplyOrderCode));
            var load = new EagerLoadOptions();
            if (loadWithItem)
                load.LoadWith(MrpAssignSupply.ItemProperty);
            return q.ToList(criteria.PagingInfo, load.LoadWithViewProperty());
        }

        /// <summary>
        /// Returns one page of overall-analysis rows for criteria.ReportId, filtered by order
        /// codes, item, source type, assign basis and delivery range.
        /// </summary>
        public virtual EntityList QueryOverallViewModels(MrpOverallAnalysisViewModelCriteria criteria)
        {
            var q = DB.Query<MrpOverallAnalysisViewModel>();
            q.OrderBy(criteria.OrderInfoList);
            q.Where(p => p.ReportId == criteria.ReportId);
            if (!criteria.SaleOrderCode.IsNullOrEmpty())
                q.Where(p => p.SaleOrderCode.Contains(criteria.SaleOrderCode));
            if (!criteria.ProductOrderCode.IsNullOrEmpty())
                q.Where(p => p.ProductOrderCode.Contains(criteria.ProductOrderCode));
            // The criterion named ProcessTechOrderCode is matched against the view model's
            // ProcessOrderCode column.
            if (!criteria.ProcessTechOrderCode.IsNullOrEmpty())
                q.Where(p => p.ProcessOrderCode.Contains(criteria.ProcessTechOrderCode));
            if (!criteria.ItemCode.IsNullOrEmpty() || !criteria.ItemName.IsNullOrEmpty() || criteria.ItemType.HasValue)
            {
                q.Join<Item>((re, it) => re.ItemId == it.Id);
                if (!criteria.ItemCode.IsNullOrEmpty())
                    q.Where<Item>((re, it) => it.Code.Contains(criteria.ItemCode));
                if (!criteria.ItemName.IsNullOrEmpty())
                    q.Where<Item>((re, it) => it.Name.Contains(criteria.ItemName));
                if (criteria.ItemType.HasValue)
                    q.Where<Item>((re, it) => it.Type == criteria.ItemType.Value);
            }
            if (criteria.DemandSourceType.HasValue)
                q.Where(p => p.DemandSourceType == criteria.DemandSourceType.Value);
            // AssignBasis is held as text on the view model, so the enum criterion is turned into
            // its label with ToLabel before comparing, and stored values must equal that label
            // exactly.
            if (criteria.AssignBasis.HasValue)
                q.Where(p => p.AssignBasis == criteria.AssignBasis.Value.ToLabel());

            if (criteria.RequireDelivery != null)
            {
                if (criteria.RequireDelivery.BeginValue.HasValue)
                    q.Where(p => p.RequireDelivery >= criteria.RequireDelivery.BeginValue);
                if (criteria.RequireDelivery.EndValue.HasValue)
                    q.Where(p => p.RequireDelivery <= criteria.RequireDelivery.EndValue);
            }

            var load = new EagerLoadOptions();

            return q.ToList(criteria.PagingInfo, load.LoadWithViewProperty()); ;
        }

        /// <summary>
        /// Returns one page of prior assignments; unlike the other list queries, no report filter
        /// or criteria ordering is applied.
        /// </summary>
        public virtual EntityList QueryPriorDatas(MrpPriorAssignCriteria criteria)
        {
            var q = DB.Query<MrpPriorAssign>();
            if (!criteria.SaleOrderCode.IsNullOrEmpty())
                q.Where(p => p.SaleOrderCode.Contains(criteria.SaleOrderCode));
            if (!criteria.ProductOrderCode.IsNullOrEmpty())
                q.Where(p => p.ProductOrderCode.Contains(criteria.ProductOrderCode));
            if (!criteria.ProcessOrderCode.IsNullOrEmpty())
                q.Where(p => p.ProcessOrderCode.Contains(criteria.ProcessOrderCode));
            if (criteria.DemandSourceType.HasValue)
                q.Where(p => p.DemandSourceType == criteria.DemandSourceType.Value);
            if (!criteria.DemandItemCode.IsNullOrEmpty() || !criteria.DemandItemName.IsNullOrEmpty())
            {
                // The demand item and the supply item are the same Item table, so the two joins
                // carry distinct aliases, "it" and "it2", letting both sets of filters appear in
                // one query.
                q.Join<Item>("it", (pri, it) => pri.DemandItemId == it.Id);
                if (!criteria.DemandItemCode.IsNullOrEmpty())
                    q.Where<Item>((pri, it) => it.Code.Contains(criteria.DemandItemCode));
                if (!criteria.DemandItemName.IsNullOrEmpty())
                    q.Where<Item>((pri, it) => it.Name.Contains(criteria.DemandItemName));
            }
            if (!criteria.SupplyOrderCode.IsNullOrEmpty())
                q.Where(p => p.SupplyOrderCode.Contains(criteria.SupplyOrderCode));
            if (criteria.SupplySourceType.HasValue)
                q.Where(p => p.SupplySourceType == criteria.SupplySourceType.Value);
            if (!criteria.SupplyItemCode.IsNullOrEmpty() || !criteria.SupplyItemName.IsNullOrEmpty())
            {
                q.Join<Item>("it2", (pri, it2) => pri.SupplyItemId == it2.Id);
                if (!criteria.SupplyItemCode.IsNullOrEmpty())
                    q.Where<Item>((pri, it2) => it2.Code.Contains(criteria.SupplyItemCode));
                if (!criteria.SupplyItemName.IsNullOrEmpty())
                    q.Where<Item>((pri, it2) => it2.Name.Contains(criteria.SupplyItemName));
            }

            var load = new EagerLoadOptions();
            return q.ToList(criteria.PagingInfo, load.LoadWithViewProperty());
        }
        /// <summary>
        /// Reads one page of detail rows for a single demand and then adjusts each loaded row in
        /// memory; the changes exist only on the returned objects and nothing here saves them.
        /// </summary>
        public virtual EntityList GetDemandDetailViewModelsByParentId(double parentId, PagingInfo page, IList<OrderInfo> sort)
        {
            var load = new EagerLoadOptions();

            var l = DB.Query<MrpDemandDetailViewModel>()
                .Where(p => p.MrpAssignDemandId == parentId)
                .OrderBy(sort)
                .ToList(page, load.LoadWithViewProperty());
            foreach (var x in l)
            {
                // Converts the stored kitting quantity into whole parent units by dividing by the
                // per-unit usage and rounding down, so 13 / 2 = 6.5 gives 6, 15 / 2 = 7.5 gives 7,
                // and 10 / 4 = 2.5 gives 2. A zero per-unit usage leaves the stored quantity as is.
                if (x.UnitQty != 0)
                    x.KittingQty = decimal.Floor(x.KittingQty / x.UnitQty);
                // A row whose kitting has not begun is shown without an expected kitting date,
                // even when one is stored.
                if (x.KittingState == KittingState.NoBegin && x.ExpectKittingDate.HasValue)
                    x.ExpectKittingDate = null;
            }

            return l;
        }

        /// <summary>
        /// Reads one page of detail rows for a single supply, with no in-memory adjustment, unlike
        /// the demand detail reader above.
        /// </summary>
        public virtual EntityList GetSupplyDetailViewModelsByParentId(double parentId, PagingInfo page, IList<OrderInfo> sort)
        {
            var load = new EagerLoadOptions();


            return DB.Query<MrpSupplyDetailViewModel>()
                .Where(p => p.MrpAssignSupplyId == parentId)
                .OrderBy(sort)
                 .ToList(page, load.LoadWithViewProperty());
        }

        /// <summary>
        /// 尚未备份到历史的分析报告（历史报告的原报告Id中没有的）
        /// </summary>
        public virtual EntityList<MrpAssignReport> GetExcludeBackUpMrpAssignReports()
        {
            // All history reports are loaded into memory, and only their distinct OriginalReportId
            // values are kept as the set of reports already backed up.
            var backUpIds = this.Query<CYVIVO.APS.Kitting.MrpAssignHistoryReports.MrpAssignHistoryReport>().ToList()
                .Select(p => p.OriginalReportId).Distinct().ToList();
            var query = this.Query<MrpAssignReport>();
            // With no history at all, the exclusion filter is skipped and every report is
            // returned, so the query never carries an empty Contains list.
            if (backUpIds.Count > 0)
                query.Where(p => !backUpIds.Contains(p.Id));
            return query.ToList();
        }

        /// <summary>
        /// Loads the relations with the given ids together with their supply, their demand detail
        /// and that detail's parent demand, so callers can walk from relation to demand without
        /// further queries.
        /// </summary>
        public virtual EntityList<MrpSupplyDemandRelation> GetDemandSupplyRelationsByIds(List<double> relationIds)
        {
            var load = new EagerLoadOptions();
            load.LoadWith(MrpSupplyDemandRelation.MrpAssignSupplyProperty);
            load.LoadWith(MrpSupplyDemandRelation.MrpAssignDemandDetailProperty);
            load.LoadWith(MrpAssignDemandDetail.MrpAssignDemandProperty);

            // Passing null paging returns every matching relation in one list.
            return DB.Query<MrpSupplyDemandRelation>()
                .Where(p => relationIds.Contains(p.Id))
                 .ToList(null, load);
        }

        /// <summary>
        /// Deletes the listed prior assignments and sets Fixed to false on the listed relations;
        /// the two id lists are independent and need not line up.
        /// </summary>
        public virtual void DeletePriorsUpdateRelations(List<double> priorIds, List<double> RelationIds)
        {
            using (var tran = DbAccesserFactory.TransactionScope(ApsCommonEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                DB.Delete<MrpPriorAssign>()
                  .Where(p => priorIds.Contains(p.Id))
                  .Execute();
                DB.Update<MrpSupplyDemandRelation>()
                    .Where(p => RelationIds.Contains(p.Id))
                    .Set(p => p.Fixed, false)
                     .Execute();
                // Complete is reached only after both statements have run, so an exception in
                // either one skips it and leaves the scope uncompleted.
                tran.Complete();
            }

        }

        /// <summary>
        /// Moves demands and supplies whose codes appear in adviceCodes from the ProductAdvice
        /// source to ProductOrder, handing SplitDataExecute a split size of 1000 so each Contains
        /// list stays bounded.
        /// </summary>
        public virtual void UpdateSourceFromAdviceToOrder(List<string> adviceCodes)
        {
            adviceCodes.SplitDataExecute((acs) =>
            {
                // Demands are matched on ProductOrderCode, and only rows still marked
                // ProductAdvice change, so running this again with the same codes changes nothing.
                DB.Update<MrpAssignDemand>()
                 .Where(p => p.DemandSourceType == DemandSourceType.ProductAdvice && acs.Contains(p.ProductOrderCode))
                 .Set(p => p.DemandSourceType, DemandSourceType.ProductOrder)
                  .Execute();

                // Supplies are matched on SupplyOrderCode under the same rule: only rows still
                // marked ProductAdvice are switched.
                DB.Update<MrpAssignSupply>()
                .Where(p => p.SupplySourceType == SupplySourceType.ProductAdvice && acs.Contains(p.SupplyOrderCode))
                .Set(p => p.SupplySourceType, SupplySourceType.ProductOrder)
                 .Execute();
            }, 1000);
        }

        /// <summary>
        /// Collects write-back data for one report's demands from these six source types; demands
        /// of any other source type are left out.
        /// </summary>
        public virtual List<DemandCallBackInfo> GetDemandWriteBackInfoByReportId(double reportId)
        {
            var updateDemandTypes = new List<DemandSourceType>
            {
                DemandSourceType.SaleOrder,
                DemandSourceType.ProductOrder,
                DemandSourceType.ProductAdvice,
                DemandSourceType.ProcessOrder,
                DemandSourceType.ProductPlan,
                DemandSourceType.ProductSchedule
            };

            // The report join serves only to restrict rows to reportId, and the anonymous
            // projection's member names must match DemandCallBackInfo's properties for
            // ToList<DemandCallBackInfo> to map them.
            var list = DB.Query<MrpAssignDemand>()
                .Join<MrpAssignReport>((a, b) => a.MrpAssignReportId == b.Id)
                .Where<MrpAssignReport>((a, b) => b.Id == reportId && updateDemandTypes.Contains(a.DemandSourceType))
                .Select(p => new
                {
                    DemandId = p.Id,
                    DemandSourceType = p.DemandSourceType,
                    KittingState = p.KittingState,
                    KittingQty = p.KittingQty,
                    ExpectKittingDate = p.ExpectKittingDate,
                    SaleOrderCode = p.SaleOrderCode,
                    ProductOrderCode = p.ProductOrderCode,
                    ProcessOrderCode = p.ProcessOrderCode,
                    WoNo = p.WoNo,
                    PlanCode = p.PlanCode,
                    PlanTaskDetailId = p.PlanTaskDetailId,
                    DemandQty = p.DemandQty
                })
                .ToList<DemandCallBackInfo>(null)
                .ToList();
            return list;
        }

        /// <summary>
        /// Returns one row per demand, demand detail, relation and supply chain for ProductSchedule
        /// demands of the report that have a PlanCode, so a detail linked to several supplies
        /// yields several rows.
        /// </summary>
        public virtual List<DemandDetailCallBackInfo> GetDemandDetailCallBackInfoByReportId(double reportId)
        {
            var list = DB.Query<MrpAssignDemand>()
                .Join<MrpAssignDemandDetail>((a, b) => a.Id == b.MrpAssignDemandId)
                .Join<MrpAssignDemandDetail, MrpSupplyDemandRelation>((b, c) => b.Id == c.MrpAssignDemandDetailId)
                .Join<MrpSupplyDemandRelation, MrpAssignSupply>((c, d) => c.MrpAssignSupplyId == d.Id)
                .Where(p => p.MrpAssignReportId == reportId && p.DemandSourceType == DemandSourceType.ProductSchedule && p.PlanCode != null)
                .Select<MrpAssignDemandDetail, MrpSupplyDemandRelation, MrpAssignSupply>((a, b, c, d) => new
                {
                    DemandId = a.Id,
                    DemandQty = b.DemandQty,
                    ProcessTechOrderBomId = b.ProcessTechOrderBomId,
                    DemandItemId = b.ItemId,
                    DemandItemExtProp = b.ItemExtProp,
                    DemandItemExtPropName = b.ItemExtPropName,
                    SupplyDemandQty = c.DemandQty,
                    SupplyItemId = d.ItemId,
                    SupplyItemExtProp = d.ItemExtProp,
                    SupplyItemExtPropName = d.ItemExtPropName,
                    SupplyQty = c.SupplyQty,
                    SupplyDate = c.SupplyDate,
                    SupplySourceType = d.SupplySourceType
                })
                .ToList<DemandDetailCallBackInfo>(null)
                .ToList();
            return list;
        }

        /// <summary>
        /// The join condition also requires the parent demand to belong to reportId, so a demandId
        /// from another report returns an empty list; no paging is applied.
        /// </summary>
        public virtual EntityList<MrpDemandDetailViewModel> QueryDemandDetailDatas(double reportId, double demandId)
        {
            var load = new EagerLoadOptions();

            return DB.Query<MrpDemandDetailViewModel>()
                .Join<MrpAssignDemand>((detail, demand) => detail.MrpAssignDemandId == demand.Id && demand.MrpAssignReportId == reportId)
                .Where(p => p.MrpAssignDemandId == demandId)
                .ToList(null, load.LoadWithViewProperty());
        }

        /// <summary>
        /// Same rule for supplies: the parent supply must belong to reportId or nothing is
        /// returned, and every matching row comes back unpaged.
        /// </summary>
        public virtual EntityList<MrpSupplyDetailViewModel> QuerySupplyDetailDatas(double reportId, double supplyId)
        {
            var load = new EagerLoadOptions();

            return DB.Query<MrpSupplyDetailViewModel>()
                .Join<MrpAssignSupply>((detail, supply) => detail.MrpAssignSupplyId == supply.Id && supply.MrpAssignReportId == reportId)
                .Where(p => p.MrpAssignSupplyId == supplyId)
                .ToList(null, load.LoadWithViewProperty());
        }

        /// <summary>
        /// Returns the report with this id, or null when none exists.
        /// </summary>
        public virtual MrpAssignReport GetReportInfoById(double reportId)
        {
            return Query()
                .Where(p => p.Id == reportId)
                .ToList()
                .FirstOrDefault();
        }

        /// <summary>
        /// This reader and the three after it return every row of their entity that belongs to any
        /// of the given reports, with no paging, ordering or eager loading.
        /// </summary>
        public virtual EntityList<MrpAssignDemand> GetMrpAssignDemands(List<double> reportIds)
        {

            return DB.Query<MrpAssignDemand>()
                .Where(p => reportIds.Contains(p.MrpAssignReportId))
                .ToList();
        }

        /// <summary>
        /// Demand details carry their own MrpAssignReportId, so they are filtered directly without
        /// joining through their demand.
        /// </summary>
        public virtual EntityList<MrpAssignDemandDetail> GetMrpAssignDemandDetails(List<double> reportIds)
        {

            return DB.Query<MrpAssignDemandDetail>()
                .Where(p => reportIds.Contains(p.MrpAssignReportId))
                .ToList();
        }

        public virtual EntityList<MrpAssignSupply> GetMrpAssignSupplys(List<double> reportIds)
        {

            return DB.Query<MrpAssignSupply>()
                .Where(p => reportIds.Contains(p.MrpAssignReportId))
                .ToList();
        }

        /// <summary>
        /// Relations are likewise filtered on their own MrpAssignReportId column.
        /// </summary>
        public virtual EntityList<MrpSupplyDemandRelation> GetMrpSupplyDemandRelations(List<double> reportIds)
        {

            return DB.Query<MrpSupplyDemandRelation>()
                .Where(p => reportIds.Contains(p.MrpAssignReportId))
                .ToList();
        }

       
    }
}
